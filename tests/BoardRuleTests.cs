// Board, path finding, move rules and items in play, on boards set up cell by cell.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using C = Flower.ColorType;
using K = Flower.FlowerKind;
using Bn = Flower.BonusType;
using ST = RemoveCellGroup.RemoveCellGroup_SourceType;
using OT = Obstacle.ObStacleType;

public class BoardRuleTests
{
    /// <summary>
    /// Every helper below reads the board through this global setting, so NewBoard or Rules must
    /// run first in each test to replace it.
    /// </summary>
    static GameBoard B { get { return GamePlaySetting.gameBoard; } }

    /// <summary>
    /// The world is reset through TestWorld.Fresh before the board is built, and the board is
    /// stored in the global setting so that B and the helpers see it; the defaults give a 7 by 7
    /// board.
    /// </summary>
    static GameBoard NewBoard(int cols = 7, int rows = 7)
    {
        TestWorld.Fresh();
        return GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(cols, rows);
    }

    // A flower from the real prefab, placed as the level loader places it; returns whether the board took it.
    static bool F(int col, int row, C color = C.red, K kind = K.general, Bn bonus = Bn.none)
    {
        // Every flower starts from the general_red prefab; the Flower set on the next line, not
        // the prefab name, decides colour, kind and bonus.
        FlowerObject fo = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/FlowerPrefab/general_red")).GetComponent<FlowerObject>();
        fo.flower = new Flower { colorType = color, flowerKind = kind, bonusType = bonus };
        fo.MoveCell(col, row);
        return B.AddFlowerObject(fo, col, row);
    }

    /// <summary>
    /// The prefab is looked up by the enum value's name, so each ObStacleType used here needs a
    /// prefab of exactly that name; the result is whether the board accepted the obstacle.
    /// </summary>
    static bool O(int col, int row, OT type)
    {
        ObstacleObject oo = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/ObstaclePrefab/" + type)).GetComponent<ObstacleObject>();
        oo.obstacle = new Obstacle { col = col, row = row, obstacleType = type };
        return B.AddObstacleObject(oo, col, row);
    }

    // The program's set-up (start-up initializes the rules, then a level is loaded), with odds fixed so
    // every new flower is a plain red one.
    static RuleManager Rules(int cols = 7, int rows = 7)
    {
        TestWorld.StartUp();
        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(cols, rows);
        GamePlaySetting.ResetGamePlayInformation();
        // Three new flowers per turn; J20 and the refill tests count on this number.
        GamePlaySetting.appearCount = 3;
        RuleManager rules = Singleton<RuleManager>.Instance;
        rules.LoadLevel(1);
        // These are set after LoadLevel, so these values, not any set during loading, are what
        // later rule calls see.
        RuleManager.nfg_total_bonus_chance = 0;
        RuleManager.nfg_total_limit_chance = 0;
        RuleManager.nfg_total_color_red_chance = 100;
        return rules;
    }

    static string Join(IEnumerable<string> items)
    {
        // Distinct and an ordinal sort make the text independent of order and repeats, so tests
        // can compare it to one fixed string: {"1,0", "0,0", "1,0"} gives "0,0 1,0", and no items
        // give "".
        return string.Join(" ", items.Distinct().OrderBy(s => s, StringComparer.Ordinal));
    }

    static string Removed()
    {
        // Cells removed by all groups of the last rule call, as col,row; a cell removed by two
        // groups is listed once.
        return Join(GamePlaySetting.removeCellGroupList.SelectMany(g => g.removeGameCellList).Select(c => c.col + "," + c.row));
    }

    static string Changed()
    {
        // Flowers changed in place rather than removed, written as col,row=kind/colour/bonus, for
        // example 3,6=general/pink/none.
        return Join(GamePlaySetting.removeCellGroupList.SelectMany(g => g.changeFlowerList)
            .Select(f => f.col + "," + f.row + "=" + f.flowerKind + "/" + f.colorType + "/" + f.bonusType));
    }

    static List<Flower> NewFlowers()
    {
        // New flowers come from the first group whose source is create; when there is no such
        // group an empty list is returned instead of null, so Count can still be asserted.
        RemoveCellGroup create = GamePlaySetting.removeCellGroupList.FirstOrDefault(g => g.sourceType == ST.create);
        return create == null ? new List<Flower>() : create.newFlowerList;
    }

