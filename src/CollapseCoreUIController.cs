/*
 * Lays out and animates the grid of block nodes held by a CollapseCore on the same object. Awake
 * loads the core, scales and centres the container to fit the frame, assigns sprites and starts
 * the intro, which drops every block in and only then runs DetermineMatches and turns the core's
 * timer on. When a node collapses, OnNodeCollapsed runs Collapsed, which has the core reorder its
 * nodes, animates blocks falling and then columns closing up, and calls DetermineMatches again.
 * Grid cell (x, y) sits at local (x * gapX, y * gapY), and RepositionNodes snaps nodes back to
 * these cells after each animation.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class CollapseCoreUIController : MonoBehaviour {

    public BlockConfig blockConfig;
    public GameObject NodePrefab;

    public Image blackBGBackground;
    public TimerDisplayTweenController timerDisplayTweenController;

    public UnityEvent OnBlockLandedEvent;
    public UnityEvent OnBlocksHorizontalMergedEvent;
    public UnityEvent OnBlocksIntroCompleteEvent;

    public RectTransform frameTransform;

    CollapseCore collapseCore;

    /// <summary>
    /// Spacing between column and row cells in local units; set in Awake before any layout uses
    /// them.
    /// </summary>
    float gapX;
    float gapY;
    /// <summary>
    /// Uniform container scale computed in Awake and capped at 1; CenterContainer and ResizeFrame
    /// also read it.
    /// </summary>
    float scale;

    void Awake () {

        gapX = 0.95f;
        gapY = 0.90f;

        collapseCore = GetComponent<CollapseCore>();
        collapseCore.Load(NodePrefab);
        // The timer stays off through the intro; Intro turns it on once the blocks have landed.
        collapseCore.isTimerOn = false;

        // Fits the grid into the frame: the smaller of frame width over the levelData count and
        // frame height over GetMaxHeightReached, never above 1. For example, a frame 8 units wide
        // at local scale 1 with 10 levelData entries gives 0.8, used whenever the height ratio is
        // larger.
        scale = Mathf.Min(1, Mathf.Min(( frameTransform.sizeDelta.x * frameTransform.localScale.x / collapseCore.currentLevel.levelData.Count), frameTransform.sizeDelta.y * frameTransform.localScale.y / collapseCore.currentLevel.GetMaxHeightReached()));
        transform.localScale = Vector3.one * scale;


        // Must follow the scale assignment, because CenterContainer uses scale.
        CenterContainer();

        LoadNodeSprites();
        StartCoroutine("Intro");
    }

    void Start() {
        FadeInBlackBGPanel();
    }

    public void FadeInBlackBGPanel() {
        // Starts fully transparent and fades to opaque over two seconds after a one-second delay.
        blackBGBackground.color = new Color(1f, 1f, 1f, 0f);
        blackBGBackground.DOColor(new Color(1f, 1f, 1f, 1f), 2.0f).SetDelay(1f);
    }

    public void FadeOutBlackBGPanel() {
        blackBGBackground.DOColor(new Color(1f, 1f, 1f, 0f), 1.0f);
        HideTimeAndPause();
    }

    public void HideTimeAndPause() {
        timerDisplayTweenController.Hide();
    }

    void CenterContainer () {
        // Shifts the container left by half the scaled grid width, plus half a scaled cell. Float
        // division keeps odd counts exact: 6 columns at scale 1 give x = -3 * 0.95 + 0.5 = -2.35.
        transform.localPosition = new Vector3(-collapseCore.collapseNodes.Count / 2.0f * scale * gapX + scale * 0.5f, scale * 0.25f, 0f);
    }

    IEnumerator Intro () {
        PlayIntro();

        // Three seconds covers the intro: the last block starts after a two-second delay and moves
        // for one second.
        yield return new WaitForSeconds(3);

        if (OnBlocksIntroCompleteEvent != null) OnBlocksIntroCompleteEvent.Invoke();

        // Matches are looked for only after the blocks have landed.
        collapseCore.DetermineMatches();
        collapseCore.isTimerOn = true;
    }

    void PlayIntro () {

        // Places every node 30 rows above its cell so the tweens below drop it into place.
        RepositionNodes(0, 30);

        int blockCount = 0;
        int xCountMax = 0;

        // Counts all blocks and finds the tallest column height, which bounds the row loop and
        // spreads the delays.
        for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {
            for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {
                blockCount++;
                xCountMax = Mathf.Max(yc, xCountMax);
            }
        }

        int totalBlocks = 0;

        // Works row by row from the bottom, so each lower row is scheduled before any block above
        // it.
        for (int yi = 0, yc = xCountMax; yi < yc; yi++) {

            int [] randomizer = new int[collapseCore.collapseNodes.Count];

            // Shuffles the column order for this row, each position swapping with a random
            // position at or after it, so blocks within a row land in random order.
            for (int i = 0, l = randomizer.Length; i < l; i++) {
                randomizer[i] = i;
            }
            for (int i = 0, l = randomizer.Length; i < l; i++) {
                int tmp = randomizer[i];
                int rnd = UnityEngine.Random.Range(i, randomizer.Length);
                randomizer[i] = randomizer[rnd];
                randomizer[rnd] = tmp;
            }

            for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {

                int rndX = randomizer[xi];

                if (yi < collapseCore.collapseNodes[rndX].Count) {

                    totalBlocks++;

                    // Fraction of blocks scheduled so far; the delay is 2 * percent, so the 5th of
                    // 20 blocks waits 0.5 s and the last waits 2 s.
                    float percent = (float)totalBlocks / (float)blockCount;

                    // Fetched per block so the completion delegate captures this block's own
                    // controller.
                    CollapseNodeUIController nodeController = collapseCore.collapseNodes[rndX][yi].GetComponent<CollapseNodeUIController>();
                    Sequence mySequence = DOTween.Sequence();

                    mySequence.Append( collapseCore.collapseNodes[rndX][yi].GetComponent<RectTransform>().DOLocalMove(new Vector2(rndX * gapX, yi * gapY), 1).SetDelay(2 * percent).SetEase(Ease.InCubic))
                        .OnComplete(
                            delegate () {
                                nodeController.SparkDown();
                                // BLOCK LANDED EVENT
                                if (OnBlockLandedEvent != null) OnBlockLandedEvent.Invoke();
                            }
                        );
                }
            }
        }
    }

    void LoadNodeSprites () {

        for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {
            for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {

                // Falls back to the first block model and to white when the node's id, or its
                // blockModelsIndex, is outside the lists; blocks must hold at least one model.
                BlockModel blockModel = blockConfig.blocks[0];

                if (collapseCore.collapseNodes[xi][yi].id < collapseCore.currentLevel.blockNodes.Count && collapseCore.currentLevel.blockNodes[collapseCore.collapseNodes[xi][yi].id].blockModelsIndex < blockConfig.blocks.Count) {
                    blockModel = blockConfig.blocks[collapseCore.currentLevel.blockNodes[collapseCore.collapseNodes[xi][yi].id].blockModelsIndex];
                }

                Color blockColor = Color.white;

                if (collapseCore.collapseNodes[xi][yi].id < collapseCore.currentLevel.blockNodes.Count) {
                    blockColor = collapseCore.currentLevel.blockNodes[collapseCore.collapseNodes[xi][yi].id].blockColor;
                }

                collapseCore.collapseNodes[xi][yi].GetComponent<RectTransform>().localScale = Vector3.one;
                collapseCore.collapseNodes[xi][yi].GetComponent<CollapseNodeUIController>().LoadSprite(blockModel, blockColor);

                // With the debugger available and block steps switched on, a small text label
                // showing nodeData.step is added under each node.
                if (KCDebugger.isAvailable() && KCDebugger.instance.debuggerOptions.willShowBlockSteps == true) {
                    GameObject stepGO = new GameObject();
                    stepGO.transform.SetParent(collapseCore.collapseNodes[xi][yi].transform);
                    Text text = stepGO.AddComponent<Text>();
                    Font ArialFont = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
                    text.font = ArialFont;
                    text.transform.localScale = Vector3.one * 0.05f;
                    text.rectTransform.anchoredPosition = Vector2.zero;
                    text.text = string.Empty + collapseCore.collapseNodes[xi][yi].nodeData.step;
                    text.alignment = TextAnchor.MiddleCenter;
                    text.raycastTarget = false;
                    stepGO.AddComponent<Outline>();
                }
            }
        }
    }

    void RepositionNodes (int _offsetX = 0, int _offsetY = 0) {
        for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {
            for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {
                // Snaps every node to its grid cell, optionally offset by whole cells, so nodes
                // end exactly on their cells after tweens.
                collapseCore.collapseNodes[xi][yi].GetComponent<RectTransform>().anchoredPosition = new Vector2((xi + _offsetX) * gapX, (yi + _offsetY) * gapY);
            }
        }
    }
    
    IEnumerator Collapsed () {

        // Records each node's current indices before the core reorders, so the moves below are
        // measured from them.
        for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {
            for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {
                if (collapseCore.collapseNodes[xi][yi] != null) {
                    collapseCore.collapseNodes[xi][yi].previousX = xi;
                    collapseCore.collapseNodes[xi][yi].previousY = yi;
                }
            }
        }

        collapseCore.ReorderBlocksY();

        float maxDuration = 0.0f;

        for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {

            int lowY = -1;

            for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {

                // Only nodes whose row index changed are animated; lowY is the first changed row
                // in the column.
                if (yi != collapseCore.collapseNodes[xi][yi].previousY) {

                    if (lowY == -1) lowY = yi;

                    // percent runs from just above 1 up to 2 at the column top, giving durations
                    // of 0.25 to 0.5 s. Example: 4 nodes with lowY 1 give 1 + 1/3 for row 1 (0.33
                    // s) and 2 for row 3 (0.5 s).
                    float percent = 1 + (yi - lowY + 1) / (float)(collapseCore.collapseNodes[xi].Count - lowY);

                    float duration = percent * 0.25f;
                    maxDuration = Mathf.Max(duration, maxDuration);

                    // Jumps to the new cell with a height of previousY plus up to 3, then sparks
                    // downward on landing.
                    collapseCore.collapseNodes[xi][yi].GetComponent<RectTransform>().DOLocalJump(new Vector2(xi * gapX, yi * gapY), collapseCore.collapseNodes[xi][yi].previousY + percent * 1.5f, 1, duration).SetEase(Ease.Linear).OnComplete(collapseCore.collapseNodes[xi][yi].GetComponent<CollapseNodeUIController>().SparkDown);
                }
            }
        }
        
        // Waits for the longest fall, then snaps every node onto its cell.
        yield return new WaitForSeconds(maxDuration);
        RepositionNodes();

        // Compared with the count after ReorderBlocksX to tell whether columns were removed.
        int previousColCount = collapseCore.collapseNodes.Count;

        collapseCore.ReorderBlocksX();

        maxDuration = 0.0f;

        // The horizontal pass runs only when columns were removed and at least one remains.
        if (previousColCount != collapseCore.collapseNodes.Count && collapseCore.collapseNodes.Count > 0) {

            int columnsDestroyed = previousColCount - collapseCore.collapseNodes.Count;

            for (int xi = 0, xc = collapseCore.collapseNodes.Count; xi < xc; xi++) {

                for (int yi = 0, yc = collapseCore.collapseNodes[xi].Count; yi < yc; yi++) {

                    // Columns that did not move still slide in from one side, because xDelta falls
                    // back to minus the number removed. Example: with one column removed, a node
                    // from column 3 now in column 2 has xDelta 1 and starts at 2.5 cells.
                    int xDelta = collapseCore.collapseNodes[xi][yi].previousX - xi;

                    if (xDelta == 0) {
                        xDelta = -columnsDestroyed * 1;
                    }

                    // Higher rows take longer: row 0 takes 0.2 s and row 3 takes 0.5 s, half spent
                    // waiting and half moving.
                    float duration = 0.20f + yi * 0.10f;
                    maxDuration = Mathf.Max(duration, maxDuration);

                    TweenCallback onComplete = collapseCore.collapseNodes[xi][yi].GetComponent<CollapseNodeUIController>().SparkSide;

                    // Starts each node halfway between its old and new column before the slide.
                    collapseCore.collapseNodes[xi][yi].GetComponent<RectTransform>().anchoredPosition = new Vector2((xi + xDelta * 0.5f) * gapX, yi * gapY);
                    collapseCore.collapseNodes[xi][yi].GetComponent<RectTransform>().DOLocalMove(new Vector2(xi * gapX, yi * gapY), duration * 0.50f).SetDelay(duration * 0.50f).OnComplete(onComplete);
                }
            }

            // Recentres the container for the new column count.
            CenterContainer();

            yield return new WaitForSeconds(maxDuration);

            if (OnBlocksHorizontalMergedEvent != null) OnBlocksHorizontalMergedEvent.Invoke();

            RepositionNodes();
        }

        // Runs after both passes, or straight after the vertical pass when no column was removed.
        collapseCore.DetermineMatches();
    }

    void ResizeFrame(float _duration = 0) {

        // This local shadows the scale field; this.scale below is the container scale.
        float scale = frameTransform.localScale.x;

        // Width works out to (columns + 1) * this.scale / frame scale, so 6 columns at scale 0.8
        // with frame scale 2 give 2.8; height is kept.
        Vector2 newSize = new Vector2(collapseCore.collapseNodes.Count / scale * this.scale + this.scale / scale, frameTransform.sizeDelta.y);

        // A zero or negative duration resizes at once; otherwise DOTween animates the size.
        if (_duration <= 0) {
            frameTransform.sizeDelta = newSize;
        } else {
            frameTransform.DOSizeDelta(newSize, _duration);
        }
    }

    public void OnNodeCollapsed () {
        // Started by name, as Intro is.
        StartCoroutine("Collapsed");
    }

    void Update () {
    }

}
