/*
 * Keeps the player's persistent profile and the shop rules as static state: the signed-in user's
 * identity, audio switches, level progress, per-level records and owned item counts. The user_*
 * property setters write both their backing field and virtualFrindInfoForPlayer, so that object
 * follows the player's identity as it changes. Audio flags go to and from SecurePlayerPrefs under
 * the MusicOFF and SoundOFF keys, and item counts are saved through GameManager after each use or
 * gain. Coin and diamond prices come from JSStoreConstants or from formulas here, and balances are
 * read from JSManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameSetting
{
    public enum GameOverType
    {
        none,
        OutOfMove,
        OutOfTime,
        FullBoard
    }

    /// <summary>
    /// Keyed by string, but GetFriendInfo searches the values by their user_id rather than looking
    /// up the key.
    /// </summary>
    public static Dictionary<string, FriendInfo> friendInfoList = new Dictionary<string, FriendInfo>();

    /// <summary>
    /// These defaults are not copied into virtualFrindInfoForPlayer; that object gets values only
    /// when a setter runs.
    /// </summary>
    private static string _user_first_name = "Guest";
    private static string _user_last_name = "Guest";
    private static string _user_id = "Guest";
    private static string _user_email = "guest@guest.com";
    private static string _user_photo_url = string.Empty;
    private static Texture _userPhotoTexture = null;

    public static FriendInfo virtualFrindInfoForPlayer = new FriendInfo();

    /// <summary>
    /// Unlike most members this is an instance method, although it reads only static data. It scans
    /// the values linearly, returns the first whose user_id equals id, and returns null when none
    /// match.
    /// </summary>
    public FriendInfo GetFriendInfo(string id)
    {
        foreach (KeyValuePair<string, FriendInfo> keyValue in friendInfoList)
        {
            FriendInfo info = keyValue.Value;
            if (info.user_id == id)
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on each record's level field with a linear scan and returns the first hit or null,
    /// whereas GetLevelPlayStar and IsCompleted index records by position level - 1.
    /// </summary>
    public static LevelPlayRecord GetRecordedData(int level)
    {
        for (int i = 0; i < records.Count; ++i)
        {
            if (records[i].level == level)
            {
                return records[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Each setter stores the value and mirrors it into the matching field of
    /// virtualFrindInfoForPlayer.
    /// </summary>
    public static string user_first_name
    {
        set
        {
            _user_first_name = value;
            virtualFrindInfoForPlayer.user_first_name = _user_first_name;
        }
        get
        {
            return _user_first_name;
        }
    }

    public static string user_last_name
    {
        set
        {
            _user_last_name = value;
            virtualFrindInfoForPlayer.user_last_name = _user_last_name;
        }
        get
        {
            return _user_last_name;
        }
    }

    public static string user_id
    {
        set
        {
            _user_id = value;
            virtualFrindInfoForPlayer.user_id = _user_id;
        }
        get
        {
            return _user_id;
        }
    }

    public static string user_email
    {
        set
        {
            _user_email = value;
            virtualFrindInfoForPlayer.user_email = _user_email;
        }
        get
        {
            return _user_email;
        }
    }

    public static string user_photo_url
    {
        set
        {
            _user_photo_url = value;
            virtualFrindInfoForPlayer.user_photo_url = _user_photo_url;
        }
        get
        {
            return _user_photo_url;
        }
    }

    public static Texture userPhotoTexture
    {
        set
        {
            _userPhotoTexture = value;
            virtualFrindInfoForPlayer.user_photo_texture = _userPhotoTexture;
        }
        get
        {
            return _userPhotoTexture;
        }
    }

    /// <summary>
    /// Levels per package; IncreaseLevel and NeedNextPackage cap progress at maxPackage * 20, so
    /// with two packages the limit is level 40.
    /// </summary>
    public static readonly int MAX_LEVELS_IN_PACKAGE = 20;
    public static readonly int FB_LOGIN_REWARD_COIN = 1000;
    public static readonly int FB_LOGIN_REWARD_DIAMOND = 5;

    public static string version = "1.0";
    public static bool isMuteMusic = false;
    public static bool isMuteSoundEffect = false;

    public static int maxLevel = 1;
    public static int maxPackage = 1;//지금까지 나온 패키지룰 모두 Open해주긴 하지만, 이걸 따로 빼서 저장해놔서(?), 맥스하트 늘리기 아이템의 지속 적용여부등에 사용하자.
    public static int curLevel = 1;
    public static int curBonusPack = 1;

    public static int heart = GameManager.MAX_HEART_COUNT;
    public static DateTime lastBragTime = new DateTime();
    public static DateTime lastInvitePopupTime = new DateTime();

    public static DateTime loseTime = DateTime.Now;
    public static int bestScore = 0;
    public static int totalScore = 0;
    public static int bestCombo = 0;

    public static int background_sound_index = 0;

    /// <summary>
    /// GetLevelPlayStar and IsCompleted expect the record for level n at index n - 1.
    /// </summary>
    public static List<LevelPlayRecord> records = new List<LevelPlayRecord>();

    /// <summary>
    /// Keyed by the integer value of GameItem.ItemType.
    /// </summary>
    public static Dictionary<int, GameItem> owned_items = new Dictionary<int, GameItem>();

    /// <summary>
    /// Each toggle stores the flag and then persists both audio settings at once.
    /// </summary>
    public static void MuteMusic(bool isMute)
    {
        isMuteMusic = isMute;
        UpdateGameEnvSetting();
    }

    public static void MuteSound(bool isMute)
    {
        isMuteSoundEffect = isMute;
        UpdateGameEnvSetting();
    }

    /// <summary>
    /// 1 means muted and 0 means audible. Both keys are written on every call, so toggling one
    /// setting also rewrites the other.
    /// </summary>
    public static void UpdateGameEnvSetting()
    {
        if (isMuteMusic)
        {
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("MusicOFF", 1);
        }
        else
        {
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("MusicOFF", 0);
        }

        if (isMuteSoundEffect) 
        {
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("SoundOFF", 1);
        }
        else
        {
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("SoundOFF", 0);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key reads as 0, which means audible, and any nonzero stored value counts as muted.
    /// </summary>
    public static void LoadEnvSetting()
    {
        int nValue = 0;
        nValue = SecPlayerPrefs.SecurePlayerPrefs.GetInt("MusicOFF", 0);
        if (nValue == 0)
        {
            isMuteMusic = false;
        }
        else 
        {
            isMuteMusic = true;
        }

        nValue = SecPlayerPrefs.SecurePlayerPrefs.GetInt("SoundOFF", 0);
        if (nValue == 0)
        {
            isMuteSoundEffect = false;
        }
        else
        {
            isMuteSoundEffect = true;
        }
    }

    /// <summary>
    /// With 5 records, level 6 gives 0 through the count check, and level 5 returns
    /// records[4].star. A null entry also gives 0.
    /// </summary>
    public static int GetLevelPlayStar(int level)
    {
        if (records.Count < level)
        {
            return 0;
        }

        if (records[level - 1] != null)
        {
            return records[level - 1].star;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A level counts as completed once its record has a score above zero.
    /// </summary>
    public static bool IsCompleted(int level)
    {
        if (records.Count < level)
        {
            return false;
        }

        if (records[level - 1] != null)
        {
            return (records[level - 1].score > 0) ? true : false;
        }
        else
        {
            return false;
        }        
    }

    

    /// <summary>
    /// Returns true whenever the item type has an entry, whatever its count. A positive count drops
    /// by one, zero stays zero, and then the items are saved.
    /// </summary>
    public static bool UseItem(GameItem.ItemType item_type)
    {
        GameItem item = null;

        if (owned_items.ContainsKey((int)item_type))
        {
            owned_items.TryGetValue((int)item_type, out item);

            if (item.item_count > 0)
            {
                item.item_count--;
            }
            else
            {
                item.item_count = 0;
            }

            owned_items[(int)item_type] = item;

            Singleton<GameManager>.Instance.SaveGameItems();
            return true;
        }
        else
        { 
            return false;
        }
    }

    /// <summary>
    /// Types that have no entry in owned_items report 0.
    /// </summary>
    public static int GetItemCount(GameItem.ItemType item_type) 
    {
        GameItem item = null;

        if (owned_items.ContainsKey((int)item_type))
        {
            owned_items.TryGetValue((int)item_type, out item);
            return item.item_count;
        }

        return 0;
    }

    // 아이템 획득.
    public static void IncreaseGameItem(GameItem.ItemType item_type)
    {
        GameItem item = null;

        if (owned_items.ContainsKey((int)item_type))
        {
            owned_items.TryGetValue((int)item_type, out item);
            item.item_count++;

            owned_items[(int)item_type] = item;
            Singleton<GameManager>.Instance.SaveGameItems();
        }
    }

    // 레벨 획득
    public static bool IncreaseLevel()
    {
        if(maxLevel + 1 <= maxPackage*MAX_LEVELS_IN_PACKAGE)
        {
            maxLevel++;
            Singleton<GameManager>.Instance.LogScreen("[LevelUp: " + maxLevel.ToString()+" ]");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decides from curLevel rather than maxLevel: curLevel 20 with one package gives 21 &gt; 20,
    /// so a further package is needed.
    /// </summary>
    public static bool NeedNextPackage()
    {
        if (curLevel+1 <= maxPackage*MAX_LEVELS_IN_PACKAGE)
        {
            return false;
        }

        return true;
    }

    // Shop
    public static int GetItemPriceForCoin(GameItem.ItemType item_type)
    {
        if (item_type == GameItem.ItemType.remove_one_flower)
        {
            return JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.BALL);
        }

        if (item_type == GameItem.ItemType.scissor_flower)
        {
            return JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MOUSE);
        }

        if (item_type == GameItem.ItemType.count_plus_item)
        {
            return JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.FEEDER);
        }

        if (item_type == GameItem.ItemType.bomb_item)
        {
            return JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.MEDAL);
        }

        return -1;
    }

    public static int GetBoostItemPriceForCoin()
    {
        return JSStoreConstants.softItemsCoins(JSStoreConstants.softItems.LUCKYBOX);
    }

    public static bool CanGenerateBoostItem()
    {
        if (Singleton<JSManager>.Instance.getCoins() >= GetBoostItemPriceForCoin())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// When the balance is short, the method returns false and spends nothing. Otherwise it deducts
    /// the price by adding its negative and then refreshes the profile data.
    /// </summary>
    public static bool UseBoostItem(GameItem.BoostItemType boostItem)
    {
        if (!CanGenerateBoostItem())
        {
            return false;
        }

        Singleton<JSManager>.Instance.addCoins(-GetBoostItemPriceForCoin());
        Singleton<GameManager>.Instance.UpdateProfileData();

        return true;
    }

    /// <summary>
    /// Prices rise with the package tier (curLevel / 20 in integer division) and with
    /// end_reply_count, which ResetGamePlayInformation sets back to 0. For curLevel 45 and one
    /// reply, the tier is 2, so more_move and more_time cost 1 + 4 + 3 = 8, and
    /// more_flower_after_end costs 3 + 6 + 5 = 14. Other types get -1.
    /// </summary>
    public static int GetItemPriceForDiamond(GameItem.ItemType item_type)
    {
        int price = 1;
        if (item_type == GameItem.ItemType.more_move)
        {
            price = 1 + (curLevel / MAX_LEVELS_IN_PACKAGE) * 2 + GamePlaySetting.end_reply_count * 3;
            return price;
        }

        if (item_type == GameItem.ItemType.more_flower_after_end)
        {
            price = 3 + (curLevel / MAX_LEVELS_IN_PACKAGE) * 3 + GamePlaySetting.end_reply_count * 5;
            return price;
        }

        if (item_type == GameItem.ItemType.more_time)
        {
            price = 1 + (curLevel / MAX_LEVELS_IN_PACKAGE) * 2 + GamePlaySetting.end_reply_count * 3;
            return price;
        }

        return -1;
    }

    public static bool CanPurchaseItemUsingCoin(GameItem.ItemType item_type)
    {
        int price = GetItemPriceForCoin(item_type);
        if (price == -1)
        {
            return false;
        }

        if (Singleton<JSManager>.Instance.getCoins() >= price)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Diamond prices are compared against the crystal balance from JSManager.
    /// </summary>
    public static bool CanPurchaseItemUsingDiamond(GameItem.ItemType item_type)
    {
        int price = GetItemPriceForDiamond(item_type);
        if (price == -1)
        {
            return false;
        }

        if (Singleton<JSManager>.Instance.getCrystals() >= price)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The package number is cast to the store's unlock enum to look up its price. A purchase is
    /// allowed only when the coins cover that price and the number is at most 5.
    /// </summary>
    public static bool CanPurchasePackageItem(int pack_number)
    {

        int price = JSStoreConstants.getPackagePrice((JSStoreConstants.packageToUnlock)pack_number);

        if (Singleton<JSManager>.Instance.getCoins() >= price && pack_number <= 5)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Values are cut short rather than rounded: 12,500,000 shows as "12M", 2,345,678 as "2345K",
    /// and 99,999 as "99999", because the K form starts at 100,000.
    /// </summary>
    public static string FormatCoin()
    {
        string temp = "0";
        int coinValue = Singleton<JSManager>.Instance.getCoins();
        if (coinValue >= 10000000)
        {
            coinValue = coinValue / 1000000;
            temp = coinValue.ToString() + "M";
        }
        else if (coinValue >= 100000)
        {
            coinValue = coinValue / 1000;
            temp = coinValue.ToString() + "K";
        }
        else 
        {
            temp = coinValue.ToString();
        }

        return temp;
    }
}
