/*
 * Runs the star-to-level animation on the win popup. It credits newly earned stars to the player's
 * star experience, shows a slot bar sized for the current level's requirement, then flies each new
 * star into the next free slot one at a time. Each arrival reports to the bar's controller, whose
 * callback re-enters StartAddingStar. A true argument after the first one starts a new level: it
 * shows the level-up popup and pauses the loop until OnContinueAnimating is called. When no stars
 * remain, the continue and Facebook buttons pop in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class StarLevelSystem : MonoBehaviour 
{
	public Transform[] stars;
	public GameObject playerLevelStarsHolder_3_Prefab;
	public GameObject playerLevelStarsHolder_4_Prefab;
	public GameObject playerLevelStarsHolder_5_Prefab;
	public GameObject playerLevelStarsHolder_7_Prefab;
	public GameObject playerLevelStarsHolder_12_Prefab;
	public Transform parentHolder;
	public Text playerLevelText;
	public CollapseCore collapseCore;
	public Vector2 playerLevelStarPosition;
	public Transform winHolder;

	int previousStarExperience;
	int nextStarLevelExperienceNeed;
	int currentPlayerlevel;
	int starCounter;

	GameObject starSlotHolder;
	PlayerLevelStarsController currentPlayerLevelStarsController;

	int instantiateCounter;
	bool hasStarHolder;
	bool isOkToAnimateStar;

	public WinPopupController winPopupController;

	void Start () 
	{
		previousStarExperience = GameCore.PlayerProperties.PlayerStarExperience;
		nextStarLevelExperienceNeed = GameCore.PlayerProperties.LevelUpRequiredStar;
		// starCounter indexes stars and skips those earned before this win: with 1 star before and
		// 3 now, stars[1] and stars[2] animate.
		starCounter = winPopupController.gotStarsBeforeWin;

		if (starCounter < 0) {
			starCounter = 0;
		}

		hasStarHolder = false;
		isOkToAnimateStar = true;
		instantiateCounter = 0;

		currentPlayerlevel = GameCore.PlayerProperties.PlayerLevel;
		playerLevelText.text = string.Format("PLAYER LEVEL {0}",currentPlayerlevel);

		// Only the improvement over the earlier result is credited. For example, 3 stars now after
		// 1 before adds 2, and a replay without improvement adds nothing.
		int starToIncrease = collapseCore.GetStarLevel () - winPopupController.gotStarsBeforeWin;

		if (starToIncrease < 0) {
			starToIncrease = 0;
		}
		GameCore.PlayerProperties.PlayerStarExperience += starToIncrease;

		LevelUpPopUpController.Instance.OnIsActiveChangedChanged += HandleOnIsActiveChangedChanged;

		CreatenewSlot ();
	}

	void OnDestroy ()
	{
		// Unsubscribing keeps the popup singleton from calling back into a destroyed object.
		LevelUpPopUpController.Instance.OnIsActiveChangedChanged -= HandleOnIsActiveChangedChanged;
	}

	void HandleOnIsActiveChangedChanged (bool isActive)
	{
		// Hides the remaining stars while the level-up popup is up and restores them afterwards.
		// The null checks skip stars already destroyed after reaching a slot.
		if (!isActive) {
			foreach (var star in stars) {
				if (star != null) {
					star.gameObject.SetActive (true);
				}
			}
		} else {
			foreach (var star in stars) {
				if (star != null) {
					star.gameObject.SetActive (false);
				}
			}
		}
	}

	public void ShowStarSouls (int previousStars)
	{
		// Activates the first three stars for those not earned before; for example, previousStars
		// 1 shows stars[1] and stars[2].
		if (previousStars < 1) {
			stars [0].gameObject.SetActive (true);
		}
		if (previousStars < 2) {
			stars [1].gameObject.SetActive (true);
		}
		if (previousStars < 3) {
			stars [2].gameObject.SetActive (true);
		}
	}

	void CreatenewSlot ()
	{
		// Picks the largest holder not above the requirement. A requirement of 6 gives the 5-star
		// holder, 12 or more gives the 12-star one, and 0 to 3 gives the 3-star one.
		if (nextStarLevelExperienceNeed >= 12) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_12_Prefab, playerLevelStarPosition, Quaternion.identity);
		} else if (nextStarLevelExperienceNeed >= 7) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_7_Prefab, playerLevelStarPosition, Quaternion.identity);
		} else if (nextStarLevelExperienceNeed >= 5) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_5_Prefab, playerLevelStarPosition, Quaternion.identity);
		} else if (nextStarLevelExperienceNeed >= 4) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_4_Prefab, playerLevelStarPosition, Quaternion.identity);
		} else if (nextStarLevelExperienceNeed >= 3) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_3_Prefab, playerLevelStarPosition, Quaternion.identity);
		} else if (nextStarLevelExperienceNeed >= 0) {
			starSlotHolder = (GameObject)Instantiate (playerLevelStarsHolder_3_Prefab, playerLevelStarPosition, Quaternion.identity);
		}
		// With worldPositionStays false, playerLevelStarPosition becomes the local position under
		// parentHolder.
		starSlotHolder.transform.SetParent (parentHolder, false);
		hasStarHolder = true;
		currentPlayerLevelStarsController = starSlotHolder.GetComponent<PlayerLevelStarsController> ();
		// The new bar starts filled to previousStarExperience, which is reset to 0 for bars
		// created after a level-up.
		currentPlayerLevelStarsController.Initialize (previousStarExperience);
	}

	public void StartAddingStar (bool createNewSlotHolder)
	{
		if (createNewSlotHolder) {
			// The first true call keeps the bar made in Start. Every later true call starts a new
			// level: it refreshes the level text and requirement, opens the level-up popup and
			// holds the animation until OnContinueAnimating.
			instantiateCounter++;
			if (instantiateCounter > 1) {
				currentPlayerlevel = GameCore.PlayerProperties.PlayerLevel;
				previousStarExperience = 0;
				playerLevelText.text = string.Format("PLAYER LEVEL {0}",currentPlayerlevel);
				hasStarHolder = false;
				nextStarLevelExperienceNeed = GameCore.PlayerProperties.LevelUpRequiredStar;
				LevelUpPopUpController.Instance.Show ();
				isOkToAnimateStar = false;
			}
			if (!hasStarHolder) {
				CreatenewSlot ();
			}
		}
		StartCoroutine (StartAnimatingStar());
	}

	IEnumerator StartAnimatingStar ()
	{
		// Waits frame by frame while the level-up popup holds the sequence.
		while (!isOkToAnimateStar) {
			yield return null;
		}
		// Animates while starCounter is below this level's star count; after that, the buttons
		// appear.
		if (starCounter <= collapseCore.GetStarLevel() - 1) {
			GoAnimateStarToSlot ();
		} else {
			ShowContinueButton ();
		}
	}

	public void ShowContinueButton ()
	{
		winPopupController.continueButton.localScale = new Vector3 (0f, 0f, 0f);
		// Both buttons pop in from zero scale, with an OutBack overshoot over 0.5 s.
		winPopupController.continueButton.DOScale(new Vector3(1f,1f,1f),0.5f).SetEase(Ease.OutBack);
		winPopupController.facebookButton.localScale = new Vector3 (0f, 0f, 0f);
		winPopupController.facebookButton.DOScale(new Vector3(1f,1f,1f),0.5f).SetEase(Ease.OutBack);
	}

	public void OnContinueAnimating ()
	{
		isOkToAnimateStar = true;
	}

	void GoAnimateStarToSlot ()
	{
		// The move starts after 0.4 s and takes 0.35 s to reach the world position of the bar's
		// next free slot.
		stars[starCounter].DOMove(currentPlayerLevelStarsController.GetNextAvailableSlotPosition(),0.35f).OnComplete(DoneGoAnimateStarToSlot).SetDelay(0.4f);
	}

	void DoneGoAnimateStarToSlot ()
	{
		// The star is destroyed and the counter advanced before StartAddingStar is handed to
		// AddStarExperience, so a call back into it targets the next star.
		Destroy(stars[starCounter].gameObject);
		starCounter++;
		currentPlayerLevelStarsController.AddStarExperience(StartAddingStar);
		winHolder.DOShakePosition (0.3f, 5f, 10, 90f);
		MasterAudio.PlaySound("starSlot");
	}
}
