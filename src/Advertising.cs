/*
 * Wraps two ad sources for the game: banners and interstitials loaded through Google Mobile Ads,
 * and rewarded videos played through Vungle. Other code reaches the single scene instance through
 * Instance. It must call RequestBanner or RequestInterstitial before the matching show, hide or
 * destroy calls, and it starts a video with playVideo. Vungle is initialised in Start, and its
 * events are subscribed only while the component is enabled. A viewed video adds 200 to the
 * player's balance and saves it to the cloud; every other ad event is only logged.
 */
using UnityEngine;

public class Advertising : MonoBehaviour
{
    /// <summary>
    /// Filled by Instance on first access; stays null until then.
    /// </summary>
    static private Advertising instance = null;

    /// <summary>
    /// Both ad fields stay null until RequestInterstitial or RequestBanner runs, so calling a show,
    /// hide or destroy method first throws a NullReferenceException.
    /// </summary>
    GoogleMobileAds.Api.InterstitialAd interstitial;
    GoogleMobileAds.Api.BannerView bannerView;


    /// <summary>
    /// Looks up the scene object named "Advertising" on first use and caches its component; if no
    /// such object exists, Find returns null and the GetComponent call throws.
    /// </summary>
    static public Advertising Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("Advertising").GetComponent<Advertising>();
            }

            return instance;
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
        // Start runs once, when the component first becomes active, so Vungle is ready before any
        // later playVideo call.
        Vungle.init("VUNGLE_APP_ID", "ios");
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void DestroyBanner()
    {
        bannerView.Destroy();
    }

    /// <summary>
    /// Each call creates a fresh bottom smart banner in bannerView, wires its events to the logging
    /// handlers, and starts loading it with the targeted request from createAdRequest.
    /// </summary>
    public void RequestBanner()
    {
        string adUnitId = "ADMOB_BANNER_AD_UNIT_ID";
        // Create a smart banner at the bottom of the screen.
        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        // Register for ad events.
        bannerView.AdLoaded += HandleAdLoaded;
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;
        // Load a banner ad.
        bannerView.LoadAd(createAdRequest());
    }

    // Returns an ad request with custom ad targeting.
    private GoogleMobileAds.Api.AdRequest createAdRequest()
    {
        // The request marks the simulator and one device id as test devices, adds targeting
        // keywords, leaves gender unknown, declares the app not child-directed and passes a
        // background colour extra.
        return new GoogleMobileAds.Api.AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                .AddKeyword("game,marijuana,weed,ganja,medicine,medical,joint")
                .SetGender(GoogleMobileAds.Api.Gender.Unknown)
                .TagForChildDirectedTreatment(false)
                .AddExtra("color_bg", "9B30FF")
                .Build();
    }

    // Show the interstitial ad.
    public void showInterstitial()
    {
        // Does not check that the load has finished; HandleInterstitialLoaded is the only signal
        // of that, and it only logs.
        interstitial.Show();
    }

    /// <summary>
    /// Unlike the banner, the interstitial is loaded with a bare request that has no test devices,
    /// keywords or extras.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";
        // Initialize an InterstitialAd.
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        // Register for ad events.
        interstitial.AdLoaded += HandleInterstitialLoaded;
        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.AdOpened += HandleInterstitialOpened;
        interstitial.AdClosing += HandleInterstitialClosing;
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

        //request the ad
        interstitial.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());
    }

    // Handle the ad loaded event.
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        // The banner and interstitial handlers below only write to the log; none of them changes
        // state or retries a failed load.
        print("HandleAdLoaded event received.");
    }

    // Handle the ad failed to load event.
    public void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    // Handle the ad opened event.
    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }
    void HandleAdClosing(object sender, System.EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    // Handle the ad closed event.
    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    // Handle the ad left application event.
    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    // Handle the ad loaded event.
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    // Handle the ad failed to load event.
    public void HandleInterstitialFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    // Handle the ad opened event.
    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }
    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    // Handle the ad closed event.
    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    // Handle the ad left application event.
    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static Vungle events from calling
    /// a disabled or destroyed component.
    /// </summary>
    private void OnEnable()
    {
        // Listen for events from Vungle
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
    }

    private void OnDisable()
    {
        // Remove all event handlers
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }

    private void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent");
    }
    private void onAdEndedEvent()
    {
        Debug.Log("onAdEndedEvent");
    }

    /// <summary>
    /// Grants the reward on every viewed event, whatever watched and length are: a balance of 800
    /// becomes 1000, and CommitToCloud then pushes it to the server.
    /// </summary>
    private void onAdViewedEvent(double watched, double length)
    {
        Debug.Log("onAdViewedEvent. watched: " + watched + ", length: " + length);
        Player.Instance.Balance = Player.Instance.Balance + 200.0f;
        Player.Instance.CommitToCloud();
    }

    private void onCachedAdAvailableEvent()
    {
        Debug.Log("onCachedAdAvailableEvent");
    }

    /// <summary>
    /// Clears Vungle's cached ads and then requests playback; the reward arrives later through
    /// onAdViewedEvent.
    /// </summary>
    public void playVideo()
    {
        Vungle.clearCache();
        Vungle.playAd(false, "", 6);
    }


}
