/*
 * Runs the level-win popup. Start logs the win, picks a random sign message, writes the level
 * header, reads the stars already saved for this level, and shrinks the continue and share buttons
 * to zero. Show slides the panel from hidePosition to its scene position. A chain of callbacks
 * then pops in one star per earned star level, each half a second after the previous one finishes.
 * SetWinValues saves the finished level with its star count.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinPopupController : MonoBehaviour
{
    public Transform firstStar;
    public Transform secondStar;
    public Transform thirdStar;
    public Text levelHeaderText;
    public Transform continueButton;
    public Transform facebookButton;
    public Transform holder;
    public float showPosition;
    public float hidePosition;
    public CollapseCore collapseCore;
    public Text lolanidoraText;
    public int gotStarsBeforeWin;

    public StarLevelSystem starLevelSystem;
    public int currentPlayerlevel;

    void Awake()
    {
        // Read in Awake, before Start or any other method here runs.
        currentPlayerlevel = GameCore.PlayerProperties.PlayerLevel;
    }

	// Use this for initialization
	void Start ()
    {
        UnityAnalyticsManager.LevelWin(CollapseCore.currentLevelNumber, 0);

        // Show tweens back to this scene position.
        showPosition = holder.transform.localPosition.y;
        lolanidoraText.text = string.Format("{0}", SignBoardManager.LolanidoraWinStrings[UnityEngine.Random.Range(0, SignBoardManager.LolanidoraWinStrings.Length)]);
        levelHeaderText.text = string.Format("LEVEL {0}", CollapseCore.currentLevelNumber);
        // DoneShowingThirdStar compares this value with 3 to choose between adding a star and
        // showing the continue button.
        gotStarsBeforeWin = GameCore.PlayerProperties.GetLevelStars(CollapseCore.currentLevelNumber);
        starLevelSystem.ShowStarSouls(gotStarsBeforeWin);
        continueButton.localScale = new Vector3(0, 0, 0);
        facebookButton.localScale = new Vector3(0, 0, 0);
	}


    public void SetWinValues()
    {
        GameCore.PlayerProperties.AddFinishedLevel(CollapseCore.currentLevelNumber, collapseCore.GetStarLevel());
    }

    public void Show()
    {
        holder.gameObject.SetActive(true);
        holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, hidePosition);
        holder.DOLocalMoveY(showPosition, 1).OnComplete(ShowFirstStar);

        MasterAudio.PlaySound("You Win");
    }

    void ShowFirstStar()
    {
        // Zero stars end the chain here, with no star shown and no further callbacks.
        if(collapseCore.GetStarLevel() < 1)
            return;

        firstStar.gameObject.SetActive(true);
        firstStar.transform.localScale = new Vector2(0, 0);
        firstStar.DOScale(new Vector2(1,1), 0.35f).SetEase(Ease.OutBack).OnComplete(ShowSecondStar).SetDelay(0.5f);
        
        MasterAudio.PlaySound("star");
    }

    void ShowSecondStar()
    {
        // Worked paths: star level 1 adds a star here and stops; level 2 shows star two, then adds
        // a star in ShowThirdStar; level 3 reaches DoneShowingThirdStar.
        if (collapseCore.GetStarLevel() <= 1)
            starLevelSystem.StartAddingStar(true);

        if(collapseCore.GetStarLevel() < 2)
            return;

        secondStar.gameObject.SetActive(true);
        secondStar.transform.localScale = new Vector2(0, 0);
        secondStar.DOScale(new Vector2(1,1), 0.35f).SetEase(Ease.OutBack).OnComplete(ShowThirdStar).SetDelay(0.5f);
        MasterAudio.PlaySound("star");
    }

    void ShowThirdStar()
    {
        if(collapseCore.GetStarLevel() <= 2)
            starLevelSystem.StartAddingStar(true);

        if(collapseCore.GetStarLevel() < 3)
            return;

        thirdStar.gameObject.SetActive(true);
        thirdStar.transform.localScale = new Vector2(0, 0);
        thirdStar.DOScale(new Vector2(1,1), 0.35f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(DoneShowingThirdStar);
        MasterAudio.PlaySound("star");
    }

    void DoneShowingThirdStar()
    {
        // Only a three-star win reaches this point; if three stars were already saved, it shows
        // the continue button instead of adding a star.
        if(gotStarsBeforeWin < 3)
            starLevelSystem.StartAddingStar(true);
        else
            starLevelSystem.ShowContinueButton();
    }

    public void OnContinueButtonClicked()
    {
        // Returns to level select once the cloud transition completes.
        CloudTweenController.TweenIn(ContinueButtonCallback);
    }

    void ContinueButtonCallback()
    {
        ScreenController.CurrentScreen = GameScreen.LevelSelect;
    }
}
