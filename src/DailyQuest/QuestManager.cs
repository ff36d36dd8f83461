/*
 * A base MonoBehaviour for quest sets. On Awake it takes the event dispatcher singleton and loads
 * the quest list from the Resources path set in the inspector. Subclasses handle reported quest
 * data, and OnDestroy removes that handler from ReportQuestDataEvent.
 */
using Common.Utilities;
using GameEvent;
using UnityEngine;

namespace DailyQuest
{
    public delegate void HandleOnSomethingHappen();

    /// <summary>
    /// A set of quests from the game data; the player's actions are reported to it.
    /// </summary>
    public abstract class QuestManager : MonoBehaviour
    {
        [SerializeField] private string questDatabasePath;

        protected EventDispatcher eventDispatcher;
        protected QuestElementDatabase[] questDatabase;

        protected virtual void Awake()
        {
            eventDispatcher = Singleton<EventDispatcher>.Instance;
            // If no asset is at questDatabasePath, Resources.Load returns null and reading Quests
            // throws.
            questDatabase = Resources.Load<QuestDatabase>(questDatabasePath).Quests.ToArray();
        }

        protected virtual void OnDestroy()
        {
            eventDispatcher.RemoveListener<ReportQuestDataEvent>(HandleOnReported);
        }

        public int GetQuestCount()
        {
            return questDatabase.Length;
        }

        protected abstract void HandleOnReported(ReportQuestDataEvent reportEvent);
    }
}
