/*
 * Boots the shared managers and relays app-level events. The first instance warms up the event
 * dispatcher, inventory, player, hero, sale and subscription managers in that order. It routes the
 * Escape key to the back handler and saves the database when the app is paused or quits. Later
 * copies destroy themselves in Awake.
 */
using Common.Utilities;
using Hero.Manager;
using Managers.Inventory;
using PlayerData;
using UnityEngine;

namespace Managers
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager _instance;

        public static GameManager Instance
        {
            get
            {
                // With no instance in the scene, a new one is created here, and its Awake then
                // runs the warm-ups.
                if (_instance == null)
                {
                    GameObject singleton = new GameObject();
                    _instance = singleton.AddComponent<GameManager>();
                    singleton.name = "Singleton - GameManager";
                    Debug.Log("New instance GameManager");
                }

                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance != null && _instance.GetInstanceID() != this.GetInstanceID())
            {
                Destroy(this.gameObject);
                return;
            }
            else
            {
                _instance = this;
            }

            Singleton<GameEvent.EventDispatcher>.Instance.WarmUp();
            Singleton<InventoryManager>.Instance.WarmUp();
            Singleton<PlayerManager>.Instance.WarmUp();
            Singleton<HeroManager>.Instance.Warmup();
            Singleton<SaleSystem.SaleManager>.Instance.WarmUp();
            Singleton<Subscription.Logic.SubscriptionManager>.Instance.WarmUp();
        }

        private void Update()
        {
            // On Android the system back button arrives as the Escape key, so this also handles
            // that button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ApplicationHandler.OnBackPressed();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            // Only the move into the paused state saves; resuming does nothing.
            if (pause)
            {
                Singleton<Database.DatabaseManager>.Instance.SaveData();
            }
        }

        private void OnApplicationQuit()
        {
            Singleton<Database.DatabaseManager>.Instance.SaveData();
        }

        private void OnDestroy()
        {
            // A destroyed duplicate leaves the registered instance in place.
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
