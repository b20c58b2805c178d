using UnityEngine;

/// <summary>
/// Holds the level's flower and obstacle objects under two containers and places them on
/// GamePlaySetting.gameBoard.
/// </summary>
public class GameBoardView : MonoBehaviour
{
    public Transform flowerContainer;
    public Transform obstacleContainer;

    void Awake()
    {
        if (flowerContainer == null)
        {
            flowerContainer = CreateContainer("FlowerContainer");
        }
        if (obstacleContainer == null)
        {
            obstacleContainer = CreateContainer("ObstacleContainer");
        }
    }

    Transform CreateContainer(string containerName)
    {
        Transform container = new GameObject(containerName).transform;
        container.parent = transform;
        return container;
    }

    public void ClearAllElements(bool isEditor)
    {
        ClearContainer(flowerContainer, isEditor);
        ClearContainer(obstacleContainer, isEditor);
        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(7, 7);
    }

    /// <summary>
    /// Children are detached at once, so a board loaded in the same frame does not count them.
    /// </summary>
    void ClearContainer(Transform container, bool isEditor)
    {
        for (int i = container.childCount - 1; i >= 0; --i)
        {
            Transform child = container.GetChild(i);
            child.parent = null;
            if (isEditor)
            {
                DestroyImmediate(child.gameObject);
            }
            else
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Obstacles go first, so a flower given on a thistle cell is refused by the board as in play.
    /// </summary>
    public void LoadGameBoard(LevelData levelData, bool isEditor)
    {
        foreach (Obstacle obstacle in levelData.obstacles)
        {
            GameObject go = Instantiate(LevelManager.Instance().GetObstaclePrefab(obstacle), obstacleContainer);
            ObstacleObject obstacleObject = go.GetComponent<ObstacleObject>();
            obstacleObject.obstacle = obstacle;
            obstacleObject.UpdateCell();
            GamePlaySetting.gameBoard.AddObstacleObject(obstacleObject, obstacle.col, obstacle.row);
        }

        foreach (Flower flower in levelData.flowers)
        {
            GameObject go = Instantiate(LevelManager.Instance().GetFlowerPrefab(flower), flowerContainer);
            FlowerObject flowerObject = go.GetComponent<FlowerObject>();
            flowerObject.flower = flower;
            flowerObject.MoveCell(flower.col, flower.row);
            GamePlaySetting.gameBoard.AddFlowerObject(flowerObject, flower.col, flower.row);
        }
    }
}
