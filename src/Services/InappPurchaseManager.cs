/*
 * Wraps Unity IAP for the game's shop. Awake builds a two-way map between the game's pack keys and
 * the store product identifiers. InitUnityIAP registers every product with the store and keeps the
 * controller it receives. A Buy call records the pending pack, order and shop item, then starts
 * the store purchase while a processing cover is shown. The store then calls ProcessPurchase or
 * OnPurchaseFailed. ProcessPurchase checks the receipt and that the product matches the pending
 * pack, then notifies the item and the order and clears them. The price and metadata getters read
 * the store catalogue through the same pack keys.
 */
using System;
using System.Collections.Generic;
using Gameplay;
using GameEvent;
using Home;
using Scene_Main_Menu.Special_Shop;
using Scene_Main_Menu.Special_Shop.Data;
using Subscription.Logic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Hero.Data;
using Scene_Main_Menu.Timer_Event;

namespace Services
{
    /// <summary>
    /// Acts as the store listener passed to UnityPurchasing.Initialize, so the purchasing module
    /// calls OnInitialized, ProcessPurchase and OnPurchaseFailed on this component. Only one
    /// purchase can be pending at a time, because lastOrder, currentItem and processingPackKey each
    /// hold one value and a new Buy call overwrites them.
    /// </summary>
    public class InappPurchaseManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// The order waiting for the result of the purchase in progress. It is set by each Buy call
        /// and set back to null after it receives SUCCESS or FAILED.
        /// </summary>
        private IAPOrder lastOrder;
        /// <summary>
        /// The shop item that started the pending purchase. ProcessPurchase calls
        /// OnPurchaseCompleted on it and then clears it.
        /// </summary>
        private IShopItem currentItem;
        /// <summary>
        /// The controller and the extension provider are static, so every instance of this
        /// component shares them. If a second instance calls InitUnityIAP after the first has
        /// initialized, it skips registration and uses the same controller.
        /// </summary>
        private static IStoreController m_StoreController;
        /// <summary>
        /// IsInitialized needs this field and the controller to both be non-null. OnInitialized
        /// sets them together.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider;

        [SerializeField]
        SingleValueConfig shopGoldValueData;
        [SerializeField]
        SingleValueConfig shopGemValueData;
        [SerializeField]
        SingleValueConfig shopStaminaValueData;

        /// <summary>
        /// Product identifiers sent to the store through AddProduct. A purchase can only start for
        /// an identifier that the store catalogue returns as available, so each one has to match a
        /// product set up in the store listing.
        /// </summary>
        private const string kProductIDGem1 = "com.pelvetro.godofera.gem1";
        private const string kProductIDGem2 = "com.pelvetro.godofera.gem2";
        private const string kProductIDGem3 = "com.pelvetro.godofera.gem3";
        private const string kProductIDGem4 = "com.pelvetro.godofera.gem4";
        private const string kProductIDGem5 = "com.pelvetro.godofera.gem5";
        private const string kProductIDGem6 = "com.pelvetro.godofera.gem6";
        private const string kProductIDGem7 = "com.pelvetro.godofera.gem7";
        private const string kProductIDGem8 = "com.pelvetro.godofera.gem8";

        private const string kProductIDGold2 = "com.pelvetro.godofera.gold2";
        private const string kProductIDGold3 = "com.pelvetro.godofera.gold3";
        private const string kProductIDGold4 = "com.pelvetro.godofera.gold4";
        private const string kProductIDGold5 = "com.pelvetro.godofera.gold5";
        private const string kProductIDGold6 = "com.pelvetro.godofera.gold6";
        private const string kProductIDGold7 = "com.pelvetro.godofera.gold7";
        private const string kProductIDGold8 = "com.pelvetro.godofera.gold8";

        private const string kProductIDSaleGold1 = "com.pelvetro.godofera.salegold1";
        private const string kProductIDSaleGold2 = "com.pelvetro.godofera.salegold2";
        private const string kProductIDSaleGold3 = "com.pelvetro.godofera.salegold3";

        private const string kProductIDSaleGem1 = "com.pelvetro.godofera.salegem1";
        private const string kProductIDSaleGem2 = "com.pelvetro.godofera.salegem2";
        private const string kProductIDSaleGem3 = "com.pelvetro.godofera.salegem3";

