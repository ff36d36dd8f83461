/*
 * Event object carrying a quest kind and an amount for it.
 */
using QuestSystem;

public class ReportQuestDataEvent
{
    public EQuestType QuestType;
    public int Archive;

    public ReportQuestDataEvent(EQuestType questType, int archive)
    {
        QuestType = questType;
        Archive = archive;
    }
}
