/// <summary>
/// Maps level-milestone achievements to store id strings and back through one array indexed by the
/// enum value, so the enum order and the array order must stay aligned.
/// </summary>
public class SocialAchievements
{
    public enum CuteCatsAchievement
    {
        NONE,
        LEVEL_10,
        LEVEL_20,
        LEVEL_30,
        LEVEL_40,
        LEVEL_50,
        LEVEL_60,
        LEVEL_70,
        LEVEL_80,
        LEVEL_90,
        LEVEL_100
    }

    /// <summary>
    /// Store ids in CuteCatsAchievement order; NONE has none.
    /// </summary>
    static readonly string[] ids =
    {
        string.Empty,
        CuteCatsGPSIds.achievement_level_10,
        CuteCatsGPSIds.achievement_level_20,
        CuteCatsGPSIds.achievement_level_30,
        CuteCatsGPSIds.achievement_level_40,
        CuteCatsGPSIds.achievement_level_50,
        CuteCatsGPSIds.achievement_level_60,
        CuteCatsGPSIds.achievement_level_70,
        CuteCatsGPSIds.achievement_level_80,
        CuteCatsGPSIds.achievement_level_90,
        CuteCatsGPSIds.achievement_level_100
    };

    public static string idAchievementStore(CuteCatsAchievement achievement)
    {
        // An enum value outside NONE to LEVEL_100 throws IndexOutOfRangeException.
        return ids[(int)achievement];
    }

    /// <summary>
    /// An id that belongs to no achievement gives NONE.
    /// </summary>
    public static CuteCatsAchievement AchievementFromIdAchievementStore(string id)
    {
        int index = System.Array.IndexOf(ids, id);
        // Index 0 is NONE's own entry and -1 means not found; both give NONE. Example: the
        // LEVEL_30 id is found at 3 and cast to LEVEL_30.
        return index > 0 ? (CuteCatsAchievement)index : CuteCatsAchievement.NONE;
    }
}
