/*
 * Checks the rules play rests on: goal counts per stage, the ends of the mode list, and how saved
 * prefs read back. It also covers when a tap is ignored, the continue offer after each fall and
 * the phrase database's errors. Tests that touch the game boot a fresh scene through SceneTest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The rules that play rests on.
public class RuleTests : SceneTest
{
    [Fact]
    public void StageCounts_SumToTheStageTotalAndUnusedSlotsAreZero()
    {
        Boot();
        // Each row is stage, lowest total and highest total. CalcCounts must return one count per
        // goal slot, with a sum in that range.
        int[][] totals = { new[] { 1, 9, 11 }, new[] { 2, 16, 19 }, new[] { 5, 20, 29 } };
        foreach (int[] stage in totals)
        {
            game.stageNumber = stage[0];
            for (int goals = 2; goals <= 5; goals++)
            {
                List<int> counts = game.CalcCounts(goals);
                Assert.Equal(goals, counts.Count);
                Assert.InRange(counts.Sum(), stage[1], stage[2]);
            }
        }

        // Assigning 5 slots then 2 must zero slots 3 to 5. stageNumber is still 5 from the loop,
        // so the two left sum to 20–29.
        game.AsignGoalBlockCountsVariables(5);
        game.AsignGoalBlockCountsVariables(2);
        Assert.Equal(0, game.GoalBlockCount_3 + game.GoalBlockCount_4 + game.GoalBlockCount_5);
        Assert.InRange(game.GoalBlockCount_1 + game.GoalBlockCount_2, 20, 29);
    }

    [Fact]
    public void ModeArrows_StopAtTheEnds()
    {
        Boot("currentGameMode", "0");
        Run("click changeGameModeLeftButton");
        Assert.Equal(0, game.currentGameMode);
        Assert.False(scene.buttons.leftChangeModeButton.activeSelf);

        Boot("currentGameMode", "6");
        Run("click changeGameModeRightButton");
        Assert.Equal(6, game.currentGameMode);
    }

    [Fact]
    public void SPlayerPrefs_ReadsAnIntBackAsItsText()
    {
        Assert.Equal("", SPlayerPrefs.GetString("absent"));
        Assert.Equal(0, SPlayerPrefs.GetInt("absent"));

        // GetString reads back what SetInt stored, so 0 reads as "0", and a negative value
        // survives.
        SPlayerPrefs.SetInt("isOpenedFreeMelody", 0);
        SPlayerPrefs.SetInt("coins", -20);

        Assert.Equal("0", SPlayerPrefs.GetString("isOpenedFreeMelody"));
        Assert.Equal(-20, SPlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void Stacking_IsDroppedWithinTheCooldownOrWhileAButtonIsSelected()
    {
        Boot();
        Run("click StartButton");

        // A press, then a Space press in the next frame: only the first stacks, since the second
        // falls within the cooldown.
        Input.Press(true, KeyCode.None);
        Engine.Frame();
        Input.Press(false, KeyCode.Space);
        Engine.Frame();
        Assert.Equal(1, game.Score);

        // While a button is selected in the event system, a tap is dropped.
        EventSystem.current.currentSelectedGameObject = UI(1);
        Run("tap");
        Assert.Equal(1, game.Score);
    }

    [Fact]
    public void Fall_OpensTheContinueOfferOncePerFall()
    {
        Boot("coins", "40");
        // Each fall opens the offer again. Two continues at 20 each use all 40 crystals, the
        // second leaves no block, and the log line appears once per continue.
        Run("click StartButton", "tap", "fall", "click ContinueGameAfteDieButton", "tap", "fall");
        Assert.True(UI(1).transform.GetChild(3).gameObject.activeSelf);

        Run("click ContinueGameAfteDieButton");

        Assert.Equal(0, game.coins);
        Assert.Empty(scene.Stacked);
        Assert.False(UI(1).transform.GetChild(3).gameObject.activeSelf);
        Assert.Equal(2, output.ToString().Split("ContinueButtonClickedAndContinued").Length - 1);
    }

    [Fact]
    public void PhraseDatabase_TextThatDoesNotParseOrNamesAnUnknownTableGivesItsError()
    {
        GameDBDB_Data.GameDB gameDB = new GameDBDB_Data.GameDB("GameDB");

        // Import returns the error instead of throwing. Cut-off text gives a JsonException or a
        // subtype, an unknown table name gives KeyNotFoundException, and neither adds rows.
        Assert.IsAssignableFrom<JsonException>(gameDB.Import("{ \"SmartPhrases\": ", true));
        Assert.IsType<KeyNotFoundException>(gameDB.Import("{ \"Phrases\": {} }", true));
        Assert.Empty(gameDB.SmartPhrasesTable.GetRows());
    }
}
