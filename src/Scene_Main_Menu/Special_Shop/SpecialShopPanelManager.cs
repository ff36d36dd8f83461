/*
 * Switches the shop between its tabs: special packs, a shared resource panel for gem, gold and
 * stamina, and an exp panel. OpenSubPanel hides the panel shown last, shows the panel for the tab,
 * moves the glow marker under that tab's button and logs the view. While enabled, the manager
 * listens for tab-open requests and money-change messages, and it returns to the last tab each
 * time it is enabled again. All message subscriptions go into one CompositeDisposable, which
 * OnDisable clears.
 */
using Assets.Scripts.GameEvent.Events.HeroShop;
using Common.Utilities;
using GameEvent;
using GameEvent.Events;
using GameEvent.Events.HeroShop;
using MainMenu;
using PlayerData;
using Scene_Main_Menu.Special_Shop.ResourceShops;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ModelView;

namespace Scene_Main_Menu.Special_Shop
{
    public class SpecialShopPanelManager : MonoBehaviour
    {
        [SerializeField] private Button btnClose;

        [SerializeField]
        [Space(10)]
        [Header("Buttons")]
        private RectTransform rect_btnGem;

        [SerializeField]
        private RectTransform rect_btnGold;

        [SerializeField]
        private RectTransform rect_btnSpecial;

        [SerializeField]
        private RectTransform rect_btnExp;

        [SerializeField]
        private RectTransform rect_btnStamina;

        [SerializeField]
        private RectTransform rect_GlowImage;

        [Header("Panels")] [SerializeField]

        private GameObject panelResource;
        [SerializeField] private ResourceShopUiHandler resourceUihandle;

        /// <summary>
        /// Awake wires buttons only for Special, Gem, Gold and Stamina. The Exp tab opens through
        /// OpenSubPanel calls such as the tab-open message.
        /// </summary>
        [SerializeField] private GameObject panelExp,
            panelSpecial;

        /// <summary>
        /// The panel shown by the last OpenSubPanel call. Gem, Gold and Stamina all share
        /// panelResource.
        /// </summary>
        private GameObject currentOpenedPanel;

        /// <summary>
        /// Current tab. It starts at the enum's default value and survives disabling, so OnEnable
        /// can reopen it.
        /// </summary>
        private SpecialShopTab panelIndex;

        private GameEvent.EventDispatcher eventDispatcher;

        /// <summary>
        /// Lets the first OnEnable skip reopening the tab, because Awake has already opened it.
        /// </summary>
        private bool isInitPanel = false;

        CompositeDisposable disposable = new CompositeDisposable();

        private void Awake()
        {
            eventDispatcher = Singleton<EventDispatcher>.Instance;
            // Awake runs before the first OnEnable. That OnEnable sees isInitPanel false, skips a
            // second open, and sets it to true for later enables.
            OpenSubPanel(panelIndex);
            isInitPanel = false;
            rect_btnSpecial.GetComponent<Button>().onClick.AddListener(() => { OpenSubPanel(SpecialShopTab.Special); });
            rect_btnGem.GetComponent<Button>().onClick.AddListener(() => { OpenSubPanel(SpecialShopTab.Gem); });
            rect_btnGold.GetComponent<Button>().onClick.AddListener(() => { OpenSubPanel(SpecialShopTab.Gold); });
            rect_btnStamina.GetComponent<Button>().onClick.AddListener(() => { OpenSubPanel(SpecialShopTab.Stamina); });
        }

        public void OnClosePanel()
        {
            GameEvent.EventDispatcherPortal.ShowUIWithCoverEvent(transform.parent.rectTransform(), false);
        }
        void OnEnable()
        {
            if (isInitPanel)
            {
                OpenSubPanel(panelIndex);
            }
            isInitPanel = true;
            Singleton<PlayerManager>.Instance.ResetSoLanMuaStamina();
            // Subscriptions are added on every enable and cleared on every disable, so only one
            // pair is active at a time.
            MessageBroker.Default.Receive<OpenSpecialShopTabEvent>().Subscribe(OnGetEventOpenTab).AddTo(disposable);
            MessageBroker.Default.Receive<MoneyValueChangeEvent>().Subscribe(OnBuyChanceChange).AddTo(disposable);
            // A back press runs the close button's click listeners.
            ApplicationHandler.AddBackPressListenner(() => btnClose.GetComponent<Button>().onClick.Invoke(), btnClose.gameObject);
        }

        void OnDisable()
        {
            // Clear disposes the current subscriptions but leaves the container usable for the
            // next OnEnable, which Dispose would not.
            disposable.Clear();
        }

        private void OnBuyChanceChange(MoneyValueChangeEvent moneyValueChangeEvent)
        {
            // A money change refreshes the resource panel only while the stamina tab is open.
            if (panelIndex == SpecialShopTab.Stamina)
            {
                resourceUihandle.Refresh(PlayerResourceType.Stamina);
            }

        }

        private void OnGetEventOpenTab(OpenSpecialShopTabEvent openSpecialShopTabEvent)
        {
            OpenSubPanel(openSpecialShopTabEvent.Tab);
        }

       
        public void OpenSubPanel(SpecialShopTab index)
        {
            if (currentOpenedPanel != null)
            {
                // The old panel is hidden before the new one is shown, so a switch such as Gem to
                // Gold ends with the shared panelResource visible.
                currentOpenedPanel.SetActive(false);
            }
            panelIndex = index;
           
            // An index with no case leaves every panel hidden and currentOpenedPanel unchanged,
            // but the glow reset, click handling and logging below still run.
            switch (panelIndex)
            {
                case SpecialShopTab.Special:
                    panelSpecial.SetActive(true);
                    rect_GlowImage.SetParent(rect_btnSpecial);
                    currentOpenedPanel = panelSpecial;
                    break;
                case SpecialShopTab.Gem:
                    panelResource.SetActive(true);
                    rect_GlowImage.SetParent(rect_btnGem);
                    currentOpenedPanel = panelResource;
                    resourceUihandle.Refresh(PlayerResourceType.Gem);
                    break;
                case SpecialShopTab.Gold:
                    panelResource.SetActive(true);
                    rect_GlowImage.SetParent(rect_btnGold);
                    currentOpenedPanel = panelResource;
                    resourceUihandle.Refresh(PlayerResourceType.Gold);
                    break;
                case SpecialShopTab.Stamina:
                    panelResource.SetActive(true);
                    rect_GlowImage.SetParent(rect_btnStamina);
                    currentOpenedPanel = panelResource;
                    resourceUihandle.Refresh(PlayerResourceType.Stamina);
                    break;
                case SpecialShopTab.Exp:
                    panelExp.SetActive(true);
                    rect_GlowImage.SetParent(rect_btnExp);
                    currentOpenedPanel = panelExp;
                    break;
            }
            // SetParent keeps the world position by default, so the glow is reset to the new
            // button's center and to unit scale.
            rect_GlowImage.anchoredPosition3D =  new Vector3(0,0,0);
            rect_GlowImage.localScale = Vector3.one;
            GameSettingManager.ButtonClicked();
            AnalyticsManager.LogViewTabEvent(index.ToString());
        }
    }
}
