/*
 * Runs one level of a tile-collapse puzzle. Load builds a grid of CollapseNode objects from the
 * level's data, where the outer list is columns and the inner list is the nodes within a column.
 * DetermineMatches groups neighbouring nodes that share an id. WillSelect highlights the clicked
 * node's group, and Collapse explodes a highlighted group on the second click. After a collapse
 * the groups are set to null, and input is ignored until DetermineMatches rebuilds them, which it
 * does by reading every node left in collapseNodes; exploded nodes should first be dropped by
 * ReorderBlocksY and empty columns by ReorderBlocksX. While isTimerOn is set, Update counts time,
 * and that time feeds the star rating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CollapseCore : MonoBehaviour {
    /// <summary>
    /// Load reads one level from this asset and then unloads it with Resources.UnloadAsset.
    /// </summary>
    public LevelConfig levelConfig;
    public List<List<CollapseNode>> collapseNodes;
    /// <summary>
    /// Match groups of two or more nodes. Null after Load and after a successful collapse, which
    /// makes WillSelect and Collapse return early.
    /// </summary>
    List<List<CollapseNode>> matchingCollapseNodes;

    public UnityEvent OnNodeCollapsedEvent;
    public UnityEvent OnLevelComplete;
    public UnityEvent OnLevelFailed;
    public UnityEvent OnTimerOut;
    [HideInInspector]
    public float timeElapsed;
    [HideInInspector]
    public bool isTimerOn;
    [HideInInspector]
    public LevelModel currentLevel;

    /// <summary>
    /// Stored under the PlayerPrefs key "ingame_level", so it persists between sessions, and reads
    /// as 1 when nothing is stored.
    /// </summary>
    public static int currentLevelNumber {
        get {
            return PlayerPrefs.GetInt("ingame_level", 1);
        }
        set {
            PlayerPrefs.SetInt("ingame_level", value);
        }
    }

    public int currentLevelId {
        get {
            return currentLevelNumber;
        }
        set {
            currentLevelNumber = value;
        }
    }

    void Start () {

    }

    /// <summary>
    /// Clearing isTimerOn before raising OnTimerOut makes the event fire once. For example, a
    /// timeLimit of 2 times out on the first frame after 120 seconds.
    /// </summary>
    void Update() {
        if (isTimerOn) {
            timeElapsed += Time.deltaTime;
            if (currentLevel != null && timeElapsed > currentLevel.levelTimer.timeLimit * 60) {
                isTimerOn = false;
                if(OnTimerOut != null) {
                    OnTimerOut.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Gives the remaining fraction of the limit, clamped to 0..1, or 1 when there is no level or
    /// no positive limit. With a 2-minute limit and 30 s elapsed: (120 - 30) / 120 = 0.75.
    /// </summary>
    public float GetTimeRemainingPercentage() {
        float value = 0;
        if(currentLevel == null) {
            return 1;
        }
        if(currentLevel.levelTimer.timeLimit <= 0) {
            return 1;
        }

        value = (currentLevel.levelTimer.timeLimit * 60 - timeElapsed) / (currentLevel.levelTimer.timeLimit * 60);
        if(value < 0) {
            return 0;
        }
        if(value > 1) {
            return 1;
        }
        return value;
    }

    /// <summary>
    /// The thresholds are strict. With limit 2, threeStarTime 1.5 and twoStarTime 1: elapsed 20 s
    /// leaves 100 &gt; 90, so 3 stars; 45 s leaves 75 &gt; 60, so 2; 100 s leaves 20 &gt; 0, so 1;
    /// at 120 s or more, 0.
    /// </summary>
    public int GetStarLevel() {
        if(currentLevel == null) {
            return 0;
        }
        float timeRemaining = currentLevel.levelTimer.timeLimit * 60 - timeElapsed;
        if(timeRemaining > currentLevel.levelTimer.threeStarTime * 60) {
            return 3;
        } else if(timeRemaining > currentLevel.levelTimer.twoStarTime * 60) {
            return 2;
        }else if(timeRemaining > 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Destroys every node's GameObject and empties both lists, but keeps the list objects
    /// themselves.
    /// </summary>
    public void ClearExisting() {
        if (collapseNodes != null) {
            for(int i = 0; i < collapseNodes.Count; i++) {
                for (int j = 0; j < collapseNodes[i].Count; j++) {
                    if(collapseNodes[i][j] != null && collapseNodes[i][j].gameObject != null) {
                        Destroy(collapseNodes[i][j].gameObject);
                    }
                }
            }
            collapseNodes.Clear();
        }

        if(matchingCollapseNodes != null) {
            matchingCollapseNodes.Clear();
        }
    }

    /// <summary>
    /// Works on a duplicate of the configured level, so the layout and steps written by generation
    /// land on the copy.
    /// </summary>
    public void Load(GameObject _nodePrefab) {
        collapseNodes = new List<List<CollapseNode>>();
        currentLevel = LevelModel.Duplicate(levelConfig.GetLevel(currentLevelId));
        Resources.UnloadAsset(levelConfig);
        if (currentLevel == null) {
            currentLevel = new LevelModel();
            currentLevel.id = currentLevelId;
        }
        // Uses the level's stored layout, or generates one when it is empty.
        List<IntListWrapper> levelData = currentLevel.GetLevelData();

        for(int i = 0; i < levelData.Count; i++) {
            collapseNodes.Add(new List<CollapseNode>());
            for (int j = 0; j < levelData[i].nodeList.Count; j++) {
                // A node's id indexes currentLevel.blockNodes, so every id in the layout must be
                // below blockNodes.Count.
                collapseNodes[i].Add(CreateBlockNode(_nodePrefab, levelData[i].nodeList[j], currentLevel.blockNodes[levelData[i].nodeList[j].id]));
            }
        }

        matchingCollapseNodes = null;
    }

    /// <summary>
    /// The prefab must carry a CollapseNode component. Setting matchCore routes the node's clicks
    /// back to this object, and each node is parented under this transform.
    /// </summary>
    private CollapseNode CreateBlockNode(GameObject _nodePrefab, NodeData nodeData, BlockNode blockNode) {
        GameObject node = GameObject.Instantiate(_nodePrefab);
        node.SetActive(true);
        CollapseNode collapseNode = node.GetComponent<CollapseNode>();
        collapseNode.blockNode = blockNode;
        collapseNode.nodeData = nodeData;
        collapseNode.id = nodeData.id;
        collapseNode.matchCore = this;

        collapseNode.Initialize();
        node.transform.SetParent(transform);

        return collapseNode;
    }

    /// <summary>
    /// Removes empty columns. The i-- revisits the index that the next column shifted into: counts
    /// [2,0,0,3] become [2,3].
    /// </summary>
    public void ReorderBlocksX() {
        for (int i = 0; i < collapseNodes.Count; i++) {
            if (i >= collapseNodes.Count)
                break;

            if(collapseNodes[i].Count <= 0) {
                collapseNodes.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Drops nodes that have exploded. Unity's Destroy takes effect at frame end, so willDestroy
    /// catches nodes exploded this frame, and the null check catches nodes already destroyed. The
    /// nodes left behind shift to lower indices.
    /// </summary>
    public void ReorderBlocksY() {
        for (int i = 0; i < collapseNodes.Count; i++) {
            for (int j = 0; j < collapseNodes[i].Count; j++) {
                if (j >= collapseNodes[i].Count)
                    break;
                
                if (collapseNodes[i][j] == null || collapseNodes[i][j].willDestroy) {
                    collapseNodes[i].RemoveAt(j);
                    j--;
                }
            }
        }
    }

    public void DetermineMatches() {
        if (matchingCollapseNodes != null) {
            matchingCollapseNodes.Clear();
        } else {
            matchingCollapseNodes = new List<List<CollapseNode>>();
        }

        CollapseNode collapseNode;
        CollapseNode otherCollapseNode;
        for (int i = 0; i < collapseNodes.Count; i++) {
            for(int j = 0; j < collapseNodes[i].Count; j++) {
                collapseNode = collapseNodes[i][j];

                // Compares with the node at the same index in the next column, but only when that
                // column is at least as long.
                if (i < collapseNodes.Count - 1 && j < collapseNodes[i + 1].Count) {
                    otherCollapseNode = (collapseNodes[i + 1][j]);
                    if (otherCollapseNode.id == collapseNode.id) {
                        AddPair(collapseNode, otherCollapseNode);
                    }
                }

                // Compares with the next node in the same column.
                if (j < collapseNodes[i].Count - 1) {
                    otherCollapseNode = (collapseNodes[i][j + 1]);
                    if (otherCollapseNode.id == collapseNode.id) {
                        AddPair(collapseNode, otherCollapseNode);
                    }
                }
            }
        }

        // Merges groups that share a node. groupCount is fixed first, so members appended during
        // the merge are not searched themselves. For example, pairs A-B and C-D start two groups;
        // pair B-C then joins C to the first group; this pass finds C in the second group, copies
        // D over and clears the second group.
        for (int i = 0; i < matchingCollapseNodes.Count; i++) {
            for (int n = 0, groupCount = matchingCollapseNodes[i].Count; n < groupCount; n++) {
                for (int o = 0; o < matchingCollapseNodes.Count; o++) {
                    if (o == i) {
                        continue;
                    }

                    if (matchingCollapseNodes[o].Contains(matchingCollapseNodes[i][n])) {
                        for (int k = 0; k < matchingCollapseNodes[o].Count; k++) {
                            if (!matchingCollapseNodes[i].Contains(matchingCollapseNodes[o][k])) {
                                matchingCollapseNodes[i].Add(matchingCollapseNodes[o][k]);
                            }
                        }
                        matchingCollapseNodes[o].Clear();
                        break;
                    }
                }
            }
        }

        // A group containing a destroyOnce block is discarded when it is smaller than that block's
        // destroyOnceCount. With a count of 4, a group of 3 is cleared.
        for (int i = 0; i < matchingCollapseNodes.Count; i++) {
            for (int n = 0; n < matchingCollapseNodes[i].Count; n++) {
                if (matchingCollapseNodes[i][n].blockNode.destroyOnce && matchingCollapseNodes[i].Count < matchingCollapseNodes[i][n].blockNode.destroyOnceCount) {
                    matchingCollapseNodes[i].Clear();
                    break;
                }
            }
        }

        // Removes groups that were emptied by merging or by the rule above.
        for(int i = 0; i < matchingCollapseNodes.Count; i++) {
            if(matchingCollapseNodes[i].Count <= 0) {
                matchingCollapseNodes.RemoveAt(i);
                i--;
            }
        }

        // An empty board is checked before the no-groups case, so clearing the board counts as a
        // win. Both outcomes stop the timer.
        if(collapseNodes.Count <= 0) {
            isTimerOn = false;
            if (OnLevelComplete != null) {
                OnLevelComplete.Invoke();
            }
            return;
        }

        // Blocks remain but no group can be formed, so the level fails.
        if (matchingCollapseNodes.Count <= 0) {
            isTimerOn = false;
            if (OnLevelFailed != null) {
                OnLevelFailed.Invoke();
            }
            return;
        }
    }

    /// <summary>
    /// Adds the pair to the first group that holds either node, or otherwise starts a new group. A
    /// pair that touches two existing groups extends only the first one; the merge pass in
    /// DetermineMatches joins them.
    /// </summary>
    private void AddPair(CollapseNode collapseNode, CollapseNode otherCollapseNode) {
        bool containsPair = false;
        for (int k = 0; k < matchingCollapseNodes.Count; k++) {
            if (matchingCollapseNodes[k].Contains(collapseNode) || matchingCollapseNodes[k].Contains(otherCollapseNode)) {
                containsPair = true;
                if (!matchingCollapseNodes[k].Contains(collapseNode)) {
                    matchingCollapseNodes[k].Add(collapseNode);
                }
                if (!matchingCollapseNodes[k].Contains(otherCollapseNode)) {
                    matchingCollapseNodes[k].Add(otherCollapseNode);
                }
                break;
            }
        }

        if (!containsPair) {
            matchingCollapseNodes.Add(new List<CollapseNode>());
            matchingCollapseNodes[matchingCollapseNodes.Count - 1].Add(collapseNode);
            matchingCollapseNodes[matchingCollapseNodes.Count - 1].Add(otherCollapseNode);
        }
    }

    /// <summary>
    /// First deselects every node, then highlights the whole group that contains the clicked node.
    /// A node in no group leaves everything deselected.
    /// </summary>
    public void WillSelect(CollapseNode collapseNode) {
        if (!isTimerOn) {
            return;
        }

        if (matchingCollapseNodes == null) {
            return;
        }

        for (int i = 0; i < collapseNodes.Count; i++) {
            for (int j = 0; j < collapseNodes[i].Count; j++) {
                collapseNodes[i][j].WillSelect(false);
            }
        }

        bool containsCollapseNode = false;
        for (int i = 0; i < matchingCollapseNodes.Count; i++) {
            if (matchingCollapseNodes[i].Contains(collapseNode)) {
                containsCollapseNode = true;

                for (int j = 0; j < matchingCollapseNodes[i].Count; j++) {
                    matchingCollapseNodes[i][j].WillSelect(true);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Explode only flags and destroys nodes and does not edit the lists, so iterating over them
    /// here stays valid.
    /// </summary>
    public void CollapseAll() {
        for (int i = 0; i < collapseNodes.Count; i++) {
            for (int j = 0; j < collapseNodes[i].Count; j++) {
                collapseNodes[i][j].Explode();

            }
        }
    }

    /// <summary>
    /// Acts only on a node that is already selected, meaning it is the second click. If the clicked
    /// node's block is destroyOnce, the whole board explodes as well.
    /// </summary>
    public void Collapse(CollapseNode blockNode) {
        if (!isTimerOn) {
            return;
        }

        if (matchingCollapseNodes == null) {
            return;
        }

        bool containsCollapseNode = false;

        if (blockNode.isSelected) {
            for (int i = 0; i < matchingCollapseNodes.Count; i++) {
                if (matchingCollapseNodes[i].Contains(blockNode)) {
                    containsCollapseNode = true;

                    for (int j = 0; j < matchingCollapseNodes[i].Count; j++) {
                        matchingCollapseNodes[i][j].Explode();
                    }

                    break;
                }
            }

            if (blockNode.blockNode.destroyOnce) {
                CollapseAll();
            }
        }


        // The groups are invalidated and OnNodeCollapsedEvent is raised only when a group was
        // actually exploded.
        if (containsCollapseNode) {
            matchingCollapseNodes = null;
            if (OnNodeCollapsedEvent != null) {
                OnNodeCollapsedEvent.Invoke();
            }
        }
    }
}
