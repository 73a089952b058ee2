/*
 * Drives the level-select scene: the level buttons and their states, the play popup and its energy
 * check, the saved settings toggles, the ad and store buttons, and the energy refill clock. The
 * optional third argument to Game.Start runs before the scene loads and seeds PlayerPrefs or
 * player progress. That way each case begins from a known energy, finished level or last-checked
 * time. The ad outcome is steered by setting Advertisement.result and Advertisement.ready.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LevelSelectTests {
    [Fact]
    public void LevelButtonsShowFinishedOpenAndLockedLevels() {
        // With level 1 done at 2 stars, level 2 is the next one open and levels 3 to 36 stay
        // locked.
        Game.Start("LevelSelect", 1, () => GameCore.PlayerProperties.AddFinishedLevel(1, 2));
        string shown = Game.Run("wait 0.1;look");
        Assert.Contains("level 1: finished, 2 stars", shown);
        Assert.Contains("level 2: open, sparkling", shown);
        Assert.Contains("levels 3-36: locked", shown);
        Assert.Contains("playerLevelText: 1", shown);
        Assert.True(Game.Named("ScrollClouds").transform.position.y > -300);
        // Tapping a locked level does not open the play popup.
        Game.Run("tap Level3;wait 0.5");
        Assert.False(PlayGamePopUpController.Instance.holder.gameObject.activeSelf);
        string settings = Game.Run("tap Settings;wait 0.6;look");
        // The newline right after open shows that the sparkle is off while settings covers the
        // map; it comes back once settings closes.
        Assert.Contains("level 2: open\n", settings);
        Assert.Contains("tap: SFX [on], Music [on], Ad, CloseSettings\n", settings);
        Assert.Contains("level 2: open, sparkling", Game.Run("tap CloseSettings;wait 0.6;look"));
        Game.Run("tap Back;wait 1.1");
        Assert.Equal("Title", Engine.CurrentScene);
    }

    [Fact]
    public void PlayTakesTheEnergyCostAndOpensTheLevel() {
        Game.Start("LevelSelect", 1, () => GameCore.PlayerProperties.AddFinishedLevel(1, 3));
        string popup = Game.Run("wait 0.1;tap Level2;wait 0.4;look");
        Assert.Contains("levelText: Level 2", popup);
        Assert.Contains("energyCostText: Energy Cost: 5", popup);
        Assert.Contains("tap: Play, Close\n", popup);
        // Play deducts the cost at once, 20 down to 15, then loads the level after its transition.
        Assert.Contains("heartReduceText: 5", Game.Run("tap Play;look"));
        Assert.Equal(15, GameCore.PlayerProperties.Energy);
        Game.Run("wait 1.5");
        Assert.Equal("GameplayScene", Engine.CurrentScene);
        Assert.Equal(2, CollapseCore.currentLevelNumber);
    }

    [Fact]
    public void WithTooLittleEnergyPlayIsDisabledAndShowsTheGenericPopup() {
        // Energy of 4 is one short of the 5 cost, so the cost is drawn red and Play is disabled.
        Game.Start("LevelSelect", 1, () => PlayerPrefs.SetInt("Energy", 4));
        string popup = Game.Run("wait 0.1;tap Level1;wait 0.4;look");
        Assert.Contains("energyCostText: Energy Cost: 5 (red)", popup);
        Assert.Contains("tap: DisabledPlay, Close\n", popup);
        Assert.Contains("message: Not enough energy to play this level.", Game.Run("tap DisabledPlay;look"));
        // OK dismisses only the message; Close then hides the play popup.
        Assert.DoesNotContain("message:", Game.Run("tap OK;look"));
        Game.Run("tap Close;wait 0.4");
        Assert.False(PlayGamePopUpController.Instance.holder.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsTogglesAreSavedAndMuteTheSoundsAlsoAtTheNextStart() {
        Game.Start("LevelSelect");
        // Turning both toggles off updates GameSettings at once and mutes the effect groups and
        // the playlist.
        Game.Run("wait 0.1;tap Settings;wait 0.6;tap SFX;tap Music");
        Assert.False(GameCore.GameSettings.SFX || GameCore.GameSettings.Music);
        string muted = Game.Run("look");
        Assert.Contains("muted: MoonGemCollects, Pop, plywood", muted);
        Assert.Contains("playlist", muted);
        Assert.DoesNotContain("♪ PopOut", Game.Run("tap CloseSettings"));

        // Restarts from Splash with isFirstTime set to 1 and only Music written back to 1. The
        // expected result is effects still muted from the saved toggle while music plays.
        Game.Start("Splash", 1, () => { PlayerPrefs.SetInt("isFirstTime", 1); PlayerPrefs.SetInt("Music", 1); });
        Assert.True(MasterAudio.GrabGroup("buttontap").isMuted && !MasterAudio.PlaylistMuted);
    }

    [Fact]
    public void TheAdButtonSendsItsEventAndOpensTheStore() {
        Game.Start("LevelSelect");
        string tapped = Game.Run("wait 0.1;tap Settings;wait 0.6;tap Ad");
        // The ad button logs its own analytics event before opening the store page.
        Assert.Contains("[analytics] tapPHSlam", tapped);
        Assert.Contains("[open URL] https://play.google.com/store/apps/details?id=com.renrivik.phslam", tapped);
    }

    [Fact]
    public void AFinishedAdRewardsEnergyAndEachOtherAnswerRaisesItsOwnEvent() {
        Game.Start("LevelSelect", 1, () => PlayerPrefs.SetInt("Energy", 10));
        // A finished ad turns 10 energy into 15.
        Assert.Contains("[ad shown]", Game.Run("wait 0.1;tap WatchAd"));
        Assert.Equal(15, GameCore.PlayerProperties.Energy);
        // Skipped, failed and unavailable ads each show their own message and give nothing, so
        // energy stays at 15.
        Advertisement.result = ShowResult.Skipped;
        Assert.Contains("message: Watch the whole ad to get energy.", Game.Run("tap WatchAd;look"));
        Advertisement.result = ShowResult.Failed;
        Assert.Contains("message: The ad could not be shown.", Game.Run("tap WatchAd;look"));
        Advertisement.ready = false;
        Assert.Contains("message: No ad is available right now.", Game.Run("tap WatchAd;look"));
        Assert.Equal(15, GameCore.PlayerProperties.Energy);
    }

    [Fact]
    public void EnergyRefillsEverySevenMinutesUpToTheMaximumAndLeavingWhenShortSchedulesTheNotification() {
        Game.Start("LevelSelect", 1, () => {
            PlayerPrefs.SetInt("Energy", 0);
            // Fifteen minutes at one energy per seven gives 2 from empty, with 1 minute already
            // spent toward the next, leaving about 6:00. The pattern allows a few seconds of
            // drift.
            PlayerPrefs.SetString("LastCheckedTime", DateTime.Now.AddMinutes(-15).ToString(CultureInfo.InvariantCulture));
        });
        string shown = Game.Run("wait 0.1;look");
        Assert.Contains("energyText: 2/20", shown);
        Assert.Matches("refillTime: (6:00|5:5[0-9])", shown);
        // Pausing while short of full schedules one energy-full notification; quitting cancels the
        // pending one and schedules it again.
        Assert.Single(Regex.Matches(Game.Run("pause"), "Energy Full: Your energy is now full."));
        string quit = Game.Run("quit");
        Assert.Contains("[notification] 1 cancelled", quit);
        Assert.Contains("Energy Full: Your energy is now full.", quit);

        Game.Start("LevelSelect", 1, () => PlayerPrefs.SetInt("Energy", 0));
        // Empty energy plays the empty-energy particles.
        Assert.Contains("EmptyEnergyParticle: particles playing", Game.Run("wait 0.1;look"));

        // Two hundred minutes would refill 28, but energy stops at the maximum of 20, shown green,
        // and pausing at full schedules nothing.
        Game.Start("LevelSelect", 1, () => PlayerPrefs.SetString("LastCheckedTime", DateTime.Now.AddMinutes(-200).ToString(CultureInfo.InvariantCulture)));
        Assert.Contains("energyText: 20/20 (green)", Game.Run("wait 0.1;look"));
        Assert.DoesNotContain("Energy Full", Game.Run("pause"));
    }
}
