/*
 * Checks the opening scenes: the splash delay into the title, the single persistent GameCore, the
 * title's tap-to-continue transition, its blinking prompt and the rolling credits.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class StartTests {
    [Fact]
    public void SplashKeepsTheCoreSetsSoundOnAndOpensTheTitleAfterEightSeconds() {
        Game.Start("Splash");
        string shown = Game.Run("wait 7.9;look");
        Assert.Contains("[analytics] openApp", shown);
        Assert.Contains("scene: Splash", shown);
        // Each of the three bad commands prints the help text once, so "Commands:" appears three
        // times.
        Assert.Equal(3, Game.Run("block x;wait;key Nope").Split("Commands:").Length - 1);
        Assert.True(GameCore.GameSettings.SFX && GameCore.GameSettings.Music);
        GameCore core = GameCore.Instance;

        // The title opens between 7.9 and 8.1 seconds and keeps the same GameCore instance.
        Assert.Contains("scene: Title", Game.Run("wait 0.2;look"));
        Assert.Same(core, GameCore.Instance);
    }

    [Fact]
    public void TitleTapOpensTheCurrentLevelBehindTheClouds() {
        Game.Start("Title", 2);
        Assert.NotNull(Game.Named("Background").GetComponent<UnityEngine.UI.Image>().sprite);
        // The cloud transition keeps the title up at 0.5 s and only afterwards opens level 2, the
        // level passed to Start.
        Game.Run("tap TapToContinue;wait 0.5");
        Assert.Equal("Title", Engine.CurrentScene);
        Game.Run("wait 0.6");
        Assert.Equal("GameplayScene", Engine.CurrentScene);
        Assert.Contains("levelText: Level 2", Game.Run("wait 1.2;look"));
    }

    [Fact]
    public void TheTitleTextBlinksAndTheCreditsRollUpAndStartAgain() {
        Game.Start("Title");
        UnityEngine.UI.Text tapText = Game.Named("TapToContinue").GetComponent<UnityEngine.UI.Text>();
        // The prompt is faded out at 1.05 s and back above half opacity at 1.85 s.
        Game.Run("wait 1.05");
        Assert.True(tapText.color.a < 0.1f);
        Game.Run("wait 0.8");
        Assert.True(tapText.color.a > 0.5f);

        Game.Run("tap Credits;wait 5");
        Transform roll = Game.Named("CreditsPanel").transform;
        Assert.InRange(roll.localPosition.y, 100f, 200f);
        // Reopening the credits starts the roll over, and once it runs through it begins again
        // below zero while the close button stays.
        Game.Run("tap CloseCredits;wait 1;tap Credits;wait 5");
        Assert.InRange(roll.localPosition.y, 100f, 200f);
        Game.Run("wait 6");
        Assert.True(roll.localPosition.y < 0);
        Assert.Contains("CloseCredits", Game.Run("look"));
    }
}
