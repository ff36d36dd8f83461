/*
 * Shows a summoned hero. Refresh pushes Hero into the visual manager and plays the tween; Start
 * calls it once, so Hero must be set before the first frame or Refresh called again later. Close
 * pauses the tween, hides the popup through the cover event and announces
 * ClosePopupShowRewardEvent.
 */
using Common.UI.Popup;
using Controlers.PopupControler;
using DG.Tweening;
using GameEvent;
using GameEvent.Events.Common;
using GameEvent.Events.LuckySummonBox;
using Hero.Models;
using Hero.UI_Controler;
using UnityEngine;
using UnityEngine.UI;

namespace LuckySummon.Ui
{
    /// <summary>
    /// Popup showing a summoned hero.
    /// </summary>
    public class PopupShowHero : MonoBehaviour
    {
        [SerializeField] private Button btnConfirm;

        [SerializeField] private HeroVisualUIManager heroVisualUiManager;

        [SerializeField] private DOTweenAnimation animation;

        public BaseHero Hero { get; set; }

        void Awake()
        {
            btnConfirm.onClick.AddListener(Close);
        }

        // Start is called before the first frame update
        void Start()
        {
            Refresh();
        }

        //Refresh popup
        public void Refresh()
        {
            // Refresh has no null check on Hero; it passes the current value straight to the
            // visual manager.
            heroVisualUiManager.Hero = this.Hero;
            animation.DOPlay();
        }

        /// <summary>
        /// Close popup
        /// </summary>
        private void Close()
        {
            animation.DOPause();
            EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(this.transform.rectTransform()
                , false, true, 230f));

            // Sent after the hide event, so listeners hear of the close once hiding has been
            // requested.
            EventDispatcherPortal.Dispatch(new ClosePopupShowRewardEvent());
        }
    }
}
