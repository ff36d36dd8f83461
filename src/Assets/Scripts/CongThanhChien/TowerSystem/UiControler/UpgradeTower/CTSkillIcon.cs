/*
 * A skill button on the tower detail panel that works through the UniRx MessageBroker. Pressing it
 * publishes a skill-icon click carrying skillId, and releasing it publishes a close-skill-popup
 * event, so the skill popup shows only while the icon is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using CongThanhChien.TowerSystem.UiControler;

namespace Assets.Scripts.CongThanhChien.TowerSystem.UiControler.UpgradeTower
{
    public class CTSkillIcon : MonoBehaviour
    {
        [SerializeField] private ETCButton button;
        [SerializeField] private Image icon;
        public global::CongThanhChien.TowerSystem.Models.TowerSkillId skillId;


        private void Awake()
        {
            button.onPressed.AddListener(OnIconPress);
            button.onUp.AddListener(OnUp);
        }

        public void RefreshUi(Sprite iconSpr)
        {
            // The normal and pressed sprites are the same, so the icon does not change its look
            // while held.
            button.normalSprite = iconSpr;
            button.pressedSprite = iconSpr;
            icon.sprite = iconSpr;
        }

        public void SetActive(bool active=false)
        {
            gameObject.SetActive(active);
        }

        public void OnIconPress()
        {
            MessageBroker.Default.Publish(new CTEventIconSkillClicked(CTEventId.SkillIconClicked,skillId));
        }

        public void OnUp()
        {
            MessageBroker.Default.Publish(new CTEvents(CTEventId.CloseSkillPopup));
        }
    }
}
