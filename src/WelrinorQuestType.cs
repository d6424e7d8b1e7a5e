/*
 * The kind of goal a daily quest task counts: bubbles of a colour, stars, dragons hit, boosts
 * used or baby birds rescued. Saved quests keep it as a number, so new kinds go at the end.
 */
public enum WelrinorQuestType
{
    BUBBLE,
    STARS,
    DRAGON,
    BOOST,
    BABY_BIRD
}
