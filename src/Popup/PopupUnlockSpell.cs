/*
 * Shows a spell's unlock price and, on confirm, spends it and marks the spell unlocked. Refresh
 * must run with a spell type before the unlock button is used, because UnlockSpell reads the spell
 * data it loads. Each close goes through a cover event rather than deactivating the object.
 */
using Common;
using Gameplay;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Common.Utilities;
using Extensions;
using GameEvent.Events;
using GameEvent.Events.LoadScene;
using GameEvent.Events.Spell;
using PlayerData;
using GameEvent;
using Spell;

namespace Popup {
	public class PopupUnlockSpell : MonoBehaviour
	{
	
		#region referen fields

		[SerializeField]
		private Button btnCancel;

		[SerializeField]
		private Button btnUnlock;

		[SerializeField]
		private Image resourceImg;
		[SerializeField]
		private Image spellIcon;
		[SerializeField]
		private Text resourceValueText;

		[SerializeField]
		private Sprite sprGem;
		[SerializeField]
		private Sprite sprGold;

		#endregion

		#region fields
		[HideInInspector]
		public SpellType spellType;
		#endregion

		#region refe
		private PlayerDatabaseManager playerDatabase;

		private SpeelDataItem spellDataItem;

		#endregion

		#region Init

		void Awake()
		{
			playerDatabase = Database.DatabaseManager.Instance.PlayerDatabaseManager;
			btnUnlock.onClick.AddListener (UnlockSpell);
			btnCancel.onClick.AddListener (ClosePanel);
          

		}
		private void OnEnable()
		{
			// Registers the back press on every enable, tied to this GameObject.
			ApplicationHandler.AddBackPressListenner (ClosePanel, gameObject);
		}
		#endregion
		public void Refresh(SpellType type) {
			// Refresh can be called before Awake, so the database is fetched here if needed.
			if (playerDatabase == null) {
				playerDatabase = Database.DatabaseManager.Instance.PlayerDatabaseManager;
			}
			spellDataItem = playerDatabase.GetSpellData (type);
		    spellIcon.sprite = spellDataItem.spellIcon;
			resourceValueText.text = spellDataItem.unlockValue + string.Empty;
			// Any unlock type other than Gem shows the gold sprite.
			resourceImg.sprite = (spellDataItem.unlockType == PlayerResourceType.Gem) ? sprGem : sprGold;
			resourceImg.SetNativeSize ();
		}


        private void ClosePanel()
        {
            GameEvent.EventDispatcherPortal.Dispatch(new ShowUIWithCoverEvent(transform.rectTransform(), false, true, 230f));
        }

		private void UnlockSpell(){

			if (PlayerManager.Instance.IsValueVaild (spellDataItem.unlockType, spellDataItem.unlockValue, true)) {
				// The price is negated because ConsumeResourceValue subtracts negative values,
				// e.g. 200 gems becomes -200.
				PlayerManager.Instance.ConsumeResourceValue(spellDataItem.unlockType, -spellDataItem.unlockValue, true);
				PlayerManager.Instance.UnlockSpell (spellDataItem.type);

                EventDispatcherPortal.Dispatch(new UnlockSpellEvent(spellDataItem.type));
			}
			// Closes whether or not the unlock went through.
			ClosePanel();
		}
	}

}
