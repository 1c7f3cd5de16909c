/*
 * Sets up in-app purchasing on startup and applies purchases to game state. Awake registers thirty
 * dog products and one coin product per coin amount, each with Google Play and Apple ids, and
 * starts initialisation. The store later calls OnInitialized, which keeps the controller and
 * restores owned dogs from receipts. Buy starts a purchase and keeps a callback; ProcessPurchase,
 * called by the store, parses the product id into a dog index or coin amount, updates AppData or
 * UserDataManager, and runs that callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
namespace SoldeFen
{
    public class InAppPurchaseManager : MonoBehaviour, IStoreListener
    {
        public static InAppPurchaseManager Instance { get; private set; }

        /// <summary>
        /// "{0:00}" pads to two digits, so dog 5 is "dog_05", which ProcessPurchase parses back to
        /// 5.
        /// </summary>
        public const string FORMAT_DOG = "dog_{0:00}";
        public const string FORMAT_COIN = "coin_{0}";

        public const string IAP_DOG = "dog_";
        public const string IAP_COIN = "coin_";
        

        public const string FORMAT_DOG_GOOGLE = "dog_{0:00}";
        public const string FORMAT_COIN_GOOGLE = "coin_{0}";

        public const string FORMAT_DOG_APPLE = "doggypop_dog_{0:00}";
        public const string FORMAT_COIN_APPLE = "doggypop_coin_{0}";
        
        IStoreController controller;

        IExtensionProvider extensions;

        Action OnPurchase;

        void Awake()
        {
            Instance = this;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Registers indexes 0 to 29; OnInitialized checks the same thirty ids.
            for (int i = 0; i < 30; i++)
            {
                builder
                    .AddProduct(string.Format(FORMAT_DOG, i), ProductType.NonConsumable, new IDs()
                { { string.Format(FORMAT_DOG_GOOGLE, i), GooglePlay.Name },
                    { string.Format(FORMAT_DOG_APPLE, i), AppleAppStore.Name } });
            }
            
            // Starts at 1, so the amount at index 0 gets no product.
            for(int i = 1; i< AppData.COIN_AMOUNT.Length; ++i)
            {
                builder.AddProduct(string.Format(FORMAT_COIN, AppData.COIN_AMOUNT[i])
                    , ProductType.Consumable, new IDs() {
                        { string.Format(FORMAT_COIN_GOOGLE, AppData.COIN_AMOUNT[i]), GooglePlay.Name },
                        { string.Format(FORMAT_COIN_APPLE, AppData.COIN_AMOUNT[i]), AppleAppStore.Name } });
            }

            UnityPurchasing.Initialize(this, builder);
        }


        public bool IsInitialized()
        {
            // Both are set together in OnInitialized, so until that callback arrives every price
            // lookup returns empty and every Buy only logs.
            return controller != null && extensions != null;
        }

        public string GetProductPrice(string id)
        {
            if (!IsInitialized())
                return string.Empty;
            Product product = controller.products.WithID(id);
            if (product == null) return string.Empty;
            return product.metadata.localizedPriceString;
        }

        public void Buy(string productId, Action onPurchase = null)
        {
            // The callback is stored before any check, so a Buy that fails to start still replaces
            // an earlier callback. It also stays set after it fires.
            OnPurchase = onPurchase;

            if (IsInitialized())
            {
                Product product = controller.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    controller.InitiatePurchase(productId);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Unity IAP : Initialized");
            this.controller = controller;
            this.extensions = extensions;

            // The count is rebuilt from zero and any dog with a receipt is marked owned, so
            // repeated initialisation does not double-count.
            AppData.DogCount = 0;
            for (int i = 0; i < 30; ++i)
            {
                if (AppData.Dogs[i] == 0 && controller.products.WithID(string.Format(FORMAT_DOG, i)).hasReceipt)
                {
                    AppData.Dogs[i] = 1;
                }

                if (AppData.Dogs[i] > 0)
                {
                    AppData.DogCount++;
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogFormat("Unity IAP : Initialize Failed {0}", error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;

            // Ids are parsed by removing the prefix, so "dog_07" gives 7 and "coin_500" gives 500.
            // int.Parse throws if what remains is not a number.
            if (product.definition.id.Contains(IAP_DOG))
            {
                int dogIndex = int.Parse(product.definition.id.Replace(IAP_DOG, string.Empty));

                // A purchase delivered again for a dog already owned changes nothing.
                if (AppData.Dogs[dogIndex] == 0)
                {
                    AppData.Dogs[dogIndex] = 1;
                    AppData.DogCount++;
                }

                // The index is turned into a label by range: 5 gives "Normal2_purchase", 12 gives
                // "Rare1_purchase" and 22 gives "Unique1_purchase".
                if (dogIndex < 12)
                {
                    IgaworksManager.Buy(string.Format("Normal{0}_purchase", dogIndex - 3), string.Empty);
                }
                else if (dogIndex < 22)
                {
                    IgaworksManager.Buy(string.Format("Rare{0}_purchase", dogIndex - 11), string.Empty);
                }
                else
                {
                    IgaworksManager.Buy(string.Format("Unique{0}_purchase", dogIndex - 21), string.Empty);
                }

                if (OnPurchase != null)
                {
                    OnPurchase();
                }
                // Complete tells the store the purchase has been delivered, so it is not sent
                // again.
                return PurchaseProcessingResult.Complete;
            }
            else if (product.definition.id.Contains(IAP_COIN))
            {
                int coin = int.Parse(product.definition.id.Replace(IAP_COIN, string.Empty));
                // Coin products are consumable, so each delivery adds the amount again.
                UserDataManager.Coin += coin;

                IgaworksManager.Buy(string.Format("Coin{0}_purchase", coin), string.Empty);
                if (OnPurchase != null)
                {
                    OnPurchase();
                }
                return PurchaseProcessingResult.Complete;
            }
            else
            {
                // Ids matching neither prefix are left pending and are not confirmed with the
                // store.
                return PurchaseProcessingResult.Pending;
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {

        }
    }
}
