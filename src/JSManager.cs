/*
 * Runs the game's account services from one long-lived singleton: ads, the coin, crystal and item
 * balances, the store, leaderboards, achievements, language setup and local notifications. init
 * must run once before anything else, because it loads the saved balances, hooks the crystal
 * purchase callback, starts the ad SDK and signs the user in. Every change to a balance goes
 * through saveData, which writes all seven counters to SecurePlayerPrefs together, and is
 * announced through the public Action fields so the UI can redraw. Achievement and score calls do
 * nothing until the sign-in callback sets userAuthenticated. Pausing the app schedules local
 * reminders, and resuming cancels them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;


/// <summary>
/// Reached through Singleton&lt;JSManager&gt;.Instance, including from the static ad listeners, so
/// all state lives on that one instance.
/// </summary>
public class JSManager : Singleton<JSManager>
{
    /// <summary>
    /// Makes init run once; later calls find it true and skip the whole setup.
    /// </summary>
    bool initialized = false;
    /// <summary>
    /// Set by saveDataAsync while it writes, and checked by any save that starts meanwhile, which
    /// waits a frame at a time until it clears.
    /// </summary>
    bool savingData = false;

    public enum gc_version
    {
        IOS,
        GPLAY,
        AMAZON
    }


    /// <summary>
    /// The balances live only in memory until saveData writes them under the matching "current_..."
    /// keys; initStore reads them back at startup.
    /// </summary>
    [Header("Data")]
    int currentCoins = 0;
    int currentCrystals = 0;
    int currentBalls = 0;
    int currentMouse = 0;
    int currentFeeder = 0;
    int currentMedal = 0;
    /// <summary>
    /// Counts completed crystal purchases (see addedCrystals). Any value other than 0 turns off
    /// interstitials in showAd and makes canShowAds return false.
    /// </summary>
    int currentAds = 0;

    /// <summary>
    /// Read by BannerAdDisplayListener: a banner that reports "show" while this is false is hidden
    /// again at once.
    /// </summary>
    [Header("Ads")]
    public bool canShowBanner = false;

    [Header("Login")]
    private gc_version GameCenterVersion;
    /// <summary>
    /// Only ProcessAuthentication sets this, and only on success; it gates achievements, score
    /// reports and the leaderboard and achievement screens.
    /// </summary>
    private bool userAuthenticated = false;

    /// <summary>
    /// Each action starts with an empty delegate, so it can be invoked with no subscriber; the null
    /// checks at the call sites only matter if someone assigns null. The int passed is the new
    /// total, except coinsVideoUpdate, which gets the amount the video earned.
    /// </summary>
    public System.Action<int> coinsUpdate = delegate {};
    public System.Action<int> coinsVideoUpdate = delegate {};
    public System.Action<int> crystalsUpdate = delegate {};
    public System.Action<int> ballUpdate = delegate {};
    public System.Action<int> mouseUpdate = delegate {};
    public System.Action<int> feederUpdate = delegate {};
    public System.Action<int> medalUpdate = delegate {};

    string userNick = "Anonymous";
    /// <summary>
    /// Set in gameCenterInit and used by updateScore, which cannot run its report before
    /// authentication, so it never sends this empty default.
    /// </summary>
    string idScore = string.Empty;

    public enum ItemToUse
    {
        BALL,
        MOUSE,
        FEEDER,
        MEDAL
    }
    //tienda
    public enum PackToBuy
    {
        COINS_PACK0,
        COINS_PACK1,
        COINS_PACK2,
        COINS_PACK3,
        CRYSTAL_PACK1,
        CRYSTAL_PACK2,
        CRYSTAL_PACK3,
        CRYSTAL_PACK4,
        BALL,
        MOUSE,
        FEEDER,
        MEDAL
    }
    protected JSManager() { }

    public void falseInit()
    {
        Debug.Log("JSManager falseInit");
    }
    /// <summary>
    /// The order matters for two steps: the purchase callback is subscribed before initStore loads
    /// balances, and the language is set before any UI text is fetched from SmartLocalization.
    /// </summary>
    public void init()
    {
        if (!initialized)
        {
            initialized = true;

            Debug.Log("JSManager Init");
            apsFlyerInit();
            Singleton<RuleManager>.Instance.Initialize();
            initLanguage();
            Singleton<JSPurchaser>.Instance.falseInit();
            // Completed crystal purchases from JSPurchaser arrive in addedCrystals, which adds the
            // crystals and marks the user as a buyer.
            Singleton<JSPurchaser>.Instance.purchasedDelegated += addedCrystals;
            initStore();
            //notificaciones
            OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);

            //ads 
            adsInit();
            gameCenterInit();
        }
    }

    /// <summary>
    /// Starts purchase tracking and registers, by name, the callback object and its methods for
    /// in-app billing validation results.
    /// </summary>
    void apsFlyerInit()
    {
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
    }

    void adsInit()
    {
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

        Heyzap.HZIncentivizedAd.SetDisplayListener(VideoAdDisplayListener);
        Heyzap.HZInterstitialAd.SetDisplayListener(InterstitialAdDisplayListener);
        Heyzap.HZBannerAd.SetDisplayListener(BannerAdDisplayListener);
        // Called for every ad network: game audio is paused when any ad shows and resumed when it
        // hides, whatever kind of ad it was.
        Heyzap.HeyzapAds.NetworkCallbackListener networkListener = (network, callback) => {
            if (callback.Equals("show"))
            {
                Debug.Log("The network: " + network + " showed an ad");
                SoundManager.AdPlay();
            }
            else if (callback.Equals("hide"))
            {
                Debug.Log("The network: " + network + " hide an ad");
                SoundManager.AdStop();
            }
        };

        Heyzap.HeyzapAds.SetNetworkCallbackListener (networkListener);

        // The first video and interstitial are loaded up front; later loads come from the
        // listeners after each "hide" or "fetch_failed".
        Heyzap.HZIncentivizedAd.fetch();
        Heyzap.HZInterstitialAd.fetch();
        
    }

    /// <summary>
    /// Static because the ad SDK calls it directly, so it reaches instance state through the
    /// singleton.
    /// </summary>
    public static void VideoAdDisplayListener(string adState, string adTag)
    {
        Debug.Log("VideoAdDisplayListener: " + adState);
        if (adState.Equals("show"))
        {
        }
        else if (adState.Equals("hide"))
        {
            // Loads the next video as soon as the current one closes, so one is ready for the next
            // request; audio resumes here as well.
            Heyzap.HZIncentivizedAd.Fetch();
            SoundManager.AdStop();
        }
        else if (adState.Equals("click"))
        {

        }
        else if (adState.Equals("failed"))
        {

        }
        else if (adState.Equals("available"))
        {

        }
        else if (adState.Equals("fetch_failed"))
        {
            Heyzap.HZIncentivizedAd.Fetch();
        }
        else if (adState.Equals("incentivized_result_complete"))
        {
            // A finished video earns the PACK_COINS_0 amount. The resource event is logged here
            // with the "video_reward" source, and the addCoins call below passes false so the same
            // coins are not logged a second time as shop coins.
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "coins", JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_0), "video_reward", "video_coins");
            // Fires with the reward amount, while addCoins then fires coinsUpdate with the new
            // total.
            if (Singleton<JSManager>.Instance.coinsVideoUpdate != null) Singleton<JSManager>.Instance.coinsVideoUpdate(JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_0));
            Singleton<JSManager>.Instance.addCoins(JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_0), false);
        }
        else if (adState.Equals("incentivized_result_incomplete"))
        {
        }
    }

    /// <summary>
    /// Only "hide" and "fetch_failed" do anything: both load the next interstitial, and "hide" also
    /// resumes game audio.
    /// </summary>
    public static void InterstitialAdDisplayListener(string adState, string adTag)
    {
        Debug.Log("InterstitialAdDisplayListener: " + adState);
        if (adState.Equals("show"))
        {
        }
        else if (adState.Equals("hide"))
        {
            Heyzap.HZInterstitialAd.Fetch();
            SoundManager.AdStop();
        }
        else if (adState.Equals("click"))
        {
        }
        else if (adState.Equals("failed"))
        {
        }
        else if (adState.Equals("available"))
        {
        }
        else if (adState.Equals("fetch_failed"))
        {
            Heyzap.HZInterstitialAd.Fetch();
        }
        else if (adState.Equals("audio_starting"))
        {
        }
        else if (adState.Equals("audio_finished"))
        {
        }
    }

    public static void BannerAdDisplayListener(string adState, string adTag)
    {
        Debug.Log("BannerAdDisplayListener: " + adState);
        if (adState.Equals("show"))
        {
            // A banner can finish loading after hideBannerAd was called; this hides it again if
            // the game no longer wants one.
            if (!Singleton<JSManager>.Instance.canShowBanner)
            {
                Singleton<JSManager>.Instance.hideBannerAd();
            }
        }
        else if (adState.Equals("hide"))
        {

        }
        else if (adState.Equals("click"))
        {

        }
        else if (adState.Equals("failed"))
        {

        }
        else if (adState.Equals("available"))
        {
        }
        else if (adState.Equals("fetch_failed"))
        {

        }
        else if (adState.Equals("audio_starting"))
        {
        }
        else if (adState.Equals("audio_finished"))
        {
        }
    }
    //ADS
    public void showAd()
    {
        Debug.Log("Show Ad");
        // Only users with no crystal purchases (currentAds == 0) get interstitials.
        if (currentAds == 0)
        {
            int playAdsLocal = SecPlayerPrefs.SecurePlayerPrefs.GetInt("adplays");
            Debug.Log("adplays :" + playAdsLocal);
            // The "adplays" counter spaces interstitials out. Starting from 0, the first five
            // calls raise it to 5 and the sixth shows an ad and resets it to 0. If no interstitial
            // is loaded, the counter stays at 5 and the next call tries again.
            if (playAdsLocal == 5)
            {
                if (Heyzap.HZInterstitialAd.IsAvailable())
                {
                    SoundManager.AdPlay();
                    playAdsLocal = 0;
                    SecPlayerPrefs.SecurePlayerPrefs.SetInt("adplays", playAdsLocal);
                    Heyzap.HZInterstitialAd.Show();
                }
            }
            else
            {
                playAdsLocal++;
                // The counter cannot rise past 5 on its own, since 5 takes the branch above. This
                // only resets a stored value that was already 6 or more.
                if (playAdsLocal > 6)
                {
                    playAdsLocal = 0;
                }
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("adplays", playAdsLocal);
            }
        }
        else
        {
            Debug.Log("Premium user");
        }
    }

    static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
    }

    /// <summary>
    /// BuyItem calls this for COINS_PACK0; the coins come later, through VideoAdDisplayListener,
    /// when the video completes.
    /// </summary>
    public void showIncentivedVideoAd()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Heyzap.HZIncentivizedAd.Show();
        }
        else
        {
            // With no video loaded, a native dialog shows localized error texts instead; its close
            // handler does nothing.
            MobileNativeMessage msg = new MobileNativeMessage(SmartLocalization.LanguageManager.Instance.GetTextValue("lblVideoError"), SmartLocalization.LanguageManager.Instance.GetTextValue("lblNoMoreVideos"));
            msg.OnComplete += OnMessageClose;
        }
    }

    void OnMessageClose()
    {
    }


    /// <summary>
    /// Sets canShowBanner first, so the "show" event that follows does not hide the banner again.
    /// </summary>
    public void showBannerAd()
    {
        canShowBanner = true;
        Heyzap.HZBannerAd.Show();
    }

    public void hideBannerAd()
    {
        canShowBanner = false;
        Heyzap.HZBannerAd.Hide();
    }

    //datos

    public int getCoins()
    {
        return currentCoins;
    }
    /// <summary>
    /// The short overloads log analytics and save by default; addCoins(n) is the same as
    /// addCoins(n, true, true).
    /// </summary>
    public void addCoins(int number)
    {
        addCoins(number, true);
    }
    public void addCoins(int number, bool withAnalyics)
    {
        addCoins(number, withAnalyics, true);
    }
    /// <summary>
    /// A positive number is logged as a Source and a negative one as a Sink of its absolute value.
    /// For example, -30 logs a Sink of 30 and lowers the balance by 30.
    /// </summary>
    public void addCoins(int number, bool withAnalyics, bool toSaveData)
    {
        // Zero returns at once, with no analytics event, no save and no coinsUpdate.
        if (number == 0) return;
        if (withAnalyics)
        {
            if (number > 0)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "coins", number, "shop_coins", "add_coins");
            }
            else if (number < 0)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "coins", -number, "shop_coins", "use_coins");
            }
        }
        currentCoins += number;

        // Saving before invoking coinsUpdate means listeners run after the new total has been
        // written.
        if (toSaveData) saveData();

        if(coinsUpdate!= null)coinsUpdate(currentCoins);
    }

    public int getCrystals()
    {
        return currentCrystals;
    }
    public void addCrystals(int number)
    {
        addCrystals(number, true);
    }
    /// <summary>
    /// Unlike addCoins, this always logs analytics and does not invoke crystalsUpdate; BuyItem and
    /// addedCrystals raise that action themselves.
    /// </summary>
    public void addCrystals(int number, bool toSaveData)
    {
        if (number == 0) return;
        if (number > 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "crystals", number, "shop_crystals", "add_crystals");
        }
        else if (number < 0)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "crystals", -number, "shop_crystals", "use_crystals");
        }
        currentCrystals += number;

        if (toSaveData) saveData();
    }



    /// <summary>
    /// Returns true when the purchase happened here or, for crystal packs, was handed to the store.
    /// Soft purchases change the fields directly rather than through addCoins or addCrystals, so
    /// they log no analytics.
    /// </summary>
    public bool BuyItem(PackToBuy ptb)
    {
        switch (ptb)
        {
            case PackToBuy.COINS_PACK0:
                // Returns false because the video reward arrives later through the ad listener,
                // not during this call.
                Singleton<JSManager>.Instance.showIncentivedVideoAd();
                return false;
            case PackToBuy.COINS_PACK1:
                // Coin packs are paid in crystals, and the cost must be at most the balance. For
                // example, a cost of 20 with exactly 20 crystals passes and leaves 0.
                if (JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_1) <= currentCrystals)
                {
                    currentCrystals -= JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_1);
                    currentCoins += JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_1);

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(crystalsUpdate!= null)crystalsUpdate(currentCrystals);
                    return true;
                }
                return false;
            case PackToBuy.COINS_PACK2:
                if (JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_2) <= currentCrystals)
                {
                    currentCrystals -= JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_2);
                    currentCoins += JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_2);

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(crystalsUpdate!= null)crystalsUpdate(currentCrystals);
                    return true;
                }
                return false;
            case PackToBuy.COINS_PACK3:
                if (JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_3) <= currentCrystals)
                {
                    currentCrystals -= JSStoreConstants.softPackCost(JSStoreConstants.softPacks.PACK_COINS_3);
                    currentCoins += JSStoreConstants.softPackCoins(JSStoreConstants.softPacks.PACK_COINS_3);

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(crystalsUpdate!= null)crystalsUpdate(currentCrystals);
                    return true;
                }
                return false;
            // Items are paid in coins, and each buy adds exactly one item. Both the coin total and
            // the item count are then announced.
            case PackToBuy.BALL:
                if (JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.BALL) <= currentCoins)
                {
                    currentCoins -= JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.BALL);
                    currentBalls += 1;

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(ballUpdate!= null)ballUpdate(currentBalls);
                    return true;
                }
                return false;
            case PackToBuy.MOUSE:
                if (JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MOUSE) <= currentCoins)
                {
                    currentCoins -= JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MOUSE);
                    currentMouse += 1;

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(mouseUpdate!=null)mouseUpdate(currentMouse);
                    return true;
                }
                return false;
            case PackToBuy.FEEDER:
                if (JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.FEEDER) <= currentCoins)
                {
                    currentCoins -= JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.FEEDER);
                    currentFeeder += 1;

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(feederUpdate!=null)feederUpdate(currentFeeder);
                    return true;
                }
                return false;
            case PackToBuy.MEDAL:
                if (JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MEDAL) <= currentCoins)
                {
                    currentCoins -= JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MEDAL);
                    currentMedal += 1;

                    saveData();

                    if(coinsUpdate!= null)coinsUpdate(currentCoins);
                    if(medalUpdate!= null)medalUpdate(currentMedal);
                    return true;
                }
                return false;
            // True here only means the store purchase was started. Crystals arrive later, if at
            // all, through purchasedDelegated and addedCrystals.
            case PackToBuy.CRYSTAL_PACK1:
                Singleton<JSPurchaser>.Instance.BuyProduct(JSStoreConstants.storeProductToBuy.kCrystals1);
                return true;
            case PackToBuy.CRYSTAL_PACK2:
                Singleton<JSPurchaser>.Instance.BuyProduct(JSStoreConstants.storeProductToBuy.kCrystals2);
                return true;
            case PackToBuy.CRYSTAL_PACK3:
                Singleton<JSPurchaser>.Instance.BuyProduct(JSStoreConstants.storeProductToBuy.kCrystals3);
                return true;
            case PackToBuy.CRYSTAL_PACK4:
                Singleton<JSPurchaser>.Instance.BuyProduct(JSStoreConstants.storeProductToBuy.kCrystals4);
                return true;
            default:
                Debug.LogError("No puedes pasar");
                return false;
        }
    }

    public string marketPrice(JSStoreConstants.storeProductToBuy spb)
    {
        return Singleton<JSPurchaser>.Instance.marketPrice(spb);
    }

    /// <summary>
    /// Unknown values return 0 rather than logging an error.
    /// </summary>
    public int getItemCount(ItemToUse item)
    {
        switch (item)
        {
            case ItemToUse.BALL:
                return currentBalls;
            case ItemToUse.MOUSE:
                return currentMouse;
            case ItemToUse.FEEDER:
                return currentFeeder;
            case ItemToUse.MEDAL:
                return currentMedal;
            default:
                return 0;
        }
    }

    /// <summary>
    /// This and the two methods after it change item counts and save, but raise none of the item
    /// update actions; those are raised only from BuyItem.
    /// </summary>
    public void setItemCount(ItemToUse item, int value)
    {
        switch (item)
        {
            case ItemToUse.BALL:
                currentBalls = value;
                break;
            case ItemToUse.MOUSE:
                currentMouse = value;
                break;
            case ItemToUse.FEEDER:
                currentFeeder = value;
                break;
            case ItemToUse.MEDAL:
                currentMedal = value;
                break;
            default:
                Debug.LogError("No puede ser");
                break;
        }

        saveData();
    }

    public void giveItem(ItemToUse item, int value)
    {
        switch (item)
        {
            case ItemToUse.BALL:
                currentBalls += value;
                break;
            case ItemToUse.MOUSE:
                currentMouse += value;
                break;
            case ItemToUse.FEEDER:
                currentFeeder += value;
                break;
            case ItemToUse.MEDAL:
                currentMedal += value;
                break;
            default:
                Debug.LogError("No puede ser");
                break;
        }

        saveData();
    }

    /// <summary>
    /// Removes one item with no check against zero, so callers must make sure an item is left.
    /// </summary>
    public void useItem(ItemToUse item)
    {
        switch (item)
        {
            case ItemToUse.BALL:
                currentBalls --;
                break;
            case ItemToUse.MOUSE:
                currentMouse --;
                break;
            case ItemToUse.FEEDER:
                currentFeeder --;
                break;
            case ItemToUse.MEDAL:
                currentMedal --;
                break;
            default:
                Debug.LogError("No puede ser");
                break;
        }

        saveData();
    }

    void initStore()
    {
        // On first launch the default balance is written through addCoins, which saves at once, so
        // the read below picks it up. That save writes every field, so the crystal key is checked first.
        bool firstCrystals = !SecPlayerPrefs.SecurePlayerPrefs.HasKey("current_crystals");
        if (!SecPlayerPrefs.SecurePlayerPrefs.HasKey("current_coins"))
        {
            addCoins(200);
        }
        if (firstCrystals)
        {
            addCrystals(10);
        }

        // These reads replace whatever addCoins and addCrystals left in memory, so the stored
        // values are the final word.
        currentCoins = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_coins", 0);
        currentCrystals = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_crystals", 0);

        // The item and ad counters have no first-launch defaults, so they start from whatever
        // GetInt returns for a missing key.
        currentBalls = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_balls");
        currentMouse = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_mouse");
        currentFeeder = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_feeder");
        currentMedal = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_medal");
        currentAds = SecPlayerPrefs.SecurePlayerPrefs.GetInt("current_ads");
    }

    /// <summary>
    /// Subscribed in init to JSPurchaser's purchase callback, and the only place currentAds grows,
    /// so one purchase is enough to stop interstitials.
    /// </summary>
    void addedCrystals(int amount)
    {
        Debug.LogError("Comprados " + amount + " crystales");
        currentCrystals += amount;

        currentAds++;

        saveData();

        if (crystalsUpdate != null) crystalsUpdate(currentCrystals);
    }


    public bool canShowAds()
    {
        return currentAds == 0;
    }


    /// <summary>
    /// Runs the coroutine's code up to its first yield inside this call. When no other save holds
    /// the flag, all seven values are written before saveData returns.
    /// </summary>
    void saveData()
    {
        StartCoroutine(saveDataAsync());
    }
    IEnumerator saveDataAsync()
    {
        // Waits frame by frame while another save has the flag set, then writes the values the
        // fields hold at that later moment.
        while (savingData)
        {
            yield return new WaitForEndOfFrame();
        }
        savingData = true;
        // Every counter is written together, so any save also persists changes made earlier
        // through direct field updates.
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_crystals", currentCrystals);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_coins", currentCoins);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_balls", currentBalls);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_mouse", currentMouse);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_feeder", currentFeeder);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_medal", currentMedal);
        SecPlayerPrefs.SecurePlayerPrefs.SetInt("current_ads", currentAds);

        savingData = false;
        yield return null;
    }

    //GameCenter
    //************************************************* ********** *************************************************//
    void gameCenterInit()
    {
        // The version is always set to GPLAY, and getGCVersion returns this value.
        GameCenterVersion = gc_version.GPLAY;
        idScore = "YOUR_LEADERBOARD_ID";
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        // Play Games must be initialized and activated before Social.localUser is used, so that
        // Unity's Social API routes calls to it.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();

        // Signing in runs asynchronously; ProcessAuthentication receives the result.
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    /// <summary>
    /// Called both at startup and again from ShowLeaderBoards and ShowAchievements when the user is
    /// not yet signed in.
    /// </summary>
    void ProcessAuthentication(bool success)
    {

        if (success)
        {
            // Sets the flag before loading achievements, because createAchievement, called from
            // that load, returns at once unless it is set.
            userAuthenticated = true;
            userNick = Social.localUser.userName;
            string log = ("Username: " + userNick + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage);
            Debug.Log(log);

            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }


    /// <summary>
    /// Lists the server's achievements and re-runs createAchievement for each completed one. That
    /// recreates the local "achievement_&lt;id&gt;" marker when it is absent, for example on a
    /// fresh install.
    /// </summary>
    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length > 0)
        {
            Debug.Log("Got " + achievements.Length + " achievement instances");

            string myAchievements = "My achievements:\n";
            foreach (IAchievement achievement in achievements)
            {
                myAchievements += "\t" +
                    achievement.id + " " +
                    achievement.percentCompleted + " " +
                    achievement.completed + " " +
                    achievement.lastReportedDate + "\n";
                // Only completed entries are passed on. An id that maps to NONE is ignored inside
                // createAchievement.
                if (achievement.completed)
                {
                    createAchievement(SocialAchievements.AchievementFromIdAchievementStore(achievement.id));
                }
            }

            Debug.Log(myAchievements);
        }
        else
            Debug.Log("No achievements returned");
    }

    /// <summary>
    /// Reports the achievement at 100 percent once per device. The local marker is written only
    /// when the report succeeds, so a failed report is tried again on the next call.
    /// </summary>
    public void createAchievement(SocialAchievements.CuteCatsAchievement newachievement)
    {
        if (userAuthenticated && newachievement != SocialAchievements.CuteCatsAchievement.NONE)
        {
            string idAchievement = SocialAchievements.idAchievementStore(newachievement);
            string idPlayerPreftAchievement = "achievement_" + idAchievement;
            // An empty stored value means not yet reported on this device.
            if (SecPlayerPrefs.SecurePlayerPrefs.GetString(idPlayerPreftAchievement) == string.Empty)
            {
                // Create and report progress on an achievement
                IAchievement achievement = Social.CreateAchievement();
                achievement.id = idAchievement;
                //aqui siempre consigue el logro al hacerlo
                achievement.percentCompleted = 100.0f;
                achievement.ReportProgress(result =>
                {
                    if (result)
                    {
                        Debug.Log("Successfully reported achievement " + idAchievement);
                        SecPlayerPrefs.SecurePlayerPrefs.SetString(idPlayerPreftAchievement, "true");
                    }
                    else
                    {
                        Debug.Log("Failed to report progress");
                    }
                });
            }
            else
            {
                Debug.Log("Achievement already won");
            }
        }
    }

    /// <summary>
    /// Returns GPLAY once gameCenterInit has run.
    /// </summary>
    public gc_version getGCVersion()
    {
        return GameCenterVersion;
    }

    /// <summary>
    /// If the user is not signed in, this starts sign-in instead of showing the UI, so the user has
    /// to tap again after signing in.
    /// </summary>
    public void ShowLeaderBoards()
    {
        if (userAuthenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    /// <summary>
    /// Scores reported before sign-in are dropped, not queued.
    /// </summary>
    public void updateScore(long score)
    {
        if (userAuthenticated)
        {
            Social.ReportScore(score, idScore, success =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });
        }
    }

    /// <summary>
    /// Returns false when it had to start sign-in instead of opening the achievements screen.
    /// </summary>
    public bool ShowAchievements()
    {
        if (userAuthenticated)
        {
            Social.ShowAchievementsUI();
            return true;
        }
        else
        {
            Social.localUser.Authenticate(ProcessAuthentication);
            return false;
        }
    }

    public void shareTwitter()
    {
        Application.OpenURL("http://share.example/twitter");
    }

    public void shareFacebook()
    {
        Application.OpenURL("http://share.example/facebook");
    }

    public void moreGames()
    {
        Application.OpenURL("http://share.example/more-games");
    }
    //************************************************* ********** *************************************************//


    private void initLanguage()
    {
        // Keeps the language manager alive across scene loads.
        SmartLocalization.LanguageManager.SetDontDestroyOnLoad();
        SmartLocalization.LanguageManager thisLanguageManager = SmartLocalization.LanguageManager.Instance;
        // English is set first, so it stays in place when the device culture is not supported.
        thisLanguageManager.ChangeLanguage("en");

        // The full culture is tried first, then only its language code; if neither is supported,
        // English remains and the device language is logged.
        SmartLocalization.SmartCultureInfo systemLanguage = thisLanguageManager.GetDeviceCultureIfSupported();
        if (systemLanguage != null && thisLanguageManager.IsCultureSupported(systemLanguage))
        {
            thisLanguageManager.ChangeLanguage(systemLanguage);
        }
        else if (systemLanguage != null && thisLanguageManager.IsCultureSupported(systemLanguage.languageCode))
        {
            thisLanguageManager.ChangeLanguage(systemLanguage.languageCode);
        }
        else
        {
            Debug.LogError("language not detected");
            Debug.LogError(Application.systemLanguage);
        }
    }

    /// <summary>
    /// Reminders are scheduled on pause and all cancelled on resume, so they only fire while the
    /// app stays in the background.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            System.TimeSpan diff = System.DateTime.Now.Subtract(GameSetting.loseTime);
            // Time left is 600 seconds minus the seconds since GameSetting.loseTime. For example,
            // 150 seconds after loseTime it is 450; more than 600 seconds after, it is negative.
            int restTime = (600 - (int)diff.TotalSeconds);
            if (GameSetting.heart == 0)
            {
                // With no hearts, the reminder comes 2400 seconds after restTime, so in the
                // example above it is 450 + 2400 = 2850 seconds. With some hearts but fewer than
                // the maximum, it comes at restTime itself. With full hearts, neither is sent.
                NotificationGeneric(restTime + 2400, "lblNotification5heart");
            }
            else if (GameSetting.heart > 0 && GameSetting.heart < GameManager.MAX_HEART_COUNT)
            {
                NotificationGeneric(restTime, "lblNotification1heart");
            }
            // The rest follow 14400 seconds after restTime, then at fixed whole days from one to
            // seven (86400 seconds each).
            NotificationGeneric(restTime + 14400, "lblNotification1day");
            NotificationGeneric(86400, "lblNotification1day");
            NotificationGeneric(172800, "lblNotification2day");
            NotificationGeneric(259200, "lblNotification1day");
            NotificationGeneric(345600, "lblNotification2day");
            NotificationGeneric(432000, "lblNotification1day");
            NotificationGeneric(518400, "lblNotification2day");
            NotificationGeneric(604800, "lblNotification1week");
        }
        else
        {
            cancelAllLocalNotifications();
        }
    }
    #region Local Notifications
    /// <summary>
    /// The label key is used both for the localized message text and as the PlayerPrefs key for the
    /// notification ID.
    /// </summary>
    public void NotificationGeneric(int seconds, string notificationType)
    {
        ELANNotification not = new ELANNotification();
        string lang = SmartLocalization.LanguageManager.Instance.GetTextValue(notificationType);
        not.title = "CUTE CATS";
        not.message = lang;
        Debug.LogError("El mensaje es " + lang);
        not.delayTypeTime = EnumTimeType.second;
        not.delay = seconds;
        not.useSound = true;
        not.useVibration = true;
        not.soundName = "bing";
        not.fullClassName = "com.unity3d.player.UnityPlayerProxyActivity";
        not.send();
        // Plain PlayerPrefs is used here, not SecurePlayerPrefs. A label sent several times in one
        // pause, such as lblNotification1day, keeps only the ID of the last one sent.
        PlayerPrefs.SetInt(notificationType, not.ID);
    }
    /// <summary>
    /// Cancels each notification whose ID was stored and deletes its key, then clears every pending
    /// notification.
    /// </summary>
    void cancelAllLocalNotifications()
    {
        #region cancelNotifications
        if (PlayerPrefs.HasKey("lblNotification1heart"))
        {
            ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("lblNotification1heart"));
            PlayerPrefs.DeleteKey("lblNotification1heart");
        }
        if (PlayerPrefs.HasKey("lblNotification1day"))
        {
            ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("lblNotification1day"));
            PlayerPrefs.DeleteKey("lblNotification1day");
        }
        if (PlayerPrefs.HasKey("lblNotificationOtherDay"))
        {
            ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("lblNotificationOtherDay"));
            PlayerPrefs.DeleteKey("lblNotificationOtherDay");
        }
        if (PlayerPrefs.HasKey("lblNotification1week"))
        {
            ELANManager.CancelLocalNotification(PlayerPrefs.GetInt("lblNotification1week"));
            PlayerPrefs.DeleteKey("lblNotification1week");
        }
        // Cancels every pending notification, including any whose ID was never stored or was
        // overwritten.
        ELANManager.CancelAllNotifications();
        #endregion
    }
    #endregion
}
