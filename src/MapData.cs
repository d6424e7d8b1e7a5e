/*
 * Bubble ids as the level maps use them: plain colours take the ids below the first special id
 * (BubbleIds.IRON); the special and boost bubbles keep their own ids.
 */
public static class MapData
{
    /// <summary>
    /// The id a bubble takes when painted with colorId; a bubble that has no colour keeps its id.
    /// </summary>
    public static int GetReplacedBubbleId(int originalId, int colorId)
    {
        if (originalId > 0 && originalId < BubbleIds.IRON)
        {
            return colorId;
        }
        return originalId;
    }
}
