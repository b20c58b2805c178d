/*
 * Loads one level's data and answers what play needs to know about it: whether the game has ended
 * and why, whether every goal is met, and how many stars and coins the score earns. Instance()
 * lazily creates one shared object, and levelData holds the level last loaded. LoadAll reads that
 * data from an XML asset, resets GamePlaySetting, sets the move or time budget, applies the boost
 * and rebuilds the board view, in that order. The goal checks read GamePlaySetting's counters and
 * board, and SaveAll writes the view's flowers and obstacles back into levelData and then to an
 * XML file under the application data path.
 */
using UnityEngine;
using System;
using System.IO;

public class LevelManager
{
    /// <summary>
    /// This field is public, so code can read or replace it without going through Instance().
    /// </summary>
    public static LevelManager instance;

    /// <summary>
    /// Starts as an empty LevelData from Initialze and is replaced by LoadLevelData; LoadAll treats
    /// a null result as a failed load.
    /// </summary>
    public LevelData levelData;

    /// <summary>
    /// The first call creates the object and runs Initialze, so levelData is set before the
    /// instance is returned.
    /// </summary>
    public static LevelManager Instance()
    {
        if (instance == null)
        {
            instance = new LevelManager();
            instance.Initialze();
        }

        return instance;
    }

    /// <summary>
    /// A level is timed when timeLimit is positive, and its seconds become milliseconds (90 becomes
    /// 90000). Otherwise the move limit is used. Only one budget is set, and the other keeps the 0
    /// left by the reset.
    /// </summary>
    private void LoadMainLimit()
    {
        int timeLimit = levelData.timeLimit * 1000;
        int moveLimit = levelData.moveLimit;
        if (timeLimit > 0)
        {
            GamePlaySetting.play_time_remind = timeLimit;
        }
        else
        {
            GamePlaySetting.play_move_count = moveLimit;
        }
    }

