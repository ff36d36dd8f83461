/*
 * Kinds of player action that quest progress reports name.
 */
namespace QuestSystem
{
    public enum EQuestType
    {
        CraftItem,
        GainGem,
        UseGem,
        GainGold,
        UnlockHero,
        ChestSummon
    }
}
