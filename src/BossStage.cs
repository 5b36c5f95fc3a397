/*
 * Stages of a boss fight, advanced by CombatController as the boss loses health.
 */
public enum BossStage
{
    One,
    Two,
    Three
}
