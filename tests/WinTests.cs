/*
 * Plays winning runs and checks the win popup, its rewards and the six character endings. SeedFor
 * and Flag let a test choose which ending plays and then read the private flag that records it.
 * Level 5 is won with a single pair of taps, so most cases use it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WinTests {
    // The seed that makes the characters pick ending r: the win popup's line takes one draw first.
    static int SeedFor(int ending) {
        // Tries seeds from 0 upward with no limit. It only works if the game makes these two draws
        // in this order right after the caller sets the seed.
        for (int seed = 0; ; seed++) {
            UnityEngine.Random.seed = seed;
            UnityEngine.Random.Range(0, 3);
            if (UnityEngine.Random.Range(0, 6) == ending) return seed;
        }
    }

    static bool Flag(string name) {
        // Reads a private bool by name through reflection from the scene's controller; a missing
        // field makes GetField return null and the call throw.
        return (bool)typeof(CharactersWinAnimationController).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Game.Find<CharactersWinAnimationController>());
    }

    [Fact]
    public void EachOfTheSixEndingsReachesTheWinPopup() {
        string[] endings = { "isPlywood", "jose", "isRogelio", "isTable", "isLadder", "seeSaw" };
        for (int ending = 0; ending < 6; ending++) {
            Game.Start("GameplayScene", 5);
            UnityEngine.Random.seed = SeedFor(ending);
            string played = Game.Run("wait 3.5;block 0 2;block 0 2;wait 12;look");
            Assert.Contains("levelHeaderText: LEVEL 5", played);
            Assert.Contains("♪ You Win", played);
            // Jose and the seesaw ending have no flag, so their visible state is checked instead.
            if (ending == 1) Assert.True(Game.Named("Jose").activeSelf);
            else if (ending == 5) Assert.True(Game.Named("LolaNidora").GetComponent<Animator>().GetBool("isLevelEnd") && !Game.Named("Jose").activeSelf);
            else Assert.True(Flag(endings[ending]));
        }
        // The Rogelio ending moves yayadub under Rogelio1.
        Assert.Equal("Rogelio1", GetYayaParentAfterRogelioEnding());
    }

    static string GetYayaParentAfterRogelioEnding() {
        Game.Start("GameplayScene", 5);
        UnityEngine.Random.seed = SeedFor(2);
        Assert.Contains("♪ rogelio", Game.Run("wait 3.5;block 0 2;block 0 2;wait 4"));
        return Game.Named("yayadub").transform.parent.name;
    }

    [Fact]
    public void WinningFillsTheSlotsLevelsUpAndSavesTheStars() {
        Game.Start("GameplayScene", 1);
        // Three stars exactly fill level 1's three needed slots, so the player reaches level 2
        // with 0 of 4 filled.
        string won = Game.Run(Game.WinLevelOne + ";wait 12;look");
        Assert.Contains("lolanidoraText: ", won);
        Assert.Contains("WinStar3: [star]", won);
        Assert.Contains("♪ starSlot", won);
        Assert.Contains("levelText: Congratulations!   You are now level 2.", won);
        Assert.Contains("energyRewardText: " + BrivaLiaConfig.instance.levelRow[1].energy, won);
        Assert.Contains("coinRewardText: 100", won);
        Assert.Contains("player-level slots: 0/4", won);
        Assert.Equal(2, GameCore.PlayerProperties.PlayerLevel);
        Assert.Equal(22, GameCore.PlayerProperties.Energy);
        Assert.Equal(3, GameCore.PlayerProperties.GetLevelStars(1));
        Assert.Equal(1, GameCore.PlayerProperties.TotalFinishedLevels);

        // The fireworks are gone after the level-up popup closes, and Continue returns to the
        // level select.
        Game.Run("tap CloseLevelUp;wait 8");
        Assert.Null(Game.Named("Firework1(Clone)") ?? Game.Named("Firework2(Clone)"));
        Assert.Contains("tap: Continue, Facebook", Game.Run("look"));
        Game.Run("tap Continue;wait 1.1");
        Assert.Equal("LevelSelect", Engine.CurrentScene);
    }

    [Fact]
    public void TheFacebookButtonLogsInAndSharesTheLevel() {
        Game.Start("GameplayScene", 5);
        // Facebook logs in with three read permissions before sharing a text with the level
        // number.
        string shared = Game.Run("wait 3.5;block 0 2;block 0 2;wait 12;tap CloseLevelUp;wait 3;tap Facebook");
        Assert.Contains("[facebook] logged in with public_profile, email, user_friends", shared);
        Assert.Contains("I successfully solved level 5 of Kalye Crush!", shared);
    }
}
