/// <summary>
/// A run of matching flowers: count cells from (startCol, startRow) along the line's direction.
/// </summary>
public class MatchLine
{
    public enum LineType
    {
        LT_HORZ,
        LT_VERT,
        LT_DIAG1,
        LT_DIAG2
    }

    /// <summary>
    /// The values are the line lengths.
    /// </summary>
    public enum NormalMatchCount
    {
        NormalMatchCount_4 = 4,
        NormalMatchCount_5 = 5,
        NormalMatchCount_6 = 6,
        NormalMatchCount_7 = 7,
        NormalMatchCount_8 = 8
    }

    public LineType lineType;
    public int startCol;
    public int startRow;
    public int count;

    public MatchLine(LineType lineType, int startCol, int startRow, int count)
    {
        this.lineType = lineType;
        this.startCol = startCol;
        this.startRow = startRow;
        this.count = count;
    }

    /// <summary>
    /// DIAG1 runs down-right and DIAG2 down-left, as the diagonal scans in RuleManager walk.
    /// </summary>
    public void GetLineDirection(out int dx, out int dy)
    {
        dx = lineType == LineType.LT_VERT ? 0 : (lineType == LineType.LT_DIAG2 ? -1 : 1);
        dy = lineType == LineType.LT_HORZ ? 0 : 1;
    }

    public bool IsCross(MatchLine other)
    {
        int dx, dy, odx, ody;
        GetLineDirection(out dx, out dy);
        other.GetLineDirection(out odx, out ody);

        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < other.count; j++)
            {
                if (startCol + dx * i == other.startCol + odx * j && startRow + dy * i == other.startRow + ody * j)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The first real colour on the line; a line of wildcards only gives all.
    /// </summary>
    public Flower.ColorType GetColor()
    {
        int dx, dy;
        GetLineDirection(out dx, out dy);

        for (int i = 0; i < count; i++)
        {
            GameCell cell = GamePlaySetting.gameBoard.GetCell(startCol + dx * i, startRow + dy * i);
            if (cell != null && cell.flowerObject != null && cell.flowerObject.flower.colorType >= Flower.ColorType.red)
            {
                return cell.flowerObject.flower.colorType;
            }
        }
        return Flower.ColorType.all;
    }
}
