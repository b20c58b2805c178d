// Reminders, pause and level-start dialogs, the play item button and the small widgets, driven as the engine drives them.
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using Heyzap;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogWidgetTests
{
    /// <summary>
    /// Center is the press point that the tap tests expect to land on world origin under the camera
    /// from NewCamera, so a plus button or GeneralButton placed at Vector3.zero is hit there; Off
    /// is a screen point away from those buttons.
    /// </summary>
    static readonly Vector3 Center = new Vector3(540, 960, 0), Off = new Vector3(100, 100, 0);

    /// <summary>
    /// Creates a bare GameObject and parents it under parent when one is given, so that childCount
    /// and GetComponentsInChildren on the parent see it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Creates a new named object carrying one component of type T and returns that component,
    /// which callers wire into the fields under test.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    /// <summary>
    /// Simulates one tap over two engine frames: the first frame sees the press and the second sees
    /// the release. Passing different points lets a test press on one spot and release on another,
    /// which shows whether a button acts on the press, on the release or only on both.
    /// </summary>
    static void Tap(Vector3 press, Vector3 release)
    {
        Input.SetMouseForFrame(press, true, false);
        EngineHost.RunFrames(1);
        Input.SetMouseForFrame(release, false, true);
        EngineHost.RunFrames(1);
    }

    /// <summary>
    /// Brings the coin balance to exactly coins by adding the difference, which is negative when
    /// the wallet holds more; for example, holding 200 and asking for 49 adds -151.
    /// </summary>
    static void SetCoins(JSManager js, int coins) { js.addCoins(coins - js.getCoins(), false); }

    /// <summary>
    /// Places the camera at z = -10 so objects at z = 0 lie in front of it; the anchor and tap
    /// tests depend on this camera's view of the origin.
    /// </summary>
    static Camera NewCamera()
    {
        Camera cam = Make<Camera>("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>
    /// Builds the pause dialog with its two toggles as children and leaves it inactive, so only
    /// ShowDialog can switch it on.
    /// </summary>
    static PauseDialogScript NewPauseDialog()
    {
        PauseDialogScript d = Make<PauseDialogScript>("PauseDialog");
        d.musicMuteButton = Make<UIToggle>("Music", d.gameObject);
        d.soundMuteButton = Make<UIToggle>("Sound", d.gameObject);
        d.gameObject.SetActive(false);
        return d;
    }

    /// <summary>
    /// Wires every field PlayLevelDialog reads. The three TextMeshPro children under the target
    /// panel are the slots for goal texts, so a level with two goals leaves the third slot empty.
    /// </summary>
    static PlayLevelDialog NewLevelDialog()
    {
        PlayLevelDialog d = Make<PlayLevelDialog>("PlayLevelDialog");
        GameObject g = d.gameObject;
        d.target_panel = Make<TargetPanel>("Targets", g);
        for (int i = 0; i < 3; i++) Make<TextMeshPro>("Target" + i, d.target_panel.gameObject);
        d.levelText = Make<TextMeshPro>("Level", g);
        d.scoreText = Make<TextMeshPro>("Score", g);
        d.coinText = Make<TextMeshPro>("Coin", g);
        d.errorText = Make<TextMeshPro>("Error", g);
        d.luckyItemDescription = Make<TextMeshPro>("Lucky", g);
        d.particleSlot = Obj("Slot", g);
        d.luckyTipObject = Obj("Tip", g);
        d.starObjects = Enumerable.Range(0, 3).Select(i => Obj("Star" + i, g)).ToArray();
        return d;
    }

    /// <summary>
    /// Prepares a level 1 dialog: sets the coins, caps maxLevel at 1, stores a play record of 1500
    /// with the given star count, loads level 1, optionally strips its flower goals, then opens the
    /// dialog. The record is saved before OpenDialog so that the star objects can reflect it.
    /// </summary>
    static PlayLevelDialog OpenLevel1(int coins, int star, bool withGoals)
    {
        JSManager js = TestWorld.StartUp();
        SetCoins(js, coins);
        GameSetting.maxLevel = 1;
        Singleton<GameManager>.Instance.SaveLevelPlayRecord(1, 1500, star);
        LevelManager.Instance().LoadLevelData(1);
        LevelData level = LevelManager.Instance().levelData;
        // Without flower goals the dialog shows the score goal instead of the goal targets.
        if (!withGoals) level.flowerGoals.Clear();
        PlayLevelDialog d = NewLevelDialog();
        // Kept inactive so the test can see OpenDialog itself activate the dialog.
        d.gameObject.SetActive(false);
        d.OpenDialog(level);
        return d;
    }

    /// <summary>
    /// Reads which star objects are on, in order; a stored record of 2 stars gives true, true,
    /// false.
    /// </summary>
    static bool[] Stars(PlayLevelDialog d) { return d.starObjects.Select(s => s.activeSelf).ToArray(); }

    // The game scene for the item buttons: start-up, 5 of each item, a board of n flowers, a camera and the play manager.
    static GamePlayManager ItemScene(int flowers)
    {
        JSManager js = TestWorld.StartUp();
        SetCoins(js, 200);
        // Item stock is loaded before any button exists; tests then zero the counts that must be
        // out of stock.
        Singleton<GameManager>.Instance.LoadGameItems();
        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(7, 7);
        // Flowers fill row 0, columns 0 to flowers - 1. The count matters because an item button
        // stays dimmed with fewer than four flowers on the board.
        for (int i = 0; i < flowers; i++) GamePlaySetting.gameBoard.AddFlowerObject(Make<FlowerObject>("Flower" + i), i, 0);
        NewCamera();
        GamePlayManager gpm = Make<GamePlayManager>("GamePlayManager");
        gpm.coinText = Make<TextMeshPro>("Coins");
        gpm.purchaseCoinDialog = Make<PurchaseDialog>("CoinDialog");
        // The coin dialog starts hidden so a tap that cannot be paid for is seen opening it.
        gpm.purchaseCoinDialog.gameObject.SetActive(false);
        return gpm;
    }

    /// <summary>
    /// The plus collider is tagged PlusButton and placed at the world point at, so a tap on that
    /// point's screen position hits this button's plus.
    /// </summary>
    static PlayItemButton NewItemButton(GameItem.ItemType type, Vector3 at)
    {
        PlayItemButton b = Make<PlayItemButton>("Item" + type);
        b.item_type = type;
        b.backgroundImage = Make<SpriteRenderer>("Back", b.gameObject);
        b.currentCount = Make<TextMeshPro>("Count", b.gameObject);
        b.plusButton = Make<BoxCollider2D>("Plus", b.gameObject).gameObject;
        b.plusButton.tag = "PlusButton";
        b.plusButton.transform.position = at;
        b.PriceBar = Obj("PriceBar", b.gameObject);
        b.PriceText = Make<TextMeshPro>("Price", b.PriceBar);
        return b;
    }

    /// <summary>
    /// Reads the alpha of the background material; the tests expect 0.5 while the item can't be
    /// used and 1 once it can.
    /// </summary>
    static float Alpha(PlayItemButton b) { return b.backgroundImage.GetComponent<Renderer>().material.color.a; }

    [Fact]
    public void J13_PauseSchedulesRemindersAndResumeCancelsThem()
    {
        TestWorld.StartUp();
        GameSetting.heart = 4;
        // The last heart loss is set 150.5 seconds in the past, and the expected delays below are
        // measured from that moment rather than from a fresh loss.
        GameSetting.loseTime = DateTime.Now.AddSeconds(-150.5);
        // Sending the app to the background schedules the reminders; bringing it back clears them.
        EngineHost.SendApplicationPause(true);
        var s = ELANManager.Scheduled;
        // After the heart reminder and the cats reminder, the remaining seven land on whole days,
        // 86400 seconds apart, from one day up to 604800 seconds (seven days).
        Assert.Equal(new[] { 450, 14850, 86400, 172800, 259200, 345600, 432000, 518400, 604800 }, s.Select(n => n.delay));
        Assert.Equal("You have a new heart. Come back and play!", s[0].message);
        Assert.Equal("The cats miss you. Come back and play!", s[1].message);
        Assert.Equal("The cats are waiting for you. Come back and play!", s[3].message);
        Assert.Equal("It has been a week. The cats miss you!", s[8].message);
        EngineHost.SendApplicationPause(false);
        Assert.Empty(ELANManager.Scheduled);
    }

    [Theory]
    [InlineData(0, 2850, "Your hearts are full. Come back and play!")]
    [InlineData(5, 14850, "The cats miss you. Come back and play!")]
    public void Reminder_HeartReminderFollowsTheHearts(int hearts, int firstDelay, string firstText)
    {
        TestWorld.StartUp();
        GameSetting.heart = hearts;
        GameSetting.loseTime = DateTime.Now.AddSeconds(-150.5);
        EngineHost.SendApplicationPause(true);
        // With 5 hearts no heart reminder is queued, which leaves 8; with 0 hearts there are 9.
        Assert.Equal(hearts == 5 ? 8 : 9, ELANManager.Scheduled.Count);
        // With 0 hearts the first message says the hearts are full; with 5 hearts the list starts
        // with the cats reminder at 14850, the delay it has in second place in the 4-heart case.
        Assert.Equal((firstDelay, firstText), (ELANManager.Scheduled[0].delay, ELANManager.Scheduled[0].message));
    }

    [Fact]
    public void J14_PauseDialogTogglesBannerLockReachesPlayAndMuteSurvivesRestart()
    {
        JSManager js = TestWorld.StartUp();
        GameManager gm = Singleton<GameManager>.Instance;
        GameSetting.heart = 3;
        // Both managers exist so that resume and exit take the GamePlayManager path; the next test
        // leaves this one out to reach the bonus path.
        Make<GamePlayManager>("GamePlayManager");
        Make<BonusPlayManager>("BonusPlayManager");
        PauseDialogScript d = NewPauseDialog();
        // Opening the pause dialog is expected to show the banner, allow banners and lock level
        // select, all in one step.
        d.ShowDialog();
        Assert.True(d.gameObject.activeSelf && HZBannerAd.IsShowing && js.canShowBanner && gm.isDisableLevelSelect);
        // The pause flag is set by hand, and resuming must clear it.
        GamePlaySetting.isPaused = true;
        d.ResumeButton_Clicked();
        Assert.False(GamePlaySetting.isPaused);
        Assert.False(d.gameObject.activeSelf || HZBannerAd.IsShowing || js.canShowBanner || gm.isDisableLevelSelect);
        d.ShowDialog();
        // Leaving a normal play costs one heart (3 to 2) and enters the level select scene in
        // enter_status.
        d.ExitGame_Clicked();
        Assert.Equal(2, GameSetting.heart);
        Assert.Equal(GameManager.LevelSelectStatus.enter_status, gm.level_select_status);
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);

        d.ShowDialog();
        // Both toggles start off because the saved mute settings are off after StartUp.
        Assert.False(d.musicMuteButton.value || d.soundMuteButton.value);
        d.musicMuteButton.value = true;
        // The music toggle mutes only the playlists; the mixer stays on until the sound toggle is
        // used.
        d.OnMuteCheck();
        Assert.True(MasterAudio.PlaylistsMuted && !MasterAudio.MixerMuted);
        d.soundMuteButton.value = true;
        d.OnMuteSound();
        Assert.True(MasterAudio.MixerMuted);
        // Across both toggles only one click sound is recorded.
        Assert.Equal(new[] { "button_click" }, MasterAudio.PlayedSounds);

        // Clearing the in-memory mute flags and the MasterAudio state after Reset means that
        // anything muted by the ShowDialog below must come from saved settings.
        EngineHost.Reset();
        GameSetting.isMuteMusic = GameSetting.isMuteSoundEffect = false;
        MasterAudio.PlaylistsMuted = MasterAudio.MixerMuted = false;
        d = NewPauseDialog();
        d.ShowDialog();
        Assert.True(d.musicMuteButton.value && d.soundMuteButton.value && MasterAudio.PlaylistsMuted && MasterAudio.MixerMuted);
        d.musicMuteButton.value = false;
        d.OnMuteCheck();
        // Reloading the saved settings shows that the music unmute was stored while the earlier
        // sound mute still holds.
        GameSetting.LoadEnvSetting();
        Assert.True(!MasterAudio.PlaylistsMuted && !GameSetting.isMuteMusic && GameSetting.isMuteSoundEffect);
    }

    [Fact]
    public void PauseDialog_WithoutGamePlayManagerResumeAndExitReachBonusManager()
    {
        TestWorld.StartUp();
        GameSetting.heart = 3;
        // Only the bonus manager exists, so resume and exit go through the bonus path.
        Make<BonusPlayManager>("BonusPlayManager");
        PauseDialogScript d = NewPauseDialog();
        GamePlaySetting.isPaused = true;
        d.ResumeButton_Clicked();
        Assert.False(GamePlaySetting.isPaused);
        // Leaving bonus play keeps the hearts at 3 and sets end_bonus_play_status instead of
        // enter_status.
        d.ExitGame_Clicked();
        Assert.Equal(GameManager.LevelSelectStatus.end_bonus_play_status, Singleton<GameManager>.Instance.level_select_status);
        Assert.Equal(3, GameSetting.heart);
        Assert.Equal("LevelSelectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J15_OpenDialogShowsLevelAndEscapeClosesIt()
    {
        // Opens the dialog with 200 coins, a saved record of 2 stars and the flower goals kept.
        PlayLevelDialog d = OpenLevel1(200, 2, true);
        Assert.True(d.gameObject.activeSelf && HZBannerAd.IsShowing);
        Assert.Equal("Level 1", d.levelText.text);
        // Level 1 has two flower goals, so the third target slot stays empty.
        Assert.Equal(new[] { "red x10", "pink x10", "" }, d.target_panel.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));
        Assert.False(d.scoreText.gameObject.activeSelf || d.errorText.gameObject.activeSelf);
        // The coin text shows the play cost of 50, not the 200 held; the next test puts 49 coins
        // just below that cost.
        Assert.Equal("50", d.coinText.text);
        Assert.Equal(new[] { true, true, false }, Stars(d));
        // Setting the lock and running a frame shows that the dialog does not close on its own;
        // only the Escape key-up frame closes it.
        Singleton<GameManager>.Instance.isDisableLevelSelect = true;
        EngineHost.RunFrames(1);
        Assert.True(d.gameObject.activeSelf);
        Input.SetKeyUpForFrame(KeyCode.Escape);
        EngineHost.RunFrames(1);
        // Closing hides the dialog and the banner, clears the level select lock and plays a single
        // POP sound.
        Assert.False(d.gameObject.activeSelf || HZBannerAd.IsShowing || Singleton<GameManager>.Instance.isDisableLevelSelect);
        Assert.Equal(new[] { "POP" }, MasterAudio.PlayedSounds);
    }

    [Theory]
    [InlineData(49, 3, "Not enough coins", new[] { true, true, true })]
    [InlineData(50, 0, null, new[] { false, false, false })]
    public void LevelDialog_ScoreGoalCoinWarningAndStars(int coins, int star, string warning, bool[] stars)
    {
        // With the flower goals stripped, the score goal of 1000 is shown in place of the targets.
        PlayLevelDialog d = OpenLevel1(coins, star, false);
        Assert.True(d.scoreText.gameObject.activeSelf);
        Assert.Equal("1000", d.scoreText.text);
        // 49 coins is one short of the 50 cost and brings up the warning, while exactly 50 does
        // not, so the check is coins below the cost.
        Assert.Equal(warning != null, d.errorText.gameObject.activeSelf);
        if (warning != null) Assert.Equal(warning, d.errorText.text);
        // The stars follow the saved record: 3 lights every star and 0 lights none.
        Assert.Equal(stars, Stars(d));
    }

    [Fact]
    public void LevelDialog_LuckyBoxShowsBoostDescriptionThenItsEffect()
    {
        TestWorld.StartUp();
        PlayLevelDialog d = NewLevelDialog();
        // The description is set at once, while the tip and the particle effect wait for the next
        // frame.
        d.UseLuckyBox(GameItem.BoostItemType.more_move);
        Assert.Equal("One more move", d.luckyItemDescription.text);
        Assert.False(d.luckyTipObject.activeSelf);
        Assert.Equal(0, d.particleSlot.transform.childCount);
        EngineHost.RunFrames(1);
        Assert.True(d.luckyTipObject.activeSelf);
        Transform effect = d.particleSlot.transform.GetChild(0);
        // The effect is placed half a unit below the slot.
        Assert.True(effect.localPosition == new Vector3(0, -0.5f, 0));
        // The effect starts playing one frame after it is created.
        EngineHost.RunFrames(1);
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void J24_OutOfStockShowsPriceAndPlusBuysWithCoins()
    {
        GamePlayManager gpm = ItemScene(4);
        // Emptying this item's stock turns the button into a purchase button.
        GameSetting.owned_items[(int)GameItem.ItemType.remove_one_flower].item_count = 0;
        PlayItemButton b = NewItemButton(GameItem.ItemType.remove_one_flower, Vector3.zero);
        // One frame lets the button read the stock and the board.
        EngineHost.RunFrames(1);
        Assert.True(b.plusButton.activeSelf && b.PriceBar.activeSelf && !b.currentCount.gameObject.activeSelf && !b.isEnable);
        Assert.Equal("100", b.PriceText.text);
        // The out-of-stock button is dimmed to 0.5 alpha.
        Assert.Equal(0.5f, Alpha(b));
        // Pressing off the plus and releasing on it buys nothing, so the coins stay at 200.
        Tap(Off, Center);
        Assert.Equal(200, Singleton<JSManager>.Instance.getCoins());
        // Pressing on the plus and releasing off it still buys, so the purchase acts on the press:
        // 200 minus the price of 100 leaves 100.
        Tap(Center, Off);
        Assert.Equal(100, Singleton<JSManager>.Instance.getCoins());
        Assert.Equal(1, GameSetting.GetItemCount(GameItem.ItemType.remove_one_flower));
        Assert.Equal(new[] { "button_use_coins" }, MasterAudio.PlayedSounds);
        // The play manager's coin text is refreshed in the same step as the purchase.
        Assert.Equal("100", gpm.coinText.text);
        // On the next frame the button shows the count of 1 instead of the price bar and returns
        // to full alpha.
        EngineHost.RunFrames(1);
        Assert.True(!b.plusButton.activeSelf && !b.PriceBar.activeSelf && b.currentCount.gameObject.activeSelf && b.isEnable);
        Assert.Equal("1", b.currentCount.text);
        Assert.Equal(1f, Alpha(b));
    }

    [Fact]
    public void PlayItem_ShortCoinsOpenCoinDialogAndOnlyTheTappedPlusCounts()
    {
        GamePlayManager gpm = ItemScene(4);
        GameSetting.owned_items[(int)GameItem.ItemType.remove_one_flower].item_count = 0;
        GameSetting.owned_items[(int)GameItem.ItemType.bomb_item].item_count = 0;
        // The remove_one_flower plus sits at y = 3, away from the tap, while the bomb plus sits at
        // the origin under Center.
        NewItemButton(GameItem.ItemType.remove_one_flower, new Vector3(0, 3, 0));
        NewItemButton(GameItem.ItemType.bomb_item, Vector3.zero);
        EngineHost.RunFrames(1);
        // The bomb tapped here can't be paid for from 200 coins, so the coin dialog opens with a
        // plain click sound and nothing is bought.
        Tap(Center, Center);
        Assert.True(gpm.purchaseCoinDialog.gameObject.activeSelf);
        Assert.Equal(new[] { "button_click" }, MasterAudio.PlayedSounds);
        Assert.Equal(200, Singleton<JSManager>.Instance.getCoins());
        // The untapped button's stock stays at 0, so only the plus under the press reacts.
        Assert.Equal(0, GameSetting.GetItemCount(GameItem.ItemType.remove_one_flower));
    }

    [Fact]
    public void PlayItem_StockIsDimmedUnderFourFlowers()
    {
        // Three flowers is one fewer than the four the button needs to be usable.
        ItemScene(3);
        PlayItemButton b = NewItemButton(GameItem.ItemType.scissor_flower, Vector3.zero);
        EngineHost.RunFrames(1);
        // A stock of 5 is shown, but the button stays disabled and dimmed, so the board, and not
        // only the stock, decides isEnable.
        Assert.True(b.currentCount.gameObject.activeSelf && !b.plusButton.activeSelf && !b.isEnable);
        Assert.Equal("5", b.currentCount.text);
        Assert.Equal(0.5f, Alpha(b));
    }

    [Fact]
    public void J25_ButtonTapCallsHandlerOnlyWhenPressAndReleaseHitIt()
    {
        // A fresh world without StartUp: only the camera and the two buttons exist.
        TestWorld.Fresh();
        Camera cam = NewCamera();
        int[] calls = new int[2];
        GeneralButton[] buttons = new GeneralButton[2];
        for (int i = 0; i < 2; i++)
        {
            GeneralButton b = buttons[i] = Make<GeneralButton>("Button" + i);
            b.collider = b.gameObject.AddComponent<BoxCollider2D>();
            b.buttonBackSprite = b.gameObject.AddComponent<SpriteRenderer>();
            b.camera = cam;
            // Button 0 sits at the origin and button 1 three units above it. At 192 screen pixels
            // per unit, button 1 is at screen y 960 + 3 * 192 = 1536.
            b.transform.position = new Vector3(0, 3 * i, 0);
            int k = i;
            // k copies i so each handler counts into its own slot; a lambda capturing the loop
            // variable directly would see its final value.
            b.onButtonHandler = () => calls[k]++;
        }
        EngineHost.RunFrames(1);
        // Pressing and releasing on button 0 runs its handler once and leaves button 1 untouched.
        Tap(Center, Center);
        Assert.Equal(new[] { 1, 0 }, calls);
        Input.SetMouseForFrame(Center, true, false);
        EngineHost.RunFrames(1);
        // A pressed button is tinted blue.
        Assert.True(buttons[0].buttonBackSprite.color == Color.blue);
        // Releasing over button 1 at screen y 1536 instead of over button 0 cancels the tap: no
        // handler runs and the tint returns to white.
        Input.SetMouseForFrame(new Vector3(540, 1536, 0), false, true);
        EngineHost.RunFrames(1);
        Assert.Equal(new[] { 1, 0 }, calls);
        Assert.True(buttons[0].buttonBackSprite.color == Color.white);
    }

    [Fact]
    public void Widget_CameraAnchorsLandOnEdgesStretchAndFollowResize()
    {
        TestWorld.Fresh();
        NewCamera();
        // A ScreenManager is added alongside the camera before any anchor is created.
        Make<ScreenManager>("ScreenManager");
        // A local helper that creates an anchor with a side, a stretch type, top and bottom
        // margins in pixels and a pixel height.
        CameraAnchor Anchor(CameraAnchor.AnchorSide side, CameraAnchor.StretchType stretch, float top, float bottom, int height)
        {
            CameraAnchor a = Make<CameraAnchor>("Anchor" + side);
            a.side = side;
            a.stretchType = stretch;
            a.topMarginPixel = top;
            a.bottomMarginPixel = bottom;
            a.pixelHeight = height;
            return a;
        }
        CameraAnchor topRight = Anchor(CameraAnchor.AnchorSide.TopRight, CameraAnchor.StretchType.none, 0, 0, 0);
        CameraAnchor bottomLeft = Anchor(CameraAnchor.AnchorSide.BottomLeft, CameraAnchor.StretchType.none, 0, 0, 0);
        // The offset moves the anchor in by 108 and 192 pixels, which at 192 pixels per unit is
        // 0.5625 and 1 unit, taking it from (-2.8125, -5) to (-2.25, -4).
        bottomLeft.pixelOffset = new Vector2(108, 192);
        CameraAnchor stretch = Anchor(CameraAnchor.AnchorSide.Center, CameraAnchor.StretchType.stretch, 108, 0, 1080);
        CameraAnchor shrink = Anchor(CameraAnchor.AnchorSide.Bottom, CameraAnchor.StretchType.fix, 54, 54, 1296);
        CameraAnchor keep = Anchor(CameraAnchor.AnchorSide.Top, CameraAnchor.StretchType.fix, 54, 54, 540);
        EngineHost.RunFrames(1);
        // With a camera half-height of 5 units on a 1080x1920 screen, the half-width is 5 * 1080 /
        // 1920 = 2.8125, which puts TopRight at (2.8125, 5).
        Assert.True(topRight.transform.position == new Vector3(2.8125f, 5, 0));
        Assert.True(bottomLeft.transform.position == new Vector3(-2.25f, -4, 0));
        // A 108 pixel top margin on a 1080 pixel height scales y to (1080 - 108) / 1080 = 0.9.
        Assert.True(stretch.transform.localScale == new Vector3(1, 0.9f, 1));
        // The fix anchor with a 1296 pixel height is shrunk to 0.75 and set on the bottom edge,
        // while the 540 pixel one keeps scale 1 on the top edge.
        Assert.True(shrink.transform.position == new Vector3(0, -5, 0) && shrink.transform.localScale == new Vector3(0.75f, 0.75f, 1));
        Assert.True(keep.transform.position == new Vector3(0, 5, 0) && keep.transform.localScale == Vector3.one);
        // The anchor disables itself after placing, yet a resize still moves it on the following
        // frame.
        Assert.False(topRight.enabled);
        Screen.SetResolution(1920, 1080, true);
        EngineHost.RunFrames(1);
        // After the switch to 1920x1080, the half-width becomes 5 * 1920 / 1080, about 8.889.
        Assert.Equal(5f * 1920 / 1080, topRight.transform.position.x, 4);
    }

    [Fact]
    public void Widget_DigitsScorePopupFairyAndParticles()
    {
        TestWorld.Fresh();
        GameObject digit = new GameObject("Digit");
        digit.AddComponent<SpriteRenderer>();
        // The digit prefab stays inactive and is cloned once per digit.
        digit.SetActive(false);
        ImageNumber number = Make<ImageNumber>("Number");
        // Each sprite's texture is named after its digit, so the shown string can tell which
        // sprite a child uses.
        number.numberSprites = Enumerable.Range(0, 10).Select(i => Sprite.Create(new Texture2D(1, 1) { name = i.ToString() }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
        number.prefab = digit;
        // offset is the spacing between digits; three digits centered on 0 sit at -0.5, 0 and 0.5.
        number.offset = 0.5f;
        number.number = 305;
        // Lists each child as sprite name @ local x, in child order.
        Func<string> shown = () => string.Join(" ", Enumerable.Range(0, number.transform.childCount).Select(i => number.transform.GetChild(i))
            .Select(t => t.GetComponent<SpriteRenderer>().sprite.name + "@" + t.localPosition.x));
        EngineHost.RunFrames(1);
        Assert.Equal("3@-0.5 0@0 5@0.5", shown());
        // Setting 7 rebuilds the children into a single centered digit, and the three old ones are
        // gone by the next frame.
        number.number = 7;
        EngineHost.RunFrames(1);
        Assert.Equal("7@0", shown());

        ScoreEffect popup = Make<ScoreEffect>("ScoreEffect");
        popup.scoreText = popup.gameObject.AddComponent<TextMeshPro>();
        // The popup text is the value with a plus sign.
        popup.ShowEffect(50, null);
        Assert.Equal("+50", popup.scoreText.text);
        // The popup still exists after 50 frames and has destroyed itself by frame 60; Unity's
        // overloaded == reports a destroyed object as null.
        EngineHost.RunFrames(50);
        Assert.True(popup != null);
        EngineHost.RunFrames(10);
        Assert.True(popup == null);

        TestWorld.Fresh();
        // Seeding Random makes the fairy's random waits the same on every run.
        UnityEngine.Random.InitState(3);
        FairyAnimation fairy = Make<FairyAnimation>("Fairy");
        Animator[] parts = { fairy.HeadAnimation = Make<Animator>("Head"), fairy.EyeAnimation = Make<Animator>("Eye"), fairy.WingAnimation = Make<Animator>("Wing") };
        // During the first 91 frames no part has entered an animation state.
        EngineHost.RunFrames(91);
        Assert.All(parts, p => Assert.Null(p.CurrentState));
        EngineHost.RunFrames(2000);
        // Each Animator ends up in its own state, under the names exactly as spelled here.
        Assert.Equal(new[] { "FairyMotion", "FairEye", "FairWings" }, parts.Select(p => p.CurrentState));

        GameObject fx = new GameObject("Fx");
        fx.SetActive(false);
        ParticleSystem[] systems = { fx.AddComponent<ParticleSystem>(), Make<ParticleSystem>("Sub", fx) };
        // The component is added while fx is inactive, so its start-up work runs only once fx is
        // activated.
        fx.AddComponent<CFX_ShurikenThreadFix>();
        fx.SetActive(true);
        // Right after activation, emission is off and nothing plays, on the root system and on the
        // child system alike.
        Assert.All(systems, p => Assert.False(p.emission.enabled || p.isPlaying));
        // One frame later both systems emit and play.
        EngineHost.RunFrames(1);
        Assert.All(systems, p => Assert.True(p.emission.enabled && p.isPlaying));
    }

    [Fact]
    public void Widget_PhotoMarkersAndPlayerInfo()
    {
        TestWorld.Fresh();
        GameSetting.user_first_name = "Ann";
        GameSetting.user_last_name = "Lee";
        GameSetting.user_id = "42";
        GameSetting.user_email = "ann@lee.io";
        GameSetting.user_photo_url = "http://lee.io/ann.png";
        // The player's friend info joins the first and last names with one space and carries over
        // the id, email and photo URL.
        FriendInfo me = GameSetting.virtualFrindInfoForPlayer;
        Assert.Equal(("Ann Lee", "42", "ann@lee.io", "http://lee.io/ann.png"), (me.UserName, me.user_id, me.user_email, me.user_photo_url));

        UserPhotoManager photo = Make<UserPhotoManager>("Photo");
        photo.user_photo = photo.gameObject.AddComponent<SpriteRenderer>();
        photo.LoadUserPhoto(new Vector3(1, 2, 0), me, false);
        // Loading leaves the photo object inactive; it is active again once MovePhoto has
        // finished.
        Assert.False(photo.gameObject.activeSelf);
        // With no player texture set, the sprite falls back to a 64 pixel texture named UserPhoto.
        GameSetting.userPhotoTexture = null;
        Assert.Equal(("UserPhoto", 64), (photo.user_photo.sprite.texture.name, photo.user_photo.sprite.texture.width));
        Texture2D mine = new Texture2D(32, 32);
        // A texture set afterwards is seen both by the friend info and by the sprite that was
        // already loaded.
        GameSetting.userPhotoTexture = mine;
        Assert.Same(mine, me.user_photo_texture);
        Assert.Same(mine, photo.user_photo.sprite.texture);
        photo.UpdateUserPos(new Vector3(1, 2, 0));
        // Moving from x 1 to x 3 over one second puts the photo about halfway, near x 2, after 30
        // frames, and exactly on the target by 70 frames.
        photo.MovePhoto(new Vector3(3, 2, 0), 1f);
        EngineHost.RunFrames(30);
        Assert.InRange(photo.transform.position.x, 1.9f, 2.1f);
        EngineHost.RunFrames(40);
        Assert.True(photo.transform.position == new Vector3(3, 2, 0) && photo.gameObject.activeSelf);

        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(7, 7);
        ObstacleObject obstacle = Make<ObstacleObject>("Obstacle");
        // The grid coordinates are set before the first frame, and placement happens during that
        // frame.
        obstacle.obstacle.col = 2;
        obstacle.obstacle.row = 3;
        PathMarker marker = Make<PathMarker>("Marker");
        marker.col = 4;
        marker.row = 1;
        EngineHost.RunFrames(1);
        // A cell is 5.83 / columns wide and 6.9 / rows high; column 2, row 3 on a 7x7 board gives
        // about (1.666, 2.957).
        Assert.True(obstacle.transform.localPosition == new Vector3(5.83f / 7 * 2, 6.9f / 7 * 3, 0));
        Assert.True(marker.transform.localPosition == new Vector3(5.83f / 7 * 4, 6.9f / 7, 0));
        // An 8-column board narrows the cells to 5.83 / 8 and shifts x by -0.07, while the rows
        // stay at 7.
        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(8, 7);
        EngineHost.RunFrames(1);
        Assert.True(obstacle.transform.localPosition == new Vector3(5.83f / 8 * 2 - 0.07f, 6.9f / 7 * 3, 0));
        // With no board, the marker's frame update leaves it in place even though col changed to
        // 0. Recreating the board without running a frame doesn't move it either, so the assert
        // still sees column 4 on the 8-column layout.
        GamePlaySetting.gameBoard = null;
        marker.col = 0;
        EngineHost.RunFrames(1);
        GamePlaySetting.gameBoard = GameBoard.CreateGameBoard(7, 7);
        Assert.True(marker.transform.localPosition == new Vector3(5.83f / 8 * 4 - 0.07f, 6.9f / 7, 0));
    }
}
