/*
 * Runs the level-failed popup. Show slides it into view and fills in the level number, a random
 * line for the character and the energy cost. It also picks an active or a disabled retry button
 * from the player's current energy. The retry handler checks energy again, spends the level's cost
 * and reloads gameplay behind a cloud transition; level select uses the same transition.
 * isRetryClicked keeps a retry from starting twice.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine;

public class LosePopupController : MonoBehaviour
{
    public Transform holder;

    public float showPosition;
    public float hidePosition;

    public Text levelHeaderText;
    public Text failedText;
    public Text energyCostText;

    public KCDebugger kcDebugger;

    public Text lolanidoraText;

    public Button resetButton;
    public Button disabledResetButton;

    public EnergySystemController energySystemController;

    public bool isRetryClicked;

    public void Show(bool isLose = true)
    {
        holder.gameObject.SetActive(true);
        // Resets to the hidden y before tweening, so the 1 s slide always starts at hidePosition
        // and ends at showPosition.
        holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, hidePosition);
        holder.DOLocalMoveY(showPosition, 1);

        // A false isLose means the level ended by timeout; the same flag picks the text below.
        UnityAnalyticsManager.LevelFail(CollapseCore.currentLevelNumber, isLose);

        if (isLose) {
            lolanidoraText.text = string.Format("{0}", SignBoardManager.LolanidoraLoseStrings[Random.Range(0, SignBoardManager.LolanidoraLoseStrings.Length)]);
        }
        else {
            lolanidoraText.text = string.Format("{0}", SignBoardManager.LolanidoraTimeoutStrings[Random.Range(0, SignBoardManager.LolanidoraTimeoutStrings.Length)]);
            // failedText is changed only on timeout; on a loss it keeps the text it already has.
            failedText.text = "Time Out!";
        }

        levelHeaderText.text = string.Format("LEVEL {0}", CollapseCore.currentLevelNumber);

        // Sets the button layout once, when the popup is shown; the retry handler repeats the
        // energy check at click time.
        if (!GameCore.PlayerProperties.HasNeededEnergy(LevelConfig.instance.GetLevel(CollapseCore.currentLevelNumber).levelGate.energyCost))
        {
            resetButton.gameObject.SetActive(false);
            disabledResetButton.gameObject.SetActive(true);
        }
        else
        {
            resetButton.gameObject.SetActive(true);
            disabledResetButton.gameObject.SetActive(false);

        }

        energyCostText.text = string.Format("Energy Cost: {0}", LevelConfig.instance.GetLevel(CollapseCore.currentLevelNumber).levelGate.energyCost);

        MasterAudio.PlaySound("You Lose");
    }

    public void OnRetryButtonClicked()
    {
        // Ignores clicks while a retry is under way. The flag is cleared only when energy is
        // short, so after a successful retry later clicks do nothing.
        if (isRetryClicked)
        {
            return;
        }
        isRetryClicked = true;
        if (!GameCore.PlayerProperties.HasNeededEnergy(LevelConfig.instance.GetLevel(CollapseCore.currentLevelNumber).levelGate.energyCost))
        {
            isRetryClicked = false;
            energySystemController.PumpHeart();
            MasterAudio.PlaySound("You Lose");
        }
        else
        {
            // The cost is deducted at click time, before the cloud transition starts.
            GameCore.PlayerProperties.Energy -= LevelConfig.instance.GetLevel(CollapseCore.currentLevelNumber).levelGate.energyCost;

            CloudTweenController.TweenIn(RetryButtonCallback);
        }
    }

    public void ShowEnergySystem() {
        energySystemController.holder.SetActive(true);
    }

    private void RetryButtonCallback()
    {
        ScreenController.CurrentScreen = GameScreen.GameplayScene;
    }

    public void OnLevelSelectButtonClicked()
    {
        CloudTweenController.TweenIn(LevelSelectButtonCallback);
    }

    private void LevelSelectButtonCallback()
    {
        ScreenController.CurrentScreen = GameScreen.LevelSelect;
    }
}
