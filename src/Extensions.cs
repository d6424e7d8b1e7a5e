/*
 * Extension methods over the game's enums. GetName and GetDescription turn boosts, enemies,
 * characters, background animals and rescue birds into localized strings, and the Is* predicates
 * sort enum values into groups. Unmatched values give an empty string; the boost, animal and
 * rescue bird lookups also log an error, while the enemy and character ones return empty silently.
 * The predicates return false for anything outside their listed values, which is how values such
 * as Random are excluded.
 */
using rowIds = Google2u.Localization.rowIds;
using Welrinor;
using UnityEngine;

public static class Extensions
{
    public static string GetName(this BoostType boost)
    {
        switch (boost)
        {
            case BoostType.Arrow:
                return TextStrings.Get(rowIds.ID_ARROW);

            case BoostType.Magic:
                return TextStrings.Get(rowIds.ID_MAGIC);

            case BoostType.Bomb:
                return TextStrings.Get(rowIds.ID_BOMB);

            case BoostType.PeekUp:
                return TextStrings.Get(rowIds.ID_PEEK);

            case BoostType.ThreeBubbles:
                return TextStrings.Get(rowIds.ID_THREE_BUBBLE);

            case BoostType.DoubleScore:
                return TextStrings.Get(rowIds.ID_DOUBLE_SCORE);

            case BoostType.PlusBalls:
                // The count 5 is a literal here and in GetDescription;
                // AppConfig.PLUS_BALLS_BOOST_BALLS holds the same value, so a change to one needs
                // the others.
                return TextStrings.GetFmt(rowIds.ID_PLUS_BALLS, new object[]
               {
                    5
               });

            case BoostType.Snake:
                return TextStrings.Get(rowIds.ID_SNAKE);

            case BoostType.Fireball:
                return TextStrings.Get(rowIds.ID_FIREBALL);

            case BoostType.Splash:
                return TextStrings.Get(rowIds.ID_SPLASH);
        }

        // Reached for any BoostType outside these ten cases; the caller gets an empty string.
        WelrinorLog.Error("Unknown Boost Get Name: " + boost);
        return string.Empty;
    }

    /// <summary>
    /// Covers the same ten boosts as GetName; PlusBalls again formats in the literal 5.
    /// </summary>
    public static string GetDescription(this BoostType boost)
    {
        switch (boost)
        {
            case BoostType.Arrow:
                return TextStrings.Get(rowIds.ID_ARROW_DETAILS);

            case BoostType.Bomb:
                return TextStrings.Get(rowIds.ID_BOMB_DETAILS);

            case BoostType.Magic:
                return TextStrings.Get(rowIds.ID_MAGIC_DETAILS);

            case BoostType.PeekUp:
                return TextStrings.Get(rowIds.ID_PEEK_DESCRIPTION);

            case BoostType.ThreeBubbles:
                return TextStrings.Get(rowIds.ID_THREE_BUBBLE_DETAILS);

            case BoostType.DoubleScore:
                return TextStrings.Get(rowIds.ID_DOUBLE_SCORE_DETAILS);

            case BoostType.PlusBalls:
                return TextStrings.GetFmt(rowIds.ID_PLUS_BALLS_DETAILS, new object[]
               {
                    5
               });

            case BoostType.Snake:
                return TextStrings.Get(rowIds.ID_SNAKE_DETAILS);

            case BoostType.Fireball:
                return TextStrings.Get(rowIds.ID_FIREBALL_DETAILS);

            case BoostType.Splash:
                return TextStrings.Get(rowIds.ID_SPLASH_DETAILS);
        }

        WelrinorLog.Error("Unknown Boost Get Description: " + boost);
        return string.Empty;
    }

    public static string GetName(this EnemyTheme theme)
    {
        switch (theme)
        {
            case EnemyTheme.Minion_First:
                return TextStrings.Get(rowIds.ID_MINION1);

            case EnemyTheme.Minion_Second:
                return TextStrings.Get(rowIds.ID_MINION2);

            case EnemyTheme.Minion_Third:
                return TextStrings.Get(rowIds.ID_MINION3);

            case EnemyTheme.MiniBoss:
                return TextStrings.Get(rowIds.ID_MINI_BOSS);

            case EnemyTheme.Boss:
                return TextStrings.Get(rowIds.ID_DRAGON_BOSS);

            // Random has its own label even though IsSpecific treats it as not a specific enemy.
            case EnemyTheme.Random:
                return TextStrings.Get(rowIds.ID_RANDOM);
        }

        // Unlisted themes return empty without logging, unlike the boost lookups.
        return string.Empty;
    }

    public static string GetName(this CharacterTheme theme)
    {
        switch (theme)
        {
            case CharacterTheme.PlrCharacter_1:
                return TextStrings.Get(rowIds.ID_PLY_CHARACTER1);

            case CharacterTheme.PlrCharacter_2:
                return TextStrings.Get(rowIds.ID_PLY_CHARACTER2);

            case CharacterTheme.PlrCharacter_3:
                return TextStrings.Get(rowIds.ID_PLY_CHARACTER3);

            case CharacterTheme.PlrCharacter_4:
                return TextStrings.Get(rowIds.ID_PLY_CHARACTER4);

            case CharacterTheme.Random:
                return TextStrings.Get(rowIds.ID_RANDOM);
        }

        return string.Empty;
    }

