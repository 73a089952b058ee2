/*
 * Tests the player and settings model directly: energy refill from the saved last-checked time,
 * spending, star experience and level-ups, the per-level table limits, finished-level records, and
 * saved sound settings. Player starts the Splash scene with an optional PlayerPrefs seed and
 * returns GameCore.PlayerProperties. Each case therefore reads a player built from those prefs.
 */
using System;
using System.Globalization;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class PlayerTests {
    static IPlayer Player(Action before = null) {
        Game.Start("Splash", 1, before);
        return GameCore.PlayerProperties;
    }

    [Fact]
    public void EnergyComesBackOneEverySevenMinutesUpToTheMaximum() {
        // Twenty-two minutes gives three whole seven-minute steps, 10 up to 13, with 1 minute,
        // about 60 seconds, carried forward. Reading Energy twice must not add the same minutes
        // again.
        IPlayer player = Player(() => {
            PlayerPrefs.SetInt("Energy", 10);
            PlayerPrefs.SetString("LastCheckedTime", DateTime.Now.AddMinutes(-22).ToString(CultureInfo.InvariantCulture));
        });
        Assert.Equal(13, player.Energy);
        Assert.Equal(13, player.Energy);
        Assert.InRange(player.ElapsedSeconds, 60, 62);
        // A day back would refill far past the maximum, so energy stops at 20.
        PlayerPrefs.SetString("LastCheckedTime", DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        Assert.Equal(20, player.Energy);

        // The time is saved under en-US and read under th-TH, whose default calendar differs, and
        // energy must stay 15. The finally block puts the culture back so later tests are
        // unaffected.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try {
            player = Player(() => PlayerPrefs.SetInt("Energy", 15));
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            Assert.Equal(15, player.Energy);
        } finally {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SpendingStopsAtZero() {
        IPlayer player = Player();
        // Spending from 20: 8 leaves 12, then 15 more stops at 0 instead of going negative, and a
        // zero cost still passes at empty.
        player.Energy -= 8;
        Assert.Equal(12, player.Energy);
        player.Energy -= 15;
        Assert.Equal(0, player.Energy);
        Assert.False(player.HasNeededEnergy(1));
        Assert.True(player.HasNeededEnergy(0));
    }

    [Fact]
    public void FilledStarsLevelUpKeepingTheRemainderAndRefillEnergy() {
        IPlayer player = Player();
        // Level 1 needs 3 stars. Setting 5 stars gives level 2 with 2 left over, energy 2 becomes
        // 22, and level 2 then needs 4.
        player.Energy = 2;
        player.PlayerStarExperience = 2;
        Assert.Equal(1, player.PlayerLevel);
        player.PlayerStarExperience = 5;
        Assert.Equal(2, player.PlayerLevel);
        Assert.Equal(2, player.PlayerStarExperience);
        Assert.Equal(22, player.Energy);
        Assert.Equal(4, player.LevelUpRequiredStar);
    }

    [Fact]
    public void PastTheLastRowMaxEnergyAndStarsNeededStayAtTheTop() {
        IPlayer player = Player();
        int rows = BrivaLiaConfig.instance.levelRow.Count;
        // Max energy at level L comes from row L-1 and stars needed from row L. At the last level,
        // max energy keeps the last row and the stars needed become a fixed 12 instead of reading
        // past the end.
        player.PlayerLevel = rows - 1;
        Assert.Equal(BrivaLiaConfig.instance.levelRow[rows - 2].maxEnergy, player.MaxEnergy);
        Assert.Equal((int)BrivaLiaConfig.instance.levelRow[rows - 1].starsNeeded, player.LevelUpRequiredStar);
        player.PlayerLevel = rows;
        Assert.Equal(BrivaLiaConfig.instance.levelRow[rows - 1].maxEnergy, player.MaxEnergy);
        Assert.Equal(12, player.LevelUpRequiredStar);
    }

    [Fact]
    public void FinishedLevelsCountOnceAndKeepTheirBestStars() {
        IPlayer player = Player();
        // A worse result does not lower the best stars and a better one raises them. Replays do
        // not add to the count, and an unplayed level reads 0.
        player.AddFinishedLevel(1, 2);
        player.AddFinishedLevel(1, 1);
        Assert.Equal(2, player.GetLevelStars(1));
        player.AddFinishedLevel(1, 3);
        player.AddFinishedLevel(2, 1);
        Assert.Equal(3, player.GetLevelStars(1));
        Assert.Equal(0, player.GetLevelStars(3));
        Assert.Equal(2, player.TotalFinishedLevels);
    }

    [Fact]
    public void SettingsStartOnAndEachToggleIsSavedAndSentToTheSounds() {
        Game.Start("TestEnergy");
        // A new GameSettings reads the saved values, so the second instance sees SFX off. SFX
        // mutes the effect groups and Music the playlist, and turning them back on undoes both.
        IGameSettings settings = new GameSettings();
        Assert.True(settings.SFX && settings.Music);
        settings.SFX = false;
        settings.Music = false;
        Assert.False(new GameSettings().SFX);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(MasterAudio.GrabGroup("rogelio").isMuted && MasterAudio.PlaylistMuted);
        settings.SFX = true;
        settings.Music = true;
        Assert.False(MasterAudio.GrabGroup("rogelio").isMuted || MasterAudio.PlaylistMuted);
    }
}
