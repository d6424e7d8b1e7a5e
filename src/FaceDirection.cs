/*
 * The side a baby bird faces when it flies away.
 */
public enum FaceDirection
{
    LEFT,
    RIGHT
}
