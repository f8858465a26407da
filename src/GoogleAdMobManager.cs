/*
 * Wraps an Android AdMob controller: unless the saved Ads flag is 1, Start registers the unit ids
 * and interstitial events and loads the first interstitial. The loaded, opened and closed events
 * toggle a ready flag, so ShowInterstitialAd shows an interstitial only once one has loaded and
 * otherwise calls PixieAdBanner.ShowAd. Closing requests the next one while ads stay enabled. One
 * banner is created on the first request and afterwards only moved and shown.
 */
using UnityEngine;
using SA.Common.Pattern;

public class GoogleAdMobManager : MonoBehaviour
{

    private const string MY_BANNERS_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";  // Reklama id
    private const string MY_INTERSTISIALS_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000"; // Reklama id

    public GoogleMobileAdBanner banner1;

    private bool IsInterstisialsAdReady = false;
    private bool IsInterstisialsAdOpen = false;

    private static GoogleAdMobManager instance;

    /// <summary>
    /// Returns the instance set in Awake, which is null before any GoogleAdMobManager has awoken.
    /// </summary>
    public static GoogleAdMobManager GetInstance()
    {
        return instance;
    }

    int counter_to_show = 3;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // When Ads is 1, no events are subscribed, so IsAdsReady stays false.
        if (PlayerPrefs.GetInt("Ads", 0) == 1) { return; }

        Singleton<AndroidAdMobController>.Instance.Init(MY_BANNERS_AD_UNIT_ID);
        Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
        Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
        Singleton<AndroidAdMobController>.Instance.OnInterstitialOpened += OnInterstisialsOpen;
        Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstisialsClosed;

        LoadInterstitialAd();
    }




    public bool IsAdsOpened()
    {
        return false;
    }

    public bool IsAdsReady()
    {
        if (IsInterstisialsAdReady)
        {
            return true;
        }

        return false;
    }

    public void LoadInterstitialAd()
    {
        Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
    }

    public void CounterReset() { counter_to_show = 3; }

    public void ShowInterstitialAd()
    {
        if (IsAdsReady())
            Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();
        else
            PixieAdBanner.ShowAd();
    }
    /// <summary>
    /// The first call creates the banner at the given position; later calls move and show the
    /// existing one.
    /// </summary>
    public void CreateBannerCustomPos(int _x, int _y)
    {
        if (banner1 != null)
        {
            BannerShow(_x, _y);
        }
        else
        {
            banner1 = Singleton<AndroidAdMobController>.Instance.CreateAdBanner(_x,_y,GADBannerSize.PORTRAIT_BANNER);
        }

    }

    /// <summary>
    /// Hides and then refreshes the banner, and does nothing if none was created.
    /// </summary>
    public void BannerHide()
    {
        if (banner1 == null)
        {
            return;
        }

        banner1.Hide();
        BannerRefresh();
    }

    public void BannerShow()
    {
    }

    void BannerShow(int _x, int _y)
    {
        if (banner1 == null)
        {
            return;
        }
        banner1.SetBannerPosition(_x, _y);
        banner1.Show();
    }

    void BannerRefresh()
    {
        banner1.Refresh();
    }

    public void BannerDestroy()
    {
        Singleton<AndroidAdMobController>.Instance.DestroyBanner(banner1.id);
        banner1 = null;
    }

    private void OnBannerLoaded(GoogleMobileAdBanner eventBanner)
    {
    }

    private void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }

    /// <summary>
    /// Ready is cleared on open so the same interstitial isn't shown twice; a new one is requested
    /// on close.
    /// </summary>
    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdOpen = true;
        IsInterstisialsAdReady = false;
    }

    private void OnInterstisialsClosed()
    {
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            IsInterstisialsAdOpen = false;
            Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
        }
    }
}
