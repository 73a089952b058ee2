/*
 * Plays the gameplay scene through scripted command strings and checks both the text that look and
 * each step print and the live component state. A "block x y" command taps a block. The first tap
 * marks its group with asterisks and a second tap on it collapses the group, so block commands
 * come in pairs. Waits advance game time in seconds, and every script lets the drop-in and
 * tutorial delays pass before its taps can register.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class GameplayTests {
    /// <summary>
    /// Taps four groups in an order that leaves level one with no group to take, ending on the lose
    /// popup; the retry test replays it once with energy and once at zero.
    /// </summary>
    const string LoseLevelOne = Game.PastTutorial + ";block 0 1;block 0 1;wait 1;block 2 1;block 2 1;wait 1;block 1 1;block 1 1;wait 1;block 2 0;block 2 0;wait 1.5;block 2 0;block 2 0;wait 1.5";

    [Fact]
    public void BlocksDropInThenGroupsSelectCollapseFallAndColumnsCloseUp() {
        Game.Start("GameplayScene", 1);
        // Pop plays while the blocks drop in over the first few seconds, and by then the timer is
        // already running.
        Assert.Contains("♪ Pop", Game.Run("wait 3.2"));
        Assert.True(Game.Find<CollapseCore>().isTimerOn);
        // While the tutorial is up the board ignores taps, so the same tap only works after
        // TutorialContinue.
        Assert.Contains("No block to tap at 0 2", Game.Run("wait 0.3;block 0 2"));
        Assert.Contains("  0: 0 1* 1*", Game.Run("tap TutorialContinue;wait 0.3;block 0 2;look"));
        Assert.Contains("♪ MoonGemCollects", Game.Run("block 0 2"));
        Assert.Contains("  0: 0\n", Game.Run("wait 1;look"));
        Game.Run("block 1 1;block 1 1;wait 1;block 2 0;block 2 0;wait 1.5");
        Assert.Contains("  2: 1 1\n  3: 0 0\n", Game.Run("look"));
        Assert.Contains("  0: 0\n  1: 0 0\n", Game.Run("block 1 0;block 1 0;wait 1.5;look"));
        Game.Run("block 0 0;block 0 0;wait 1");
        // Taking the last group stops the timer and counts the level as finished once.
        Assert.False(Game.Find<CollapseCore>().isTimerOn);
        Assert.Equal(1, GameCore.PlayerProperties.TotalFinishedLevels);
    }

    [Fact]
    public void ADestroyOnceBlockNeedsItsCountAndThenClearsTheBoard() {
        Game.Start("GameplayScene", 5);
        Game.Run("wait 3.5;block 0 0;block 0 0;wait 1");
        // Early on, a tap leaves the count-3 blocks unmarked; only after the other groups are
        // cleared does a single tap mark three of them at once.
        Assert.DoesNotContain("3*", Game.Run("block 0 1;look"));
        Game.Run("block 0 0;block 0 0;wait 1;block 2 0;block 2 0;wait 1.5");
        Assert.Contains("  0: 3*\n  1: 3*\n  2: 3*", Game.Run("block 1 0;look"));
        Game.Run("block 1 0;wait 1");
        // Taking those three empties every column of nodes.
        Assert.Empty(Game.Find<CollapseCore>().collapseNodes);
        Assert.Equal(1, GameCore.PlayerProperties.TotalFinishedLevels);
    }

    [Fact]
    public void TheClockLosesStarsWithTimeAndRunsOutToTheTimeOutPopup() {
        Game.Start("GameplayScene", 1);
        CollapseCore core = Game.Find<CollapseCore>();
        Game.Run("wait 3.1");
        // The run starts at three stars after the 3.1 s intro.
        Assert.Equal(3, core.GetStarLevel());
        // By 40.3 s the hurry-up sound has played and the clock is shaken off its rest position.
        Assert.Contains("♪ hurryup", Game.Run("wait 37.2"));
        Assert.NotEqual(Vector3.zero, Game.Named("Clock").transform.localPosition);
        Game.Run("wait 0.8");
        // At 41.1 s the first star is lost and its fill reads empty, with the clock hand between
        // 205 and 220 degrees.
        Assert.Equal(2, core.GetStarLevel());
        Assert.Contains("StarFill3: 0% full", Game.Run("look"));
        Assert.InRange(Game.Find<TimerDisplayController>().clockHandle.localRotation.eulerAngles.z, 205, 220);
        Game.Run("wait 28");
        Assert.Equal(1, core.GetStarLevel());
        // Time runs out by 97.3 s, giving the time-out texts and a fail event with isLose false,
        // which sets a time-out apart from running out of moves.
        string timeOut = Game.Run("wait 28.2;look");
        Assert.Contains("♪ alarmclock", timeOut);
        Assert.Contains("failedText: Time Out!", timeOut);
        Assert.Contains(SignBoardManager.LolanidoraTimeoutStrings, line => timeOut.Contains("lolanidoraText: " + line));
        Assert.Contains("[analytics] levelFail level=1, isLose=False", timeOut);
    }

    [Fact]
    public void NoGroupLeftFailsAndRetryTakesTheCostOrPumpsTheHeart() {
        Game.Start("GameplayScene", 1);
        string lost = Game.Run(LoseLevelOne + ";look");
        Assert.Contains("levelHeaderText: LEVEL 1", lost);
        Assert.Contains("energyCostText: Energy Cost: 5", lost);
        Assert.Contains(SignBoardManager.LolanidoraLoseStrings, line => lost.Contains("lolanidoraText: " + line));
        Assert.Contains("Retry, LevelSelect, GetEnergy", lost);
        // Retry charges the 5-energy cost, taking the starting 20 down to 15, and closes the
        // popup.
        Game.Run("tap Retry;wait 1.1");
        Assert.Equal(15, GameCore.PlayerProperties.Energy);
        Assert.False(Game.Find<LosePopupController>().holder.gameObject.activeSelf);

        GameCore.PlayerProperties.Energy = 0;
        string noEnergy = Game.Run(LoseLevelOne + ";look");
        // With no energy, Retry becomes a disabled button whose tap plays the lose sound and pumps
        // the heart instead of leaving the scene.
        Assert.Contains("DisabledRetry", noEnergy);
        Assert.DoesNotContain(" Retry", noEnergy);
        Assert.Contains("♪ You Lose", Game.Run("tap DisabledRetry;wait 0.5"));
        Assert.NotEqual(1f, Game.Named("pumpheart").transform.localScale.x);
        Assert.Equal("GameplayScene", Engine.CurrentScene);
        Assert.True(Game.Find<LosePopupController>().holder.gameObject.activeSelf);
        // The ad reached through GetEnergy adds 5 to the empty energy.
        Game.Run("tap GetEnergy;tap WatchAd");
        Assert.Equal(5, GameCore.PlayerProperties.Energy);
    }

    [Fact]
    public void PausePopupGivesUpToTheLosePopup() {
        Game.Start("GameplayScene", 2);
        // When paused, the gameplay settings popup adds GiveUp and the board takes no taps. Giving
        // up then shows the level-failed text rather than the time-out one.
        Assert.Contains("tap: SFX [on], Music [on], Ad, CloseSettings, GiveUp\n", Game.Run("wait 3.5;tap Pause;wait 0.6;look"));
        Assert.Contains("No block to tap at 0 0", Game.Run("block 0 0"));
        Game.Run("tap GiveUp;wait 1.1");
        Assert.Contains("failedText: Level Failed!", Game.Run("look"));
    }

    [Fact]
    public void TutorialsShowAtLevelsOneAndThirtySixAndContinueHidesThem() {
        Game.Start("GameplayScene", 1);
        Assert.Contains("tutorial: Tap touching", Game.Run("wait 3.5;look"));
        Assert.DoesNotContain("tutorial: Tap touching", Game.Run("tap TutorialContinue;wait 0.5;look"));

        Game.Start("GameplayScene", 36);
        Assert.Contains("rogelioTutorial: Watch out", Game.Run("wait 3.5;look"));
        Assert.DoesNotContain("rogelioTutorial", Game.Run("tap RogelioContinue;wait 0.5;look"));

        Game.Start("GameplayScene", 2);
        // The bare "utorial" match catches both tutorial labels, so level 2 shows neither.
        Assert.DoesNotContain("utorial", Game.Run("wait 3.5;look"));
    }
}