    static string Selected()
    {
        // A flower counts as selected only when the item flag is set and it is also tinted away
        // from white, so a flag without the tint, or a tint without the flag, is not counted.
        return Join(B.GetAllFlowerObjects().Where(f => f.isSelectedByItem && f.GetComponent<SpriteRenderer>().color != Color.white)
            .Select(f => f.flower.col + "," + f.flower.row));
    }

    static int Swung()
    {
        // Counts flowers whose Animator is currently in the swing state; the swing test uses
        // Rebind to clear these states between rounds.
        return B.GetAllFlowerObjects().Count(f => f.GetComponent<Animator>().CurrentState == "swing");
    }

    [Fact]
    public void J18_CellRulesHoldWalledCellIsUnreachableSwingMovesTwoOrThree()
    {
        GameBoard b = NewBoard();
        // Thistles at 1,0 and 0,1 close off the corner cell 0,0, which the reachability check
        // below expects to be unreachable.
        Assert.True(O(1, 0, OT.thistle));
        Assert.True(O(0, 1, OT.thistle));
        // A cell that already holds an obstacle refuses a second one, and no flower can be planted
        // on a thistle.
        Assert.False(O(1, 0, OT.grass));
        Assert.False(F(1, 0));
        // Grass and deco cells still take one flower each, but a second flower on 3,3 is refused.
        Assert.True(O(2, 2, OT.grass));
        Assert.True(F(2, 2));
        Assert.True(O(3, 3, OT.deco));
        Assert.True(F(3, 3));
        Assert.False(F(3, 3, C.pink));
        F(4, 4);
        F(5, 5);

        // Reachability is marked from 2,2, and IsCanGo reads those marks.
        b.FindNears(2, 2);

        Assert.False(b.IsCanGo(0, 0));
        Assert.True(b.IsCanGo(6, 6));
        // With four flowers on the board, two or three of them are expected to start swinging.
        b.RandomSwing();
        Assert.InRange(Swung(), 2, 3);
    }

    [Theory]
    [InlineData(OT.thistle, false, false)]
    [InlineData(OT.grass, true, false)]
    [InlineData(OT.deco, true, true)]
    public void Board_ObstacleKindDecidesPlantingEmptinessAndFullness(OT type, bool deployable, bool free)
    {
        // On a one-cell board the single obstacle decides everything: only deco leaves the cell
        // passable and empty, so only then is the board not full, and planting works on grass and
        // deco; after the planting attempt the board counts as full in every case, even for a
        // thistle, where the attempt fails.
        GameBoard b = NewBoard(1, 1);
        O(0, 0, type);

        Assert.Equal(deployable, b.CanDeployFlower(0, 0));
        Assert.Equal(free, b.IsPassThroughCell(0, 0));
        Assert.Equal(free, b.IsEmptyCell(0, 0));
        Assert.Equal(!free, b.IsFullBoard());
        Assert.Equal(deployable, F(0, 0));
        Assert.True(b.IsFullBoard());
    }

    [Fact]
    public void Board_MoveOnlyToFreeCellsAndDestroyEmptiesTheCell()
    {
        GameBoard b = NewBoard();
        F(0, 0);
        F(2, 0, C.pink);
        O(3, 0, OT.thistle);
        FlowerObject red = b.GetFlowerObject(0, 0);

        // Moves onto another flower at 2,0, onto the thistle at 3,0, or from column 7, which lies
        // outside the 7-wide board, are refused; 1,1 is free.
        Assert.False(b.MoveFlowerObject(0, 0, 2, 0));
        Assert.False(b.MoveFlowerObject(0, 0, 3, 0));
        Assert.False(b.MoveFlowerObject(7, 0, 1, 1));
        // A successful move empties the source cell, and the flower's own col and row follow it to
        // 1,1.
        Assert.True(b.MoveFlowerObject(0, 0, 1, 1));
        Assert.True(b.GetFlowerObject(0, 0) == null);
        Assert.Same(red, b.GetFlowerObject(1, 1));
        Assert.Equal((1, 1), (red.flower.col, red.flower.row));

        // DestroyCell clears the obstacle cell 3,0 as well as the flower cell.
        Assert.True(b.DestroyCell(1, 1));
        Assert.True(b.DestroyCell(3, 0));
        Assert.True(b.IsEmptyCell(1, 1) && b.IsEmptyCell(3, 0));
        // The destroyed flower compares equal to null only after a frame has run; the pink flower
        // at 2,0 is the one left.
        EngineHost.RunFrames(1);
        Assert.True(red == null);
        Assert.Equal(1, b.GetFlowerCount());
    }

