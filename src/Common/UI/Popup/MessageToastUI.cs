/*
 * Shows a text message by setting the label, activating the object and replaying a DOTween
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI.Popup
{
    public class MessageToastUi : MonoBehaviour
    {
        [SerializeField] private float lifeTime;
        [SerializeField] private Text textMessage;
        [SerializeField] private DG.Tweening.DOTweenAnimation animation;

        public void ShowMessage(string message)
        {
            textMessage.text = message;
            gameObject.SetActive(true);

            PlayAnimation();
        }

        private void PlayAnimation()
        {
            // The pause, restart and play sequence runs only when the animation component reports
            // isActive; otherwise the message appears without a replay.
            if (animation.isActive)
            {
                animation.DOPause();
                animation.DORestart();
                animation.DOPlay();
            }
        }
    }
}
