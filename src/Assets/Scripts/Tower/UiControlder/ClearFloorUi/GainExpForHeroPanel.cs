/*
 * Shows EXP gained by each hero after a floor clear. RefreshUi stores the heroes and the amount,
 * fills one slot per hero, then starts a coroutine that slides the slot group in, holds it, slides
 * it out and publishes AnimationGainExpEnded. ClearFloorUiHandler waits for that message to show
 * the reward bars.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Gameplay;
using Hero.Data;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Tower.UiControlder.ClearFloorUi
{
    public class GainExpForHeroPanel : MonoBehaviour
    {
        [SerializeField]
        private HeroExpBonusSlot[] heroSlots;
        [SerializeField]
        private RectTransform groupSlots;

        private List<HeroId> listHero;
        private int gainExp;

        public void RefreshUi(List<HeroId> ids, int exp)
        {
            listHero = ids;
            gainExp = exp;

            PresentExpBonus();
            StartCoroutine(EffectUi());
        }

        /// <summary>
        /// The tweens do not block. The 2.7 s wait begins with the 0.4 s slide-in, and the 0.5 s
        /// wait covers the 0.4 s slide-out before the message is sent.
        /// </summary>
        private IEnumerator EffectUi()
        {
            groupSlots.DOLocalMoveY(-100, 0.4f).SetEase(Ease.InOutQuad);

            yield return CommonStaticFields.WaitForSeconds(2.7f);

            groupSlots.DOLocalMoveY(-500, 0.4f).SetEase(Ease.InOutQuad);

            yield return CommonStaticFields.WaitForSeconds(0.5f);

            MessageBroker.Default.Publish(new global::Tower.UiControlder.ClearFloorUi.AnimationGainExpEnded());
        }

        private void PresentExpBonus()
        {
            // Slot i shows hero i, so heroSlots must be at least as long as the list. HeroId.None
            // entries are passed through like any other id.
            for (int i = 0; i < listHero.Count; i++)
            {
                heroSlots[i].ShowHeroExpBonus(listHero[i], gainExp);
            }
        }

    }
}
