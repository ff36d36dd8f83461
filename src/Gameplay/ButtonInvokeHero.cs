/*
 * Keeps a hero's summon button in step with that hero's status and two cooldowns. Update counts
 * both cooldowns down to zero each frame, shows the larger one that applies, rounded up, and
 * enables the button only when the hero is Available and the summon cooldown has run out. Each
 * status setter calls Update at once, so the button changes in the same frame.
 */
using Common.Utilities;
using Database;
using Hero.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// The summon button of one hero: its icon, whether it can be pressed, and the seconds left of its death
    /// cooldown or of the summon cooldown that every summon starts. A button shows once it is given its hero.
    /// </summary>
    public class ButtonInvokeHero : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] Image heroIcon;
        [SerializeField] Text textCooldown;
        [SerializeField] GameObject pendingMark;
        private HeroStatus status;
        private float deadCooldownLeft;
        private float invokeCooldownLeft;

        public void Init(HeroSpawnManager spawnManager, HeroId heroId)
        {
            heroIcon.sprite = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHeroVisual(heroId).HeroIcon;
            button.onClick.AddListener(() => spawnManager.InvokeHero(heroId));
            gameObject.SetActive(true);
            OnAvailable();
        }

        private void Update()
        {
            deadCooldownLeft = Mathf.Max(0, deadCooldownLeft - Time.deltaTime);
            invokeCooldownLeft = Mathf.Max(0, invokeCooldownLeft - Time.deltaTime);
            // Example: if the death cooldown is 4.2 and the summon cooldown is 1.5, a Dead hero
            // shows "5" and an Available hero with no death cooldown shows "2".
            float left = Mathf.Max(deadCooldownLeft, status == HeroStatus.Available ? invokeCooldownLeft : 0);
            textCooldown.text = left > 0 ? Mathf.CeilToInt(left).ToString() : "";
            // While Fighting, Dead or Pending, the button stays off whatever the cooldowns are.
            button.interactable = status == HeroStatus.Available && invokeCooldownLeft <= 0;
        }

        private void SetStatus(HeroStatus heroStatus)
        {
            status = heroStatus;
            pendingMark.SetActive(heroStatus == HeroStatus.Pending);
            // Calling Update here also takes one more deltaTime off both cooldowns in this frame.
            Update();
        }

        public void OnAvailable()
        {
            // A hero that is Available again drops any death cooldown left, so only the summon
            // cooldown can still hold the button.
            deadCooldownLeft = 0;
            SetStatus(HeroStatus.Available);
        }

        public void OnInvoked()
        {
            SetStatus(HeroStatus.Fighting);
        }

        public void OnPending()
        {
            SetStatus(HeroStatus.Pending);
        }

        public void SetCooldownDead(float cooldown)
        {
            deadCooldownLeft = cooldown;
            SetStatus(HeroStatus.Dead);
        }

        public void SetCooldownInvoke(float cooldown)
        {
            // The status stays as it is, so while the hero is Fighting this cooldown runs unseen
            // and only shows once the hero is Available.
            invokeCooldownLeft = cooldown;
            Update();
        }
    }
}
