/*
 * Runs the result screen after floors are cleared, as a chain of messages. Refresh shows the
 * cleared text and floor title and hides the reward bars and bottom panel.
 * AnimationTextCleardEnded then shows the tower team's EXP. AnimationGainExpEnded swaps the EXP
 * panel for the reward bars. AnimationPickRewardEnded reveals the bottom panel. FlId and
 * ClearCount must be set before Refresh, since later steps read them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Hero.Manager;
using Assets.Scripts.Tower.UiControlder.ClearFloorUi;
using Assets.Tutorial.Manager;
using MH_UTILS;
using Database;
using Common.Utilities;
using Tower.Logic;
using GameEvent;
using UniRx;
using Tower.UiControlder.Reward;
using MapSystem.Model;
using Hero.Models;
using Hero.Data;

namespace Tower.UiControlder.ClearFloorUi
{
    public class ClearFloorUiHandler : MonoBehaviour
    {
        [SerializeField]
        private GameObject TextClearedObj;
        [SerializeField]
        private GainExpForHeroPanel gainExpForHeroPanel;
        [SerializeField]
        private RewardBarsControler rewardBarsControler;
        [SerializeField]
        private Text textDetail;
        [SerializeField]
        private GameObject bottomPanel;

        public int FlId { get; set; }
        public int ClearCount { get; set; }

        private CompositeDisposable disposable = new CompositeDisposable();

        private void OnEnable()
        {
            MessageBroker.Default.Receive<AnimationTextCleardEnded>().Subscribe(OnTextAnimationEnded).AddTo(disposable);
            MessageBroker.Default.Receive<AnimationGainExpEnded>().Subscribe(OnAnimationGainExpEnded).AddTo(disposable);
            MessageBroker.Default.Receive<AnimationPickRewardEnded>().Subscribe(AnimationPickrewardEnded).AddTo(disposable);
        }

        public void Refresh()
        {
            TextClearedObj.SetActive(true);
            bottomPanel.SetActive(false);
            rewardBarsControler.gameObject.SetActive(false);
            // FlId is zero-based, so floor 0 shows as "God Tower 1F".
            textDetail.text = string.Format("God Tower {0}F", FlId + 1);

        }

        private void AnimationPickrewardEnded(AnimationPickRewardEnded animationPickRewardEnded)
        {

            bottomPanel.SetActive(true);
        }

        private void OnAnimationGainExpEnded(AnimationGainExpEnded animationGainExpEnded)
        {
            gainExpForHeroPanel.gameObject.SetActive(false);
            rewardBarsControler.gameObject.SetActive(true);
            rewardBarsControler.Refresh(FlId, ClearCount);
        }

        private void OnTextAnimationEnded(AnimationTextCleardEnded animationTextCleardEnded)
        {

            PlayAnimationGainExp();
        }



        private void PlayAnimationGainExp()
        {
            var heroManager = DatabaseManager.Instance.HeroDatabaseManager;
            var team = heroManager.PlayerHeroData.GetTeam(TeamId.Tower);

            gainExpForHeroPanel.gameObject.SetActive(true);
            // Each hero is shown ClearCount times the floor's win EXP. For example, 3 clears at 50
            // EXP show 150.
            gainExpForHeroPanel.RefreshUi(team, ClearCount * TowerManager.Instance.GetExpWinFoor(FlId));
        }

        public void Close()
        {
            EventDispatcherPortal.ShowUIWithCoverEvent((this.transform).rectTransform(), false);
        }

        /// <summary>
        /// Hiding the text here means Refresh re-enables it on the next showing. Clearing the
        /// subscriptions stops stale animation messages from reaching a hidden screen.
        /// </summary>
        private void OnDisable()
        {
            TextClearedObj.SetActive(false);
            disposable.Clear();
        }
    }
}
