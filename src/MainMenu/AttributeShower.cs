/*
 * Shows one label and value pair in two text fields, and shows or hides the whole row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    /// <summary>
    /// One row of stats: its label and value.
    /// </summary>
    public class AttributeShower : MonoBehaviour
    {
        [SerializeField] private Text labelText;
        [SerializeField] private Text valueText;

        public void ShowAttributeStat(string label, string value)
        {
            labelText.text = label;
            valueText.text = value;
        }

        /// <summary>
        /// Toggles the row's GameObject, so a hidden row keeps its last text.
        /// </summary>
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
