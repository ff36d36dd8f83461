/*
 * Shows one map node on the stage map from the MapItem assigned to it. Setting MapItem calls
 * RefreshUi, which reads star counts from the map database and writes the stage-map label. It also
 * shows the stars or the full-star icon, spawns the boss hero model for boss maps and picks a
 * Spine animation. RefreshUi uses the managers fetched in Awake, so the setter relies on Awake
 * having run first. A click dispatches MapItemClickedEvent only while RefreshUi has left the node
 * unlocked.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Gameplay.GlobalManager;
using Database;
using GameEvent;
using GameEvent.Events.Map;
using GameEvent.Events.PopUp;
using GameEvent.UI.Events;
using Hero.Manager;
using Hero.Models;
using Assets.Scripts.Gameplay.Models;
using Gameplay.PveMap.Managers;
using MapSystem.LogicManager;
using MapSystem.Model;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Common.Utilities;

public class MapItemUI : MonoBehaviour
{
    public int MapId;

		[SerializeField] private SkeletonGraphic mapItemEffect;
		[SerializeField] private GameObject _goBossVisualContainer; 
		[SerializeField] private GameObject _goStarsContainer; 
		[SerializeField] private GameObject goFullStarIcon; 	// show 1 when there is 3 stars in _goStarsContainer
		[SerializeField] private bool _isClickable; 
		[SerializeField] private Button _rectClickable;
		[SerializeField] private Text _textMapId; 
		
		private MapItem _mapItem;
		private MapSystem.UI_Controler.MapItemStarManager _starMapManager;
		private MapDatabaseManager _mapDatabaseManager;
		private HeroDatabaseManager _heroDatabaseManager;
		
		private int _currentStar;
		/// <summary>
		/// Picked by index in RefreshUi: 0 and 1 for ordinary maps, 2 and 3 for a stage's last map,
		/// 4 for a locked map; within each pair the second entry is the zero-star one.
		/// </summary>
		private string[] animationNames = new string[]
		{
			"co",
			"co phat sang",
			"cuoimap",
			"cuoimap phat sang",
			"lock"
		};

		public MapItem MapItem
		{
			get { return _mapItem; }
			set { 
				_mapItem = value;
				RefreshUi ();
			}
		}

		private void Awake()
		{
			_starMapManager = _goStarsContainer.GetComponent <MapSystem.UI_Controler.MapItemStarManager> ();
			_heroDatabaseManager = Singleton <DatabaseManager>.Instance.HeroDatabaseManager;
			_mapDatabaseManager = Singleton <DatabaseManager>.Instance.MapDatabaseManager;
			_rectClickable.onClick.AddListener(OnClick);
		}

		private void OnDestroy()
		{
			_rectClickable.onClick.RemoveListener (OnClick);
		}

		private void RefreshUi()
		{
			if (_mapItem == null)
				return;
			// Star count of the map with the preceding id; together with this map's count it
			// decides below whether the node is locked.
			var firstMapStar = _mapDatabaseManager.GetStar(_mapItem.MapId - 1);
			_currentStar = _mapDatabaseManager.GetStar (_mapItem.MapId);
			var isLastMap = _mapDatabaseManager.IsLastMapOfStage (_mapItem.MapId);
			var stageIndex = _mapDatabaseManager.GetStageByMapId (_mapItem.MapId);
			var mapIndex = _mapDatabaseManager.GetMapIdInStage (_mapItem.MapId);
			
			// Both indices are zero-based, so stage index 1 and map index 2 give the label "2-3".
			_textMapId.text = string.Format ("{0}-{1}", stageIndex + 1, mapIndex + 1);
			
			// set full star icon
			if (goFullStarIcon != null)
			{
                if (_currentStar == 3) goFullStarIcon.SetActive(true);
                else goFullStarIcon.SetActive(false);
			}
			
			bool isLooping = false;
            string animationName = animationNames[0];
			// Locked only when this map and the one before it both have no stars, and map id 0 is
			// never locked. Example: map 4 at 0 stars after map 3 at 1 star goes to the unlocked
			// branch and loops its zero-star animation.
			if (_currentStar == 0 && _mapItem.MapId != 0 && firstMapStar == 0)
			{
				animationName = animationNames [4];
				isLooping = false;
				_goBossVisualContainer.SetActive (false);
				_goStarsContainer.SetActive (false);
				_isClickable = false;
			} 
			else
			{
				ClearVisual ();
				
				_isClickable = true;
				_starMapManager.SetStar (_currentStar);
				// At three stars the star row hides and the full-star icon set above takes its
				// place.
				_starMapManager.gameObject.SetActive (_currentStar < 3);

				if (_mapItem.IsBossStage) {
					_goBossVisualContainer.SetActive (true);
					HeroVisual heroVisual = _heroDatabaseManager.HeroVisualsDataBase [_mapItem.HeroEnemy];
					GameObject _heroModel = TrashMan.spawn (heroVisual.heroPrefabPath);
					_heroModel.transform.parent = _goBossVisualContainer.transform;
					_heroModel.transform.localPosition = new Vector3(0, 0, 0);
					_heroModel.transform.localScale = new Vector3(1, 1, 1);
				} 
				else
				{
					_goBossVisualContainer.SetActive (false);
				}
                isLooping = _currentStar == 0;

                if (isLastMap)
                {
                    animationName = (_currentStar == 0) ? animationNames[3] : animationNames[2];
                }
                else
                {
					animationName = (_currentStar == 0)? animationNames [1]: animationNames [0];
				}
			}
			
			mapItemEffect.AnimationState.SetAnimation (0, animationName, isLooping);
		}

		private void ClearVisual()
		{
			// Always takes child 0, because each pass removes that child from the container and
			// childCount drops by one until it reaches zero.
			while (_goBossVisualContainer.transform.childCount > 0) {
				var child = _goBossVisualContainer.transform.GetChild (0).gameObject;
				child.transform.SetParent (null, false);
                GameObject.DestroyImmediate(child);
            }
		}

		private void OnClick()
		{
			if (_isClickable) 
			{
				Singleton<EventDispatcher>.Instance.Dispatch(new MapItemClickedEvent(_mapItem));
			}
		}
	
}