    [Fact]
    public void Board_FindNearsRedoesItsMarksAndWallsOffDecoCells()
    {
        GameBoard b = NewBoard();
        O(0, 0, OT.deco);
        O(1, 0, OT.thistle);
        O(0, 1, OT.thistle);
        F(3, 3);
        // Before any FindNears call, the walled deco corner still counts as reachable.
        Assert.True(b.IsCanGo(0, 0));

        // From 3,3 the corner behind the two thistles is unreachable, and a column outside the
        // board gives false.
        b.FindNears(3, 3);
        Assert.False(b.IsCanGo(0, 0));
        Assert.False(b.IsCanGo(7, 0));

        // After one thistle is removed, a fresh FindNears call marks the corner reachable again,
        // so marks from the earlier call are not kept.
        b.DestroyCell(1, 0);
        b.FindNears(3, 3);
        Assert.True(b.IsCanGo(0, 0));
    }

    [Fact]
    public void Board_ItemSelectionMarksTheRightFlowers()
    {
        GameBoard b = NewBoard();
        F(0, 0);
        F(1, 0);
        F(2, 0, C.all);
        F(0, 3, C.pink);
        F(1, 3);

        // Same-colour selection from a red flower picks every red flower on the board, including
        // 1,3 far from 0,0, and leaves out the wildcard at 2,0.
        b.SelectSameFlowers(0, 0);
        Assert.Equal("0,0 1,0 1,3", Selected());
        // Each select call replaces the earlier selection, since the expected strings hold only
        // the newest choice.
        b.SelectOneRow(3);
        Assert.Equal("0,3 1,3", Selected());
        b.SelectOneFlower(2, 0);
        Assert.Equal("2,0", Selected());
        // Selecting from an empty cell selects nothing and clears every flag and tint left by the
        // earlier calls.
        b.SelectSameFlowers(5, 5);
        Assert.Equal("", Selected());
        Assert.DoesNotContain(b.GetAllFlowerObjects(), f => f.isSelectedByItem || f.GetComponent<SpriteRenderer>().color != Color.white);
    }

    [Fact]
    public void Board_SameColourCountsWildcardsAndFlowerCountWeighsScoreFlowers()
    {
        GameBoard b = NewBoard();
        F(0, 0);
        F(1, 0, C.red, K.score, Bn.score_bonus_1);
        F(2, 0, C.pink, K.score, Bn.score_bonus_2);
        F(3, 0, C.all, K.score, Bn.score_bonus_3);
        F(4, 0, C.red, K.coin, Bn.coin_bonus_10);

        // Red matches red even when one is a score flower, pink matches the all-colour wildcard,
        // and an empty cell matches nothing.
        Assert.True(b.IsSameFlowerColor(0, 0, 1, 0));
        Assert.False(b.IsSameFlowerColor(0, 0, 2, 0));
        Assert.True(b.IsSameFlowerColor(2, 0, 3, 0));
        Assert.False(b.IsSameFlowerColor(0, 0, 5, 5));
        // In placement order, the plain flower counts 1, the score flowers with bonus 1, 2 and 3
        // count 2, 3 and 4, and the coin flower counts 1, making 11.
        Assert.Equal(1 + 2 + 3 + 4 + 1, b.GetFlowerCount());
    }

    [Fact]
    public void Board_SwingWithFewerThanFourFlowersSwingsThemAllAndAnyFlowerCanSwing()
    {
        GameBoard b = NewBoard();
        // Swinging an empty board must simply do nothing.
        b.RandomSwing();
        F(0, 0);
        F(3, 3);
        F(6, 6);
        b.RandomSwing();
        Assert.Equal(3, Swung());

        F(6, 5);
        // Animator states are cleared once, then 40 rounds run without clearing, so a flower
        // counts if any round swung it; all four are expected, so none is left out by the random
        // choice.
        b.GetAllFlowerObjects().ForEach(f => f.GetComponent<Animator>().Rebind());
        for (int i = 0; i < 40; i++) b.RandomSwing();
        Assert.Equal(4, Swung());
    }

