/*
 * Shows a tower's level label and sprite, and resizes the image to the sprite's native size so
 * each tower sprite appears at its own pixel dimensions.
 */
using Extensions;
using Scene_StoryMode;
using UnityEngine;
using UnityEngine.UI;

namespace CongThanhChien.TowerSystem.UiControler
{
    public class CTTowerUi : MonoBehaviour
    {
        [SerializeField] private Text levelText;
        [SerializeField] private Image visual;

        public void SetData(Sprite towerVisual, string towerLevel)
        {
            levelText.text = towerLevel;
            visual.sprite = towerVisual;
            visual.SetNativeSize();
        }
    }
}
