/*
 * Panel that shows a hero recipe's materials and cost and summons the hero. Callers set Receipt
 * and Hero, then call RefreshUi. RefreshUi fetches the databases and inventory lazily, so it works
 * even if Awake has not yet run on an inactive object. It fills the icon, name, material slots and
 * cost, and enables the button only for a valid recipe whose hero is not yet owned. Upgrading
 * plays a pooled effect over the hero icon and summons the hero through CraftSystemManager two
 * seconds later.
 */
using System.Collections.Generic;
using Common.Utilities;
using CraftSystem.Manager;
using CraftSystem.Models;
using Database;
using Extensions;
using GameEvent.Events.Popup;
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using Hero.UI_Controler;
using Inventory.Datafile;
using Inventory.LogicManger;
using Inventory.Models;
using Inventory.UIControler;
using Managers.Inventory;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ReceiptHeroUpgradeUi : MonoBehaviour
{
    [SerializeField] private Button _btnUpgrade;
    [SerializeField] private Text _textGold;
    [SerializeField] private Text _textHeroName;
    [SerializeField] private HeroStarManager _starManager;
    [SerializeField] private Image _heroIcon;
    [SerializeField] private Image moneyIcon;
    [SerializeField] private Transform _materialContainer;

    [Space(10)] [SerializeField] private GameObject craftEffectPrefab;

    List<MaterialItemUi> _materialItemUis = new List<MaterialItemUi>();
    private BaseHero _hero;

    private CraftSystemDbManager _craftSystemDbManager;
    private ItemDatabaseManager itemDatabaseManager;
    private InventoryManager inventoryManager;
    private bool _active = false;
    private int goldForUpgrade;

    private int materialId;
    private int materialValue;

    private Dictionary<HeroId, Sprite> _heroIcons;
    private Dictionary<int, ItemVisual> _itemVisuals;

    public HeroReceipt Receipt
    {
        get => receipt;
        set => receipt = value;
    }

    /// <summary>
    /// Setting Active also toggles the GameObject. Awake reapplies the stored value, so the panel
    /// starts hidden unless Active was set to true first.
    /// </summary>
    public bool Active
    {
        get { return _active; }
        set
        {
            this._active = value;
            gameObject.SetActive(value);
        }
    }

    public BaseHero Hero
    {
        get => _hero;
        set => _hero = value;
    }

    void Init()
    {
        // One MaterialItemUi per child of _materialContainer. A recipe with more materials than
        // that shows only the first ones.
        _materialItemUis = _materialContainer.GetListComponent<MaterialItemUi>();
    }

    private void Awake()
    {
        _heroIcons = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.VisualCategory.HeroIconList;
        Init();
        gameObject.SetActive(_active);

        _btnUpgrade.onClick.AddListener(UpgradeHero);
    }

    private void Start()
    {
    }


    private HeroReceipt receipt;

    public void RefreshUi()
    {
        if (_craftSystemDbManager == null)
        {
            _craftSystemDbManager = Singleton<DatabaseManager>.Instance.CraftSystemDbManager;
        }

        if (_heroIcons == null)
        {
            _heroIcons = Singleton<DatabaseManager>.Instance.HeroDatabaseManager.VisualCategory.HeroIconList;
        }

        if (itemDatabaseManager == null)
        {
            itemDatabaseManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
        }

        if (_itemVisuals == null)
        {
            _itemVisuals = itemDatabaseManager.AllItemVisual;
        }

        if (inventoryManager == null)
        {
            inventoryManager = Singleton<InventoryManager>.Instance;
        }
        var star = _hero.HeroStar;
        var level = _hero.HeroLevel;
        

        // Icons are keyed by HeroId, and the money icon follows the recipe's craftMoneyType.
        _heroIcon.sprite = _heroIcons[_hero.HeroId];
        moneyIcon.sprite = itemDatabaseManager.GetResourceSpr(receipt.craftMoneyType);
        
        //ShowMatUi.
        var matList = receipt.MaterialList;
        var length = matList.Count;
        for (int i = 0; i < _materialItemUis.Count; i++)
        {
            // Slots beyond the material count are deactivated.
            _materialItemUis[i].Active = i < length;
            if (i < length)
            {
                var item = inventoryManager.GetItem(matList[i].MaterialId);
                if (item != null)
                {
                }
                else
                {
                    // A material not in the inventory is shown from its database entry with
                    // ItemValue 0, against the required MaterialValue.
                    item = itemDatabaseManager.GetItemById(matList[i].MaterialId);
                    item.ItemValue = 0;
                    
                }

                _materialItemUis[i].RefreshUi(item, matList[i].MaterialValue);
            }
        }

        // Shown unformatted, so 12000 appears as 12000.
        this.goldForUpgrade = receipt.CraftCost;
        this._textGold.text = $"{goldForUpgrade}";
        _textHeroName.text = _hero.HeroName;

        this._btnUpgrade.interactable =
            inventoryManager.IsReceiptVail(receipt) && !Singleton<HeroManager>.Instance.IsContainHero(_hero.HeroId);
    }

    private void UpgradeHero()
    {
        GameObject ceEffect = TrashMan.spawn(craftEffectPrefab);
        // Setting transform.parent keeps the world position, so scale and local position are set
        // again afterwards to place the effect relative to the icon.
        ceEffect.transform.parent = _heroIcon.transform;
        ceEffect.transform.localScale = new Vector3(1f, 1f, 1f);
        ceEffect.transform.localPosition = new Vector3(0, 0, -10f);

        ParticleSystem particleSystem = ceEffect.GetComponent<ParticleSystem>();
        particleSystem.Play();

        // Invoke finds the method by name, so renaming SummonHero stops the delayed summon. The
        // summon and the effect despawn share the same 2-second delay.
        this.Invoke("SummonHero", 2f);
        TrashMan.despawnAfterDelay(ceEffect, 2f);
    }


    private void SummonHero()
    {
        Singleton<CraftSystemManager>.Instance.SummonHero(receipt);
    }
}
