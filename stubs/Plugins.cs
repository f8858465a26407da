// Stand-ins for the Android plugins: in-app billing (a store with no account: nothing is paid unless a test
// sets Paying), AdMob (no ad network: no interstitial loads unless a test sets HasFill), the share sheet,
// the native dialog and SA's singleton. What a player would see is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : MonoBehaviour
    {
        public static T Instance { get { return Engine.Find<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>(); } }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU = string.Empty;
}

public class BillingResult
{
    public bool isSuccess;
    public GooglePurchaseTemplate purchase;

    public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase)
    {
        this.isSuccess = isSuccess;
        this.purchase = purchase;
    }
}

public class AndroidNativeSettings
{
    static AndroidNativeSettings instance;
    public static AndroidNativeSettings Instance { get { return instance ??= new AndroidNativeSettings(); } }
    public string base64EncodedPublicKey;
}

public class AndroidInAppPurchaseManager
{
    static AndroidInAppPurchaseManager client;
    public static AndroidInAppPurchaseManager Client { get { return client ??= new AndroidInAppPurchaseManager(); } }
    public static AndroidInAppPurchaseManager Instance { get { return Client; } }

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    // Only a test sets this: the store then takes the payment.
    public bool Paying;
    readonly List<string> products = new List<string>();
    readonly List<string> owned = new List<string>();

    public void AddProduct(string SKU) { products.Add(SKU); }

    public void Connect() { ActionBillingSetupFinished?.Invoke(new BillingResult(true, new GooglePurchaseTemplate())); }

    public void RetrieveProducDetails() { ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, new GooglePurchaseTemplate())); }

    public void Purchase(string SKU)
    {
        bool paid = Paying && products.Contains(SKU);
        Console.WriteLine("store: " + SKU + (paid ? " paid" : " not paid"));
        if (paid) owned.Add(SKU);
        ActionProductPurchased?.Invoke(new BillingResult(paid, new GooglePurchaseTemplate { SKU = SKU }));
    }

    public void Consume(string SKU)
    {
        ActionProductConsumed?.Invoke(new BillingResult(owned.Remove(SKU), new GooglePurchaseTemplate { SKU = SKU }));
    }
}

public static class AndroidMessage
{
    /// <summary>
    /// Only prints; no native dialog appears.
    /// </summary>
    public static void Create(string title, string message) { Console.WriteLine("dialog: " + title + message); }
}

public static class AndroidSocialGate
{
    /// <summary>
    /// Only prints; the Android plugin opens the system share sheet.
    /// </summary>
    public static void StartShareIntent(string caption, string message, string subject) { Console.WriteLine("share: " + caption + " " + message); }
}

public enum GADBannerSize { BANNER, PORTRAIT_BANNER }

public class GoogleMobileAdBanner
{
    public int id;
    public void Show() { Console.WriteLine("admob banner " + id + " shown"); }
    public void Hide() { Console.WriteLine("admob banner " + id + " hidden"); }
    public void Refresh() { Console.WriteLine("admob banner " + id + " refreshed"); }
    public void SetBannerPosition(int x, int y) { Console.WriteLine("admob banner " + id + " at " + x + "," + y); }
}

public class AndroidAdMobController : MonoBehaviour
{
    public event Action OnInterstitialLoaded = delegate { };
    public event Action OnInterstitialOpened = delegate { };
    public event Action OnInterstitialClosed = delegate { };

    // Only a test sets this: the next interstitial requested loads.
    public bool HasFill;
    bool loaded;
    int banners;

    public void Init(string bannersUnitId) { }
    public void SetInterstisialsUnitID(string unitId) { }

    public void LoadInterstitialAd()
    {
        if (!HasFill) return;
        loaded = true;
        OnInterstitialLoaded();
    }

    public void ShowInterstitialAd()
    {
        if (!loaded) return;
        loaded = false;
        Console.WriteLine("admob interstitial shown");
        OnInterstitialOpened();
        OnInterstitialClosed();
    }

    public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
    {
        GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = ++banners };
        Console.WriteLine("admob banner " + banner.id + " created at " + x + "," + y);
        return banner;
    }

    public void DestroyBanner(int id) { Console.WriteLine("admob banner " + id + " destroyed"); }
}
