/*
 * Shows one creep in a popup. Refresh plays the tween and fills the slot visual from the creep
 * database; the confirm button pauses the tween and hides the popup through the cover event.
 */
using Common.ApplicationData.Audio;
using DG.Tweening;
using Luck_Summon_System.Controler;
using UnityEngine;
using UnityEngine.UI;

public class PopupShowCreep : MonoBehaviour
{
    [SerializeField] private CreepSlotVisualUi creepSlotVisual;

    [SerializeField] private DOTweenAnimation animation;

    [SerializeField] private Button btnConfirm;

    void Awake()
    {
        btnConfirm.onClick.AddListener(() =>
        {
            animation.DOPause();
            GameEvent.EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(this.transform.rectTransform()
                , false, true, 230f));
        });
    }

    /// <summary>
    /// Fetched on the first Refresh rather than in Awake.
    /// </summary>
    private CreepSystem.Manager.CreepDatabaseManager creepDatabaseManager;

    public void Refresh(CreepSystem.Models.CreepId creepId)
    {
        animation.DOPlay();

        if (creepDatabaseManager == null)
        {
            creepDatabaseManager = Common.Utilities.Singleton<Database.DatabaseManager>.Instance.CreepDatabaseManager;
        }
        
        // The visual and the data are looked up with the same id, so the id must exist in both.
        var visual =  creepDatabaseManager.CreepVisualList[creepId];
        var creepData = creepDatabaseManager.GetCreep(creepId);

        creepSlotVisual.CreepId = creepId;
        creepSlotVisual.SetVisual(creepData,visual,false,false);
    }
}