        private const string kProductIDHeroSkeleton = "com.pelvetro.godofera.hero_skeletonking";
        private const string kProductIDHeroDK = "com.pelvetro.godofera.hero_dragonknight";
        private const string kProductIDHeroPA = "com.pelvetro.godofera.hero_phantom";
        private const string kProductIDHeroLycan = "com.pelvetro.godofera.hero_lycan";
        private const string kProductIDHeroAntiMage = "com.pelvetro.godofera.hero_antimage";
        private const string kProductIDHeroOmni = "com.pelvetro.godofera.hero_omni";
        private const string kProductIDHeroWind = "com.pelvetro.godofera.hero_wind";
        private const string kProductIDHeroDrow = "com.pelvetro.godofera.hero_drow";
        private const string kProductIDHeroGyro = "com.pelvetro.godofera.hero_gyro";
        private const string kProductIDHeroButcher = "com.pelvetro.godofera.hero_butcher";
        private const string kProductIDHeroAxe = "com.pelvetro.godofera.hero_axe";
        private const string kProductIDHeroChaos = "com.pelvetro.godofera.hero_chaos";
        private const string kProductIDHeroZeus = "com.pelvetro.godofera.hero_zeus";
        private const string kProductIDHeroSeven = "com.pelvetro.godofera.hero_seven";
        private const string kProductIDHeroJugger = "com.pelvetro.godofera.hero_jug";
        private const string kProductIDHeroSniper = "com.pelvetro.godofera.hero_sniper";
        private const string kProductIDHeroLuna = "com.pelvetro.godofera.hero_luna";
        private const string kProductIDHeroEmber = "com.pelvetro.godofera.hero_ember";
        private const string kProductIDHeroCrystal = "com.pelvetro.godofera.hero_crystal";
        private const string kProductIDHeroLina = "com.pelvetro.godofera.hero_lina";
        private const string kProductIDHeroDoom = "com.pelvetro.godofera.hero_hellboy";
        private const string kProductIDHeroVi = "com.pelvetro.godofera.hero_vi";
        private const string kProductIDHeroQueen = "com.pelvetro.godofera.hero_queen";
        private const string kProductIDHeroWukong = "com.pelvetro.godofera.hero_wukong";
        private const string kProductIDHeroNatureProphet = "com.pelvetro.godofera.hero_natureprotect";
        private const string kProductIDHeroSpace = "com.pelvetro.godofera.hero_space";
        private const string kProductIDHeroNecro = "com.pelvetro.godofera.hero_necro";
        private const string kProductIDHeroTimber = "com.pelvetro.godofera.hero_timber";

        //Combo Pack
        private const string kProductIDCombo1 = "com.pelvetro.godofera.combo1";
        private const string kProductIDCombo2 = "com.pelvetro.godofera.combo2";
        private const string kProductIDCombo3 = "com.pelvetro.godofera.combo3";
        private const string kProductIDCombo4 = "com.pelvetro.godofera.combo4";
        private const string kProductIDCombo5 = "com.pelvetro.godofera.combo5";
        private const string kProductIDCombo6 = "com.pelvetro.godofera.combo6";
        private const string kProductIDCombo7 = "com.pelvetro.godofera.combo7";
        private const string kProductIDCombo8 = "com.pelvetro.godofera.combo8";
        private const string kProductIDCombo9 = "com.pelvetro.godofera.combo9";
        private const string kProductIDCombo10 = "com.pelvetro.godofera.combo10";
        private const string kProductIDCombo11 = "com.pelvetro.godofera.combo11";
        private const string kProductIDCombo12 = "com.pelvetro.godofera.combo12";

        //Special Pack
        private const string kProductIDSpecial1 = "com.pelvetro.godofera.special1";
        private const string kProductIDSpecial2 = "com.pelvetro.godofera.special2";
        private const string kProductIDSpecial3 = "com.pelvetro.godofera.special3";
        private const string kProductIDSpecial4 = "com.pelvetro.godofera.special4";

        //Subscription
        private const string kProductIDSubscription7 = "com.pelvetro.godofera.sub1";
        private const string kProductIDSubscriptionGold7 = "com.pelvetro.godofera.sub2";
        private const string kProductIDSubscription30 = "com.pelvetro.godofera.sub3";
        private const string kProductIDSubscriptionGold30 = "com.pelvetro.godofera.sub4";

        //Bundle for Noel
        private const string kProductIDHeroPackLimitTime = "com.pelvetro.godofera.eventpackage";

