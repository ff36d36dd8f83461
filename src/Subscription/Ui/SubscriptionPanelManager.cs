/*
 * Shows one subscription package at a time in a scrolling list of daily reward rows, chosen by the
 * type field and stepped through by package index with the next and previous buttons. RefreshUi
 * pulls everything from SubscriptionManager: button states, row claim states, icons, localized
 * texts and the store price. While enabled it refreshes on RefreshSubscriptionPanel messages,
 * which claims publish, and on purchase messages for the shown type. Rows are created from a
 * prefab only when too few exist and are reused or hidden afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Utilities;
using Database;
using Extensions;
using GameEvent;
using Hero.Manager;
using Inventory.Datafile;
using Inventory.LogicManger;
using Managers.Inventory;
using Services;
using Subscription.Logic;
using Subscription.Models;
using TMPro;
using UIControlder;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Subscription.Ui
{
    public class SubscriptionPanelManager : MonoBehaviour
    {
        [SerializeField]
        private RectTransform itemContainer;

        [SerializeField]
        private UpdateScrollSize updateScrollSize;


        [Space(10)]
        [SerializeField]
        private Button btnNext;
        [Space(10)]
        [SerializeField]
        private Button btnPrev;
        [SerializeField]
        private Button btnBuy;
        [SerializeField]
        private Button btnOldprice;
        [SerializeField]
        private Button btnClose;

        [SerializeField]
        private Text oldPriceText;
        [SerializeField]
        private Text newPriceText;

        [SerializeField]
        private GameObject itemUiPrefab;

        /// <summary>
        /// Start overrides whatever is set here with GemSubscription7.
        /// </summary>
        [SerializeField]
        private SubscriptionType type;

        [Space(10)]
        [SerializeField]
        private Text totalValueText;
        [SerializeField]
        private Text packageNameText;
        [SerializeField]
        private Text bonusBenefitText;
        [SerializeField]
        private Text textDetail;

        [Space(10)]
        [Header("Visual")]
        [SerializeField]
        private Image packBigImage;

        [SerializeField]
        private Image[] resourceImage;


        private SubscriptionPackage currentPackage;
        private SubscriptionManager manager;
        private List<SubscriptionItemUi> uiList;
        private CompositeDisposable disposable = new CompositeDisposable();
        private InappPurchaseManager inappPurchaseManager;

        private void Awake()
        {
            // Rows already present under the container are collected first and reused.
            uiList = itemContainer.GetListComponent<SubscriptionItemUi>();
            inappPurchaseManager = GameSingleton.Instance.InappPurchaseManager;
        }

        private void Start()
        {
            type = SubscriptionType.GemSubscription7;
            btnOldprice.interactable = false;
            RefreshUi();
        }


        private void OnEnable()
        {
            // Pressing back while this panel is open acts as a click on the close button.
            ApplicationHandler.AddBackPressListenner(() => { btnClose.onClick.Invoke(); }, gameObject);
            MessageBroker.Default.Receive<OnSubscriptionPurchase>()
                .Subscribe(OnSubscriptionPurchased)
                .AddTo(disposable);

            MessageBroker.Default.Receive<RefreshSubscriptionPanel>()
                .Subscribe(panel => { RefreshUi(); })
                .AddTo(disposable);
        }


        private void OnSubscriptionPurchased(OnSubscriptionPurchase onSubscriptionPurchase)
        {
            if (type == onSubscriptionPurchase.type)
            {
                RefreshUi();
            }
        }

        private void OnDisable()
        {
            // Clear disposes the subscriptions made in OnEnable but keeps the CompositeDisposable
            // usable, so the next OnEnable can add to it again.
            disposable.Clear();
        }

        public void Close()
        {
            EventDispatcherPortal.ShowUIWithCoverEvent(transform.rectTransform(), false);
        }

        public void RefreshUi()
        {
            // The manager is fetched lazily here; NextPackage and PrevPackage use this field, so
            // they rely on RefreshUi having run.
            if (manager == null)
            {
                manager = SubscriptionManager.Instance;
            }

            var totalPack = manager.TotalSubscriptionPackage();

            var index = manager.GetIndex(type);
            var isFirstPack = index == 0;
            // With 4 packages, index 0 disables Prev and index 3 disables Next.
            var isLastPack = index == totalPack - 1;
            btnNext.interactable = !isLastPack;
            btnPrev.interactable = !isFirstPack;

            currentPackage = manager.GetSubDatabase(type);
            var data = currentPackage.Data;
            // With no daily items the rest of the refresh is skipped and the rows keep their
            // previous content.
            if (data == null || data.Count == 0)
            {
                return;
            }

            var subPackageCount = data.Count;
            var uiCount = uiList.Count;

            // Only missing rows are instantiated under the container; surplus rows are hidden in
            // the loop below.
            if (uiCount < subPackageCount)
            {
                TrashMan.AddMissingItemToList<SubscriptionItemUi>(
                    uiCount,
                    subPackageCount,
                    itemUiPrefab,
                    itemContainer,
                    out var missingUiList);
                uiList.AddRange(missingUiList);
            }

            var isFinish = manager.IsSubscriptionFinish(type);
            // A finished subscription is reset to unpurchased with zero progress; isFinish stays
            // true for this pass, so no row becomes claimable.
            if (isFinish)
            {
                manager.ResetSub(type);
            }


            var isPurchaseSubscription = manager.IsPurchaseSubscription(type);
            var lastTimeClaimReward = manager.GetLastTimeClaimReward(type);
            // A claim is allowed when the tick difference from the last stored claim time exceeds
            // TimeHelper.OneDay.
            var isToClaim = !isFinish && TimeHelper.GetDiffFromNowInTicks(lastTimeClaimReward) > TimeHelper.OneDay;
            // claimIndex is the stored progress, or int.MinValue when not owned, which marks no
            // row claimed.
            var claimIndex = manager.GetDayClaim(type);

            btnBuy.interactable = !isPurchaseSubscription;

            packBigImage.sprite = currentPackage.PackSprite;
            packBigImage.SetNativeSize();

            var databaseManager = Singleton<DatabaseManager>.Instance.ItemDatabaseManager;
            // The first daily item supplies the icon and name for the whole package.
            var firstItemId = currentPackage.Data[0].Item.ItemId;
            var itemVisual = databaseManager.GetItemVisual(firstItemId);
            foreach (var image in resourceImage)
            {
                image.sprite = itemVisual.Icon;
                image.SetNativeSize();
            }

            var itemDetail = databaseManager.GetItemById(firstItemId);
            var itemName = GameSettingManager.GetString(itemDetail.ItemName);

            packageNameText.text = GameSettingManager.GetString(currentPackage.PackageName);
            totalValueText.text = string.Format(GameSettingManager.GetString("SubDetailText1"),
                currentPackage.GetTotalPackValue());
            // The detail text takes the first day's amount, the item name, the remaining day count
            // and the second day's amount, so the package needs at least two daily items.
            textDetail.text = string.Format(GameSettingManager.GetString("SubDetailText"),
                currentPackage.Data[0].Item.ItemValue,
                itemName,
                currentPackage.Data.Count - 1,
                currentPackage.Data[1].Item.ItemValue);


            // refresh item ui

            for (var j = 0; j < uiList.Count; j++)
            {
                // With progress 2 on an owned package, rows 0 and 1 show Claimed, row 2 is
                // claimable once the claim interval has passed, and later rows show a disabled
                // Claim.
                if (j < subPackageCount)
                {
                    uiList[j].subItem = data[j];
                    uiList[j].RefreshUi(currentPackage.ItemSprite, itemVisual.Icon,
                        isClaimable: !isFinish && isPurchaseSubscription && isToClaim && j == claimIndex,
                        isClaimed: claimIndex > j);
                }

                uiList[j].SetActive(j < subPackageCount);
            }


            updateScrollSize.UpdateVerticleLayout(false);
            var metadata = inappPurchaseManager.GetProductMetadata(type);
            if (metadata != null)
            {
                var price = metadata.localizedPrice;
                var localize = metadata.isoCurrencyCode;
                // The pre-sale price is the store price times SaleValue: 4.99 with SaleValue 5
                // gives 24.95, formatted with invariant culture as the ISO currency code then the
                // amount.
                var saleValue = price * currentPackage.SaleValue;
                var text = string.Format(CultureInfo.InvariantCulture, "{0} {1:#,0.##}", localize, price);
                var oldText = string.Format(CultureInfo.InvariantCulture, "{0} {1:#,0.##}", localize,
                    saleValue);
                oldPriceText.text = oldText;
                newPriceText.text = text;
            }
            else

            {
                oldPriceText.text = "99.99$";
                newPriceText.text = "999.99$";
            }

            bonusBenefitText.text = $"Benefit {currentPackage.SaleValue * 100} %";
        }


        public void NextPackage()
        {
            var totalPack = manager.TotalSubscriptionPackage();
            var index = manager.GetIndex(type);
            // The index clamps at the last package: with 4 packages, index 3 stays 3.
            var nextIndex = Math.Min(index + 1, totalPack - 1);
            type = manager.GetSubDatabase(nextIndex).Type;
            RefreshUi();
        }

        public void PrevPackage()
        {
            var index = manager.GetIndex(type);
            // Clamped at 0 the same way.
            var nextIndex = Math.Max(index - 1, 0);
            type = manager.GetSubDatabase(nextIndex).Type;
            RefreshUi();
        }

       

        public void BuyPackage()
        {
            // The package currently displayed goes to the purchase manager with its type.
            inappPurchaseManager.BuyNonConsumable(
                type,
                null,
                currentPackage);
        }
    }
}
