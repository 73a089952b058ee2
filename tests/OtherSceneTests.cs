/*
 * Covers the smaller scenes: the F1 debugger overlay and its level controls, the MatchThing icon
 * grid, and the TestEnergy readout. The debugger is opened in Splash and GameplayScene is then
 * loaded directly. Its buttons are still tapped after that load.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherSceneTests {
    [Fact]
    public void TheDebuggerShowsTheLevelAndTimeAndSwitchesLevels() {
        Game.Start("Splash");
        Game.Run("key F1");
        Assert.Contains("tap: BlockSteps [off], FreePlay [off], PreviousLevel, NextLevel, ResetLevel", Game.Run("look"));
        Engine.LoadScene("GameplayScene");
        Game.Run("wait 1");
        // Resetting drops the level's blocks in again, giving 12 Pop sounds, and the debug timer
        // then reads 01:32.
        string reset = Game.Run("tap ResetLevel;wait 3.5;look");
        Assert.Equal(12, reset.Split('\n').Count(line => line == "♪ Pop"));
        string shown = Game.Run("look");
        Assert.Contains("debugLevel: 1", shown);
        Assert.Contains("debugTimer: timer: 01:32", shown);

        // BlockSteps labels each block with its step value as its only Text child.
        Game.Run("tap BlockSteps;tap FreePlay;tap NextLevel;wait 0.1");
        Assert.Equal(2, CollapseCore.currentLevelNumber);
        CollapseNode block = Game.Find<CollapseCore>().collapseNodes[0][0];
        Assert.Equal(block.nodeData.step.ToString(), block.GetComponentsInChildren<Text>().Single().text);
        // Two PreviousLevel taps from level 2 stop at level 1, and ResetLevel keeps the current
        // level.
        Game.Run("tap PreviousLevel;tap PreviousLevel;wait 0.1");
        Assert.Equal(1, CollapseCore.currentLevelNumber);
        Game.Run("tap ResetLevel;wait 0.1");
        Assert.Equal(1, CollapseCore.currentLevelNumber);

        // With FreePlay on, spending leaves energy at 20 and any cost passes even at zero.
        GameCore.PlayerProperties.Energy -= 5;
        Assert.Equal(20, GameCore.PlayerProperties.Energy);
        GameCore.PlayerProperties.Energy = 0;
        Assert.True(GameCore.PlayerProperties.HasNeededEnergy(999));
        // A second F1 hides the overlay.
        Assert.DoesNotContain("debugLevel", Game.Run("key F1;look"));
    }

    [Fact]
    public void MatchThingIconsHighlightTheirGroupAndCollapseIt() {
        Game.Start("MatchThing");
        string shown = Game.Run("wait 0.1;look");
        Assert.Contains("Icon0_1: text 1, blue, id 1 step 5", shown);
        MatchThingIcon icon = Game.Named("Icon0_1").GetComponent<MatchThingIcon>();
        Assert.Equal(icon.iconType.color.r, icon.GetComponent<Image>().color.r);
        Assert.Equal("1", icon.text.text);

        // A tap highlights a group of two icons. Icon2_1 shares id 1 but has step 2, so it stays
        // out of the group.
        string highlighted = Game.Run("tap Icon0_1;look");
        Assert.Equal(2, highlighted.Split('\n').Count(line => line.EndsWith("highlighted")));
        Assert.Contains("Icon0_2: text 1, blue, id 1 step 5, highlighted", highlighted);
        Assert.Contains("Icon2_1: text 1, blue, id 1 step 2\n", highlighted);

        // Tapping a highlighted icon collapses the group, removing both icons while others such as
        // Icon0_0 remain.
        string collapsed = Game.Run("tap Icon0_2;look");
        Assert.DoesNotContain("Icon0_1", collapsed);
        Assert.DoesNotContain("Icon0_2", collapsed);
        Assert.Contains("Icon0_0", collapsed);
    }

    [Fact]
    public void TestEnergyCountsEnergyBackAsMinutesPass() {
        // Measured from 15 minutes ago, the readout shows the raw 15 minutes and the 1 minute left
        // after whole seven-minute steps.
        Game.Start("TestEnergy", 1, () => PlayerPrefs.SetString("LastCheckedTime", DateTime.Now.AddMinutes(-15).ToString(CultureInfo.InvariantCulture)));
        string shown = Game.Run("wait 0.1;look");
        Assert.Contains("energyText: Energy: 5/10", shown);
        Assert.Contains("noUpdatedElapsedMinutesText: 15", shown);
        Assert.Contains("elapsedMinutesText: 1", shown);
        Assert.Contains("previousTimeText: " + DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture), shown);
    }
}
