/*
 * How a rescued baby bird leaves the board: it attacks the dragon, flies off the screen or lands
 * and wanders.
 */
public enum BabyBirdType
{
    Attacking_Bird,
    Fly_Away_Bird,
    Landing_Bird
}