        //Bundle for Valentine
        private const string kProductIDEventPackage = "com.pelvetro.godofera.eventpackage1";


        //Pack for starter pack
        private const string kProductIDStarterPack1 = "com.pelvetro.godofera.starterpack1";
        private const string kProductIDStarterPack2 = "com.pelvetro.godofera.starterpack2";
        private const string kProductIDStarterPack3 = "com.pelvetro.godofera.starterpack3";

        /// <summary>
        /// The key passed to the most recent Buy call. MatchesPendingPack compares it with the
        /// delivered product, and it is also the name logged to analytics. Nothing in this class
        /// resets it after a purchase, so it keeps the last key until the next Buy call.
        /// </summary>
        private object processingPackKey = null;

        /// <summary>
        /// Public string pack keys that callers pass to BuyConsumable, BuyNonConsumable and the
        /// price getters. They work only because InitIAPPackKey adds them to iapPackKey.
        /// </summary>
        public const string packGem1 = "Gem1";
        public const string packGem2 = "Gem2";
        public const string packGem3 = "Gem3";
        public const string packGem4 = "Gem4";
        public const string packGem5 = "Gem5";
        public const string packGem6 = "Gem6";
        public const string packGem7 = "Gem7";
        public const string packGem8 = "Gem8";

        public const string packGold2 = "Gold2";
        public const string packGold3 = "Gold3";
        public const string packGold4 = "Gold4";
        public const string packGold5 = "Gold5";
        public const string packGold6 = "Gold6";
        public const string packGold7 = "Gold7";
        public const string packGold8 = "Gold8";

        public const string combo1 = "Combo1";
        public const string combo2 = "Combo2";
        public const string combo3 = "Combo3";
        public const string combo4 = "Combo4";
        public const string combo5 = "Combo5";

        public const string saleGem1 = "salegem1";
        public const string saleGem2 = "salegem2";
        public const string saleGem3 = "salegem3";
        public const string saleGold1 = "salegold1";
        public const string saleGold2 = "salegold2";
        public const string saleGold3 = "salegold3";

        /// <summary>
        /// Maps a pack key to its store product id. The key type is object so that strings, hero
        /// ids, combo ids, special-package keys, starter-pack keys and subscription types can share
        /// one table. Lookups use Equals and GetHashCode, so a boxed enum matches only a value of
        /// the same enum type.
        /// </summary>
        private Dictionary<object, string> iapPackKey = new Dictionary<object, string>();
        /// <summary>
        /// The reverse map, from product id to pack key. ProcessPurchase uses it to check whether a
        /// delivered non-consumable id is known.
        /// </summary>
        private Dictionary<string, object> iapPackValue = new Dictionary<string, object>();

        private Dictionary<string, int> iapGemValue = new Dictionary<string, int>();
        private Dictionary<string, int> iapGoldValue = new Dictionary<string, int>();

