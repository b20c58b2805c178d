/// <summary>
/// Holds compile-time string constants for one leaderboard and ten level achievements (10 through
/// 100 in steps of ten). Because they are const, callers get the values copied in at compile time,
/// so changing one requires recompiling dependent assemblies.
/// </summary>
public static class CuteCatsGPSIds {
    public const string leaderboard_highscores = "YOUR_LEADERBOARD_HIGHSCORES_ID";
    /// <summary>
    /// The achievement constants are declared out of numeric order, so find them by name.
    /// </summary>
    public const string achievement_level_40 = "YOUR_ACHIEVEMENT_LEVEL_40_ID";
    public const string achievement_level_100 = "YOUR_ACHIEVEMENT_LEVEL_100_ID";
    public const string achievement_level_30 = "YOUR_ACHIEVEMENT_LEVEL_30_ID";
    public const string achievement_level_90 = "YOUR_ACHIEVEMENT_LEVEL_90_ID";
    public const string achievement_level_20 = "YOUR_ACHIEVEMENT_LEVEL_20_ID";
    public const string achievement_level_80 = "YOUR_ACHIEVEMENT_LEVEL_80_ID";
    public const string achievement_level_10 = "YOUR_ACHIEVEMENT_LEVEL_10_ID";
    public const string achievement_level_70 = "YOUR_ACHIEVEMENT_LEVEL_70_ID";
    public const string achievement_level_60 = "YOUR_ACHIEVEMENT_LEVEL_60_ID";
    public const string achievement_level_50 = "YOUR_ACHIEVEMENT_LEVEL_50_ID";
}
