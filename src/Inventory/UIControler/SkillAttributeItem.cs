/*
 * Displays one skill attribute row. RefreshUi fills the name and current value from a
 * VisualSkillDataConfig, and IsActive shows or hides the row while storing the flag. The
 * next-level and max-level texts are exposed for callers to fill.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Inventory.UIControler
{
    public class SkillAttributeItem : MonoBehaviour
    {
        [SerializeField] private Text _textAttribute;
        [SerializeField] private Text _textAttributeCurrentLevel;
        [SerializeField] private Text _textAttributeNextLevel;
        [SerializeField] private Text textAttLevelMax;
        private bool _isActive;

        /// <summary>
        /// The setter also toggles the GameObject, so the flag matches visibility as long as it is
        /// changed only here.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                gameObject.SetActive(_isActive);
            }
        }

        public void RefreshUi(VisualSkillDataConfig skillData, bool isLevelMax = false)
        {
            _textAttribute.text = skillData.key;
            _textAttributeCurrentLevel.text = skillData.value;
        }

        public Text TextAttributeNextLevel => _textAttributeNextLevel;

        public Text TextAttLevelMax => textAttLevelMax;
    }
}

namespace Inventory.UIControler
{
    class SpellIconInSlot
    {
    }
}
