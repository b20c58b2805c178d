/*
 * Keeps a path marker at its grid cell every frame, even in edit mode, using the flower cell
 * layout.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathMarker : MonoBehaviour {
	public int col, row;

	void Start () {
	
	}
	
	void Update () {
		UpdateCell();
	}

	public void UpdateCell()
	{
		if (GamePlaySetting.gameBoard == null) {
			return;
		}
		this.transform.localPosition = FlowerObject.GetCellPosition(col, row);
	}
}
