/*
 * Fills a column of attribute rows with a heading and one row per skill stat, labelling each row
 * with the localised text of its key. Rows past the stat count are hidden, and stats past the row
 * count are not shown.
 */
using System.Collections.Generic;
using MainMenu;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler.Upgrade_skill
{
    public class SkillDesUi : MonoBehaviour
    {
        [SerializeField]private Text levelText;
        [SerializeField] private List<AttributeShower> attributeShowerItems;

        public void SetData(string name, List<VisualSkillDataConfig> attributes)
        {
            levelText.text = name;
            var length = attributes.Count;
            for (var i = 0; i < attributeShowerItems.Count; i++)
            {
                if (i < length)
                {
                    attributeShowerItems[i].ShowAttributeStat(GameSettingManager.GetString(attributes[i].key), attributes[i].value);
                }
                attributeShowerItems[i].SetActive(i < length);
            }
        }
    }
}
