/*
 * Drives whole runs of the game through the Host helpers and checks what the screens, counters and
 * saved prefs show afterwards. Each test starts on a fresh prefs file and picks a mode: 0 is
 * Classic, 1 Timed and 2 Arcade, as the GP_Game_Mode texts show. It then advances simulated time
 * with Wait, Until and Flip. Flip holds one side near the top of a bounce and waits for the
 * landing, so most flips are judged by the game's own landing code. Some tests overwrite counters,
 * texts or objectives first to reach a case directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : Host
{
    static GameplayManager Game => GameplayManager.Instance;

    [Fact]
    public void PickingAModeFadesTheMenuAndSpawnsTheCharacterWithCountsReset()
    {
        // Waits past the splash before setting nonzero Score and front-flip texts, so picking the
        // mode has to reset them.
        Wait(2.1f);
        Game.Score.text = "40";
        Game.GP_Front_Flips.text = "3";
        Game.OnClickMode(0);
        // At 0.25 s the character is still held off control; by 0.35 s the fade is over and
        // control is on.
        Wait(0.25f);
        Assert.False(Controller.Instance.enabled);
        Wait(0.1f);
        Assert.False(Game.MenuScreen.activeSelf);
        Assert.True(Game.GameplayScreen.activeSelf);
        Assert.Equal(1f, Game.GameplayScreenElements[0].GetComponent<Image>().color.a);
        Assert.True(Controller.Instance.enabled);
        Assert.False(Body.isKinematic);
        Assert.Equal(("0", "0", "0"), (Game.Score.text, Game.GP_Front_Flips.text, Game.GP_Back_Flips.text));
        // The spawn drops the character from below zero height at depth 12, already moving down.
        Assert.True(Body.velocity.y < 0 && Body.transform.position.y < 0 && Body.transform.position.z == 12);
        Assert.Equal("0m", Game.Height.text);
    }

    [Fact]
    public void HoldingRightNearTheTopTurnsAFrontFlipAndBouncesHigher()
    {
        Play(0);
        // A half-second hold to the right near the top of a bounce counts as one front flip worth
        // 5 points.
        Flip(true, 0.5f);
        Assert.Equal("front flip", Game.TextualFeedack.text);
        Assert.Equal(("5", "1", "0"), (Game.Score.text, Game.GP_Front_Flips.text, Game.GP_Back_Flips.text));
        Until(() => Body.velocity.y <= 0);
        // The next bounce peaks above 5 units, and the Height text shows that height truncated to
        // whole metres plus "m".
        Assert.True(Body.transform.position.y > 5);
        Assert.Equal(((int)Body.transform.position.y) + "m", Game.Height.text);
    }

    [Theory]
    [InlineData(true, 250, "", "0", 0)]
    [InlineData(true, 350, "front flip", "5", 1)]
    [InlineData(true, 650, "2 front flips", "15", 2)]
    [InlineData(true, 950, "3 front flips", "25", 3)]
    [InlineData(true, 1250, "4 front flips", "35", 4)]
    [InlineData(true, 1550, "5 front flips", "45", 5)]
    [InlineData(false, 350, "back flip", "5", 1)]
    [InlineData(false, 650, "2 back flips", "15", 2)]
    [InlineData(false, 950, "3 back flips", "25", 3)]
    [InlineData(false, 1250, "4 back flips", "35", 4)]
    [InlineData(false, 1550, "5 back flips", "45", 5)]
    public void TheCountedTurnGivesItsFlipsAndScore(bool right, float turned, string feedback, string score, int flips)
    {
        Play(0);
        // rotCount is overwritten after the landing is seen but before the trampoline is touched,
        // so the landing is judged on this amount. In the rows, 250 gives nothing, 350 gives one
        // flip and each further 300 gives one more, up to 1550 for five. The score is 5 for one
        // flip and 10 more for each extra flip.
        Flip(right, 0.5f, () => Controller.Instance.rotCount = turned);
        Assert.Equal(feedback, Game.TextualFeedack.text);
        Assert.Equal(score, Game.Score.text);
        Assert.Equal(flips.ToString(), (right ? Game.GP_Front_Flips : Game.GP_Back_Flips).text);
    }

    [Fact]
    public void ABadLandingTurnsOnTheRagdollAndEndsClassicTwoSecondsLater()
    {
        Play(0);
        // The first flip lands well. The second, held 0.75 s, lands badly, which shows below as
        // the controller and animator off and every ragdoll bone with its collider on and its body
        // no longer kinematic.
        Flip(true, 0.5f);
        Flip(true, 0.75f);
        Assert.False(Controller.Instance.enabled);
        Assert.False(Controller.Instance.animController.enabled);
        Assert.All(Controller.Instance.RagdollBones, bone =>
        {
            Assert.True(bone.GetComponent<Collider>().enabled);
            Assert.False(bone.GetComponent<Rigidbody>().isKinematic);
        });
        Assert.Equal(1, GameEvents.Instance.CurrentScreen);
        // Two seconds after the crash the screen index goes from 1, gameplay, to 3, game over.
        Wait(2f);
        Assert.Equal(3, GameEvents.Instance.CurrentScreen);
        Assert.True(Game.GamoverScreen.activeSelf);
        // The best score of 5 is both shown and saved, since the fresh prefs file held no earlier
        // best.
        Assert.Equal(("Classic", "5", "5"), (Game.GP_Game_Mode.text, Game.GP_Score.text, Game.GP_Best_Score.text));
        Assert.Equal(5, PlayerPrefs.GetInt("ClassicBestScore"));
    }

    [Fact]
    public void TimedCountsDownRespawnsAfterADeathKeepingTheScoreAndEndsAtZero()
    {
        Play(1);
        Wait(1.05f);
        // The counter reads 59 after just over one second of the run.
        Assert.Equal("59", Game.Time_Counter.text);
        Flip(true, 0.5f);
        Flip(true, 0.75f);
        Assert.False(Controller.Instance.enabled);
        // In Timed mode the crash leads to a respawn two seconds later; timesDied counts it, and
        // the score and flip counts are kept.
        Wait(2f);
        Assert.True(Controller.Instance.enabled);
        Assert.Equal(1, Controller.Instance.timesDied);
        Assert.Equal(("5", "1"), (Game.Score.text, Game.GP_Front_Flips.text));
        // Setting the counter to 3 jumps to the last seconds of the run. After one more second the
        // screen is still gameplay, and 2.1 s later it is game over.
        Game.Time_Counter.text = "3";
        Wait(1f);
        Assert.Equal(1, GameEvents.Instance.CurrentScreen);
        Wait(2.1f);
        Assert.Equal(3, GameEvents.Instance.CurrentScreen);
        Assert.Equal("Timed", Game.GP_Game_Mode.text);
        Assert.Equal("0", Game.Cash_Rewarded.text);
    }

    [Fact]
    public void ArcadeMovesTheObjectivesOnAMatchAndCrossesOtherwiseUntilTheThirdCross()
    {
        Play(2);
        ObjectivesManager objectives = ObjectivesManager.Instance;
        Wait(0.5f);
        Assert.Contains(objectives.CurrentObjective.text, new[] { "1 Front Flip", "1 Back Flip" });
        Assert.True(objectives.NextObjective.gameObject.activeInHierarchy);
        string next = objectives.NextObjective.text;
        // The first objective is 1 or -1 here. Holding right when it is 1 and left otherwise
        // matches it, so the queue moves up and no cross shows.
        Flip(objectives.Objectives[0] == 1, 0.5f);
        Assert.Equal(next, objectives.CurrentObjective.text);
        Assert.Equal(1, Controller.Instance.successfulTurnsPlayed);
        Assert.DoesNotContain(objectives.Cross, c => c.gameObject.activeSelf);
        // Flipping the opposite way misses the objective and shows the first cross.
        Flip(objectives.Objectives[0] != 1, 0.5f);
        Assert.True(objectives.Cross[0].gameObject.activeSelf);
        // With the objective set to three front flips, a badly landed flip gives the second cross,
        // and the objective moves on to a single flip again.
        objectives.Objectives[0] = 3;
        Flip(true, 0.75f);
        Assert.True(objectives.Cross[1].gameObject.activeSelf);
        Assert.Contains(objectives.Objectives[0], new[] { -1, 1 });
        // Waits two seconds after the crash so the character is bouncing again before the third
        // miss, which ends the run.
        Wait(2f);
        Flip(objectives.Objectives[0] != 1, 0.5f);
        Assert.True(objectives.Cross[2].gameObject.activeSelf);
        Assert.Equal(3, GameEvents.Instance.CurrentScreen);
        Assert.Equal("Arcade", Game.GP_Game_Mode.text);
    }

    [Theory]
    [InlineData(0, 60, 50, "60", 7, 3, 0, 0, 2)]
    [InlineData(0, 40, 50, "50", 7, 3, 0, 0, 2)]
    [InlineData(1, 60, 50, "60", 3, 1, 1, 0, 2)]
    [InlineData(1, 50, 50, "50", 3, 2, 0, 0, 5)]
    [InlineData(2, 60, 50, "60", 2, 2, 0, 3, 6)]
    [InlineData(2, 10, 50, "50", 1, 2, 0, 2, 3)]
    public void GameOverShowsTheModesBestSavesItWhenBeatenAndCreditsTheModesReward(
        int mode, int score, int best, string shownBest, int front, int back, int died, int turns, int cash)
    {
        // Each row sets the mode's stored best and 10 starting cash, fakes the end-of-run counts,
        // then calls GameplayToGameover directly. The shown and saved best is the higher of the
        // score and the old best. The cash column is the amount credited on top of the 10, checked
        // both in memory and under TotalCash.
        Play(mode);
        Wait(0.4f);
        InAppData data = InAppData.Instance;
        if (mode == 0) data.SetClassicBestScore(best); else if (mode == 1) data.SetTimedBestScore(best); else data.SetArcadeBestScore(best);
        data.CreditCash(10);
        (Game.Score.text, Game.GP_Front_Flips.text, Game.GP_Back_Flips.text) = (score.ToString(), front.ToString(), back.ToString());
        Controller.Instance.timesDied = died;
        Controller.Instance.successfulTurnsPlayed = turns;
        Game.GameplayToGameover();
        Assert.Equal(new[] { "Classic", "Timed", "Arcade" }[mode], Game.GP_Game_Mode.text);
        Assert.Equal((score.ToString(), shownBest, cash.ToString()), (Game.GP_Score.text, Game.GP_Best_Score.text, Game.Cash_Rewarded.text));
        Assert.Equal(int.Parse(shownBest), PlayerPrefs.GetInt(new[] { "ClassicBestScore", "TimedBestScore", "ArcadeBestScore" }[mode]));
        Assert.Equal(10 + cash, data.GetTotalCash());
        Assert.Equal(10 + cash, PlayerPrefs.GetInt("TotalCash"));
    }

    [Fact]
    public void PauseStopsTimeAfterAFadeAndTheCounterStandsUntilResume()
    {
        Play(1);
        Wait(1.05f);
        // The pause screen shows at once, but timeScale is still 1 at 0.2 s and is 0 by 0.4 s,
        // once the fade is done.
        Game.OnClickPause();
        Assert.True(Game.PauseScreen.activeSelf);
        Assert.Equal(2, GameEvents.Instance.CurrentScreen);
        Wait(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Wait(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Vector3 place = Body.transform.position;
        // While time is stopped, three more seconds leave both the counter and the body's position
        // unchanged.
        Wait(3f);
        Assert.Equal("59", Game.Time_Counter.text);
        Assert.Equal(place, Body.transform.position);
        Game.OnClickResume();
        // Resume restores timeScale and the gameplay screen index at once; one second later the
        // counter has moved on to 58 and the pause screen is gone.
        Assert.Equal((1f, 1), (Time.timeScale, GameEvents.Instance.CurrentScreen));
        Wait(1f);
        Assert.False(Game.PauseScreen.activeSelf);
        Assert.Equal("58", Game.Time_Counter.text);
        Assert.Equal(1f, Game.Time_Counter.color.a);
    }

    [Fact]
    public void PauseHidesTheArcadeObjectivesAndResumeBringsThemBack()
    {
        Play(2);
        Wait(0.5f);
        ObjectivesManager objectives = ObjectivesManager.Instance;
        Game.OnClickPause();
        Wait(0.4f);
        // While paused, the objective texts are faded to transparent. After resuming, they are
        // active and opaque again, with the cross holders shown.
        Assert.Equal(0f, objectives.CurrentObjective.color.a);
        Assert.Equal(0f, objectives.NextObjective.color.a);
        Game.OnClickResume();
        Wait(0.4f);
        Assert.True(objectives.CurrentObjective.gameObject.activeSelf);
        Assert.Equal(1f, objectives.CurrentObjective.color.a);
        Assert.True(objectives.CrossHolder[0].gameObject.activeSelf);
    }

    [Fact]
    public void MenuFromAPausedTimedRunLeavesNoCounterToEndTheNextRun()
    {
        Play(1);
        Wait(1f);
        Game.OnClickPause();
        Wait(0.4f);
        // Leaves a paused Timed run through the menu and starts Classic. Sixty seconds later the
        // screen is still gameplay, so no countdown from the Timed run has ended the new one.
        Game.OnClickMenu();
        Game.OnClickMode(0);
        Wait(60f);
        Assert.Equal(1, GameEvents.Instance.CurrentScreen);
    }

    [Fact]
    public void RetryRestartsTheSameModeWithCountsResetAndMenuReturnsToTheMenu()
    {
        Play(0);
        Flip(true, 0.5f);
        Flip(true, 0.75f);
        Wait(2f);
        Assert.Equal(3, GameEvents.Instance.CurrentScreen);
        Game.OnClickRetry();
        // Retry resets the texts and keeps mode 0 at once, before its fade completes.
        Assert.Equal(("0", "0", 0), (Game.Score.text, Game.GP_Front_Flips.text, Game.CurrentGameMode));
        Wait(0.4f);
        Assert.Equal(1, GameEvents.Instance.CurrentScreen);
        Assert.False(Game.GamoverScreen.activeSelf);
        Assert.True(Controller.Instance.enabled);
        // The animator has no flipR entry, so the flip input from the earlier run is not carried
        // over.
        Assert.False(Controller.Instance.animController.values.ContainsKey("flipR"));
        Game.OnClickPause();
        Wait(0.4f);
        Game.OnClickMenu();
        // Menu from the pause screen restores timeScale to 1 and sets screen 0 at once; the
        // screens themselves change after the 0.4 s fade.
        Assert.Equal((1f, 0), (Time.timeScale, GameEvents.Instance.CurrentScreen));
        Wait(0.4f);
        Assert.True(Game.MenuScreen.activeSelf);
        Assert.False(Game.GameplayScreen.activeSelf);
        Assert.False(Game.PauseScreen.activeSelf);
    }

    [Fact]
    public void ObjectiveTextsNameEachObjective()
    {
        Play(2);
        ObjectivesManager objectives = ObjectivesManager.Instance;
        string[] Texts() => new[] { objectives.CurrentObjective.text, objectives.NextObjective.text, objectives.NextNextObjective.text };
        // The sign of each entry gives the direction and its size gives the count: 3 gives "3
        // Front Flips", -1 gives "1 Back Flip", and the plural appears only above one.
        objectives.Objectives = new[] { 3, -2, 1 };
        objectives.LoadObjectives();
        Assert.Equal(new[] { "3 Front Flips", "2 Back Flips", "1 Front Flip" }, Texts());
        objectives.Objectives = new[] { -1, -3, 2 };
        objectives.LoadObjectives();
        Assert.Equal(new[] { "1 Back Flip", "3 Back Flips", "2 Front Flips" }, Texts());
    }

    [Fact]
    public void TextualFeedbackOnAGivenTextShowsItThenHidesIt()
    {
        Play(0);
        Wait(0.5f);
        Text label = ObjectivesManager.Instance.ObjectiveTitle;
        // With a 1 s duration, the given text shows at once, is fully opaque at 0.6 s, and its
        // object is hidden by 2.1 s.
        Game.ShowTextualFeedback(1f, label, "Well done");
        Assert.True(label.gameObject.activeSelf);
        Assert.Equal("Well done", label.text);
        Wait(0.6f);
        Assert.Equal(1f, label.color.a);
        Wait(1.5f);
        Assert.False(label.gameObject.activeSelf);
    }
}