    /// <summary>
    /// A null levelData counts as ended. The budget checked depends on the same timeLimit test as
    /// LoadMainLimit, and a full board ends the game in either mode.
    /// </summary>
    public bool IsEndGame()
    {
        if (levelData == null)
        {
            return true;
        }

        int timeLimit = levelData.timeLimit;
        if (timeLimit > 0)
        {
            if (GamePlaySetting.play_time_remind <= 0)
            {
                return true;
            }
        }
        else
        {
            if (GamePlaySetting.play_move_count <= 0)
            {
                return true;
            }
        }

        if (GamePlaySetting.gameBoard.IsFullBoard())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The checks run in the same order as IsEndGame, so when the budget is spent and the board is
    /// full at once, the budget reason is reported. A null levelData gives none here.
    /// </summary>
    public GameSetting.GameOverType CheckGameOverType()
    {
        if (levelData == null)
        {
            return GameSetting.GameOverType.none;
        }

        int timeLimit = levelData.timeLimit;
        if (timeLimit > 0)
        {
            if (GamePlaySetting.play_time_remind <= 0)
            {
                return GameSetting.GameOverType.OutOfTime;
            }
        }
        else
        {
            if (GamePlaySetting.play_move_count <= 0)
            {
                return GameSetting.GameOverType.OutOfMove;
            }
        }

        if (GamePlaySetting.gameBoard.IsFullBoard())
        {
            return GameSetting.GameOverType.FullBoard;
        }

        return GameSetting.GameOverType.none;
    }

    /// <summary>
    /// All goals must hold, and the checks stop at the first that fails. Each check passes when its
    /// goal is unset (a value of 0 or less, or the flag off), so a level with no goals counts as
    /// won at once.
    /// </summary>
    public bool IsOvercomeLimit()
    {
        if (!IsOvercomeFlowerGoals())
        {
            return false;
        }

        if (!IsOvercomeGoalScore())
        {
            return false;
        }

        if (!IsOvercomeMaxCombo())
        {
            return false;
        }

        if (!IsOvercomeMaxCountPerLine())
        {
            return false;
        }

        if (!IsOvercomeMaxDirection())
        {
            return false;
        }

        if (!IsOvercomeVineRemove())
        {
            return false;
        }

        if (!IsOvercomeGrassRemove())
        {
            return false;
        }

        if (!IsOvercomethistleRemove())
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Every cell is scanned, skipping empty cells and cells without an obstacle, and any thistle
    /// left on the board fails the goal.
    /// </summary>
    public bool IsOvercomethistleRemove()
    {
        GameCell cell = null;
        if (levelData == null)
        {
            return true;
        }

        if (!levelData.IsRemoveAllthistle)
        {
            return true;
        }

        for (int i = 0; i < GamePlaySetting.gameBoard.cols; ++i)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; ++j)
            {
                cell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (cell == null)
                {
                    continue;
                }

                if (cell.obstacleObject == null)
                {
                    continue;
                }

                if (cell.obstacleObject.obstacle.obstacleType == Obstacle.ObStacleType.thistle)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Same scan as the thistle check, looking for grass obstacles.
    /// </summary>
    public bool IsOvercomeGrassRemove()
    {
        GameCell cell = null;
        if (levelData == null)
        {
            return true;
        }

        if (!levelData.IsRemoveAllGrass)
        {
            return true;
        }

        for (int i = 0; i < GamePlaySetting.gameBoard.cols; ++i)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; ++j)
            {
                cell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (cell == null)
                {
                    continue;
                }

                if (cell.obstacleObject == null)
                {
                    continue;
                }

                if (cell.obstacleObject.obstacle.obstacleType == Obstacle.ObStacleType.grass)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Vines are found among flower kinds, not obstacles, so this scan reads each cell's flower
    /// object.
    /// </summary>
    public bool IsOvercomeVineRemove()
    {
        GameCell cell = null;
        if (levelData == null)
        {
            return true;
        }

        if (!levelData.IsRemoveAllVine)
        {
            return true;
        }

        for (int i = 0; i < GamePlaySetting.gameBoard.cols; ++i)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; ++j)
            {
                cell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (cell == null)
                {
                    continue;
                }
                
                if (cell.flowerObject == null)
                {
                    continue;
                }
                
                if (cell.flowerObject.flower.flowerKind == Flower.FlowerKind.vine)
                {
                    return false;
                }
            }
        }
        
        return true;
    }

    /// <summary>
    /// Goals with a value of 0 or less are ignored. A red goal of 10 with 7 collected fails the
    /// check.
    /// </summary>
    public bool IsOvercomeFlowerGoals()
    {
        if (levelData == null)
        {
            return true;
        }

        if (levelData.flowerGoals.Count <= 0)
        {
            return true;
        }

        foreach (FlowerGoal flowerGoal in levelData.flowerGoals)
        {
            int currentFlowerCount = GamePlaySetting.GetFlowerCount(flowerGoal.colorType);
            int goalFlowerCount = flowerGoal.goalValue;

            if (currentFlowerCount < goalFlowerCount && goalFlowerCount > 0)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsOvercomeGoalScore()
    {
        if (levelData == null)
        {
            return true;
        }

        // A score goal of zero or less means the level has no score target.
        if (levelData.scoreGoal.goalValue <= 0)
        {
            return true;
        }

        int play_score = GamePlaySetting.play_score;
        if (levelData.scoreGoal.goalValue > play_score)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Thresholds are tested from the highest down. With star values 1000, 2000 and 3000, a score
    /// of 2500 gives 2 and a score of 999 gives 0.
    /// </summary>
    public int GetCurrentStar()
    {
        int play_score = GamePlaySetting.play_score;
        if (levelData == null)
        {
            return 0;
        }

        if (levelData.scoreGoal == null)
        {
            return 0;
        }

        if (play_score >= levelData.scoreGoal.star3Value)
        {
            return 3;
        }

        if (play_score >= levelData.scoreGoal.star2Value)
        {
            return 2;
        }

        if (play_score >= levelData.scoreGoal.star1Value)
        {
            return 1;
        }

        return 0;
    }

    public bool IsOvercomeMaxCountPerLine()
    {
        if (levelData == null)
        {
            return true;
        }

        // A count of zero or less disables this goal; otherwise the best line length so far must
        // reach it.
        if (levelData.lineGoal.count <= 0)
        {
            return true;
        }

        if (GamePlaySetting.play_max_line < levelData.lineGoal.count)
        {
            return false;
        }

        return true;
    }

    public bool IsOvercomeMaxDirection()
    {
        if (levelData == null)
        {
            return true;
        }

        // A direction goal of zero or less is off; otherwise play_max_direction must be at least
        // the goal.
        if (levelData.lineGoal.direction <= 0)
        {
            return true;
        }

        if (GamePlaySetting.play_max_direction < levelData.lineGoal.direction)
        {
            return false;
        }

        return true;
    }

    public bool IsOvercomeMaxCombo()
    {
        if (levelData == null)
        {
            return true;
        }

        // A combo goal of zero or less is off; otherwise the best combo of the session must reach
        // it.
        if (levelData.comboGoal.maxComboValue <= 0)
        {
            return true;
        }

        if (GamePlaySetting.play_max_combo < levelData.comboGoal.maxComboValue)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// When curLevel equals maxLevel, the open* reward fields are used; for any other level the
    /// pass* fields are used. A star value outside 0 to 3 matches no case and earns 0.
    /// </summary>
    public int GetEarnedCoinAfterOver(int curLevel, int maxLevel, int star)
    {
        int coinValue = 0;

        if (levelData == null)
        {
            return 0;
        }

        if (curLevel == maxLevel)
        {
            switch (star)
            {
                case 0:
                    coinValue = levelData.levelReward.openCompleteReward;
                    break;

                case 1:
                    coinValue = levelData.levelReward.openStar1Reward;
                    break;

                case 2:
                    coinValue = levelData.levelReward.openStar2Reward;
                    break;

                case 3:
                    coinValue = levelData.levelReward.openStar3Reward;
                    break;
            }
        }
        else
        {
            switch (star)
            {
                case 0:
                    coinValue = levelData.levelReward.passCompleteReward;
                    break;

                case 1:
                    coinValue = levelData.levelReward.passStar1Reward;
                    break;

                case 2:
                    coinValue = levelData.levelReward.passStar2Reward;
                    break;

                case 3:
                    coinValue = levelData.levelReward.passStar3Reward;
                    break;
            }
        }

        return coinValue;
    }

    /// <summary>
    /// Restores bonus_play_time to the constant first, so the positive check always passes and the
    /// round gets 60000 ms.
    /// </summary>
    private void LoadBonusLimit(int packNum)
    {
        GamePlaySetting.bonus_play_time = GamePlaySetting.BONUS_PLAY_TIME;

        int timeLimit = GamePlaySetting.bonus_play_time;
        if (timeLimit > 0)
        {
            GamePlaySetting.play_time_remind = timeLimit;
        }
    }

    /// <summary>
    /// Ignores levelData, so bonus rounds end only when the time runs out or the board fills.
    /// </summary>
    public bool IsEndBonusLevel()
    {
        int timeLimit = GamePlaySetting.bonus_play_time;
        if (timeLimit > 0)
        {
            if (GamePlaySetting.play_time_remind <= 0)
            {
                return true;
            }
        }

        if (GamePlaySetting.gameBoard.IsFullBoard())
        {
            return true;
        }

        return false;
    }

    public void Initialze()
    {
        levelData = new LevelData();
    }

    /// <summary>
    /// The absolute path of the .xml file, used by SaveAll for writing, whereas loading uses the
    /// extensionless asset path from GetLevelDataAssetPath.
    /// </summary>
    public string GetLevelDataPath(int level)
    {
        //data.xml
        return Path.Combine(Application.dataPath, "Resources/LevelData/Data_" + level.ToString() + ".xml");
    }

    /// <summary>
    /// A path inside Resources without its extension, such as "LevelData/Data_7" for level 7.
    /// </summary>
    public string GetLevelDataAssetPath(int level)
    {
        return "LevelData/Data_" + level.ToString();
    }

    public string GetLevelPaneSpritePath(LevelData.LevelPaneType paneType)
    {
        return "Images/PlayPanes/" + paneType.ToString();
    }

    /// <summary>
    /// The prefab name is the flower-kind enum name and the colour enum name joined by an
    /// underscore. Resources.Load returns null when nothing has that name.
    /// </summary>
    public GameObject GetFlowerPrefab(Flower flower)
    {
        string prefabName = flower.flowerKind.ToString() + "_" + flower.colorType.ToString();
        return Resources.Load("Prefabs/FlowerPrefab/" + prefabName) as GameObject;
    }

    public GameObject GetObstaclePrefab(Obstacle obstacle)
    {
        string prefabName = obstacle.obstacleType.ToString();
        return Resources.Load("Prefabs/ObstaclePrefab/" + prefabName, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// 125 seconds gives "02:05". Minutes are not capped, so 6000 seconds gives "100:00".
    /// </summary>
    public string TimeLimitToString(int second)
    {
        int min = second / 60;
        int sec = second % 60;

        return string.Format("{0:00}:{1:00}", min, sec);
    }

    /// <summary>
    /// The reset comes before LoadBonusLimit so the new time budget survives, and then RuleManager
    /// is reinitialised and loads the pack with its bonus flag set.
    /// </summary>
    public void LoadBonusLevelData(int packNum)
    {
        GamePlaySetting.ResetGamePlayInformation();

        GameSetting.curBonusPack = packNum;
        LoadBonusLimit(packNum);
        Singleton<RuleManager>.Instance.Initialize();
        Singleton<RuleManager>.Instance.LoadLevel(packNum, true);
    }

    public void LoadLevelData(int level)
    {
        string path = GetLevelDataAssetPath(level);
        Util.Log("LevelData Path -> " + path.ToString());
        levelData = XmlUtil<LevelData>.LoadDataFromXmlAsset<LevelData>(path);
    }

    // 밑바닥부터 게임판 초기화작업
    public bool LoadAll(int level, GameBoardView gameBoardView, bool isEditor = false)
    {
        LoadLevelData(level);
        if (levelData == null)
        {
            return false;
        }

        GamePlaySetting.ResetGamePlayInformation();

        LoadMainLimit();
        GamePlaySetting.ApplyBoostItemWhenPlayStart();

        gameBoardView.ClearAllElements(isEditor);
        gameBoardView.LoadGameBoard(levelData, isEditor);

        return true;
    }

    /// <summary>
    /// Rebuilds only the flower and obstacle lists from the view's container children, skipping
    /// children without the component, and keeps every other field of the current levelData. The
    /// level number only chooses the file path.
    /// </summary>
    public bool SaveAll(int level, GameBoardView gameBoardView)
    {
        if (gameBoardView == null)
        {
            return false;
        }

        string path = GetLevelDataPath(level);
        levelData.flowers.Clear();
       
        //꽃 컨테이너.
        for (int i = 0; i < gameBoardView.flowerContainer.transform.childCount; ++i)
        {
            GameObject flowerContainerChild = gameBoardView.flowerContainer.transform.GetChild(i).gameObject;
            FlowerObject flowercomponent = flowerContainerChild.GetComponent<FlowerObject>();
            if (flowercomponent != null)
            {
                levelData.flowers.Add(flowercomponent.flower);
            }
        }

        //장애물 컨테이너.
        levelData.obstacles.Clear();
        for (int i = 0; i < gameBoardView.obstacleContainer.transform.childCount; ++i)
        {
            GameObject obstacleContainerChild = gameBoardView.obstacleContainer.transform.GetChild(i).gameObject;
            ObstacleObject obstaclecomponent = obstacleContainerChild.GetComponent<ObstacleObject>();
            if (obstaclecomponent != null)
            {
                levelData.obstacles.Add(obstaclecomponent.obstacle);
            }
        }

        //세이브
        XmlUtil<LevelData> levelDataUtil = new XmlUtil<LevelData>();
        return levelDataUtil.SaveDataToXml(path, levelData);
    }

    /// <summary>
    /// Returns false when no level data is loaded.
    /// </summary>
    public bool HaveFlowerGoals()
    {
        if (levelData == null)
        {
            return false;
        }

        if (levelData.flowerGoals.Count > 0)
        {
            return true;
        }

        return false;
    }
}
