/*
 * Sets up Unity IAP with ten consumable donation products and lets other code buy them by their
 * cross-store ID. Start builds the catalog once through InitializeShop. The store answers through
 * OnInitialized, which keeps the controller and the Apple extensions, and the store counts as
 * ready only once both are set. BuyItem and GetPurchasedItemsTitle check that readiness first and
 * report problems through Donations.instance.ShowMessage. Completed purchases arrive in
 * ProcessPurchase and failures in OnPurchaseFailed, and both only log and clear the in-progress
 * flag.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPStore : MonoBehaviour, IStoreListener
{
    
    /// <summary>
    /// Cross-store product IDs that callers pass to BuyItem. Each maps to one per-store ID in each
    /// of the four store groups below.
    /// </summary>
    public const string DONATION_1_ID = "donation_1_id";
    public const string DONATION_2_ID = "donation_2_id";
    public const string DONATION_3_ID = "donation_3_id";
    public const string DONATION_5_ID = "donation_5_id";
    public const string DONATION_10_ID = "donation_10_id";
    public const string DONATION_15_ID = "donation_15_id";
    public const string DONATION_20_ID = "donation_20_id";
    public const string DONATION_30_ID = "donation_30_id";
    public const string DONATION_40_ID = "donation_40_id";
    public const string DONATION_60_ID = "donation_60_id";



    /// <summary>
    /// Google Play IDs, one per donation tier; InitializeShop pairs each with the matching
    /// DONATION_ constant.
    /// </summary>
    private const string google_play_staff_donation_1_id = "google_play_staff_donation_1_id";
    private const string google_play_staff_donation_2_id = "google_play_staff_donation_2_id";
    private const string google_play_staff_donation_3_id = "google_play_staff_donation_3_id";
    private const string google_play_staff_donation_5_id = "google_play_staff_donation_5_id";
    private const string google_play_staff_donation_10_id = "google_play_staff_donation_10_id";
    private const string google_play_staff_donation_15_id = "google_play_staff_donation_15_id";
    private const string google_play_staff_donation_20_id = "google_play_staff_donation_20_id";
    private const string google_play_staff_donation_30_id = "google_play_staff_donation_30_id";
    private const string google_play_staff_donation_40_id = "google_play_staff_donation_40_id";
    private const string google_play_staff_donation_60_id = "google_play_staff_donation_60_id";

    /// <summary>
    /// Apple App Store IDs for the same ten tiers.
    /// </summary>
    private const string apple_app_store_staff_donation_1_id = "apple_app_store_staff_donation_1_id";
    private const string apple_app_store_staff_donation_2_id = "apple_app_store_staff_donation_2_id";
    private const string apple_app_store_staff_donation_3_id = "apple_app_store_staff_donation_3_id";
    private const string apple_app_store_staff_donation_5_id = "apple_app_store_staff_donation_5_id";
    private const string apple_app_store_staff_donation_10_id = "apple_app_store_staff_donation_10_id";
    private const string apple_app_store_staff_donation_15_id = "apple_app_store_staff_donation_15_id";
    private const string apple_app_store_staff_donation_20_id = "apple_app_store_staff_donation_20_id";
    private const string apple_app_store_staff_donation_30_id = "apple_app_store_staff_donation_30_id";
    private const string apple_app_store_staff_donation_40_id = "apple_app_store_staff_donation_40_id";
    private const string apple_app_store_staff_donation_60_id = "apple_app_store_staff_donation_60_id";

    /// <summary>
    /// Mac App Store IDs for the same ten tiers.
    /// </summary>
    private const string mac_app_store_staff_donation_1_id = "mac_app_store_staff_donation_1_id";
    private const string mac_app_store_staff_donation_2_id = "mac_app_store_staff_donation_2_id";
    private const string mac_app_store_staff_donation_3_id = "mac_app_store_staff_donation_3_id";
    private const string mac_app_store_staff_donation_5_id = "mac_app_store_staff_donation_5_id";
    private const string mac_app_store_staff_donation_10_id = "mac_app_store_staff_donation_10_id";
    private const string mac_app_store_staff_donation_15_id = "mac_app_store_staff_donation_15_id";
    private const string mac_app_store_staff_donation_20_id = "mac_app_store_staff_donation_20_id";
    private const string mac_app_store_staff_donation_30_id = "mac_app_store_staff_donation_30_id";
    private const string mac_app_store_staff_donation_40_id = "mac_app_store_staff_donation_40_id";
    private const string mac_app_store_staff_donation_60_id = "mac_app_store_staff_donation_60_id";

    /// <summary>
    /// IDs registered under WinRT.Name in InitializeShop, one per tier.
    /// </summary>
    private const string windows_phone_8_staff_donation_1_id = "windows_phone_8_staff_donation_1_id";
    private const string windows_phone_8_staff_donation_2_id = "windows_phone_8_staff_donation_2_id";
    private const string windows_phone_8_staff_donation_3_id = "windows_phone_8_staff_donation_3_id";
    private const string windows_phone_8_staff_donation_5_id = "windows_phone_8_staff_donation_5_id";
    private const string windows_phone_8_staff_donation_10_id = "windows_phone_8_staff_donation_10_id";
    private const string windows_phone_8_staff_donation_15_id = "windows_phone_8_staff_donation_15_id";
    private const string windows_phone_8_staff_donation_20_id = "windows_phone_8_staff_donation_20_id";
    private const string windows_phone_8_staff_donation_30_id = "windows_phone_8_staff_donation_30_id";
    private const string windows_phone_8_staff_donation_40_id = "windows_phone_8_staff_donation_40_id";
    private const string windows_phone_8_staff_donation_60_id = "windows_phone_8_staff_donation_60_id";

    /// <summary>
    /// Single instance set in Awake, through which other code reaches the store.
    /// </summary>
    public static IAPStore instance;

    /// <summary>
    /// Cleared when a purchase completes or fails.
    /// </summary>
    private bool isPurchaseInProgress;

    /// <summary>
    /// Null until OnInitialized runs; isStoreAvaible needs it to be set.
    /// </summary>
    private IStoreController controller;
    /// <summary>
    /// Also required by isStoreAvaible, so the store is not ready until the extension is obtained.
    /// </summary>
    private IAppleExtensions appleExtensions;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {

        // Skips setup when a controller has already been handed to this component.
        if (controller == null)
        {
            InitializeShop();

        }
    }

    /// <summary>
    /// Builds the product catalog and starts asynchronous initialization. The result arrives later
    /// in OnInitialized or OnInitializeFailed, so nothing can be bought in between. It returns
    /// early when the store is already ready, so the catalog is not registered twice.
    /// </summary>
    private void InitializeShop()
    {
        if (isStoreAvaible())
        {
            Debug.Log("isStoreAvaible");
            return;
        }

        // The builder collects the store configuration and the product list that are handed to
        // UnityPurchasing.Initialize at the end.
        StandardPurchasingModule module = StandardPurchasingModule.Instance();

        module.useMockBillingSystem = true;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        // public key need to build in
        // http://docs.unity3d.com/Documentation/Manual/UnityIAPProductPipeline.html

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        // Each product is consumable, so it can be bought repeatedly. The IDs table maps the
        // store-neutral DONATION_1_ID to the name used on Google Play, the Apple and Mac stores
        // and WinRT. The same pattern repeats for every tier below.
        builder.AddProduct(DONATION_1_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_1_id, GooglePlay.Name },
                { apple_app_store_staff_donation_1_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_1_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_1_id, WinRT.Name }
            });

        // public key need to build in
        // http://docs.unity3d.com/Documentation/Manual/UnityIAPProductPipeline.html

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_2_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_2_id, GooglePlay.Name },
                { apple_app_store_staff_donation_2_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_2_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_2_id, WinRT.Name }
            });

        // public key need to build in
        // http://docs.unity3d.com/Documentation/Manual/UnityIAPProductPipeline.html

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_3_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_3_id, GooglePlay.Name },
                { apple_app_store_staff_donation_3_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_3_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_3_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_5_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_5_id, GooglePlay.Name },
                { apple_app_store_staff_donation_5_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_5_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_5_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_10_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_10_id, GooglePlay.Name },
                { apple_app_store_staff_donation_10_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_10_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_10_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_15_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_15_id, GooglePlay.Name },
                { apple_app_store_staff_donation_15_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_15_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_15_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_20_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_20_id, GooglePlay.Name },
                { apple_app_store_staff_donation_20_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_20_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_20_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_30_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_30_id, GooglePlay.Name },
                { apple_app_store_staff_donation_30_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_30_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_30_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_40_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_40_id, GooglePlay.Name },
                { apple_app_store_staff_donation_40_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_40_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_40_id, WinRT.Name }
            });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

        builder.AddProduct(DONATION_60_ID, ProductType.Consumable,
            new IDs(){
                { google_play_staff_donation_60_id, GooglePlay.Name },
                { apple_app_store_staff_donation_60_id, AppleAppStore.Name },
                { mac_app_store_staff_donation_60_id, MacAppStore.Name },
                { windows_phone_8_staff_donation_60_id, WinRT.Name }
            });

        // Passing this registers the component as the IStoreListener that receives every callback
        // below.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Writes one line with the localized title, description, currency code, numeric price and
    /// formatted price, joined by " - ". For example: "Title - Text - USD - 0.99 - $0.99".
    /// </summary>
    private void DebugItem(Product item)
    {
        Debug.Log(
            string.Join(" - ",
                new[]
                {
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode,
                    item.metadata.localizedPrice.ToString(),
                    item.metadata.localizedPriceString
                }));
    }

    /// <summary>
    /// Called by Unity IAP after a successful setup. Storing both values makes isStoreAvaible true,
    /// and the loop logs each product the store currently offers.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        appleExtensions = extensions.GetExtension<IAppleExtensions>();
       
        foreach (Product item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                DebugItem(item);
            }
        }
    }

    /// <summary>
    /// Both the controller and the Apple extensions must be set; the check is the same on every
    /// platform.
    /// </summary>
    public bool isStoreAvaible()
    {
        return (controller != null && appleExtensions != null);
    }

    /// <summary>
    /// Takes a cross-store ID such as DONATION_5_ID. When the store is ready and the product is
    /// available, the purchase starts and its result arrives later in ProcessPurchase or
    /// OnPurchaseFailed. Otherwise the player sees a message through Donations.
    /// </summary>
    public void BuyItem(string itemID)
    {
        if (isStoreAvaible())
        {
            // WithID looks the product up by the store-neutral ID registered in InitializeShop,
            // not by a per-store ID.
            Product product = controller.products.WithID(itemID);
            if(product.availableToPurchase)
                controller.InitiatePurchase(product);
            else
            {
                Debug.Log("Product all ready perchesed: ");
                Donations.instance.ShowMessage("Product all ready perchesed");
            }
        }
        else
        {          
            Debug.Log("Store is not available");
            Donations.instance.ShowMessage("Store is not available. Try to restart game and check internet");
        }
    }

    /// <summary>
    /// Returns one slot per product in catalog order. A slot holds the localized title only when
    /// that product is not available to purchase, and stays null otherwise. With ten products of
    /// which two are unavailable, the result has ten entries: two titles and eight nulls. It
    /// returns null while the store is not ready, so callers must handle both a null array and null
    /// entries.
    /// </summary>
    public string[] GetPurchasedItemsTitle()
    {
        if (isStoreAvaible())
        {
            string[] retval = new string[controller.products.all.Length];
            for (int i = 0; i < controller.products.all.Length; i++)
            {
                if (!controller.products.all[i].availableToPurchase)
                {
                    Product p = controller.products.all[i];
                    retval[i] = p.metadata.localizedTitle;
                }
            }
            return retval;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the app has finished with this purchase, so the store
    /// does not hand it over again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        isPurchaseInProgress = false;

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The reason is logged as its enum value; no message reaches the player.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        isPurchaseInProgress = false;
    }

    /// <summary>
    /// Only PurchasingUnavailable shows the player a message, and the other listed reasons are only
    /// logged. The controller stays null, so later BuyItem calls report the store as unavailable.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");     
                break;
            case InitializationFailureReason.PurchasingUnavailable:              
                Debug.Log("Billing disabled!");
                Donations.instance.ShowMessage("Billing disabled");
                break;
            case InitializationFailureReason.NoProductsAvailable:                
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    /// <summary>
    /// Logs the same text whether success is true or false.
    /// </summary>
    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    /// <summary>
    /// Only logs the store-neutral product ID; no state changes.
    /// </summary>
    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
}
