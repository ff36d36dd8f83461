/*
 * Shows one summon box card, taking all its data from the SummonBox component on the same
 * GameObject. The card displays the box name, the gem price or free label, the cooldown countdown
 * and the description text. RefreshUi runs again on Start, on OnEnable, when the application
 * regains focus and on every RefreshBoxUiEvent from the shared dispatcher. For a free box that is
 * still cooling down, it starts a coroutine that rewrites the countdown every second and calls
 * RefreshUi again once the remaining time reaches zero. The button forwards to
 * SummonBox.RequestOpenBox, which decides whether to open the box for free or to ask for a
 * purchase.
 */
using System;
using System.Collections;
using GameEvent;
using GameEvent.Events;
using GameEvent.LuckySummonBox;
using LuckySummon;
using Popups;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Box ui info
/// </summary>
public class LuckyBoxUi : MonoBehaviour
{
    /// <summary>
    /// Shared dispatcher singleton set in Awake; OnEnable subscribes through it, which works
    /// because Unity runs Awake before OnEnable.
    /// </summary>
    private EventDispatcher _eventDispatcher;

    [SerializeField]
    private Button _btnOpenBox;

    [SerializeField]
    private GameObject iconGem;

    [SerializeField]
    private Text _textColdDownTime;

    [SerializeField]
    private Text _textBoxName;

    [SerializeField]
    private Text textBoxDes;
    [SerializeField]
    private Text textDeal;

    [SerializeField]
    private Text textGemValue;

    private SummonBox summonBox;

    private void Awake()
    {
        _eventDispatcher = Common.Utilities.Singleton<EventDispatcher>.Instance;
        // Every refresh reads the box type, the price data and the cooldown from this component.
        summonBox = GetComponent<SummonBox>();
        _btnOpenBox.onClick.AddListener(OpenBox);
    }

    public void RefreshUi()
    {
        _textBoxName.text = $"{summonBox.BoxType}";
        // The countdown text is visible whenever IsFreeOpenAvaiable reports false, whatever the
        // box type; the branches below can override this.
        _textColdDownTime.gameObject.SetActive(!summonBox.IsFreeOpenAvaiable());
        // The free box price text is white; the others use a fixed light blue built from 0-255
        // channel values divided by 255.
        textGemValue.color = (summonBox.BoxType == LuckyBoxType.FreeBox) ? Color.white : new Color(55 / 255f, 201 / 255f, 248 / 255f);

        // There are three cases: a free box that is ready shows the free label and enables the
        // button; a paid box shows its gem cost; a free box on cooldown hides the price and starts
        // the countdown.
        if (summonBox.IsFreeOpenAvaiable() && summonBox.BoxType == LuckyBoxType.FreeBox)
        {
            _textColdDownTime.text = "FreeChest";
            textGemValue.text = "FreeChest";
            textGemValue.gameObject.SetActive(true);
            _btnOpenBox.interactable = true;
        }
        else if (summonBox.BoxType != LuckyBoxType.FreeBox)
        {
            textGemValue.text = $"{summonBox.SummonBoxData.GemOpenBox}";
        }
        else
        {
            textGemValue.gameObject.SetActive(false);
            _textColdDownTime.gameObject.SetActive(true);
            // The coroutine keeps ticking until RefreshColdDownTime or OnDisable stops all
            // coroutines on this behaviour.
            StartCoroutine(RefreshTime());
        }


        // Each box type gets a localized description filled with two numbers; the gold chest uses
        // a different key and also fills the deal text. Any other type leaves both texts
        // unchanged.
        if (summonBox.BoxType == LuckyBoxType.FreeBox)
        {
            textBoxDes.text = string.Format(GameSettingManager.GetString("summon_box_des"), 2, 4);
        }
        else if (summonBox.BoxType == LuckyBoxType.SilverChest)
        {
            textBoxDes.text = string.Format(GameSettingManager.GetString("summon_box_des"), 3, 5);
        }
        else if (summonBox.BoxType == LuckyBoxType.GoldChest)
        {
            textBoxDes.text = string.Format(GameSettingManager.GetString("summon_box_des200"), 3, 6);
            textDeal.text = string.Format(GameSettingManager.GetString("summon_box200gem_deal"), "5 or 6");
        }
    }

    private void RefreshColdDownTime()
    {
        // Returns the remaining ticks. For example, 54,000,000,000 ticks (90 minutes) formats as
        // "01h : 30m : 00s". TimeSpan.Hours drops whole days, so 25 hours would show as 01h.
        var coldDownTime = summonBox.GetColdDownTime();
        TimeSpan timer = TimeSpan.FromTicks(coldDownTime);
        var timerStr = string.Format("{0:D2}h : {1:D2}m : {2:D2}s", timer.Hours, timer.Minutes, timer.Seconds);
        _textColdDownTime.text = timerStr;

        // When the wait is over, ticking stops and RefreshUi now takes the free-available branch.
        if (coldDownTime <= 0)
        {
            StopAllCoroutines();
            RefreshUi();
        }
    }

    void Start()
    {
        RefreshUi();
    }

    void OnEnable()
    {
        RefreshUi();
        _eventDispatcher.AddListener<RefreshBoxUiEvent>(OnUiRefresh);
    }

    /// <summary>
    /// The cooldown is measured against wall-clock DateTime.Now, so it may have finished while the
    /// app was out of focus.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            RefreshUi();
        }
    }

    private void OnDisable()
    {
        // Null check covers a disable that happens before Awake assigned the dispatcher.
        if (_eventDispatcher != null)
            _eventDispatcher.RemoveListener<RefreshBoxUiEvent>(OnUiRefresh);
        StopAllCoroutines();
    }

    private void OnUiRefresh(RefreshBoxUiEvent @event)
    {
        RefreshUi();
    }

    IEnumerator RefreshTime()
    {
        while (true)
        {
            // The first countdown update comes one second after the coroutine starts.
            yield return CommonStaticFields.WaitForSeconds(1f);
            RefreshColdDownTime();
        }
    }


    /// <summary>
    /// Open a box with selected type
    /// </summary>
    void OpenBox()
    {
        summonBox.RequestOpenBox();
    }
}
