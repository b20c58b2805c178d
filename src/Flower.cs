/*
 * Holds the XML-mapped data for board flowers, flower goals and combo goals. Each field marked
 * with XmlAttribute is read from or written to the named attribute, while fields marked XmlIgnore
 * keep the player's progress at run time and are never stored. The enums give each value an
 * XmlEnum name equal to its identifier, so the XML holds names and not numbers.
 */
using System.Xml.Serialization;
using System;

[Serializable]
public class ComboGoal
{
	/// <summary>
	/// Only the maximum combo is stored in XML, while curValue counts progress at run time.
	/// </summary>
	[XmlAttribute("MaxCombo")]
	public int maxComboValue;
	[XmlIgnoreAttribute]
	public int curValue;

	public ComboGoal()
	{ maxComboValue = curValue = 0; }

	/// <summary>
	/// curValue is not assigned here, so it keeps the int default of 0, the same as in the
	/// parameterless constructor.
	/// </summary>
	public ComboGoal(int combo)
	{ maxComboValue = combo; }
}

[Serializable]
public class Flower
{
	public enum FlowerKind
	{
		[XmlEnumAttribute("general")]
		general = 0x0,
		[XmlEnumAttribute("bunch")]
		bunch,
		[XmlEnumAttribute("stem")]
		stem,
		[XmlEnumAttribute("bomb")]
		bomb,
		[XmlEnumAttribute("pollen_sac")]
		pollen_sac,
		[XmlEnumAttribute("coin")]
		coin,
		[XmlEnumAttribute("score")]
		score,
		[XmlEnumAttribute("fairy")]
		fairy,
		[XmlEnumAttribute("lucky")]
		lucky,
		[XmlEnumAttribute("vine")]
		vine,
		[XmlEnumAttribute("flower_bud")]
		flower_bud,
		[XmlEnumAttribute("flower_seed")]
		flower_seed
	}

	public enum ColorType
	{
		[XmlEnumAttribute("none")]
		none = 0x0,
		[XmlEnumAttribute("all")]
		all,
		[XmlEnumAttribute("red")]
		red,
		[XmlEnumAttribute("pink")]
		pink,
		[XmlEnumAttribute("white")]
		white,
		[XmlEnumAttribute("yellow")]
		yellow,
		/// <summary>
		/// Has the explicit value -1, so it sits outside the 0 to 5 run of the other colours.
		/// </summary>
		[XmlEnumAttribute("non_pickable")]
		non_pickable = -1
	}

	/// <summary>
	/// The numbers are assigned explicitly and grouped by family: score bonuses 10 to 12, coin
	/// bonuses 20 to 23, and the diamond bonus 200.
	/// </summary>
	public enum BonusType
	{
		[XmlEnumAttribute("none")]
		none = 0x0,
		[XmlEnumAttribute("score_bonus_1")]
		score_bonus_1 = 10,
		[XmlEnumAttribute("score_bonus_2")]
		score_bonus_2 = 11,
		[XmlEnumAttribute("score_bonus_3")]
		score_bonus_3 = 12,
		[XmlEnumAttribute("coin_bonus_10")]
		coin_bonus_10 = 20,
		[XmlEnumAttribute("coin_bonus_20")]
		coin_bonus_20 = 21,
		[XmlEnumAttribute("coin_bonus_50")]
		coin_bonus_50 = 22,
		[XmlEnumAttribute("coin_bonus_100")]
		coin_bonus_100 = 23,
		[XmlEnumAttribute("diamond_bonus_1")]
		diamond_bonus_1 = 200
	}

	[XmlAttribute("Col")]
	public int col = 0;
	[XmlAttribute("Row")]
	public int row = 0;
	[XmlAttribute("ColorType")]
	public ColorType colorType = ColorType.none;
	[XmlAttribute("FlowerKind")]
	public FlowerKind flowerKind = FlowerKind.general;
	[XmlAttribute("BonusType")]
	public BonusType bonusType = BonusType.none;
}

[Serializable]
public class FlowerGoal
{
	[XmlAttribute("FlowerType")]
	public Flower.ColorType colorType = Flower.ColorType.red;

	[XmlAttribute("GoalValue")]
	public int goalValue;
	
	[XmlIgnoreAttribute]
	public int curValue;

	[XmlIgnoreAttribute]
	public string flowerGoalName = string.Empty;

	/// <summary>
	/// Defaults to red with a goal of 0, matching the field initializer.
	/// </summary>
	public FlowerGoal()
	{ colorType = Flower.ColorType.red; goalValue = curValue = 0; }
}
