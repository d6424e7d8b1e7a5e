/*
 * Groups the game's fixed numeric and string keys in nested classes, so callers refer to them by
 * path instead of by literal. Levels maps scene names to build indices and offers checks against
 * the active scene. Firebase holds user property names, per-hit property names and, for each
 * event, its event name, parameter keys and allowed values. Analytics holds category, action and
 * label strings plus custom dimension indices for a separate, category-based reporting path.
 * Nothing here keeps state; everything is a compile-time constant except the three scene checks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Welrinor{
	public class Constants{

		/// <summary>
		/// Each index is the previous one plus one: PRELOADER 0, UILOADER 1, GAMELOADER 2, MENU 3,
		/// MAP 4, GAME 5. They are compared with buildIndex, so they must match the scene order in
		/// the build settings, and inserting an entry into the chain shifts every later index.
		/// </summary>
		public class Levels{
			public const int PRELOADER = 0;
			public const int UILOADER = PRELOADER + 1;
			public const int GAMELOADER = UILOADER + 1;
			public const int MENU = GAMELOADER + 1;
			public const int MAP = MENU + 1;
			public const int GAME = MAP + 1;

			/// <summary>
			/// Checks only the active scene's build index, so a scene loaded additively but not
			/// active does not count.
			/// </summary>
			public static bool IsMenu(){
				return SceneManager.GetActiveScene().buildIndex == Levels.MENU;
			}
			public static bool IsMap(){
				return SceneManager.GetActiveScene().buildIndex == Levels.MAP;
			}
			public static bool IsGame(){
				return SceneManager.GetActiveScene().buildIndex == Levels.GAME;
			}
		}

		public class Firebase{
			/// <summary>
			/// These strings are the property names the backend records. Renaming a constant
			/// changes nothing reported, but changing its value reports under a new name.
			/// </summary>
			public class UserProperties{
				//General
				public const string ADVERTISTING_ID = "adv_id";
				public const string DEVICE_ID = "device_id";

				public const string DALMELIX_ID = "dalmelix_id";
				public const string GAME_SERVICE_ID = "game_service_id";
                public const string FB_ID = "fb_id";
				public const string GAME_LANGUAGE = "game_language";

			}
			/// <summary>
			/// Their strings match by name the SESSION_COUNT, LEVEL_CONFIG_VERSION, LEVEL_NUM and
			/// GEMS_COUNT entries in Analytics.CustomDimensions.
			/// </summary>
			public class HitProperties{
				public const string SESSION_COUNT = "session_num";
				public const string LEVEL_CONFIG_VERSION = "level_config_version";
				public const string LEVEL_NUM = "level_num";
				public const string GEMS_COUNT = "gems_count";
			}

			/// <summary>
			/// Each nested class pairs an EVENT_NAME with the parameter key strings used with it.
			/// Nested Values classes list the fixed strings a parameter can take.
			/// </summary>
			public class Events{
				public class Notifications{
					public const string EVENT_NAME = "notifications";

					public const string TITLE_KEY = "title";
					public const string DESCRIPTION_KEY = "description";
				}
				public class Purchase{
					public const string EVENT_NAME = "purchase";

					public const string SKU_KEY = "sku";
					public const string TIER_KEY = "tier";

					public const string TRANSACTION_ID_KEY = "transaction_id";

					public const string ERROR_KEY = "error";

					public const string PURCHASE_OBJ_KEY = "purchase_obj";

					/// <summary>
					/// ACTION_KEY takes a value from PurchaseActionValues, which covers the start,
					/// finish and cancel steps and the three verification outcomes.
					/// </summary>
					public const string ACTION_KEY = "action";
					public class PurchaseActionValues{
						public const string START = "Start";
						public const string FINISHED = "Finished";
						public const string CANCELLED = "Cancelled";

						public const string VERIFYING = "Verifying";
						public const string VERIFY_PASS = "VerificationPass";
						public const string VERIFY_FAIL = "VerificationFail";
						public const string VERIFY_ERROR = "VerificationError";

					}
				}
				public class LevelMonitor{
					public const string EVENT_NAME = "level_monitor";

					public const string LEVEL_KEY = "level";

					public const string BALLS_KEY = "balls";
					public const string SCORE_KEY = "score";

					/// <summary>
					/// RESULT_KEY takes WIN, LOSE or LEVEL_UP from ResultValues.
					/// </summary>
					public const string RESULT_KEY = "result";
					public class ResultValues{
						public const string WIN = "Win";
						public const string LOSE = "Lose";
						public const string LEVEL_UP = "LevelUp";
					}
				}
				public class Button{
					public const string EVENT_NAME = "button";

					public const string CATEGORY_KEY = "category";
					public class CategoryValues{
						public const string DEFAULT = "Default";
						public const string MAP_BUTTON = "MapButton";
						public const string WELRINOR_CROSS = "WelrinorCrossPromo";
						public const string THEME_CHARACTER = "ThemeCharacter";
						public const string THEME_DRAGON = "ThemeDragon";
					}

					public const string NAME_KEY = "name";
					public class NameValues{

						public const string REWARDED_VIDEO = "RewardedVideo";
						public const string LOCAL_GIFT = "LocalGift";
						public const string SPIN_WHEEL = "SpinWheel";
						public const string QUEST = "Quest";
						public const string IN_APP_PRODUCT= "InAppProduct";
						public const string THEME = "Theme";
						public const string SALE = "Sale";
						public const string WHATS_NEXT = "WhatsNext";
						public const string ADD_FRIEND = "AddFriend";
						public const string MAP_CROSS_PROMO = "MapCrossPromo";
						public const string GAME_CROSS_PROMO = "GameCrossPromo";
					}
				}
				/// <summary>
				/// One key set serves two event names, and ADDED_EVENT_NAME or SPEND_EVENT_NAME
				/// gives the direction. SOURCE_KEY and QUANTITY_KEY use the same strings as in
				/// Currency.
				/// </summary>
				public class Boost{
					public const string ADDED_EVENT_NAME = "boost_added";
					public const string SPEND_EVENT_NAME = "boost_spend";

					public const string BOOST_KEY = "level";
					public const string SOURCE_KEY = "source";
					public const string QUANTITY_KEY = "quantity";
				}
				public class Currency{
					public const string ADDED_EVENT_NAME = "currency_added";
					public const string SPEND_EVENT_NAME = "currency_spend";

					public const string SOURCE_KEY = "source";
					public const string QUANTITY_KEY = "quantity";
				}

				public class Login{
					public const string EVENT_NAME = "login";

					public const string PLATFORM_KEY = "platform";
					public class PlatformValues{
						public const string DEFAULT = "Default";
						public const string FACEBOOK = "Facebook";
						public const string TWITTER = "Twitter";
						public const string GAME_CENTER = "GameCenter";
						public const string GOOGLE = "Google";
					}
				}
				/// <summary>
				/// CloudAPI and Lambda use identical key strings, so their events differ only in
				/// EVENT_NAME.
				/// </summary>
				public class CloudAPI{
					public const string EVENT_NAME = "cloud_api";

					public const string PATH_KEY = "path";
					public const string ERROR_KEY = "error";
					public const string REQUEST_KEY = "request";
				}
				public class Lambda{
					public const string EVENT_NAME = "lambda";

					public const string PATH_KEY = "path";
					public const string ERROR_KEY = "error";
					public const string REQUEST_KEY = "request";
				}
				/// <summary>
				/// Keys for a single system_info event that describes screen size, aspect ratio,
				/// system language and device.
				/// </summary>
				public class SystemInfo{
					public const string EVENT_NAME = "system_info";

					public const string WIDTH_KEY = "width";
					public const string HEIGHT_KEY = "height";
					public const string ASPECT_RATIO_KEY = "aspect_ratio";
					public const string SYSTEM_LANGUAGE_KEY = "system_language";
					public const string OPERATING_SYSTEM_KEY = "operating_system";
					public const string DEVICE_MODEL_KEY = "device_model";
					public const string DEVICE_NAME_KEY = "device_name";
					public const string DEVICE_TYPE_KEY = "device_type";
				}
				/// <summary>
				/// Keys for reporting Unity log entries, with the log type, message, stack trace
				/// and current screen, under the event name errors.
				/// </summary>
				public class UnityErrors{
					public const string EVENT_NAME = "errors";

					public const string LOG_TYPE_KEY = "log_type";
					public const string ERROR_KEY = "error";
					public const string STACK_TRACE_KEY = "stack_trace";
					public const string SCREEN_KEY = "screen";
				}
				public class AdminGift{
					public const string EVENT_NAME = "admin_gift";

					public const string GIFT_ID = "gift_id";
					public const string GIFT_MESSAGE = "gift_message";
				}
			}
		}

		/// <summary>
		/// Strings for the category-based reporting path, kept apart from the Firebase event keys.
		/// </summary>
		public class Analytics{
			public class PurchaseSource{
				public const string BUY_DIALOG = "BuyDialog";
				public const string IN_APP_BUTTON = "InAppButton";
				public const string MAP_AD_POPUP = "MapAdPopup";
				public const string MAP_AD_POPUP_SALE = "MapAdPopup.Sale";
				public const string LEVELUP_BUTTON = "LevelUpButton";
				public const string SHOP = "Shop";
				public const string CONTINUE = "Continue";
                public const string BOOST = "Boost";
                public const string LIFE = "Life";
                public const string SALE_BUTTON = "SaleButton";
                public const string SPIN_WHEEL = "SpinWheel";
			}
			public class Notifications{
				public const string CATEGORY = "Notifications";
			}

			public class Currency{
				public const string GEMS = "Gems";
				public const string BOOST = "Boost";
				public const string ADD = "Added";
				public const string SPEND = "Spend";
			}

			public class Social{
				public const string SHARED = "Shared";
				public const string VIDEO = "Buy";
				public const string PHOTO = "Gifted";
				public const string GIFT = "Spend";
			}

			/// <summary>
			/// A fixed index for each dimension. The numbers do not follow declaration order:
			/// LEVEL_NUM is 8, GEMS_COUNT 9 and LEVEL_CONFIG_VERSION 10. A new dimension therefore
			/// needs an unused number, such as 11, not the next line's value plus one.
			/// </summary>
			public class CustomDimensions{
				//General
				public const int ADVERTISTING_ID = 1;
				public const int DEVICE_ID = 2;

				public const int DALMELIX_ID = 3;
				public const int GAME_SERVICE_ID = 4;
                public const int FB_ID = 5;
				public const int GAME_LANGUAGE = 6;
                public const int SESSION_COUNT = 7;
				public const int LEVEL_CONFIG_VERSION = 10;
                public const int LEVEL_NUM = 8;
				public const int GEMS_COUNT = 9;
			}

			/// <summary>
			/// The label strings equal the Firebase Login.PlatformValues strings, so both paths
			/// report the same platform names.
			/// </summary>
			public class Login{
				public const string CATEGORY = "Login";

				public const string DEFAULT = "Default";
				public const string FACEBOOK = "Facebook";
				public const string TWITTER = "Twitter";
				public const string GAME_CENTER = "GameCenter";
				public const string GOOGLE = "Google";
			}

			/// <summary>
			/// CATEGORY groups these button labels. CROSSPROMO and the two cross-promo button
			/// labels share their strings with the Firebase Button values WELRINOR_CROSS,
			/// MAP_CROSS_PROMO and GAME_CROSS_PROMO.
			/// </summary>
			public class Buttons{
				public const string CATEGORY = "Button";

				public const string RATE_ME = "Rate Me";
				public const string PLUS_ONE = "PlusOne";
				public const string FB_LOGIN = "FacebookLogin";
				public const string GUEST_LOGIN = "GuestLogin";
				public const string BUY_DIALOG = "BuyDialog";
				public const string THEME_CHARACTER_SELECTED = "ThemeCharacterSelected";
				public const string THEME_DRAGON_SELECTED = "ThemeDragonSelected";
				public const string CROSSPROMO = "WelrinorCrossPromo";
				public const string MAP_CROSSPROMO_BUTTON = "MapCrossPromo";
				public const string GAME_CROSSPROMO_BUTTON = "GameCrossPromo";
			}
			/// <summary>
			/// ACTION names the click. Each MAP_..._BUTTON value is a Map-prefixed form of the
			/// matching Firebase Button NameValues entry; for example, QUEST "Quest" becomes
			/// "MapQuest".
			/// </summary>
			public class MapButtons{
				public const string ACTION = "MapButtonClicked";

				public const string MAP_QUEST_BUTTON = "MapQuest";
				public const string MAP_THEME_BUTTON = "MapTheme";
				public const string MAP_WHATSNEXT_BUTTON = "MapWhatsNext";
				public const string MAP_ADDFRIEND_BUTTON = "MapAddFriend";
				public const string MAP_SPINWHEEL_BUTTON = "MapSpinWheel";
				public const string MAP_LOCALGIFT_BUTTON = "MapLocalGift";
				public const string MAP_INAPPPRODUCT_BUTTON = "MapInAppProduct";
				public const string MAP_SALE_BUTTON = "MapSale";
				public const string MAP_REWARDEDVIDEO_BUTTON = "MapRewardedVideo";
			}
		}
	}
}
