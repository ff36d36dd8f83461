/*
 * Runs the stage map screen. It keeps the current stage index, spawns that stage's prefab under
 * stageContent, and answers dispatched map events by switching stages or opening the prepare
 * battle panel. The static Instance lets MapScrollHandler call NextStage and PreveiousStage. Every
 * stage load goes through LoadCurrentStage, either directly or as the callback handed to a loading
 * screen event. It also runs the boss mode and dark tower unlock: CheckUnlockBossMode,
 * DoEffectUnlockBossMode, TrackEntry_Complete, then DoEffectUnlockDarkTowerMode one second later
 * and TrackEntryDarkTower_Complete, with input and the back key held off along the chain.
 */
using MapSystem.Gameplay;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Gameplay.Factories;
using Assets.Scripts.Gameplay.GlobalManager;
using GameConfigs;
using CommonComponents.Managers;
using Database;
using GameEvent;
using GameEvent.Events.Map;
using GameEvent.Events.Popup;
using GameEvent.Events.Tutorial;
using GameEvent.Sound;
using MainMenu;
using MapSystem.LogicManager;
using MapSystem.Model;
using MapSystem.UI_Controler.PrepareBattlePanel;
using ProjectConstant;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Common.Services;
using GameEvent.Events;
using Assets.Scripts.GameEvent.UI.Events;
using Assets.Scripts.GameEvent.Events.Map;
using Common.Utilities;
using Tutorial;

namespace MapSystem.UI_Controler
{
public class MapSceneUiControler : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before this object wakes and
	/// after it is destroyed.
	/// </summary>
	private static MapSceneUiControler _instance;

	[SerializeField] private RectTransform stageContent;
	[SerializeField] private MapScrollHandler _mapScrollHandler;
	[SerializeField] private RectTransform _bossSelectPanel;
	[SerializeField] private RectTransform prepareRect;

	private StageUiControler _stageUiControler;
	private EventDispatcher _eventDispatcher;
	private GameSingleton gameSingleton;
	private MapDatabaseManager _mapDatabaseManager;
	private StackSceneManager _stackSceneManager;
    /// <summary>
    /// Zero-based stage index; the prefab loaded for it is named with index plus one.
    /// </summary>
    int _currentStage = 0;
	public int CurrentStage
	{
		get { return _currentStage;}
	}
	
	public static MapSceneUiControler Instance
	{
		get { return _instance; }
	}
	/// <summary>
	/// Set true after NextStage and false after PreveiousStage; DisableMapCanvas passes it on, so a
	/// new stage opens scrolled to its left edge and a previous one to its right edge.
	/// </summary>
	private bool isLeftSide = true; // hard code
    private bool dataReady = false;

    private void Awake()
	{
		_instance = this;
		_eventDispatcher = Singleton <EventDispatcher>.Instance;
		_mapDatabaseManager = Singleton<DatabaseManager>.Instance.MapDatabaseManager;
		_stackSceneManager = StackSceneManager.Instance;
		gameSingleton = GameSingleton.Instance;
		CheckBossTime ();

		_eventDispatcher.AddListener<MapIndicatorClickEvent>(OnIndicatorClicked);
    	_eventDispatcher.AddListener<MapItemClickedEvent> (OnMapItemClicked);
		_eventDispatcher.AddListener<StageLoadedEvent>(OnStageLoaded);
		_eventDispatcher.AddListener<ChangeMapEvent>(HandlerChangeMapEvent);
		_eventDispatcher.AddListener<CloudDataRestoredEvent>(HandleOnRestoreData);
		_eventDispatcher.AddListener<ReInitDataEvent>(OnReinitDataHandler);
		CheckUnlockMode();
	}

	private void CheckUnlockMode() {
		// Hides both lock overlays once boss mode is available and its tutorial step is cleared,
		// when test tools are on, or when that tutorial is complete. Nothing here shows them
		// again.
		if ((IsBossModeAvailable() && gameSingleton.TutorialManager.IsClearStepATutorial(TutorialType.UnlockBossMode))
			|| gameSingleton.EnableTestTools || gameSingleton.TutorialManager.IsCompleteTutorial(TutorialType.UnlockBossMode)) {
			lockBossStage.SetActive (false);
			lockDarkTower.SetActive (false);
		}
	}

	#region  Boss Mode

	[SerializeField]
	[Space(10f)]
	[Header("Boss Mode")]
	private GameObject lockBossStage;
	[SerializeField]
	private GameObject lockDarkTower;
	#endregion

    private GameObject currentLoadedStage;

