// Level loading, goals and game over, boosts and play state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Boost = GameItem.BoostItemType;
using Color = Flower.ColorType;
using Over = GameSetting.GameOverType;
using Play = GamePlaySetting;

public class LevelGoalTests
{
    /// <summary>
    /// Shortcuts to the level and rule singletons used throughout.
    /// </summary>
    static LevelManager Lm { get { return LevelManager.Instance(); } }
    static RuleManager Rm { get { return Singleton<RuleManager>.Instance; } }

    /// <summary>
    /// A fresh view whose flowerContainer and obstacleContainer receive the objects that LoadAll
    /// creates.
    /// </summary>
    static GameBoardView NewView()
    {
        return new GameObject("Board").AddComponent<GameBoardView>();
    }

    /// <summary>
    /// Registers a flower at the cell on the current board, so Play.gameBoard must exist first.
    /// </summary>
    static FlowerObject PutFlower(int col, int row, Color color)
    {
        FlowerObject fo = new GameObject("f").AddComponent<FlowerObject>();
        fo.flower = new Flower { col = col, row = row, colorType = color };
        Play.gameBoard.AddFlowerObject(fo, col, row);
        return fo;
    }

    static ObstacleObject PutObstacle(int col, int row, Obstacle.ObStacleType type)
    {
        ObstacleObject oo = new GameObject("o").AddComponent<ObstacleObject>();
        oo.obstacle = new Obstacle { col = col, row = row, obstacleType = type };
        Play.gameBoard.AddObstacleObject(oo, col, row);
        return oo;
    }

    /// <summary>
    /// A full board is 49 thistle obstacles, one per cell of a 7x7 board; full false adds nothing.
    /// </summary>
    static void FillBoard(bool full)
    {
        for (int i = 0; i < 49 && full; i++)
        {
            PutObstacle(i % 7, i / 7, Obstacle.ObStacleType.thistle);
        }
    }

    static GameCell Cell(int col, int row)
    {
        return Play.gameBoard.GetCell(col, row);
    }

    /// <summary>
    /// Each goal test starts from an empty LevelData on an empty 7x7 board with the play counters
    /// reset, so the only goals are those the test adds.
    /// </summary>
    static LevelData NewLevel()
    {
        TestWorld.Fresh();
        Play.ResetGamePlayInformation();
        Play.gameBoard = GameBoard.CreateGameBoard(7, 7);
        return Lm.levelData = new LevelData();
    }

    [Fact]
    public void J16_LoadAllBuildsShippedLevelsWithTheirLimitAndStartBoost()
    {
        TestWorld.Fresh();
        GameBoardView view = NewView();
        // The boost is set before loading: more_move adds one to level 1's 25-move limit, giving
        // 26.
        Play.isUsedBoost = true;
        Play.boostItem = Boost.more_move;
        Assert.True(Lm.LoadAll(1, view));
        Assert.Equal(26, Play.play_move_count);
        // Level 1 builds 12 flowers, each parented under flowerContainer and registered on its
        // cell.
        Assert.Equal(12, view.flowerContainer.childCount);
        FlowerObject first = view.flowerContainer.GetChild(0).GetComponent<FlowerObject>();
        Assert.Same(first, Cell(0, 0).flowerObject);
        Assert.Equal(Color.red, first.flower.colorType);

        // isUsedBoost is still true from the first load, so more_time applies to level 2: 120
        // seconds become 120000 ms, plus 3000 makes 123000.
        Play.boostItem = Boost.more_time;
        Assert.True(Lm.LoadAll(2, view));
        // Cleared at once because it is static and would carry into later tests.
        Play.isUsedBoost = false;
        Assert.Equal(123000, Play.play_time_remind);
        Assert.Equal(9, view.flowerContainer.childCount);
        Assert.Equal(5, view.obstacleContainer.childCount);
        // Cell (0,0) of level 2 holds both a grass obstacle and a red flower.
        Assert.Equal(Obstacle.ObStacleType.grass, Cell(0, 0).obstacleObject.obstacle.obstacleType);
        Assert.Equal(Color.red, Cell(0, 0).flowerObject.flower.colorType);
        Assert.Equal(Obstacle.ObStacleType.thistle, Cell(3, 3).obstacleObject.obstacle.obstacleType);
        Assert.Same(view.obstacleContainer, Cell(3, 3).obstacleObject.transform.parent);
        Assert.Equal(Flower.FlowerKind.vine, Cell(2, 2).flowerObject.flower.flowerKind);
        Assert.Same(view.flowerContainer, Cell(2, 2).flowerObject.transform.parent);
        Assert.Null(Cell(2, 1).flowerObject);
    }