    [Fact]
    public void J19_PathGoesAroundABlockedCellStartLeftOutEndIncluded()
    {
        NewBoard();
        F(0, 0);
        O(1, 0, OT.thistle);

        // Cells are numbered row * 7 + col, so 7, 8, 9, 2 are 0,1, 1,1, 2,1 and the end cell 2,0:
        // the path steps down around the thistle at 1,0, leaves out the start cell and includes
        // the target.
        Assert.Equal(new[] { 7, 8, 9, 2 }, PathManager.FindPathArray(0, 0, 2, 0, false));
    }

    [Fact]
    public void Path_NullWhenSameCellOrUnreachableAndStraightWhenUnlimited()
    {
        NewBoard();
        F(0, 0);
        O(1, 0, OT.thistle);
        O(5, 6, OT.thistle);
        O(6, 5, OT.thistle);
        F(3, 3);

        // A path to the same cell gives null, as does a path to 6,6, which is walled off by
        // thistles, or to 3,3, which is occupied.
        Assert.Null(PathManager.FindPathArray(0, 0, 0, 0, false));
        Assert.Null(PathManager.FindPathArray(0, 0, 6, 6, false));
        Assert.Null(PathManager.FindPathArray(0, 0, 3, 3, false));
        // With the last argument true, the path runs straight through the thistle at 1,0, giving
        // 1, 2.
        Assert.Equal(new[] { 1, 2 }, PathManager.FindPathArray(0, 0, 2, 0, true));
        Assert.Equal(new[] { 7 }, PathManager.FindPathArray(0, 0, 0, 1, false));
    }

    [Theory]
    [InlineData(3, 0, "1 2 3")]
    [InlineData(0, 5, "4 8 12 16 20")]
    public void Path_RunsAlongBothSidesOfANonSquareBoard(int endCol, int endRow, string expected)
    {
        // On a 4 by 6 board the numbering uses width 4, so the path along row 0 to 3,0 gives 1 2
        // 3, and the path down column 0 to row 5 gives 4, 8, 12, 16, 20.
        NewBoard(4, 6);
        F(0, 0);

        Assert.Equal(expected, string.Join(" ", PathManager.FindPathArray(0, 0, endCol, endRow, false)));
    }

    [Fact]
    public void J20_LineOfFourIsRemovedScoredAndThreeFlowersSpawn()
    {
        Rules();
        for (int c = 0; c < 4; c++) F(c, 2);
        // The pink flower ends the run at four, so only the four red cells are removed.
        F(4, 2, C.pink);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal(GamePlaySetting.MatchResult_Type.IsMatched, GamePlaySetting.match_result);
        Assert.Equal("0,2 1,2 2,2 3,2", Removed());
        // Four flowers at 30 each give 120, with nothing added for a line of four.
        Assert.Equal(120, GamePlaySetting.play_score);
        Assert.Equal(4, GamePlaySetting.GetFlowerCount(C.red));
        Assert.Equal(3, NewFlowers().Count);
    }

    [Theory]
    [InlineData(0, 2, 1, 0, MatchLine.LineType.LT_HORZ, false)]
    [InlineData(3, 0, 0, 1, MatchLine.LineType.LT_VERT, false)]
    [InlineData(0, 0, 1, 1, MatchLine.LineType.LT_DIAG1, false)]
    [InlineData(6, 0, -1, 1, MatchLine.LineType.LT_DIAG2, false)]
    [InlineData(0, 2, 1, 0, MatchLine.LineType.LT_HORZ, true)]
    [InlineData(3, 0, 0, 1, MatchLine.LineType.LT_VERT, true)]
    [InlineData(0, 0, 1, 1, MatchLine.LineType.LT_DIAG1, true)]
    [InlineData(6, 0, -1, 1, MatchLine.LineType.LT_DIAG2, true)]
    public void Rule_LinesMatchInEachDirectionWithWildcardsAndBreakOnNonPickable(int col, int row, int dx, int dy, MatchLine.LineType type, bool broken)
    {
        Rules();
        // Four cells in one direction, with a bunch wildcard second; in the broken rows a
        // non-pickable flower replaces the third cell.
        F(col, row);
        F(col + dx, row + dy, C.all, K.bunch);
        F(col + 2 * dx, row + 2 * dy, broken ? C.non_pickable : C.red);
        F(col + 3 * dx, row + 3 * dy);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        // The non-pickable flower splits the four into runs of two and one, too short even with
        // the wildcard, so nothing is matched, removed or scored.
        if (broken)
        {
            Assert.Empty(GamePlaySetting.matchLines);
            Assert.Equal(GamePlaySetting.MatchResult_Type.IsNotMatched, GamePlaySetting.match_result);
            Assert.Equal("", Removed());
            Assert.Equal(0, GamePlaySetting.play_score);
            return;
        }
        MatchLine line = Assert.Single(GamePlaySetting.matchLines);
        Assert.Equal((type, col, row, 4), (line.lineType, line.startCol, line.startRow, line.count));
        Assert.Equal(Join(Enumerable.Range(0, 4).Select(i => (col + dx * i) + "," + (row + dy * i))), Removed());
        // The wildcard takes the line's colour: it was placed as all but reads red after the rule.
        Assert.Equal(C.red, B.GetFlowerObject(col + dx, row + dy).flower.colorType);
        // 4 * 30 + 30 = 150, which is 30 more than the plain line of four in J20 scores; the only
        // difference from that line is the bunch flower.
        Assert.Equal(4 * 30 + 30, GamePlaySetting.play_score);
    }

