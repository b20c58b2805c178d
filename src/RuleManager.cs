/*
 * Applies the match-and-refill rules of a flower board game after each swap or item use. It reads
 * the board in GamePlaySetting and turns it into a list of RemoveCellGroup records that say which
 * cells are removed, which get new flowers and which are changed in place. ApplyGameRule finds
 * straight and diagonal runs of same-colored flowers and destroys them. It then places special
 * flowers for long runs, resolves queued stem, bomb and pollen sac flowers, scores the turn and
 * fills free cells with flowers drawn from per-level odds. ApplyGameRule_UseItem follows the same
 * group format for a single item effect. Each effect opens a group through SetNewRemoveCellGroup,
 * and the current* fields then direct every later removal, spawn or change into that group, so
 * call order decides where results land.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Game.Script.Controller;

/// <summary>
/// Holds the per-turn scratch lists and the level odds, and is reached through its Singleton base.
/// Results leave mainly through GamePlaySetting (groups, match lines and totals) rather than
/// through return values, so callers read GamePlaySetting after ApplyGameRule or
/// ApplyGameRule_UseItem returns.
/// </summary>
public class RuleManager : Singleton<RuleManager> {

    /// <summary>
    /// Level odds copied from a RuleLevelData row by LoadLevel and edited by Apply_BoostItem. Most
    /// are passed to CheckChance, which compares them with a fresh unityRand.Range(0, 100) draw, so
    /// a value of 30 passes when the draw is below 30. Being static, they are shared by every
    /// RuleManager and keep their values until the next LoadLevel.
    /// </summary>
    public static int nfg_total_limit_chance;
    public static int nfg_total_fairy_chance;
    public static int nfg_total_lucky_chance;
    public static int nfg_total_coin_chance;
    public static int nfg_total_score_chance;
    /// <summary>
    /// GenerateCoinBonusType tests the coin tiers against one shared draw in the order 100, 50, 20,
    /// so each value is an upper bound on that draw rather than a separate percentage. Example: 5,
    /// 15, 40 gives 5% coin 100, 10% coin 50, 25% coin 20 and 60% coin 10.
    /// </summary>
    public static int nfg_total_coin100_chance;
    public static int nfg_total_coin50_chance;
    public static int nfg_total_coin20_chance;
    public static int nfg_total_coin10_chance;
    /// <summary>
    /// The score tiers work the same way in GenerateScoreBonusType: score3 is the lower bound of
    /// the pair, so score2 must exceed score3 for score 2 flowers to appear at all.
    /// </summary>
    public static int nfg_total_score3_chance;
    public static int nfg_total_score2_chance;
    public static int nfg_total_score1_chance;
    /// <summary>
    /// GenerateColorType reads red, pink and white as rising bounds on one draw, and yellow takes
    /// whatever is left. Example: 25, 50, 75 gives each of the four colors a quarter of the draws.
    /// </summary>
    public static int nfg_total_color_red_chance;
    public static int nfg_total_color_pink_chance;
    public static int nfg_total_color_white_chance;
    public static int nfg_total_color_yellow_chance;
    /// <summary>
    /// Gate for GenerateBonusFlower while filling cells. Apply_BoostItem also treats 0 as a level
    /// without bonus flowers; several boosts then install a whole bonus table instead of raising
    /// one entry.
    /// </summary>
    public static int nfg_total_bonus_chance = 0;

    /// <summary>
    /// Boost flags. LoadLevel clears all three.
    /// </summary>
    bool max_bonus_appear = false;
    /// <summary>
    /// When set, fill flowers that come out as plain general flowers are turned into coin flowers,
    /// with the tier taken from GenerateCoinBonusType. max_bonus_appear, declared above, forces
    /// that tier to coin 100 and the score tier to score 3. Hero mode ignores both flags.
    /// </summary>
    bool all_coin_flower = false;
    /// <summary>
    /// When set, CalculateResult adds a fifth of the turn's score on top, rounding toward zero.
    /// </summary>
    bool total_score_inc = false;

    /// <summary>
    /// Read only by GenerateLimitFlower. The bud is tried first, and the seed is tried only when
    /// the bud roll fails, each with its own draw.
    /// </summary>
    public static int nfg_total_f_bud_chance;
    public static int nfg_total_f_seed_chance;

    /// <summary>
    /// Points per counted flower in GetFlowerValues. It is also the unit that bonus_multi,
    /// bonus_lucky and bonus_fairy scale: with the defaults, a removed fairy adds 2 × 30 = 60 to
    /// get_bonus.
    /// </summary>
    public int base_flower_point = 30;
    public int combo_extra_point = 6;
    public int line_extra_point = 3;
    public int direction_extra_point = 8;
    /// <summary>
    /// Percent added per combo step in CheckGeneratingBonusFromCombo. A play_combo of 3 gives (3 −
    /// 1) × 10 = 20 percent.
    /// </summary>
    public int base_comb_bonus_appear_chance = 10;
    /// <summary>
    /// Used by ProcessLuckyFlower when it picks the flower that replaces a removed lucky flower.
    /// These steps are tried after the fairy roll, in the order stem, then bomb.
    /// </summary>
    public int base_stem_flower_chance = 20;
    public int base_bomb_flower_chance = 30;
    /// <summary>
    /// Multipliers on base_flower_point for bunch, lucky and fairy flowers in GetFlowerValues.
    /// ProcessLuckyFlower applies bonus_lucky a second time, so with the defaults a removed lucky
    /// flower adds 30 + 30 = 60 to get_bonus.
    /// </summary>
    public float bonus_multi = 1;
    public float bonus_lucky = 1;
    public float bonus_fairy = 2;

    /// <summary>
    /// Percent chances tried in index order by GenerateRandomBoostItem. Each index is cast straight
    /// to GameItem.BoostItemType, so the entries must follow that enum's order, and the array needs
    /// at least the 13 entries the loop reads.
    /// </summary>
    public int[] boostItemChance = new int[] { 2, 3, 5, 10, 6, 5, 10, 5, 10, 5, 10, 30, 100 };

    /// <summary>
    /// Uses a fixed seed until Initialize reseeds it from the clock. Every rule draw goes through
    /// this generator except the hero-mode coin tier, which uses UnityEngine.Random.
    /// </summary>
    UnityRandom unityRand = new UnityRandom(123456);
    /// <summary>
    /// Distinct cells covered by this turn's match lines, filled by ProcessMatchLines.
    /// GetNewFlowerPosInMatchLineFlowers picks the pollen sac position from this list.
    /// </summary>
    List<GameCell> flowerListInMatchLine = new List<GameCell>();

    /// <summary>
    /// Working copy of GamePlaySetting.appearCount. The generators decrement it as they place
    /// flowers, and each generator reloads it at its own start.
    /// </summary>
    int appearCount;

    /// <summary>
    /// Every cell removed this turn across all groups, compared by reference. DestroyOneFlower and
    /// the special-flower handlers check it, so a cell is removed and scored only once even when
    /// several effects reach it.
    /// </summary>
    List<GameCell> removeGameCellList = new List<GameCell>();
    /// <summary>
    /// Rebuilt from scratch by CheckEmptyCells. The generators remove a cell from it as soon as
    /// they place a flower there, so the next random pick cannot land on the same cell.
    /// </summary>
    public List<GameCell> emptyCells = new List<GameCell>();
    /// <summary>
    /// Rebuilt by CheckFlowerCells. It holds every board cell that currently has a flower.
    /// </summary>
    public List<GameCell> flowerCells = new List<GameCell>();

    /// <summary>
    /// The group that SetNewRemoveCellGroup opened last. The three list fields below point at that
    /// group's own lists, so removals, new flowers and changes are written into it.
    /// </summary>
    public RemoveCellGroup currentRemoveCellGroup;

    public List<GameCell> currentRemoveGameCellList;

    public List<Flower> currentNewFlowerList;

    public List<Flower> currentChangeGameCellList;

    /// <summary>
    /// Stem, bomb and pollen sac cells reached by a removal. They are not removed on the spot but
    /// queued here, and ProcessNextStepCells later resolves each one in its own group.
    /// </summary>
    List<GameCell> NextStepCells = new List<GameCell>();

    /// <summary>
    /// Cells already inside a recorded diagonal line, one list per direction. FindDiagMatch2 skips
    /// them as start cells, so a long diagonal is not reported again as a shorter line starting
    /// inside it.
    /// </summary>
    List<CellPos> diag1_skip_list = new List<CellPos>();
    List<CellPos> diag2_skip_list = new List<CellPos>();

    static GameItem.BoostItemType currentBoost;

    private RuleLevelDataContainer ruleLevelDataContainer;
    private RuleLevelDataContainer ruleBonusLevelDataContainer;

    /// <summary>
    /// Set by LoadLevel. It switches GenerateNewFlowers to the bonus-level fill, which ignores
    /// limit flowers and hero mode.
    /// </summary>
    Boolean isBonusLevel = false;

    /// <summary>
    /// Must run before LoadLevel, because LoadLevel indexes both containers loaded here. The reseed
    /// replaces the fixed constructor seed with the current millisecond of the clock.
    /// </summary>
    public void Initialize()
    {
        ruleLevelDataContainer = RuleLevelDataContainer.Load("RuleLevelData/rule_level_data");
        ruleBonusLevelDataContainer = RuleLevelDataContainer.Load("RuleLevelData/rule_bonus_level_data");
        unityRand = new UnityRandom(System.DateTime.Now.Millisecond);
    }

    /// <summary>
    /// Copies one row of odds into the static fields and clears the boost flags. Normal levels use
    /// row level − 1 and wrap anything above 100 back to level 1; bonus levels wrap above 5.
    /// Example: level 101 reads row 0, and bonus level 6 also reads row 0. Levels below 1 return
    /// early and keep the previous odds and flags.
    /// </summary>
    public void LoadLevel(int level, bool isBounsLevel = false)
    {
        if(level < 1)
        {
            return;
        }

        Util.Log("RuleManager - LoadLevel :" + level + " " + isBounsLevel);
        isBonusLevel = isBounsLevel;

        
        if (!isBounsLevel)
        {
			Util.Log ("RuleLevelDataList Count " + ruleLevelDataContainer.RuleLevelDataList.Count);
            if (level > 100)
            {
                level = 1;
            }

			// Assumes the normal table holds at least 100 rows; with fewer, indexing a higher
			// level throws.
			RuleLevelData ruleLevelData = ruleLevelDataContainer.RuleLevelDataList[level - 1];

            Util.Log("RuleLevelDataList : " + ruleLevelData.rule_bonus_chance);
            Util.Log("RuleLevelDataList : " + ruleLevelData.rule_limit_chance);
            Util.Log("RuleLevelDataList : " + ruleLevelData.rule_fairy_chance);
            Util.Log("RuleLevelDataList : " + ruleLevelData.rule_f_seed_chance);

            nfg_total_bonus_chance = ruleLevelData.rule_bonus_chance;
			nfg_total_limit_chance = ruleLevelData.rule_limit_chance;
			nfg_total_fairy_chance = ruleLevelData.rule_fairy_chance;
			nfg_total_lucky_chance = ruleLevelData.rule_lucky_chance;
			nfg_total_coin_chance = ruleLevelData.rule_coin_chance;
			nfg_total_score_chance = ruleLevelData.rule_score_chance;
			nfg_total_coin100_chance = ruleLevelData.rule_coin100_chance;
			nfg_total_coin50_chance = ruleLevelData.rule_coin50_chance;
			nfg_total_coin20_chance = ruleLevelData.rule_coin20_chance;
			nfg_total_coin10_chance = ruleLevelData.rule_coin10_chance;
			nfg_total_score3_chance = ruleLevelData.rule_score3_chance;
			nfg_total_score2_chance = ruleLevelData.rule_score2_chance;
			nfg_total_score1_chance = ruleLevelData.rule_score1_chance;
			nfg_total_color_red_chance = ruleLevelData.rule_color_red_chance;
			nfg_total_color_pink_chance = ruleLevelData.rule_color_pink_chance;
			nfg_total_color_white_chance = ruleLevelData.rule_color_white_chance;
			nfg_total_color_yellow_chance = ruleLevelData.rule_color_yellow_chance;
			nfg_total_f_bud_chance = ruleLevelData.rule_f_bud_chance;
			nfg_total_f_seed_chance = ruleLevelData.rule_f_seed_chance;

            max_bonus_appear = false;
            all_coin_flower = false;
            total_score_inc = false;

            // Also drops the more_flower_after_end boost, so a reload undoes it in the same way as
            // the three flags above.
            GamePlaySetting.more_flower_after_end = false;
        }
        else
        {
            Util.Log("RuleBonusLevelDataList Count " + ruleBonusLevelDataContainer.RuleLevelDataList.Count);
            if (level > 5)
            {
                level = 1;
            }

            // Assumes the bonus table holds at least 5 rows, matching the wrap bound above.
            RuleLevelData ruleLevelData = ruleBonusLevelDataContainer.RuleLevelDataList[level - 1];

            Util.Log("RuleBonusLevelDataList : " + ruleLevelData.rule_bonus_chance);
            Util.Log("RuleBonusLevelDataList : rule_coin10_chance " + ruleLevelData.rule_coin10_chance);
            Util.Log("RuleBonusLevelDataList : rule_coin20_chance " + ruleLevelData.rule_coin20_chance);
            Util.Log("RuleBonusLevelDataList : rule_coin50_chance " + ruleLevelData.rule_coin50_chance);
            Util.Log("RuleBonusLevelDataList : rule_coin100_chance " + ruleLevelData.rule_coin100_chance);

            nfg_total_bonus_chance = ruleLevelData.rule_bonus_chance;
            nfg_total_limit_chance = ruleLevelData.rule_limit_chance;
            nfg_total_fairy_chance = ruleLevelData.rule_fairy_chance;
            nfg_total_lucky_chance = ruleLevelData.rule_lucky_chance;
            nfg_total_coin_chance = ruleLevelData.rule_coin_chance;
            nfg_total_score_chance = ruleLevelData.rule_score_chance;
            nfg_total_coin100_chance = ruleLevelData.rule_coin100_chance;
            nfg_total_coin50_chance = ruleLevelData.rule_coin50_chance;
            nfg_total_coin20_chance = ruleLevelData.rule_coin20_chance;
            nfg_total_coin10_chance = ruleLevelData.rule_coin10_chance;
            nfg_total_score3_chance = ruleLevelData.rule_score3_chance;
            nfg_total_score2_chance = ruleLevelData.rule_score2_chance;
            nfg_total_score1_chance = ruleLevelData.rule_score1_chance;
            nfg_total_color_red_chance = ruleLevelData.rule_color_red_chance;
            nfg_total_color_pink_chance = ruleLevelData.rule_color_pink_chance;
            nfg_total_color_white_chance = ruleLevelData.rule_color_white_chance;
            nfg_total_color_yellow_chance = ruleLevelData.rule_color_yellow_chance;
            nfg_total_f_bud_chance = ruleLevelData.rule_f_bud_chance;
            nfg_total_f_seed_chance = ruleLevelData.rule_f_seed_chance;

            max_bonus_appear = false;
            all_coin_flower = false;
            total_score_inc = false;

            GamePlaySetting.more_flower_after_end = false;
        }
    }

    /// <summary>
    /// Resets the per-turn lists and the get_* turn totals before each rule pass. The cumulative
    /// play_* totals are left alone. The diagonal skip lists are not touched either, because
    /// FindDiagMatch2 clears them itself.
    /// </summary>
    private void InitRuleManager()
    {
        GamePlaySetting.removeCellGroupList.Clear();
        removeGameCellList.Clear();
        NextStepCells.Clear();

        GamePlaySetting.get_coin = 0;
        GamePlaySetting.get_scores = 0;
        GamePlaySetting.get_max_line = 0;
        GamePlaySetting.get_max_direction = 0;
        GamePlaySetting.get_bonus = 0;
        GamePlaySetting.get_diamond = 0;

        flowerListInMatchLine.Clear();
        emptyCells.Clear();
    }

    //Most Important Logic in Here.
    //Swap or New Game...
    public void ApplyGameRule(bool IsUseItem = false)
    {

        // Runs one turn. A found line sets match_result to IsMatched. With no line,
        // GenerateNewFlowerWhenEmptyBoard is also tried; it refills only a board with no flowers
        // and nothing pending. IsUseItem suppresses the normal fill inside CheckPickableFlowers.
        // The tail always gathers new flowers into the create group, drops groups with no content
        // and logs the result.
        Util.Log_Rule("---------- ApplyGameRule -----------------------------------------------");

        // Must come before the search, because it empties GamePlaySetting.removeCellGroupList,
        // which every Contains helper scans.
        InitRuleManager();

        
        if (CheckPickableFlowers(IsUseItem))
        {
            //on swap process, normal try to match,
            GamePlaySetting.match_result = GamePlaySetting.MatchResult_Type.IsMatched;
        }
        else
        {
            GenerateNewFlowerWhenEmptyBoard();
            GamePlaySetting.match_result = GamePlaySetting.MatchResult_Type.IsNotMatched;
        }


        // remake the new flower cell List
        // new Flower List should be in RemoveCellGroup sourceType = create
        RemakeNewFlowerList();
        // Runs after RemakeNewFlowerList, so groups whose only content was new flowers, which have
        // just been moved to the create group, are dropped here.
        RemoveEmptyCellGroup();
        Util.Log_Rule("ApplyGameRule Result : ");
        RuleManager_Result_Log();

    }

    /// <summary>
    /// Moves every new flower out of the non-create groups into the first create group, opening one
    /// if none exists. Removals and changes stay in their own groups. Opening a group here also
    /// points the current* fields at it.
    /// </summary>
    private void RemakeNewFlowerList()
    {
        // new Flower List should be in RemoveCellGroup sourceType = create
        RemoveCellGroup tmp_create_group = GetRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.create);
        if(tmp_create_group == null)
        {
            tmp_create_group = SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.create);
        }

        for (int i=0; i< GamePlaySetting.removeCellGroupList.Count; i++)
        {
            if(GamePlaySetting.removeCellGroupList[i].sourceType != RemoveCellGroup.RemoveCellGroup_SourceType.create)
            {
                if(GamePlaySetting.removeCellGroupList[i].newFlowerList.Count != 0)
                {
                    for(int j=0; j<GamePlaySetting.removeCellGroupList[i].newFlowerList.Count; j++)
                    {
                        tmp_create_group.newFlowerList.Add(GamePlaySetting.removeCellGroupList[i].newFlowerList[j]);
                    }

                    GamePlaySetting.removeCellGroupList[i].newFlowerList.Clear();
                }
            }
        }

    }

    /// <summary>
    /// Walks backwards so that RemoveAt only shifts groups that have already been visited. Example:
    /// with four groups, removing index 2 moves the old index 3 into slot 2, and that group was
    /// checked first.
    /// </summary>
    private void RemoveEmptyCellGroup()
    {
        for (int i = GamePlaySetting.removeCellGroupList.Count - 1; i >= 0; i--)
        {
            // if remove cell count = 0 and generate cell count = 0 and change cell count = 0
            if (GamePlaySetting.removeCellGroupList[i].removeGameCellList.Count == 0 
                && GamePlaySetting.removeCellGroupList[i].newFlowerList.Count == 0 
                && GamePlaySetting.removeCellGroupList[i].changeFlowerList.Count == 0
                )
            {
                GamePlaySetting.removeCellGroupList.RemoveAt(i);
            }
        }
    }


    /// <summary>
    /// Logs every group and the turn and play totals. It reuses the current* fields as loop
    /// variables, so afterwards they point at the last group's lists.
    /// </summary>
    private void RuleManager_Result_Log()
    {
        Util.Log_Rule("------- GamePlaySetting.removeCellGroupList.Count " + GamePlaySetting.removeCellGroupList.Count);

        for (int i=0; i< GamePlaySetting.removeCellGroupList.Count; i++)
        {
            currentRemoveGameCellList = GamePlaySetting.removeCellGroupList[i].removeGameCellList;
            currentNewFlowerList = GamePlaySetting.removeCellGroupList[i].newFlowerList;
            currentChangeGameCellList = GamePlaySetting.removeCellGroupList[i].changeFlowerList;

            Util.Log_Rule("------- GamePlaySetting.removeCellGroupList index " + i + " " + GamePlaySetting.removeCellGroupList[i].sourceType);

            Util.Log_Rule("----------------------------------------------------------");

            
            Util.Log_Rule("------- removeGameCellList Count " + currentRemoveGameCellList.Count + " " + GamePlaySetting.removeCellGroupList[i].sourceType);
            for (int j = 0; j < currentRemoveGameCellList.Count; j++)
            {
                Util.Log_Rule("RemoveList " + j + " (" + currentRemoveGameCellList[j].col + " , " + currentRemoveGameCellList[j].row + ")" );
            }

            Util.Log_Rule("------- newFlowerList.Count " + currentNewFlowerList.Count);
            for (int j = 0; j < currentNewFlowerList.Count; j++)
            {
                Util.Log_Rule("NewFlowerList " + j + " (" + currentNewFlowerList[j].col + " , " + currentNewFlowerList[j].row + " " + currentNewFlowerList[j].flowerKind + " " + currentNewFlowerList[j].colorType + " " + currentNewFlowerList[j].bonusType + ")");
            }

            Util.Log_Rule("------- changeGameCellList.Count " + currentChangeGameCellList.Count);
            for (int j = 0; j < currentChangeGameCellList.Count; j++)
            {
                Util.Log_Rule("changeGameCellList " + j + " (" + currentChangeGameCellList[j].col + " , " + currentChangeGameCellList[j].row + " " + currentChangeGameCellList[j].flowerKind + " " + currentChangeGameCellList[j].colorType + " " + currentChangeGameCellList[j].bonusType + ")");
            }
        }

        Util.Log_Rule("GamePlaySetting.get_max_line :" + GamePlaySetting.get_max_line);
        Util.Log_Rule("GamePlaySetting.get_max_direction :" + GamePlaySetting.get_max_direction);
        Util.Log_Rule("GamePlaySetting.get_scores : " + GamePlaySetting.get_scores);
        Util.Log_Rule("GamePlaySetting.get_bonus : " + GamePlaySetting.get_bonus);
        Util.Log_Rule("GamePlaySetting.get_coin : " + GamePlaySetting.get_coin);
        Util.Log_Rule("GamePlaySetting.get_diamond : " + GamePlaySetting.get_diamond);


        Util.Log_Rule("GamePlaySetting.play_max_line :" + GamePlaySetting.play_max_line);
        Util.Log_Rule("GamePlaySetting.play_max_direction :" + GamePlaySetting.play_max_direction);
        Util.Log_Rule("GamePlaySetting.play_score :" + GamePlaySetting.play_score);
        Util.Log_Rule("GamePlaySetting.play_coin : " + GamePlaySetting.play_coin);
        Util.Log_Rule("GamePlaySetting.play_diamond : " + GamePlaySetting.play_diamond);
    }

    /// <summary>
    /// Refills only as a last resort: when no group holds a new flower and no board cell holds a
    /// flower. Returns true only when it called GenerateNewFlowers.
    /// </summary>
    private bool GenerateNewFlowerWhenEmptyBoard()
    {
        if (CheckNewFlowerCount() == 0)
        {
            CheckFlowerCells();
            if (flowerCells.Count == 0)
            {
                GenerateNewFlowers();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts pending new flowers across all groups. A result of 0 means nothing is queued to spawn
    /// this turn.
    /// </summary>
    private int CheckNewFlowerCount()
    {
        int sum = 0;
        for (int i=0; i< GamePlaySetting.removeCellGroupList.Count; i++)
        {
            sum += GamePlaySetting.removeCellGroupList[i].newFlowerList.Count;
        }
       
        return sum;
    }

    /// <summary>
    /// The order matters. Lines are removed first. Special flowers for long lines are then placed,
    /// while their cells are still free of other spawns. Queued specials resolve next, and scoring
    /// reads the totals all these steps collected. Only then is the rest of the board filled. Both
    /// branches fill when IsUseItem is false; the return value only reports whether a line was
    /// found.
    /// </summary>
    private bool CheckPickableFlowers(bool IsUseItem)
    {
        Util.Log_Rule("CheckPickableFlowers Begin ");

        FindMatch();

        if (GamePlaySetting.matchLines.Count > 0)
        {
            ProcessMatchLines();
            GenerateNewFlowersFromOldResult();
            ProcessNextStepCells();
            CalculateResult();

            Util.Log_Rule("GamePlaySetting.play_combo " + GamePlaySetting.play_combo);

            if (!IsUseItem)
            {
                GenerateNewFlowers();
            }
            return true;
        }
        else
        {
            Util.Log_Rule("GamePlaySetting.matchLines.Count = 0 ");

            if (!IsUseItem)
            {
                GenerateNewFlowers();
            }

            return false;
        }
    }

    /// <summary>
    /// Count is read again on every pass, so specials queued while earlier ones resolve are handled
    /// in the same call, such as a bomb in a stem's row. Each handler checks removeGameCellList
    /// itself, so a queued cell that is already removed does nothing.
    /// </summary>
    private void ProcessNextStepCells()
    {
        if (NextStepCells.Count == 0)
        {
            return;
        }


        for (int i=0; i< NextStepCells.Count; i++)
        {
            if(NextStepCells[i].flowerObject != null && NextStepCells[i].flowerObject.flower.flowerKind == Flower.FlowerKind.stem)
            {
                ProcessStemFlower(NextStepCells[i]);
            }
            if (NextStepCells[i].flowerObject != null && NextStepCells[i].flowerObject.flower.flowerKind == Flower.FlowerKind.bomb)
            {
                ProcessBombItem(NextStepCells[i]);
            }
            if (NextStepCells[i].flowerObject != null && NextStepCells[i].flowerObject.flower.flowerKind == Flower.FlowerKind.pollen_sac)
            {
                ProcessPollenSac(NextStepCells[i]);
            }
        }
    }

    /// <summary>
    /// Opens one general group for all lines and makes three passes over them. The first picks the
    /// group color, the second destroys every line cell, and the third records the line-length and
    /// crossing figures used later by CalculateResult.
    /// </summary>
    private void ProcessMatchLines()
    {
        SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.general);
        for (int i = 0; i < GamePlaySetting.matchLines.Count; i++)
        {
            int dx ,dy;
            MatchLine matchLine = GamePlaySetting.matchLines[i];
            matchLine.GetLineDirection(out dx, out dy);

            for (int j = 0; j < matchLine.count; j++)
            {
                int col = matchLine.startCol + dx * j;
                int row = matchLine.startRow + dy * j;

                GameCell gameCell = GamePlaySetting.gameBoard.GetCell(col, row);

                if (gameCell != null && gameCell.flowerObject != null)
                {
                    Util.Log_Rule("color " + gameCell.flowerObject.flower.colorType);

                    // Only flowers at or above red in ColorType count as a real color. The last
                    // such flower across all lines wins. ProcessBunchFlower and the pollen sac
                    // placement read this color later.
                    if (gameCell.flowerObject.flower.colorType >= Flower.ColorType.red)
                    {
                        currentRemoveCellGroup.color = gameCell.flowerObject.flower.colorType;
                    }
                }
            }
        }

        for (int i = 0; i < GamePlaySetting.matchLines.Count; i++)
        {
            int dx, dy;
            MatchLine matchLine = GamePlaySetting.matchLines[i];
            matchLine.GetLineDirection(out dx, out dy);

            for (int j = 0; j < matchLine.count; j++)
            {
                int col = matchLine.startCol + dx * j;
                int row = matchLine.startRow + dy * j;

                GameCell gameCell = GamePlaySetting.gameBoard.GetCell(col, row);

                // A cell where two lines cross is recorded once. DestroyOneFlower also ignores a
                // second call on a cell that is already removed.
                if (!flowerListInMatchLine.Contains(gameCell))
                {
                    flowerListInMatchLine.Add(gameCell);
                }

                DestroyOneFlower(gameCell);
            }

        }

        int matched = 0;
        int temp_max_line = 0;
        for (int i = 0; i < GamePlaySetting.matchLines.Count; i++)
        {
            matched = 1;

            MatchLine matchLine = GamePlaySetting.matchLines[i];
            if (matchLine == null)
            {
                continue;
            }

            Util.Log_Rule("line" + i + ".count : " + matchLine.count);

            if (GamePlaySetting.get_max_line < matchLine.count)
            {
                Util.Log_Rule("max_line : " + matchLine.count + " flowers");
                GamePlaySetting.get_max_line = matchLine.count;
            }

            // Lines longer than four earn a length bonus. Example: a six-cell line adds 100 to
            // get_bonus through GetLineCountBonus.
            if (matchLine.count > 4)
            {
                GamePlaySetting.get_bonus += GetLineCountBonus(matchLine.count);
            }

            for (int j = i + 1; j < GamePlaySetting.matchLines.Count; j++)
            {
                MatchLine nextMatchLine = GamePlaySetting.matchLines[j];
                if (nextMatchLine == null)
                {
                    continue;
                }

                if (matchLine.IsCross(nextMatchLine))
                {
                    matched++;
                }
            }

            Util.Log_Rule(" matchLine " + matched);

            if (temp_max_line < matched)
            {
                temp_max_line = matched;
                Util.Log_Rule("GamePlaySetting.get_max_direction " + GamePlaySetting.get_max_direction);
                GamePlaySetting.get_max_direction = temp_max_line;
            }

        }
    }

    /// <summary>
    /// Removes the sac in its own group and recolors the colored flowers in its 3×3 block to the
    /// sac's color. The neighbors are changed through change entries, not removed. Cells already in
    /// some group's remove list are skipped.
    /// </summary>
    private void ProcessPollenSac(GameCell cell)
    {
        if(cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.pollen_sac 
            && !removeGameCellList.Contains(cell))
        {
            removeGameCellList.Add(cell);
            RemoveCellGroup rcg = SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_pollen_sac);
            rcg.col = cell.col;
            rcg.row = cell.row;
            currentRemoveGameCellList.Add(cell);

            GetFlowerValues(cell);
            
            // The block is clipped to the board, so a sac on an edge affects fewer than eight
            // neighbors.
            for (int i=cell.col - 1; i <= cell.col + 1; i++)
            {
                for (int j=cell.row - 1; j <= cell.row + 1; j++)
                {
                    if(i < 0 || i >= GamePlaySetting.gameBoard.cols)
                    {
                        continue;
                    }

                    if(j < 0 || j >= GamePlaySetting.gameBoard.rows)
                    {
                        continue;
                    }


                    GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(i, j);

                    if(tmpCell != null && tmpCell.flowerObject != null)
                    {
                        if (tmpCell.col == cell.col && tmpCell.row == cell.row)
                        {
                            continue; // do not check center cell
                        }
                    }

                    // Reads the sac's color from the center cell, which was recorded as removed
                    // above but still holds its flower object.
                    if(!RemoveFlowerListContains(tmpCell.col, tmpCell.row) && tmpCell.flowerObject != null && tmpCell.flowerObject.flower.colorType >= Flower.ColorType.red)
                    {
                       GenerateChangeFlower(tmpCell.col, tmpCell.row, tmpCell.flowerObject.flower.flowerKind, cell.flowerObject.flower.colorType, tmpCell.flowerObject.flower.bonusType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Matches by coordinates across every group, unlike removeGameCellList, which matches by
    /// reference.
    /// </summary>
    private bool RemoveFlowerListContains(int col, int row)
    {
        for (int i = 0; i < GamePlaySetting.removeCellGroupList.Count; i++)
        {
            RemoveCellGroup tmp_remove_cell_group = GamePlaySetting.removeCellGroupList[i];
            for (int j = 0; j < tmp_remove_cell_group.removeGameCellList.Count; j++)
            {
                if (col == tmp_remove_cell_group.removeGameCellList[j].col
                    && row == tmp_remove_cell_group.removeGameCellList[j].row)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Spawns the special flowers earned by this turn's lines: a bomb for seven or more cells, a
    /// stem in the line's color for six, and a bunch of color all for five. Then, while free cells
    /// exist and appearCount is still positive, a crossing match adds a pollen sac, and a combo may
    /// add one random bonus flower. New flowers go into the open general group and are merged into
    /// the create group later.
    /// </summary>
    private void GenerateNewFlowersFromOldResult()
    {
        appearCount = GamePlaySetting.appearCount;

        Util.Log("GenerateFlowers Start");

        for (int i = 0; i < GamePlaySetting.matchLines.Count; i++)
        {
            MatchLine matchLine = GamePlaySetting.matchLines[i];

            Util.Log("GenerateFlowers Line " + i + " " + matchLine.count);

			if (matchLine.count >= 7)
            {
                int col, row;
                if (GetNewFlowerPosInLine(matchLine, out col, out row))
                {
                    Flower.ColorType colorType = Flower.ColorType.none;
                    Flower.BonusType bonusType = Flower.BonusType.none;

                    GenerateNewFlower(col, row, Flower.FlowerKind.bomb, colorType, bonusType);
                    // These decrements only gate the later steps of this method.
                    // GenerateNewFlowers reloads appearCount from GamePlaySetting.
                    appearCount--;
                }
            }
			else if (matchLine.count == 6)
            {
                int col, row;
                if (GetNewFlowerPosInLine(matchLine, out col, out row))
                {
                    Flower.ColorType colorType = matchLine.GetColor();
                    Flower.BonusType bonusType = Flower.BonusType.none;

                    GenerateNewFlower(col, row, Flower.FlowerKind.stem, colorType, bonusType);
                    appearCount--;
                }

            }
			else if (matchLine.count == 5)
            {
                int col, row;
                if (GetNewFlowerPosInLine(matchLine, out col, out row))
                {
                    GenerateNewFlower(col, row, Flower.FlowerKind.bunch, Flower.ColorType.all, Flower.BonusType.none);
                    appearCount--;
                }
            }
        }

        if (CheckEmptyCells())
        {
            Util.Log("EmptyCells:" + emptyCells.Count);

            if (appearCount > 0)
            {
                Util.Log("GamePlaySetting.get_max_direction:" + GamePlaySetting.get_max_direction);

                // get_max_direction above 1 means at least two lines crossed in this turn.
                if (GamePlaySetting.get_max_direction > 1)
                {
                    //Contains in match line flowers..
                    int col = 0;
                    int row = 0;
                    if (GetNewFlowerPosInMatchLineFlowers(out col, out row))
                    {
                        // Colors the sac with the match color picked in ProcessMatchLines. The
                        // random color is used when no general group exists.
                        RemoveCellGroup tmp_rcg = GetRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.general);
                        if (tmp_rcg != null)
                        {
                            GenerateNewFlower(col, row, Flower.FlowerKind.pollen_sac, tmp_rcg.color, Flower.BonusType.none);
                        }
                        else
                        {
                            GenerateNewFlower(col, row, Flower.FlowerKind.pollen_sac, GenerateColorType(), Flower.BonusType.none);
                        }
                       
                    }
                }

                // Rebuilt because the pollen sac may have taken one of the empty cells.
                CheckEmptyCells();
                if (appearCount > 0)
                {
                    if (emptyCells.Count > 0)
                    {
                        // Needs a combo of at least 2. CheckGeneratingBonusFromCombo then passes
                        // with (combo − 1) × 10 percent.
                        if (GamePlaySetting.play_combo > 1)
                        {
                            if (CheckGeneratingBonusFromCombo())
                            {
                                Flower.FlowerKind fkind;
                                Flower.ColorType fcolor;
                                Flower.BonusType fbonus;

                                int index = unityRand.Range(0, emptyCells.Count);
                                int col = emptyCells[index].col;
                                int row = emptyCells[index].row;

                               

                                GenerateBonusFlower(out fkind, out fcolor, out fbonus);

                                GenerateNewFlower(col, row, fkind, fcolor, fbonus);
                                appearCount--;

                                emptyCells.RemoveAt(index);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first group of the given type in list order, or null when there is none.
    /// </summary>
    private RemoveCellGroup GetRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType removeCellGroup_SourceType)
    {
        for (int i = 0; i < GamePlaySetting.removeCellGroupList.Count; i++)
        {
            if (GamePlaySetting.removeCellGroupList[i].sourceType == removeCellGroup_SourceType)
            {
                return GamePlaySetting.removeCellGroupList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Tries the matched cells in random order, dropping any that already hold a pending new or
    /// changed flower. If none is left, it falls back to a random empty cell. Returns false only
    /// when both pools come up empty; the out values are then 0, 0.
    /// </summary>
    private bool GetNewFlowerPosInMatchLineFlowers(out int pos_col, out int pos_row)
    {
        bool bFound = false;
        // Works on a copy, so dropping candidates leaves flowerListInMatchLine intact.
        List<GameCell> list = new List<GameCell>();
        for (int i = 0; i < flowerListInMatchLine.Count; i++)
        {
            list.Add(flowerListInMatchLine[i]);
        }

        int col = 0;
        int row = 0;
        while (list.Count > 0)
        {
            int index = unityRand.Range(0, list.Count);

            if (!ChangeFlowerListContains(list[index].col, list[index].row) && !NewFlowerListContains(list[index].col, list[index].row))
            {
                col = list[index].col;
                row = list[index].row;

                bFound = true;
                break;
            }

            list.RemoveAt(index);

        }

        if (bFound == true)
        {
            pos_col = col;
            pos_row = row;
            return bFound;
        }

        CheckEmptyCells();
        if (emptyCells.Count > 0)
        {
            int index = unityRand.Range(0, emptyCells.Count);
            pos_col = emptyCells[index].col;
            pos_row = emptyCells[index].row;
            return true;
        }

        pos_col = col;
        pos_row = row;

        return false;
    }

    /// <summary>
    /// Prefers the middle of the line. It keeps a list of offsets, always tries the one at Count /
    /// 2, and drops it when that cell is taken. Example: for five cells it tries offset 2, then 3,
    /// 1, 4 and finally 0.
    /// </summary>
    private bool GetNewFlowerPosInLine(MatchLine line, out int pos_col, out int pos_row)
    {
        int dx, dy;
        line.GetLineDirection(out dx, out dy);

        List<int> list = new List<int>();
        for (int i = 0; i < line.count; i++)
        {
            list.Add(i);
        }

        bool bFound = false;
        int col = 0;
        int row = 0;
        while (list.Count > 0)
        {
            int index = list.Count / 2;

            col = line.startCol + list[index] * dx;
            row = line.startRow + list[index] * dy;

            if (!NewFlowerListContains(col, row)
                && !ChangeFlowerListContains(col, row)
                )
            {
                bFound = true;
                break;
            }

            list.RemoveAt(index);
        }

        if (bFound)
        {
            pos_col = col;
            pos_row = row;
            return true;
        }

        // If every line cell is taken, it falls back to a random empty cell, then to the first
        // removed cell with no pending spawn or change. Otherwise it returns false with 0, 0.
        if (CheckEmptyCells())
        {
            if (emptyCells.Count > 0)
            {
                int index = unityRand.Range(0, emptyCells.Count);
                pos_col = emptyCells[index].col;
                pos_row = emptyCells[index].row;
                bFound = true;
                return true;
            }
        }

        for (int i = 0; i < removeGameCellList.Count; i++)
        {
            if (!NewFlowerListContains(removeGameCellList[i].col, removeGameCellList[i].row)
                && !ChangeFlowerListContains(removeGameCellList[i].col, removeGameCellList[i].row))
            {
                pos_col = removeGameCellList[i].col;
                pos_row = removeGameCellList[i].row;
                return true;
            }
        }

        pos_col = 0;
        pos_row = 0;
        return false;
    }

    /// <summary>
    /// Fills up to appearCount random empty cells, each at most once. Example: appearCount 3 with
    /// two empty cells places two flowers and stops. The kind depends on the mode: normal play
    /// rolls for bonus and then limit flowers, hero mode makes every flower a coin, and bonus
    /// levels roll only for bonus flowers.
    /// </summary>
    private void GenerateNewFlowers()
    {
        appearCount = GamePlaySetting.appearCount;
        Util.Log_Rule("GenerateFlowers Start");

        if(CheckEmptyCells())
        {
            Util.Log_Rule("EmptyCells:" + emptyCells.Count);

            if (appearCount > 0)
            {
                // Each call opens its own create group and makes it current, so the flowers placed
                // below land in it.
                SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.create);
                for (int i = 0; i < appearCount; i++)
                {
                    if (emptyCells.Count == 0)
                    {
                        break;
                    }

                    int index = unityRand.Range(0, emptyCells.Count);
                    int col = emptyCells[index].col;
                    int row = emptyCells[index].row;

                    Flower.ColorType colorType = GenerateColorType();
                    Flower.FlowerKind flowerKind = Flower.FlowerKind.general;
                    Flower.BonusType bonusType = Flower.BonusType.none;

                    if(!isBonusLevel)
                    {
                        if(!GamePlaySetting.isHeroMode)
                        {
                            // Bonus is rolled first, and the limit roll happens only when it
                            // fails. A limit flower's effective odds are therefore (100 − bonus) ×
                            // limit / 100 percent; bonus 10 and limit 20 give 18.
                            if (CheckChance(nfg_total_bonus_chance))
                            {
                                GenerateBonusFlower(out flowerKind, out colorType, out bonusType);
                            }
                            else if (CheckChance(nfg_total_limit_chance))
                            {
                                GenerateLimitFlower(out flowerKind, out colorType, out bonusType);
                            }

                            // Applies after both rolls, so any flower that is still general,
                            // whether neither roll passed or a bonus roll fell through to general,
                            // becomes a coin.
                            if (flowerKind == Flower.FlowerKind.general && all_coin_flower)
                            {
                                bonusType = GenerateCoinBonusType();
                                flowerKind = Flower.FlowerKind.coin;
                            }
                        }
                        else
                        {
                            // The color drawn earlier is kept; only the kind and the coin tier are
                            // replaced.
                            flowerKind = Flower.FlowerKind.coin;
                            bonusType = GenerateCoinTypeInHeroMode();

                            Util.Log_Rule("HeroMode : " + bonusType);
                        }
                    }
                    else
                    {
                        if (CheckChance(nfg_total_bonus_chance) )
                        {
                            GenerateBonusFlower(out flowerKind, out colorType, out bonusType);
                        }

                        if (flowerKind == Flower.FlowerKind.general && all_coin_flower)
                        {
                            bonusType = GenerateCoinBonusType();
                            flowerKind = Flower.FlowerKind.coin;
                        }

                    }

                    

                    GenerateNewFlower(col, row, flowerKind, colorType, bonusType);
                    // Removing the used cell keeps the next random pick from landing on it.
                    emptyCells.RemoveAt(index);
                }
            }
        }
        
        Util.Log_Rule("newFlowerList.Count " + currentNewFlowerList.Count);
    }

    /// <summary>
    /// The better the score against the level's star goals, the richer the coins. chance is 0, 10,
    /// 20 or 30, and the tiers take bands of that width on one 0–99 draw. Example: between the
    /// second and third star, chance 20 gives coin 100 for draws 0–19, 50 for 20–39, 20 for 40–59
    /// and 10 otherwise. Below the first star every coin is a 10.
    /// </summary>
    private Flower.BonusType GenerateCoinTypeInHeroMode()
    {
        int chance = 0;

        if(GamePlaySetting.play_score < LevelManager.Instance().levelData.scoreGoal.star1Value)
        {
            chance = 0;
        }
        else if(GamePlaySetting.play_score < LevelManager.Instance().levelData.scoreGoal.star2Value)
        {
            chance = 10;
        }
        else if (GamePlaySetting.play_score < LevelManager.Instance().levelData.scoreGoal.star3Value)
        {
            chance = 20;
        }
        else 
        {
            chance = 30;
        }

        int rand = UnityEngine.Random.Range(0, 100);

       
        if (rand < chance)
        {
            return Flower.BonusType.coin_bonus_100;
        }
        else if (rand < chance * 2)
        {
            return Flower.BonusType.coin_bonus_50;
        }
        else if (rand < chance * 3)
        {
            return Flower.BonusType.coin_bonus_20;
        }
        else
        {
            return Flower.BonusType.coin_bonus_10;
        }

    }

    /// <summary>
    /// A bud keeps a random color and a seed gets none. If both rolls fail, the result is a plain
    /// general flower with a random color.
    /// </summary>
    private void GenerateLimitFlower(out Flower.FlowerKind f_kind, out Flower.ColorType f_color, out Flower.BonusType f_bonus)
    {
        if (CheckChance(nfg_total_f_bud_chance))
        {
            f_kind = Flower.FlowerKind.flower_bud;
            f_color = GenerateColorType();
            f_bonus = Flower.BonusType.none;
        }
        else if (CheckChance(nfg_total_f_seed_chance))
        {
            f_kind = Flower.FlowerKind.flower_seed;
            f_color = Flower.ColorType.none;
            f_bonus = Flower.BonusType.none;
        }
        else
        {
            f_kind = Flower.FlowerKind.general;
            f_color = GenerateColorType();
            f_bonus = Flower.BonusType.none;
        }
    }

    /// <summary>
    /// Walks fairy, lucky, coin and score with a fresh draw per step, so each later kind only gets
    /// the odds the earlier ones left. Example: fairy 10 and lucky 20 give lucky 0.9 × 20 = 18
    /// percent. If every step fails, the flower is plain general. The color is drawn first for
    /// every outcome.
    /// </summary>
    private void GenerateBonusFlower(out Flower.FlowerKind f_kind, out Flower.ColorType f_color, out Flower.BonusType f_bonus)
    {
        f_color = GenerateColorType();

        f_kind = Flower.FlowerKind.score;
        f_bonus = Flower.BonusType.none;

        if (CheckChance(nfg_total_fairy_chance))
        {
            f_kind = Flower.FlowerKind.fairy;
            // A fairy always carries the single-diamond bonus.
            f_bonus = Flower.BonusType.diamond_bonus_1;
        }
        else if (CheckChance(nfg_total_lucky_chance))
        {
            f_kind = Flower.FlowerKind.lucky;

        }
        else if (CheckChance(nfg_total_coin_chance))
        {
            f_kind = Flower.FlowerKind.coin;
            f_bonus = GenerateCoinBonusType();
        }
        else if (CheckChance(nfg_total_score_chance))
        {
            f_kind = Flower.FlowerKind.score;
            f_bonus = GenerateScoreBonusType();
        }
        else 
        {
            f_kind = Flower.FlowerKind.general;
            f_bonus = Flower.BonusType.none;
        }
    }

    /// <summary>
    /// max_bonus_appear skips the draw. Otherwise the draw is compared with score3 and then score2.
    /// Example: 10 and 40 give 10% score 3, 30% score 2 and 60% score 1.
    /// </summary>
    private Flower.BonusType GenerateScoreBonusType()
    {
        if(max_bonus_appear)
        {
            return Flower.BonusType.score_bonus_3;
        }

        int rand = unityRand.Range(0, 100);
        if (rand < nfg_total_score3_chance)
        {
            return Flower.BonusType.score_bonus_3;
        }
        else if (rand < nfg_total_score2_chance)
        {
            return Flower.BonusType.score_bonus_2;
        }

        return Flower.BonusType.score_bonus_1;
    }

    /// <summary>
    /// max_bonus_appear skips the draw. Otherwise the three bounds are compared with one draw in
    /// falling tier order, and anything above all of them gives coin 10.
    /// </summary>
    private Flower.BonusType GenerateCoinBonusType()
    {
        if (max_bonus_appear)
        {
            return Flower.BonusType.coin_bonus_100;
        }

        int rand = unityRand.Range(0, 100);
        if (rand < nfg_total_coin100_chance)
        {
            return Flower.BonusType.coin_bonus_100;
        }
        else if (rand < nfg_total_coin50_chance)
        {
            return Flower.BonusType.coin_bonus_50;
        }
        else if(rand < nfg_total_coin20_chance)
        {
            return Flower.BonusType.coin_bonus_20;
        }
        return Flower.BonusType.coin_bonus_10;
    }

    /// <summary>
    /// Each call makes its own draw, so chained calls are independent rolls. A chance of 100 passes
    /// whenever the draw stays below 100.
    /// </summary>
    private bool CheckChance(int chance)
    {
        int rand = unityRand.Range(0, 100);
        if (rand < chance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// play_combo 1 gives 0 percent, 3 gives 20 and 11 gives 100. The draw is logged alongside the
    /// chance for tuning.
    /// </summary>
    private bool CheckGeneratingBonusFromCombo()
    {
        int combo = GamePlaySetting.play_combo - 1; 
        int can_appear_chance = combo * base_comb_bonus_appear_chance;
        int rand = unityRand.Range(0, 100);

        Util.Log_Rule("CheckGeneratingBonusFromCombo , rnd " + rand + " chance " + can_appear_chance);
        if (rand < can_appear_chance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A cell counts as free when it is plantable now, or when it is not plantable but some group
    /// is removing it this turn. In both cases no new flower may already be queued there. This lets
    /// new flowers target cells that empty out in the same turn. Returns whether any free cell was
    /// found.
    /// </summary>
    private bool CheckEmptyCells()
    {
        emptyCells.Clear();

        for (int i = 0; i < GamePlaySetting.gameBoard.cols; i++)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; j++)
            {
                GameCell gameCell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (gameCell != null)
                {
                    if (gameCell.IsPlantable())
                    {
                        if (!NewFlowerListContains(gameCell.col, gameCell.row)
                            && !emptyCells.Contains(gameCell)
                            )
                        {
                            emptyCells.Add(gameCell);
                        }
                    }
                    else
                    {
                        if (RemoveFlowerListContains(gameCell.col, gameCell.row) 
                            && !NewFlowerListContains(gameCell.col, gameCell.row)
                            && !emptyCells.Contains(gameCell)
                            )
                        {
                            emptyCells.Add(gameCell);
                        }

                    }
                }
            }
        }

        if (emptyCells.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Collects every board cell that still holds a flower. The more_flower_after_end item and the
    /// empty-board refill read this list.
    /// </summary>
    private bool CheckFlowerCells()
    {
        flowerCells.Clear();

        for (int i = 0; i < GamePlaySetting.gameBoard.cols; i++)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; j++)
            {
                GameCell gameCell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (gameCell != null)
                {
                    if (!gameCell.IsEmptyFlower())
                    {
                        if (!flowerCells.Contains(gameCell))
                        {
                            flowerCells.Add(gameCell);
                        }
                    }
                }
            }
        }

        if (flowerCells.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches by coordinates across all groups, so at most one new flower is queued per cell per
    /// turn.
    /// </summary>
    private bool NewFlowerListContains(int col, int row)
    {
        for (int i = 0; i < GamePlaySetting.removeCellGroupList.Count; i++)
        {
            RemoveCellGroup tmp_remove_cell_group = GamePlaySetting.removeCellGroupList[i];
            for(int j=0; j< tmp_remove_cell_group.newFlowerList.Count; j++)
            {
                if(col == tmp_remove_cell_group.newFlowerList[j].col
                    && row == tmp_remove_cell_group.newFlowerList[j].row)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private Flower.BonusType GenerateBonusType()
    {
        return Flower.BonusType.none;
    }


    /// <summary>
    /// One draw is compared with rising bounds. Example: red 25, pink 50, white 75 and a draw of 60
    /// gives white. If pink is not above red, pink can never be chosen.
    /// </summary>
    private Flower.ColorType GenerateColorType()
    {
        int rand = unityRand.Range(0, 100);
                
        if(rand < nfg_total_color_red_chance)
        {
            return Flower.ColorType.red;
        }
        else if(rand < nfg_total_color_pink_chance)
        {
            return Flower.ColorType.pink;
        }
        else if(rand < nfg_total_color_white_chance)
        {
            return Flower.ColorType.white;
        }

        return Flower.ColorType.yellow;
    }

    /// <summary>
    /// The first spawn queued at a cell wins; later requests for the same cell are logged and
    /// dropped. The flower is added to whichever group is current.
    /// </summary>
    private void GenerateNewFlower(int col, int row, Flower.FlowerKind flowerKind, Flower.ColorType colorType, Flower.BonusType bonusType)
    {
        if (!NewFlowerListContains(col, row))
        {
            Flower tmp_flower = new Flower();
            tmp_flower.col = col;
            tmp_flower.row = row;
            tmp_flower.flowerKind = flowerKind;
            tmp_flower.colorType = colorType;
            tmp_flower.bonusType = bonusType;
            currentNewFlowerList.Add(tmp_flower);
        }
        else
        {
            Util.Log_Rule("GenerateNewFlowers return : already contains " + col + " "+ row);
            return;
        }
    }

    /// <summary>
    /// Adds the combo and crossing bonuses to get_bonus and folds the bonus into get_scores. It
    /// then applies the 20 percent boost, adds the turn totals to the play_* totals and reports
    /// coins and crystals to JSManager. Example: 300 from flowers plus a combo bonus of 150 gives
    /// 450, and with total_score_inc the result is 450 + 90 = 540. It must run after every removal
    /// and special has resolved.
    /// </summary>
    private void CalculateResult()
    {
        Util.Log("---------- CalculateResult Start: ---------------- ");
        Util.Log("GamePlaySetting.matchLines.Count " + GamePlaySetting.matchLines.Count);

        if (GamePlaySetting.play_combo >= 1)
        {
            GamePlaySetting.get_bonus += GetComboBonus(GamePlaySetting.play_combo);
        }

        Util.Log_Rule("GamePlaySetting.get_max_direction " + GamePlaySetting.get_max_direction);

        if (GamePlaySetting.get_max_direction > 1)
        {
            GamePlaySetting.get_bonus += GetMaxDirectionBonus(GamePlaySetting.get_max_direction);
            Util.Log_Rule("GamePlaySetting.get_max_direction " + GamePlaySetting.get_max_direction);
        }

        GamePlaySetting.get_scores += GamePlaySetting.get_bonus;

        int Added_Score = 0;
        if (total_score_inc)
        {
            // The cast truncates: 455 × 0.2 = 91.0 gives 91, and 454 × 0.2 = 90.8 gives 90.
            Added_Score = (int)(GamePlaySetting.get_scores * 0.2f);
            Util.Log_Rule("total_score_inc = true , Added_Score " + Added_Score);
        }
        GamePlaySetting.get_scores += Added_Score;

        GamePlaySetting.play_score += GamePlaySetting.get_scores;
        GamePlaySetting.play_coin += GamePlaySetting.get_coin;
        GamePlaySetting.play_diamond += GamePlaySetting.get_diamond;
        Singleton<JSManager>.Instance.addCoins(GamePlaySetting.get_coin, true, false);
        Singleton<JSManager>.Instance.addCrystals(GamePlaySetting.get_diamond, false);


        // The play_* maxima keep the best single turn so far, not a sum.
        if (GamePlaySetting.get_max_line > GamePlaySetting.play_max_line)
        {
            GamePlaySetting.play_max_line = GamePlaySetting.get_max_line;
        }

        if (GamePlaySetting.get_max_direction > GamePlaySetting.play_max_direction)
        {
            GamePlaySetting.play_max_direction = GamePlaySetting.get_max_direction;
        }
    }

    /// <summary>
    /// Item counterpart of CalculateResult. It adds no combo, crossing or 20 percent bonus, and it
    /// also refreshes the profile data.
    /// </summary>
    private void Calculate_ItemUseResult()
    {
        GamePlaySetting.get_scores += GamePlaySetting.get_bonus;
        GamePlaySetting.play_score += GamePlaySetting.get_scores;
        GamePlaySetting.play_coin += GamePlaySetting.get_coin;
        GamePlaySetting.play_diamond += GamePlaySetting.get_diamond;
        Singleton<JSManager>.Instance.addCoins(GamePlaySetting.get_coin);
        Singleton<JSManager>.Instance.addCrystals(GamePlaySetting.get_diamond);
        Singleton<GameManager>.Instance.UpdateProfileData();
    }

    /// <summary>
    /// Lengths 5, 6 and 7 give 50, 100 and 200. Longer lines use 30 per cell, so 8 gives 240.
    /// Lengths up to 4 give nothing.
    /// </summary>
    private int GetLineCountBonus(int line_count)
    {
        switch (line_count)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4: return 0;
            case 5: return 50;
            case 6: return 100;
            case 7: return 200;
        }
        return (30 * line_count);
    }

    /// <summary>
    /// Two crossing lines give 300 and three give 600. From four on it is 300 per line, so four
    /// give 1200.
    /// </summary>
    private int GetMaxDirectionBonus(int direction_count)
    {
        switch (direction_count)
        {
            case 0:
            case 1: return 0;
            case 2: return 300;
            case 3: return 600;
        }
        return 300 * direction_count;
    }

    /// <summary>
    /// The combo is shifted up by one before the lookup. play_combo 1 gives 150, 4 gives 450 and 5
    /// gives 6 × 100 = 600. CalculateResult calls it only for a combo of at least 1.
    /// </summary>
    private int GetComboBonus(int combo_count)
    {
        combo_count += 1;

        switch (combo_count)
        {
            case 0:
            case 1:
                return 0;
            case 2: return 150;
            case 3: return 200;
            case 4: return 300;
            case 5: return 450;
        }
        return 100 * combo_count;
    }

    /// <summary>
    /// Rebuilds GamePlaySetting.matchLines. It adds horizontal lines first, then vertical, then
    /// diagonal, so later passes see earlier entries only through matchLines.
    /// </summary>
    private void FindMatch()
    {
        GamePlaySetting.matchLines.Clear();

        FindColumnMatch2();
        FindRowMatch2();
        FindDiagMatch2();
    }

    /// <summary>
    /// Diag1 steps (+1, +1) in column and row, and diag2 steps (−1, +1), as set in CheckDiag1Match
    /// and CheckDiag2Match. Each direction has its own skip list, so a cell can start a line in one
    /// diagonal direction after being used in the other.
    /// </summary>
    private void FindDiagMatch2()
    {
        int col = 0;
        int row = 0;

        diag1_skip_list.Clear();
        diag2_skip_list.Clear();

        // Start rows are limited to those from which four cells fit: on an 8-row board, rows 0 to
        // 4. Diag1 limits the start columns the same way.
        int max_row = GamePlaySetting.gameBoard.rows - 4 + 1;
        int max_col = GamePlaySetting.gameBoard.cols - 4 + 1;

        for (col = 0; col < max_col; col++)
        {
            for (row = 0; row < max_row; row++)
            {
                if (Diag1_Skip_List_Contains(col, row))
                {
                    continue;
                }

                // Each longer length is tried only after the shorter one passed, so the line
                // recorded is the longest one starting here, up to the NormalMatchCount_8 length.
                if (CheckDiag1Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4))
                {
                    if (CheckDiag1Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5))
                    {
                        if (CheckDiag1Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6))
                        {
                            if (CheckDiag1Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7))
                            {
                                if (CheckDiag1Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8))
                                {
                                    AddMatchLine_Diag1(new MatchLine(MatchLine.LineType.LT_DIAG1, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8));
                                }
                                else
                                {
                                    AddMatchLine_Diag1(new MatchLine(MatchLine.LineType.LT_DIAG1, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7));
                                }
                            }
                            else
                            {
                                AddMatchLine_Diag1(new MatchLine(MatchLine.LineType.LT_DIAG1, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6));
                            }
                        }
                        else
                        {
                            AddMatchLine_Diag1(new MatchLine(MatchLine.LineType.LT_DIAG1, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5));
                        }
                    }
                    else
                    {
                        AddMatchLine_Diag1(new MatchLine(MatchLine.LineType.LT_DIAG1, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4));
                    }

                }

            }
        }

        // col > 2 leaves room for three steps to the left, so a diag2 line starts at column 3 or
        // beyond.
        for (col = GamePlaySetting.gameBoard.cols - 1; col > 2; col--)
        {
            for (row = 0; row < max_row; row++)
            {
                if (Diag2_Skip_List_Contains(col, row))
                {
                    continue;
                }

                if (CheckDiag2Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4))
                {
                    if (CheckDiag2Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5))
                    {
                        if (CheckDiag2Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6))
                        {
                            if (CheckDiag2Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7))
                            {
                                if (CheckDiag2Match(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8))
                                {
                                    AddMatchLine_Diag2(new MatchLine(MatchLine.LineType.LT_DIAG2, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8));
                                }
                                else
                                {
                                    AddMatchLine_Diag2(new MatchLine(MatchLine.LineType.LT_DIAG2, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7));
                                }
                            }
                            else
                            {
                                AddMatchLine_Diag2(new MatchLine(MatchLine.LineType.LT_DIAG2, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6));
                            }
                        }
                        else
                        {
                            AddMatchLine_Diag2(new MatchLine(MatchLine.LineType.LT_DIAG2, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5));
                        }
                    }
                    else
                    {
                        AddMatchLine_Diag2(new MatchLine(MatchLine.LineType.LT_DIAG2, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4));
                    }

                }

            }
        }
    }

    private bool Diag2_Skip_List_Contains(int c, int r)
    {
        for (int i = 0; i < diag2_skip_list.Count; i++)
        {
            if (diag2_skip_list[i].col == c && diag2_skip_list[i].row == r)
            {
                return true;
            }
        }

        return false;
    }

    private bool Diag1_Skip_List_Contains(int c, int r)
    {
        for (int i = 0; i < diag1_skip_list.Count; i++)
        {
            if (diag1_skip_list[i].col == c && diag1_skip_list[i].row == r)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Puts every cell of the line into the diag2 skip list before storing the line, so later start
    /// cells inside it are skipped.
    /// </summary>
    private void AddMatchLine_Diag2(MatchLine matchLine)
    {
        int dx = 0;
        int dy = 0;
        matchLine.GetLineDirection(out dx, out dy);

        for (int i = 0; i < matchLine.count; i++)
        {
            int col = matchLine.startCol + dx * i;
            int row = matchLine.startRow + dy * i;

            diag2_skip_list.Add(new CellPos(col, row));
        }

        AddMatchLine(matchLine);
    }

    /// <summary>
    /// Same as AddMatchLine_Diag2, but for the diag1 skip list.
    /// </summary>
    private void AddMatchLine_Diag1(MatchLine matchLine)
    {
        int dx = 0;
        int dy = 0;
        matchLine.GetLineDirection(out dx, out dy);

        for (int i = 0; i < matchLine.count; i++)
        {
            int col = matchLine.startCol + dx * i;
            int row = matchLine.startRow + dy * i;

            diag1_skip_list.Add(new CellPos(col, row));
        }

        AddMatchLine(matchLine);
    }

    /// <summary>
    /// A cell of color all matches any color. The first other color sets the line color, and every
    /// later cell must equal it. A missing cell, a missing flower or a non_pickable flower ends the
    /// check. Example: red, all, red, red passes; red, all, pink fails at the third cell.
    /// </summary>
    private bool CheckDiag2Match(int startcol, int startrow , int count)
    {
        int col = 0;
        int row = 0;
        Flower.ColorType color = Flower.ColorType.none;

        int dx = -1;
        int dy = 1;

        for (int i = 0; i < count; i++)
        {
            col = startcol + dx * i;
            row = startrow + dy * i;

            if (row >= GamePlaySetting.gameBoard.rows)
                return false;

            if (col >= GamePlaySetting.gameBoard.cols)
            {
                return false;
            }

            GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(col, row);

            if (tmpCell == null || tmpCell.flowerObject == null || tmpCell.flowerObject.flower.colorType == Flower.ColorType.non_pickable)
            {
                return false;
            }

            Flower.ColorType tmpcolor = tmpCell.flowerObject.flower.colorType;
            if (tmpcolor == Flower.ColorType.all)
            {
                continue;
            }

            if (color == Flower.ColorType.none)
            {
                color = tmpcolor;
            }
            else if (color != tmpcolor)
            {
                return false;
            }

        }
        Util.Log_Rule("FindDiag2Match " + startcol + " " + startrow + " " + count);
        return true;
    }

    /// <summary>
    /// Same color rule as CheckDiag2Match, stepping +1 in both column and row. Only the upper board
    /// bounds are checked, because both steps grow.
    /// </summary>
    private bool CheckDiag1Match(int startcol, int startrow, int count)
    {
        int col = 0;
        int row = 0;
        Flower.ColorType color = Flower.ColorType.none;

        int dx = 1;
        int dy = 1;

        for (int i = 0; i < count; i++)
        {
            col = startcol + dx * i;
            row = startrow + dy * i;

            if (row >= GamePlaySetting.gameBoard.rows)
                return false;

            if (col >= GamePlaySetting.gameBoard.cols)
            {
                return false;
            }

            GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(col, row);

            if (tmpCell == null || tmpCell.flowerObject == null || tmpCell.flowerObject.flower.colorType == Flower.ColorType.non_pickable)
            {
                return false;
            }

            Flower.ColorType tmpcolor = tmpCell.flowerObject.flower.colorType;
            if (tmpcolor == Flower.ColorType.all)
            {
                continue;
            }

            if (color == Flower.ColorType.none)
            {
                color = tmpcolor;
            }
            else if (color != tmpcolor)
            {
                return false;
            }

        }

        return true;
    }

    /// <summary>
    /// Scans each column along increasing rows and records LT_VERT lines, picking the longest
    /// length from each start cell with the same ladder as the diagonals.
    /// </summary>
    private void FindRowMatch2()
    {
        int col = 0;
        int row = 0;
        int max_row = GamePlaySetting.gameBoard.rows - 4 + 1;

        for (col = 0; col < GamePlaySetting.gameBoard.cols; col++)
        {
            for (row = 0; row < max_row; row++)
            {
                if (CheckRowMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4))
                {
                    if (CheckRowMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5))
                    {
                        if (CheckRowMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6))
                        {
                            if (CheckRowMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7))
                            {
                                if (CheckRowMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8))
                                {
                                    AddMatchLine(new MatchLine(MatchLine.LineType.LT_VERT, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8));
                                }
                                else
                                {
                                    AddMatchLine(new MatchLine(MatchLine.LineType.LT_VERT, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7));
                                }
                            }
                            else
                            {
                                AddMatchLine(new MatchLine(MatchLine.LineType.LT_VERT, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6));
                            }
                        }
                        else
                        {
                            AddMatchLine(new MatchLine(MatchLine.LineType.LT_VERT, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5));
                        }
                    }
                    else
                    {
                        AddMatchLine(new MatchLine(MatchLine.LineType.LT_VERT, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4));
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same color rule as the diagonal checks, walking down one column. It returns false as soon as
    /// the run passes the last row.
    /// </summary>
    private bool CheckRowMatch(int startcol, int startrow, int count)
    {
        int col = startcol;
        Flower.ColorType color = Flower.ColorType.none;

        for (int row = startrow; row < startrow + count; row++)
        {
            if (row >= GamePlaySetting.gameBoard.rows)
            {
                return false;
            }
            GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(col, row);

            if (tmpCell == null || tmpCell.flowerObject == null || tmpCell.flowerObject.flower.colorType == Flower.ColorType.non_pickable)
            {
                return false;
            }

            Flower.ColorType tmpcolor = tmpCell.flowerObject.flower.colorType;
            if (tmpcolor == Flower.ColorType.all)
            {
                continue;
            }

            if (color == Flower.ColorType.none)
            {
                color = tmpcolor;
            }
            else if (color != tmpcolor)
            {
                return false;
            }

        }

        return true;
    }

    /// <summary>
    /// Scans each row along increasing columns and records LT_HORZ lines, picking the longest
    /// length from each start cell.
    /// </summary>
    private void FindColumnMatch2()
    {
        int col = 0;
        int row = 0;

        int max_col = GamePlaySetting.gameBoard.cols - 4 + 1;
        for (row = 0; row < GamePlaySetting.gameBoard.rows; row++)
        {
            for (col = 0; col < max_col; col++)
            {
                if (CheckColMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4))
                {
                    if (CheckColMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5))
                    {
                        if (CheckColMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6))
                        {
                            if (CheckColMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7))
                            {
                                if (CheckColMatch(col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8))
                                {
                                    AddMatchLine(new MatchLine(MatchLine.LineType.LT_HORZ, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_8));
                                }
                                else
                                {
                                    AddMatchLine(new MatchLine(MatchLine.LineType.LT_HORZ, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_7));
                                }
                            }
                            else
                            {
                                AddMatchLine(new MatchLine(MatchLine.LineType.LT_HORZ, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_6));
                            }
                        }
                        else
                        {
                            AddMatchLine(new MatchLine(MatchLine.LineType.LT_HORZ, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_5));
                        }
                    }
                    else
                    {
                        AddMatchLine(new MatchLine(MatchLine.LineType.LT_HORZ, col, row, (int)MatchLine.NormalMatchCount.NormalMatchCount_4));
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same color rule, walking along one row. It returns false as soon as the run passes the last
    /// column.
    /// </summary>
    private bool CheckColMatch(int startcol, int startrow, int count)
    {
        int row = startrow;
        Flower.ColorType color = Flower.ColorType.none;

        for (int col = startcol; col < startcol + count; col++)
        {
            if (col >= GamePlaySetting.gameBoard.cols)
            {
                return false;
            }
            GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(col, row);

            if (tmpCell == null || tmpCell.flowerObject == null || tmpCell.flowerObject.flower.colorType == Flower.ColorType.non_pickable)
            {
                return false;
            }

            Flower.ColorType tmpcolor = tmpCell.flowerObject.flower.colorType;
            if (tmpcolor == Flower.ColorType.all)
            {
                continue;
            }

            if (color == Flower.ColorType.none)
            {
                color = tmpcolor;
            }
            else if (color != tmpcolor)
            {
                return false;
            }

        }

        return true;

    }

    /// <summary>
    /// Appends to the shared GamePlaySetting.matchLines without checking for duplicates. The
    /// diagonal callers avoid repeats through their skip lists.
    /// </summary>
    private void AddMatchLine(MatchLine matchLine)
    {
        Util.Log("AddMatchLine : " + matchLine.count + " " + matchLine.startCol + " " + matchLine.startRow);
        GamePlaySetting.matchLines.Add(matchLine);
    }

    /// <summary>
    /// Applies the side effects of a removal to its eight neighbors. Thistle obstacles join the
    /// current remove list, and flower seeds turn into general flowers of a random color. Cells off
    /// the board are skipped.
    /// </summary>
    private void ProcessAroundCells(GameCell cell)
    {
        for (int i = cell.col - 1; i <= cell.col + 1; i++)
        {
            for (int j= cell.row - 1; j <= cell.row + 1; j++)
            {
                if(i < 0 || i >= GamePlaySetting.gameBoard.cols)
                {
                    continue;
                }

                if(j < 0 || j >= GamePlaySetting.gameBoard.rows)
                {
                    continue;
                }

                if(i == cell.col && j == cell.row)
                {
                    continue;
                }

                GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(i, j);

                // Thistle cells go only into the current group's list, not into
                // removeGameCellList, and earn no values here.
                if (tmpCell.obstacleObject != null && tmpCell.obstacleObject.obstacle.obstacleType == Obstacle.ObStacleType.thistle
                    && !currentRemoveGameCellList.Contains(tmpCell))
                {
                    Util.Log_Rule("Obstacle.ObStacleType.thistle remove " + tmpCell.col + " " + tmpCell.row);
                    currentRemoveGameCellList.Add(tmpCell);
                }

                if (tmpCell.flowerObject != null && tmpCell.flowerObject.flower.flowerKind == Flower.FlowerKind.flower_seed)
                {
                    ProcessFlowerSeed(tmpCell);
                }
            }
        }

    }

    /// <summary>
    /// A hit bud opens into a general flower of its own color, unless some group already holds a
    /// change for that cell.
    /// </summary>
    private void ProcessFlowerBud(GameCell cell)
    {
        if(cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.flower_bud
            && !ChangeFlowerListContains(cell.col, cell.row)
            )
        {
            Flower.FlowerKind f_kind = Flower.FlowerKind.general;
            Flower.ColorType f_color = cell.flowerObject.flower.colorType;
            Flower.BonusType f_bonus = Flower.BonusType.none;

            GenerateChangeFlower(cell.col, cell.row, f_kind, f_color, f_bonus);
        }
    }

    /// <summary>
    /// A removed lucky flower leaves a new flower in its own cell. The kind is picked from fairy,
    /// then stem at 20, then bomb at 30, then a coin 100, else a score 3 flower, each step with a
    /// fresh draw. Example: with fairy 0, stem gets 20 percent and bomb 0.8 × 30 = 24 percent.
    /// </summary>
    private void ProcessLuckyFlower(GameCell cell)
    {
        if(cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.lucky)
        {
            Util.Log_Rule("ProcessLuckyFlower " + cell.col + " " + cell.row);

            Flower.FlowerKind f_kind;
            Flower.ColorType f_color = GenerateColorType();
                        
            
            f_kind = Flower.FlowerKind.score;
            Flower.BonusType f_bonus = Flower.BonusType.none;

            if (CheckChance(nfg_total_fairy_chance))
            {
                f_kind = Flower.FlowerKind.fairy;
                f_bonus = Flower.BonusType.diamond_bonus_1;
            }
            else if (CheckChance(base_stem_flower_chance))
            {
                f_kind = Flower.FlowerKind.stem;
            }
            else if (CheckChance(base_bomb_flower_chance))
            {
                f_kind = Flower.FlowerKind.bomb;
                // A bomb spawned from a lucky flower carries no color, like the bombs placed for
                // long lines.
                f_color = Flower.ColorType.none;
            }
            else if (CheckChance(nfg_total_coin_chance))
            {
                f_kind = Flower.FlowerKind.coin;
                f_bonus = Flower.BonusType.coin_bonus_100;
            }
            else
            {
                f_kind = Flower.FlowerKind.score;
                f_bonus = Flower.BonusType.score_bonus_3;
            }

            GenerateNewFlower(cell.col, cell.row, f_kind, f_color, f_bonus);
            GamePlaySetting.get_bonus += (int)(base_flower_point * bonus_lucky);
        }
    }

    /// <summary>
    /// Removes the stem in its own stem_flower group, which records where the stem was. It then
    /// sends every cell in the stem's row and column through DestroyOneFlower, so specials found
    /// there are queued and resolved later in the same ProcessNextStepCells loop.
    /// </summary>
    private void ProcessStemFlower(GameCell cell)
    {
        Util.Log("ProcessStemFlower : call");

        if (cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.stem && !removeGameCellList.Contains(cell))
        {
            // Marks the stem as removed first, so the row and column sweeps, which pass over its
            // own cell, do not queue it again.
            removeGameCellList.Add(cell);
            RemoveCellGroup rcg = SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.stem_flower);
            rcg.col = cell.col;
            rcg.row = cell.row;
            currentRemoveGameCellList.Add(cell);

            GetFlowerValues(cell);

            for (int i = 0; i < GamePlaySetting.gameBoard.cols; i++)
            {
                GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(i, cell.row);
                DestroyOneFlower(tmpCell);
            }

            for (int j = 0; j < GamePlaySetting.gameBoard.rows; j++)
            {
                GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(cell.col, j);
                DestroyOneFlower(tmpCell);
            }


        }
    }

    /// <summary>
    /// Appends a new group to GamePlaySetting.removeCellGroupList and makes it current. Every later
    /// DestroyOneFlower, GenerateNewFlower and GenerateChangeFlower writes into it until the next
    /// group is opened.
    /// </summary>
    private RemoveCellGroup SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType removeCellGroup_SourceType)
    {
        RemoveCellGroup rcg = new RemoveCellGroup();
        rcg.sourceType = removeCellGroup_SourceType;
        GamePlaySetting.removeCellGroupList.Add(rcg);
        currentRemoveCellGroup = rcg;
        currentRemoveGameCellList = rcg.removeGameCellList;
        currentNewFlowerList = rcg.newFlowerList;
        currentChangeGameCellList = rcg.changeFlowerList;
        return rcg;
    }

    /// <summary>
    /// A seed touched by a removal, or hit directly, becomes a general flower of a random color. If
    /// a change is already queued for that cell, the call does nothing.
    /// </summary>
    private void ProcessFlowerSeed(GameCell tmpCell)
    {
        if (tmpCell.flowerObject != null && tmpCell.flowerObject.flower.flowerKind == Flower.FlowerKind.flower_seed)
        {
            Util.Log_Rule("ProcessFlowerSeed Start");

            if (ChangeFlowerListContains(tmpCell.col, tmpCell.row))
            {
                Util.Log_Rule("ProcessFlowerSeed return : already contains");
                return;
            }

            Util.Log_Rule("tmpCell.flowerObject.flower.flowerKind : " + tmpCell.flowerObject.flower.flowerKind);
            Util.Log_Rule("ProcessSeed " + tmpCell.col + " " + tmpCell.row);

            Flower.FlowerKind f_kind = Flower.FlowerKind.general;
            Flower.ColorType f_color = GenerateColorType();
            Flower.BonusType f_bonus = Flower.BonusType.none;

            GenerateChangeFlower(tmpCell.col, tmpCell.row, f_kind, f_color, f_bonus);
            Util.Log_Rule("ProcessSeed Result : " + tmpCell.col + " " + tmpCell.row + " " + f_kind + " " + f_color + " " + f_bonus);
        }
    }

    /// <summary>
    /// A hit vine becomes a general flower of its own color, unless a change is already queued for
    /// that cell.
    /// </summary>
    private void ProcessVine(GameCell cell)
    {
        if(cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.vine
            && !ChangeFlowerListContains(cell.col, cell.row)
            )
        {
            Flower.FlowerKind f_kind = Flower.FlowerKind.general;
            Flower.ColorType f_color = cell.flowerObject.flower.colorType;
            Flower.BonusType f_bonus = Flower.BonusType.none;

            GenerateChangeFlower(cell.col, cell.row, f_kind, f_color, f_bonus);
        }
    }

    /// <summary>
    /// Applies one item to the board in the same group format as a turn. match_result starts at
    /// Nothing, and only ProcessBombItem changes it, whether reached directly or through a queued
    /// bomb flower. Apart from the empty-board refill, no normal fill runs here.
    /// </summary>
    public void ApplyGameRule_UseItem(GameCell cell, GameItem.ItemType itemType = GameItem.ItemType.remove_one_flower, Flower.ColorType colortype = Flower.ColorType.none)
    {
        GamePlaySetting.match_result = GamePlaySetting.MatchResult_Type.Nothing;

        InitRuleManager();

        Util.Log_Rule("---------- ApplyGameRule_UseItem ---------------------------------------");

        if (cell != null)
        {
            Util.Log_Rule("ApplyGameRule_UseItem " + cell.col + " " + cell.row + " " + itemType);
        }
            

        switch (itemType)
        {
            case GameItem.ItemType.remove_one_flower:
                RemoveOneFlowerByItem(cell);
                break;
            case GameItem.ItemType.count_plus_item:
                // Applies only when the chosen cell holds a pickable flower.
                if (!cell.IsEmptyFlower() && cell.flowerObject.flower.colorType != Flower.ColorType.non_pickable)
                {
                    AddBonusAllFlowersWithColor(cell);
                }
                break;
            case GameItem.ItemType.bomb_item:
                if (!cell.IsEmptyFlower() && cell.flowerObject.flower.colorType != Flower.ColorType.non_pickable)
                {
                    RemoveAllFlowersWithColor(cell.flowerObject.flower.colorType);
                }
                break;
            case GameItem.ItemType.scissor_flower:
                Util.Log_Rule("GameItem.ItemType.scissor_flower");
                RemoveSameRowCells(cell);
                break;
            case GameItem.ItemType.more_flower_after_end:
                // Destroys a random number of flower cells, between 15 and 20, each picked once
                // from flowerCells, and then resolves any specials among them.
                int rand = unityRand.Range(15, 20);

                if (CheckFlowerCells())
                {
                    SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_more_flower_after_end);
                    for (int i = 0; i < rand; i++)
                    {
                        if(flowerCells.Count <= 0)
                        {
                            break;
                        }

                        int index = unityRand.Range(0, flowerCells.Count);

                        DestroyOneFlower(flowerCells[index]);

                        flowerCells.RemoveAt(index);
                    }
                    ProcessNextStepCells();
                }
                break;
            case GameItem.ItemType.pollen_sac:
                ApplyItem_Pollen_Sac(cell, colortype);
                break;
            case GameItem.ItemType.bomb:
                ApplyItem_Bomb(cell);
                break;

        }


        // Refills only when the item left no flowers on the board and nothing is queued to spawn.
        GenerateNewFlowerWhenEmptyBoard();

        Calculate_ItemUseResult();
        RemakeNewFlowerList();
        RemoveEmptyCellGroup();
        Util.Log_Rule("ApplyGameRule_UseItem Result : ");
        RuleManager_Result_Log();

    }

    /// <summary>
    /// isUseItem true skips the neighbor effects, thistles and seeds, that a matched removal would
    /// trigger. Queued specials still resolve.
    /// </summary>
    private void RemoveOneFlowerByItem(GameCell cell)
    {
        Util.Log_Rule("RemoveOneFlowerByItem " + cell.col + " " + cell.row);
        SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.general);
        DestroyOneFlower(cell, true);
        ProcessNextStepCells();
    }

    /// <summary>
    /// Upgrades every flower that shares the chosen cell's color, using change entries in an
    /// item_score group. Nothing is removed, but ProcessNextStepCells still runs.
    /// </summary>
    private void AddBonusAllFlowersWithColor(GameCell arg_cell)
    {
        if (!arg_cell.IsEmptyFlower() && arg_cell.flowerObject != null)
        {
            SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_score);
            for (int i = 0; i < GamePlaySetting.gameBoard.cols; i++)
            {
                for (int j = 0; j < GamePlaySetting.gameBoard.rows; j++)
                {
                    GameCell cell = GamePlaySetting.gameBoard.GetCell(i, j);

                    if (!cell.IsEmptyFlower() && cell.flowerObject.flower.colorType == arg_cell.flowerObject.flower.colorType)
                    {
                        AddOneScore(cell);
                    }
                }
            }

            ProcessNextStepCells();
        }

    }

    /// <summary>
    /// A general flower becomes score_bonus_1, score_bonus_1 becomes 2 and 2 becomes 3. A
    /// score_bonus_3 flower is emitted again with the same bonus. Only general and score kinds in a
    /// real color, at or above red, are touched.
    /// </summary>
    private void AddOneScore(GameCell cell)
    {
        if (cell != null && cell.flowerObject != null)
        {
            if (cell.flowerObject.flower.flowerKind == Flower.FlowerKind.general || cell.flowerObject.flower.flowerKind == Flower.FlowerKind.score)
            {
                if (cell.flowerObject.flower.colorType >= Flower.ColorType.red)
                {
                    Flower.BonusType f_bonus = cell.flowerObject.flower.bonusType;
                    Flower.FlowerKind f_kind = cell.flowerObject.flower.flowerKind;

                    if (cell.flowerObject.flower.flowerKind == Flower.FlowerKind.general)
                    {
                        if (!ChangeFlowerListContains(cell.col, cell.row))
                        {
                            f_kind = Flower.FlowerKind.score;
                            f_bonus = Flower.BonusType.score_bonus_1;
                            GenerateChangeFlower(cell.col, cell.row, f_kind, cell.flowerObject.flower.colorType, f_bonus);
                        }
                    }
                    else
                    {
                        if (!ChangeFlowerListContains(cell.col, cell.row))
                        {
                            if (cell.flowerObject.flower.bonusType == Flower.BonusType.score_bonus_1)
                            {
                                f_bonus = Flower.BonusType.score_bonus_2;
                            }
                            else if (cell.flowerObject.flower.bonusType == Flower.BonusType.score_bonus_2)
                            {
                                f_bonus = Flower.BonusType.score_bonus_3;
                            }

                            GenerateChangeFlower(cell.col, cell.row, f_kind, cell.flowerObject.flower.colorType, f_bonus);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first change queued at a cell wins; later ones are logged and dropped. The change is
    /// added to whichever group is current.
    /// </summary>
    private void GenerateChangeFlower(int col, int row, Flower.FlowerKind f_kind, Flower.ColorType colorType, Flower.BonusType f_bonus)
    {
        if (!ChangeFlowerListContains(col, row))
        {
            Flower tmp_flower = new Flower();
            tmp_flower.col = col;
            tmp_flower.row = row;
            tmp_flower.flowerKind = f_kind;
            tmp_flower.colorType = colorType;
            tmp_flower.bonusType = f_bonus;
            currentChangeGameCellList.Add(tmp_flower);
        }
        else
        {
            Util.Log_Rule("GenerateChangeFlower return : already contains " + col + " " + row);
            return;
        }
    }

    /// <summary>
    /// Matches by coordinates across all groups, so at most one change is queued per cell per turn.
    /// </summary>
    private bool ChangeFlowerListContains(int col, int row)
    {
        for (int i = 0; i < GamePlaySetting.removeCellGroupList.Count; i++)
        {
            RemoveCellGroup tmp_remove_cell_group = GamePlaySetting.removeCellGroupList[i];
            for (int j = 0; j < tmp_remove_cell_group.changeFlowerList.Count; j++)
            {
                if (tmp_remove_cell_group.changeFlowerList[j].col == col
                    && tmp_remove_cell_group.changeFlowerList[j].row == row)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes every flower in the given cell's row in an item_scissor group. Specials in the row
    /// are queued and then resolved.
    /// </summary>
    private void RemoveSameRowCells(GameCell cell)
    {
        GameCell tmpCell = null;

        if (cell == null)
        {
            return;
        }

        SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_scissor);

        for(int i=0; i<GamePlaySetting.gameBoard.cols; i++)
        {
            tmpCell = GamePlaySetting.gameBoard.GetCell(i, cell.row);
            if(tmpCell != null && tmpCell.flowerObject != null)
            {
                DestroyOneFlower(tmpCell);
            }
        }

        ProcessNextStepCells();
    }

    /// <summary>
    /// Removes every flower of one color in an item_magic group. Bud, seed and vine flowers of that
    /// color are changed instead of removed, as DestroyOneFlower decides.
    /// </summary>
    private void RemoveAllFlowersWithColor(Flower.ColorType colorType)
    {
        SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_magic);
        for (int i = 0; i < GamePlaySetting.gameBoard.cols; i++)
        {
            for (int j = 0; j < GamePlaySetting.gameBoard.rows; j++)
            {
                GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(i, j);
                if (!tmpCell.IsEmptyFlower() && tmpCell.flowerObject.flower.colorType == colorType)
                {
                    DestroyOneFlower(tmpCell);
                }

            }
        }

        ProcessNextStepCells();

    }

    /// <summary>
    /// Central removal step; cells that are not removable, or already removed, are ignored. Buds,
    /// seeds and vines are changed in place instead of removed; each handler checks the kind, so
    /// only one acts. Stem, bomb and pollen sac cells are queued in NextStepCells. Any other flower
    /// is recorded in both remove lists, triggers neighbor effects unless it came from an item,
    /// bunch recoloring and the lucky spawn, and adds its values.
    /// </summary>
    private void DestroyOneFlower(GameCell cell,bool isUseItem = false)
    {
        if (cell != null && cell.IsRemovable())
        {
            if (cell.flowerObject != null && (cell.flowerObject.flower.flowerKind == Flower.FlowerKind.flower_bud
                || cell.flowerObject.flower.flowerKind == Flower.FlowerKind.flower_seed
                || cell.flowerObject.flower.flowerKind == Flower.FlowerKind.vine))
            {
                ProcessFlowerSeed(cell);
                ProcessFlowerBud(cell);
                ProcessVine(cell);
            }
            else
            {
                if(removeGameCellList != null && !removeGameCellList.Contains(cell))
                {
                    if (NextStepFlower(cell))
                    {
                        AddToNextStepFlower(cell);
                    }
                    else
                    {
                        removeGameCellList.Add(cell);

                        currentRemoveGameCellList.Add(cell);
                        if (!isUseItem)
                        {
                            ProcessAroundCells(cell);
                        }
                        
                        // The bunch is recolored before its values are read in GetFlowerValues
                        // below.
                        ProcessBunchFlower(cell);
                        ProcessLuckyFlower(cell);

                        GetFlowerValues(cell);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the cell's coins and diamonds, its per-color flower counts, and 30 points per counted
    /// flower. With the default fields it also adds a kind bonus: 30 for a bunch, 60 for a fairy
    /// and 30 for a lucky flower. Buds add only coins and diamonds. The all count scores points but
    /// is not passed to AddFlowerCount. Example: a cell counting 2 red and 1 all adds 90 points.
    /// </summary>
    private void GetFlowerValues(GameCell cell)
    {
        if(cell != null)
        {
            GamePlaySetting.get_coin += cell.GetCoin();
            GamePlaySetting.get_diamond += cell.GetDiamond();

            if (cell.flowerObject != null && cell.flowerObject.flower.flowerKind != Flower.FlowerKind.flower_bud)
            {
                int red_flower_count = cell.GetColorFlowerCount(Flower.ColorType.red);
                int pink_flower_count = cell.GetColorFlowerCount(Flower.ColorType.pink);
                int white_flower_count = cell.GetColorFlowerCount(Flower.ColorType.white);
                int yellow_flower_count = cell.GetColorFlowerCount(Flower.ColorType.yellow);
                int all_flower_count = cell.GetColorFlowerCount(Flower.ColorType.all);

                GamePlaySetting.AddFlowerCount(Flower.ColorType.red, red_flower_count);
                GamePlaySetting.AddFlowerCount(Flower.ColorType.pink, pink_flower_count);
                GamePlaySetting.AddFlowerCount(Flower.ColorType.white, white_flower_count);
                GamePlaySetting.AddFlowerCount(Flower.ColorType.yellow, yellow_flower_count);

                Util.Log_Rule("GetFlowerValues cell " + cell.col + " " + cell.row);
                Util.Log_Rule("red_flower_count " + red_flower_count);
                Util.Log_Rule("pink_flower_count " + pink_flower_count);
                Util.Log_Rule("white_flower_count " + white_flower_count);
                Util.Log_Rule("yellow_flower_count " + yellow_flower_count);
                Util.Log_Rule("all_flower_count " + all_flower_count);
                GamePlaySetting.get_scores += (red_flower_count + pink_flower_count + white_flower_count + yellow_flower_count + all_flower_count) * base_flower_point;

                if (cell.flowerObject != null)
                {
                    switch (cell.flowerObject.flower.flowerKind)
                    {
                        case Flower.FlowerKind.bunch:
                            GamePlaySetting.get_bonus += (int)(bonus_multi * base_flower_point);
                            break;
                        case Flower.FlowerKind.fairy:
                            GamePlaySetting.get_bonus += (int)(bonus_fairy * base_flower_point);
                            break;
                        case Flower.FlowerKind.lucky:
                            GamePlaySetting.get_bonus += (int)(bonus_lucky * base_flower_point);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only inside a general group, which is a match. The bunch takes the match color picked
    /// in ProcessMatchLines, written straight onto the board flower.
    /// </summary>
    private void ProcessBunchFlower(GameCell cell)
    {
        if(cell != null && cell.flowerObject != null && cell.flowerObject.flower.flowerKind == Flower.FlowerKind.bunch && currentRemoveCellGroup != null)
        {
            if(currentRemoveCellGroup.sourceType == RemoveCellGroup.RemoveCellGroup_SourceType.general)
            {
                Util.Log_Rule("BunchFlower change Color " + currentRemoveCellGroup.color);
                cell.flowerObject.flower.colorType = currentRemoveCellGroup.color;
            }
        }
    }

    /// <summary>
    /// Queues a cell at most once, so a special reached by two effects resolves once.
    /// </summary>
    private void AddToNextStepFlower(GameCell cell)
    {
        if (!NextStepCells.Contains(cell))
        {
            NextStepCells.Add(cell);
        }
    }

    /// <summary>
    /// Stem, bomb and pollen sac are the kinds that DestroyOneFlower defers to
    /// ProcessNextStepCells.
    /// </summary>
    private bool NextStepFlower(GameCell cell)
    {
        if (cell != null && cell.flowerObject != null)
        {
            Util.Log_Rule("NextStepFlower " + cell.col + " " + cell.row + " " + cell.flowerObject.flower.flowerKind);
            if (cell.flowerObject.flower.flowerKind == Flower.FlowerKind.stem
                || cell.flowerObject.flower.flowerKind == Flower.FlowerKind.bomb
                || cell.flowerObject.flower.flowerKind == Flower.FlowerKind.pollen_sac)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recolors every colored flower in the 3×3 block around the cell, center included, to the
    /// given color. Unlike ProcessPollenSac, nothing is removed and no cells are skipped for being
    /// removed.
    /// </summary>
    private void ApplyItem_Pollen_Sac(GameCell cell, Flower.ColorType color)
    {
        Util.Log_Rule("ApplyItem_Pollen_Sac Start");
        if (cell == null)
        {
            return;
        }

        RemoveCellGroup rcg = SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_pollen_sac);
        rcg.col = cell.col;
        rcg.row = cell.row;

        for (int i = -1; i <= 1; i ++)
        {
            for (int j = -1; j <= 1; j++)
            {
                int tmp_col = cell.col + i;
                int tmp_row = cell.row + j;

                if (tmp_col < 0 || tmp_col >= GamePlaySetting.gameBoard.cols)
                {
                    continue;
                }

                if (tmp_row < 0 || tmp_row >= GamePlaySetting.gameBoard.rows)
                {
                    continue;
                }

                GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(tmp_col, tmp_row);

                if (tmpCell != null && tmpCell.flowerObject != null
                    && tmpCell.flowerObject.flower.colorType >= Flower.ColorType.red
                    )
                {
                    GenerateChangeFlower(tmp_col, tmp_row, tmpCell.flowerObject.flower.flowerKind, color, tmpCell.flowerObject.flower.bonusType);
                }
            }

        }
    }

    /// <summary>
    /// Adds a cell to the current group's remove list only, skipping it if that list already holds
    /// it.
    /// </summary>
    private void AddToRemoveCellList(GameCell tmpCell)
    {
        if (!currentRemoveGameCellList.Contains(tmpCell))
        {
            Util.Log_Rule("AddToRemoveCellList " + tmpCell.col + " " + tmpCell.row);
            currentRemoveGameCellList.Add(tmpCell);
        }
    }

    /// <summary>
    /// Used for the bomb item: clears the block, then resolves any specials the blast queued.
    /// </summary>
    private void ApplyItem_Bomb(GameCell cell)
    {
        ProcessBombItem(cell);
        ProcessNextStepCells();
    }

    /// <summary>
    /// Clears the 3×3 block around the cell in its own item_bomb group. A bomb flower at the center
    /// is recorded directly, so it is not queued again. Any other center, such as an item target,
    /// goes through DestroyOneFlower like the neighbors. match_result reports whether this group
    /// removed anything, so a later bomb in the same pass replaces an earlier bomb's result.
    /// </summary>
    private void ProcessBombItem(GameCell cell)
    {
        if (cell != null && !removeGameCellList.Contains(cell))
        {
            RemoveCellGroup rcg = SetNewRemoveCellGroup(RemoveCellGroup.RemoveCellGroup_SourceType.item_bomb);
            rcg.col = cell.col;
            rcg.row = cell.row;

            for (int col = cell.col - 1; col <= cell.col + 1; col++)
            {
                for (int row = cell.row - 1; row <= cell.row + 1; row++)
                {
                    if (col < 0 || col >= GamePlaySetting.gameBoard.cols)
                    {
                        continue;
                    }

                    if (row < 0 || row >= GamePlaySetting.gameBoard.rows)
                    {
                        continue;
                    }

                    GameCell tmpCell = GamePlaySetting.gameBoard.GetCell(col, row);

                    // Only the bomb's own cell takes this branch. Its neighbors, including other
                    // bombs, go through DestroyOneFlower and are queued.
                    if (col == cell.col && row == cell.row
                        && tmpCell != null && tmpCell.flowerObject != null && tmpCell.flowerObject.flower.flowerKind == Flower.FlowerKind.bomb)
                    {
                        removeGameCellList.Add(cell);
                        currentRemoveGameCellList.Add(cell);
                    }
                    else
                    {
                        DestroyOneFlower(tmpCell);
                    }                    
                }
            }

            if(rcg.removeGameCellList.Count > 0)
            {
                GamePlaySetting.match_result = GamePlaySetting.MatchResult_Type.IsMatched;
            }
            else
            {
				GamePlaySetting.match_result = GamePlaySetting.MatchResult_Type.IsNotMatched;
            }
            
        }
    }

    /// <summary>
    /// Tries each entry in index order with its own draw and applies the first that passes.
    /// Example: entry 0 wins 2 percent of the time and entry 1 only 0.98 × 3 percent. If none pass,
    /// it returns more_flower_after_end without applying it.
    /// </summary>
    public GameItem.BoostItemType GenerateRandomBoostItem()
    {
        for (int i = 0; i < 13; i++)
        {
            if (CheckChance(boostItemChance[i]))
            {
                Apply_BoostItem((GameItem.BoostItemType)i);
                return (GameItem.BoostItemType)i;
            }
        }

        return GameItem.BoostItemType.more_flower_after_end;
    }

    /// <summary>
    /// Reloads the current level's odds first, so the boost always adjusts the base table. It does
    /// not stack with a previously applied boost.
    /// </summary>
    public void Apply_BoostItem(GameItem.BoostItemType boost)
    {
        // isBounsLevel is left at its default, so the normal table for GameSetting.curLevel is
        // always loaded. The call also clears the three flags and more_flower_after_end.
        LoadLevel(GameSetting.curLevel);

        switch (boost)
        {
            case GameItem.BoostItemType.more_move:
                GamePlaySetting.play_move_count += 1;
                break;
            case GameItem.BoostItemType.more_time:
                GamePlaySetting.play_time_remind += 3000;
                break;
            case GameItem.BoostItemType.fairy_chance_inc_1:
                // On a level with bonus chance 0, every fill flower rolls for a bonus, and with
                // the other kinds at 0 only fairies or general flowers come out. Otherwise only
                // the fairy odds rise by 5.
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 100;
                    nfg_total_fairy_chance += 5;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 0;
                    nfg_total_score_chance = 0;
                }
                else
                {
                    nfg_total_fairy_chance += 5;
                }
                break;
            case GameItem.BoostItemType.fairy_chance_inc_2:
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 100;
                    nfg_total_fairy_chance += 10;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 0;
                    nfg_total_score_chance = 0;
                }
                else
                {
                    nfg_total_fairy_chance += 10;
                }
                break;
            case GameItem.BoostItemType.max_bonus_appear:
                // On a level with bonus chance 0, coin gets 20 percent and score 0.8 × 40 = 32
                // percent, and the remaining 48 percent stay general. In every case the flag
                // forces coin 100 and score 3 tiers.
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 100;
                    nfg_total_fairy_chance = 0;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 20;
                    nfg_total_score_chance = 40;
                }

                max_bonus_appear = true;
                break;
            case GameItem.BoostItemType.bonus_appear_chance_twice:
                // Doubles an existing bonus chance, for example 15 to 30. A level with bonus
                // chance 0 gets a small bonus table instead.
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 5;
                    nfg_total_fairy_chance = 3;
                    nfg_total_lucky_chance = 10;
                    nfg_total_coin_chance = 20;
                    nfg_total_score_chance = 40;
                }
                else
                {
                    nfg_total_bonus_chance *= 2;
                }

                break;
            case GameItem.BoostItemType.all_coin_flower:
                // Takes effect in GenerateNewFlowers, where general fill flowers are turned into
                // coins.
                all_coin_flower = true;
                break;
            case GameItem.BoostItemType.coin_chance_inc_1:
                // On a level with bonus chance 0, this installs a table in which only coins can
                // appear. Otherwise the coin odds rise by 5; the coin_chance_inc_2 case below does
                // the same with larger steps.
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 10;
                    nfg_total_fairy_chance = 0;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 10;
                    nfg_total_score_chance = 0;
                }
                else
                {
                    nfg_total_coin_chance += 5;
                }
                break;
            case GameItem.BoostItemType.coin_chance_inc_2:
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 10;
                    nfg_total_fairy_chance = 0;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 20;
                    nfg_total_score_chance = 0;
                }
                else
                {
                    nfg_total_coin_chance += 10;
                }
                break;
            case GameItem.BoostItemType.score_chance_1:
                // Same pattern as the coin boosts, for score flowers: a score-only table when
                // bonus chance is 0, otherwise the score odds rise by 5 here and by 10 for
                // score_chance_2.
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 10;
                    nfg_total_fairy_chance = 0;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 0;
                    nfg_total_score_chance = 10;
                }
                else
                {
                    nfg_total_score_chance += 5;
                }
                break;
            case GameItem.BoostItemType.score_chance_2:
                if (nfg_total_bonus_chance == 0)
                {
                    nfg_total_bonus_chance = 10;
                    nfg_total_fairy_chance = 0;
                    nfg_total_lucky_chance = 0;
                    nfg_total_coin_chance = 0;
                    nfg_total_score_chance = 20;
                }
                else
                {
                    nfg_total_score_chance += 10;
                }
                break;
            case GameItem.BoostItemType.total_score_inc:
                total_score_inc = true;
                break;
            case GameItem.BoostItemType.more_flower_after_end:
                GamePlaySetting.more_flower_after_end = true;
                break;
        }
    }
}
