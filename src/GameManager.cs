/*
 * Keeps the guest player's progress in SecurePlayerPrefs under keys built from one prefix and
 * mirrors it into static GameSetting fields. That progress covers levels, packages, hearts,
 * scores, item counts, per-level records and per-friend heart mail times. LoadProfileDataFromLocal
 * fills GameSetting, creating default data on first run. Gameplay and purchase methods change
 * GameSetting and then call UpdateProfileData, which writes everything back and calls
 * PlayerPrefs.Save. Hearts regenerate one per HEART_UPDATETIME, counted from GameSetting.loseTime,
 * which CheckHeartUpdate moves forward as hearts are granted. OnPlayGame starts the load path:
 * flags are set, a coroutine reads the profile, then the level select scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using SecPlayerPrefs;
using SmartLocalization;


public class GameManager : Singleton<GameManager> {

    /// <summary>
    /// Tells the level select scene how it was entered; set just before the scene is loaded.
    /// </summary>
    public enum LevelSelectStatus
    {
        enter_status = 0,
        retry_play_status = 1,
        ready_open_package_status = 2,
		levelup_play_status = 3,
		open_package_status = 4,
        retry_bonus_play_status = 5,
        end_bonus_play_status = 6
    }

    /// <summary>
    /// Every profile key starts with this prefix, returned by GetPrefixeString.
    /// </summary>
    public static readonly string GUEST_PREFIX = "CuteCats_Guest";                           // Guest Profile Data Prefix
    public static readonly string MAX_PACKAGE = "CuteCats_MaxPackage";                    // Max Package Index in Guest Profile Data
    public static readonly string MAX_LEVEL = "CuteCats_MaxLevel";                       // Max Level Number in Guest Profile Data
    public static readonly string IS_FIRST_FB_LOGIN = "CuteCats_IsFirstFBLogin";
    public static readonly string CUR_LEVEL = "PickFlowr_CurLevel";
    public static readonly string LEVEL_RECORD_NUMBER = "CuteCats_Level_Record_number";  // Playing History Count in Guest FB Profile Data
    /// <summary>
    /// The level number is appended to these two keys, one score and one star value per level.
    /// </summary>
    public static readonly string LEVEL_RECORD_SCORE = "CuteCats_Level_Score_";         // Score of level N in Guest FB Profile Data
    public static readonly string LEVEL_RECORD_STAR = "CuteCats_Level_Star_";            // Star of level N in Guest FB Profile Data

    /// <summary>
    /// The item type number is appended to these three keys, one set per item type.
    /// </summary>
    public static readonly string ITEM_DATA_NAME = "CuteCats_Item_Name_";                   // Game Item Name in Guest FB Profile Data
    public static readonly string ITEM_DATA_COUNT = "CuteCats_Item_Count_";                 // Game Item Count in Guest FB Profile Data
    public static readonly string ITEM_DATA_CONSUMABLE = "CuteCats_Item_Consumable_";       // Consumable Info of Game Item in Guest FB Profile Data

    public static readonly string HEART_COUNT = "CuteCats_Heart Count";
    public static readonly string LAST_LOST_TIME = "CuteCats_Last_Lost_time";
    public static readonly string LAST_BRAG = "CuteCats_Last_Brag";
    public static readonly string LAST_INVITE_TIME = "CuteCats_Last_Brag";
    public static readonly string BEST_SCORE = "CuteCats_best_score";
    public static readonly string BEST_COMBO = "CuteCats_best_combo";
    public static readonly string TOTAL_SCORE = "CuteCats_total_score";


    public static readonly string INBOX_COUNT = "CuteCats_Inbox_Count";                // Inbox Mail Count in Guest FB Profile Data
    public static readonly string MAIL_TYPE = "CuteCats_Mail_Type_";                   // Inbox Mail Type in Guest FB Profile Data
    public static readonly string MAIL_FROM = "CuteCats_Mail_From_";                   // Inbox Mail From FB ID in Guest FB Profile Data
    public static readonly string MAIL_TO = "CuteCats_Mail_To_";                       // Inbox Mail To FB ID in Guest FB Profile Data
    public static readonly string MAIL_ID = "CuteCats_Mail_ID_";                       // Inbox Mail ID in Guest FB Profile Data
    public static readonly string MAIL_COUNT = "CuteCats_Mail_Count_";                 // Inbox Mail Count in Guest FB Profile Data
    public static readonly string MAIL_TEXT = "CuteCats_Mail_Text_";                   // Inbox Mail Text in Guest FB Profile Data

    public static readonly string FB_LOGIN_TIME = "CuteCats Facebook loginTime";


    /// <summary>
    /// All intervals are in milliseconds so they compare directly with TimeSpan.TotalMilliseconds,
    /// e.g. 24 * 3600 * 1000 = 86,400,000 for one day.
    /// </summary>
    public static readonly double FB_BRAG_INTERVAL = 7 * 24 * 3600 * 1000;  // 1 weeks
    public static readonly double REQUEST_INTERVAL = 24 * 3600 * 1000;
    public static readonly double SEND_INTERVAL = 24 * 3600 * 1000;
    public static readonly double BRAG_INTERVAL = 3 * 24 * 3600 * 1000;
    public static readonly double INVITE_INTERVAL = 24 * 3600 * 1000;

    /// <summary>
    /// Per-friend key suffixes; the full key is prefix + "_" + friendId + "_" + suffix.
    /// </summary>
    public static readonly string HEART_REQUEST = "HeartRequestTime";  // send heart request recently
    public static readonly string HEART_SEND = "HeartSendTime";  // send heart recently

    /// <summary>
    /// 600,000 ms, so one heart returns for every full 10 minutes since GameSetting.loseTime.
    /// </summary>
    public static readonly int HEART_UPDATETIME = (10 * 60 * 1000); // update hearts every 10 mins
    public static readonly int MAX_HEART_COUNT = 5;               // max count of hearts

    public bool isLoginGameCenter;
    public bool isLoginProgressing;
    public bool isConnectiongFB;
    public bool isOpenLevelSelectDialog;
    public bool isDisableLevelSelect;

    /// <summary>
    /// Scene recorded by LoadScene as the one to go back to.
    /// </summary>
    public string backSceneName = "StartScene";
    public LevelSelectStatus level_select_status;

    // Get game version
    public string GetVersion()
    {
        return "2.0"; // Game Version
    }

    public bool IsLoadingData { get; set; }
    public string LoadingMessage { get; set; }
    public float LoadingProgressValue { get; set; }
    public string ErrorMessage { get; set; }

    // Start Loading data
    public void StartLoadingData()
    {
        // Resets the loading state and blocks level selection until FinishLoadingData runs.
        Util.Log("Start to load profile data");

        ErrorMessage = null;
        LoadingMessage = string.Empty;
        LoadingProgressValue = 0.0f;
        IsLoadingData = true;

        Singleton<GameManager>.Instance.isDisableLevelSelect = true;
    }

    // Finish Loading Profile Data
    public void FinishLoadingData()
    {
        // Progress is forced to 1 even if the counter stopped short, and level selection is
        // unblocked.
        IsLoadingData = false;
        LoadingProgressValue = 1.0f;

        Singleton<GameManager>.Instance.isDisableLevelSelect = false;

        Util.Log("Finish to load profile data");
    }

    public string GetPrefixeString()
    {
        return GUEST_PREFIX;
    }

    // Create Profile Data in Player Preference
    public void CreateProfileData()
    {
        // Writes first-run defaults: level 1 reached and current, full hearts, zero scores, and
        // the heart timer started now.
        string prefix = GetPrefixeString();

        // Stored as 0, but on load the package index is derived from maxLevel; with maxLevel 1, (1
        // - 1) / N + 1 gives package 1.
        SecurePlayerPrefs.SetInt(prefix + MAX_PACKAGE, 0);                       // Save maximun package index
        SecurePlayerPrefs.SetInt(prefix + MAX_LEVEL, 1);                       // Save maximun level number
        SecurePlayerPrefs.SetInt(prefix + CUR_LEVEL, 1);                       // Save current level number
        SecurePlayerPrefs.SetInt(prefix + HEART_COUNT, MAX_HEART_COUNT);
        SecurePlayerPrefs.SetInt(prefix + BEST_SCORE, 0);
        SecurePlayerPrefs.SetInt(prefix + TOTAL_SCORE, 0);
        SecurePlayerPrefs.SetInt(prefix + BEST_COMBO, 0);
        // Saved as text with DateTime.ToString, so the current culture's format is used and it is
        // parsed back with Convert.ToDateTime.
        SecurePlayerPrefs.SetString(prefix + LAST_LOST_TIME, System.DateTime.Now.ToString());

      
        // Save Playerpref data.
        PlayerPrefs.Save();
    }

    // Load Profile Data From Local
    public void LoadProfileDataFromLocal()
    {
        string prefix = GetPrefixeString();

        // The MAX_PACKAGE key marks whether a profile exists; if it is absent, defaults are
        // created before reading.
        if (!SecurePlayerPrefs.HasKey(prefix + MAX_PACKAGE))
        {
            CreateProfileData();
        }

        GameSetting.maxPackage = SecurePlayerPrefs.GetInt(prefix + MAX_PACKAGE, 1);      // Get maximun package index
        GameSetting.maxLevel = SecurePlayerPrefs.GetInt(prefix + MAX_LEVEL, 1); ;      // Get maximun level number

        // Package index implied by the highest level. With 20 levels per package and maxLevel 21,
        // (21 - 1) / 20 + 1 = 2. The stored value is only ever raised by this, never lowered.
        int rightMaxPackageIndex = (GameSetting.maxLevel - 1) / GameSetting.MAX_LEVELS_IN_PACKAGE + 1;
        if (rightMaxPackageIndex > GameSetting.maxPackage)
        {
            GameSetting.maxPackage = rightMaxPackageIndex;
        }

        GameSetting.curLevel = SecurePlayerPrefs.GetInt(prefix + CUR_LEVEL, 1); // Get current level number

      
        // Must follow the maxLevel read, because records are loaded for levels 1 to maxLevel.
        LoadLevelPlayRecordData();  // Load Play Record

        //// Get data from local
        GameSetting.heart = SecurePlayerPrefs.GetInt(prefix + HEART_COUNT, MAX_HEART_COUNT);
        GameSetting.bestScore = SecurePlayerPrefs.GetInt(prefix + BEST_SCORE, 0);
        GameSetting.bestCombo = SecurePlayerPrefs.GetInt(prefix + BEST_COMBO, 0);
        GameSetting.totalScore = SecurePlayerPrefs.GetInt(prefix + TOTAL_SCORE, 0);

        // A missing key falls back to now, so the heart timer starts fresh.
        string last_lost = SecurePlayerPrefs.GetString(prefix + LAST_LOST_TIME, System.DateTime.Now.ToString());

        try
        {
            System.DateTime dt = System.Convert.ToDateTime(last_lost);
            GameSetting.loseTime = dt;
        }
        catch (System.Exception e)
        {
            // An unparsable time restarts the heart timer from now instead of stopping the load.
            GameSetting.loseTime = System.DateTime.Now;

            Util.LogError(e.ToString());
        }

        // Item counts are loaded last; they do not depend on the values above.
        LoadGameItems();  // Load Game Item Data
    }

    // Update Profile Data
    public void UpdateProfileData()
    {
        string prefix = GetPrefixeString();

        /// Check Max Package index correct
        int rightMaxPackageIndex = (GameSetting.maxLevel - 1) / GameSetting.MAX_LEVELS_IN_PACKAGE + 1;
        // Same package correction as on load, so the saved package index never trails maxLevel.
        if (rightMaxPackageIndex > GameSetting.maxPackage)
        {
            GameSetting.maxPackage = rightMaxPackageIndex;
        }

        SecurePlayerPrefs.SetInt(prefix + MAX_PACKAGE, GameSetting.maxPackage);    // Save maximun package index
        SecurePlayerPrefs.SetInt(prefix + MAX_LEVEL, GameSetting.maxLevel);       // Save maximun level number
        SecurePlayerPrefs.SetInt(prefix + CUR_LEVEL, GameSetting.curLevel);      // Save current level number

        SecurePlayerPrefs.SetInt(prefix + HEART_COUNT, GameSetting.heart);
        SecurePlayerPrefs.SetInt(prefix + BEST_SCORE, GameSetting.bestScore);
        SecurePlayerPrefs.SetInt(prefix + TOTAL_SCORE, GameSetting.totalScore);
        SecurePlayerPrefs.SetInt(prefix + BEST_COMBO, GameSetting.bestCombo);
        // Stored as text in the current culture's format, matching the parse in
        // LoadProfileDataFromLocal.
        SecurePlayerPrefs.SetString(prefix + LAST_LOST_TIME, GameSetting.loseTime.ToString());

        // Item data is written before the single PlayerPrefs.Save below flushes everything.
        SaveGameItems(); // Save Game Item Data
      
        // Save Playerpref data.
        PlayerPrefs.Save();
    }

    // Update Profile Data when game win in level
    public void UpdateWhenGameWin(int level)
    {

        // SaveLevelPlayRecord ignores levels above GameSetting.maxLevel, so any raise of maxLevel
        // for this win must already be in GameSetting.
        UpdateProfileData();

        // Stores this level's score and star count from the finished play.
        SaveLevelPlayRecord( level, GamePlaySetting.play_score, LevelManager.Instance().GetCurrentStar());
    
        LogScreen( "MaxLevel-" + GameSetting.maxLevel.ToString());
    }

    
    // Update Inventory In Game Play
    public void UpdateInventoryWithFB()
    {
        UpdateProfileData();
    }

    /// <summary>
    /// Returns true when at least REQUEST_INTERVAL has passed since the last heart request to this
    /// friend, when no time is stored, or when the stored time cannot be parsed.
    /// </summary>
    public bool CanSendMailForHeartRequest(string friendId)
    {
        // Gives keys such as "CuteCats_Guest_123_HeartRequestTime" for friend "123".
        string prefix = GetPrefixeString() + "_" ;

        string key = prefix + friendId + "_" + HEART_REQUEST;

        string lastTimeStr = "";
        System.DateTime lastTime;

        // A missing key defaults to DateTime.MinValue, so the elapsed time is huge and the check
        // passes.
        lastTimeStr = SecurePlayerPrefs.GetString(key, System.DateTime.MinValue.ToString()); // heart request time

        try
        {
            lastTime = System.Convert.ToDateTime(lastTimeStr);
            System.TimeSpan diffSpan = System.DateTime.Now - lastTime;

            double elapsedMilliseconds = diffSpan.TotalMilliseconds;

            if (elapsedMilliseconds >= REQUEST_INTERVAL)
            {
                return true;
            }
        }
        catch (System.Exception e)
        {
            // A bad stored time allows the request rather than blocking it forever.
            Util.LogError(e.ToString());

            return true;
        }

        return false;

    }


    /// <summary>
    /// Records now as the last request time, which starts the one-day wait checked above.
    /// </summary>
    public void SaveHeartRequestTime(string friendId)
    {
        string prefix = GetPrefixeString() + "_" ;
        string key = prefix + friendId + "_" + HEART_REQUEST;


        SecurePlayerPrefs.SetString(key, System.DateTime.Now.ToString());

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same rule as CanSendMailForHeartRequest but with the HEART_SEND key and SEND_INTERVAL.
    /// </summary>
    public bool CanSendMailForHeartSending(string friendId)
    {
        string prefix = GetPrefixeString() + "_" ;
        string key = prefix + friendId + "_" + HEART_SEND;

        string lastTimeStr = "";
        System.DateTime lastTime;

        lastTimeStr = SecurePlayerPrefs.GetString(key, System.DateTime.MinValue.ToString()); // send heart time

        try
        {
            lastTime = System.Convert.ToDateTime(lastTimeStr);
            System.TimeSpan diffSpan = System.DateTime.Now - lastTime;

            double elapsedMilliseconds = diffSpan.TotalMilliseconds;

            if (elapsedMilliseconds >= SEND_INTERVAL)
            {
                return true;
            }
        }
        catch (System.Exception e)
        {
            Util.LogError(e.ToString());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Records now as the last heart sent to this friend and flushes it at once.
    /// </summary>
    public void SaveHeartSendTime(string friendId)
    {
        string prefix = GetPrefixeString() + "_" ;
        string key = prefix + friendId + "_" + HEART_SEND;

        SecurePlayerPrefs.SetString(key, System.DateTime.Now.ToString());

        PlayerPrefs.Save();
    }


    /// <summary>
    /// Rebuilds GameSetting.records with one entry per level from 1 to maxLevel; unplayed levels
    /// read as score 0 and star 0.
    /// </summary>
    public void LoadLevelPlayRecordData()
    {
        string prefix = GetPrefixeString();

        // Cleared first so reloading does not append duplicates.
        GameSetting.records.Clear();
     
       
        for (int level = 1; level <= GameSetting.maxLevel; ++level)
        {
            LevelPlayRecord record = new LevelPlayRecord();
            record.level = level;
            record.score = SecurePlayerPrefs.GetInt(prefix + LEVEL_RECORD_SCORE + level.ToString(), 0);
            record.star = SecurePlayerPrefs.GetInt(prefix + LEVEL_RECORD_STAR + level.ToString(), 0);
            GameSetting.records.Add(record);
        }
    }

    /// <summary>
    /// Keeps the best result per level and then reloads all records into GameSetting.
    /// </summary>
    public void SaveLevelPlayRecord(int level, int score, int star)
    {
        string prefix = GetPrefixeString();


        // Levels above maxLevel have no record slot and are ignored.
        if (GameSetting.maxLevel < level)
        {
            return;                                         // Invalid Request
        }

        LevelPlayRecord record = new LevelPlayRecord();
        record.level = level;
        record.score = SecurePlayerPrefs.GetInt(prefix + LEVEL_RECORD_SCORE + level.ToString(), 0);
        record.star = SecurePlayerPrefs.GetInt(prefix + LEVEL_RECORD_STAR + level.ToString(), 0);
        Util.Log("Update score = " + level.ToString() + ", " + record.score.ToString() + "," + score.ToString());
        Util.Log("ah star ? = " + record.star.ToString() + ", " + star.ToString());
        // Writes only when the new score ties or beats the stored one. Stored 1200 with 3 stars,
        // new 1500 with 2 stars: saves 1500 and keeps 3 stars. A lower score leaves both values
        // unchanged even if its star count is higher.
        if (record.score <= score)
        {

            SecurePlayerPrefs.SetInt(prefix + LEVEL_RECORD_SCORE + level.ToString(), score);
            SecurePlayerPrefs.SetInt(prefix + LEVEL_RECORD_STAR + level.ToString(), star >= record.star ? star : record.star);
            PlayerPrefs.Save();
        }

        // Refreshes the in-memory list so it matches what is stored.
        LoadLevelPlayRecordData();
    }

    /// <summary>
    /// Loads item types 1 to 4 into GameSetting.owned_items, keyed by the type number.
    /// </summary>
    public void LoadGameItems()
    {
        string prefix = GetPrefixeString();

        // Cleared first because Dictionary.Add throws on a key that is already present.
        GameSetting.owned_items.Clear();

        for (int item_type = 1; item_type <= 4; ++item_type)
        {
            GameItem item = new GameItem();

            item.item_type = (GameItem.ItemType) item_type;

            item.item_name = SecurePlayerPrefs.GetString(prefix + ITEM_DATA_NAME + item_type.ToString(), string.Empty);

            // A type never saved starts with a count of 5.
            item.item_count = SecurePlayerPrefs.GetInt(prefix + ITEM_DATA_COUNT + item_type.ToString(), 5);
           
            // Stored 0 means consumable and 1 means not, so a missing key reads as consumable.
            item.consumable = (SecurePlayerPrefs.GetInt(prefix + ITEM_DATA_CONSUMABLE + item_type.ToString(), 0) == 0 ? true : false);

            GameSetting.owned_items.Add(item_type, item);
        }
    }

    /// <summary>
    /// Checks type keys 0 to 10 and writes only those present in owned_items, so entries loaded by
    /// LoadGameItems (types 1 to 4) are the ones written.
    /// </summary>
    public void SaveGameItems()
    {
        string prefix = GetPrefixeString();

        for (int item_type = 0; item_type < 11; ++item_type)
        {
            GameItem item = null;
            if (GameSetting.owned_items.ContainsKey(item_type))
            {
                item = GameSetting.owned_items[item_type];
            }

            if (item == null)
            {
                continue;
            }

            SecurePlayerPrefs.SetString(prefix + ITEM_DATA_NAME + item_type.ToString(), item.item_name);
            SecurePlayerPrefs.SetInt(prefix + ITEM_DATA_COUNT + item_type.ToString(), item.item_count);
            // Inverse of the load mapping: consumable is stored as 0.
            SecurePlayerPrefs.SetInt(prefix + ITEM_DATA_CONSUMABLE + item_type.ToString(), (item.consumable ? 0 : 1));
        }

        // Save Playerpref data.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Remembers the scene to return to, then switches scenes through Unity's SceneManager.
    /// </summary>
    public void LoadScene( string backSceneName, string nextSceneName )
    {
        this.backSceneName = backSceneName;
        UnityEngine.SceneManagement.SceneManager.LoadScene( nextSceneName );
    }

    /// <summary>
    /// Each of the three entries below sets level_select_status first, so the level select scene
    /// sees how it was reached.
    /// </summary>
    public void LevelUpContinue()
    {
        level_select_status = LevelSelectStatus.levelup_play_status;
        LoadScene("StartScene", "LevelSelectScene");
    }

    public void RetryPlay() {
        
        level_select_status = LevelSelectStatus.retry_play_status;
        LoadScene("StartScene", "LevelSelectScene");
    }
    
    public void GotoLevelSelectScene() {
        level_select_status = LevelSelectStatus.enter_status;
        LoadScene("StartScene", "LevelSelectScene");
    }


    /// <summary>
    /// Takes one heart and saves it. At 0 it stays at 0 and nothing is saved.
    /// </summary>
    public void LoseHeart()
    {
        if (GameSetting.heart <= 0)
        {
            GameSetting.heart = 0;
            return;
        }
        else if (GameSetting.heart >= GameManager.MAX_HEART_COUNT)
        {
            // The regeneration timer starts when a heart is lost from a full count; losses below
            // full keep the running timer.
            GameSetting.loseTime = System.DateTime.Now;
        }
        GameSetting.heart -= 1;

        UpdateProfileData();

    }

    /// <summary>
    /// Adds one heart with a sound and saves it. When full, it only resets the timer, without sound
    /// or save.
    /// </summary>
    public void IncreaseHeart()
    {
        if (GameSetting.heart >= GameManager.MAX_HEART_COUNT)
        {
            GameSetting.loseTime = System.DateTime.Now;
            return;
        }
        SoundManager.PlaySound(SoundIndex.SoundIdx.effect_heart);
        GameSetting.heart += 1;
        UpdateProfileData();
    }

    /// <summary>
    /// Full means at or above MAX_HEART_COUNT.
    /// </summary>
    public bool IsFullHeart()
    {
        if (GameSetting.heart >= GameManager.MAX_HEART_COUNT)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a localized "full" label, or the mm:ss left until the next heart.
    /// </summary>
    public string GetCurrentHeartState() {

        string strState = string.Empty;
        if (IsFullHeart())
        {
            return LanguageManager.Instance.GetTextValue("lblHeartsFull");
        }

        System.TimeSpan diff = System.DateTime.Now.Subtract(GameSetting.loseTime);

        int left_milliseconds = 0;
        if (diff.TotalMilliseconds >= 0)
        {
            // The remainder is time already spent toward the next heart. 12 min 30 s after
            // loseTime: 750,000 % 600,000 = 150,000, so 450,000 ms are left and "07:30" is shown.
            left_milliseconds = (int)(diff.TotalMilliseconds % GameManager.HEART_UPDATETIME);
        }
        else
        {
            left_milliseconds = 0;
        }
        // A loseTime in the future counts as nothing spent, so "10:00" is shown.
        left_milliseconds = GameManager.HEART_UPDATETIME - left_milliseconds;
        int diffMin = (left_milliseconds / (1000 * 60)) % 60;
        int diffSec = (left_milliseconds / 1000) % 60;
        strState = string.Format("{0:00}:{1:00}", diffMin, diffSec);

        return strState;
    }

    /// <summary>
    /// Grants one heart per full HEART_UPDATETIME since loseTime and carries the leftover time
    /// forward.
    /// </summary>
    public void CheckHeartUpdate()
    {

        System.TimeSpan diff = System.DateTime.Now.Subtract(GameSetting.loseTime);

        // A loseTime later than now, such as after a clock change, grants nothing.
        if (diff.TotalMilliseconds < 0)
        {
            return;
        }

        // Truncating division: 25 minutes gives 1,500,000 / 600,000 = 2 hearts.
        int nIncreasableHeartCount = (int)(diff.TotalMilliseconds / GameManager.HEART_UPDATETIME);

        // Caps at MAX_HEART_COUNT. Heart 4 with 2 earned gives 5, not 6.
        if ( ( GameSetting.heart + nIncreasableHeartCount ) >= GameManager.MAX_HEART_COUNT && nIncreasableHeartCount > 0 )
        {
            GameSetting.heart = GameManager.MAX_HEART_COUNT;
            // loseTime moves forward only by the whole intervals used, so 25 minutes with 2 hearts
            // keeps a 5-minute remainder toward the next one.
            GameSetting.loseTime = GameSetting.loseTime.AddMilliseconds( (double)GameManager.HEART_UPDATETIME * nIncreasableHeartCount );

            UpdateProfileData();
        }
        else if( nIncreasableHeartCount > 0 )
        {
            // Below the cap: heart 2 with 2 earned gives 4, and loseTime advances 20 minutes.
            GameSetting.heart += nIncreasableHeartCount;
            GameSetting.loseTime = GameSetting.loseTime.AddMilliseconds( (double)GameManager.HEART_UPDATETIME * nIncreasableHeartCount );

            UpdateProfileData();
        }

    }

    /// <summary>
    /// Spends the heart's coin price for one heart; does nothing when hearts are full or coins are
    /// short.
    /// </summary>
    public void PurchaseHeart()
    {
        if (IsFullHeart())
        {
            return;
        }

        if (JSManager.Instance.getCoins() >= JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.HEART))
        {
            JSManager.Instance.addCoins(-JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.HEART));

            // IncreaseHeart saves the profile; the full-heart case was already excluded above.
            IncreaseHeart();

            LogScreen("[PurchaseHeart]");
        }
    }

    /// <summary>
    /// True when the coin balance is below the heart price.
    /// </summary>
    public bool IsLackForHeart()
    {


        if (JSManager.Instance.getCoins() < JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.HEART))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds coins, then saves the profile.
    /// </summary>
    public void PurchaseCoin(int coin_amount)
    {
        JSManager.Instance.addCoins( coin_amount );
        LogScreen("[PurchaseCoin : amount = " + coin_amount.ToString() + "]");
        UpdateProfileData();
    }

    /// <summary>
    /// Charges coins and adds the item only when GameSetting allows the purchase, then saves.
    /// </summary>
    public void PurchasePlayingGameItemUsingCoin(GameItem.ItemType item_type)
    {
        if (GameSetting.CanPurchaseItemUsingCoin(item_type))
        {
            JSManager.Instance.addCoins(-GameSetting.GetItemPriceForCoin(item_type));
            GameSetting.IncreaseGameItem(item_type);
            LogScreen("[PurchaseItem : type = " + item_type.ToString() + "]");

            UpdateProfileData();
        }
    }

    /// <summary>
    /// Same flow as the coin purchase, paid in crystals.
    /// </summary>
    public void PurchasePlayingGameItemUsingDiamond(GameItem.ItemType item_type)
    {
        if (GameSetting.CanPurchaseItemUsingDiamond(item_type))
        {
            JSManager.Instance.addCrystals(-GameSetting.GetItemPriceForDiamond(item_type));
            GameSetting.IncreaseGameItem(item_type);
            LogScreen("[PurchaseItem : type = " + item_type.ToString() + "]");

            UpdateProfileData();
        }
    }

    /// <summary>
    /// Buys the package after the highest owned one and moves maxLevel to its first level.
    /// </summary>
    public void PurchaseNextPackage()
    {
        int curMaxPackageIndex = GameSetting.maxPackage;

        if ( GameSetting.CanPurchasePackageItem( curMaxPackageIndex + 1 ) )
        {
            // The package number is cast to the store's package enum to look up its coin price.
            JSManager.Instance.addCoins(-JSStoreConstants.getPackagePrice((JSStoreConstants.packageToUnlock) (curMaxPackageIndex + 1)));

            GameSetting.maxPackage = curMaxPackageIndex + 1;
            // First level of the new package: package 3 with 20 levels per package gives (3 - 1) *
            // 20 + 1 = 41.
            GameSetting.maxLevel = ( GameSetting.maxPackage - 1 ) * GameSetting.MAX_LEVELS_IN_PACKAGE + 1;
            LogScreen("[PurchasePack: " + GameSetting.maxPackage.ToString() +" ] -> [LevelUp: "+ GameSetting.maxLevel.ToString() + " ]");

            UpdateProfileData();
        }

    }

    /// <summary>
    /// Resets level_select_status, blocks level selection, and runs the load coroutine, which
    /// enables selection again before the scene changes.
    /// </summary>
    public void OnPlayGame()
    {

        Singleton<GameManager>.Instance.level_select_status = GameManager.LevelSelectStatus.enter_status;

        Singleton<GameManager>.Instance.StartLoadingData();
        StartCoroutine(PlayGameRoutine());

    }

    IEnumerator PlayGameRoutine()
    {
        Singleton<GameManager>.Instance.LoadingMessage = "Loading data...";
        // The profile is read at once, in the coroutine's first frame; the loop below only moves
        // the progress value.
        Singleton<GameManager>.Instance.LoadProfileDataFromLocal();

        int loadingProgress = 0;
        // Progress grows by 0.01 per frame, so the loading value climbs over at least 100 frames
        // before finishing.
        while (loadingProgress < 100)
        {

            Singleton<GameManager>.Instance.LoadingProgressValue = loadingProgress / 100f;

            // Wait until next frame.   
            yield return null;

            ++loadingProgress;
        }

        // Must run before the scene load so level selection is enabled again.
        Singleton<GameManager>.Instance.FinishLoadingData();

        // For Start Play Game
        SceneManager.LoadScene("LevelSelectScene");

        yield break;
    }

    // Log
    public void LogScreen( string log )
    {
        // Goes through Util.Log.
        Util.Log(log);
    }
}
