using System.Xml.Serialization;
using System;

/// <summary>
/// The type's name is also the prefab's name under Prefabs/ObstaclePrefab.
/// </summary>
[Serializable]
public class Obstacle
{
    public enum ObStacleType
    {
        [XmlEnumAttribute("thistle")]
        thistle = 0x0,
        [XmlEnumAttribute("grass")]
        grass,
        [XmlEnumAttribute("deco")]
        deco
    }

    [XmlAttribute("Col")]
    public int col = 0;
    [XmlAttribute("Row")]
    public int row = 0;
    [XmlAttribute("ObstacleType")]
    public ObStacleType obstacleType = ObStacleType.thistle;
}
