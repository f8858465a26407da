#if !USE_IN_APP_PURCHASE_MANAGER

using UnityEngine;

public class GoogleBillingManager : MonoBehaviour
{
    public const string PURCHAS_REMOVE_ADS = "remove_ad";
    public const string PURCHAS_BUY_ALL = "buy_all";
    public const string PURCHAS_800 = "purchase_800";
    public const string PURCHAS_2000 = "purchase_2000";
    public const string PURCHAS_6000 = "purchase_6000";
    public const string PURCHAS_8000 = "purchase_8000";
    public const string PURCHAS_10000 = "purchase_10000";
    public const string PURCHAS_TEST = "android.test.purchased";

    private static bool ListnersAdded = false;

#if UNITY_ANDROID
    void Start()
    {
        init();
    }

    static bool _isInited = false;

    public static void init()
    {

        if (ListnersAdded) {
            return;
        }

        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_REMOVE_ADS);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_800);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_2000);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_6000);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_8000);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_10000);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_BUY_ALL);
        AndroidInAppPurchaseManager.Client.AddProduct(GoogleBillingManager.PURCHAS_TEST);

        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

        //Open Billing And Build Connection
        AndroidInAppPurchaseManager.Client.Connect();

        ListnersAdded = true;
    }

    public static void purchase(string SKU)
    {
        AndroidInAppPurchaseManager.Client.Purchase(SKU);
    }

    public static void consume(string SKU)
    {
        AndroidInAppPurchaseManager.Client.Consume(SKU);
    }

    public static bool isInited
    {
        get
        {
            return _isInited;
        }
    }

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        if (purchase.SKU == PURCHAS_REMOVE_ADS)
        {
            PlayerPrefs.SetInt("Ads", 1);
        }
        else
        if (purchase.SKU == PURCHAS_BUY_ALL)
        {
            ShopCore.myAddress.BuyAll();
        }
        else
        if (purchase.SKU == PURCHAS_800)
        {
            consume(purchase.SKU);
        }
        else
        if (purchase.SKU == PURCHAS_2000)
        {
            consume(purchase.SKU);
        }
        else
        if (purchase.SKU == PURCHAS_6000)
        {
            consume(purchase.SKU);
        }  
        else
        if (purchase.SKU == PURCHAS_8000)
        {
            consume(purchase.SKU);
        }
        else
        if (purchase.SKU == PURCHAS_10000)
        {
            consume(purchase.SKU);
        }
        else
        if (purchase.SKU == PURCHAS_TEST)
        {
            CoreGame.Money += 800;
            consume(purchase.SKU);
        }
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        if (purchase.SKU == PURCHAS_800)
        {
            CoreGame.Money += 800;
        }
        else
        if (purchase.SKU == PURCHAS_2000)
        {
            CoreGame.Money += 2000;
        }
        else
        if (purchase.SKU == PURCHAS_6000)
        {
            CoreGame.Money += 6000;
        }
        else
        if (purchase.SKU == PURCHAS_8000)
        {
            CoreGame.Money += 8000;
        }
        else
        if (purchase.SKU == PURCHAS_10000)
        {
            CoreGame.Money += 10000;
        }
    }


    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            // Unavailable
        }
    }

    private static void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }
        else
        {
            // Failed
        }
    }


    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
        }
    }

    private static void OnRetrieveProductsFinised(BillingResult result)
    {
        // this will be the last event 
        // called after OnBillingConnected
        AndroidMessage.Create("RetriveProducts: ", "" + result.purchase.SKU);
    }
  
#endif
}
#endif