    public static string GetName(this Animals me)
    {
        switch (me)
        {
            // Only these four creatures have names; every other Animals value, AnimalNone
            // included, logs an error.
            case Animals.Bg_Creature_1:
                return TextStrings.Get(rowIds.ID_BIRDY_BLUE_ANI);

            case Animals.Bg_Creature_2:
                return TextStrings.Get(rowIds.ID_BIRDY_BLUE_DRAWING_ANI);

            case Animals.Bg_Creature_3:
                return TextStrings.Get(rowIds.ID_BIRDY_GREEN_ANI);

            case Animals.Bg_Creature_4:
                return TextStrings.Get(rowIds.ID_BIRDY_RED_ANI);
        }

        WelrinorLog.Error("GetName Animal item theme: " + me);
        return string.Empty;
    }

    public static string GetName(this RescueBirdTheme me)
    {
        switch (me)
        {
            case RescueBirdTheme.FlyAway_Bird_Pink:
                return TextStrings.Get(rowIds.ID_RESCUE_PINK);

            case RescueBirdTheme.FlyAway_Bird_Green:
                return TextStrings.Get(rowIds.ID_RESCUE_GREEN);

            case RescueBirdTheme.FlyAway_Bird_Purple:
                return TextStrings.Get(rowIds.ID_RESCUE_PURPLE);

            case RescueBirdTheme.FlyAway_Bird_Blue:
                return TextStrings.Get(rowIds.ID_RESCUE_BLUE);

            case RescueBirdTheme.FlyAway_Bird_Red:
                return TextStrings.Get(rowIds.ID_RESCUE_RED);

            case RescueBirdTheme.FlyAway_Bird_Yellow:
                return TextStrings.Get(rowIds.ID_RESCUE_YELLOW);

            // The two attacking birds also have names here, though IsFlyBird excludes them.
            case RescueBirdTheme.Attacking_Bird_First:
                return TextStrings.Get(rowIds.ID_RESCUE_ATTACK_ONE);

            case RescueBirdTheme.Attacking_Bird_Second:
                return TextStrings.Get(rowIds.ID_RESCUE_ATTACK_TWO);
        }

        // FlyAway_BirdNone lands here and is logged like any unknown theme.
        WelrinorLog.Error("GetName baby bird theme: " + me);
        return string.Empty;
    }

    public static bool IsSpecific(this CharacterTheme character)
    {
        // True for the four player characters and false for Random or any other value.
        return character == CharacterTheme.PlrCharacter_4 || 
               character == CharacterTheme.PlrCharacter_3 ||
               character == CharacterTheme.PlrCharacter_1 || 
               character == CharacterTheme.PlrCharacter_2;
    }

    public static bool IsSpecific(this EnemyTheme dragon)
    {
        // Covers the five concrete enemy themes; Random returns false.
        return dragon == EnemyTheme.Minion_First || dragon == EnemyTheme.Minion_Second || 
               dragon == EnemyTheme.Minion_Third || dragon == EnemyTheme.MiniBoss ||
               dragon == EnemyTheme.Boss;
    }

    public static bool IsSpecific(this Animals anim)
    {
        // IsWalkAnimal always returns false, so this is true only for the four creatures IsFlyBird
        // lists.
        return IsFlyBird(anim) || IsWalkAnimal(anim);
    }

    public static bool IsDragonBird(this RescueBirdTheme bird)
    {
        // The two attacking birds; IsFlyBird covers the six fly-away colours, so the two sets
        // never overlap and FlyAway_BirdNone belongs to neither.
        return bird == RescueBirdTheme.Attacking_Bird_First || bird == RescueBirdTheme.Attacking_Bird_Second;
    }

    public static bool IsFlyBird(this RescueBirdTheme bird)
    {
        return bird == RescueBirdTheme.FlyAway_Bird_Blue || bird == RescueBirdTheme.FlyAway_Bird_Yellow || 
               bird == RescueBirdTheme.FlyAway_Bird_Red ||
               bird == RescueBirdTheme.FlyAway_Bird_Purple || bird == RescueBirdTheme.FlyAway_Bird_Pink ||
               bird == RescueBirdTheme.FlyAway_Bird_Green;
    }

    public static bool IsFlyBird(this Animals bird)
    {
        return bird == Animals.Bg_Creature_1 || bird == Animals.Bg_Creature_2 || bird == Animals.Bg_Creature_3 ||
               bird == Animals.Bg_Creature_4;
    }

    /// <summary>
    /// Returns false for every value, so no Animals value counts as walking.
    /// </summary>
    public static bool IsWalkAnimal(this Animals animal)
    {
        return false;
    }

    public static bool IsSpecific(this BoostType boost)
    {
        // The pre-level and gameplay lists do not overlap, and together they cover the ten boosts
        // that GetName names, so a boost counts as specific exactly when it has a name.
        return boost.IsPreLevelBoost() || boost.IsGameplayBoost();
    }

    public static bool IsPreLevelBoost(this BoostType boost)
    {
        return boost == BoostType.DoubleScore || boost == BoostType.ThreeBubbles ||
               boost == BoostType.Arrow || boost == BoostType.PlusBalls ||
               boost == BoostType.Splash;
    }

    public static bool IsGameplayBoost(this BoostType boost)
    {
        // Adding a BoostType to either list also makes it count in IsSpecific; GetName and
        // GetDescription need a matching case, or they log an error.
        return boost == BoostType.Magic || boost == BoostType.Bomb ||
               boost == BoostType.PeekUp ||
               boost == BoostType.Snake || boost == BoostType.Fireball;
    }
}
