/*
 * Plays the game the way a player would, one test per action. Each test boots a fresh scene with
 * chosen saved prefs, then drives it with text commands through Run and Taps. It then checks game
 * fields, scene objects and the lines the game prints to the captured console. Boot writes the
 * prefs before building the scene, so a second Boot in one test keeps what the first run saved in
 * that test's prefs folder. Clearing output's string builder mid-test limits later text checks to
 * what happens after that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing a player does, played through the start's scene.
public class PlayTests : SceneTest
{
    /// <summary>
    /// With no prefs the game starts on mode 6, shown as THINKER. The right arrow is hidden because
    /// 6 is the last mode, as ModeArrows_StopAtTheEnds also shows.
    /// </summary>
    [Fact]
    public void Boot_FirstRunReadsDefaultsAndSpawnsTheMode()
    {
        Boot();

        Assert.Equal(6, game.currentGameMode);
        Assert.Equal("mOriginal", game.song);
        Assert.Equal(0, game.coins);
        Assert.Equal(new[] { "mOriginal", "mRandom" }, game.openedSongs);
        Assert.Equal(3, game.GameParts.transform.childCount);
        Assert.Equal("THINKER", scene.buttons.GameModeNameText.GetComponent<Text>().text);
        Assert.True(scene.buttons.leftChangeModeButton.activeSelf);
        Assert.False(scene.buttons.rightChangeModeButton.activeSelf);

        // openedSongs is saved as one comma-joined string, so three names give a count of 3; mode
        // 0 is shown as ORIGINAL.
        Boot("currentGameMode", "0", "coins", "30", "song", "m1", "openedSongs", "mOriginal,mRandom,m1");
        Assert.Equal(30, game.coins);
        Assert.Equal("m1", game.song);
        Assert.Equal(3, game.openedSongs.Count);
        Assert.Equal("ORIGINAL", scene.buttons.GameModeNameText.GetComponent<Text>().text);
    }

    [Fact]
    public void ChangeMode_RespawnsPartsWithTheModesBestAndPhysics()
    {
        // The best shown for a mode is read from BestScore plus that mode's number, so BestScore6
        // = 7 is what appears after moving from 5 to 6.
        Boot("currentGameMode", "5", "BestScore6", "7");

        Run("click changeGameModeRightButton");

        Assert.Equal(6, game.currentGameMode);
        Assert.Equal("THINKER", scene.buttons.GameModeNameText.GetComponent<Text>().text);
        Assert.False(scene.buttons.rightChangeModeButton.activeSelf);
        Assert.Equal("7", game.BestScoreText.text);
        // Mode 6 sets the physics sleep threshold to 0.001, and the board prefab's name carries
        // the mode number.
        Assert.Equal(0.001f, Physics.sleepThreshold);
        Assert.Equal(3, game.GameParts.transform.childCount);
        Assert.Equal("Board6(Clone)", game.nBoard.name);
        // Back on mode 5, one tap scores 1, and declining to continue reports it to the expert
        // board id, so mode 5 maps to that board.
        Run("click changeGameModeLeftButton", "click StartButton", "tap", "fall", "click NotContinueGameAfteDieButton");
        Assert.Contains("leaderboard YOUR_LEADERBOARD_EXPERT_SCORE_ID: score 1 reported", output.ToString());
    }

    [Fact]
    public void StartButton_ShowsGameplayAndStageOne()
    {
        Boot();

        Run("click StartButton");

        // UI child 0 is the menu and child 1 the gameplay panel.
        Assert.False(UI(0).activeSelf);
        Assert.True(UI(1).activeSelf);
        Assert.True(game.isGameOn);
        Assert.Equal(game.AllBlocks.transform, game.newBlock.transform.parent);
        Assert.Equal(1, game.stageNumber);
        Assert.Equal(3, game.GoalBlocks.Count);
        // At stage 1 the three goal counts sum to between 9 and 11, the same range CalcCounts must
        // give in RuleTests.
        Assert.InRange(game.GoalBlockCount_1 + game.GoalBlockCount_2 + game.GoalBlockCount_3, 9, 11);
        Assert.Equal("STAGE 1", game.StageBlock.transform.GetChild(1).GetComponent<TextMeshPro>().text);
    }

    [Fact]
    public void Tap_StacksBlocksOnAlternateSidesAndRaisesTheSpawn()
    {
        Boot("currentGameMode", "0");
        Run("click StartButton");
        // The first block spawns on the right. After two are stacked the next is back on the
        // right, because sides alternate.
        Assert.True(game.newBlock.transform.position.x > 0);

        // A tap and a Space press each stack one block, so the score is 2. BestScore follows it
        // because 2 is a new best.
        Run("tap", "space");

        Assert.Equal(2, game.Score);
        Assert.Equal("2", game.ScoreText.text);
        Assert.Equal(2, game.BestScore);
        Assert.Equal(2, scene.Stacked.Count);
        // After two blocks the right spawn point has risen to y = 1.016 and the camera has moved
        // up past 3.41.
        Assert.Equal(1.016f, game.RightSpawnPos.y, 3);
        Assert.True(game.newBlock.transform.position.x > 0);
        Assert.True(Camera.main.transform.position.y > 3.41f);
    }

    [Fact]
    public void ScoreEvents_CrystalBoardGrowthAndSleepStep()
    {
        Boot("currentGameMode", "1");
        Run("click StartButton");

        // Fifteen taps in mode 1 earn one crystal and grow the board's first child to four
        // children. They also raise the sleep threshold to 0.018, checked to four decimals.
        Taps(15);

        Assert.Equal(1, game.coins);
        Assert.Equal("+1", game.CoinsHelpText.text);
        Assert.Equal(4, game.nBoard.transform.GetChild(0).childCount);
        Assert.Equal(0.018f, Physics.sleepThreshold, 4);
    }

    [Fact]
    public void ScoreEvents_DoubleModeRemovesTwoMarkedBlocks()
    {
        Boot("currentGameMode", "3");
        Run("click StartButton");

        // Five blocks are stacked. After 1.5 seconds two marked ones are gone, leaving 3, and the
        // second cylinder exists.
        Taps(5);
        Assert.Equal(5, scene.Stacked.Count);
        Run("wait 1.5");

        Assert.Equal(3, scene.Stacked.Count);
        Assert.NotNull(game.nCylinder2);
    }

    [Fact]
    public void ThinkerStage_MatchingGoalBlocksCountDownToASaying()
    {
        Boot();
        Run("click StartButton");
        bool counted = false;

        // Taps up to 300 times until the saying appears. After each tap it looks for one pair of
        // stacked blocks that match a goal with count left, and touches them.
        for (int i = 0; i < 300 && !game.PhraseBlock.activeSelf; i++)
        {
            Run("tap");
            List<GameObject> stacked = scene.Stacked;
            int[] counts = { game.GoalBlockCount_1, game.GoalBlockCount_2, game.GoalBlockCount_3 };
            for (int a = 0; a < stacked.Count; a++)
            {
                // Clone names lose their (Clone) suffix to match a goal name. IndexOf gives -1 for
                // a block that is no goal, which the slot check skips.
                int slot = game.GoalBlocks.IndexOf(stacked[a].name.Replace("(Clone)", ""));
                // FindIndex searches only after block a, so a match has an index of at least 1 and
                // -1 means none; b > 0 tells the two apart.
                int b = stacked.FindIndex(a + 1, s => s.name == stacked[a].name);
                if (slot >= 0 && counts[slot] > 0 && b > 0)
                {
                    // touch takes 1-based positions, so a and b are shifted by one. The counts
                    // taken before the touch let the check see a drop of exactly 2, with both
                    // blocks removed.
                    Run("touch " + (a + 1) + " " + (b + 1));
                    int[] after = { game.GoalBlockCount_1, game.GoalBlockCount_2, game.GoalBlockCount_3 };
                    Assert.Equal(counts[slot] - 2, after[slot]);
                    Assert.Equal(stacked.Count - 2, scene.Stacked.Count);
                    counted = true;
                    // Only one pair is touched per tap; the loop then taps again and rescans.
                    break;
                }
            }
        }

        Assert.True(counted);
        // When the saying shows, the stage label is hidden and the first goal block's second child
        // is shown. The next tap opens stage 2.
        Assert.True(game.PhraseBlock.activeSelf);
        Assert.False(game.StageBlock.activeSelf);
        Assert.True(game.goalBlock_1.transform.GetChild(1).gameObject.activeSelf);
        Assert.NotEqual("", game.PhraseBlock.transform.GetChild(0).GetComponent<TextMeshPro>().text);
        Run("tap");
        Assert.Equal(2, game.stageNumber);
        Assert.True(game.StageBlock.activeSelf);
    }

    [Fact]
    public void MatchMode_TwoTouchingBlocksOfOneKindVanish()
    {
        Boot("currentGameMode", "4");
        Run("click StartButton");
        Taps(3);

        // Touching blocks 1 and 2 removes nothing, while 1 and 3 removes both. So in this run the
        // first and third blocks share a kind and the second does not.
        Run("touch 1 2");
        Assert.Equal(3, scene.Stacked.Count);
        Run("touch 1 3");

        Assert.Single(scene.Stacked);
    }

    [Fact]
    public void Tilt_TurnsBothCylindersRedderInDoubleMode()
    {
        // Mode 2 plus one right click gives mode 3, the two-cylinder mode. A tilt of 22 held for a
        // second sets the first cylinder's green and the second's blue channel to 100. Reading
        // through Color32 rounds each channel to a byte, so 100 means round(v * 255) = 100.
        Boot("currentGameMode", "2");
        Run("click changeGameModeRightButton", "click StartButton", "wait 0.5");

        Run("tilt 22", "wait 1");

        Color32 first = game.nCylinder.GetComponent<Renderer>().material.color;
        Color32 second = game.nCylinder2.GetComponent<Renderer>().material.color;
        Assert.Equal(100, first.g);
        Assert.Equal(100, second.b);
    }

    [Fact]
    public void Pause_StopsStackingUntilResumed()
    {
        Boot();
        // Pausing sets timeScale to 0 and shows gameplay child 2. A tap while paused does not
        // score; after resuming, the next tap scores 1.
        Run("click StartButton", "click pauseGame");
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI(1).transform.GetChild(2).gameObject.activeSelf);

        Run("tap");
        Assert.Equal(0, game.Score);
        Run("click unpauseButton", "tap");

        Assert.Equal(1, Time.timeScale);
        Assert.False(UI(1).transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(1, game.Score);
    }

    [Fact]
    public void Fall_PayingTwentyCrystalsGoesOn()
    {
        // With 25 crystals a fall opens the continue offer (gameplay child 3) and freezes time.
        // Continuing costs 20, leaving 5, and keeps one of the two blocks.
        Boot("coins", "25");
        Run("click StartButton", "tap", "tap", "fall");
        Assert.True(UI(1).transform.GetChild(3).gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        Run("click ContinueGameAfteDieButton", "wait 6");

        Assert.Equal(5, game.coins);
        Assert.Single(scene.Stacked);
        Assert.False(UI(1).transform.GetChild(3).gameObject.activeSelf);
        Assert.False(UI(3).activeSelf);
        // The score of 2 survived the fall, so the next tap makes it 3.
        Run("tap");
        Assert.Equal(3, game.Score);
    }

    [Fact]
    public void Fall_ShortOfCrystalsOpensTheShopPopUpAndTheCountdownEndsTheGame()
    {
        // With 10 crystals, under the 20 a continue costs, the shop pop-up opens instead.
        Boot("coins", "10");
        Run("click StartButton", "tap", "fall", "click ContinueGameAfteDieButton");
        Assert.True(game.shopScreenPopUp.activeInHierarchy);

        // The countdown ends the game between 4 and 5.5 seconds after the pop-up closes. Then UI
        // child 3 shows, time runs again, crystals stay at 10 and no score is reported.
        Run("click CloseShopPopUpScreen", "wait 4");
        Assert.False(UI(3).activeSelf);
        Run("wait 1.5");

        Assert.True(UI(3).activeSelf);
        Assert.False(game.isGameOn);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(10, game.coins);
        Assert.DoesNotContain("leaderboard", output.ToString());
    }

    [Fact]
    public void Retry_ResetsToTheMenuShowsTheAdAndOffersTheFreeMelodyAgain()
    {
        Boot();
        // The free melody offer is closed here rather than taken, so retry offers it again.
        Run("click CloseMessagePopUpScreen", "click StartButton", "tap", "fall", "click NotContinueGameAfteDieButton");
        Assert.True(UI(3).activeSelf);

        Run("click retryButton");

        Assert.True(UI(0).activeSelf);
        Assert.False(UI(1).activeSelf);
        Assert.False(UI(3).activeSelf);
        Assert.Empty(game.AllBlocks.transform.Cast<Transform>());
        Assert.True(game.hasShowedInterstitial);
        Assert.Contains("ad: interstitial shown", output.ToString());
        Assert.Equal("FREE MELODY", game.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text);
        Assert.True(game.messagePopUpScreen.activeInHierarchy);
    }

    [Fact]
    public void Shop_BuySelectAndFallBackWhenShort()
    {
        // 60 crystals buy m3 for 50, leaving too few for m4. The counter starts at 0 though
        // mOriginal and mRandom are opened, so free melodies are not counted; Random stays
        // disabled until a paid one is opened.
        Boot("coins", "60");
        Run("click showShop");
        Assert.Equal("0 / 91", GameObject.FindWithTag("open_closeText").GetComponent<Text>().text);
        Assert.False(GameObject.Find("mRandom").GetComponent<Button>().interactable);

        Run("click itemButton m3");
        Assert.Equal(10, game.coins);
        Assert.True(GameObject.Find("m3").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("1 / 91", GameObject.FindWithTag("open_closeText").GetComponent<Text>().text);
        Assert.True(GameObject.Find("mRandom").GetComponent<Button>().interactable);

        Run("click itemButton m4");
        Assert.True(game.shopScreenPopUp.activeInHierarchy);
        Assert.Equal(10, game.coins);

        // Clicking an owned melody selects it, saves it under song and closes the shop;
        // itemButton1 selects mOriginal.
        Run("click CloseShopPopUpScreen", "click itemButton m3");
        Assert.Equal("m3", SPlayerPrefs.GetString("song"));
        Assert.False(UI(2).activeSelf);

        Run("click showShop", "click itemButton1");
        Assert.Equal("mOriginal", game.song);
    }

    [Fact]
    public void Music_EnterStartAndTheOriginalNotesCycle()
    {
        Boot();
        // Boot plays the menu music and Start the game music.
        Assert.Contains("sound: enter music", output.ToString());
        Run("click StartButton");
        Assert.Contains("sound: start music", output.ToString());
        output.GetStringBuilder().Clear();

        Taps(13);

        // Substring(12) strips the 12-character "sound: note " prefix, leaving the note number.
        // The original melody cycles through 12 notes, so tap 13 is back at 1.
        IEnumerable<string> notes = output.ToString().Split('\n').Where(l => l.StartsWith("sound: note")).Select(l => l.Trim().Substring(12));
        Assert.Equal("1 2 3 1 2 3 4 5 6 4 5 6 1", string.Join(" ", notes));
    }

    [Fact]
    public void Music_RandomPlaysAnOpenedMelody()
    {
        // Clicking Random sets the song to mRandom while playing one of the opened melodies; the
        // test expects m7 here.
        Boot("openedSongs", "mOriginal,mRandom,m7");
        Run("click showShop");
        output.GetStringBuilder().Clear();

        Run("click itemButtonRundom");

        Assert.Equal("mRandom", game.song);
        Assert.Contains("sound: m7", output.ToString());
    }

    [Fact]
    public void SoundOnOff_IsKeptBetweenRuns()
    {
        Boot();
        // Sound off disables the first AudioSource and stops every sound line.
        Run("click SoundOnOff");
        Assert.False(game.isSoundOn);
        Assert.False(GameObject.Find("SoundManager").GetComponents<AudioSource>()[0].enabled);
        output.GetStringBuilder().Clear();
        Run("click StartButton");
        Assert.DoesNotContain("sound:", output.ToString());

        // The second Boot shares this test's prefs folder, so sound stays off and the button shows
        // the off sprite. Turning it on plays the menu music again.
        Boot();

        Assert.False(game.isSoundOn);
        Assert.Equal("off", GameObject.Find("Sound_button").GetComponent<Image>().sprite.name);
        Run("click SoundOnOff");
        Assert.Contains("sound: enter music", output.ToString());
    }

    [Fact]
    public void FreeMelody_GetUnlocksM1OnceAndOpensTheShop()
    {
        // On a first run the bonus offers the free melody. Taking it opens and selects m1, shows
        // the shop and closes the pop-up.
        Boot();
        Assert.Equal("FREE MELODY", game.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text);

        Run("click GetButtonClicked");

        Assert.Contains("m1", game.openedSongs);
        Assert.Equal("m1", game.song);
        Assert.True(UI(2).activeSelf);
        Assert.False(game.messagePopUpScreen.activeInHierarchy);
        // After a whole game and a retry the pop-up stays closed, so the free melody is offered
        // only once.
        Run("click closeShop", "click StartButton", "fall", "click NotContinueGameAfteDieButton", "click retryButton");
        Assert.False(game.messagePopUpScreen.activeInHierarchy);
    }

    [Fact]
    public void InactivityBonus_AfterThreeDaysGetAddsTwentyCrystals()
    {
        // lastTimeOpenedGame is in Unix seconds, and 300000 seconds back is about 3.5 days.
        // isOpenedFreeMelody = 1 skips the free melody, so the crystals bonus is offered.
        int longAgo = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - 300000;
        Boot("lastTimeOpenedGame", longAgo.ToString(), "isOpenedFreeMelody", "1");
        Assert.Equal("20 CRYSTALS", game.bonusDescriptionText.GetComponent<TextMeshProUGUI>().text);

        Run("click GetButtonClicked");

        Assert.Equal(20, game.coins);
        Assert.Equal("20", game.CoinsText.text);
        Assert.Equal(1, SPlayerPrefs.GetInt("getButtonClicked"));
    }

    [Fact]
    public void LikeAndRate_OpenTheirLinks()
    {
        Boot();

        // Each button prints the address it opens, and the test checks both lines.
        Run("click LikeUsButton", "click RateUsButton");

        Assert.Contains("open url: https://www.facebook.com/melnevan", output.ToString());
        Assert.Contains("open url: market://details?id=com.melnevan.balance", output.ToString());
    }

    [Fact]
    public void Share_TextHasTheModeAndScore()
    {
        // Two taps in mode 0 make a best of 2, quoted in the share text with the mode name. The
        // image path lies under persistentDataPath, which SceneTest points at a fresh temp folder.
        Boot("currentGameMode", "0");
        Run("click StartButton", "tap", "tap");

        Run("click ShareButton");

        Assert.Contains("My best in Original mode is 2, can you do better?", output.ToString());
        Assert.Contains(Application.persistentDataPath + "/BestForToday.png", output.ToString());
    }

    [Fact]
    public void Leaderboard_ReportsAtGameOverAndShowsTodaysBest()
    {
        // Mode 0 reports to the original board id, and three taps give a score of 3.
        Boot("currentGameMode", "0");
        Run("click StartButton", "tap", "tap", "tap", "fall", "click NotContinueGameAfteDieButton");
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ORIGINAL_SCORE_ID: score 3 reported", output.ToString());

        Run("click retryButton", "click StartButton");

        // Today's best may be filled after Run returns, so the test polls up to 100 times at 20
        // ms, about 2 seconds.
        for (int i = 0; i < 100 && game.BestScoreForTodayText.text != "3"; i++)
        {
            System.Threading.Thread.Sleep(20);
        }
        Assert.Equal("3", game.BestScoreForTodayText.text);
    }

    [Fact]
    public void PhraseDatabase_LoadFillsBothTablesAndAMissingFileGivesItsError()
    {
        // Load returns null on success and returns the exception on failure instead of throwing; a
        // missing file gives ArgumentException.
        GameDBDB_Data.GameDB gameDB = new GameDBDB_Data.GameDB("GameDB");

        Assert.Null(gameDB.Load("GameDB"));
        Assert.Equal(5, gameDB.SmartPhrasesTable.GetRows().Count);
        Assert.Equal("Антон Чехов", gameDB.SmartPhrases_ruTable.GetByKey("4").PhraseManNameVal);
        Assert.IsType<ArgumentException>(gameDB.Load("Missing"));
    }
}
