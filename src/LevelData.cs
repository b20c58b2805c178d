using System.Collections.Generic;
using System.Xml.Serialization;
using System;

[Serializable]
public class ScoreGoal
{
    [XmlAttribute("GoalValue")]
    public int goalValue;
    [XmlAttribute("Star1Value")]
    public int star1Value;
    [XmlAttribute("Star2Value")]
    public int star2Value;
    [XmlAttribute("Star3Value")]
    public int star3Value;
}

/// <summary>
/// count is the longest line to reach, direction the number of crossing lines in one move.
/// </summary>
[Serializable]
public class LineGoal
{
    [XmlAttribute("Count")]
    public int count;
    [XmlAttribute("Direction")]
    public int direction;
}

/// <summary>
/// Coins paid at the end of a level: open rewards on the newest level, pass rewards on a replay.
/// </summary>
[Serializable]
public class LevelReward
{
    [XmlAttribute("OpenComplete")]
    public int openCompleteReward;
    [XmlAttribute("OpenStar1")]
    public int openStar1Reward;
    [XmlAttribute("OpenStar2")]
    public int openStar2Reward;
    [XmlAttribute("OpenStar3")]
    public int openStar3Reward;
    [XmlAttribute("PassComplete")]
    public int passCompleteReward;
    [XmlAttribute("PassStar1")]
    public int passStar1Reward;
    [XmlAttribute("PassStar2")]
    public int passStar2Reward;
    [XmlAttribute("PassStar3")]
    public int passStar3Reward;
}

/// <summary>
/// Root of a level file (Resources/LevelData/Data_N.xml). A positive timeLimit (seconds) makes the
/// level timed, otherwise moveLimit counts moves.
/// </summary>
[Serializable]
public class LevelData
{
    public enum LevelPaneType
    {
        normal
    }

    [XmlAttribute("Level")]
    public int level;
    [XmlAttribute("TimeLimit")]
    public int timeLimit;
    [XmlAttribute("MoveLimit")]
    public int moveLimit;
    [XmlAttribute("RemoveAllVine")]
    public bool IsRemoveAllVine;
    [XmlAttribute("RemoveAllGrass")]
    public bool IsRemoveAllGrass;
    [XmlAttribute("RemoveAllThistle")]
    public bool IsRemoveAllthistle;

    [XmlArray("Flowers")]
    public List<Flower> flowers = new List<Flower>();
    [XmlArray("Obstacles")]
    public List<Obstacle> obstacles = new List<Obstacle>();
    [XmlArray("FlowerGoals")]
    public List<FlowerGoal> flowerGoals = new List<FlowerGoal>();

    [XmlElement("ScoreGoal")]
    public ScoreGoal scoreGoal = new ScoreGoal();
    [XmlElement("ComboGoal")]
    public ComboGoal comboGoal = new ComboGoal();
    [XmlElement("LineGoal")]
    public LineGoal lineGoal = new LineGoal();
    [XmlElement("LevelReward")]
    public LevelReward levelReward = new LevelReward();

    public void ResetCurValue()
    {
        foreach (FlowerGoal flowerGoal in flowerGoals)
        {
            flowerGoal.curValue = 0;
        }
        comboGoal.curValue = 0;
    }
}
