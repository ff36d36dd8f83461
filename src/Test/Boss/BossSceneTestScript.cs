/*
 * Debug controls for the boss scene: a toggle shows or hides two dropdowns and two buttons, the
 * Active button applies the chosen dropdown action to the boss type selected in StackSceneManager
 * at the position selected in the daily boss list, and the change button loads another boss into
 * the scene and its panels. It also listens for daily boss icon clicks while enabled.
 */
using System;
using BossSystem;
using BossSystem.Data;
using BossSystem.UiControler;
using Common.Utilities;
using CommonComponents.Managers;
using Database;
using GameEvent;
using GameEvent.Events.Boss;
using UnityEngine;
using UnityEngine.UI;
namespace Test.Boss
{
    public class BossSceneTestScript : MonoBehaviour
    {
        [SerializeField]
        private Dropdown _dropdownMenuOption;
        [SerializeField]
        private Dropdown dropdownBossList;

        [Space(10)]
        [SerializeField]
        private Button _btnActive;
        [SerializeField]
        private Button btnChangeBoss;

        [Space(10)]
        [SerializeField]
        private ListDailyBossPanel _listDailyBossPanel;
        
        [Space(10)]
        [SerializeField]
        private Toggle toggleOnOffTest;
        
        
        // Dependencies
        [Space(10)]
        [SerializeField]
        private BossSceneManager bossSceneManager;
        
        [SerializeField]
        private DailyBossInfoPanel dailyBossInfoPanel;
        
        
       
        
        
        
        private BossDatabaseManager _bossDatabaseManager;
        private EventDispatcher _eventDispatcher;

        private int _id;
        private BossType _bossType;




        private void Awake()
        {
            _bossDatabaseManager = Singleton<DatabaseManager>.Instance.BossDatabaseManager;
            _eventDispatcher = Singleton<EventDispatcher>.Instance;
            _btnActive.onClick.AddListener(ActiveCommand);
            btnChangeBoss.onClick.AddListener(PickBoss);
            
            // The toggle only changes visibility of the test controls; their listeners stay
            // attached.
            toggleOnOffTest.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    ShowTest();
                }
                else
                {
                    HideTest();
                }
            });

        }

        private void ShowTest()
        {
            _dropdownMenuOption.gameObject.SetActive(true);
            dropdownBossList.gameObject.SetActive(true);
            _btnActive.gameObject.SetActive(true);
            btnChangeBoss.gameObject.SetActive(true);

        }

        private void HideTest()
        {
            _dropdownMenuOption.gameObject.SetActive(false);
            dropdownBossList.gameObject.SetActive(false);
            _btnActive.gameObject.SetActive(false);
            btnChangeBoss.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Added on enable and removed on disable so the dispatcher holds no listener while
            // this object is inactive.
            _eventDispatcher.AddListener<DailyBossIconClicked>(OnBossIconClicked);
        }

        private void OnDisable()
        {
            if(_eventDispatcher!=null)
                _eventDispatcher.RemoveListener<DailyBossIconClicked>(OnBossIconClicked);
        }

        private void OnBossIconClicked(DailyBossIconClicked @event)
        {
            _id = @event.Position;
        }

        private void ActiveCommand()
        {
            var option = _dropdownMenuOption.value;
            var bossPosition = _listDailyBossPanel.CurrentBossSelected;
            
            // The boss type is read fresh on each press from StackSceneManager, not from the boss
            // picked in dropdownBossList.
            _bossType = StackSceneManager.Instance.BossTypeSelected;
            // Option 0 kills the selected boss outright; option 1 deals random damage.
            if (option == 0)
            {
                _bossDatabaseManager.KillBoss(_bossType, bossPosition);
            }
            else if (option == 1)
            {
                // Random.Range with int arguments excludes the upper bound, so damage is 10000 to
                // 99999.
                var ramdomDamage = UnityEngine.Random.Range(10000, 100000);
                _bossDatabaseManager.SetDamageToBoss(_bossType, bossPosition, ramdomDamage);
            }
        }
        
        
        
        
        
        
        
        private  void PickBoss()
        {
            var value = dropdownBossList.value;
            // The dropdown index is offset by one: the first entry, index 0, becomes BossId 1.
            var type = (BossId)(value+1);
            
            // The scene boss is set up before both panels refresh for the same id.
            bossSceneManager.SetUpBoss(type);
            _listDailyBossPanel.RefreshUi(type);
            dailyBossInfoPanel.RefreshUi(type);
         
        }
        
    }
}
