/*
 * Opens a panel through ShowUIWithCoverEvent, first creating it from a Resources prefab when no
 * panel was assigned. The created panel stays in handledPanel, so later calls reuse it instead of
 * instantiating again; subclasses can override the loading and opening steps.
 */
using Common.Utilities;
using UnityEngine;

namespace MainMenu
{
    public class PanelUIHandler : MonoBehaviour
    {
        protected GameEvent.EventDispatcher eventDispatcher;
        [SerializeField] protected RectTransform handledPanel;

        [SerializeField] protected string panelPrefabPath = string.Empty;

        /// <summary>
        /// OpenPanel relies on the dispatcher cached here, so it must not run before Awake.
        /// </summary>
        protected virtual void Awake()
        {
            eventDispatcher = Singleton<GameEvent.EventDispatcher>.Instance;
        }

        public virtual void OpenPanel()
        {
            if (handledPanel == null)
            {
                InstantiatePanelWithPath();
                StandardPanelView();
            }

            eventDispatcher.Dispatch(new ShowUIWithCoverEvent(handledPanel));
        }

        protected virtual void InstantiatePanelWithPath()
        {
            handledPanel = Instantiate(Resources.Load<RectTransform>(panelPrefabPath));
        }

        protected void StandardPanelView()
        {
            Vector2 standardVector = new Vector2(0,0);
            handledPanel.SetParent(GameMainCanvas.Instance.transform);
            handledPanel.localPosition = standardVector;
            handledPanel.localScale = Vector3.one;
            // A zero sizeDelta makes the panel exactly the size of its anchor rectangle under the
            // main canvas.
            handledPanel.sizeDelta = standardVector;
        }
    }
}
