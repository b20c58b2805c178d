using SmartLocalization;

public class GameItem
{
    /// <summary>
    /// The first four are the stocked play items (saved under their numbers 1 to 4); the rest are
    /// end-of-game offers and effects.
    /// </summary>
    public enum ItemType
    {
        remove_one_flower = 1,
        scissor_flower = 2,
        count_plus_item = 3,
        bomb_item = 4,
        more_move,
        more_time,
        more_flower_after_end,
        pollen_sac,
        bomb
    }

    /// <summary>
    /// The order matches RuleManager.boostItemChance, which is indexed by these values.
    /// </summary>
    public enum BoostItemType
    {
        more_move = 0,
        more_time,
        fairy_chance_inc_1,
        fairy_chance_inc_2,
        max_bonus_appear,
        bonus_appear_chance_twice,
        all_coin_flower,
        coin_chance_inc_1,
        coin_chance_inc_2,
        score_chance_1,
        score_chance_2,
        total_score_inc,
        more_flower_after_end
    }

    public ItemType item_type = ItemType.remove_one_flower;
    public string item_name = string.Empty;
    public int item_count = 0;
    public bool consumable = true;

    /// <summary>
    /// The language key is lblBoost_ plus the boost's name, e.g. lblBoost_more_move.
    /// </summary>
    public static string GetDescriptionForBoostItem(BoostItemType boost)
    {
        return LanguageManager.Instance.GetTextValue("lblBoost_" + boost.ToString());
    }
}
