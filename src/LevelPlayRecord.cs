/// <summary>
/// Best score and star count kept for one level.
/// </summary>
public class LevelPlayRecord
{
    public int level;
    public int score;
    public int star;
}