    /// <summary>
    /// Khi enable ngay lập tức nếu gặp vào sư kiện hiện PreparePanel
    /// sẽ không đủ thời gian để hiện Cover (khởi tạo hiệu ứng), 
    /// vì vậy phải invoke, hoặc bắt 1 sự kiện nào đó mới được phép show PreparePanel
    /// </summary>
    private void OnEnable()
    {
		ApplicationHandler.AddBackPressListenner (() => {
			EventDispatcherPortal.Dispatch (new BackToLastMenuScreenEvent ());
		}, gameObject);
        // Invoke calls the method by its name string, so renaming CheckConditionShowPreparepanel
        // would silently stop this call.
        Invoke("CheckConditionShowPreparepanel", Time.deltaTime);
    }

	private PanelPrepareBattle panelPrepareBattle;

	private void Start()
	{
		// Before the stage loads, as the prepare panel that a stage load may open holds the unlock back.
		CheckUnlockBossMode();
		// Nothing loads until the map data is ready. A stored screen stage wins only when it is
		// above 0; stage 0 falls through to the database's current stage.
		if (_mapDatabaseManager.IsDataReady) {
			GameObject.DestroyImmediate(currentLoadedStage);
			if(_stackSceneManager.MapScreenInfo.StageId>0)
			{
				_currentStage =_stackSceneManager.MapScreenInfo.StageId;
			}else
			_currentStage = _mapDatabaseManager.GetCurrentStage ();
			// No loading screen here, so LoadCurrentStage runs at once; _stageUiControler is still
			// null, which keeps its early return from skipping the load.
			LoadStageWithAnimation (LoadingType.LoadNextMapStage, false);
		}
	}	
	
	private void OnDestroy()
	{
		if (_instance != null)
		{
			_instance = null;
		}

		if (_eventDispatcher != null)
		{
			_eventDispatcher.RemoveListener<MapIndicatorClickEvent>(OnIndicatorClicked);
        	_eventDispatcher.RemoveListener<MapItemClickedEvent> (OnMapItemClicked);
			_eventDispatcher.RemoveListener<StageLoadedEvent>(OnStageLoaded);
			_eventDispatcher.RemoveListener<ChangeMapEvent>(HandlerChangeMapEvent);
			_eventDispatcher.RemoveListener<CloudDataRestoredEvent>(HandleOnRestoreData);
			_eventDispatcher.RemoveListener<ReInitDataEvent>(OnReinitDataHandler);
		}
	}
	private void HandleOnRestoreData(CloudDataRestoredEvent @event) {
		if (@event.isSucceed) {
			ResetCurrentStage ();
			CheckUnlockMode();
		}
	}

	private void OnReinitDataHandler(ReInitDataEvent @event) {
		ResetCurrentStage ();
		CheckUnlockMode();
	}

	private void CheckBossTime() {
		Database.DatabaseManager gameDatabaseManager = Singleton <DatabaseManager>.Instance;
		BossSystem.Data.BossDatabaseManager bossDatabaseManager = gameDatabaseManager.BossDatabaseManager;
		bossDatabaseManager.CheckAndResetDailyBoss ();
		bossDatabaseManager.CheckWBossAtkChange ();
	}
	
	public bool NextStage()
	{
		int star = _mapDatabaseManager.GetStarOfLastMap(_currentStage);
		// Advances only when this is not the last stage and the stage's last map has at least one
		// star. Example: with TOTAL_STAGE 10, stage index 9 never advances. A false result leaves
		// everything unchanged, and MapScrollHandler uses it to re-enable scrolling.
		if (_currentStage < Singleton<GameConfigManager>.Instance.GetValue().TOTAL_STAGE - 1 && star > 0) {
            _currentStage++;
            LoadStageWithAnimation(LoadingType.LoadNextMapStage);
            EventDispatcherPortal.Dispatch(new NextStageEvent());
            isLeftSide = true;
            return true;
		}
		return false;
	}
	public bool PreveiousStage()
	{
		if (_currentStage > 0) {
            _currentStage--;
            LoadStageWithAnimation(LoadingType.LoadPrevMapStage);
            _eventDispatcher.Dispatch(new PrevStageEvent());
            isLeftSide = false;
            return true;
		}
        return false;
	}

