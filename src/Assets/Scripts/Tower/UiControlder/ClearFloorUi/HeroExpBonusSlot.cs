using Common.Utilities;
using Database;
using Hero.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tower.UiControlder.ClearFloorUi
{
    /// <summary>
    /// A team hero's icon with the exp it gains; an empty slot is hidden.
    /// </summary>
    public class HeroExpBonusSlot : MonoBehaviour
    {
        [SerializeField] private Image heroIcon;
        [SerializeField] private Text expText;

        public void ShowHeroExpBonus(HeroId heroId, int exp)
        {
            gameObject.SetActive(heroId != HeroId.None);
            if (heroId != HeroId.None)
            {
                heroIcon.sprite = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.GetHeroVisual(heroId).HeroIcon;
                expText.text = $"+{exp} EXP";
            }
        }
    }
}
