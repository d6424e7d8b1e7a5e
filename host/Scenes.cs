// What Unity's scenes hold for the start (the scenes themselves are not in the repo): the first scene (the Loader and
// the loading screen) is placed at once; the objects of the later scenes that the start reaches are registered with
// EngineLoop.RegisterScene and placed when the game loads them. Serialized fields are set as the scene sets them.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Scenes
	{
		public static void Register()
		{
			EngineLoop.RegisterScene(0, "Preloader", null);
			EngineLoop.RegisterScene(1, "UILoader", null);
			EngineLoop.RegisterScene(2, "GameLoader", PlaceGameLoader);
			EngineLoop.RegisterScene(3, "Menu", PlaceMenu);
			PlaceLoadingScreen();
			PlaceLoader();
		}

		// Scene 0: the Loader, with its progress bar and background under it (kept with it by DontDestroyOnLoad).
		static void PlaceLoader()
		{
			var go = new GameObject("Loader");
			go.SetActive(false);
			var loader = go.AddComponent<Loader>();
			loader.logging = WelrinorLog.LoggingLevel.DEBUG;
			loader.speed = 1f;
			loader.loadBG = Child(go, "LoadBG");
			loader.loadBG.SetActive(false);
			loader.fillImage = Child(loader.loadBG, "Fill").AddComponent<Image>();
			go.SetActive(true);
		}

		// Scene 0: the loading screen: its content, the snowflake transition's animator and the raycast blocker.
		static void PlaceLoadingScreen()
		{
			var go = new GameObject("WelrinorLoading");
			go.SetActive(false);
			var loading = go.AddComponent<WelrinorLoading>();
			loading.content = Child(go, "Content");
			var snow = Child(loading.content, "Snowflakes");
			Set(loading, "animCtrl", snow.AddComponent<Animator>());
			Set(loading, "animEventList", snow.AddComponent<AnimationEventListener>());
			var blocker = Child(go, "RaycastBlocker");
			blocker.SetActive(false);
			Set(loading, "raycastBlocker", blocker);
			go.SetActive(true);
		}

		// Scene 2: the music player (HomeCanvas.Start plays the menu music) with its two cross-fading sources, and the
		// sound manager with its source and the clips of the home screen's buttons and the credits (ItemManager).
		static void PlaceGameLoader()
		{
			var go = new GameObject("BgMusicManager");
			go.SetActive(false);
			var music = go.AddComponent<BgMusicManager>();
			music.menuMusic = new AudioClip { name = "MenuMusic" };
			music.mapMusic = new AudioClip { name = "MapMusic" };
			music.s1 = MusicSource(go, "Source1");
			music.s2 = MusicSource(go, "Source2");
			go.SetActive(true);

			var soundGo = new GameObject("BaseManager");
			soundGo.SetActive(false);
			var sound = soundGo.AddComponent<BaseManager>();
			sound.mySource = Child(soundGo, "Source").AddComponent<WelrinorAudioSource>();
			sound.mySource.binding = WelrinorAudioSource.SettingBinding.SOUND;
			sound.sfxUI.button = new AudioClip { name = "Button" };
			sound.sfxReward.coinAdded = new AudioClip { name = "CoinAdded" };
			sound.sfxReward.fullLife = new AudioClip { name = "FullLife" };
			soundGo.SetActive(true);
		}

		static WelrinorAudioSource MusicSource(GameObject parent, string name)
		{
			var go = Child(parent, name);
			go.AddComponent<AudioSource>().loop = true;
			var source = go.AddComponent<WelrinorAudioSource>();
			source.binding = WelrinorAudioSource.SettingBinding.MUSIC;
			return source;
		}

		// Scene 3, the home screen: the HomeCanvas with its menu and Facebook buttons.
		static void PlaceMenu()
		{
			var go = new GameObject("HomeCanvas");
			go.SetActive(false);
			var home = go.AddComponent<HomeCanvas>();
			home.loginMenu = Child(go, "LoginMenu").AddComponent<CanvasGroup>();
			Set(home, "FbLoginButton", Child(home.loginMenu.gameObject, "FbLoginButton"));
			Set(home, "fBInfoButton", Child(home.loginMenu.gameObject, "FbInfoButton"));
			go.SetActive(true);
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A [SerializeField] private field, as the scene sets it.
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}
	}
}
