// Play items, packages, shop, wallet, ads and game services through JSManager, GameManager and GameSetting.
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using GameAnalyticsSDK;
using Heyzap;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Item = GameItem.ItemType;
using Pack = JSManager.PackToBuy;

/// <summary>
/// Most cases begin with TestWorld.StartUp. The asserts below fix its starting wallet at 200 coins
/// and 10 crystals, and once LoadGameItems runs, five of each play item. Balances are set by adding
/// the difference from the current value, so a negative add is expected here.
/// </summary>
public class ShopAdsTests
{
    // A restart: the first scene again on the saved prefs and services.
    static JSManager Boot()
    {
        // Reset runs before Scene so the new JSManager starts from stored values alone. Calling
        // Boot after a change shows which values were saved and which lived only in memory.
        EngineHost.Reset();
        return TestWorld.Scene();
    }

    static IAchievement[] Reported()
    {
        // This stays null unless LoadAchievements invokes its callback before returning, so the
        // helper depends on that callback being synchronous.
        IAchievement[] all = null;
        Social.LoadAchievements(a => all = a);
        return all;
    }

    /// <summary>
    /// Reads the counts for the item types cast from 1 through 4, in that order, so J7 can compare
    /// whole arrays.
    /// </summary>
    static int[] ItemCounts() { return Enumerable.Range(1, 4).Select(t => GameSetting.GetItemCount((Item)t)).ToArray(); }

    [Fact]
    public void J7_ItemsStartAtFivePersistAndAreBoughtAtListedPrices()
    {
        JSManager js = TestWorld.StartUp();
        GameManager gm = Singleton<GameManager>.Instance;
        gm.LoadGameItems();
        Assert.Equal(new[] { 5, 5, 5, 5 }, ItemCounts());
        Assert.True(GameSetting.UseItem(Item.bomb_item));
        GameSetting.IncreaseGameItem(Item.count_plus_item);
        // 200 coins minus 150 for scissor_flower leaves 50, so the 100-coin remove_one_flower is
        // refused and its count stays at 5, which is why the balance reads 50.
        gm.PurchasePlayingGameItemUsingCoin(Item.scissor_flower);
        gm.PurchasePlayingGameItemUsingCoin(Item.remove_one_flower);
        Assert.Equal(50, js.getCoins());
        GameSetting.curLevel = 1;
        GamePlaySetting.end_reply_count = 0;
        // At level 1 with no end replies taken, the crystal price is 3, so 10 crystals become 7.
        gm.PurchasePlayingGameItemUsingDiamond(Item.more_flower_after_end);
        Assert.Equal(7, js.getCrystals());
        js.addCrystals(-5);
        // With 2 crystals left, the second offer is refused and the balance is unchanged.
        gm.PurchasePlayingGameItemUsingDiamond(Item.more_flower_after_end);
        Assert.Equal(2, js.getCrystals());
        // Clearing the in-memory list before Boot shows that the counts come back from storage,
        // keeping the one use, the one increase and the one coin purchase made above.
        GameSetting.owned_items.Clear();
        Boot();
        Singleton<GameManager>.Instance.LoadGameItems();
        Assert.Equal(new[] { 5, 6, 6, 4 }, ItemCounts());
    }

    [Theory]
    [InlineData(Item.remove_one_flower, 100)]
    [InlineData(Item.scissor_flower, 150)]
    [InlineData(Item.count_plus_item, 200)]
    [InlineData(Item.bomb_item, 250)]
    public void PlayItem_OneCoinShortBuysNothing_ExactBalanceBuysOne(Item type, int price)
    {
        JSManager js = TestWorld.StartUp();
        GameManager gm = Singleton<GameManager>.Instance;
        gm.LoadGameItems();
        // Leaves the balance exactly one coin short of the price; from 200 the add is negative for
        // the 100 and 150 prices.
        js.addCoins(price - 1 - js.getCoins());
        gm.PurchasePlayingGameItemUsingCoin(type);
        // A refused buy changes neither the balance nor the item count.
        Assert.Equal((price - 1, 5), (js.getCoins(), GameSetting.GetItemCount(type)));
        js.addCoins(1);
        gm.PurchasePlayingGameItemUsingCoin(type);
        Assert.Equal((0, 6), (js.getCoins(), GameSetting.GetItemCount(type)));
    }

