using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Lists a level's goals as plain texts, one per TextMeshPro child in order; spare children are
/// left blank.
/// </summary>
public class TargetPanel : MonoBehaviour
{
    public enum PanelType
    {
        level_select_panel,
        game_play_panel
    }

    public List<string> targets = new List<string>();

    /// <summary>
    /// Goals with a target of 0 or less are not shown, as LevelManager skips them.
    /// </summary>
    public void InitTargetPanel(LevelData levelData, bool isGamePlay, PanelType type)
    {
        targets.Clear();
        foreach (FlowerGoal flowerGoal in levelData.flowerGoals)
        {
            if (flowerGoal.goalValue > 0) targets.Add(flowerGoal.colorType.ToString() + " x" + flowerGoal.goalValue.ToString());
        }
        if (levelData.comboGoal.maxComboValue > 0) targets.Add("Combo " + levelData.comboGoal.maxComboValue.ToString());
        if (levelData.lineGoal.count > 0) targets.Add("Line " + levelData.lineGoal.count.ToString());
        if (levelData.lineGoal.direction > 0) targets.Add("Direction " + levelData.lineGoal.direction.ToString());
        if (levelData.IsRemoveAllVine) targets.Add("Remove all vines");
        if (levelData.IsRemoveAllGrass) targets.Add("Remove all grass");
        if (levelData.IsRemoveAllthistle) targets.Add("Remove all thistles");

        TextMeshPro[] texts = GetComponentsInChildren<TextMeshPro>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = i < targets.Count ? targets[i] : string.Empty;
        }
    }

    public int GetTotalTargets()
    {
        return targets.Count;
    }
}