        /// <summary>
        /// Fills both maps. Dictionary.Add throws ArgumentException on a duplicate key, so two pack
        /// keys that are equal, or two packs that share a product id, would make Awake throw. In
        /// the reverse map that second case would show up as a repeated product id.
        /// </summary>
        void InitIAPPackKey()
        {
            iapPackKey.Add(packGem1, kProductIDGem1);
            iapPackKey.Add(packGem2, kProductIDGem2);
            iapPackKey.Add(packGem3, kProductIDGem3);
            iapPackKey.Add(packGem4, kProductIDGem4);
            iapPackKey.Add(packGem5, kProductIDGem5);
            iapPackKey.Add(packGem6, kProductIDGem6);
            iapPackKey.Add(packGem7, kProductIDGem7);
            iapPackKey.Add(packGem8, kProductIDGem8);

            iapPackKey.Add(packGold2, kProductIDGold2);
            iapPackKey.Add(packGold3, kProductIDGold3);
            iapPackKey.Add(packGold4, kProductIDGold4);
            iapPackKey.Add(packGold5, kProductIDGold5);
            iapPackKey.Add(packGold6, kProductIDGold6);
            iapPackKey.Add(packGold7, kProductIDGold7);
            iapPackKey.Add(packGold8, kProductIDGold8);

            iapPackKey.Add(saleGold1, kProductIDSaleGold1);
            iapPackKey.Add(saleGold2, kProductIDSaleGold2);
            iapPackKey.Add(saleGold3, kProductIDSaleGold3);

            iapPackKey.Add(saleGem1, kProductIDSaleGem1);
            iapPackKey.Add(saleGem2, kProductIDSaleGem2);
            iapPackKey.Add(saleGem3, kProductIDSaleGem3);

            // Hero packs are keyed by HeroId values. These are non-consumable products, as
            // registered in InitializePurchasing.
            iapPackKey.Add(HeroId.Skeleton, kProductIDHeroSkeleton);
            iapPackKey.Add(HeroId.DragonKnight, kProductIDHeroDK);
            iapPackKey.Add(HeroId.PhantomAssassin, kProductIDHeroPA);
            iapPackKey.Add(HeroId.Lycan, kProductIDHeroLycan);
            iapPackKey.Add(HeroId.AntiMage, kProductIDHeroAntiMage);
            iapPackKey.Add(HeroId.Omni, kProductIDHeroOmni);
            iapPackKey.Add(HeroId.WindRunner, kProductIDHeroWind);
            iapPackKey.Add(HeroId.Drow, kProductIDHeroDrow);
            iapPackKey.Add(HeroId.Gyro, kProductIDHeroGyro);
            iapPackKey.Add(HeroId.Butcher, kProductIDHeroButcher);
            iapPackKey.Add(HeroId.Axe, kProductIDHeroAxe);
            iapPackKey.Add(HeroId.Chaos, kProductIDHeroChaos);
            iapPackKey.Add(HeroId.Zeus, kProductIDHeroZeus);
            iapPackKey.Add(HeroId.Seven, kProductIDHeroSeven);
            iapPackKey.Add(HeroId.Jug, kProductIDHeroJugger);
            iapPackKey.Add(HeroId.Sniper, kProductIDHeroSniper);
            iapPackKey.Add(HeroId.Luna, kProductIDHeroLuna);
            iapPackKey.Add(HeroId.EmberSpirit, kProductIDHeroEmber);
            iapPackKey.Add(HeroId.CrystalMaiden, kProductIDHeroCrystal);
            iapPackKey.Add(HeroId.Lina, kProductIDHeroLina);
            iapPackKey.Add(HeroId.Doom, kProductIDHeroDoom);
            iapPackKey.Add(HeroId.Vi, kProductIDHeroVi);
            iapPackKey.Add(HeroId.Queen, kProductIDHeroQueen);
            iapPackKey.Add(HeroId.MonkeyKing, kProductIDHeroWukong);
            iapPackKey.Add(HeroId.NatureProphet, kProductIDHeroNatureProphet);
            iapPackKey.Add(HeroId.Enigma, kProductIDHeroSpace);
            iapPackKey.Add(HeroId.Necro, kProductIDHeroNecro);
            iapPackKey.Add(HeroId.Timbersaw, kProductIDHeroTimber);

            iapPackKey.Add(SpecialPackage.PackExp, kProductIDSpecial1);
            iapPackKey.Add(SpecialPackage.PackStamina, kProductIDSpecial2);
            iapPackKey.Add(SpecialPackage.PackGold, kProductIDSpecial3);
            iapPackKey.Add(SpecialPackage.PackNewbie, kProductIDSpecial4);

            iapPackKey.Add(ComboId.Combo1, kProductIDCombo1);
            iapPackKey.Add(ComboId.Combo2, kProductIDCombo2);
            iapPackKey.Add(ComboId.Combo3, kProductIDCombo3);
            iapPackKey.Add(ComboId.Combo4, kProductIDCombo4);
            iapPackKey.Add(ComboId.Combo5, kProductIDCombo5);
            iapPackKey.Add(ComboId.Combo6, kProductIDCombo6);
            iapPackKey.Add(ComboId.Combo7, kProductIDCombo7);
            iapPackKey.Add(ComboId.Combo8, kProductIDCombo8);
            iapPackKey.Add(ComboId.Combo9, kProductIDCombo9);
            iapPackKey.Add(ComboId.Combo10, kProductIDCombo10);
            iapPackKey.Add(ComboId.Combo11, kProductIDCombo11);
            iapPackKey.Add(ComboId.Combo12, kProductIDCombo12);

            // Starter packs are keyed by values from StarterPackSystem.StarerPackPrice, so callers
            // have to pass those same values, not strings.
            iapPackKey.Add(StarterPackSystem.StarerPackPrice.StarterPack1, kProductIDStarterPack1);
            iapPackKey.Add(StarterPackSystem.StarerPackPrice.StarterPack2, kProductIDStarterPack2);
            iapPackKey.Add(StarterPackSystem.StarerPackPrice.StarterPack3, kProductIDStarterPack3);

            iapPackKey.Add(SubscriptionType.GemSubscription7, kProductIDSubscription7);
            iapPackKey.Add(SubscriptionType.GoldSubscription7, kProductIDSubscriptionGold7);
            iapPackKey.Add(SubscriptionType.GemSubscription30, kProductIDSubscription30);
            iapPackKey.Add(SubscriptionType.GoldSubscription30, kProductIDSubscriptionGold30);

            iapPackKey.Add(ComboId.ComboHeroNoel, kProductIDHeroPackLimitTime);

            iapPackKey.Add(ComboId.ComboHeroValentine, kProductIDEventPackage);

            // Builds the reverse map only after every forward entry exists. For example, the key
            // "Gem3" mapped to the gem3 product id gives the reverse entry gem3 product id mapped
            // to "Gem3".
            foreach(var data in iapPackKey)
            {
                iapPackValue.Add(data.Value, data.Key);
            }
        }