    [Theory]
    [InlineData(Item.more_move, 8)]
    [InlineData(Item.more_time, 8)]
    [InlineData(Item.more_flower_after_end, 14)]
    public void PlayItem_CrystalPriceGrowsWithLevelAndOffersTaken(Item type, int price)
    {
        JSManager js = TestWorld.StartUp();
        // Level 45 with one end reply taken raises J7's price of 3 to 8 crystals for more moves or
        // time and 14 for the end offer.
        GameSetting.curLevel = 45;
        GamePlaySetting.end_reply_count = 1;
        js.addCrystals(price - 1 - js.getCrystals());
        Singleton<GameManager>.Instance.PurchasePlayingGameItemUsingDiamond(type);
        Assert.Equal(price - 1, js.getCrystals());
        js.addCrystals(1);
        Singleton<GameManager>.Instance.PurchasePlayingGameItemUsingDiamond(type);
        Assert.Equal(0, js.getCrystals());
    }

    [Fact]
    public void PlayItem_NotOnAPriceListIsNeverSold_UseStopsAtZero_UnknownItemIsRefused()
    {
        JSManager js = TestWorld.StartUp();
        GameManager gm = Singleton<GameManager>.Instance;
        gm.LoadGameItems();
        // Each item is priced in one currency only: more_move has no coin price and bomb_item no
        // crystal price. Both calls therefore leave 200 coins, 10 crystals and five bombs.
        gm.PurchasePlayingGameItemUsingCoin(Item.more_move);
        gm.PurchasePlayingGameItemUsingDiamond(Item.bomb_item);
        Assert.Equal((200, 10, 5), (js.getCoins(), js.getCrystals(), GameSetting.GetItemCount(Item.bomb_item)));
        // Starting from five, the sixth use still returns true, while the count stops at 0 rather
        // than going negative.
        for (int i = 0; i < 6; i++) Assert.True(GameSetting.UseItem(Item.remove_one_flower));
        Assert.Equal(0, GameSetting.GetItemCount(Item.remove_one_flower));
        // more_move is not a counted item: UseItem refuses it and IncreaseGameItem leaves its
        // count at 0.
        Assert.False(GameSetting.UseItem(Item.more_move));
        GameSetting.IncreaseGameItem(Item.more_move);
        Assert.Equal(0, GameSetting.GetItemCount(Item.more_move));
    }

    [Fact]
    public void J8_PackageBoughtWithCoinsOpensItsFirstLevel()
    {
        JSManager js = TestWorld.StartUp();
        // Level 20 is the last level of package 1, so the player is blocked: NeedNextPackage is
        // true and IncreaseLevel refuses to advance.
        GameSetting.maxPackage = 1;
        GameSetting.maxLevel = 20;
        GameSetting.curLevel = 20;
        Assert.True(GameSetting.NeedNextPackage());
        Assert.False(GameSetting.IncreaseLevel());
        // 200 plus 800 gives 1000 coins, which package 2 uses up entirely since the balance ends
        // at 0.
        js.addCoins(800);
        Assert.True(GameSetting.CanPurchasePackageItem(2));
        Singleton<GameManager>.Instance.PurchaseNextPackage();
        // Buying sets maxLevel to 21, the first level of package 2, and advancing afterwards goes
        // on to 22.
        Assert.Equal((0, 2, 21), (js.getCoins(), GameSetting.maxPackage, GameSetting.maxLevel));
        Assert.False(GameSetting.NeedNextPackage());
        Assert.True(GameSetting.IncreaseLevel());
        Assert.Equal(22, GameSetting.maxLevel);
    }

    [Theory]
    [InlineData(2, 1999)]
    [InlineData(5, 100000)]
    public void Package_NotSoldWhenShortOfCoinsOrAboveFive(int maxPackage, int coins)
    {
        JSManager js = TestWorld.StartUp();
        js.addCoins(coins - js.getCoins());
        GameSetting.maxPackage = maxPackage;
        GameSetting.maxLevel = maxPackage * 20;
        // 1999 coins is not enough for package 3, and with five packages owned no sixth is sold at
        // any balance; PurchaseNextPackage then changes nothing.
        Assert.False(GameSetting.CanPurchasePackageItem(maxPackage + 1));
        Singleton<GameManager>.Instance.PurchaseNextPackage();
        Assert.Equal((coins, maxPackage, maxPackage * 20), (js.getCoins(), GameSetting.maxPackage, GameSetting.maxLevel));
    }

