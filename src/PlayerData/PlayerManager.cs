/*
 * Keeps the player's resources in the player database manager: affordability checks, signed
 * resource changes with saving, and bit flags for unlocked spells, claimed chest rewards and
 * claimed daily rewards. Awake caches the database manager and event dispatcher; nearly every
 * member reads that cache, and only GetLastTimeRegen refetches it when null. Start launches a
 * coroutine that each real-time second may regenerate one stamina and one power, and OnDisable
 * stops it. ConsumeResourceValue is the central write path: it rejects overdrafts, applies the
 * change, broadcasts the new balance on both the dispatcher and the UniRx message broker, saves,
 * and reports gem and gold quest progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Utilities;
using Extensions;
using UnityEngine;
using UniRx;
using Gameplay;
using Assets.Scripts.BRITERENEventSystem.Base.GameEvents;
using BRITERENEventSystem.Base;
using Common;
using GameEvent.Events;
using GameEvent.Events.Popup;
using GameEvent.Events.Notification;
using Platforms.Publish.Notification;
namespace PlayerData
{
    using DatabaseManager = Common.Utilities.Singleton<Database.DatabaseManager>;
	using GameConfigManager = Common.Utilities.Singleton<GameConfigs.GameConfigManager>;

	/// <summary>
	/// Player manager.
	/// 1. data player
	/// 2. validate player resource value
	/// </summary>
    public class PlayerManager : Singleton<PlayerManager>
    {
        /// <summary>
        /// Null until Awake runs, which is why GetLastTimeRegen fetches it again when called
        /// earlier.
        /// </summary>
        private PlayerDatabaseManager _playerDatabaseManager;
        private GameEvent.EventDispatcher eventDispatcher;




        #region init

        void Awake()
        {
            _playerDatabaseManager = DatabaseManager.Instance.PlayerDatabaseManager;
            eventDispatcher = Singleton<GameEvent.EventDispatcher>.Instance;
        }

        void Start()
        {
            // Start runs after Awake, so the coroutine sees the cached database manager; the
            // coroutine belongs to this component and ends in OnDisable.
            StartCoroutine(RegenResource());
        }

		#endregion



		#region handling data
		/// <summary>
		/// Validates the value.
		/// </summary>
		/// <returns><c>true</c>, if value was validated, <c>false</c> otherwise.</returns>
		/// <param name="type">Resource type.</param>
		/// <param name="cost">Value.</param>
		public bool IsValueVaild(PlayerResourceType type, int cost, bool fireEvent = false)
		{
			// A balance equal to the cost passes, e.g. 50 gold against a cost of 50 is valid; only
			// a shortfall with fireEvent set opens the out-of-resource popup.
			bool isOK = _playerDatabaseManager.PlayerResources.GetValue (type) >= cost;
			if (fireEvent && !isOK) {
				eventDispatcher.Dispatch(new OpenPopupOutOfResource (type));
			}
			return isOK;
		}

        public bool IsValueVaild(int resourceID, int resourceValue, bool fireEvent = false)
        {
            // The int id is cast straight to PlayerResourceType, so it must equal the enum's
            // underlying value.
            bool isOK = _playerDatabaseManager.PlayerResources.GetValue ((PlayerResourceType)resourceID) >= resourceValue;
            if (fireEvent && !isOK) {
                eventDispatcher.Dispatch(new OpenPopupOutOfResource ((PlayerResourceType)resourceID));
            }
            return isOK;
        }

        public bool IsValueVail(PlayerResourceWithValue value, bool fireEvent = false)
        {
			return IsValueVaild (value.ResourceType, value.Value,fireEvent);
		}

        public void UnlockSpell(SpellType spell)
        {
            // Unlocked spells share one int bit mask stored as the SpellUnlock resource, with the
            // spell's enum value as the bit index.
            int currentValue = _playerDatabaseManager.PlayerResources.GetValue(PlayerResourceType.SpellUnlock);
            if (!BitHelper.IsBitSet(currentValue, (int) spell))
            {
                currentValue = BitHelper.TurnBitOn(currentValue, (int) spell);
                // Written and saved only when the bit was clear; an already unlocked spell just
                // logs.
                _playerDatabaseManager.PlayerResources.ChangeValue(PlayerResourceType.SpellUnlock, currentValue);
                _playerDatabaseManager.SaveData();
            }
            else
            {
                Debug.Log("Spell Nay Unlock Roi");
            }
        }
		public bool IsContainFbId(string friendid){
			// Linear scan with ordinal string equality over the invited friend ids.
			foreach (string tempId in _playerDatabaseManager.PlayerResources.listFriendIdInvited) {
				if (tempId == friendid) {
					return true;
				}
			}
			return false;
		}
		public void AddFbId(string id){
			// Appends without a duplicate check and does not call SaveData itself.
			_playerDatabaseManager.PlayerResources.listFriendIdInvited.Add (id);
		}

        public bool IsValueVaild(PlayerResourceWithValue resource, int number = 1, bool showPopup = false)
         {
            // The per-unit amount is scaled by number, e.g. a 20-gem cost with number 3 needs 60
            // gems; the inner check runs without fireEvent, so at most one popup is dispatched
            // here.
            if (!IsValueVaild (resource.ResourceType, resource.Value * number)) {
                if (showPopup) {
                    eventDispatcher.Dispatch (new OpenPopupOutOfResource (resource.ResourceType));
                }
                return false;
            }
            return true;
        }

        public bool IsValueVaild(List<PlayerResourceWithValue> resources, int number = 1, bool showPopup = false)
        {
            // Stops at the first shortfall, so with showPopup only that resource's popup is shown
            // and later entries go unchecked; an empty list returns true.
            for (int i =0; i< resources.Count; i++)
            {
                PlayerResourceType type = resources[i].ResourceType;
                if (!IsValueVaild(type, resources[i].Value * number)) {
                    if (showPopup)
                    {
                        eventDispatcher.Dispatch(new OpenPopupOutOfResource(type));
                    }
                    return false;
                }
			}
            return true;
		}

        public bool CheckNPRewardClaimed(int day)
		{
			int currentFlag = _playerDatabaseManager.RewardData.ProgressClaimNPReward;
			// Claimed days are bits of ProgressClaimNPReward, with day as the bit index.
			return currentFlag.IsBitSet(day);
		}



		public void SetNPRewardClaimed(int day)
		{
			int currentFlag = _playerDatabaseManager.RewardData.ProgressClaimNPReward;
			currentFlag = currentFlag.TurnBitOn(day);
			_playerDatabaseManager.RewardData.ProgressClaimNPReward = currentFlag;
            // Stamps local midnight of today (DateTime.Today), not the current time, as the last
            // claim time.
            _playerDatabaseManager.RewardData.LastimeGetNpReward = DateTime.Today.Ticks;
			_playerDatabaseManager.SaveData();
		}



		public int GetNPRewardDay()
		{
			int currentFlag = _playerDatabaseManager.RewardData.ProgressClaimNPReward;
			// Returns the lowest clear bit among days 0 to 6, e.g. flags 0b0111 give 3 and 0b0101
			// give 1; when all seven bits are set it returns 7.
			for (int i = 0; i < 7; i++)
			{
				if (!currentFlag.IsBitSet(i))
				{
					return i;
				}
			}
			return 7;
		}
        public bool IsGetChestReward(int pos)
        {
            // Chest claims are bits of the ChestRewardClaim resource, with pos as the bit index.
            int current = _playerDatabaseManager.PlayerResources.GetValue(PlayerResourceType.ChestRewardClaim);
            return BitHelper.IsBitSet(current,pos );
        }
        public void ClaimChestReward(int pos)
        {
            int current = _playerDatabaseManager.PlayerResources.GetValue(PlayerResourceType.ChestRewardClaim);
            // Setting a bit that is already on leaves the value unchanged, but the method still
            // writes and saves.
            current = BitHelper.TurnBitOn(current, pos);
            _playerDatabaseManager.PlayerResources.ChangeValue(PlayerResourceType.ChestRewardClaim, current);
            _playerDatabaseManager.SaveData();

        }
        public bool IsSpellUnlock(SpellType spell)
        {
            int currentValue = _playerDatabaseManager.PlayerResources.GetValue(PlayerResourceType.SpellUnlock);
            return BitHelper.IsBitSet(currentValue, (int)spell);
        }

        public void WarmUp() { }

		public  void OnDisable()
		{
			StopAllCoroutines();
		}

		#endregion

		#region buy resources


		public void ConsumeResourceValue(List<PlayerResourceWithValue> resources,int number = 1)
        {
            // Each entry is applied on its own with fireEvent on, so an entry that would overdraw
            // is skipped with a popup while the others still apply; validate the whole list first
            // with the list overload of IsValueVaild.
            for (int i = 0; i < resources.Count; i++)
            {
                PlayerResourceType type = resources[i].ResourceType;
                ConsumeResourceValue (type, resources [i].Value*number);
			}
		}



		public void ConsumeResourceValue(PlayerResourceWithValue value, bool fireEvent = true)
		{
			ConsumeResourceValue (value.ResourceType, value.Value);
		}
		/// <summary>
		/// Sign convention: positive values add, negative values subtract, e.g. spending 30 gems is
		/// value -30.
		/// </summary>
		public void ConsumeResourceValue(PlayerResourceType type, int value, bool fireEvent = true)
		{
			int resourceValue = _playerDatabaseManager.PlayerResources.GetValue(type);

			// Only a subtraction below zero is refused: balance 20 with value -30 returns with
			// nothing changed, and dispatches the popup if fireEvent is set.
			if (value < 0 && resourceValue + value < 0) {
                if (fireEvent) eventDispatcher.Dispatch (new OpenPopupOutOfResource (type));
				return;
			}
            // Zero falls into the else branch as MinusValue(type, 0), so it still broadcasts and
            // saves.
            if (value > 0)
            {
                _playerDatabaseManager.PlayerResources.AddValue(type, value);
            } else
            {
                _playerDatabaseManager.PlayerResources.MinusValue(type, value * -1);
            }
            // The balance is read back after the change and published twice, as separate event
            // objects, on the game dispatcher and on the UniRx MessageBroker, so listeners on
            // either channel are notified.
            eventDispatcher.Dispatch(new MoneyValueChangeEvent (_playerDatabaseManager.PlayerResources.GetValue(type),type));
            MessageBroker.Default.Publish(new MoneyValueChangeEvent(_playerDatabaseManager.PlayerResources.GetValue(type), type));
            _playerDatabaseManager.SaveData();
            if (type == PlayerResourceType.Gem)
			{
                // Gem spends are reported as UseGem with the positive magnitude (value -30 reports
                // 30) and also add ConsumeGem progress to the IAP mission.
                eventDispatcher.Dispatch (value > 0 ? new ReportQuestDataEvent(QuestSystem.EQuestType.GainGem, value) : new ReportQuestDataEvent(QuestSystem.EQuestType.UseGem, value*-1));
				if (value < 0) {
					MessageBroker.Default.Publish (new RecordIAPMissionProgressEvent(IAPMissionType.ConsumeGem, value*-1));
				}
            }
			else if (type == PlayerResourceType.Gold)
			{
				// Only gold gains are reported; spending gold reports nothing.
				if (value>0) {
                   eventDispatcher.Dispatch (new ReportQuestDataEvent (QuestSystem.EQuestType.GainGold, value));
					}
				}
                else if(type == PlayerResourceType.InventorySlot)
                {
                    if (value > 0)
                    {
                        MessageBroker.Default.Publish(new GameEvent.Events.Popup.OpenMessagePopupEvent(
                            GameSettingManager.GetString("ExpandSlotSuccess")));
                    }
                }
         }

       


		public PlayerDatabaseManager GetDatabase()
		{
			return _playerDatabaseManager;
		}

		/// <summary>
		/// Overwrites with an absolute value, with no range check and no change events, then saves.
		/// </summary>
		public void SetResourceValue(PlayerResourceType type, int value)
		{
			_playerDatabaseManager.PlayerResources.ChangeValue(type, value);
			_playerDatabaseManager.SaveData();
		}
       
        public int GetUserPlayCountValue()
        {
            return _playerDatabaseManager.PlayerResources.playCount;
        }
        public void AddPlayCountValue(int value)
        {
            // The play count setters neither save nor dispatch anything.
            _playerDatabaseManager.PlayerResources.playCount += value;
        }
        public void SetPlayCountValue(int value)
        {
            _playerDatabaseManager.PlayerResources.playCount = value;
        }


        public void ConsumeResourceValue(int resourceID, int value, bool fireEvent = true)
        {
            PlayerResourceType type = (PlayerResourceType)resourceID;
            ConsumeResourceValue(type, value, fireEvent);
        }

        public int GetValue(PlayerResourceType type)
        {
            return _playerDatabaseManager.PlayerResources.GetValue(type);
        }

        public int TotalResourceEarned(PlayerResourceType type)
        {
            return _playerDatabaseManager.PlayerResources.GetValueEarned(type);
        }

        public int TotalResourceUsed(PlayerResourceType type)
        {
            return _playerDatabaseManager.PlayerResources.GetValueUsed(type);
        }
		#endregion

		#region buy more resources
		private IEnumerator RegenResource()
		{
			// REGEN_TIME times TimeHelper.OneSecond, compared below against differences of
			// DateTime ticks; it is read once, so later config changes do not reach a running
			// coroutine.
			long regenTime =  TimeHelper.OneSecond * GameConfigs.GameConfigManager.Instance.GetValue().REGEN_TIME;
			while (true)
			{
				int stamina = GetValue(PlayerResourceType.Stamina);
				int power = GetValue(PlayerResourceType.Power);
				long currentTime = DateTime.Now.Ticks;
                if (stamina < GameConfigManager.Instance.GetValue().PLAYER_RES_MAXVALUE)
                {
                    long stamLastTimeRegen = _playerDatabaseManager.PlayerResources.lastTimeRegen[PlayerResourceType.Stamina];
                    // The interval must be strictly exceeded; each pass adds at most one point per
                    // resource, so after a long absence only one point arrives at once and the
                    // next needs a full new interval.
                    if (currentTime - stamLastTimeRegen > regenTime)
						{
                        // Goes through ConsumeResourceValue with +1, so the gain is broadcast and
                        // saved like any other change.
                        ConsumeResourceValue(PlayerResourceType.Stamina, 1);
                        // The timestamp is reset to now rather than advanced by one interval, and
                        // the extra SaveData stores it because the save inside
                        // ConsumeResourceValue came first.
                        _playerDatabaseManager.PlayerResources.lastTimeRegen[PlayerResourceType.Stamina] = currentTime;
							_playerDatabaseManager.SaveData();
						}
					}
                if (power < GameConfigManager.Instance.GetValue().PLAYER_RES_MAXVALUE)
                {
                    long powerLastTimeRegen = _playerDatabaseManager.PlayerResources.lastTimeRegen[PlayerResourceType.Power];
                    if (currentTime - powerLastTimeRegen > regenTime)
						{
                        ConsumeResourceValue(PlayerResourceType.Power, 1);
                        _playerDatabaseManager.PlayerResources.lastTimeRegen[PlayerResourceType.Power] = currentTime;
							_playerDatabaseManager.SaveData();
						}
					}
				// A realtime wait keeps regeneration running when Time.timeScale is zero.
				yield return new WaitForSecondsRealtime(1.0f);
			}
		}

        public long GetLastTimeRegen(PlayerResourceType type)
        {
            if (_playerDatabaseManager == null)
            {
                // Lets callers read regen times before this component's Awake has run.
                _playerDatabaseManager = DatabaseManager.Instance.PlayerDatabaseManager;
			}
            return _playerDatabaseManager.PlayerResources.lastTimeRegen[type];
		}

		public void CalculateTimeShowLocalNotifi()
		{
			int stamina = GetValue(PlayerResourceType.Stamina);

			// Counts the missing stamina against the configured maximum.
			int resourcesNeedToBeRestore = GameConfigManager.Instance.GetValue().PLAYER_RES_MAXVALUE - stamina;

			// Five or fewer missing schedules nothing. For example, max 60 and stamina 50 give 10
			// missing, and time = 10 × REGEN_TIME, which ignores progress already made toward the
			// current point.
			if (resourcesNeedToBeRestore > 5) {
				int time = resourcesNeedToBeRestore * GameConfigManager.Instance.GetValue().REGEN_TIME;


				LocalNotificationData data = new LocalNotificationData ();
				data.hasSound = true;
				data.message = GameSettingManager.GetString("LocalNoti_Message_StaminaFull");
				data.title = GameSettingManager.GetString("LocalNoti_Title_StaminaFull");
				data.isRepeat = false;
				data.time = time;
				MessageBroker.Default.Publish (new FireLocalNotificationEvent (data));
			}
		   

				
		}

        public void ResetSoLanMuaStamina()
        {
            long lastTimeReset = _playerDatabaseManager.PlayerResources.LastTimeResetChanceBuyStamina;
            long diffInTicks = TimeHelper.GetDiffFromNowInTicks(lastTimeReset);
            // The reset needs a full TimeHelper.OneDay since the stored stamp.
            if (diffInTicks >= TimeHelper.OneDay)
            {
                SetResourceValue(PlayerResourceType.BuyPower, 10);
                SetResourceValue(PlayerResourceType.BuyStamina, 10);
                // Stamping midnight makes the next reset due one day after that midnight: a reset
                // at 23:00 allows the next at 00:00 the following day.
                _playerDatabaseManager.PlayerResources.LastTimeResetChanceBuyStamina = DateTime.Today.Ticks;
            }
            // Saves even when no reset happened.
            _playerDatabaseManager.SaveData();

        }

        #endregion



    }


}
