/*
 * Checks the shipped level and player-level config, and the model helpers that read it. One part
 * checks the data itself: level ids, timers and energy costs, generated shapes, and whether each
 * level can be cleared, found by a brute-force search. Another checks the helpers: seeded
 * generation and deep duplication, lookup by id, sprite picking, TriggerCounter intervals, and the
 * player-level slots. Tests that need frames or live objects first start a scene through
 * Game.Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigTests {
    [Fact]
    public void EveryShippedLevelLoadsAndGeneratesItsShape() {
        List<LevelModel> levels = LevelConfig.instance.levels;
        Assert.True(levels.Count >= 36);
        // Level ids must run 1, 2, 3 and so on in list order, with no gaps.
        Assert.Equal(Enumerable.Range(1, levels.Count), levels.Select(level => level.id));
        foreach (LevelModel level in levels) {
            Assert.True(level.levelTimer.timeLimit > level.levelTimer.threeStarTime && level.levelTimer.threeStarTime > level.levelTimer.twoStarTime);
            Assert.True(level.levelGate.energyCost > 0 && level.blockNodes.Count >= level.maxTypes);
            // Generation runs on a duplicate so that the config's own lists stay untouched. Only
            // levels without fixed data have their column counts compared with levelShape.
            List<IntListWrapper> data = LevelModel.Duplicate(level).GetLevelData();
            if (level.levelData.Count == 0) Assert.Equal(level.levelShape, data.Select(column => column.nodeList.Count));
        }
        Assert.Contains(levels, level => level.levelData.Count > 0 && level.blockNodes.Any(node => node.destroyOnce));
        // Each row's stars needed must be one of the StarsPerLevelUp values.
        Assert.All(BrivaLiaConfig.instance.levelRow, row => Assert.Contains((int)row.starsNeeded, new[] { 3, 4, 5, 7, 12 }));
        Assert.All(BlockConfig.instance.blocks, block => Assert.Null(block.GetBlockSprite(0).sprite));
    }

    // The level-up popup reads the row of the player level before each level-up.
    [Fact]
    public void AllTheLevelsStarsLevelThePlayerUpOnlyFromARowTheConfigHolds() {
        Game.Start("Splash");
        IPlayer player = GameCore.PlayerProperties;
        // Three stars for each level is the most experience a player can earn. Each added star
        // that raises the level must do so from a level between 1 and the row count minus 1.
        for (int star = 0; star < 3 * LevelConfig.instance.levels.Count; star++) {
            int before = player.PlayerLevel;
            player.PlayerStarExperience++;
            if (player.PlayerLevel > before) Assert.InRange(before, 1, BrivaLiaConfig.instance.levelRow.Count - 1);
        }
    }

    [Fact]
    public void EveryShippedLevelCanBeCleared() {
        foreach (LevelModel level in LevelConfig.instance.levels) {
            List<List<int>> board = LevelModel.Duplicate(level).GetLevelData().Select(c => c.nodeList.Select(n => n.id).ToList()).ToList();
            // Levels with destroy-once blocks are skipped, since Clearable treats every id the
            // same.
            Assert.True(level.blockNodes.Any(node => node.destroyOnce) || Clearable(board, new HashSet<string>()), "level " + level.id);
        }
    }

    // Tries each group of two or more touching same ids, as the board collapses them, until the board is empty.
    static bool Clearable(List<List<int>> board, HashSet<string> tried) {
        if (board.Count == 0) return true;
        // Each board state gets a key with its columns joined by '|'; a state already tried
        // returns false, which stops repeated searches.
        if (!tried.Add(string.Join("|", board.Select(column => string.Concat(column))))) return false;
        // seen is shared across the whole scan, so each cell belongs to exactly one group.
        HashSet<(int, int)> seen = new HashSet<(int, int)>();
        for (int x = 0; x < board.Count; x++) {
            for (int y = 0; y < board[x].Count; y++) {
                List<(int, int)> group = new List<(int, int)>();
                Stack<(int, int)> next = new Stack<(int, int)>();
                if (seen.Add((x, y))) next.Push((x, y));
                while (next.Count > 0) {
                    (int gx, int gy) = next.Pop();
                    group.Add((gx, gy));
                    foreach ((int nx, int ny) in new[] { (gx + 1, gy), (gx - 1, gy), (gx, gy + 1), (gx, gy - 1) }) {
                        // Neighbours are the cells above and below, and the cells at the same
                        // index in the next column on either side; columns are bottom-up, so those
                        // sit at the same height.
                        if (nx >= 0 && nx < board.Count && ny >= 0 && ny < board[nx].Count && board[nx][ny] == board[x][y] && seen.Add((nx, ny))) next.Push((nx, ny));
                    }
                }
                if (group.Count < 2) continue;
                // Removing the group's cells compacts each column, as blocks fall, and dropping
                // empty columns closes them. For [[1,2],[1],[3,3]], removing the 1s gives
                // [[2],[3,3]]; removing the 3s then leaves [[2]], which has no group.
                List<List<int>> after = board.Select((column, cx) => column.Where((id, cy) => !group.Contains((cx, cy))).ToList()).Where(column => column.Count > 0).ToList();
                if (Clearable(after, tried)) return true;
            }
        }
        return false;
    }

    [Fact]
    public void GenerationRepeatsForTheSameSeedSkipsDestroyOnceTypesAndDuplicatesShareNoLists() {
        LevelModel level = new LevelModel { blocksLocationSeed = 7, maxTypes = 4, levelShape = new List<int> { 4, 5, 3, 6 } };
        level.blockNodes = Enumerable.Range(0, 4).Select(i => new BlockNode { destroyOnce = i == 1 }).ToList();
        LevelModel copy = LevelModel.Duplicate(level);
        string first = string.Join("|", level.RandomizeLevelData().Select(c => string.Join(",", c.nodeList.Select(n => n.id))));
        string second = string.Join("|", copy.RandomizeLevelData().Select(c => string.Join(",", c.nodeList.Select(n => n.id))));
        Assert.Equal(first, second);
        // Type 1 is destroy-once and must never be generated; the other ids are single digits, so
        // a "1" substring can only come from it.
        Assert.DoesNotContain("1", first);
        Assert.Equal(new[] { 4, 5, 3, 6 }, level.levelData.Select(c => c.nodeList.Count));
        LevelModel fresh = new LevelModel { levelShape = new List<int> { 4, 5, 3, 6 } };
        // A level with no block types still gets columns of its shape's lengths.
        Assert.Equal(new[] { 4, 5, 3, 6 }, fresh.RandomizeLevelData().Select(c => c.nodeList.Count));

        LevelModel duplicate = LevelModel.Duplicate(level);
        // Changing the duplicate's lists and block nodes must leave the original's unchanged, so
        // Duplicate copies them deeply.
        duplicate.levelData[0].nodeList.Clear();
        duplicate.levelShape.Add(9);
        duplicate.blockNodes[0].destroyOnce = true;
        Assert.Equal(4, level.levelData[0].nodeList.Count);
        Assert.Equal(4, level.levelShape.Count);
        Assert.False(level.blockNodes[0].destroyOnce);
    }

    [Fact]
    public void GetLevelFindsLevelsByIdAndPicksAnyForZero() {
        LevelConfig config = LevelConfig.instance;
        // Ids start at 1, so id 3 is at index 2; an id past the end gives null.
        Assert.Same(config.levels[2], config.GetLevel(3));
        Assert.Null(config.GetLevel(config.levels.Count + 1));
        Assert.Contains(config.GetLevel(0), config.levels);
    }

    [Fact]
    public void BlockSpritesArePickedByIdOrAtRandom() {
        BlockModel model = new BlockModel { blockSprites = Enumerable.Range(0, 3).Select(_ => new BlockSprite { sprite = new Sprite() }).ToList() };
        Assert.Same(model.blockSprites[2], model.GetBlockSprite(2));
        // An id beyond the list, like 5, or an id of 0 still returns one of the sprites.
        Assert.Contains(model.GetBlockSprite(5), model.blockSprites);
        Assert.Contains(model.GetBlockSprite(0), model.blockSprites);
    }

    [Fact]
    public void TriggerCounterFiresEveryIntervalOrEveryTimeAtZero() {
        Game.Start("TestEnergy");
        int fired = 0;
        TriggerCounter counter = new GameObject("Counter").AddComponent<TriggerCounter>();
        counter.id = "every third";
        counter.triggerInterval = 3;
        counter.triggerEvent = new UnityEngine.Events.UnityEvent();
        counter.triggerEvent.AddListener(() => fired++);
        for (int i = 0; i < 7; i++) counter.Trigger();
        // With an interval of 3, seven triggers fire on the third and the sixth.
        Assert.Equal(2, fired);
        counter.id = "every time";
        counter.triggerInterval = 0;
        counter.Trigger();
        Assert.Equal(3, fired);
    }

    [Fact]
    public void PlayerLevelSlotsFillOneByOneThenFadeAway() {
        Game.Start("TestEnergy");
        PlayerLevelStarsController slots = new GameObject("Slots").AddComponent<PlayerLevelStarsController>();
        slots.PlayerLevelStars = Enumerable.Range(0, 3).Select(i => new GameObject("Slot").transform).ToArray();
        for (int i = 0; i < 3; i++) {
            slots.PlayerLevelStars[i].localPosition = new Vector3(i + 1, 0);
            slots.PlayerLevelStars[i].gameObject.SetActive(false);
        }
        List<bool> answers = new List<bool>();
        slots.Initialize(1);
        // The slots sit at x = 1, 2, 3, so after Initialize(1) the next free slot is at x = 2.
        Assert.Equal(2, slots.GetNextAvailableSlotPosition().x);
        slots.AddStarExperience(answers.Add);
        Assert.Equal(new[] { false }, answers);
        slots.AddStarExperience(answers.Add);
        // The second star's answer does not come at once; it arrives as true about 0.6 seconds
        // later.
        Assert.Single(answers);
        Host.Wait(0.6f);
        Assert.Equal(new[] { false, true }, answers);
        // Unity's overloaded equality makes a destroyed object equal null.
        Assert.True(slots == null);
    }
}