    // Hạn chế bắt sự kiện OnPointerDown prefabs
    private IEnumerator DisableMapCanvas()
	{
		// Scrolling, UI events and the back key stay blocked for 0.3 seconds while the new stage
		// settles.
		_mapScrollHandler.ResetScrollMap(isLeftSide);
		_mapScrollHandler.IsActive = false;
		GameEventSystem.Enable = false;
		ApplicationHandler.IsAllowBack = false;

		yield return CommonStaticFields.WaitForSeconds (0.3f);
		// An unlock that plays (its boss step cleared, the tower lock still shown) keeps them off until its dark tower step ends.
		bool isUnlocking = lockDarkTower.activeSelf && gameSingleton.TutorialManager.IsClearStepATutorial(TutorialType.UnlockBossMode);
		GameEventSystem.Enable = !isUnlocking;
		ApplicationHandler.IsAllowBack = !isUnlocking;
		_mapScrollHandler.IsActive = true;
	}

	// Leaving the map stops DisableMapCanvas, so what it blocked is turned back on here.
	private void OnDisable()
	{
		GameEventSystem.Enable = true;
		ApplicationHandler.IsAllowBack = true;
		_mapScrollHandler.IsActive = true;
	}
		
	public void GotoStage(int stage)
	{
        // Moving to a lower index plays the previous-stage transition; any other stage, including
        // the same one, plays the next-stage transition.
        LoadingType loadingType = _currentStage > stage ? LoadingType.LoadPrevMapStage : LoadingType.LoadNextMapStage;
		_currentStage = stage;
        LoadStageWithAnimation(loadingType);
	}

	private void OnIndicatorClicked(MapIndicatorClickEvent @event)
	{
		// Clears the stored screen info so a stored map does not reopen the prepare panel after
		// the next stage load.
		_stackSceneManager.ClearMapScreenInfo();
		if (_currentStage != @event.StageId)
		{
			GotoStage(@event.StageId);
		}
	}

	private void OnNextStageClicked(NextStageEvent @event)
	{
		NextStage();
	}

	private void OnPreviousStageClicked(PrevStageEvent @event)
    {
		PreveiousStage();
	}

	private void OnMapItemClicked(MapItemClickedEvent @event)
	{
		ShowPreparePanel(@event.MapItem);
	}

    public StageUiControler StageUiControler
    {
        get { return _stageUiControler; }
    }

    private void OnStageLoaded(StageLoadedEvent @event)
	{
		// Records the loaded stage in player data before checking for a stored map to reopen.
		_mapDatabaseManager.PlayerData.CurrentMapStage = @event.StageId;

        CheckConditionShowPreparepanel();
	}
    /// <summary>
    /// Khi một dữ liệu của map được cập nhật, thì map sẽ bắn ra event StageLoadedEvent,
    /// mà xảy ra trong trường hợp, ví dụ như chết, reset boss
    /// => lúc đó cần gọi kiểm tra lại vì PreparePanel đang hiện
    /// và dữ liệu của PreparePanel, map có thể bị thay đổi
    /// </summary>
    private void CheckConditionShowPreparepanel()
    {
        // A map id of 0 or more marks a pending map. The info is cleared after the panel opens, so
        // a later StageLoadedEvent does not open it again.
        if (_stackSceneManager.MapScreenInfo.MapId >= 0)
        {
            ShowPreparePanel(_mapDatabaseManager.GetMapItem(_stackSceneManager.MapScreenInfo.MapId));
            _stackSceneManager.ClearMapScreenInfo();
        }
    }

    private void LoadStageWithAnimation(LoadingType loadingType, bool showLoading = true)
	{
        if (showLoading)
        {
            // LoadCurrentStage is handed to the loading screen event as its callback instead of
            // being run here.
            _eventDispatcher.Dispatch(new LoadingScreenEvent(loadingType, LoadCurrentStage));
        }
        else
        {
            LoadCurrentStage();
        }
	}

	[ContextMenu ("Load Current Stage")]
	public void LoadCurrentStage()
    {
        // Get the last stage control if current stage is loaded
        if (_stageUiControler != null && _currentStage == _stageUiControler.StageId)
        {
            // Returns without reloading when the current stage is already shown, which is why
            // ResetCurrentStage nulls _stageUiControler first.
            return;
        }
        StartCoroutine(DisableMapCanvas());
        GameObject.DestroyImmediate(currentLoadedStage); //avoid using Destroy becasue the object is destroyed in the end of frame, that may conflict with the newly spawned object.
        // Stage index 0 loads the prefab named "Stage1".
        currentLoadedStage = TrashMan.spawn(_mapDatabaseManager.GetStagePrefab("Stage" + (_currentStage + 1)));
		
        var rect = currentLoadedStage.transform.rectTransform();
		rect.SetParent (stageContent);
		// SetParent keeps world placement by default, so local position and scale are reset after
		// parenting to fit the content.
		rect.anchoredPosition3D = new Vector3(0, 0, 0);
		rect.localScale = new Vector3(1, 1, 1);
		// Get the new stage control
		_stageUiControler = currentLoadedStage.GetComponent<StageUiControler>();
	}