    [Theory]
    [InlineData(5, 2, K.bunch, C.all, 50)]
    [InlineData(6, 3, K.stem, C.red, 100)]
    [InlineData(7, 3, K.bomb, C.none, 200)]
    [InlineData(8, 4, K.bomb, C.none, 240)]
    public void Rule_LongLinesSpawnTheirSpecialFlowerAndLengthBonus(int length, int spawnCol, K kind, C color, int bonus)
    {
        Rules(8, 8);
        // The whole run on row 3 matches; for six cells the score is 6 * 30 + 100 = 280, and a red
        // stem appears at 3,3, since spawnCol equals length / 2 in integer division in every data
        // row.
        for (int c = 0; c < length; c++) F(c, 3);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal(30 * length + bonus, GamePlaySetting.play_score);
        Assert.Equal(length, GamePlaySetting.play_max_line);
        Flower special = Assert.Single(NewFlowers(), f => f.flowerKind != K.general);
        Assert.Equal((spawnCol, 3, kind, color), (special.col, special.row, special.flowerKind, special.colorType));
        // The new flowers, the special one included, are expected at four distinct cells.
        Assert.Equal(4, NewFlowers().Select(f => f.col * 10 + f.row).Distinct().Count());
    }

    [Fact]
    public void Rule_CrossingLinesScoreTheirDirectionsAndSpawnAPollenSac()
    {
        Rules();
        // Ten flowers form a row along row 3, a column down column 3 and a diagonal from 0,0, each
        // four long and all meeting at 3,3.
        for (int i = 0; i < 4; i++)
        {
            F(i, 3);
            if (i < 3) F(3, i);
            if (i < 3) F(i, i);
        }

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal(3, GamePlaySetting.matchLines.Count);
        Assert.Equal(3, GamePlaySetting.play_max_direction);
        // Ten distinct cells at 30 each make 300, plus 600 more for a match in three directions.
        Assert.Equal(10 * 30 + 600, GamePlaySetting.play_score);
        Flower sac = Assert.Single(NewFlowers(), f => f.flowerKind == K.pollen_sac);
        Assert.Equal(C.red, sac.colorType);
        Assert.Contains(sac.col + "," + sac.row, Removed().Split(' '));
    }

    [Fact]
    public void Rule_StemBombAndPollenSacChain()
    {
        Rules();
        // Only the row-0 flowers form a line; the other expected removals sit in column 1 below
        // the stem (1,2 and 1,4) and beside the bomb at 1,4 (0,4 and 2,5), and the yellow flower
        // next to the pollen sac at 2,5 turns pink.
        F(0, 0);
        F(1, 0, C.red, K.stem);
        F(2, 0);
        F(3, 0);
        F(1, 2, C.pink);
        F(1, 4, C.none, K.bomb);
        F(0, 4, C.white);
        F(2, 5, C.pink, K.pollen_sac);
        F(3, 6, C.yellow);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal("0,0 0,4 1,0 1,2 1,4 2,0 2,5 3,0", Removed());
        Assert.Equal("3,6=general/pink/none", Changed());
        // Eight cells are removed, but the expected score counts only seven of them at 30 each.
        Assert.Equal(7 * 30, GamePlaySetting.play_score);
        foreach (ST source in new[] { ST.general, ST.stem_flower, ST.item_bomb, ST.item_pollen_sac })
            Assert.Contains(GamePlaySetting.removeCellGroupList, g => g.sourceType == source);
    }

