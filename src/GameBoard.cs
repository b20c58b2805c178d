/*
 * Models the puzzle board as a grid of GameCell objects indexed [col, row]. It places, moves and
 * removes flowers and obstacles, and computes which cells can be reached from a pressed cell.
 * FindNears does a breadth-first flood through passable cells into the checkNear grid, and IsCanGo
 * and GetCheckNear read that result afterwards. Other methods scan the grid to report fullness,
 * count or collect flowers, set or clear item selection, and make a random few flowers swing.
 * Bounds checks return false or null for coordinates outside the board, but some methods index the
 * arrays directly and need coordinates inside it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBoard
{
    /// <summary>
    /// Allocated and filled by InitializeBoard, with every slot holding a GameCell that knows its
    /// own col and row.
    /// </summary>
    private GameCell[,] gamecells;
    /// <summary>
    /// Parallel to gamecells and filled by FindNears. It keeps the last search result until the
    /// next FindNears or ResetCheckNear.
    /// </summary>
    private ReachableType[,] checkNear;

    /// <summary>
    /// Default 7 by 7. Constructors must set rows and cols before InitializeBoard, because the
    /// arrays are sized from them.
    /// </summary>
    public int rows = 7;
    public int cols = 7;

    /// <summary>
    /// none means the last search did not flag the cell, reachable means the flood touched it, and
    /// unreachable is given only to empty cells the flood missed.
    /// </summary>
    public enum ReachableType
    {
        none,
        reachable,
        unreachable,
    };

    /// <summary>
    /// InitializeBoard replaces this generator with one seeded from the clock, so this seed never
    /// drives the board.
    /// </summary>
    UnityRandom unityRand = new UnityRandom(13432);

    public GameBoard()
    {
        rows = 7;
        cols = 7;
 
        this.InitializeBoard();
    }

    /// <summary>
    /// The parameters come in (cols, rows) order, which is the reverse of the field declarations.
    /// </summary>
    public GameBoard(int cols, int rows)
    {
        this.rows = rows;
        this.cols = cols;
        this.InitializeBoard();
    }

    /// <summary>
    /// Indexes checkNear directly, so col and row must lie inside the board.
    /// </summary>
    public ReachableType GetCheckNear(int col, int row)
    {
        return checkNear[col, row];
    }

    public static GameBoard CreateGameBoard(int cols, int rows)
    {
        return new GameBoard(cols, rows);
    }

    // cells , cols, rows 초기화
    void InitializeBoard()
    {
        // Seeded from the current millisecond (0 to 999), so two boards created in the same
        // millisecond produce the same random sequence.
        unityRand = new UnityRandom(System.DateTime.Now.Millisecond);
        
        gamecells = new GameCell[cols, rows];
        checkNear = new ReachableType[cols, rows];

        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                gamecells[i, j] = new GameCell();

                gamecells[i, j].col = i;
                gamecells[i, j].row = j;

                gamecells[i, j].flowerObject = null;
                gamecells[i, j].obstacleObject = null;

                checkNear[i, j] = ReachableType.none;
            }
        }
    }

    // checkNear 초기화
    public void ResetCheckNear()
    {
        for (int i = 0; i < cols; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                checkNear[i, j] = ReachableType.none;
            }
        }
    }

    // 주변셀 확장
    public void FindNears(int col, int row)
    {
        ResetCheckNear();

        // Used as a FIFO queue of flattened GetIndex values: items are taken from the front and
        // appended at the back, which makes the search breadth-first.
        List<int> extPoints = new List<int>();

        extPoints.Clear ();

        // 지금 누른곳 flag
        checkNear [col, row] = ReachableType.reachable;

        // 확장
        ExtendPoint (extPoints, col, row);

        int checkIndex = 0;

        // A cell is flagged reachable at the moment it is queued, so each cell enters the queue at
        // most once and the loop ends after at most cols*rows items. The start cell is flagged
        // even if it is not passable itself.
        while (extPoints.Count > 0)
        {
            checkIndex = extPoints[0];
            extPoints.RemoveAt (0);

            int oldcol;
            int oldrow;
                       
            IndexToCellPos (checkIndex, out oldcol, out oldrow);
            ExtendPoint (extPoints, oldcol, oldrow);            
        }

        // 마지막 처리
        for (int i = 0; i < cols; ++i)
        {
            for (int j = 0; j < rows; ++j)
            {
                // Unreached cells that are empty, or hold only a deco obstacle, become
                // unreachable. Unreached occupied cells stay none.
                if(checkNear[i, j] != ReachableType.reachable)
                {
                    if(IsEmptyCell (i, j) == true)
                    {
                        checkNear[i, j] = ReachableType.unreachable;    
                    }
                }
            }
        }
    }

    // 인덱스
    public int GetIndex(int col, int row)
    {
        // Row-major flattening. For example, with cols 7, col 3 and row 2 give 3 + 2*7 = 17.
        return col + (row * cols);
    }

    // 1차원 인덱스에서 2차원좌표로 변환
    private void IndexToCellPos (int index, out int col, out int row)
    {
        // Reverses GetIndex: 17 % 7 = 3 for the column and 17 / 7 = 2 for the row.
        col = index % cols;
        row = index / cols;
    }

    /// <summary>
    /// Checks the right, left, row+1 and row-1 neighbours, in that order. Each one inside the
    /// board, passable and not yet reachable is queued and marked at once. The list passed in is
    /// the one returned.
    /// </summary>
    private List<int> ExtendPoint (List<int> extPoint, int col, int row)
    {
        if (col + 1 < cols && IsPassThroughCell (col + 1, row) && checkNear [col + 1, row] != ReachableType.reachable)
        {
            extPoint.Add (GetIndex (col + 1, row));
            checkNear [col + 1, row] = ReachableType.reachable;
        }
        if (col - 1 >= 0 && IsPassThroughCell (col - 1, row) && checkNear [col - 1, row] != ReachableType.reachable)
        {
            extPoint.Add (GetIndex (col - 1, row));
            checkNear [col - 1, row] = ReachableType.reachable;
        }
        if (row + 1 < rows && IsPassThroughCell (col, row + 1) && checkNear [col, row + 1] != ReachableType.reachable)
        {
            extPoint.Add (GetIndex (col, row + 1));
            checkNear [col, row + 1] = ReachableType.reachable;
        }
        if (row - 1 >= 0 && IsPassThroughCell (col, row - 1) && checkNear [col, row - 1] != ReachableType.reachable)
        {
            extPoint.Add (GetIndex (col, row - 1));
            checkNear [col, row - 1] = ReachableType.reachable;
        }

        return extPoint;
    }

    public bool IsCanGo(int col, int row)
    {
        if (col < 0 || row < 0 || col >= cols || row >= rows)
            return false;

        // Only unreachable blocks a move. Both reachable and none return true, so before any
        // FindNears every in-range cell counts as reachable.
        if (this.checkNear[col, row] == ReachableType.unreachable)
            return false;
        else if (this.checkNear[col, row] == ReachableType.reachable)
            return true;

        return true;
    } 

    // 꽃 삽입
    public bool AddFlowerObject(FlowerObject flowerObject, int col, int row)
    {
        // Calls on a board without an allocated grid, or outside it, fail with false. Otherwise
        // whether the insert succeeds is decided by GameCell.InsertFlowerObject.
        if (this.gamecells == null) { return false; }
        
        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }

        GameCell cell = this.gamecells[col, row];
        return cell.InsertFlowerObject(flowerObject);
    }

    // 장애물 삽입
    public bool AddObstacleObject(ObstacleObject obstacleObject, int col, int row)
    {
        if (this.gamecells == null) { return false; }
        
        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }

        GameCell cell = this.gamecells[col, row];
        return cell.InsertObstacleObject(obstacleObject);
    }
    
    // 통과 가능한셀 체크
    public bool IsPassThroughCell(int col, int row)
    {
        // Positions outside the board count as not passable, so the flood fill can never leave the
        // grid through this check.
        if (this.gamecells == null) { return false; }

        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }

        GameCell cell = this.gamecells[col, row];
        return cell.IsPassThroughCell();
    }

    // 비었는지 체크
    public bool IsEmptyCell(int col, int row)
    {
        // There is no range check here, so col and row must be inside the board. A cell counts as
        // empty with no flower and either no obstacle or only a deco obstacle.
        if (this.gamecells == null) { return false; }

        GameCell cell = this.gamecells[col, row];
        if( cell != null &&
            cell.flowerObject == null &&
            cell.obstacleObject == null)
        {
            return true;
        }
        if( cell != null &&
            cell.flowerObject == null &&
            cell.obstacleObject != null &&
            cell.obstacleObject.obstacle.obstacleType == Obstacle.ObStacleType.deco)
        {
            return true;
        }
        return false;
    }

    // 꽃 놓을수있는지 체크
    public bool CanDeployFlower(int col, int row)
    {
        if (this.gamecells == null) { return false; }

        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }

        GameCell cell = this.gamecells[col, row];
        return cell.CanDeployFlower();
    }

    // 장애물 놓을수있는지 체크
    public bool CanDeployObstacle(int col, int row)
    {
        if (this.gamecells == null) { return false; }

        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }

        GameCell cell = this.gamecells[col, row];
        return cell.CanDeployObstacle();
    }
        
    // 셀 삭제
    public bool DestroyCell(int col, int row)
    {
        // Returns true for any in-range cell, whatever the cell held.
        if (this.gamecells == null) { return false; }
        
        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return false; }
        
        GameCell cell = this.gamecells[col, row];
        cell.DestoryCell();
        
        return true;
    }
    
    // 셀 획득
    public FlowerObject GetFlowerObject(int col, int row)
    {
        if (this.gamecells == null) { return null; }

        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return null; }

        GameCell cell = this.gamecells[col, row];
        return cell.flowerObject;
    }

    // 셀 이동
    public bool MoveFlowerObject(int fromCol, int fromRow, int toCol, int toRow)
    {
        // Only the source position is range-checked here. The destination is vetted by
        // CanDeployFlower, unless the moving flower is a pollen sac or a bomb, which skip that
        // check.
        if (this.gamecells == null) { return false; }
        
        if (this.cols <= fromCol || this.rows <= fromRow || fromCol < 0 || fromRow < 0)
        { return false; }

        GameCell fromCell = this.gamecells[fromCol, fromRow];

        // 폴렌주머니 와 폭탄은 이동 함수에 넣어주면 된다
        if (fromCell != null && fromCell.flowerObject != null && 
            (fromCell.flowerObject.flower.flowerKind == Flower.FlowerKind.pollen_sac ||
                fromCell.flowerObject.flower.flowerKind == Flower.FlowerKind.bomb))
        {
            // 넘어가는 이유  폴렌주머니, 폭탄 
        }
        else if(CanDeployFlower(toCol, toRow) == false)
            return false;

        // The flower leaves the source cell first, then MoveCell updates its own coordinates, and
        // only then is it inserted at the destination.
        FlowerObject flowerObject = fromCell.LeaveFlowerFromCell();
        flowerObject.MoveCell(toCol, toRow);
        AddFlowerObject(flowerObject, toCol, toRow);
        
        return true;
    }
    
    #region row, col 의 flower 가 있는지 체크
    
    public bool IsFlowerObject(int col, int row)
    {
        GameCell cell = this.GetCell(col, row);
        if (cell != null && cell.flowerObject != null)
            return true;
        else
            return false;
    }
    
    #endregion
    
    #region 두 셀의 Type 을 비교하여 같으면 true 를 반환한다.
    
    /// <summary>
    /// Either side being 'all' matches any colour. For example, red with all gives true and red
    /// with pink gives false. A missing flower, or a position outside the board, gives false.
    /// </summary>
    public bool IsSameFlowerColor(int startcol, int startrow, int endcol, int endrow)
    {
        GameCell startcell = this.GetCell(startcol, startrow);
        GameCell destcell = this.GetCell(endcol, endrow);
        
        if (startcell != null && destcell != null &&
            startcell.flowerObject != null && destcell.flowerObject != null)
        {
            if (startcell.flowerObject.flower.colorType == Flower.ColorType.all || destcell.flowerObject.flower.colorType == Flower.ColorType.all)
            {
                return true;
            }

            if (startcell.flowerObject.flower.colorType == destcell.flowerObject.flower.colorType)
            {
                return true;
            }
        }
        return false;
    }
    
    #endregion
    
    #region row, col 에 위치한 GameCell 을 가져온다
    
    /// <summary>
    /// Returns null instead of throwing for positions outside the board, so callers that go through
    /// it tolerate bad coordinates.
    /// </summary>
    public GameCell GetCell(int col, int row)
    {
        if (this.gamecells == null) { return null; }
        
        if (this.cols <= col || this.rows <= row || col < 0 || row < 0)
        { return null; }

        GameCell cell = this.gamecells[col, row];
        
        return cell;
    }
    
    #endregion
    
    
    #region 덮인 꽃향이 들어가있는지 체크
    
    /// <summary>
    /// Stops at the first cell that IsEmptyCell would call empty (no flower, and no obstacle or
    /// only a deco obstacle). Any such cell makes the board not full.
    /// </summary>
    public bool IsFullBoard()
    {
        GameCell cell = null;

        for (int i = 0; i < this.cols; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                cell = gamecells[i, j];
                if (cell != null)
                {
                    if (cell.flowerObject == null && 
                        cell.obstacleObject == null)
                    {
                        return false;
                    }
                    if (cell.flowerObject == null &&
                        cell.obstacleObject != null &&
                        cell.obstacleObject.obstacle.obstacleType == 
                        Obstacle.ObStacleType.deco)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Gets the flower count.
    /// </summary>
    /// <returns>The flower count.</returns>
    public int GetFlowerCount()
    {
        // Adds up each cell's GetFlowers result rather than counting flowerObject references, so
        // the total rests on GameCell's own count.
        int cnt = 0;
        GameCell cell = null;

        for (int i = 0; i < this.cols; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                cell = gamecells[i, j];
                if (cell != null)
                {
                    cnt += cell.GetFlowers();
                }
            }
        }
        return cnt;
    }

    /// <summary>
    /// Gets all flower objects.
    /// </summary>
    /// <returns>The all flower objects.</returns>
    public List<FlowerObject> GetAllFlowerObjects()
    {
        GameCell cell = null;
        // Builds a new list on each call, in column-major order (all rows of column 0, then column
        // 1, and so on).
        List<FlowerObject> _flowerObjects = new List<FlowerObject>();

        for (int i = 0; i < this.cols; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                cell = gamecells[i, j];
                if (cell != null && cell.flowerObject != null)
                {
                    _flowerObjects.Add(cell.flowerObject);
                }
            }
        }
        return _flowerObjects;
    }

    #region 보드의 flower 중 Item 에 의해 Selected 된 상태들을 모두 Deselect 상태로 변경시킨다.

    public void DeSelectAllFlowersByItem()
    {
        GameCell cell = null;

        for (int i = 0; i < this.cols; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                cell = gamecells[i, j];
                if (cell != null && cell.flowerObject != null)
                {
                    cell.flowerObject.DeselectByItem();
                }
            }
        }
    }

    #endregion

    #region 아이템으로부터 명공성되며 해당 셀의 꽃향를 SelectByItem 상탤로 변경시킨다.

    /// <summary>
    /// 명공성으로부터 전송된 특정 셀의 flower 를 SelectByItem 상태로 변경함
    /// </summary>
    /// <param name="col">Col.</param>
    /// <param name="row">Row.</param>
    public void SelectOneFlower(int col, int row)
    {
        // Clearing all selections first leaves at most this one flower selected. An out-of-range
        // position just clears everything.
        GameCell cell = this.GetCell(col, row);

        DeSelectAllFlowersByItem();

        if (cell != null && cell.flowerObject != null)
        {
            cell.flowerObject.SelectByItem();
        }
    }

    /// <summary>
    /// 명공성 공으로 부터 전송된 특정행의 셀들을 SelectByItem 상태로 변경함 
    /// </summary>
    /// <param name="row">Row.</param>
    public void SelectOneRow(int row)
    {
        // The row index reaches gamecells without a bounds check, so it must lie between 0 and
        // rows-1.
        GameCell cell = null;
        DeSelectAllFlowersByItem();
        for (int i = 0; i < this.cols; i++)
        {
            cell = gamecells[i, row];
            if (cell != null && cell.flowerObject != null)
            {
                cell.flowerObject.SelectByItem();
            }
        }
    }

    /// <summary>
    /// 명공성으로부터 전송된 특정 셀과 같은 색의 꽃들을 SelectByItem 상태로 변경
    /// </summary>
    /// <param name="col">Col.</param>
    /// <param name="row">Row.</param>
    public void SelectSameFlowers(int col, int row)
    {
        // Matches colours exactly, with no wildcard for 'all', unlike IsSameFlowerColor. The
        // source flower is selected too.
        DeSelectAllFlowersByItem();

        GameCell cell = this.GetCell(col, row);

        GameCell tmpCell = null;

        if (cell != null && cell.flowerObject != null)
        {
            for (int i = 0; i < this.cols; i++)
            {
                for (int j = 0; j < this.rows; j++)
                {
                    tmpCell = gamecells[i, j];
                    if (tmpCell != null && tmpCell.flowerObject != null &&
                        tmpCell.flowerObject.flower.colorType == cell.flowerObject.flower.colorType)
                    {
                        tmpCell.flowerObject.SelectByItem();
                    }
                }
            }
        }
    }

    #endregion

    #region 보드판의 꽃향들 중 랜덤하게 몇개를 흔들린다.

    public void RandomSwing()
    {
        List<FlowerObject> _selFlowers = GetAllFlowerObjects();

        // With four or more flowers the count comes from unityRand.Range(2, 4). With fewer, every
        // flower swings, so 3 flowers give 3 swings and 0 gives 0.
        int _swingCount = _selFlowers.Count >= 4 ? unityRand.Range(2, 4) : _selFlowers.Count;

        if (_selFlowers.Count < 1)
        {
            return;
        }
        else
        {
            for (int i = 0; i < _swingCount; i++)
            {
                int _randIdx = unityRand.Range(0, _selFlowers.Count);

                // Each chosen flower is removed from the working list, so no flower swings twice
                // in one call.
                _selFlowers[_randIdx].FireSwing();

                _selFlowers.RemoveAt(_randIdx);
            }
        }
    }
    #endregion
}
