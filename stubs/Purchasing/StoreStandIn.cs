// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing itself, which answers unpaid. The store opens with the
// products that were registered, priced from the game data (src/Resources/Data/Store/Prices.json: product id -> USD
// price; an id not in it costs 0.99). Every purchase is declined and restore finds nothing. The store's answers
// come on the next engine frame, as a real store answers later: OnInitialized, OnPurchaseFailed and the restore
// callback each run in the frame after the call (Engine.Frame), in the order of the calls, and an exception in
// one of them is logged as Unity logs it. Nothing here calls ProcessPurchase except DeliverForTest, a test's own call,
// which delivers at once (in the caller, so an exception reaches the test).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        public const string PricesPath = "Data/Store/Prices";
        public const decimal DefaultPrice = 0.99m;
        public const string CurrencyCode = "USD";

        private static readonly List<KeyValuePair<int, Action>> _due = new List<KeyValuePair<int, Action>>();
        private static bool _ticking;
        private static Store _store;
        private static int _transactions;

        /// <summary>The store that Initialize opened, once its OnInitialized has run; null before.</summary>
        private static Store Initialized => _store != null && _store.initialized ? _store : null;

        /// <summary>Makes the store deliver a product, as after a paid purchase: the listener's ProcessPurchase is
        /// called now, in the caller, with that product, which gets a fake-store receipt first; its result is returned and
        /// an exception from it is not caught. Only tests call this. The store must
        /// be initialised (a frame has run since UnityPurchasing.Initialize) and the id registered with it.</summary>
        public static PurchaseProcessingResult DeliverForTest(string productId)
        {
            if (Initialized == null)
            {
                throw new InvalidOperationException("The store is not initialised: call UnityPurchasing.Initialize and run a frame first.");
            }
            var product = _store.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("No product is registered with the store under the id " + productId, nameof(productId));
            }
            _transactions++;
            product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", "fake" },
                { "TransactionID", "test-" + _transactions.ToString(CultureInfo.InvariantCulture) },
                { "Payload", "" }
            });
            return _store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>UnityPurchasing.Initialize: a new store with the builder's products (it replaces any earlier one);
        /// its listener is told on the next frame.</summary>
        internal static void Open(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }
            var prices = LoadPrices();
            var products = builder.products.Select(definition => new Product(definition, MetadataOf(definition, prices)));
            var store = new Store(listener, new ProductCollection(products.ToList()));
            _store = store;
            Later(() =>
            {
                store.initialized = true;
                store.listener.OnInitialized(store, store);
            });
        }

        private static Dictionary<string, decimal> LoadPrices()
        {
            var asset = Resources.Load<TextAsset>(PricesPath);
            if (asset == null || string.IsNullOrWhiteSpace(asset.text))
            {
                return new Dictionary<string, decimal>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, decimal>>(asset.text) ?? new Dictionary<string, decimal>();
        }

        private static ProductMetadata MetadataOf(ProductDefinition definition, Dictionary<string, decimal> prices)
        {
            decimal price;
            if (!prices.TryGetValue(definition.id, out price))
            {
                price = DefaultPrice;
            }
            string priceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
            return new ProductMetadata(priceString, definition.id, "", CurrencyCode, price);
        }

        /// <summary>Runs the store's answer in the plug-in tick of the next frame: the next Engine.Frame when called
        /// between frames, the frame after this one when called from inside a frame.</summary>
        private static void Later(Action answer)
        {
            _due.Add(new KeyValuePair<int, Action>(Time.frameCount + 1, answer));
            if (!_ticking)
            {
                _ticking = true;
                Engine.FrameUpdate += Tick;
            }
        }

        private static void Tick()
        {
            var answers = _due.Where(entry => entry.Key <= Time.frameCount).ToList();
            _due.RemoveAll(entry => entry.Key <= Time.frameCount);
            if (_due.Count == 0)
            {
                _ticking = false;
                Engine.FrameUpdate -= Tick;
            }
            foreach (var entry in answers)
            {
                Engine.Guard(entry.Value);
            }
        }

        /// <summary>The controller and extension provider handed to OnInitialized.</summary>
        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;
            internal bool initialized;

            internal Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            /// <summary>The player never pays: OnPurchaseFailed(product, PaymentDeclined) on the next frame.</summary>
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchasing stand-in: purchase of " + (product == null ? "null" : product.definition.id) + " declined");
                Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            /// <summary>Nothing was ever bought, so nothing is restored: the callback gets true on the next frame
            /// and no ProcessPurchase follows.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Later(() =>
                {
                    if (callback != null)
                    {
                        callback(true);
                    }
                });
            }
        }
    }
}
