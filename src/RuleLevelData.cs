using System.Xml.Serialization;
using System;

/// <summary>
/// Spawn odds in percent for one level. Bonus, Limit, Fairy, Lucky, Coin, Score, Bud and Seed are
/// separate rolls; the coin, score and colour tiers are cumulative cut-offs on one roll.
/// </summary>
[Serializable]
public class RuleLevelData
{
    [XmlAttribute("Bonus")]
    public int rule_bonus_chance;
    [XmlAttribute("Limit")]
    public int rule_limit_chance;
    [XmlAttribute("Fairy")]
    public int rule_fairy_chance;
    [XmlAttribute("Lucky")]
    public int rule_lucky_chance;
    [XmlAttribute("Coin")]
    public int rule_coin_chance;
    [XmlAttribute("Score")]
    public int rule_score_chance;
    [XmlAttribute("Coin100")]
    public int rule_coin100_chance;
    [XmlAttribute("Coin50")]
    public int rule_coin50_chance;
    [XmlAttribute("Coin20")]
    public int rule_coin20_chance;
    [XmlAttribute("Coin10")]
    public int rule_coin10_chance;
    [XmlAttribute("Score3")]
    public int rule_score3_chance;
    [XmlAttribute("Score2")]
    public int rule_score2_chance;
    [XmlAttribute("Score1")]
    public int rule_score1_chance;
    [XmlAttribute("Red")]
    public int rule_color_red_chance;
    [XmlAttribute("Pink")]
    public int rule_color_pink_chance;
    [XmlAttribute("White")]
    public int rule_color_white_chance;
    [XmlAttribute("Yellow")]
    public int rule_color_yellow_chance;
    [XmlAttribute("Bud")]
    public int rule_f_bud_chance;
    [XmlAttribute("Seed")]
    public int rule_f_seed_chance;
}