    [Fact]
    public void SaveAllWritesAnEditedBoardThatLoadsBack()
    {
        TestWorld.Fresh();
        Play.isUsedBoost = false;
        GameBoardView view = NewView();
        Assert.True(Lm.LoadAll(1, view));
        // Level 99 is written to disk, so the finally block removes the file even when an assert
        // fails.
        string path = Lm.GetLevelDataPath(99);
        try
        {
            // Moves the red flower at (0,0) to (1,0).
            view.flowerContainer.GetChild(0).GetComponent<FlowerObject>().MoveCell(1, 0);
            // An obstacle built from a default Obstacle is given cell (6,0); after the reload it
            // reads back as a thistle.
            GameObject go = UnityEngine.Object.Instantiate(Lm.GetObstaclePrefab(new Obstacle()), view.obstacleContainer);
            go.GetComponent<ObstacleObject>().obstacle = new Obstacle { col = 6, row = 0 };
            Assert.True(Lm.SaveAll(99, view));
            Assert.True(Lm.LoadAll(99, view));
            // No boost is in use this time, so the saved level keeps 25 moves.
            Assert.Equal(25, Play.play_move_count);
            Assert.Equal(12, view.flowerContainer.childCount);
            Assert.Null(Cell(0, 0).flowerObject);
            Assert.Equal(Color.red, Cell(1, 0).flowerObject.flower.colorType);
            Assert.Equal(Obstacle.ObStacleType.thistle, Cell(6, 0).obstacleObject.obstacle.obstacleType);
            Assert.Equal(1, view.obstacleContainer.childCount);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void MissingLevelLoadsNothingAndCountsAsEndedWithNoOverType()
    {
        TestWorld.Fresh();
        // Saving with no view fails.
        Assert.False(Lm.SaveAll(1, null));
        Assert.False(Lm.LoadAll(98, NewView()));
        Assert.Null(Lm.levelData);
        Assert.False(Lm.HaveFlowerGoals());
        // With no level data the limit counts as met and IsEndGame is true, yet CheckGameOverType
        // gives none, so the two are answered separately.
        Assert.True(Lm.IsOvercomeLimit());
        Assert.True(Lm.IsEndGame());
        Assert.Equal(Over.none, Lm.CheckGameOverType());
        Assert.Equal(0, Lm.GetCurrentStar());
        Assert.Equal(0, Lm.GetEarnedCoinAfterOver(1, 1, 3));
        // A level with no score goal gives 0 stars even at a score of 5000.
        NewLevel().scoreGoal = null;
        Play.play_score = 5000;
        Assert.Equal(0, Lm.GetCurrentStar());
    }

    [Fact]
    public void LevelHelpersGivePathsPrefabsTimeTextAndFlowerGoals()
    {
        TestWorld.Fresh();
        Assert.Equal("LevelData/Data_2", Lm.GetLevelDataAssetPath(2));
        Assert.True(File.Exists(Lm.GetLevelDataPath(2)));
        Assert.Equal("Images/PlayPanes/normal", Lm.GetLevelPaneSpritePath(LevelData.LevelPaneType.normal));
        Assert.Equal("vine_red", Lm.GetFlowerPrefab(new Flower { flowerKind = Flower.FlowerKind.vine, colorType = Color.red }).name);
        // No prefab exists for a red bunch, so the lookup gives null.
        Assert.Null(Lm.GetFlowerPrefab(new Flower { flowerKind = Flower.FlowerKind.bunch, colorType = Color.red }));
        Assert.Equal("grass", Lm.GetObstaclePrefab(new Obstacle { obstacleType = Obstacle.ObStacleType.grass }).name);
        // Seconds become mm:ss, and minutes are never folded into hours, so 3660 gives 61:00.
        Assert.Equal("02:05", Lm.TimeLimitToString(125));
        Assert.Equal("61:00", Lm.TimeLimitToString(3660));
        // Level 1 is limited by moves and has flower goals; level 2 is limited by time and has
        // none.
        Lm.LoadLevelData(1);
        Assert.Equal(25, Lm.levelData.moveLimit);
        Assert.True(Lm.HaveFlowerGoals());
        Lm.LoadLevelData(2);
        Assert.Equal(120, Lm.levelData.timeLimit);
        Assert.False(Lm.HaveFlowerGoals());
    }

    [Fact]
    public void BonusLevelGetsAMinuteAndTheBonusOdds()
    {
        TestWorld.Fresh();
        // A leftover score is set to show that loading a bonus level resets it.
        Play.play_score = 50;
        Lm.LoadBonusLevelData(3);
        // A bonus level runs for 60000 ms.
        Assert.Equal(60000, Play.play_time_remind);
        Assert.Equal(0, Play.play_score);
        Assert.Equal(3, GameSetting.curBonusPack);
        Assert.Equal(40, RuleManager.nfg_total_bonus_chance);
        Assert.Equal(15, RuleManager.nfg_total_coin100_chance);
        Assert.Equal(30, RuleManager.nfg_total_coin50_chance);
        // The coin odds depend on the pack: pack 8 gives 5 for coin100, where pack 3 gave 15.
        Lm.LoadBonusLevelData(8);
        Assert.Equal(5, RuleManager.nfg_total_coin100_chance);
    }

    [Fact]
    public void J17_LevelGoalsAreMetFromPlayStateAndMovesRunOut()
    {
        TestWorld.Fresh();
        Play.isUsedBoost = false;
        Assert.True(Lm.LoadAll(1, NewView()));
        Assert.False(Lm.IsOvercomeLimit());
        // Meets level 1's red and pink goals of 10 each and its score goal of 1000.
        Play.AddFlowerCount(Color.red, 10);
        Play.AddFlowerCount(Color.pink, 10);
        Play.play_score = 1000;
        Assert.True(Lm.IsOvercomeLimit());
        Assert.Equal(1, Lm.GetCurrentStar());
        // A first clear of the newest level with one star earns 30 coins.
        Assert.Equal(30, Lm.GetEarnedCoinAfterOver(1, 1, Lm.GetCurrentStar()));
        // Meeting the goals does not end the game by itself; running out of moves does, and that
        // reports OutOfMove.
        Assert.False(Lm.IsEndGame());
        Play.play_move_count = 0;
        Assert.True(Lm.IsEndGame());
        Assert.Equal(Over.OutOfMove, Lm.CheckGameOverType());
    }

    [Theory]
    [InlineData("flower")]
    [InlineData("score")]
    [InlineData("combo")]
    [InlineData("line")]
    [InlineData("direction")]
    public void EachGoalIsMetFromItsTargetUp(string kind)
    {
        LevelData d = NewLevel();
        // An empty level has no goals, so its limit counts as met before anything is set.
        Assert.True(Lm.IsOvercomeLimit());
        // Each goal is checked one below its target and at it: 6 fails and 7 passes, so reaching
        // the target is enough.
        const int T = 7;
        Func<bool> met = null;
        Action<int> set = null;
        switch (kind)
        {
            case "flower":
                // A white goal of 0 is met from the start, so only yellow decides.
                d.flowerGoals.Add(new FlowerGoal { colorType = Color.white, goalValue = 0 });
                d.flowerGoals.Add(new FlowerGoal { colorType = Color.yellow, goalValue = T });
                met = Lm.IsOvercomeFlowerGoals;
                // Index 3 of play_flower_count is yellow, following the red, pink, white, yellow
                // order checked in J23.
                set = v => Play.play_flower_count[3] = v;
                break;
            case "score":
                d.scoreGoal.goalValue = T;
                met = Lm.IsOvercomeGoalScore;
                set = v => Play.play_score = v;
                break;
            case "combo":
                d.comboGoal.maxComboValue = T;
                met = Lm.IsOvercomeMaxCombo;
                set = v => Play.play_max_combo = v;
                break;
            case "line":
                d.lineGoal.count = T;
                met = Lm.IsOvercomeMaxCountPerLine;
                set = v => Play.play_max_line = v;
                break;
            case "direction":
                d.lineGoal.direction = T;
                met = Lm.IsOvercomeMaxDirection;
                set = v => Play.play_max_direction = v;
                break;
        }
        set(T - 1);
        Assert.False(met());
        Assert.False(Lm.IsOvercomeLimit());
        set(T);
        Assert.True(met());
        Assert.True(Lm.IsOvercomeLimit());
    }

    [Fact]
    public void RemoveAllGoalsAreMetOnlyWhenNoneIsLeftOnTheBoard()
    {
        TestWorld.Fresh();
        // Level 2 asks for every vine, grass and thistle to be removed.
        Assert.True(Lm.LoadAll(2, NewView()));
        Assert.False(Lm.IsOvercomeVineRemove());
        Assert.False(Lm.IsOvercomeGrassRemove());
        Assert.False(Lm.IsOvercomethistleRemove());
        Assert.False(Lm.IsOvercomeLimit());
        // Turning the grass flag off makes that goal count as met at once, even with grass left.
        Lm.levelData.IsRemoveAllGrass = false;
        Assert.True(Lm.IsOvercomeGrassRemove());
        Lm.levelData.IsRemoveAllGrass = true;

        // Level 2's two vines are at (2,2) and (6,4).
        Play.gameBoard.DestroyCell(2, 2);
        Play.gameBoard.DestroyCell(6, 4);
        Assert.True(Lm.IsOvercomeVineRemove());
        // Grass and thistles remain, so the level is still not complete.
        Assert.False(Lm.IsOvercomeLimit());
        // Destroys the three grass cells.
        foreach (int[] c in new[] { new[] { 0, 0 }, new[] { 5, 1 }, new[] { 2, 6 } })
        {
            Play.gameBoard.DestroyCell(c[0], c[1]);
        }
        Assert.True(Lm.IsOvercomeGrassRemove());
        Assert.False(Lm.IsOvercomethistleRemove());
        // Clearing one of the two thistles is not enough.
        Play.gameBoard.DestroyCell(3, 3);
        Assert.False(Lm.IsOvercomethistleRemove());
        Play.gameBoard.DestroyCell(1, 5);
        Assert.True(Lm.IsOvercomethistleRemove());
        Assert.True(Lm.IsOvercomeLimit());
    }

    [Theory]
    [InlineData(0, 1, 0, false, Over.none)]
    [InlineData(0, 0, 5000, false, Over.OutOfMove)]
    [InlineData(120, 0, 1, false, Over.none)]
    [InlineData(120, 5, 0, false, Over.OutOfTime)]
    [InlineData(0, 5, 0, true, Over.FullBoard)]
    public void GameEndsWhenTheLimitRunsOutOrTheBoardIsFull(int timeLimit, int moves, int ms, bool full, Over expected)
    {
        // A timeLimit of 0 means the level is limited by moves, so 0 moves ends it even with 5000
        // ms left. With 120, only the remaining ms count, so 0 ms ends it even with 5 moves left.
        // A board filled with 49 obstacles ends the game as FullBoard.
        NewLevel().timeLimit = timeLimit;
        Play.play_move_count = moves;
        Play.play_time_remind = ms;
        FillBoard(full);
        Assert.Equal(expected, Lm.CheckGameOverType());
        Assert.Equal(expected != Over.none, Lm.IsEndGame());
    }

    [Theory]
    [InlineData(60000, 1, false, false)]
    [InlineData(60000, 0, false, true)]
    [InlineData(0, 0, false, false)]
    [InlineData(60000, 1, true, true)]
    public void BonusLevelEndsOnTimeOrFullBoard(int bonusTime, int ms, bool full, bool ended)
    {
        NewLevel();
        // A bonus time of 0 never ends the level by time, even with 0 ms left; a full board ends
        // it whatever the time.
        Play.bonus_play_time = bonusTime;
        Play.play_time_remind = ms;
        FillBoard(full);
        Assert.Equal(ended, Lm.IsEndBonusLevel());
        // Restored because bonus_play_time is static and shared with other tests.
        Play.bonus_play_time = Play.BONUS_PLAY_TIME;
    }

    [Theory]
    [InlineData(999, 0)]
    [InlineData(1000, 1)]
    [InlineData(2000, 2)]
    [InlineData(3000, 3)]
    public void StarsFollowTheScoreThresholds(int score, int stars)
    {
        // The thresholds are inclusive: 999 earns 0 stars and exactly 1000 earns one.
        NewLevel().scoreGoal = new ScoreGoal { star1Value = 1000, star2Value = 2000, star3Value = 3000 };
        Play.play_score = score;
        Assert.Equal(stars, Lm.GetCurrentStar());
    }

    [Theory]
    [InlineData(4, 0, 1)]
    [InlineData(4, 1, 2)]
    [InlineData(4, 2, 3)]
    [InlineData(4, 3, 4)]
    [InlineData(2, 0, 5)]
    [InlineData(2, 1, 6)]
    [InlineData(2, 2, 7)]
    [InlineData(2, 3, 8)]
    [InlineData(4, 4, 0)]
    public void EarnedCoinsAreOpenRewardsOnTheNewestLevelAndPassRewardsOnReplays(int curLevel, int star, int coins)
    {
        // Distinct values 1 to 8 show which reward was picked.
        NewLevel().levelReward = new LevelReward
        {
            openCompleteReward = 1, openStar1Reward = 2, openStar2Reward = 3, openStar3Reward = 4,
            passCompleteReward = 5, passStar1Reward = 6, passStar2Reward = 7, passStar3Reward = 8
        };
        // With curLevel equal to the max level of 4, open rewards apply: star 0 gives
        // openCompleteReward 1 and star n gives openStarNReward. Level 2 is a replay and uses pass
        // rewards 5 to 8. Star 4 matches no reward and gives 0.
        Assert.Equal(coins, Lm.GetEarnedCoinAfterOver(curLevel, 4, star));
    }

    [Fact]
    public void J22_LuckyBoxBuysARandomBoostThatChangesOddsAndStartLimits()
    {
        JSManager js = TestWorld.StartUp();
        GameSetting.curLevel = 1;
        int coins = js.getCoins();
        // A lucky box on level 1 costs 50 coins.
        Assert.True(GameSetting.UseBoostItem(Boost.more_move));
        Assert.Equal(coins - 50, js.getCoins());
        // Thirteen weights with two of them set to 100; the draw is expected to land on
        // coin_chance_inc_2.
        Rm.boostItemChance = new int[13];
        Rm.boostItemChance[(int)Boost.coin_chance_inc_2] = Rm.boostItemChance[12] = 100;
        Assert.Equal(Boost.coin_chance_inc_2, Rm.GenerateRandomBoostItem());
        // Drawing the boost also applies it, which raises the total coin chance to 40.
        Assert.Equal(40, RuleManager.nfg_total_coin_chance);
        Play.isUsedBoost = true;
        Play.boostItem = Boost.more_move;
        // Loading level 1 with more_move gives 25 + 1 = 26 moves.
        Assert.True(Lm.LoadAll(1, NewView()));
        Play.isUsedBoost = false;
        Assert.Equal(26, Play.play_move_count);
    }

    [Fact]
    public void LuckyBoxIsRefusedWithTooFewCoins()
    {
        JSManager js = TestWorld.StartUp();
        // 49 coins is one short of the cost, and the refused purchase takes nothing.
        js.addCoins(49 - js.getCoins());
        Assert.False(GameSetting.UseBoostItem(Boost.more_move));
        Assert.Equal(49, js.getCoins());
    }

    [Theory]
    [InlineData(Boost.more_move, "moves", 1)]
    [InlineData(Boost.more_time, "time", 3000)]
    [InlineData(Boost.fairy_chance_inc_1, "fairy", 5)]
    [InlineData(Boost.fairy_chance_inc_2, "fairy", 10)]
    [InlineData(Boost.bonus_appear_chance_twice, "bonus", 10)]
    [InlineData(Boost.coin_chance_inc_1, "coin", 5)]
    [InlineData(Boost.coin_chance_inc_2, "coin", 10)]
    [InlineData(Boost.score_chance_1, "score", 5)]
    [InlineData(Boost.score_chance_2, "score", 10)]
    [InlineData(Boost.more_flower_after_end, "after_end", 1)]
    public void BoostChangesItsOddsOrLimitFromTheLevelTable(Boost boost, string what, int delta)
    {
        NewLevel();
        GameSetting.curLevel = 1;
        // Initialize and then LoadLevel(1) give every case the same level 1 odds as its baseline.
        Rm.Initialize();
        Rm.LoadLevel(1);
        // Known starting values let the move and time deltas be read directly.
        Play.play_move_count = 10;
        Play.play_time_remind = 10000;
        Func<int> read = () => what switch
        {
            "moves" => Play.play_move_count,
            "time" => Play.play_time_remind,
            "fairy" => RuleManager.nfg_total_fairy_chance,
            "bonus" => RuleManager.nfg_total_bonus_chance,
            "coin" => RuleManager.nfg_total_coin_chance,
            "score" => RuleManager.nfg_total_score_chance,
            _ => Play.more_flower_after_end ? 1 : 0,
        };
        int before = read();
        Rm.Apply_BoostItem(boost);
        // Each boost raises one value by its delta; for example, more_time takes 10000 ms to
        // 13000.
        Assert.Equal(before + delta, read());
    }

    /// <summary>
    /// Returns the score of one rule pass over four red flowers in row 0 of a fresh board.
    /// Resetting first keeps each call independent of the one before.
    /// </summary>
    static int ScoreOfALineOfFour()
    {
        Play.ResetGamePlayInformation();
        Play.gameBoard = GameBoard.CreateGameBoard(7, 7);
        for (int c = 0; c < 4; c++)
        {
            PutFlower(c, 0, Color.red);
        }
        Rm.ApplyGameRule();
        return Play.play_score;
    }

    [Fact]
    public void ScoreBoostAddsAFifthUntilTheNextLevelLoads()
    {
        TestWorld.StartUp();
        GameSetting.curLevel = 1;
        int plain = ScoreOfALineOfFour();
        Assert.True(plain > 0);
        Rm.Apply_BoostItem(Boost.total_score_inc);
        // total_score_inc adds a fifth of the score, using integer division; a plain score of 100
        // would give 120.
        Assert.Equal(plain + plain / 5, ScoreOfALineOfFour());
        // Loading a level drops the boost, and LoadLevel(1, true) drops a freshly applied one too.
        Rm.LoadLevel(2);
        Assert.Equal(plain, ScoreOfALineOfFour());
        Rm.Apply_BoostItem(Boost.total_score_inc);
        Rm.LoadLevel(1, true);
        Assert.Equal(plain, ScoreOfALineOfFour());
    }

    [Fact]
    public void CoinAndMaxBonusBoostsShapeNewFlowers()
    {
        TestWorld.StartUp();
        GameSetting.curLevel = 1;
        // Each spawn runs the rule on an empty board and collects every new flower it creates;
        // three are expected per pass.
        Func<List<Flower>> spawn = () =>
        {
            Play.ResetGamePlayInformation();
            Play.gameBoard = GameBoard.CreateGameBoard(7, 7);
            Rm.ApplyGameRule();
            return Play.removeCellGroupList.SelectMany(g => g.newFlowerList).ToList();
        };
        Rm.Apply_BoostItem(Boost.all_coin_flower);
        RuleManager.nfg_total_bonus_chance = RuleManager.nfg_total_limit_chance = 0;
        List<Flower> flowers = spawn();
        Assert.Equal(3, flowers.Count);
        Assert.All(flowers, f => Assert.Equal(Flower.FlowerKind.coin, f.flowerKind));

        Rm.Apply_BoostItem(Boost.max_bonus_appear);
        // With bonus and coin chances at 100 and fairy and lucky at 0, max_bonus_appear gives
        // every spawned flower the 100-coin bonus.
        RuleManager.nfg_total_bonus_chance = RuleManager.nfg_total_coin_chance = 100;
        RuleManager.nfg_total_fairy_chance = RuleManager.nfg_total_lucky_chance = 0;
        Assert.All(spawn(), f => Assert.Equal(Flower.BonusType.coin_bonus_100, f.bonusType));
    }

    [Fact]
    public void J23_PlayStateResetsClampsAndCounts()
    {
        // Every value is set away from its default so the reset can be seen.
        Play.play_score = Play.play_combo = Play.play_max_combo = 5;
        Play.play_max_line = 7;
        Play.play_max_direction = Play.get_max_direction = 3;
        Play.play_time_remind = Play.end_reply_count = 2;
        Play.isPaused = Play.isNoRemoveMoving = true;
        Play.removeCellGroupList.Add(new RemoveCellGroup());
        Play.AddFlowerCount(Color.red, 4);
        Play.boostItem = Boost.more_time;
        Play.ResetGamePlayInformation();
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, new[] { Play.play_score, Play.play_combo,
            Play.play_max_combo, Play.get_max_direction, Play.play_time_remind, Play.end_reply_count });
        // The reset does not zero everything: play_max_line goes back to 4, play_max_direction to
        // 1, and boostItem is kept.
        Assert.Equal(4, Play.play_max_line);
        Assert.Equal(1, Play.play_max_direction);
        Assert.False(Play.isPaused || Play.isNoRemoveMoving);
        Assert.Empty(Play.removeCellGroupList);
        Assert.Equal(0, Play.GetFlowerCount(Color.red));
        Assert.Equal(Boost.more_time, Play.boostItem);

        Play.play_move_count = 1;
        // The count stops at 0 instead of going negative.
        Play.DecreaseMoveLimit();
        Play.DecreaseMoveLimit();
        Assert.Equal(0, Play.play_move_count);
        Play.play_move_count = 3;
        // While isNoRemoveMoving is set, a move is not counted.
        Play.isNoRemoveMoving = true;
        Play.DecreaseMoveLimit();
        Play.isNoRemoveMoving = false;
        Assert.Equal(3, Play.play_move_count);

        // Color.none is added last with 5 but is not stored: the array has only four slots, and
        // GetFlowerCount(none) reads 0.
        Color[] colors = { Color.red, Color.pink, Color.white, Color.yellow, Color.none };
        for (int i = 0; i < colors.Length; i++)
        {
            Play.AddFlowerCount(colors[i], i + 1);
        }
        Assert.Equal(new[] { 1, 2, 3, 4 }, Play.play_flower_count);
        Assert.Equal(new[] { 1, 2, 3, 4, 0 }, colors.Select(Play.GetFlowerCount).ToArray());
    }

    [Fact]
    public void UpdateComboIsTrueOnlyWhenThisComboSetsANewMaximum()
    {
        Play.ResetGamePlayInformation();
        // Combos 1 and 2 each set a new maximum, so both return true.
        Assert.True(Play.UpdateCombo());
        Assert.True(Play.UpdateCombo());
        Play.ResetCombo();
        Assert.Equal(0, Play.play_combo);
        // After the reset, combos 1 and 2 only trail or match the stored 2 and return false; the
        // third reaches 3 and returns true.
        Assert.False(Play.UpdateCombo());
        Assert.False(Play.UpdateCombo());
        Assert.True(Play.UpdateCombo());
        Assert.Equal(3, Play.play_max_combo);
    }

    [Fact]
    public void ListHelpersKeepOnlyCellsHoldingWhatTheyAskFor()
    {
        NewLevel();
        FlowerObject red = PutFlower(0, 0, Color.red);
        // A flower with Color.none is returned as a flower object but is not counted as a deleting
        // cell or listed as a flower.
        FlowerObject none = PutFlower(1, 0, Color.none);
        // Cell (2,0) holds both a grass obstacle and a white flower.
        ObstacleObject grass = PutObstacle(2, 0, Obstacle.ObStacleType.grass);
        FlowerObject white = PutFlower(2, 0, Color.white);
        // Cell (3,0) is empty, and every helper skips the null entry.
        List<GameCell> cells = new List<GameCell> { Cell(0, 0), Cell(1, 0), Cell(2, 0), Cell(3, 0), null };
        Assert.Equal(new[] { red, none, white }, Play.GetFlowerObjectsFromRemoveCells(cells));
        Assert.Equal(new[] { Cell(0, 0), Cell(2, 0) }, Play.GetDeletingCells(cells));
        Assert.Equal(new[] { red.flower, white.flower }, Play.GetFlowerList(cells));
        Assert.Equal(new[] { grass.obstacle }, Play.GetObstacleList(cells));

        RemoveCellGroup empty = new RemoveCellGroup { sourceType = RemoveCellGroup.RemoveCellGroup_SourceType.create };
        RemoveCellGroup changed = new RemoveCellGroup { sourceType = RemoveCellGroup.RemoveCellGroup_SourceType.item_bomb };
        // A group with no source type set counts as non-create, which gives 2 of the 3.
        RemoveCellGroup removed = new RemoveCellGroup();
        Play.removeCellGroupList.AddRange(new[] { empty, changed, removed });
        Assert.Equal(2, Play.GetNonCreateFlowerGroupCount());
        // Groups with empty remove and change lists don't count; one changed flower or one removed
        // cell is enough.
        Assert.False(Play.HaveRemoveOrChangeList(new List<RemoveCellGroup> { empty, removed }));
        changed.changeFlowerList.Add(red.flower);
        removed.removeGameCellList.Add(Cell(0, 0));
        Assert.True(Play.HaveRemoveOrChangeList(new List<RemoveCellGroup> { empty, changed }));
        Assert.True(Play.HaveRemoveOrChangeList(new List<RemoveCellGroup> { removed }));
    }
}
