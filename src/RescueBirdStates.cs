/*
 * What a rescued baby bird does next: stand still or move.
 */
public enum RescueBirdStates
{
    Idle,
    Move
}
