using System.Collections.Generic;

/// <summary>
/// One RuleLevelData row per level, in level order (row 0 is level 1).
/// </summary>
public class RuleLevelDataContainer
{
    public List<RuleLevelData> RuleLevelDataList = new List<RuleLevelData>();

    public static RuleLevelDataContainer Load(string resourcePath)
    {
        return XmlUtil<RuleLevelDataContainer>.LoadDataFromXmlAsset<RuleLevelDataContainer>(resourcePath);
    }
}