    [Fact]
    public void J9_ShopSellsPacksForCrystalsItemsForCoins_CrystalPacksGoToTheStore()
    {
        JSManager js = TestWorld.StartUp();
        var heard = new List<string>();
        // Each update event is tagged with a letter, so the order of notifications can be compared
        // as one string.
        js.coinsUpdate += n => heard.Add("c" + n);
        js.crystalsUpdate += n => heard.Add("k" + n);
        js.ballUpdate += n => heard.Add("b" + n);
        js.mouseUpdate += n => heard.Add("m" + n);
        js.feederUpdate += n => heard.Add("f" + n);
        js.medalUpdate += n => heard.Add("d" + n);
        // Crystals go from 10 to 35; the expected string holds no entry for this call.
        js.addCrystals(25);
        for (Pack p = Pack.COINS_PACK1; p <= Pack.COINS_PACK3; p++) Assert.True(js.BuyItem(p));
        for (Pack p = Pack.BALL; p <= Pack.MEDAL; p++) Assert.True(js.BuyItem(p));
        // Coin packs cost 5, 10 and 20 crystals for 500, 1500 and 4000 coins (coins
        // 200→700→2200→6200, crystals 35→30→20→0). Ball, mouse, feeder and medal cost 100, 150,
        // 200 and 250 coins, each raising its count to 1. Coins are announced before the other
        // change.
        Assert.Equal("c700,k30,c2200,k20,c6200,k0,c6100,b1,c5950,m1,c5750,f1,c5500,d1", string.Join(",", heard));
        js.setItemCount(JSManager.ItemToUse.BALL, 3);
        js.giveItem(JSManager.ItemToUse.BALL, 2);
        js.useItem(JSManager.ItemToUse.BALL);
        // Ball goes to 3, to 5 after giveItem, then to 4 after one use; the other three stay at
        // the 1 bought above.
        Assert.Equal(new[] { 4, 1, 1, 1 }, Enumerable.Range(0, 4).Select(i => js.getItemCount((JSManager.ItemToUse)i)));
        Assert.False(js.BuyItem(Pack.COINS_PACK0));
        Assert.Equal(5550, js.getCoins());
        // The store reports a listed price for a product id, and marketPrice returns it unchanged.
        AppStore.SetPriceForTest("kCrystals2", "$1.99");
        Assert.Equal("$1.99", js.marketPrice(JSStoreConstants.storeProductToBuy.kCrystals2));
        // A crystal pack without store approval still returns true but adds nothing, and ads stay
        // allowed.
        Assert.True(js.BuyItem(Pack.CRYSTAL_PACK4));
        Assert.Equal(0, js.getCrystals());
        Assert.True(js.canShowAds());
        // These are running totals for packs 1 to 4 approved in turn, so the packs grant 10, 30,
        // 70 and 150 crystals, each grant firing the crystals event.
        int[] total = { 10, 40, 110, 260 };
        for (int i = 0; i < 4; i++)
        {
            AppStore.ApproveForTest("kCrystals" + (i + 1));
            Assert.True(js.BuyItem(Pack.CRYSTAL_PACK1 + i));
            Assert.Equal(total[i], js.getCrystals());
            Assert.Equal("k" + total[i], heard.Last());
        }
        // A completed crystal purchase turns ads off, as J11 also shows after the first pack.
        Assert.False(js.canShowAds());
    }