	private void ShowPreparePanel(MapItem mapItem)
	{
		DoActivatePreparePanel(mapItem.MapId);
	}

	// Cover currentSelect = prepareRect
	private void DoActivatePreparePanel(int mapID)
	{
		// The cover is shown first; the panel component is then fetched once and cached, given the
		// map id, and refreshed.
		_eventDispatcher.Dispatch(new ShowUIWithCoverEvent(prepareRect, true, true, 230f));
		if (panelPrepareBattle == null) {
			panelPrepareBattle = prepareRect.GetComponent <PanelPrepareBattle> ();
		}
		panelPrepareBattle.CurrentMapId = mapID;
		panelPrepareBattle.RefreshUi ();
	}

	public void ShowBossSelectPanel()
	{
		if (!IsBossModeAvailable ()) {
			_eventDispatcher.Dispatch (new ShowToastEvent(GameSettingManager.GetString ("ClearStage1ToUnlock")));
		} else {
			_bossSelectPanel.gameObject.SetActive (true);
			isShowingBossSelectPanel = true;
            TutorialManager tutorialManager = gameSingleton.TutorialManager;
            // Starts the unlock tutorial unless it is already complete or test tools are on.
            if (!tutorialManager.IsCompleteTutorial(TutorialType.UnlockBossMode) && !gameSingleton.EnableTestTools)
            {
                tutorialManager.SelectTut (TutorialType.UnlockBossMode);
			} 

			// The back key closes the boss panel as its close does, clearing isShowingBossSelectPanel.
			ApplicationHandler.AddBackPressListenner (delegate {
				CloseBossSelectPanel ();
			}, _bossSelectPanel.gameObject);
		}
	}

	private bool IsBossModeAvailable()
	{
		// Boss mode counts as available once the map with id 5 has at least one star.
		return _mapDatabaseManager.GetStar (5) > 0;
	}

	private bool IsDarkTowerAvailable()
	{
		return _mapDatabaseManager.GetStar (5) > 0;
	}


	private bool isShowingBossSelectPanel = false; 
	[ContextMenu ("Check Unlock Boss Mode")]
	public void CheckUnlockBossMode()
	{
		// Runs the unlock only when all of these hold: the boss panel is closed, no tutorial is
		// running, the boss lock is still shown, boss mode is available, the prepare panel is
		// hidden, and the unlock step is not yet cleared.
		if(isShowingBossSelectPanel || gameSingleton.TutorialManager.IsDoingTutorial() || 
			!lockBossStage.gameObject.activeSelf ||!IsBossModeAvailable() 
            || prepareRect.gameObject.activeSelf || gameSingleton.TutorialManager.IsClearStepATutorial(TutorialType.UnlockBossMode))
            return;
        // Input and the back key go off before the effect starts; the completion handlers at the
        // end of the chain turn them back on.
        GameEventSystem.Enable = false;
        ApplicationHandler.IsAllowBack = false;
        DoEffectUnlockBossMode();
	}

	private void DoEffectUnlockBossMode()
	{
		if (isShowingBossSelectPanel || gameSingleton.TutorialManager.IsDoingTutorial() ||
			!lockBossStage.gameObject.activeSelf || prepareRect.gameObject.activeSelf)
			return;

		var skeletonGraphic = lockBossStage.GetComponent<SkeletonGraphic>(); 
		if (skeletonGraphic != null) {
			GameEventSystem.Enable = false;
			ApplicationHandler.IsAllowBack = false;
			RectTransform bossModelPos = gameSingleton.TutorialManager.GetAnchorWithID (1200);
			// Without anchor 1200 the animation is skipped. Both locks hide, the tutorial is
			// marked complete and input returns at once, and the clear-steps event below is not
			// sent.
			if (bossModelPos == null) {
				GameEventSystem.Enable = true;
				ApplicationHandler.IsAllowBack = true;
				lockBossStage.SetActive (false);
				lockDarkTower.SetActive (false);
				gameSingleton.TutorialManager.CompleteATutorial (TutorialType.UnlockBossMode);
				return;
			}
			gameSingleton.TutorialManager.PointAtAnchor (1200, false, 7, 180);
			gameSingleton.TutorialManager.HidePointer ();
			TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "Die", false);
			// The rest of the unlock continues in TrackEntry_Complete once the one-shot "Die"
			// animation ends.
			trackEntry.Complete += TrackEntry_Complete;
		} 

