/*
 * Special moments of play that GameplayAnimReporter passes on to the characters through
 * IGameplayAnim.Special.
 */
public enum SpecialState
{
    Fast,
    BirdRescued,
    EnemyHit,
    Combo,
    BubbleHit,
    BubbleMiss
}
