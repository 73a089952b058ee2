/*
 * Builds CollapseCore boards by hand from strings of ids, one string per column, and counts the
 * four events the core raises. The tests cover how groups are selected, the count at which
 * destroy-once blocks form a group, how blocks fall and columns close, completing and failing a
 * level, and stars and the timer. Game.Start runs first so that each board sits in a freshly reset
 * engine whose frames can drive the timer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class CollapseCoreTests {
    /// <summary>
    /// xUnit makes a new instance for each test, so these counters start at 0 every time.
    /// </summary>
    int completed, failed, collapsed, timedOut;

    // A running core whose columns (bottom-up) hold these ids; 'D' is a destroy-once block of count 3.
    CollapseCore Board(params string[] columns) {
        Game.Start("TestEnergy");
        CollapseCore core = new GameObject("Core").AddComponent<CollapseCore>();
        core.collapseNodes = columns.Select(column => column.Select(id => {
            CollapseNode node = new GameObject("Node").AddComponent<CollapseNode>();
            node.matchCore = core;
            // 'D' becomes id 9; any other character becomes its digit, so "101" gives ids 1, 0, 1
            // from the bottom.
            node.id = id == 'D' ? 9 : id - '0';
            node.blockNode = new BlockNode { destroyOnce = id == 'D', destroyOnceCount = 3 };
            return node;
        }).ToList()).ToList();
        core.OnLevelComplete = Count(() => completed++);
        core.OnLevelFailed = Count(() => failed++);
        core.OnNodeCollapsedEvent = Count(() => collapsed++);
        core.OnTimerOut = Count(() => timedOut++);
        // Taps count only while the timer is on, as the test at 540 shows.
        core.isTimerOn = true;
        core.DetermineMatches();
        return core;
    }

    static UnityEvent Count(UnityAction call) {
        UnityEvent counted = new UnityEvent();
        counted.AddListener(call);
        return counted;
    }

    // Taps a block twice, then lets blocks fall and empty columns close, as the scene's Collapsed coroutine does.
    static void Crush(CollapseCore core, int x, int y) {
        core.WillSelect(core.collapseNodes[x][y]);
        core.Collapse(core.collapseNodes[x][y]);
        // Blocks fall within their columns before empty columns close.
        core.ReorderBlocksY();
        core.ReorderBlocksX();
    }

    static string Selected(CollapseCore core) {
        return string.Join(" ", core.collapseNodes.Select(column => string.Concat(column.Select(n => n.isSelected ? "*" : "."))));
    }

    [Fact]
    public void GroupsOfTouchingSameIdsMergeIntoOne() {
        // Tapping the top 1 of column 0 selects every 1 joined through column 1, but not the 0
        // between them. Tapping a 2 then moves the whole selection.
        CollapseCore core = Board("101", "111", "22");
        core.WillSelect(core.collapseNodes[0][2]);
        Assert.Equal("*.* *** ..", Selected(core));
        core.WillSelect(core.collapseNodes[2][0]);
        Assert.Equal("... ... **", Selected(core));
    }

    [Fact]
    public void DestroyOnceBlocksFormAGroupOnlyAtTheirCount() {
        // Two touching 'D' blocks stay unselected; three reach their count of 3 and form a group.
        CollapseCore core = Board("0D", "0D");
        core.WillSelect(core.collapseNodes[0][1]);
        Assert.Equal(".. ..", Selected(core));
        core = Board("0D", "0D", "0D");
        core.WillSelect(core.collapseNodes[0][1]);
        Assert.Equal(".* .* .*", Selected(core));
    }

    [Fact]
    public void CollapsingASelectedGroupLetsBlocksFallAndClosesEmptyColumns() {
        CollapseCore core = Board("12", "1", "33");
        core.Collapse(core.collapseNodes[0][0]);
        Assert.Equal(0, collapsed);
        Crush(core, 0, 0);
        Assert.Equal(1, collapsed);
        // The 1s at the bottom of columns 0 and 1 go, column 1 empties and closes, and the 33
        // column shifts to index 1.
        Assert.Equal(new[] { "2", "33" }, core.collapseNodes.Select(column => string.Concat(column.Select(n => n.id))));

        core.DetermineMatches();
        Crush(core, 1, 0);
        // After the 33 go, only a lone 2 is left with no group, so the level fails and the timer
        // stops.
        core.DetermineMatches();
        Assert.Equal(1, failed);
        Assert.False(core.isTimerOn);
    }

    [Fact]
    public void AnEmptyBoardCompletesTheLevelAndTapsWaitForTheClock() {
        CollapseCore core = Board("11");
        core.isTimerOn = false;
        core.WillSelect(core.collapseNodes[0][0]);
        Assert.Equal("..", Selected(core));
        core.isTimerOn = true;
        Crush(core, 0, 0);
        core.DetermineMatches();
        Assert.Equal(1, completed);
        Assert.Equal(0, failed);
    }

    [Fact]
    public void StarsAndTimeLeftFollowTheLevelsTimesUntilTheTimeOut() {
        CollapseCore core = Board("11", "22");
        Assert.Equal(1, core.GetTimeRemainingPercentage());
        core.currentLevel = new LevelModel { levelTimer = new LevelModel.LevelTimer { timeLimit = 1, threeStarTime = 0.5f, twoStarTime = 0.25f } };
        // The asserted values fit a limit of 1 read as 60 seconds. Three stars last to 30 seconds;
        // at 46 seconds, 14 are left, under 15, so one star; at 61 seconds, none.
        int[] stars = new[] { 0f, 31, 46, 61 }.Select(elapsed => { core.timeElapsed = elapsed; return core.GetStarLevel(); }).ToArray();
        Assert.Equal(new[] { 3, 2, 1, 0 }, stars);
        Assert.Equal(0, core.GetTimeRemainingPercentage());
        core.timeElapsed = 15;
        Assert.Equal(0.75f, core.GetTimeRemainingPercentage(), 3);

        // With 15 seconds already elapsed, the time runs out at 60, between 44.9 and 45.1 more
        // seconds.
        Host.Wait(44.9f);
        Assert.Equal(0, timedOut);
        Host.Wait(0.2f);
        Assert.Equal(1, timedOut);
        Assert.False(core.isTimerOn);
    }
}