		// Sent both after the animation starts and when the lock has no SkeletonGraphic.
		_eventDispatcher.Dispatch(new TutorialClearStepsEvent(TutorialType.UnlockBossMode));
	}

	private void TrackEntry_Complete (TrackEntry trackEntry)
	{
		lockBossStage.gameObject.SetActive(false);
		gameSingleton.TutorialManager.ResetLastAnchor();
		gameSingleton.ScreenCoverManager.DisableCoverCanvas();
	    _eventDispatcher.Dispatch(new ShowToastEvent(GameSettingManager.GetString("BossModeIsUnlocked")));
        // Invoked by name one second later; input stays off during that gap because only the dark
        // tower step turns it back on.
        Invoke("DoEffectUnlockDarkTowerMode", 1.0f); 
	}

	private void DoEffectUnlockDarkTowerMode()
	{
		// With the tower lock already hidden, only input and the back key are restored, which ends
		// the chain.
		if (!lockDarkTower.activeSelf)
		{
			GameEventSystem.Enable = true;
			ApplicationHandler.IsAllowBack = true;
			return;
		}
		var skeletonGraphic = lockDarkTower.GetComponent<SkeletonGraphic>(); 
		if (skeletonGraphic != null) {
			GameEventSystem.Enable = false;
			ApplicationHandler.IsAllowBack = false;
			gameSingleton.TutorialManager.PointAtAnchor (1300, false, 7, 180);
			gameSingleton.TutorialManager.HidePointer ();
			TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, "Die", false);
			trackEntry.Complete += TrackEntryDarkTower_Complete;
		} 

		_eventDispatcher.Dispatch(new TutorialClearStepsEvent(TutorialType.UnlockDarkTower));
	}

	private void TrackEntryDarkTower_Complete (TrackEntry trackEntry)
	{
		// Final step of the unlock chain, turning input and the back key back on.
		GameEventSystem.Enable = true;
		ApplicationHandler.IsAllowBack = true;
		lockDarkTower.gameObject.SetActive(false);
        gameSingleton.TutorialManager.ResetLastAnchor();
        gameSingleton.ScreenCoverManager.DisableCoverCanvas();
        _eventDispatcher.Dispatch(new ShowToastEvent(GameSettingManager.GetString("DarkTowerIsUnlocked")));
    }

	public void CloseBossSelectPanel()
	{
		_bossSelectPanel.gameObject.SetActive (false);
		// Clearing the flag lets CheckUnlockBossMode and DoEffectUnlockBossMode run again.
		isShowingBossSelectPanel = false;
	}

    // set panel to show normal in mapView
    protected void StandardPanelView()
    {
        _bossSelectPanel.SetParent(GameMainCanvas.Instance);
        _bossSelectPanel.localPosition = Vector3.zero;
        _bossSelectPanel.localScale = Vector3.one;
    }

	private void HandlerChangeMapEvent(ChangeMapEvent @event) {
		var stageId = _mapDatabaseManager.GetStageByMapId(@event.mapId);
		// Reloads, without a loading screen, only when the map belongs to another stage; the
		// next-stage transition is used either way.
		if (stageId != _currentStage) {
			_currentStage = stageId;
			LoadStageWithAnimation (LoadingType.LoadNextMapStage, false);
		}
	}

	public MapItem GetNextMap() {
		// Needs a loaded stage, because _stageUiControler is null until LoadCurrentStage has run.
		return _stageUiControler.GetNextMap ();
	}

	public MapItem GetPrevMap() {
		return _stageUiControler.GetPrevMap ();
	}

	public MapScreenInfoStruct GetMapSceenInfo() {
		return new MapScreenInfoStruct(_stageUiControler.StageId, _stageUiControler.CurrentMapSelected);
	}

	public void ResetCurrentStage () {
		if(currentLoadedStage != null)
			GameObject.DestroyImmediate(currentLoadedStage); 
		// Nulling the controller defeats LoadCurrentStage's same-stage check. Otherwise, with
		// stage 0 already loaded, the reload below would return early and never respawn the
		// destroyed prefab.
		_stageUiControler = null;
		_mapDatabaseManager.PlayerData.CurrentMapStage = 0;
		_currentStage = 0;
		LoadCurrentStage ();
	}

	public void BackToLastScene() {
		EventDispatcherPortal.Dispatch(new BackToLastMenuScreenEvent());
	}
}
}