    [Theory]
    [InlineData(Pack.COINS_PACK1, true, 5)]
    [InlineData(Pack.COINS_PACK2, true, 10)]
    [InlineData(Pack.COINS_PACK3, true, 20)]
    [InlineData(Pack.BALL, false, 100)]
    [InlineData(Pack.MOUSE, false, 150)]
    [InlineData(Pack.FEEDER, false, 200)]
    [InlineData(Pack.MEDAL, false, 250)]
    public void Shop_OneShortBuysNothing_ExactBalanceBuys(Pack pack, bool inCrystals, int price)
    {
        JSManager js = TestWorld.StartUp();
        // Picks the wallet the pack is priced in, so one body covers coin packs sold for crystals
        // and items sold for coins.
        System.Func<int> balance = inCrystals ? js.getCrystals : js.getCoins;
        System.Action<int> add = inCrystals ? n => js.addCrystals(n) : n => js.addCoins(n);
        add(price - 1 - balance());
        Assert.False(js.BuyItem(pack));
        Assert.Equal(price - 1, balance());
        add(1);
        Assert.True(js.BuyItem(pack));
        Assert.Equal(0, balance());
    }

    [Fact]
    public void J10_WalletChangesPersistsLogsOnceAndNotifies()
    {
        JSManager js = TestWorld.StartUp();
        GameAnalytics.ResourceEvents.Clear();
        int heard = 0;
        js.coinsUpdate += n => heard = n;
        // Trace: coins 200 +100 −50 +30 +1000 = 1280, and crystals 10 +5 −3 +4 = 16. The listener
        // receives the new balance, not the change.
        js.addCoins(100);
        js.addCoins(-50, true);
        js.addCoins(30, false);
        js.addCrystals(5);
        js.addCrystals(-3, true);
        js.addCoins(1000, true, false);
        js.addCrystals(4, false);
        Assert.Equal((1280, 16, 1280), (js.getCoins(), js.getCrystals(), heard));
        GAResourceFlowType In = GAResourceFlowType.Source, Out = GAResourceFlowType.Sink;
        // The addCoins(30, false) call is the only one absent. Gains log as Source and spends as
        // Sink with a positive amount, each exactly once.
        Assert.Equal(new[] {
            new GAResourceEvent(In, "coins", 100, "shop_coins", "add_coins"),
            new GAResourceEvent(Out, "coins", 50, "shop_coins", "use_coins"),
            new GAResourceEvent(In, "crystals", 5, "shop_crystals", "add_crystals"),
            new GAResourceEvent(Out, "crystals", 3, "shop_crystals", "use_crystals"),
            new GAResourceEvent(In, "coins", 1000, "shop_coins", "add_coins"),
            new GAResourceEvent(In, "crystals", 4, "shop_crystals", "add_crystals") }, GameAnalytics.ResourceEvents);
        // After Boot the wallet holds 280 coins and 12 crystals, so the 1000 coins passed with a
        // false third argument and the 4 crystals passed with false lived only in memory.
        js = Boot();
        Assert.Equal((280, 12), (js.getCoins(), js.getCrystals()));
        js.addCoins(123456 - 280);
        // 123456 is shown in thousands, truncated to 123K.
        Assert.Equal("123K", GameSetting.FormatCoin());
    }

    [Fact]
    public void Wallet_ZeroAmountLogsAndNotifiesNothing()
    {
        JSManager js = TestWorld.StartUp();
        GameAnalytics.ResourceEvents.Clear();
        int heard = 0;
        js.coinsUpdate += n => heard++;
        // A zero amount fires no update and logs no resource event.
        js.addCoins(0);
        js.addCrystals(0);
        Assert.Equal(0, heard);
        Assert.Empty(GameAnalytics.ResourceEvents);
    }

    [Theory]
    [InlineData(99999, "99999")]
    [InlineData(100000, "100K")]
    [InlineData(9999999, "9999K")]
    [InlineData(10000000, "10M")]
    public void FormatCoin_ShortensFromAHundredThousandAndTenMillion(int coins, string text)
    {
        JSManager js = TestWorld.StartUp();
        // Per the J10 trace, passing false, false keeps this balance change out of analytics and
        // storage.
        js.addCoins(coins - js.getCoins(), false, false);
        // Below 100000 the full number is shown; from 100000 it is shown in thousands and from
        // 10000000 in millions, truncated, so 9999999 shows as 9999K.
        Assert.Equal(text, GameSetting.FormatCoin());
    }

