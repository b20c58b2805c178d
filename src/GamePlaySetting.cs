/*
 * Holds the mutable state of one play session in static fields: the board, pending removal groups,
 * score and combo counters, the move and time budgets, per-colour flower tallies and item flags.
 * Every member is static, so all callers share one session. LevelManager calls
 * ResetGamePlayInformation to zero the counters, then sets the budget for the level, and only then
 * does ApplyBoostItemWhenPlayStart add to it. During play UpdateCombo, ResetCombo,
 * DecreaseMoveLimit and AddFlowerCount change the tallies, and the list helpers filter cells into
 * flowers, obstacles or cells that still hold a coloured flower.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GamePlaySetting
{
    public enum MatchResult_Type
    {
        IsMatched,
        IsNotMatched,
        Nothing
    }

    public static MatchResult_Type match_result;

    /// <summary>
    /// 
    ///  수정시 GameSetting.cs 의 ResetGamePlayInformation 에 수정-2014.11.19
    /// 
    /// 
    /// </summary>
    public static GameBoard gameBoard = GameBoard.CreateGameBoard(7, 7);
    public static List<MatchLine> matchLines = new List<MatchLine>();
    /// <summary>
    /// ResetGamePlayInformation clears this list, and GetNonCreateFlowerGroupCount counts the
    /// entries whose source type is not create.
    /// </summary>
    public static List<RemoveCellGroup> removeCellGroupList = new List<RemoveCellGroup>();


    public static bool isHeroMode = false;
    public static bool isUsedBoost = false; // 부스트 아이템 사용 o,x 
    public static bool isItemApplying = false; //아이템이 적용되고 있는 중...시스템 팝업...
    public static bool isWaitingPlay = false; //대기중
    public static bool isUsedLastItem = false; //상단4번째 아이템을 사용하면 다최후 처리.....처리중에는 성공..실패 경우 생각안함

    public static int play_max_combo = 0;
    public static int play_combo = 0;
    public static int play_score = 0;
    public static int play_bonus = 0;
    public static int play_coin = 0;
    public static int play_diamond = 0;
    /// <summary>
    /// The starting value of 4 is also restored on reset, and IsOvercomeMaxCountPerLine compares
    /// this against the level's line goal, so any line goal of 4 or less is met from the first move
    /// (goal 4: 4 &lt; 4 is false, so the check passes).
    /// </summary>
    public static int play_max_line = 4;
    /// <summary>
    /// Starts at 1 and is reset to 1, so a direction goal of 1 is met before any play.
    /// </summary>
    public static int play_max_direction = 1;

    public static int get_scores = 0;
    public static int get_bonus = 0;
    public static int get_max_line = 0;
    public static int get_max_direction = 1;
    public static int get_elem_count = 0;

    public static int get_coin = 0;
    public static int get_diamond = 0;

    /// <summary>
    /// Milliseconds, the same unit as play_time_remind, so 60 * 1000 gives a 60-second bonus round
    /// once LoadBonusLimit copies it in.
    /// </summary>
    public static readonly int BONUS_PLAY_TIME = 60 * 1000;

    public static DateTime startTime = DateTime.Now;

    public static int play_move_count = 0;
    /// <summary>
    /// Remaining time in milliseconds; LoadMainLimit sets it only for timed levels, and
    /// move-limited levels use play_move_count instead.
    /// </summary>
    public static int play_time_remind = 0;

    public static int bonus_play_time = BONUS_PLAY_TIME;

    public static bool isStopTimer = false;
    public static bool isPaused = false;
    public static bool isNoRemoveMoving = false;

    public static GameItem.BoostItemType boostItem = GameItem.BoostItemType.more_move;//한 게임에서 1번(1종류)만 사용하는 Boost

    /// <summary>
    /// Slots 0 to 3 hold red, pink, white and yellow, in the order GetFlowerCount and
    /// AddFlowerCount use.
    /// </summary>
    public static int[] play_flower_count = new int[4];

    public static int[] play_item_use_count = new int[11]; //한 게임에서 N번 사용하는 Item 

    public static int appearCount = 3;
    public static bool more_flower_after_end = false;
    public static int end_reply_count = 0; //게임종료 무언가를 한번썼냐....더써라 했때 응하고 나면 값이 변경된다.

    /// <summary>
    /// Any colour outside the four mapped ones, such as none, falls through the switch and returns
    /// 0.
    /// </summary>
    public static int GetFlowerCount(Flower.ColorType colorType)
    {
        int retCount = 0;
        switch (colorType)
        {
            case Flower.ColorType.red:
                retCount = play_flower_count[0];
                break;

            case Flower.ColorType.pink:
                retCount = play_flower_count[1];
                break;

            case Flower.ColorType.white:
                retCount = play_flower_count[2];
                break;

            case Flower.ColorType.yellow:
                retCount = play_flower_count[3];
                break;
        }

        return retCount;
    }

    /// <summary>
    /// Other colours are ignored. The count is added as given, so a negative value lowers the
    /// tally, with no floor at zero.
    /// </summary>
    public static void AddFlowerCount(Flower.ColorType colorType, int count)
    {

        switch (colorType)
        {
            case Flower.ColorType.red:
                play_flower_count[0] += count;
                break;

            case Flower.ColorType.pink:
                play_flower_count[1] += count;
                break;

            case Flower.ColorType.white:
                play_flower_count[2] += count;
                break;

            case Flower.ColorType.yellow:
                play_flower_count[3] += count;
                break;
        }
    }

    /// <summary>
    /// LevelManager.LoadAll and LoadBonusLevelData call this before they set the move or time
    /// budget, so the zeroing of play_move_count and play_time_remind here must come first or it
    /// would erase that budget.
    /// </summary>
    public static void ResetGamePlayInformation()
    {
        removeCellGroupList.Clear();
        isHeroMode = false;
        isUsedLastItem = false;
        isNoRemoveMoving = false;
        end_reply_count = 0;


        play_max_combo = 0;
        play_combo = 0;
        play_score = 0;
        play_bonus = 0;
        play_coin = 0;
        play_diamond = 0;
        play_max_line = 4;
        play_max_direction = 1;

        get_scores = 0;
        get_bonus = 0;
        get_max_line = 0;
        get_max_direction = 0;
        get_elem_count = 0;

        get_coin = 0;
        get_diamond = 0;

        play_move_count = 0;
        play_time_remind = 0;

        isStopTimer = false;
        isPaused = false;

        for (int i = 0; i < play_flower_count.Length; ++i)
        {
            play_flower_count[i] = 0;
        }
    }

    /// <summary>
    /// Moves are not spent while isNoRemoveMoving is set. The clamp keeps the count at zero: 1
    /// becomes 0, and 0 becomes -1 and is then set back to 0, so IsEndGame's "&lt;= 0" test stays
    /// true.
    /// </summary>
    public static void DecreaseMoveLimit()
    {
        if (isNoRemoveMoving)
        {
            return;
        }

        play_move_count--;
        if (play_move_count <= 0)
        {
            play_move_count = 0;
        }
    }

    /// <summary>
    /// Returns true when this combo sets a new maximum.
    /// </summary>
    public static bool UpdateCombo()
    {
        bool retIsMaxCombo = false;

        // The counter is increased before the comparison, so the first combo after a reset gives
        // play_combo 1 against a maximum of 0 and returns true. After ResetCombo with a maximum of
        // 3, the call returns false until the fourth combo in a row.
        play_combo++;
        if (play_max_combo < play_combo)
        {
            play_max_combo = play_combo;
            retIsMaxCombo = true;
        }

        return retIsMaxCombo;
    }

    public static void ResetCombo()
    {
        play_combo = 0;
    }

    /// <summary>
    /// Null cells and cells without a flower object are skipped, and the input order is kept.
    /// </summary>
    public static List<FlowerObject> GetFlowerObjectsFromRemoveCells(
        List<GameCell> removeGameCellList)
    {
        List<FlowerObject> flowerObjectList = new List<FlowerObject>();
        foreach (GameCell cell in removeGameCellList)
        {
            if (cell != null)
            {
                if (cell.flowerObject != null)
                {
                    flowerObjectList.Add(cell.flowerObject);
                }
            }
        }

        return flowerObjectList;
    }

    /// <summary>
    /// An empty group list gives 0.
    /// </summary>
    public static int GetNonCreateFlowerGroupCount()
    {
        int retCount = 0;
        foreach (RemoveCellGroup group in removeCellGroupList)
        {
            if (group.sourceType != RemoveCellGroup.RemoveCellGroup_SourceType.create)
            {
                retCount++;
            }
        }

        return retCount;
    }

    /// <summary>
    /// Keeps only non-null cells whose flower has a colour other than none. GetFlowerList applies
    /// the same filter, so for the same input, index i in both results refers to the same cell.
    /// </summary>
    public static List<GameCell> GetDeletingCells(
        List<GameCell> deletingCells)
    {
        List<GameCell> retList = new List<GameCell>();
        foreach (GameCell cell in deletingCells)
        {
            if (cell != null)
            {
                if (cell.flowerObject != null)
                {
                    if (cell.flowerObject.flower.colorType != Flower.ColorType.none)
                    {
                        retList.Add(cell);
                    }
                }
            }
        }

        return retList;
    }

    public static List<Flower> GetFlowerList(
        List<GameCell> deletingCells)
    {
        List<Flower> retList = new List<Flower>();
        foreach (GameCell cell in deletingCells)
        {
            if (cell != null)
            {
                if (cell.flowerObject != null)
                {
                    if (cell.flowerObject.flower.colorType != Flower.ColorType.none)
                    {
                        retList.Add(cell.flowerObject.flower);
                    }
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Unlike the flower filters, this adds the obstacle of every cell that has one, whatever its
    /// type.
    /// </summary>
    public static List<Obstacle> GetObstacleList(
        List<GameCell> deletingCells)
    {
        List<Obstacle> retList = new List<Obstacle>();
        foreach (GameCell cell in deletingCells)
        {
            if (cell != null)
            {
                if (cell.obstacleObject != null)
                {
                    retList.Add(cell.obstacleObject.obstacle);
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Returns on the first group that has either cells to remove or flowers to change, and an
    /// empty group list gives false.
    /// </summary>
    public static bool HaveRemoveOrChangeList(
        List<RemoveCellGroup> groupList)
    {
        foreach (RemoveCellGroup group in groupList)
        {
            if (group.removeGameCellList.Count > 0)
            {
                return true;
            }

            if (group.changeFlowerList.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs only if a boost was chosen. more_move adds one move, and more_time adds 3000 ms, three
    /// seconds in play_time_remind's unit. LoadAll calls this after LoadMainLimit so the bonus
    /// lands on top of the level's budget rather than being overwritten.
    /// </summary>
    public static void ApplyBoostItemWhenPlayStart()
    {
        if (isUsedBoost)
        {
            if (boostItem == GameItem.BoostItemType.more_move)
            {
                play_move_count += 1;
            }
            else if (boostItem == GameItem.BoostItemType.more_time)
            {
                play_time_remind += 3000;
            }
        }
    }
}
