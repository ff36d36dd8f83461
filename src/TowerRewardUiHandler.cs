/*
 * Reward slot used by the clear-floor roulette. It adds a claimed flag, a background shown once
 * claimed, and a placeholder that the picker is parented under to the shared reward icon. Its
 * press and release handlers do nothing.
 */
using Common.Utilities;
using Enemy.UiComponent.QuestsPanel;
using GameConfigs;
using GameEvent;
using GameEvent.Events.Popup;
using MapSystem.Logic;
using Tower.UiControlder.ClearFloorUi;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Inventory.UIControler;

public class TowerRewardUiHandler : IconVisualForReward
{
    [SerializeField]
    [Space(10)]
    [Header("Tower Reward UI")]
    private GameObject bgReward;

    [SerializeField]
    private RectTransform borderPlaceHolder;

    /// <summary>
    /// Reset to false by the reward bar's Refresh and set true by its ClaimReward. Unclaimed slots
    /// are the only ones the picker lands on.
    /// </summary>
    [HideInInspector]
    public bool IsClaim;

    public GameObject BgReward { get => bgReward;}
    public RectTransform BorderPlaceHolder { get => borderPlaceHolder; }

    public void OnPressIcon()
    {
    }

    public void OnUp()
    {
    }
}