    [Fact]
    public void J11_EverySixthAdIsAnInterstitialUntilAPurchase_VideoPaysOnce_BannerFollowsPermission()
    {
        JSManager js = TestWorld.StartUp();
        var shownAt = new List<int>();
        int call = 0;
        HZInterstitialAd.SetDisplayListener((s, t) =>
        {
            // Records the call number, negated if the mixer and playlists were not both paused at
            // show time, so the expected array also checks that audio pauses.
            if (s == "show") shownAt.Add(MasterAudio.IsMixerPaused && MasterAudio.ArePlaylistsPaused ? call : -call);
            // Forwarding keeps JSManager's own handling, which is what resumes audio afterwards.
            JSManager.InterstitialAdDisplayListener(s, t);
        });
        for (call = 1; call <= 12; call++) js.showAd();
        // Only every sixth call shows an interstitial: calls 6 and 12 out of twelve.
        Assert.Equal(new[] { 6, 12 }, shownAt);
        Assert.False(MasterAudio.IsMixerPaused || MasterAudio.ArePlaylistsPaused);
        AppStore.ApproveForTest("kCrystals1");
        // The purchase turns ads off, so twelve more calls show nothing.
        js.BuyItem(Pack.CRYSTAL_PACK1);
        Assert.False(js.canShowAds());
        for (call = 13; call <= 24; call++) js.showAd();
        Assert.Equal(2, shownAt.Count);

        GameAnalytics.ResourceEvents.Clear();
        bool pausedDuringVideo = false;
        int videoCoins = 0;
        js.coinsVideoUpdate += n => videoCoins += n;
        HZIncentivizedAd.SetDisplayListener((s, t) =>
        {
            // Samples the audio state at the reward result, when it must still be paused.
            if (s == "incentivized_result_complete") pausedDuringVideo = MasterAudio.IsMixerPaused && MasterAudio.ArePlaylistsPaused;
            JSManager.VideoAdDisplayListener(s, t);
        });
        js.showIncentivedVideoAd();
        // One video pays 50 coins once: the balance goes from 200 to 250, the video event sums to
        // 50, and a single video_reward event is logged.
        Assert.Equal((250, 50, true), (js.getCoins(), videoCoins, pausedDuringVideo));
        Assert.Equal(new GAResourceEvent(GAResourceFlowType.Source, "coins", 50, "video_reward", "video_coins"), Assert.Single(GameAnalytics.ResourceEvents));
        Assert.False(MasterAudio.IsMixerPaused || MasterAudio.ArePlaylistsPaused);

        // showBannerAd sets canShowBanner and shows the banner; hideBannerAd clears both.
        js.showBannerAd();
        Assert.True(js.canShowBanner && HZBannerAd.IsShowing);
        js.hideBannerAd();
        Assert.False(js.canShowBanner || HZBannerAd.IsShowing);
    }

    [Fact]
    public void ShowAd_NoInterstitialReady_CounterWaitsAndTheNextReadyOneShows()
    {
        JSManager js = TestWorld.StartUp();
        // Five calls bring the counter to the point where the next call would show an
        // interstitial.
        for (int i = 0; i < 5; i++) js.showAd();
        HZInterstitialAd.Reset();
        int shows = 0;
        HZInterstitialAd.SetDisplayListener((s, t) => { if (s == "show") shows++; JSManager.InterstitialAdDisplayListener(s, t); });
        // With none fetched, the sixth and seventh calls show nothing and leave audio running. The
        // counter is not reset, so the first call after Fetch shows.
        js.showAd();
        js.showAd();
        Assert.Equal(0, shows);
        Assert.False(MasterAudio.IsMixerPaused);
        HZInterstitialAd.Fetch();
        js.showAd();
        Assert.Equal(1, shows);
    }

    [Fact]
    public void Video_NoneAvailable_ShowsTheLocalizedMessageAndPaysNothing()
    {
        JSManager js = TestWorld.StartUp();
        HZIncentivizedAd.Reset();
        // With no video ready, the player gets a native message titled by lblVideoError with
        // lblNoMoreVideos as text, and the balance stays at 200.
        js.showIncentivedVideoAd();
        MobileNativeMessage shown = Assert.Single(MobileNativeMessage.Shown);
        SmartLocalization.LanguageManager lang = SmartLocalization.LanguageManager.Instance;
        Assert.Equal((lang.GetTextValue("lblVideoError"), lang.GetTextValue("lblNoMoreVideos")), (shown.title, shown.message));
        Assert.Equal(200, js.getCoins());
    }

