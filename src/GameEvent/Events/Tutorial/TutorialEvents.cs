using Tutorial;

namespace GameEvent.Events.Tutorial
{
    /// <summary>
    /// The steps of a tutorial have been done.
    /// </summary>
    public class TutorialClearStepsEvent
    {
        public TutorialType Type;

        public TutorialClearStepsEvent(TutorialType type)
        {
            Type = type;
        }
    }
}
