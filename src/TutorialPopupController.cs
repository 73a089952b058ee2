/*
 * Shows a tutorial panel with a half-transparent black backdrop on level 1, and a second panel on
 * level 36; on other levels it shows nothing. Both panels slide between hidePosition and the first
 * panel's starting height. Hiding fades the backdrop out and then disables it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class TutorialPopupController : MonoBehaviour 
{
	public Transform holder;
	public Transform holderRogelio;
	public Image blackBG; 

	public float showPosition;
	public float hidePosition;

	void Start () 
	{
		// Overwrites any inspector value, so both panels rise to the height the first panel has in
		// the scene.
		showPosition = holder.transform.localPosition.y;
	}

	public void TutorialCheck ()
	{
		Show();
	}

	IEnumerator ProcessShow ()
	{
		yield return new WaitForSeconds(0.25f);
		Show();
	}

	//AUDIO: show tutorial
	void Show ()
	{
		bool isOk = false;
		if (CollapseCore.currentLevelNumber == 1) {
			ShowFirstTutorial ();
			isOk = true;
		}
		if (CollapseCore.currentLevelNumber == 36) {
			ShowRogelioTutorial ();
			isOk = true;
		}

		// isOk stays false on levels other than 1 and 36, and returning here leaves the backdrop
		// off and plays no sound.
		if (!isOk) {
			return;
		}
		blackBG.gameObject.SetActive (true);
		blackBG.color = new Color(0f,0f,0f,0f);
		blackBG.DOColor(new Color(0f,0f,0f,0.5f),0.25f);
		MasterAudio.PlaySound ("Popup");
	}

	void ShowFirstTutorial ()
	{
		holder.gameObject.SetActive(true);
		holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, hidePosition);
		holder.DOLocalMoveY(showPosition, 0.25f);
	}

	void ShowRogelioTutorial ()
	{
		holderRogelio.gameObject.SetActive(true);
		// Takes the first panel's x, so both panels share one horizontal position.
		holderRogelio.transform.localPosition = new Vector2(holder.transform.localPosition.x, hidePosition);
		holderRogelio.DOLocalMoveY(showPosition, 0.25f);
	}

	//AUDIO: hide tutorial
	public void Hide()
	{
		holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, showPosition);
		holder.DOLocalMoveY(hidePosition,0.25f);

		blackBG.color = new Color(0f,0f,0f,0.5f);
		// The backdrop is disabled only once the 0.25 s fade to transparent has finished.
		blackBG.DOColor(new Color(0f,0f,0f,0f),0.25f).OnComplete(HideBlackBG);
		MasterAudio.PlaySound ("PopOut");
	}

	public void HideRogelio()
	{
		holderRogelio.transform.localPosition = new Vector2(holder.transform.localPosition.x, showPosition);
		holderRogelio.DOLocalMoveY(hidePosition,0.25f);

		blackBG.color = new Color(0f,0f,0f,0.5f);
		blackBG.DOColor(new Color(0f,0f,0f,0f),0.25f).OnComplete(HideBlackBG);
		MasterAudio.PlaySound ("PopOut");
	}

	void HideBlackBG ()
	{
		blackBG.gameObject.SetActive (false);
	}

	public void OnContinueButtonClicked()
	{
		// Hides only the first tutorial's panel; HideRogelio handles the level 36 panel.
		Hide();
	}
}