    [Fact]
    public void Banner_ShownByTheNetworkWhileNotAllowed_IsHiddenAgain()
    {
        JSManager js = TestWorld.StartUp();
        // Before showBannerAd, a banner shown by the network is hidden again; after it, the banner
        // stays visible.
        HZBannerAd.Show();
        Assert.False(HZBannerAd.IsShowing);
        js.showBannerAd();
        HZBannerAd.Show();
        Assert.True(HZBannerAd.IsShowing);
    }

    [Fact]
    public void J12_SignedInPlayerReportsOnceScoresAndOpensUIs_SharesOpenLinks()
    {
        TestWorld.Fresh();
        // Sign-in is set up before Boot so the scene starts with an authenticated local user.
        Social.SignInForTest("Ann", "p1");
        JSManager js = Boot();
        string id = SocialAchievements.idAchievementStore(SocialAchievements.CuteCatsAchievement.LEVEL_10);
        // Reporting LEVEL_10 twice leaves one achievement, the same object, marked completed and
        // remembered in prefs under achievement_ plus its id.
        js.createAchievement(SocialAchievements.CuteCatsAchievement.LEVEL_10);
        IAchievement first = Assert.Single(Reported());
        js.createAchievement(SocialAchievements.CuteCatsAchievement.LEVEL_10);
        Assert.Same(first, Assert.Single(Reported()));
        Assert.Equal((id, true, "true"), (first.id, first.completed, PlayerPrefs.GetString("achievement_" + id)));
        js.updateScore(1234);
        Assert.Equal((1234L, "YOUR_LEADERBOARD_ID"), Assert.Single(Social.ReportedScores));
        js.ShowLeaderBoards();
        Assert.True(js.ShowAchievements());
        Assert.Equal((1, 1), (Social.LeaderboardUIShown, Social.AchievementsUIShown));
        // Each share or more-games call opens its own configured URL.
        js.shareTwitter();
        Assert.Equal("http://share.example/twitter", Application.LastOpenedURL);
        js.shareFacebook();
        Assert.Equal("http://share.example/facebook", Application.LastOpenedURL);
        js.moreGames();
        Assert.Equal("http://share.example/more-games", Application.LastOpenedURL);
    }

    [Fact]
    public void Services_NotSignedIn_ReportNothingAndTrySignInInstead()
    {
        JSManager js = TestWorld.StartUp();
        // While not signed in, none of these calls reports or opens anything, and no achievement
        // flag is stored.
        js.createAchievement(SocialAchievements.CuteCatsAchievement.LEVEL_10);
        js.updateScore(5);
        Assert.False(js.ShowAchievements());
        js.ShowLeaderBoards();
        Assert.Equal((0, 0, 0), (Social.ReportedScores.Count, Social.LeaderboardUIShown, Social.AchievementsUIShown));
        Assert.False(PlayerPrefs.HasKey("achievement_" + SocialAchievements.idAchievementStore(SocialAchievements.CuteCatsAchievement.LEVEL_10)));
        Social.SignInForTest("Ann", "p1");
        // The first call after sign-in leaves the user authenticated but opens no UI; only the
        // second call opens the leaderboard.
        js.ShowLeaderBoards();
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(0, Social.LeaderboardUIShown);
        js.ShowLeaderBoards();
        Assert.Equal(1, Social.LeaderboardUIShown);
    }

    [Fact]
    public void Achievement_CompletedOnTheServer_IsRememberedOnANewDevice()
    {
        TestWorld.Fresh();
        Social.SignInForTest("Ann", "p1");
        Boot().createAchievement(SocialAchievements.CuteCatsAchievement.LEVEL_20);
        // With all prefs deleted, Boot restores the flag from the achievement the signed-in
        // service already holds as completed.
        PlayerPrefs.DeleteAll();
        Boot();
        Assert.Equal("true", PlayerPrefs.GetString("achievement_" + SocialAchievements.idAchievementStore(SocialAchievements.CuteCatsAchievement.LEVEL_20)));
    }
}
