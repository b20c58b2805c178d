/*
 * Finds a shortest path of horizontal and vertical steps between two board cells, using Dijkstra's
 * algorithm where every step costs 1. FindPathArray resets the static distance and predecessor
 * arrays through InitPath and loads every cell into nodeArray. It then repeatedly takes the
 * closest open cell with ExtraMin, closes it, and relaxes its neighbours with ExpandNode until the
 * end cell is taken. All state is static, so each search overwrites the previous one's results.
 */
using System.Collections.Generic;


public class PathManager
{
    /// <summary>
    /// Best known step count from the start for each cell; INF_DIST means the cell has not been
    /// reached.
    /// </summary>
    public static int[] distances;
    /// <summary>
    /// For each cell, the index of the cell it was reached from, or -1; followed backwards to build
    /// the path.
    /// </summary>
    public static int[] previouses;
    public static List<int> nodeArray = new List<int>();
    public static List<int> closedArray = new List<int>();
    /// <summary>
    /// Start value for unreached cells; it must exceed any real path length.
    /// </summary>
    public static readonly int INF_DIST = 1000;

    public static int m_cols = 7;
    public static int m_rows = 7;
    public static void InitPath(int cols, int rows)
    {
        distances = new int[cols * rows];
        previouses = new int[cols * rows];
        for (int i = 0; i < cols * rows; i++)
        {
            distances[i] = INF_DIST;
            previouses[i] = -1;
        }

        m_cols = cols;
        m_rows = rows;
    }

    /// <summary>
    /// Row-major index: with m_cols 7, column 3 row 2 gives 3 + 2*7 = 17.
    /// </summary>
    public static int GetIndex(int col, int row)
    {
        return col + row * m_cols;
    }

    /// <summary>
    /// Inverse of GetIndex: index 17 with m_cols 7 gives column 3, row 2.
    /// </summary>
    public static void IndexToCellPos(int index, out int col, out int row)
    {
        col = index % m_cols;
        row = index / m_cols;
    }

    public static int[] FindPathArray(int startcol, int startrow, int endcol, int endrow, bool isLimit)
    {
        int nCheckedIndex = 0;
        Util.Log(startcol.ToString() + "," + startrow.ToString() + "," + endcol.ToString() + "," + endrow.ToString());
        // A start equal to the end yields null, not an empty path.
        if (GetIndex(startcol, startrow) == GetIndex(endcol, endrow))
        {
            return null;
        }

        InitPath(GamePlaySetting.gameBoard.cols, GamePlaySetting.gameBoard.rows);
        distances[GetIndex(startcol, startrow)] = 0;

        closedArray.Clear();
        nodeArray.Clear();
        // Fills the open list column by column, so ExtraMin breaks distance ties toward lower
        // columns, then lower rows.
        for (int i = 0; i < m_cols; i++)
        {
            for (int j = 0; j < m_rows; j++)
            {
                nodeArray.Add(GetIndex(i, j));
            }
        }

        // Stops once the end cell is taken, because its distance is then final.
        while (nodeArray.Count > 0)
        {
            nCheckedIndex = ExtraMin();
            closedArray.Add(nCheckedIndex);
            if (nCheckedIndex == GetIndex(endcol, endrow))
            {
                break;
            }

            ExpandNode(nCheckedIndex, isLimit);

        }

        int index = GetIndex(endcol, endrow);
        List<int> path = new List<int>();
        // If no expansion ever relaxed the end cell, its predecessor stays -1 and there is no
        // path.
        if (previouses[index] == -1)
        {
            Util.Log("return null");
            return null;
        }

        // Walks predecessors back and stops before the start cell, so the array runs from the
        // first step to the end. For start index 0 and end 2 along an open row, it gives [1, 2].
        path.Insert(0, index);
        while (previouses[index] != -1 && previouses[index] != GetIndex(startcol, startrow))
        {
            index = previouses[index];
            path.Insert(0, index);
        }

        return path.ToArray();
    }

    public static int ExtraMin()
    {
        // Linear scan starting one above INF_DIST, so unreached cells still qualify and every open
        // cell is eventually taken. The strict comparison keeps the earliest cell on ties. Returns
        // -1 only when nodeArray is empty.
        int tempValue = INF_DIST + 1;
        int min = -1;
        foreach (int nodeIndex in nodeArray)
        {
            if (!IsInClosedArray(nodeIndex) && tempValue > distances[nodeIndex])
            {
                tempValue = distances[nodeIndex];
                min = nodeIndex;
            }
        }

        if (min != -1)
        {
            RemoveFromNode(min);
        }

        return min;
    }

    public static bool IsInClosedArray(int nodeIndex)
    {
        foreach (int i in closedArray)
        {
            if (i == nodeIndex)
            {
                return true;
            }
        }

        return false;
    }

    public static void RemoveFromNode(int nodeIndex)
    {
        for (int i = 0; i < nodeArray.Count; i++)
        {
            if (nodeArray[i] == nodeIndex)
            {
                nodeArray.RemoveAt(i);
                break;
            }

        }
    }

    /// <summary>
    /// A neighbour inside the board that is passable, or any neighbour when the flag is true, gets
    /// this distance + 1 and this cell as its predecessor if that is lower. A cell still at
    /// INF_DIST never improves a neighbour.
    /// </summary>
    public static void ExpandNode(int index, bool noLimit)
    {
        int row, col;
        IndexToCellPos(index, out col, out row);

        if (col - 1 >= 0)
        {
            if (GamePlaySetting.gameBoard.IsPassThroughCell(col - 1, row) || noLimit)
            {
                if (distances[GetIndex(col - 1, row)] > distances[GetIndex(col, row)] + 1)
                {
                    distances[GetIndex(col - 1, row)] = distances[GetIndex(col, row)] + 1;
                    previouses[GetIndex(col - 1, row)] = index;
                }
            }
        }

        if (col + 1 < GamePlaySetting.gameBoard.cols)
        {
            if (GamePlaySetting.gameBoard.IsPassThroughCell(col + 1, row) || noLimit)
            {
                if (distances[GetIndex(col + 1, row)] > distances[GetIndex(col, row)] + 1)
                {
                    distances[GetIndex(col + 1, row)] = distances[GetIndex(col, row)] + 1;
                    previouses[GetIndex(col + 1, row)] = index;
                }
            }
        }

        if (row - 1 >= 0)
        {
            if (GamePlaySetting.gameBoard.IsPassThroughCell(col, row - 1) || noLimit)
            {
                if (distances[GetIndex(col, row - 1)] > distances[GetIndex(col, row)] + 1)
                {
                    distances[GetIndex(col, row - 1)] = distances[GetIndex(col, row)] + 1;
                    previouses[GetIndex(col, row - 1)] = index;
                }
            }
        }

        if (row + 1 < GamePlaySetting.gameBoard.rows)
        {
            if (GamePlaySetting.gameBoard.IsPassThroughCell(col, row + 1) || noLimit)
            {
                if (distances[GetIndex(col, row + 1)] > distances[GetIndex(col, row)] + 1)
                {
                    distances[GetIndex(col, row + 1)] = distances[GetIndex(col, row)] + 1;
                    previouses[GetIndex(col, row + 1)] = index;
                }
            }
        }
    }
}