        /// <summary>
        /// Awake runs before any Buy call or price lookup on this instance, so the maps are ready
        /// before they are read. Store initialization does not happen here; a separate InitUnityIAP
        /// call starts it.
        /// </summary>
        void Awake()
        {
            InitIAPPackKey();
        }

        /// <summary>
        /// Checks only the shared static controller. While an earlier initialization is still
        /// waiting for its callback, the controller is still null, so a second call here starts a
        /// second initialization.
        /// </summary>
        public void InitUnityIAP()
        {
            if (m_StoreController == null)
            {
                this.InitializePurchasing();
            }
        }

        #region For tradition purchase
        /// <summary>
        /// Registers every product with its type and starts asynchronous initialization. The result
        /// arrives later through OnInitialized or OnInitializeFailed, and purchases cannot start
        /// until OnInitialized has stored the controller.
        /// </summary>
        public void InitializePurchasing()
        {
            // Returns early when both the controller and the extension provider are already
            // stored, so products are not registered twice.
            if (IsInitialized())
            {
                return;
            }
            // AddProduct is called without store-specific ids, so each product's storeSpecificId
            // is the same as its id. ProcessPurchase depends on this, because it checks receipts
            // by storeSpecificId and the pending pack by id.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kProductIDGem1, ProductType.Consumable);
            builder.AddProduct(kProductIDGem2, ProductType.Consumable);
            builder.AddProduct(kProductIDGem3, ProductType.Consumable);
            builder.AddProduct(kProductIDGem4, ProductType.Consumable);
            builder.AddProduct(kProductIDGem5, ProductType.Consumable);
            builder.AddProduct(kProductIDGem6, ProductType.Consumable);
            builder.AddProduct(kProductIDGem7, ProductType.Consumable);
            builder.AddProduct(kProductIDGem8, ProductType.Consumable);

            builder.AddProduct(kProductIDGold2, ProductType.Consumable);
            builder.AddProduct(kProductIDGold3, ProductType.Consumable);
            builder.AddProduct(kProductIDGold4, ProductType.Consumable);
            builder.AddProduct(kProductIDGold5, ProductType.Consumable);
            builder.AddProduct(kProductIDGold6, ProductType.Consumable);
            builder.AddProduct(kProductIDGold7, ProductType.Consumable);
            builder.AddProduct(kProductIDGold8, ProductType.Consumable);

            builder.AddProduct(kProductIDSaleGem1, ProductType.Consumable);
            builder.AddProduct(kProductIDSaleGem2, ProductType.Consumable);
            builder.AddProduct(kProductIDSaleGem3, ProductType.Consumable);

            builder.AddProduct(kProductIDSaleGold1, ProductType.Consumable);
            builder.AddProduct(kProductIDSaleGold2, ProductType.Consumable);
            builder.AddProduct(kProductIDSaleGold3, ProductType.Consumable);

            // Heroes are registered as non-consumable, so the store records them as owned once.
            // ProcessPurchase sends these through its NonConsumable case, which checks the reverse
            // map.
            builder.AddProduct(kProductIDHeroSkeleton, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroDK, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroPA, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroLycan, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroAntiMage, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroOmni, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroWind, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroDrow, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroGyro, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroButcher, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroAxe, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroChaos, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroZeus, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroSeven, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroJugger, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroSniper, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroLuna, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroEmber, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroCrystal, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroLina, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroDoom, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroVi, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroQueen, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroNecro, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroWukong, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroNatureProphet, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroSpace, ProductType.NonConsumable);
            builder.AddProduct(kProductIDHeroTimber, ProductType.NonConsumable);

            builder.AddProduct(kProductIDSpecial1, ProductType.Consumable);
            builder.AddProduct(kProductIDSpecial2, ProductType.Consumable);
            builder.AddProduct(kProductIDSpecial3, ProductType.Consumable);
            builder.AddProduct(kProductIDSpecial4, ProductType.Consumable);

            // Combo packs and starter packs are non-consumable. Special packs, sale packs, gem
            // packs and gold packs are consumable and can be bought again.
            builder.AddProduct(kProductIDCombo1, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo2, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo3, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo4, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo5, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo6, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo7, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo8, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo9, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo10, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo11, ProductType.NonConsumable);
            builder.AddProduct(kProductIDCombo12, ProductType.NonConsumable);

            // The two event packages use different product types: the first is non-consumable and
            // the second is consumable.
            builder.AddProduct(kProductIDHeroPackLimitTime, ProductType.NonConsumable);
            builder.AddProduct(kProductIDEventPackage, ProductType.Consumable);

            // The subscription packs are registered with the Consumable type, so ProcessPurchase
            // sends them through its Consumable case, not the Subscription case.
            builder.AddProduct(kProductIDSubscription7, ProductType.Consumable);
            builder.AddProduct(kProductIDSubscriptionGold7, ProductType.Consumable);
            builder.AddProduct(kProductIDSubscription30, ProductType.Consumable);
            builder.AddProduct(kProductIDSubscriptionGold30, ProductType.Consumable);

            builder.AddProduct(kProductIDStarterPack1, ProductType.NonConsumable);
            builder.AddProduct(kProductIDStarterPack2, ProductType.NonConsumable);
            builder.AddProduct(kProductIDStarterPack3, ProductType.NonConsumable);

            // Passes this component as the listener. The purchasing module then calls
            // OnInitialized or OnInitializeFailed on it.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Both references are needed: the controller to look up and buy products, and the
        /// extension provider for Apple transaction restore.
        /// </summary>
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Records the order, the item and the pack key before the lookup. If the key is unknown,
        /// these stay set from this call even though no purchase starts, and no cover is shown
        /// because BuyProductID is never reached.
        /// </summary>
        public void BuyConsumable(object packKey, IAPOrder order = null, IShopItem item = null)
        {
            lastOrder = order;
            currentItem = item;
            string productId = string.Empty;
            // Stored before the purchase starts, because ProcessPurchase later compares the
            // delivered product with this key's product id.
            processingPackKey = packKey;
            // Example: the key "Gold4" finds the gold4 product id, and BuyProductID starts the
            // purchase for that id. A key that is not in the map only logs an error.
            if (iapPackKey.TryGetValue(packKey, out productId))
            {
                BuyProductID(productId);
            }
            else
            {
                Debug.LogError("Packey doesn't exits: " + packKey);
            }
        }

        /// <summary>
        /// Uses the same steps as BuyConsumable. The product type comes from the registration in
        /// InitializePurchasing, not from which of these two methods is called.
        /// </summary>
        public void BuyNonConsumable(object packKey, IAPOrder order = null, IShopItem item = null)
        {
            lastOrder = order;
            currentItem = item;
            string productId = string.Empty;
            processingPackKey = packKey;
            if (iapPackKey.TryGetValue(packKey, out productId))
            {
                BuyProductID(productId);
            }
            else
            {
                Debug.LogError("Packey doesn't exits: " + packKey);
            }
        }

        public void BuySubscription()
        {
        }

        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        /// <summary>
        /// Shows the processing cover first, then hides it on every path that does not start a
        /// purchase. When a purchase does start, ProcessPurchase or OnPurchaseFailed hides the
        /// cover later.
        /// </summary>
        private void BuyProductID(string productId)
        {
            GameEvent.EventDispatcherPortal.Dispatch(new ShowProcessCoverEvent(true));
            if (IsInitialized())
            {
                // WithID can return null for an id that is missing from the catalogue. The null
                // check on the next line keeps that case from throwing.
                Product product = m_StoreController.products.WithID(productId);

                // A product that is not available to purchase, for example one the store did not
                // return, is treated like a missing product: the cover is hidden and nothing else
                // happens.
                if (product != null && product.availableToPurchase)
                {
                    // InitiatePurchase returns before the result is known. The outcome arrives
                    // through ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                    // Logs the start of checkout with the store-specific id and the store's
                    // localized price and currency code. It is logged after the purchase has been
                    // requested.
                    AnalyticsManager.LogBeginCheckOutIAPEvent(product.definition.storeSpecificId, product.metadata.isoCurrencyCode, product.metadata.localizedPrice);
                }
                else
                {
                    GameEvent.EventDispatcherPortal.Dispatch(new ShowProcessCoverEvent(false));
                }
            }
            else
            {
                GameEvent.EventDispatcherPortal.Dispatch(new ShowProcessCoverEvent(false));
            }
        }

        /// <summary>
        /// Does nothing before initialization. The restore call is made only on iOS and macOS
        /// players, because the IAppleExtensions extension is requested only there.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Restored transactions come back through ProcessPurchase, so this callback
                // ignores its result. Because processingPackKey usually does not match a restored
                // product, MatchesPendingPack rejects those deliveries and they are completed
                // without notifying anyone.
                apple.RestoreTransactions((result) =>
                {
                });
            }
            else
            {
            }
        }
        #endregion

        #region For unity cloud build
        /// <summary>
        /// Called by Unity IAP when initialization succeeds. Storing both references here makes
        /// IsInitialized true, both for this instance and for any other instance.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        /// <summary>
        /// On failure the static references stay null, so IsInitialized stays false. BuyProductID
        /// then just hides the cover, and the price getters return their empty results.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }
        #endregion

        /// <summary>
        /// Set Result for processing order, if order is not null.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // The cover is hidden at the very start, because every path below returns Complete and
            // none of them shows it again.
            GameEvent.EventDispatcherPortal.Dispatch(new ShowProcessCoverEvent(false));

            // Starts as true so that only a validation failure can reject the purchase. Both a
            // thrown IAPSecurityException and a receipt without this product set it to false.
            bool validPurchase = true;
            // The validator checks receipt signatures using the tangle data for Google Play and
            // Apple and the app's bundle identifier. A receipt signed for another app or with a
            // different key fails validation.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try
            {
                // Validate throws IAPSecurityException when the receipt cannot be parsed or
                // verified. Otherwise it returns the purchase entries found in the receipt.
                var result = validator.Validate(args.purchasedProduct.receipt);
                // A receipt that is valid but does not contain this product's storeSpecificId is
                // rejected the same way as an invalid one.
                validPurchase = ReceiptContainsProduct(result, args.purchasedProduct.definition.storeSpecificId);
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }

            // For a rejected purchase, the item's OnPurchaseCompleted is called and the item is
            // cleared, the order gets FAILED, and Complete is returned. Complete tells Unity IAP
            // the transaction is finished, so it is not delivered again.
            if (!validPurchase)
            {
                if (currentItem != null)
                {
                    currentItem.OnPurchaseCompleted();
                    currentItem = null;
                }
                if (lastOrder != null)
                {
                    lastOrder.ReceiveResult(PURCHASE_RESULT.FAILED);
                    lastOrder = null;
                }
                return PurchaseProcessingResult.Complete;
            }

            // Only non-consumables get a check here: an id missing from the reverse map is logged
            // as an error. Processing goes on whatever the result of this check.
            switch (args.purchasedProduct.definition.type)
            {
                case ProductType.Consumable:
                    break;
                case ProductType.NonConsumable:
                    if (iapPackValue.ContainsKey(args.purchasedProduct.definition.id))
                    {
                    }
                    else
                    {
                        Debug.LogError("Khong co key " + args.purchasedProduct.definition.id);
                    }
                    break;
                case ProductType.Subscription:
                    break;
                default:
                    break;
            }
            // Matching the pending pack keeps a delivery for some other product, such as a
            // restored or delayed transaction, from being reported as the result of the current
            // order. That delivery is still completed, so the store does not deliver it again.
            if (!MatchesPendingPack(args.purchasedProduct))
            {
                Debug.Log("Purchase does not match pending pack: " + args.purchasedProduct.definition.id);
                return PurchaseProcessingResult.Complete;
            }
            // The pack key's string form is logged as the purchase event. For an enum key this is
            // the enum member's name.
            if (processingPackKey != null)
            {
                AnalyticsManager.LogIAPEvent(processingPackKey.ToString());
            }
            else
            {
                Debug.Log("processingPackKey null");
            }
            // The item and the order are each notified if they are set. OnPurchaseSuccessEvent is
            // dispatched once for each one notified, so it fires twice when both are set.
            if (currentItem != null)
            {
                currentItem.OnPurchaseCompleted();
                GameEvent.EventDispatcherPortal.Dispatch(new OnPurchaseSuccessEvent());
                currentItem = null;
            }
            if (lastOrder != null)
            {
                lastOrder.ReceiveResult(PURCHASE_RESULT.SUCCESS);
                GameEvent.EventDispatcherPortal.Dispatch(new OnPurchaseSuccessEvent());
                lastOrder = null;
            }

            // Every delivery ends here or at an earlier return with Complete. This method never
            // returns Pending, so the store always treats a delivered purchase as finished.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Returns true as soon as any non-null receipt entry has the given product id. It returns
        /// false for a null array, an empty array, or entries that are all null or for other
        /// products.
        /// </summary>
        private static bool ReceiptContainsProduct(IPurchaseReceipt[] receipts, string productId)
        {
            if (receipts == null)
            {
                return false;
            }
            foreach (var receipt in receipts)
            {
                if (receipt != null && receipt.productID == productId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when a pack key is pending, that key is in the map, and its product id equals
        /// the delivered product's id. Example: pending key "Gem2" with a delivered gem5 product
        /// gives false.
        /// </summary>
        private bool MatchesPendingPack(Product product)
        {
            string expectedProductId;
            // The && operators stop at the first false result, so TryGetValue never gets a null
            // key. Dictionary throws ArgumentNullException for a null key.
            return processingPackKey != null
                && iapPackKey.TryGetValue(processingPackKey, out expectedProductId)
                && expectedProductId == product.definition.id;
        }

        /// <summary>
        /// Called by Unity IAP when the store reports a failed or cancelled purchase. Only the
        /// pending order is told FAILED and cleared.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            if (lastOrder != null)
            {
                lastOrder.ReceiveResult(PURCHASE_RESULT.FAILED);
                lastOrder = null;
            }
            // Hides the cover that BuyProductID showed. It is always dispatched, even when no
            // order was pending.
            GameEvent.EventDispatcherPortal.Dispatch(new ShowProcessCoverEvent(false));
        }

        /// <summary>
        /// Su dung Pack Key trong class nay
        /// </summary>
        /// <param name="packName"></param>
        /// <returns></returns>
        public string GetLocalizePriceString(object packName)
        {
            // Returns the store's formatted price string for a pack key, or an empty string. The
            // catch covers a null controller before initialization and WithID returning null for a
            // product the store did not return, because reading a member through null throws
            // NullReferenceException.
            if (iapPackKey.ContainsKey(packName))
            {
                try
                {
                    return m_StoreController.products.WithID(iapPackKey[packName]).metadata.localizedPriceString;
                }
                catch (Exception) { return string.Empty; }
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the store's price string, currency code, description, numeric price and title to
        /// the log for a known pack key. Any exception, such as one from a null controller or a
        /// null product, is swallowed, so this method never throws for a known key.
        /// </summary>
        public void ShowMetaData(object packName)
        {
            if (iapPackKey.ContainsKey(packName))
            {
                try
                {
                    // Each line looks the product up again. If an exception happens on one line,
                    // the lines after it are skipped.
                    Debug.Log(m_StoreController.products.WithID(iapPackKey[packName]).metadata.localizedPriceString);
                    Debug.Log(m_StoreController.products.WithID(iapPackKey[packName]).metadata.isoCurrencyCode);
                    Debug.Log(m_StoreController.products.WithID(iapPackKey[packName]).metadata.localizedDescription);
                    Debug.Log(m_StoreController.products.WithID(iapPackKey[packName]).metadata.localizedPrice);
                    Debug.Log(m_StoreController.products.WithID(iapPackKey[packName]).metadata.localizedTitle);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns the whole metadata object, or null for an unknown key, before initialization, or
        /// when the product is missing from the catalogue. Callers have to check for null before
        /// reading prices.
        /// </summary>
        public ProductMetadata GetProductMetadata(object packName)
        {
            if (iapPackKey.ContainsKey(packName))
            {
                try
                {
                    return m_StoreController.products.WithID(iapPackKey[packName]).metadata;
                }
                catch (Exception) { return null; }
            }
            return null;
        }
    }
}
