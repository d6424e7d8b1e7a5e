/*
 * The special bubbles that get a help screen when they first appear, and the boost bubbles the
 * level-up button hands out. The boost bubbles are cast to bubble ids, so their values are the ids
 * of BubbleIds: Escape_Bubble is the magic bubble, Shoppe_Bubble the bomb, ShopMaximize the snake.
 */
public enum BubbleType
{
    BLACK_STONE,
    THUNDERBALL,
    STAR_BUBBLE,
    FROST_BUBBLE,
    STONE_BUBBLE,
    SKELETON_BUBBLE,
    MUSHROOM,
    SMILEY_BUBBLE,

    Escape_Bubble = BubbleIds.MAGIC,
    Shoppe_Bubble = BubbleIds.BOMB,
    Fireball = BubbleIds.FIREBALL,
    ShopMaximize = BubbleIds.SNAKE
}
