/*
 * The kinds of boss: the daily bosses and the world boss.
 */
namespace BossSystem.Data
{
    public enum BossType
    {
        DailyBoss,
        WorldBoss
    }
}