    [Fact]
    public void Rule_ThistlesSeedsBudsAndVinesReactToALine()
    {
        Rules();
        // The bud and the vine count toward the line of four but are turned into plain red flowers
        // instead of being removed; the thistle at 0,1 next to the line goes, and the seed at 3,1
        // becomes plain red; only the two removed flowers score, 2 * 30 = 60.
        F(0, 0);
        F(1, 0, C.red, K.flower_bud);
        F(2, 0, C.red, K.vine);
        F(3, 0);
        O(0, 1, OT.thistle);
        F(3, 1, C.none, K.flower_seed);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal("0,0 0,1 3,0", Removed());
        Assert.Equal("1,0=general/red/none 2,0=general/red/none 3,1=general/red/none", Changed());
        Assert.Equal(60, GamePlaySetting.play_score);
    }

    [Fact]
    public void Rule_CoinsDiamondsScoreFlowersAndFairiesAreCredited()
    {
        Rules();
        JSManager js = Singleton<JSManager>.Instance;
        // Totals are read before the rule runs, so the assertions check only what this line adds
        // to the coins and crystals.
        int coins = js.getCoins(), crystals = js.getCrystals();
        F(0, 0, C.red, K.coin, Bn.coin_bonus_50);
        F(1, 0, C.red, K.fairy, Bn.diamond_bonus_1);
        F(2, 0, C.red, K.score, Bn.score_bonus_2);
        F(3, 0);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal((coins + 50, crystals + 1), (js.getCoins(), js.getCrystals()));
        Assert.Equal((50, 1), (GamePlaySetting.play_coin, GamePlaySetting.play_diamond));
        // Red count 6 follows the weights from the board test: 1 for the coin, 1 for the fairy, 3
        // for score bonus 2 and 1 for the plain flower; the score is 6 * 30 plus 60 more.
        Assert.Equal(6, GamePlaySetting.GetFlowerCount(C.red));
        Assert.Equal(6 * 30 + 60, GamePlaySetting.play_score);
    }

    [Theory]
    [InlineData(1, 150)]
    [InlineData(5, 600)]
    public void Rule_ComboAddsItsBonus(int combo, int bonus)
    {
        Rules();
        // A plain line of four scores 120, so only the combo bonus changes between the rows: 150
        // for combo 1 and 600 for combo 5.
        GamePlaySetting.play_combo = combo;
        for (int c = 0; c < 4; c++) F(c, 0);

        Singleton<RuleManager>.Instance.ApplyGameRule();

        Assert.Equal(120 + bonus, GamePlaySetting.play_score);
    }

