/*
 * Serializable level description plus a seeded layout generator. GetLevelData returns the stored
 * columns or calls RandomizeLevelData, which reseeds Unity's global Random with blocksLocationSeed
 * so the same seed and settings give the same layout. The generator first lays one node per column
 * in runs of a single type. It then repeatedly inserts same-type horizontal runs and vertical
 * stacks whose type differs from every neighbour they will touch, stamping each insertion with an
 * increasing step. Finally it pads each column up to its levelShape height with the column's first
 * type. BlockNode, IntListWrapper and NodeData hold per-type settings, one column and one cell.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelModel {
    /// <summary>
    /// Seeds RandomizeLevelShape.
    /// </summary>
    public int id;
    /// <summary>
    /// Seeds RandomizeLevelData.
    /// </summary>
    public int blocksLocationSeed;
    /// <summary>
    /// One IntListWrapper per column.
    /// </summary>
    public List<IntListWrapper> levelData;
    /// <summary>
    /// Target height of each column. Its Count sets the number of columns generated.
    /// </summary>
    public List<int> levelShape;
    /// <summary>
    /// The first node id of each column after the base pass. GetIdAt and the final padding read it,
    /// and it is only filled while generating.
    /// </summary>
    private List<int> baseBlockNodes;
    /// <summary>
    /// Indexed by node id.
    /// </summary>
    public List<BlockNode> blockNodes;
    /// <summary>
    /// Generation draws ids 0..maxTypes-1 and raises this value to at least 3.
    /// </summary>
    public int maxTypes = 3;
    /// <summary>
    /// Upper bound on extendedLength for both kinds of insertion during generation.
    /// </summary>
    public int maxExtendRange = 1;

    /// <summary>
    /// Copied by Duplicate. CollapseCore and TimerDisplayController read the minute values inside
    /// levelTimer instead.
    /// </summary>
    public float timeLimit;
    public float threeStarTime;
    public float twoStarTime;

    public LevelTimer levelTimer;
    public LevelGate levelGate;
    /// <summary>
    /// Order stamp for generated nodes. After generation it is one more than the last stamp used.
    /// </summary>
    public int steps = 1;

    [System.Serializable]
    public struct LevelTimer {
        public float timeLimit;
        public float threeStarTime;
        public float twoStarTime;
    }

    [System.Serializable]
    public struct LevelGate {
        public int energyCost;
        public int userLevel;
        public int starCollected;
    }

    public LevelModel() {
        levelData = new List<IntListWrapper>();
        levelShape = new List<int>();
        blockNodes = new List<BlockNode>();
        steps = 1;
    }

    public void CopyBlockNodes() {

    }

    /// <summary>
    /// IntListWrapper.Duplicate gives each column a new list, so inserting into or padding the copy
    /// leaves the source columns unchanged; the NodeData objects themselves are shared.
    /// </summary>
    public static LevelModel Duplicate(LevelModel existingLevelModel) {
        LevelModel levelModel = new LevelModel();
        levelModel.maxTypes = existingLevelModel.maxTypes;
        levelModel.blocksLocationSeed = existingLevelModel.blocksLocationSeed;
        levelModel.levelData = new List<IntListWrapper>();
        for (int i = 0; i < existingLevelModel.levelData.Count; i++) {
            levelModel.levelData.Add(IntListWrapper.Duplicate(existingLevelModel.levelData[i]));
        }

        levelModel.levelShape = new List<int>(existingLevelModel.levelShape);
        levelModel.timeLimit = existingLevelModel.timeLimit;
        levelModel.threeStarTime = existingLevelModel.threeStarTime;
        levelModel.twoStarTime = existingLevelModel.twoStarTime;

        levelModel.levelTimer = existingLevelModel.levelTimer;
        levelModel.levelGate = existingLevelModel.levelGate;

        levelModel.maxExtendRange = existingLevelModel.maxExtendRange;
        levelModel.steps = existingLevelModel.steps;

        for (int i = 0; i < existingLevelModel.blockNodes.Count; i++) {
            levelModel.blockNodes.Add(BlockNode.Duplicate(existingLevelModel.blockNodes[i]));
        }

        return levelModel;
    }

    /// <summary>
    /// Height of the tallest column, or 0 when there are none.
    /// </summary>
    public int GetMaxHeightReached() {
        int maxHeightReached = 0;
        for(int i = 0; i < levelData.Count;i++) {
            maxHeightReached = Mathf.Max(maxHeightReached, levelData[i].nodeList.Count);
        }
        return maxHeightReached;
    }

    /// <summary>
    /// Random.Range with ints excludes its maximum, so this gives 4..8 columns, each 4..8 tall, and
    /// the result depends only on id.
    /// </summary>
    public List<int> RandomizeLevelShape() {
        Random.seed = id;
        int levelDataCount = Random.Range(4, 9);

        levelShape = new List<int>();
        for (int i = 0; i < levelDataCount; i++) {
            int randomCount = Random.Range(4, 9);
            levelShape.Add(randomCount);
        }

        return levelShape;
    }

    /// <summary>
    /// Any stored column means the stored layout is used as is. Otherwise the generated layout is
    /// also kept in levelData.
    /// </summary>
    public List<IntListWrapper> GetLevelData() {
        if (levelData.Count > 0) {
            return levelData;
        }

        return RandomizeLevelData();
    }

    /// <summary>
    /// Ids with no BlockNode entry show as white.
    /// </summary>
    public Color GetBlockColor(int index) {
        if (index < blockNodes.Count) {
            return blockNodes[index].blockColor;
        }
        return Color.white;
    }

    /// <summary>
    /// An empty levelShape produces an empty layout; only a null levelShape triggers
    /// RandomizeLevelShape.
    /// </summary>
    public List<IntListWrapper> RandomizeLevelData() {
        steps = 1;
        List<int> stepList = new List<int>();
        if (maxTypes <= 3) {
            maxTypes = 3;
        }

        if (levelShape == null) {
            RandomizeLevelShape();
        }

        // Reseeding makes the layout independent of earlier uses of Random.
        Random.seed = blocksLocationSeed;
        levelData = new List<IntListWrapper>();
        

        int levelDataCount = levelShape.Count;

        int minCountOfBlockInArray = 0;
        int rerollSettingCount = 0;

        for (int i = 0; i < levelDataCount; i++) {
            if (minCountOfBlockInArray == 0) {
                minCountOfBlockInArray = levelShape[i];
            } else {
                minCountOfBlockInArray = Mathf.Min(minCountOfBlockInArray, levelShape[i]);
            }
        }

        int maxNumberOfBlocks = levelDataCount;
        int numberOfInstancesOfBlocks = Random.Range(2, levelDataCount / 2 + 1);

        if (numberOfInstancesOfBlocks < 2) {
            numberOfInstancesOfBlocks = 2;
        }
        // The base row is split into levelDataCount / 2 runs; for example, 7 columns give 3 runs.
        numberOfInstancesOfBlocks = levelDataCount / 2;

        for (int i = 0; i < numberOfInstancesOfBlocks; i++) {
            // Divides the columns still unfilled by the runs still to place. With 7 columns and 3
            // runs: 7/3 = 2, then 5/2 = 2, then 3/1 = 3. The last run takes the remainder, so the
            // base row ends with exactly one entry per column.
            int blockCount = (maxNumberOfBlocks - levelData.Count) / (numberOfInstancesOfBlocks - i);
            int totalBlockCount = blockCount;

            int randomBlock = 0;
            List<IntListWrapper> randomBlocks = new List<IntListWrapper>();
            // The insertion point may land between runs or inside one, anywhere from 0 to Count
            // inclusive.
            int randomIndex = Random.Range(0, levelData.Count + 1);

            int previousBlockId = -1;
            int nextBlockId = -1;
            if (levelData.Count > 0) {
                if (randomIndex > 0) {
                    // The ids on both sides of the insertion point are excluded, so the new run
                    // never matches the nodes it is placed against.
                    previousBlockId = levelData[randomIndex - 1].nodeList[0].id;
                }
                if (randomIndex < levelData.Count) {
                    nextBlockId = levelData[randomIndex].nodeList[0].id;
                }
            }

            // Picks the lowest allowed id. With neighbours 0 and 1 it picks 2, and it falls back
            // to 0 when every id is excluded.
            for (int j = 0; j < maxTypes; j++) {
                if (j == previousBlockId || j == nextBlockId) {
                    continue;
                }

                if (j < blockNodes.Count && blockNodes[j].destroyOnce) {
                    continue;
                }

                randomBlock = j;
                break;
            }

            for (int j = 0; j < totalBlockCount; j++) {
                int rows = Random.Range(1, Mathf.Max(1, minCountOfBlockInArray) + 1);
                rows = 1;
                IntListWrapper intList = new IntListWrapper();
                for (int rowCount = 0; rowCount < rows; rowCount++) {
                    intList.nodeList.Add(new NodeData(randomBlock, steps));
                }
                randomBlocks.Add(intList);
            }

            levelData.InsertRange(randomIndex, randomBlocks);

            steps++;
        }

        // Records each column's base id and step before anything is stacked, for neighbour lookups
        // and the final padding.
        baseBlockNodes = new List<int>();
        for (int i = 0; i < levelData.Count; i++) {
            baseBlockNodes.Add(levelData[i].nodeList[0].id);
            stepList.Add(levelData[i].nodeList[0].step);
        }

        bool isProcessing = true;
        bool hasAdded = false;
        int attempts = 0;
        // Runs passes while some column still has room. attempts counts consecutive passes that
        // had room but placed nothing, and a placement resets it, so the loop stops after 10000
        // such passes.
        while (isProcessing && attempts < 10000) {
            isProcessing = false;
            hasAdded = false;

            int[] indexOrder = new int[levelData.Count];
            for (int i = 0; i < levelData.Count; i++) {
                indexOrder[i] = i;
            }
            // Fisher–Yates shuffle, so each pass visits the columns in a random order.
            for (int i = 0; i < indexOrder.Length; i++) {
                int temp = indexOrder[i];
                int randomIndex = Random.Range(i, indexOrder.Length);
                indexOrder[i] = indexOrder[randomIndex];
                indexOrder[randomIndex] = temp;
            }

            for (int i = 0; i < levelData.Count; i++) {

                int currentIndex = indexOrder[i];
                bool canInsertPair = false;
                if (currentIndex < levelData.Count - 1) {
                    // A horizontal pair needs free room in this column and in the next one.
                    canInsertPair = levelShape[currentIndex] - levelData[currentIndex].nodeList.Count > 0 && levelShape[currentIndex + 1] - levelData[currentIndex + 1].nodeList.Count > 0;
                    if (canInsertPair) {
                        isProcessing = true;
                        // Picks one index from 0 to the shorter column's length, so the new nodes
                        // sit side by side at the same index.
                        int randomHeight = Random.Range(0, Mathf.Min(levelData[currentIndex].nodeList.Count, levelData[currentIndex + 1].nodeList.Count) + 1);
                        int extendedLength = 1;
                        bool canAddExtendedLength = maxExtendRange >= 2;

                        // Extends the run rightwards while the next column exists, has room, and
                        // holds more than randomHeight nodes. The run covers extendedLength + 1
                        // columns, so with maxExtendRange 3 it spans at most four.
                        while (canAddExtendedLength && extendedLength < maxExtendRange) {
                            if (canAddExtendedLength) {
                                canAddExtendedLength = currentIndex < levelData.Count - (extendedLength + 1);
                            }
                            if (canAddExtendedLength) {
                                canAddExtendedLength = levelShape[currentIndex + (extendedLength + 1)] - levelData[currentIndex + (extendedLength + 1)].nodeList.Count > 0;
                            }
                            if (canAddExtendedLength) {
                                canAddExtendedLength = levelData[currentIndex + (extendedLength + 1)].nodeList.Count > randomHeight;
                            }
                            if (canAddExtendedLength) {
                                extendedLength++;
                            }
                        }

                        List<int> possibleBlocks = new List<int>();
                        for (int j = 0; j < maxTypes; j++) {
                            if (j < blockNodes.Count && blockNodes[j].destroyOnce) {
                                continue;
                            }
                            possibleBlocks.Add(j);
                        }

                        // GetIdAt returns -1 for a missing column, and -1 is never a candidate.
                        // The excluded cells are the left and right neighbours at randomHeight
                        // plus the cells at randomHeight - 1 and randomHeight in the covered
                        // columns, which end up directly on either side of the inserted node.
                        int leftBlockId = GetIdAt(currentIndex - 1, randomHeight);
                        int rightBlockId = GetIdAt(currentIndex + 2, randomHeight);
                        int topLeftBlockId = GetIdAt(currentIndex, randomHeight - 1);
                        int topRightBlockId = GetIdAt(currentIndex, randomHeight);
                        int topLeftTwoBlockId = GetIdAt(currentIndex + 1, randomHeight - 1);
                        int topRightTwoBlockId = GetIdAt(currentIndex + 1, randomHeight);

                        if (extendedLength > 1) {
                            // A longer run moves the right-hand neighbour to the column just past
                            // its end.
                            rightBlockId = GetIdAt(currentIndex + (extendedLength + 1), randomHeight);
                            for (int j = 2; j < extendedLength + 1; j++) {
                                int topExtendedLeftBlockId = GetIdAt(currentIndex + j, randomHeight - 1);
                                int topExtendedRightBlockId = GetIdAt(currentIndex + j, randomHeight);
                                if (possibleBlocks.Contains(topExtendedLeftBlockId)) {
                                    possibleBlocks.Remove(topExtendedLeftBlockId);
                                }
                                if (possibleBlocks.Contains(topExtendedRightBlockId)) {
                                    possibleBlocks.Remove(topExtendedRightBlockId);
                                }
                            }
                        }



                        if (possibleBlocks.Contains(leftBlockId)) {
                            possibleBlocks.Remove(leftBlockId);
                        }
                        if (possibleBlocks.Contains(rightBlockId)) {
                            possibleBlocks.Remove(rightBlockId);
                        }

                        if (possibleBlocks.Contains(topLeftBlockId)) {
                            possibleBlocks.Remove(topLeftBlockId);
                        }
                        if (possibleBlocks.Contains(topRightBlockId)) {
                            possibleBlocks.Remove(topRightBlockId);
                        }

                        if (possibleBlocks.Contains(topLeftTwoBlockId)) {
                            possibleBlocks.Remove(topLeftTwoBlockId);
                        }
                        if (possibleBlocks.Contains(topRightTwoBlockId)) {
                            possibleBlocks.Remove(topRightTwoBlockId);
                        }

                        // When every type is excluded nothing is placed and the step is not used.
                        if (possibleBlocks.Count > 0) {
                            int newBlockId = possibleBlocks[Random.Range(0, possibleBlocks.Count)];
                            levelData[currentIndex].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));
                            levelData[currentIndex + 1].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));

                            if (extendedLength > 1) {
                                for (int j = 2; j < extendedLength + 1; j++) {
                                    levelData[currentIndex + j].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));
                                }
                            }

                            isProcessing = true;
                            hasAdded = true;
                            steps++;
                        }
                    }
                }


                // A vertical stack needs at least two free slots in the column.
                bool canInsert = levelShape[currentIndex] - levelData[currentIndex].nodeList.Count > 1;
                if (canInsert) {
                    isProcessing = true;
                    int extendedLength = 1;
                    bool canAddExtendedLength = maxExtendRange >= 2;
                    // Grows the stack while the free slots exceed extendedLength + 1. With 4 free
                    // slots and maxExtendRange 3 it grows to 3, giving a stack of 4 that fits
                    // exactly.
                    while (canAddExtendedLength && extendedLength < maxExtendRange) {
                        if (canAddExtendedLength) {
                            canAddExtendedLength = (levelShape[currentIndex] - levelData[currentIndex].nodeList.Count > (extendedLength + 1));
                        }
                        if (canAddExtendedLength) {
                            extendedLength++;
                        }
                    }


                    int randomHeight = Random.Range(0, levelData[currentIndex].nodeList.Count + 1);

                    List<int> possibleBlocks = new List<int>();
                    for (int j = 0; j < maxTypes; j++) {
                        if (j < blockNodes.Count && blockNodes[j].destroyOnce) {
                            continue;
                        }
                        possibleBlocks.Add(j);
                    }

                    // After insertion the stack occupies
                    // randomHeight..randomHeight+extendedLength. The current node at randomHeight
                    // ends up just past the stack, and the node at randomHeight - 1 sits just
                    // before it. Both are excluded, together with the cells beside the stack in
                    // the neighbouring columns.
                    int centerBlockId = GetIdAt(currentIndex, randomHeight);
                    int topBlockId = GetIdAt(currentIndex, randomHeight - 1);
                    int leftBlockId = GetIdAt(currentIndex - 1, randomHeight);
                    int topRightBlockId = GetIdAt(currentIndex - 1, randomHeight + 1);
                    int rightBlockId = GetIdAt(currentIndex + 1, randomHeight);
                    int topLeftBlockId = GetIdAt(currentIndex + 1, randomHeight + 1);

                    if (extendedLength > 1) {
                        for (int j = 2; j < extendedLength + 1; j++) {
                            int leftExtendedBlockId = GetIdAt(currentIndex - 1, randomHeight + j);
                            int rightExtendedBlockId = GetIdAt(currentIndex + 1, randomHeight + j);
                            if (possibleBlocks.Contains(leftExtendedBlockId)) {
                                possibleBlocks.Remove(leftExtendedBlockId);
                            }
                            if (possibleBlocks.Contains(rightExtendedBlockId)) {
                                possibleBlocks.Remove(rightExtendedBlockId);
                            }
                        }
                    }

                    if (possibleBlocks.Contains(centerBlockId)) {
                        possibleBlocks.Remove(centerBlockId);
                    }

                    if (possibleBlocks.Contains(topBlockId)) {
                        possibleBlocks.Remove(topBlockId);
                    }

                    if (possibleBlocks.Contains(leftBlockId)) {
                        possibleBlocks.Remove(leftBlockId);
                    }

                    if (possibleBlocks.Contains(topRightBlockId)) {
                        possibleBlocks.Remove(topRightBlockId);
                    }

                    if (possibleBlocks.Contains(rightBlockId)) {
                        possibleBlocks.Remove(rightBlockId);
                    }

                    if (possibleBlocks.Contains(topLeftBlockId)) {
                        possibleBlocks.Remove(topLeftBlockId);
                    }

                    if (possibleBlocks.Count > 0) {
                        int newBlockId = possibleBlocks[Random.Range(0, possibleBlocks.Count)];
                        // Two inserts at the same index form the minimum stack of two; the loop
                        // below adds one more node for each extra length.
                        levelData[currentIndex].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));
                        levelData[currentIndex].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));

                        if (extendedLength > 1) {
                            for (int j = 2; j < extendedLength + 1; j++) {
                                levelData[currentIndex].nodeList.Insert(randomHeight, new NodeData(newBlockId, steps));
                            }
                        }

                        isProcessing = true;
                        hasAdded = true;
                        steps++;
                    }
                }
            }

            if (hasAdded) {
                attempts = 0;
            }
            if (isProcessing && !hasAdded) {
                attempts++;
            }
        }

        // Columns that were never filled are padded with their base type and base step, so every
        // column ends at its levelShape height.
        for (int i = 0; i < levelData.Count; i++) {
            while (levelData[i].nodeList.Count < levelShape[i]) {
                levelData[i].nodeList.Add(new NodeData(baseBlockNodes[i], stepList[i]));
            }
        }


        // GetIdAt reads this list and is only called while generating.
        baseBlockNodes.Clear();

        return levelData;
    }

    //Check Grid
    private int GetIdAt(int x, int y) {
        // Returns -1 outside the columns. For heights beyond a column's current nodes it returns
        // the column's base id, because the final padding will fill those cells with that type.
        if (x < 0) {
            return -1;
        }
        if (x >= levelData.Count) {
            return -1;
        }
        if (y < 0) {
            return baseBlockNodes[x];
        }
        if (y >= levelData[x].nodeList.Count) {
            return baseBlockNodes[x];
        }

        return levelData[x].nodeList[y].id;
    }
}

/// <summary>
/// Settings for one block type, looked up by node id. The generator never places a destroyOnce
/// type. A destroyOnce group needs at least destroyOnceCount members, and collapsing one explodes
/// the whole board.
/// </summary>
[System.Serializable]
public class BlockNode {
    public int blockModelsIndex;
    public bool destroyOnce;
    public int destroyOnceCount;
    public Color blockColor = Color.white;

    public static BlockNode Duplicate(BlockNode original) {
        return new BlockNode() {
            blockColor = original.blockColor,
            blockModelsIndex = original.blockModelsIndex,
            destroyOnce = original.destroyOnce,
            destroyOnceCount = original.destroyOnceCount
        };
    }
}

/// <summary>
/// One column of the layout. Duplicate copies both lists into new lists but shares the NodeData
/// objects.
/// </summary>
[System.Serializable]
public class IntListWrapper {
    public List<int> list;
    public List<NodeData> nodeList;

    public IntListWrapper() {
        list = new List<int>();
        nodeList = new List<NodeData>();
    }

    public void CopyNodeList() {

    }

    public static IntListWrapper Duplicate(IntListWrapper existing) {
        return new IntListWrapper() { list = new List<int>(existing.list), nodeList = new List<NodeData>(existing.nodeList) };
    }
}

/// <summary>
/// id is the block type index; step is the generation order stamp, and it defaults to 0.
/// </summary>
[System.Serializable]
public class NodeData {
    public int id;
    public int step;

    public NodeData(int _id, int _step = 0) {
        id = _id;
        step = _step;
    }
}
