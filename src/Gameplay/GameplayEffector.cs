/*
 * Runs the fight's screen effects as coroutines on the one scene instance: a camera shake that
 * moves the camera's local position every frame, and a dark screen or lightning object shown for a
 * set number of seconds. Awake hides both objects. The static calls do nothing when the scene has
 * no instance.
 */
using System.Collections;
using UnityEngine;

namespace Gameplay
{
    /// <summary>The fight's screen effects: the camera's shake, the dark screen and the lightning, each for its time.</summary>
    public class GameplayEffector : MonoBehaviour
    {
        public static GameplayEffector Instance { get; private set; }

        [SerializeField] Transform cameraTransform;
        [SerializeField] GameObject darkScreen;
        [SerializeField] GameObject lightning;

        private void Awake()
        {
            Instance = this;
            darkScreen.SetActive(false);
            lightning.SetActive(false);
        }

        public static void ShakeScreen(SShakeScreenEffect shakeEffect)
        {
            if (Instance != null)
            {
                Instance.StartCoroutine(Instance.Shake(shakeEffect));
            }
        }

        public static void ShowDarkScreenEffect(SDarkScreenEffect darkEffect)
        {
            if (Instance != null)
            {
                Instance.StartCoroutine(ShowFor(Instance.darkScreen, darkEffect.duration));
            }
        }

        public void DoLightningEffect(float duration)
        {
            StartCoroutine(ShowFor(lightning, duration));
        }

        private IEnumerator Shake(SShakeScreenEffect shakeEffect)
        {
            // The start position comes back after the loop. A second shake started during the
            // first records the shifted position as its start, and keeps it there.
            var origin = cameraTransform.localPosition;
            for (float time = 0; time < shakeEffect.duration; time += Time.deltaTime)
            {
                // Each frame moves x and y by up to strength in either direction.
                cameraTransform.localPosition = origin + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeEffect.strength;
                yield return null;
            }
            cameraTransform.localPosition = origin;
        }

        private static IEnumerator ShowFor(GameObject effect, float duration)
        {
            effect.SetActive(true);
            yield return new WaitForSeconds(duration);
            effect.SetActive(false);
        }
    }
}