    [Theory]
    [InlineData(7, 7, "", false, 3)]
    [InlineData(7, 7, "", true, 3)]
    [InlineData(7, 7, "P", true, 0)]
    [InlineData(3, 2, "TGTP", false, 2)]
    public void Rule_NewFlowersFillFreeCellsOnlyAndAnEmptyBoardRefills(int cols, int rows, string cells, bool useItem, int spawned)
    {
        Rules(cols, rows);
        // cells fills the board row by row from 0,0; on 3 by 2, TGTP puts thistles at 0,0 and 2,0,
        // grass at 1,0 and a pink flower at 0,1, leaving only 1,1 and 2,1 empty, so two flowers
        // spawn though three are asked for.
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i] == 'P') F(i % cols, i / cols, C.pink);
            else O(i % cols, i / cols, cells[i] == 'T' ? OT.thistle : OT.grass);
        }

        // With an item used and a flower already on the board, no flowers spawn; an empty board
        // gets three either way.
        Singleton<RuleManager>.Instance.ApplyGameRule(useItem);

        Assert.Equal(GamePlaySetting.MatchResult_Type.IsNotMatched, GamePlaySetting.match_result);
        Assert.Equal(spawned, NewFlowers().Count);
        Assert.Equal(spawned, NewFlowers().Select(f => f.col * 10 + f.row).Distinct().Count());
        // The cells of the new flowers are still empty after the call, so the rule only lists the
        // new flowers and does not place them on the board.
        Assert.All(NewFlowers(), f => Assert.True(B.IsEmptyCell(f.col, f.row) && f.flowerKind == K.general && f.colorType == C.red));
    }

    [Fact]
    public void Rule_AnyFreeCellCanGetTheNewFlower()
    {
        Rules(3, 1);
        F(0, 0, C.pink);
        // With one new flower per call and the board left unchanged between calls, 40 calls are
        // expected to pick each of the two free cells at least once.
        GamePlaySetting.appearCount = 1;
        HashSet<string> spawnedAt = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            Singleton<RuleManager>.Instance.ApplyGameRule();
            spawnedAt.Add(Join(NewFlowers().Select(f => f.col + "," + f.row)));
        }

        Assert.Equal("1,0 2,0", Join(spawnedAt));
    }

    static void ItemBoard()
    {
        // This is the shared layout for the item tests: red flowers at 0,0 and 1,3, red score
        // flowers at 1,0 and 6,6, pink at 2,0, yellow at 2,3, a non-pickable flower at 4,0 and a
        // thistle at 0,1.
        Rules();
        F(0, 0);
        F(1, 0, C.red, K.score, Bn.score_bonus_1);
        F(2, 0, C.pink);
        F(4, 0, C.non_pickable);
        O(0, 1, OT.thistle);
        F(1, 3);
        F(2, 3, C.yellow);
        F(6, 6, C.red, K.score, Bn.score_bonus_3);
    }

    [Fact]
    public void J21_RemoveOneFlowerItemRemovesOnlyThatFlowerAndScoresIt()
    {
        ItemBoard();

        // Only the chosen cell goes, it scores 30, and no new flowers follow an item.
        Singleton<RuleManager>.Instance.ApplyGameRule_UseItem(B.GetCell(0, 0), GameItem.ItemType.remove_one_flower);

        Assert.Equal("0,0", Removed());
        Assert.Equal(30, GamePlaySetting.play_score);
        Assert.Empty(NewFlowers());
    }

    [Theory]
    [InlineData(GameItem.ItemType.scissor_flower, 0, 0, C.none, "0,0 0,1 1,0 2,0 4,0", "", 120)]
    [InlineData(GameItem.ItemType.bomb_item, 0, 0, C.none, "0,0 0,1 1,0 1,3 6,6", "", 240)]
    [InlineData(GameItem.ItemType.bomb_item, 4, 0, C.none, "", "", 0)]
    [InlineData(GameItem.ItemType.count_plus_item, 0, 0, C.none, "",
        "0,0=score/red/score_bonus_1 1,0=score/red/score_bonus_2 1,3=score/red/score_bonus_1 6,6=score/red/score_bonus_3", 0)]
    [InlineData(GameItem.ItemType.pollen_sac, 1, 1, C.yellow, "",
        "0,0=general/yellow/none 1,0=score/yellow/score_bonus_1 2,0=general/yellow/none", 0)]
    [InlineData(GameItem.ItemType.bomb, 1, 1, C.none, "0,0 0,1 1,0 2,0", "", 120)]
    [InlineData(GameItem.ItemType.more_flower_after_end, 0, 0, C.none, "0,0 0,1 1,0 1,3 2,0 2,3 4,0 6,6", "", 300)]
    public void Item_EachTypeRemovesRecoloursOrUpgradesTheRightCells(GameItem.ItemType item, int col, int row, C color, string removed, string changed, int score)
    {
        ItemBoard();

        // The colour argument matters only for the pollen sac row, which turns the three flowers
        // next to 1,1 yellow; the scores match 30 per weight unit with the non-pickable flower at
        // 4,0 adding nothing, for example the bomb at 1,1 takes 1 + 2 + 1 = 4 units, which gives
        // 120.
        Singleton<RuleManager>.Instance.ApplyGameRule_UseItem(B.GetCell(col, row), item, color);

        Assert.Equal(removed, Removed());
        Assert.Equal(changed, Changed());
        Assert.Equal(score, GamePlaySetting.play_score);
    }

    [Fact]
    public void Item_BombOnABombBesideAnotherFiresEachOnce()
    {
        Rules();
        // Two bombs side by side test that a chain does not fire the same bomb twice.
        F(3, 3, C.none, K.bomb);
        F(4, 3, C.none, K.bomb);

        Singleton<RuleManager>.Instance.ApplyGameRule_UseItem(B.GetCell(3, 3), GameItem.ItemType.bomb);

        // Exactly one bomb group per cell, in this order, shows that each bomb fired once: first
        // the one the item hit, then its neighbour.
        Assert.Equal(new[] { "3,3", "4,3" }, GamePlaySetting.removeCellGroupList.Where(g => g.sourceType == ST.item_bomb).Select(g => g.col + "," + g.row));
        Assert.Equal("3,3 4,3", Removed());
    }
}
