/*
 * Dungeon difficulty, chosen by the random encounter that leads into the dungeon.
 */
public enum Difficulty
{
    Easy,
    Hard
}
