/*
 * Names of the Spine animations that the level's characters, birds and dragons play.
 */
public static class AnimName
{
    public static class PlayerAnimation
    {
        // Idle[0] is the usual idle, Idle[1] the rarer one.
        public static readonly string[] Idle = { "Idle", "Idle_2" };
        public const string Win = "Win";
    }

    public static class BirdAnimation
    {
        public const string Flying = "Flying";
        public const string Walk = "Walk";
        public static readonly string[] Idle = { "Idle", "Idle_2" };
    }

    public static class AttackingBirdAnimation
    {
        public const string Flying = "Attack_Flying";
    }

    public class EnemyAnimation
    {
        public string Entry = "Entry";
        public string Idle = "Idle";
        public string Hit = "Hit";
        public string Die = "Die";
        // Looping after Die; empty where the dragon has none.
        public string Die_Ctd = string.Empty;
        public string Continue = "Continue";
        public string Happy = "Happy";
        public string Aim = "Aim";
        public string Bubble_Hit = "Bubble_Hit";
        public string Bubble_Miss = "Bubble_Miss";
    }

    public class BossAnimation : EnemyAnimation
    {
        public BossAnimation()
        {
            Die_Ctd = "Die_Ctd";
        }
    }

    public class MiniBossAnimation : EnemyAnimation
    {
        public MiniBossAnimation()
        {
            Die_Ctd = "Die_Ctd";
        }
    }

    public class MinionAnimation : EnemyAnimation
    {
    }
}
