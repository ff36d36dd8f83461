/*
 * Hides the cleared text when its animation finishes and publishes AnimationTextCleardEnded, which
 * starts the EXP step.
 */
using Tower.UiControlder.ClearFloorUi;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Tower.UiControlder.ClearFloorUi
{
    public class TextClearControler : MonoBehaviour
    {
        public void OnAnimationFinish()
        {
            this.gameObject.SetActive(false);
            MessageBroker.Default.Publish(new AnimationTextCleardEnded());
        }
    }
}
