/*
 * Coordinates the lucky box scene's popups and summon effect through the shared EventDispatcher. A
 * RequestBuyBox event opens the confirm-buy popup, bound to the box that sent it. A
 * GetSummonListRewardEvent stores the rewarded items and plays a pooled particle effect with
 * opening audio, with the main raycaster disabled so input is blocked. After 2.8 seconds it
 * publishes a reward popup event through MessageBroker, choosing the single-item or multi-item
 * popup by list size. Back-button handling is registered with ApplicationHandler and switched off
 * while the effect plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonComponents.UiControler;
using DG.Tweening;
using GameEvent;
using GameEvent.Contracts;
using GameEvent.Events;
using GameEvent.Events.Common;
using GameEvent.Events.LuckySummonBox;
using GameEvent.LuckySummonBox;
using LuckySummon;
using LuckySummon.Ui;
using PlayerData;
using Popups;
using Scene_Main_Menu.Special_Shop.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Scene popup manager of scene Luckybox
/// </summary>
public class LuckyScenePopupManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _goPopupConfirmBuy;

    [SerializeField]
    private GraphicRaycaster mainRaycaster;

    [SerializeField]
    private GameObject effectPrefap;

    /// <summary>
    /// Holds the most recent reward list; each GetSummonListRewardEvent replaces it, and
    /// ShowItemReward reads it when the timer fires.
    /// </summary>
    private List<LuckySummonItem> rewardItemList = new List<LuckySummonItem>();

    private EventDispatcher _eventDispatcher;

    private Inventory.LogicManger.ItemDatabaseManager itemDatabaseManager;
    private Hero.Manager.HeroDatabaseManager heroDatabaseManager;

    [SerializeField]
    private AudioSource audioOpenningLoop;

    [SerializeField]
    private AudioSource audioOpen;

    [Space(10)]
    [SerializeField]
    private GameObject btnBackObject;

    void Awake()
    {
        _eventDispatcher = Common.Utilities.Singleton<EventDispatcher>.Instance;
        // Pools one effect instance at startup so the spawn in PlayEffectSummon can reuse it.
        TrashMan.CreatePoolRuntime(effectPrefap, 1);
    }



    void OnEnable()
    {
        // Subcribe event
        _eventDispatcher.AddListener<RequestBuyBox>(OnGetRequestBuyBox);
        _eventDispatcher.AddListener<GetSummonListRewardEvent>(OnGetItemFromBox);
        _eventDispatcher.AddListener<ClosePopupShowRewardEvent>(OnPopupShowRewardClosed);

        // Back press is routed to the ButtonBack component on btnBackObject.
        ApplicationHandler.AddBackPressListenner(() =>
        {
            btnBackObject.GetComponent<ButtonBack>().BackToLastScene();
        },btnBackObject);
    }

    private void HandlerItemClicked(ItemClickEvent @event)
    {

    }

    void OnDisable()
    {
        if (_eventDispatcher != null)
        {
            _eventDispatcher.RemoveListener<RequestBuyBox>(OnGetRequestBuyBox);
            _eventDispatcher.RemoveListener<GetSummonListRewardEvent>(OnGetItemFromBox);
            _eventDispatcher.RemoveListener<ClosePopupShowRewardEvent>(OnPopupShowRewardClosed);
        }
    }


    private void OnGetItemFromBox(GetSummonListRewardEvent @event)
    {
        // Keeps the event's own list reference, not a copy.
        rewardItemList = @event.ItemList;

        PlayEffectSummon();
    }

    private void OnPopupShowRewardClosed(ClosePopupShowRewardEvent @event)
    {
    }

    private void PlayEffectSummon()
    {
        // Back is re-enabled only in the timer callback below, once the reward popup is shown.
        ApplicationHandler.IsAllowBack = false;
        var effect = TrashMan.spawn(effectPrefap, Vector3.zero, new Quaternion());
        // The effect is parented under this manager, then its scale and position are reset and
        // both offsets set to zero so the rect matches its anchors.
        effect.transform.SetParent(transform.rectTransform());
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.localPosition = new Vector3(0, 0, 0);
        var rectTransform = effect.transform.rectTransform();
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.offsetMax = new Vector2(0, 0);
        // The particle system is expected on the effect's first child.
        var particle = effect.transform.GetChild(0).GetComponent<ParticleSystem>();
        particle.Play();
        StartCoroutine(DoPlayOpenChestAudio());

        // AddTo(this) disposes the timer subscription when this GameObject is destroyed, so the
        // callback cannot run after the scene is gone.
        Observable.Timer(TimeSpan.FromSeconds(2.8f)).Subscribe((l) =>
        {
            ShowItemReward();
            ApplicationHandler.IsAllowBack = true;
        }).AddTo(this);

        // Despawn at 3 seconds, just after the reward popup appears at 2.8 seconds.
        TrashMan.despawnAfterDelay(effect, 3);
        // With the raycaster off, clicks on the main canvas are ignored until ShowItemReward turns
        // it back on.
        mainRaycaster.enabled = false;
    }

    /// <summary>
    /// Audio timeline: the loop starts at full volume, fades to half over 0.5 s from 1.5 s (ending
    /// at 2.0 s), and is stopped at 2.2 s when the open sound plays, 0.6 s before the rewards show.
    /// </summary>
    IEnumerator DoPlayOpenChestAudio()
    {
        SoundManager.PlaySound(audioOpenningLoop);
        audioOpenningLoop.volume = 1;
        audioOpenningLoop.DOFade(0.5f, 0.5f).SetDelay(1.5f);
        yield return CommonStaticFields.WaitForSeconds(2.2f);
        SoundManager.StopSound(audioOpenningLoop);
        SoundManager.PlaySound(audioOpen);
    }


    private void PlayOpeningChestAudio()
    {
            SoundManager.PlaySound(audioOpenningLoop);
    }

    private void PlayOpenChestAudio()
    {
            SoundManager.PlaySound(audioOpen);
    }

    /// <summary>
    /// Show reward of the summoned items
    /// </summary>
    void ShowItemReward()
    {
        mainRaycaster.enabled = true;

        // Exactly one item goes to the single reward popup with its value fixed at 1, whatever the
        // item's Value. Any other count, zero included, goes to the multi-item popup.
        if (rewardItemList.Count == 1)
        {
            var item = rewardItemList[0];
            var itemList = new List<ItemIdWithvalue>() { new ItemIdWithvalue() { ItemId = item.ItemId, ItemValue = 1 } };
            MessageBroker.Default.Publish(new OpenPopupShowRewardV1Event(itemList, false));
        }
        else
        {
            MessageBroker.Default.Publish(new OpenPopupMultilItem(rewardItemList) );
        }
    }

    /// <summary>
    /// Setting Box triggers PopupConfirmBuyBox.RefreshUi, so the popup's serialized fields must
    /// already be assigned. The back press hides the popup through the same cover event with false.
    /// </summary>
    private void OnGetRequestBuyBox(RequestBuyBox @event)
    {
        // Enable
        EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(this._goPopupConfirmBuy.transform.rectTransform(), true, true, 230f));
        _goPopupConfirmBuy.SetActive(true);
        _goPopupConfirmBuy.GetComponent<PopupConfirmBuyBox>().Box = @event.Box;
        ApplicationHandler.AddBackPressListenner(()=> { EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(this._goPopupConfirmBuy.transform.rectTransform(), false, true, 230f)); } , _goPopupConfirmBuy);
    }
}
