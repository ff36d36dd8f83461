/*
 * Fills a creep card: the name is looked up by the creep data's Name through GameSettingManager,
 * the icon comes from the visual, and the two flags show or hide the lock and selected marks.
 */
using CreepSystem.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Luck_Summon_System.Controler
{
    /// <summary>
    /// A creep's card: its name and icon, with its locked and selected marks.
    /// </summary>
    public class CreepSlotVisualUi : MonoBehaviour
    {
        [SerializeField] private Text textName;
        [SerializeField] private Image creepIcon;
        [SerializeField] private GameObject lockMark;
        [SerializeField] private GameObject selectedMark;

        public CreepId CreepId { get; set; }

        public void SetVisual(CreepData creepData, CreepVisual visual, bool isLocked, bool isSelected)
        {
            textName.text = GameSettingManager.GetString(creepData.Name);
            creepIcon.sprite = visual.Icon;
            lockMark.SetActive(isLocked);
            selectedMark.SetActive(isSelected);
        }
    }
}
