/*
 * Board cell state and its rules: the placement checks gate the insert methods, which return false
 * rather than replace an occupant, and the count methods turn the cell's flower into flower, coin
 * and diamond tallies. LeaveFlowerFromCell hands the flower out without destroying it, while
 * DestoryCell destroys both objects and empties the cell.
 */
using UnityEngine;

/// <summary>
/// One board cell: at most one flower and one obstacle. A level file may place a flower on grass
/// or deco, never on a thistle; new flowers and paths take only a cell that is bare or has a deco,
/// as GameBoard.IsEmptyCell does.
/// </summary>
public class GameCell
{
    public int col;
    public int row;
    public FlowerObject flowerObject;
    public ObstacleObject obstacleObject;

    public bool IsPlantable()
    {
        return flowerObject == null &&
            (obstacleObject == null || obstacleObject.obstacle.obstacleType == Obstacle.ObStacleType.deco);
    }

    public bool CanDeployFlower()
    {
        return flowerObject == null &&
            (obstacleObject == null || obstacleObject.obstacle.obstacleType != Obstacle.ObStacleType.thistle);
    }

    public bool CanDeployObstacle()
    {
        return obstacleObject == null;
    }

    /// <summary>
    /// Passing through uses the same test as planting, so grass or thistle blocks a path just as a
    /// flower does.
    /// </summary>
    public bool IsPassThroughCell()
    {
        return IsPlantable();
    }

    public bool InsertFlowerObject(FlowerObject flower)
    {
        // An occupied or thistle cell keeps its state; the refused object is not stored anywhere
        // here.
        if (!CanDeployFlower())
        {
            return false;
        }

        flowerObject = flower;
        return true;
    }

    public bool InsertObstacleObject(ObstacleObject obstacle)
    {
        if (!CanDeployObstacle())
        {
            return false;
        }

        obstacleObject = obstacle;
        return true;
    }

    public bool IsEmptyFlower()
    {
        return flowerObject == null;
    }

    public bool IsRemovable()
    {
        return flowerObject != null;
    }

    /// <summary>
    /// The reference is cleared before returning, so the cell reads as empty while the object still
    /// lives on with the caller.
    /// </summary>
    public FlowerObject LeaveFlowerFromCell()
    {
        FlowerObject flower = flowerObject;
        flowerObject = null;
        return flower;
    }

    public void DestoryCell()
    {
        // Object.Destroy only takes effect at the end of the frame, so the references are cleared
        // below for the cell to read as empty at once.
        if (flowerObject != null)
        {
            Object.Destroy(flowerObject.gameObject);
        }
        if (obstacleObject != null)
        {
            Object.Destroy(obstacleObject.gameObject);
        }
        flowerObject = null;
        obstacleObject = null;
    }

    /// <summary>
    /// A score flower counts as 2, 3 or 4 flowers for score_bonus_1, 2 or 3.
    /// </summary>
    public int GetFlowers()
    {
        if (flowerObject == null)
        {
            return 0;
        }

        switch (flowerObject.flower.bonusType)
        {
            case Flower.BonusType.score_bonus_1: return 2;
            case Flower.BonusType.score_bonus_2: return 3;
            case Flower.BonusType.score_bonus_3: return 4;
        }
        return 1;
    }

    /// <summary>
    /// Example: a red score_bonus_2 flower asked for red gives 3, asked for pink gives 0.
    /// </summary>
    public int GetColorFlowerCount(Flower.ColorType color)
    {
        if (flowerObject == null || flowerObject.flower.colorType != color)
        {
            return 0;
        }
        return GetFlowers();
    }

    public int GetCoin()
    {
        if (flowerObject == null)
        {
            return 0;
        }

        switch (flowerObject.flower.bonusType)
        {
            case Flower.BonusType.coin_bonus_10: return 10;
            case Flower.BonusType.coin_bonus_20: return 20;
            case Flower.BonusType.coin_bonus_50: return 50;
            case Flower.BonusType.coin_bonus_100: return 100;
        }
        return 0;
    }

    public int GetDiamond()
    {
        if (flowerObject != null && flowerObject.flower.bonusType == Flower.BonusType.diamond_bonus_1)
        {
            return 1;
        }
        return 0;
    }
}
