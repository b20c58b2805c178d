/*
 * Places an obstacle on the board grid by turning its column and row into a local position every
 * frame, also in the editor, and removes its object one frame after a destroy request.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ObstacleObject : MonoBehaviour {
	public Obstacle obstacle = new Obstacle();

	public static readonly Vector2 BoardSize = new Vector2 (5.83f, 6.9f); //board original width, height
	public static readonly Vector2 OriginPos = new Vector2 (0f, 0f);

	public Vector2 GetCellPosition(int col, int row)
	{
		Vector2 pos = Vector2.zero;
		if (GamePlaySetting.gameBoard == null) {
			return Vector2.zero;
		}
		int cols = GamePlaySetting.gameBoard.cols;
		int rows = GamePlaySetting.gameBoard.rows;
		
		pos.x = BoardSize.x / cols * obstacle.col; 
		pos.y = BoardSize.y / rows * obstacle.row;
			
		// With 7 columns, x is the column index times the column width; other column counts also
		// shift x left by 0.07. Example: 7 columns and col 2 give 5.83 / 7 * 2 ≈ 1.67.
		if (cols == 7) {
			pos.x = BoardSize.x / cols * col;
			pos.y = BoardSize.y / rows * row;
		} else {
			pos.x = BoardSize.x / cols * col - 0.07f;
			pos.y = BoardSize.y / rows * row;
		}

		return pos;
	}

	public void UpdateCell()
	{
		this.transform.localPosition = GetCellPosition(obstacle.col, obstacle.row);
	}

	void Start () {
	
	}
	
	void Update () {
		UpdateCell();
	}

	public void DestoryObstacleObject()
	{
		StartCoroutine (DestroyObstacleRoutine());
	}

	public IEnumerator DestroyObstacleRoutine()
	{
		// Waiting one frame puts the destruction off until the next frame.
		yield return null;
		Destroy (this.gameObject);
}
}
