/*
 * Runs a level-up popup. Show scales the holder in with DOTween, fades in a dark overlay and a
 * spinning light, fills the level and reward texts, raises the active-changed event with true and
 * plays a sound. Hide reverses each step and deactivates the holder, overlay and light once their
 * fade tweens complete. Fireworks come from self-repeating coroutines that keep spawning while
 * isOkToCreateFirework stays true, so Hide ends them after their current wait. Awake stores the
 * component in a static Instance, so callers reach whichever popup woke last.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class LevelUpPopUpController : MonoBehaviour {

	// Delegate
	public event Action<bool> OnIsActiveChangedChanged {
		add { IsActiveChanged += value;}
		remove {IsActiveChanged -= value;}
	}
	/// <summary>
	/// Backing delegate for the event; it is null with no subscribers, hence the null checks before
	/// each call.
	/// </summary>
	private Action<bool> IsActiveChanged;

	// Instance
	static LevelUpPopUpController instance = null;
	public static LevelUpPopUpController Instance { get { return instance; }  }

	public Text levelText;
	public Text energyRewardText;
	public Text coinRewardText;

	public Transform blackBG;
	public Transform lightBG;

	public Transform holder;

	public float rotationSpeed;
	public float showPosition;
	public float hidePosition;

	public GameObject[] fireworkPrefabs;

	public bool isOkToCreateFirework;

	public WinPopupController winPopupController;

	#region Unity Standard Methods

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Captures the holder's scene y at startup, replacing any inspector value.
		showPosition = holder.transform.localPosition.y;
	}

	void UpdateValues(){
		levelText.text = string.Format("Congratulations! \n You are now level {0}." , GameCore.PlayerProperties.PlayerLevel);
		// The energy reward is read from the config row indexed by winPopupController's
		// currentPlayerlevel.
		energyRewardText.text = string.Format("{0}", BrivaLiaConfig.instance.levelRow[winPopupController.currentPlayerlevel].energy);
		coinRewardText.text = string.Format("{0}" , 100);
	}

	public void Show(){
		isOkToCreateFirework = true;
		holder.gameObject.SetActive(true);
		CreateBunchOfFireworks();

		// Starting from zero lets the OutBack ease overshoot slightly before settling at full
		// size.
		holder.localScale = new Vector3 (0, 0, 0);
		holder.DOScale (new Vector3 (1, 1, 1), 0.5f).SetEase (Ease.OutBack);

		ShowBlackBG ();
		Showlight ();

		UpdateValues();

		if (IsActiveChanged != null) {
			IsActiveChanged(true);
		}

		MasterAudio.PlaySound("levelup");
	}

	public void Hide(){
		isOkToCreateFirework = false;

		holder.localScale = new Vector3 (1, 1, 1);
		// HideHoler runs only after the shrink finishes, so the holder stays visible while it
		// animates.
		holder.DOScale (new Vector3 (0, 0, 0), 0.5f).OnComplete(HideHoler).SetEase (Ease.InBack);

		HideBlackBG ();
		HideLight ();

		if (IsActiveChanged != null) {
			IsActiveChanged(false);
		}

		MasterAudio.PlaySound("PopOut");
	}

	/// <summary>
	/// Starts four independent chains, and each one reschedules itself, so about four fireworks
	/// keep going in parallel.
	/// </summary>
	void CreateBunchOfFireworks(){
		CreateFirework ();
		CreateFirework ();
		CreateFirework ();
		CreateFirework ();
	}

	void CreateFirework(){
		// The int overload excludes the maximum, so the delay is a whole number of seconds from 0
		// to 5.
		float delayTime = UnityEngine.Random.Range(0,6);
		StartCoroutine (ProcessCreateFirework (delayTime));
	}
	IEnumerator ProcessCreateFirework(float delayTime){
		yield return new WaitForSeconds (delayTime);

		if (isOkToCreateFirework) {
			
			RectTransform rect = GetComponent<RectTransform> ();

			int diceLeftRight = UnityEngine.Random.Range (0, 2);
			int diceUpDown = UnityEngine.Random.Range (0, 2);

			// Offsets fall between a sixth and a third of this RectTransform's size, so a width of
			// 1200 gives x from 200 to 399; the dice then flip signs to pick one of four
			// quadrants.
			int randomX = UnityEngine.Random.Range ((int)rect.rect.width / 6, (int)rect.rect.width / 3);
			int randomY = UnityEngine.Random.Range ((int)rect.rect.height / 6, (int)rect.rect.height / 3);

			Vector3 randomPos = new Vector3 (randomX, randomY, 0);
			if (diceLeftRight == 0) {
				randomPos.x = -randomX; 
			}
			if (diceUpDown == 0) {
				randomPos.y = -randomY;
			}

			GameObject firework = (GameObject)Instantiate (fireworkPrefabs [UnityEngine.Random.Range (0, fireworkPrefabs.Length)], randomPos, Quaternion.identity);
			// Passing false keeps randomPos as a local position relative to this object.
			firework.transform.SetParent (transform, false);

			MasterAudio.PlaySound("Firework");

			// Starts the next link in this chain, which continues until the flag turns false.
			CreateFirework ();
		}

	}

	void HideHoler(){
		holder.gameObject.SetActive (false);
	}

	public void ShowBlackBG(){
		blackBG.gameObject.SetActive (true);
		blackBG.GetComponent<Image> ().color = new Color (0, 0, 0, 0);
		blackBG.GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0.5f), 0.5f);
	}

	public void HideBlackBG(){
		blackBG.GetComponent<Image> ().color = new Color (0, 0, 0, 0.5f);
		blackBG.GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0), 0.5f).OnComplete(DisableBlackBG);
	}

	public void DisableBlackBG(){
		blackBG.gameObject.SetActive (false);
	}

	public void Showlight(){
		lightBG.gameObject.SetActive (true);
		lightBG.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
		lightBG.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 1), 0.5f);

		RotateLight2 ();
	}

	public void HideLight(){
		lightBG.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		lightBG.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 0), 0.5f).OnComplete(DisableLightBG);
	}

	public void DisableLightBG(){
		lightBG.gameObject.SetActive (false);
		// Stops the rotation loop on lightBG, which would otherwise keep chaining while the light
		// is hidden.
		DOTween.Kill (lightBG);
	}

	/// <summary>
	/// RotateLight1 to 4 form a loop of quarter turns, each lasting rotationSpeed seconds;
	/// RotateLight2 resets the rotation to zero so the angles restart every cycle.
	/// </summary>
	public void RotateLight1(){
		lightBG.DOLocalRotate (new Vector3 (0, 0, -360), rotationSpeed,RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateLight2);
	}

	public void RotateLight2(){
		lightBG.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		lightBG.DOLocalRotate (new Vector3 (0, 0, -90), rotationSpeed,RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateLight3);
	}

	public void RotateLight3(){
		lightBG.DOLocalRotate (new Vector3 (0, 0, -180), rotationSpeed,RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateLight4);
	}

	public void RotateLight4(){
		lightBG.DOLocalRotate (new Vector3 (0, 0, -270), rotationSpeed,RotateMode.Fast).SetEase(Ease.Linear).OnComplete(RotateLight1);
	}

	#endregion 
}
