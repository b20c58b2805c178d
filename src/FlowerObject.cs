/*
 * A board flower's scene object: it carries the Flower data, keeps its col and row in step with
 * its local position through the shared grid in GetCellPosition, and tints or animates its own
 * sprite.
 */
using UnityEngine;

public class FlowerObject : MonoBehaviour
{
    public Flower flower = new Flower();
    public bool isSelectedByItem = false;

    /// <summary>
    /// Same grid as ObstacleObject.GetCellPosition, so flowers and obstacles share cell positions.
    /// </summary>
    public static Vector2 GetCellPosition(int col, int row)
    {
        if (GamePlaySetting.gameBoard == null)
        {
            return Vector2.zero;
        }
        int cols = GamePlaySetting.gameBoard.cols;
        int rows = GamePlaySetting.gameBoard.rows;

        // Each column is an equal share of the board width; any board not 7 columns wide shifts
        // every cell 0.07 left, so col 0 on an 8-column board lands at x -0.07, and row 0 sits at
        // y 0.
        float x = ObstacleObject.BoardSize.x / cols * col - (cols == 7 ? 0f : 0.07f);
        return new Vector2(x, ObstacleObject.BoardSize.y / rows * row);
    }

    public void MoveCell(int col, int row)
    {
        flower.col = col;
        flower.row = row;
        transform.localPosition = GetCellPosition(col, row);
    }

    public void SelectByItem()
    {
        isSelectedByItem = true;
        GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
    }

    public void DeselectByItem()
    {
        isSelectedByItem = false;
        GetComponent<SpriteRenderer>().color = Color.white;
    }

    public void FireSwing()
    {
        GetComponent<Animator>().Play("swing");
    }
}
