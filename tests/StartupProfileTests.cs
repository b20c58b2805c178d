// Start-up, play button, profile, level records, hearts, heart mail, language and scene changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Heyzap;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupProfileTests
{
    /// <summary>
    /// A property rather than a cached field, so each use reads the current singleton, including
    /// after a test resets the engine and start-up makes a new GameManager.
    /// </summary>
    static GameManager Gm { get { return Singleton<GameManager>.Instance; } }

    /// <summary>
    /// Saved profile values live under the guest prefix, so tests that seed or read prefs directly
    /// must build keys the same way.
    /// </summary>
    static string Key(string name) { return GameManager.GUEST_PREFIX + name; }

    // Live objects of that name carrying T.
    static int Made<T>(string name)
    {
        // Reads EngineHost's private static object list by reflection. The count matches on exact
        // name and component together, so objects placed under another name never count.
        var objects = (IEnumerable<GameObject>)typeof(EngineHost).GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return objects.Count(g => g.name == name && g.GetComponent(typeof(T)) != null);
    }

    /// <summary>
    /// CallerFilePath is filled in at compile time with this file's path, so the sibling src folder
    /// is found no matter what the working directory is at run time.
    /// </summary>
    static string SourceDir([CallerFilePath] string here = "") { return Path.Combine(Path.GetDirectoryName(here), "..", "src"); }

    [Fact]
    public void J1_StartUpLoadsRulesLanguageBalanceServicesAndAudioOnce()
    {
        // Cleared first so the NotNull check below proves that start-up itself assigned the
        // delegate.
        OneSignal.NotificationDelegate = null;
        JSManager js = TestWorld.StartUp();

        // The rule value depends on the second argument: 40 when it is true, 10 when it is left
        // out.
        Singleton<RuleManager>.Instance.LoadLevel(1, true);
        Assert.Equal(40, RuleManager.nfg_total_bonus_chance);
        Singleton<RuleManager>.Instance.LoadLevel(1);
        Assert.Equal(10, RuleManager.nfg_total_bonus_chance);
        Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        // The starting balance is checked both in memory and in saved prefs, so a later restart
        // can reload it.
        Assert.Equal((200, 10), (js.getCoins(), js.getCrystals()));
        Assert.Equal((200, 10), (PlayerPrefs.GetInt("current_coins"), PlayerPrefs.GetInt("current_crystals")));
        Assert.NotNull(OneSignal.NotificationDelegate);
        Assert.NotNull(HeyzapAds.PublisherId);
        Assert.True(HZInterstitialAd.IsAvailable() && HZIncentivizedAd.IsAvailable());
        Assert.False(Social.localUser.authenticated);
        Assert.Equal(1, Made<MasterAudio>("MasterAudio"));
        Assert.Equal(1, Made<PlaylistController>("PlaylistController"));
        // Without approval the purchase would not complete. The buy raises crystals from 10 to 20.
        AppStore.ApproveForTest("kCrystals1");
        Singleton<JSPurchaser>.Instance.BuyProduct(JSStoreConstants.storeProductToBuy.kCrystals1);
        Assert.Equal(20, js.getCrystals());

        // Spending 50 coins, signing in and resetting only the engine (prefs stay) mimics an app
        // restart. The second start must then read 150 coins and 20 crystals back from prefs.
        js.addCoins(-50);
        Social.SignInForTest("Player", "42");
        EngineHost.Reset();
        js = TestWorld.Scene();

        Assert.Equal((150, 20), (js.getCoins(), js.getCrystals()));
        Assert.True(Social.localUser.authenticated);
        Assert.Equal(1, Made<MasterAudio>("MasterAudio"));
        Assert.Equal(1, Made<PlaylistController>("PlaylistController"));
    }

    [Fact]
    public void StartUpMakesNoAudioObjectsWhenTheSceneHasThem()
    {
        // The scene already holds both audio components under the name "Kept". Made counts only
        // the prefab names, so 0 shows start-up did not add copies.
        TestWorld.Fresh();
        new GameObject("Kept").AddComponent<MasterAudio>();
        new GameObject("Kept").AddComponent<PlaylistController>();
        TestWorld.Scene();
        Assert.Equal(0, Made<MasterAudio>("MasterAudio"));
        Assert.Equal(0, Made<PlaylistController>("PlaylistController"));
    }

    [Fact]
    public void J2_PlayCreatesProfileLoadsOver100FramesThenOpensLevelSelect()
    {
        TestWorld.StartUp();
        // Non-default values, with no saved profile after StartUp's Fresh, show that OnPlayGame
        // creates a profile and resets these values.
        GameSetting.maxLevel = 9;
        GameSetting.heart = 0;

        Gm.OnPlayGame();
        Assert.True(PlayerPrefs.HasKey(Key(GameManager.MAX_PACKAGE)));
        Assert.Equal((1, 1, 5), (GameSetting.maxLevel, GameSetting.maxPackage, GameSetting.heart));
        Assert.True(Gm.isDisableLevelSelect && Gm.IsLoadingData);

        // After 99 frames progress is 0.99, one hundredth per frame, and level select is still
        // locked. The 100th frame below finishes loading and switches scene.
        EngineHost.RunFrames(99);
        Assert.Equal(0.99f, Gm.LoadingProgressValue, 3);
        Assert.True(Gm.isDisableLevelSelect);
        Assert.NotEqual("LevelSelectScene", SceneManager.GetActiveScene().name);

        EngineHost.RunFrames(1);
        Assert.False(Gm.isDisableLevelSelect || Gm.IsLoadingData);
        Assert.Equal(1f, Gm.LoadingProgressValue);
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J3_ProfileSurvivesSaveAndFreshLoad()
    {
        TestWorld.Fresh();
        Gm.LoadProfileDataFromLocal();
        // With empty prefs, loading yields the defaults: package 1, level 1, current level 1 and 5
        // hearts.
        Assert.Equal((1, 1, 1, 5), (GameSetting.maxPackage, GameSetting.maxLevel, GameSetting.curLevel, GameSetting.heart));

        // A whole-second date, so an exact equality check after the save and load round trip is
        // meaningful.
        DateTime lost = new DateTime(2024, 3, 4, 5, 6, 7);
        (GameSetting.maxPackage, GameSetting.maxLevel, GameSetting.curLevel, GameSetting.heart) = (1, 45, 44, 3);
        (GameSetting.bestScore, GameSetting.totalScore, GameSetting.bestCombo, GameSetting.loseTime) = (9000, 12000, 7, lost);
        // The later GetItemCount check for scissor_flower relies on index 2 being that item.
        GameSetting.owned_items[2].item_count = 9;
        // Saving raises maxPackage from 1 to 3 for maxLevel 45, the same rule the theory below
        // checks at load time.
        Gm.UpdateProfileData();
        Assert.Equal(3, GameSetting.maxPackage);

        (GameSetting.maxPackage, GameSetting.maxLevel, GameSetting.curLevel, GameSetting.heart) = (1, 1, 1, 5);
        (GameSetting.bestScore, GameSetting.totalScore, GameSetting.bestCombo, GameSetting.loseTime) = (0, 0, 0, DateTime.Now);
        // Memory is scrambled and items are cleared, so every value asserted next must come from
        // prefs.
        GameSetting.owned_items.Clear();
        Gm.LoadProfileDataFromLocal();
        Assert.Equal((3, 45, 44, 3), (GameSetting.maxPackage, GameSetting.maxLevel, GameSetting.curLevel, GameSetting.heart));
        Assert.Equal((9000, 12000, 7, lost), (GameSetting.bestScore, GameSetting.totalScore, GameSetting.bestCombo, GameSetting.loseTime));
        Assert.Equal(9, GameSetting.GetItemCount(GameItem.ItemType.scissor_flower));

        // Creating a profile overwrites the saved values, so the reload returns the defaults.
        Gm.CreateProfileData();
        Gm.LoadProfileDataFromLocal();
        Assert.Equal((1, 1, 5, 0), (GameSetting.maxPackage, GameSetting.maxLevel, GameSetting.heart, GameSetting.bestScore));
    }

    [Theory]
    [InlineData(1, 40, 2)]
    [InlineData(1, 41, 3)]
    [InlineData(4, 5, 4)]
    public void LoadedMaxPackageIsRaisedToMaxLevelButNeverLowered(int package, int level, int expected)
    {
        // The rows put a package boundary between levels 40 and 41. A saved package already above
        // what the level implies (4 for level 5) is kept.
        TestWorld.Fresh();
        PlayerPrefs.SetInt(Key(GameManager.MAX_PACKAGE), package);
        PlayerPrefs.SetInt(Key(GameManager.MAX_LEVEL), level);
        Gm.LoadProfileDataFromLocal();
        Assert.Equal(expected, GameSetting.maxPackage);
    }

    [Fact]
    public void UnreadableSavedTimesFallBack()
    {
        TestWorld.Fresh();
        Gm.CreateProfileData();
        // An unparseable lost time loads as roughly now, checked with a five-second window.
        PlayerPrefs.SetString(Key(GameManager.LAST_LOST_TIME), "not a time");
        GameSetting.loseTime = DateTime.MinValue;
        Gm.LoadProfileDataFromLocal();
        Assert.InRange((DateTime.Now - GameSetting.loseTime).TotalSeconds, 0, 5);

        // The heart request key is the guest prefix, then "_f1_", then the kind. An unparseable
        // saved time allows sending.
        PlayerPrefs.SetString(GameManager.GUEST_PREFIX + "_f1_" + GameManager.HEART_REQUEST, "not a time");
        Assert.True(Gm.CanSendMailForHeartRequest("f1"));
    }

    [Fact]
    public void J4_WinKeepsLevelRecordAndRefusesLevelsAboveMax()
    {
        TestWorld.StartUp();
        GameSetting.maxLevel = 3;
        // No records are saved yet, so level 1 loads as not completed.
        Gm.LoadLevelPlayRecordData();
        Assert.False(GameSetting.IsCompleted(1));

        LevelManager.Instance().LoadLevelData(1);
        GamePlaySetting.play_score = 2500;
        // A score of 2500 on level 1's data earns 2 stars, and the score is stored.
        Gm.UpdateWhenGameWin(1);
        Assert.True(GameSetting.IsCompleted(1));
        Assert.Equal(2, GameSetting.GetLevelPlayStar(1));
        Assert.Equal(2500, GameSetting.GetRecordedData(1).score);

        // Level 4 is above maxLevel 3, so no record is kept. Raising maxLevel and reloading from
        // prefs shows it was never saved, while level 1's record was.
        Gm.SaveLevelPlayRecord(4, 900, 3);
        Assert.Null(GameSetting.GetRecordedData(4));
        GameSetting.maxLevel = 4;
        GameSetting.records.Clear();
        Gm.LoadLevelPlayRecordData();
        Assert.False(GameSetting.IsCompleted(4));
        Assert.Equal(2, GameSetting.GetLevelPlayStar(1));
    }

    [Theory]
    [InlineData(300, 3, 500, 2)]
    [InlineData(600, 1, 600, 2)]
    [InlineData(500, 3, 500, 3)]
    public void LevelRecordKeepsBestScoreAndStar(int score, int star, int keptScore, int keptStar)
    {
        TestWorld.Fresh();
        GameSetting.maxLevel = 2;
        // Rows, from an existing 500 with 2 stars. A lower score is ignored even with 3 stars. A
        // higher score with 1 star keeps 2 stars. An equal score lifts the stars to 3.
        Gm.SaveLevelPlayRecord(2, 500, 2);
        Gm.SaveLevelPlayRecord(2, score, star);
        LevelPlayRecord record = GameSetting.GetRecordedData(2);
        Assert.Equal((keptScore, keptStar), (record.score, record.star));
    }

    [Fact]
    public void J5_HeartsDropRefillShowTimeAndAreBought()
    {
        JSManager js = TestWorld.StartUp();
        GameSetting.heart = 5;
        // Hearts are full, so losing one below must restart the refill clock at now. Compare
        // HeartEdges, where a loss below full keeps the old start.
        GameSetting.loseTime = DateTime.Now.AddHours(-3);

        Gm.LoseHeart();
        Assert.Equal(4, GameSetting.heart);
        Assert.InRange((DateTime.Now - GameSetting.loseTime).TotalSeconds, 0, 2);
        Assert.Equal(4, PlayerPrefs.GetInt(Key(GameManager.HEART_COUNT)));
        // The expected texts fit one heart per ten minutes. 30 days is a whole number of
        // intervals, leaving 195 s elapsed, so 405 s remain ("06:45").
        GameSetting.loseTime = DateTime.Now.AddSeconds(-30 * 86400 - 195);
        Assert.StartsWith("06:4", Gm.GetCurrentHeartState());
        DateTime lost = GameSetting.loseTime;
        // Refill moves loseTime forward by whole intervals only (exactly 30 days here), keeping
        // the partial interval.
        Gm.CheckHeartUpdate();
        Assert.Equal((5, lost.AddDays(30)), (GameSetting.heart, GameSetting.loseTime));

        GameSetting.heart = 2;
        // 1500.5 s gives two full 600 s intervals (2 to 4 hearts), with 300.5 s into the next, so
        // 299.5 s remain and show as "04:59".
        GameSetting.loseTime = DateTime.Now.AddSeconds(-1500.5);
        Gm.CheckHeartUpdate();
        Assert.Equal(4, GameSetting.heart);
        Assert.Equal("04:59", Gm.GetCurrentHeartState());

        // One purchase fills from 4 to 5, costs 100 of the 200 coins and plays the heart sound.
        Gm.PurchaseHeart();
        Assert.Equal(5, GameSetting.heart);
        Assert.Equal(100, js.getCoins());
        Assert.Contains("effect_heart", MasterAudio.PlayedSounds);
        Assert.True(Gm.IsFullHeart());
        Assert.Equal(LanguageManager.Instance.GetTextValue("lblHeartsFull"), Gm.GetCurrentHeartState());
        Assert.False(Gm.IsLackForHeart());
        // At 99 coins IsLackForHeart turns true, so 100 coins is enough and anything less is not.
        js.addCoins(-1);
        Assert.True(Gm.IsLackForHeart());
    }

    [Fact]
    public void HeartEdges()
    {
        JSManager js = TestWorld.StartUp();
        GameSetting.heart = 0;
        // Losing a heart at zero leaves zero.
        Gm.LoseHeart();
        Assert.Equal(0, GameSetting.heart);

        DateTime started = DateTime.Now.AddMinutes(-2);
        (GameSetting.heart, GameSetting.loseTime) = (3, started);
        Gm.LoseHeart();
        Assert.Equal((2, started), (GameSetting.heart, GameSetting.loseTime));

        (GameSetting.heart, GameSetting.loseTime) = (4, DateTime.Now.AddMinutes(-61));
        Gm.CheckHeartUpdate();
        Assert.Equal(5, GameSetting.heart);

        (GameSetting.heart, GameSetting.loseTime) = (1, DateTime.Now.AddMinutes(5));
        Gm.CheckHeartUpdate();
        Assert.Equal(1, GameSetting.heart);
        Assert.Equal("10:00", Gm.GetCurrentHeartState());

        GameSetting.heart = 5;
        // The sound log is cleared so the Empty check sees only these two calls. At full hearts,
        // neither changes hearts or coins, and neither plays a sound.
        MasterAudio.PlayedSounds.Clear();
        Gm.PurchaseHeart();
        Gm.IncreaseHeart();
        Assert.Equal((5, 200), (GameSetting.heart, js.getCoins()));
        Assert.Empty(MasterAudio.PlayedSounds);
    }

    [Fact]
    public void J6_HeartMailOncePerFriendAndKind()
    {
        TestWorld.Fresh();
        // Each friend id and each mail kind (request, send) is tracked separately.
        Assert.True(Gm.CanSendMailForHeartRequest("f1"));
        Assert.True(Gm.CanSendMailForHeartSending("f1"));

        Gm.SaveHeartRequestTime("f1");
        Assert.False(Gm.CanSendMailForHeartRequest("f1"));
        Assert.True(Gm.CanSendMailForHeartRequest("f2"));
        Assert.True(Gm.CanSendMailForHeartSending("f1"));
        Gm.SaveHeartSendTime("f1");
        Assert.False(Gm.CanSendMailForHeartSending("f1"));
    }

    [Theory]
    [InlineData(23.9, false)]
    [InlineData(24.1, true)]
    public void HeartMailWaitsAFullDay(double hoursAgo, bool canSend)
    {
        TestWorld.Fresh();
        // The rows bracket a full day: 23.9 hours blocks both kinds and 24.1 hours allows them.
        string then = DateTime.Now.AddHours(-hoursAgo).ToString();
        PlayerPrefs.SetString(GameManager.GUEST_PREFIX + "_f1_" + GameManager.HEART_REQUEST, then);
        PlayerPrefs.SetString(GameManager.GUEST_PREFIX + "_f1_" + GameManager.HEART_SEND, then);
        Assert.Equal(canSend, Gm.CanSendMailForHeartRequest("f1"));
        Assert.Equal(canSend, Gm.CanSendMailForHeartSending("f1"));
    }

    [Fact]
    public void J27_EveryAskedTextKeyHasEnglishText()
    {
        TestWorld.StartUp();
        var keys = new HashSet<string>();
        // The pattern picks up literal keys of word characters that close a GetTextValue or
        // NotificationGeneric call within one statement. Keys built from variables are skipped.
        foreach (string file in Directory.GetFiles(SourceDir(), "*.cs"))
            foreach (Match m in Regex.Matches(File.ReadAllText(file), @"(GetTextValue|NotificationGeneric)\([^;""]*""(\w+)""\)"))
                keys.Add(m.Groups[2].Value);
        // Guards against the pattern silently finding nothing. The message lists the keys it
        // found.
        Assert.True(keys.Count >= 10, string.Join(",", keys));

        foreach (string key in keys)
            Assert.False(string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(key)), key);
        // Every boost item type must also have a non-empty description.
        foreach (GameItem.BoostItemType boost in Enum.GetValues(typeof(GameItem.BoostItemType)))
            Assert.False(string.IsNullOrEmpty(GameItem.GetDescriptionForBoostItem(boost)), boost.ToString());
    }

    [Fact]
    public void J28_SceneChangesSetStatusAndLoadScene()
    {
        TestWorld.Fresh();
        // LoadScene remembers the first name as the back scene and activates the second.
        Gm.LoadScene("GameScene", "PlayScene");
        Assert.Equal(("GameScene", "PlayScene"), (Gm.backSceneName, SceneManager.GetActiveScene().name));

        var changes = new (Action go, GameManager.LevelSelectStatus status)[]
        {
            (Gm.LevelUpContinue, GameManager.LevelSelectStatus.levelup_play_status),
            (Gm.RetryPlay, GameManager.LevelSelectStatus.retry_play_status),
            (Gm.GotoLevelSelectScene, GameManager.LevelSelectStatus.enter_status),
        };
        foreach (var change in changes)
        {
            // Each case starts from PlayScene with a different status, so the assertions prove the
            // call both set the status and loaded level select.
            SceneManager.LoadScene("PlayScene");
            Gm.level_select_status = GameManager.LevelSelectStatus.open_package_status;
            change.go();
            Assert.Equal(change.status, Gm.level_select_status);
            Assert.Equal(("StartScene", "LevelSelectScene"), (Gm.backSceneName, SceneManager.GetActiveScene().name));
        }
    }
}
