/*
 * Drives a level's clock display from CollapseCore. Start converts the level's minute values to
 * seconds, so CollapseCore.currentLevel must already be loaded, and for untimed levels it fills
 * all stars and disables this component. Each frame it fills the three star meters from the
 * remaining time and turns the clock hand. Whenever the star rating changes it plays the "hurryup"
 * sound and shakes the clock.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerDisplayController : MonoBehaviour {
    [HideInInspector]
    public float timeElapsed;
    [HideInInspector]
    public float timeLimit;
    [HideInInspector]
    public float threeStarTime;
    [HideInInspector]
    public float twoStarTime;

    public StarFillController starFill1;
    public StarFillController starFill2;
    public StarFillController starFill3;

    public Text levelText;

    public Transform clockHandle;

    public CollapseCore collapseCore;

    public TimerDisplayTweenController timerDisplayTweenController;

    private int oldStarCount;

	void Start () {
        timeLimit = collapseCore.currentLevel.levelTimer.timeLimit * 60;
        threeStarTime = collapseCore.currentLevel.levelTimer.threeStarTime * 60;
        twoStarTime = collapseCore.currentLevel.levelTimer.twoStarTime * 60;
        if (timeLimit <= 0) {
            starFill1.UpdateFill(1);
            starFill2.UpdateFill(1);
            starFill3.UpdateFill(1);
            enabled = false;
        }

        oldStarCount = collapseCore.GetStarLevel();
        levelText.text = string.Format("Level {0}", CollapseCore.currentLevelNumber);
	}

    private void Update() {
        if (collapseCore.currentLevel != null) {
            UpdateTimeElapsed(collapseCore.timeElapsed);
        }
        UpdateClockHandle();
    }

    /// <summary>
    /// The stars drain in order: star 3 between timeLimit and threeStarTime, star 2 down to
    /// twoStarTime, and star 1 down to 0. With limit 120, three-star 90 and two-star 60, elapsed 45
    /// leaves 75: star 3 shows 0, star 2 shows (75 - 60) / 30 = 0.5, and star 1 shows 75/60,
    /// clamped to 1.
    /// </summary>
    public void UpdateTimeElapsed(float _timeElapsed) {
        timeElapsed = _timeElapsed;

        float timeRemaining = timeLimit - timeElapsed;

        if (timeRemaining > threeStarTime) {
            starFill3.UpdateFill((timeRemaining - threeStarTime) / (timeLimit - threeStarTime));
        }else {
            starFill3.UpdateFill(0);
        }

        if (timeRemaining > twoStarTime) {
            starFill2.UpdateFill((timeRemaining - twoStarTime) / (threeStarTime - twoStarTime));
        } else {
            starFill2.UpdateFill(0);
        }

        if (timeRemaining > 0) { 
            starFill1.UpdateFill(timeRemaining / twoStarTime);
        }
        else {
            starFill1.UpdateFill(0);
        }
    }

    public void UpdateClockHandle() {
        // A full clock points the hand at 360 degrees, and the angle falls toward 0 as time runs
        // out.
        clockHandle.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, collapseCore.GetTimeRemainingPercentage() * 360));
        // oldStarCount is refreshed after each change, so the sound and shake happen once per drop
        // in rating.
        if (collapseCore.GetStarLevel() != oldStarCount) {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("hurryup");
            oldStarCount = collapseCore.GetStarLevel();
            timerDisplayTweenController.ShakeClock();
        }
    }
}
