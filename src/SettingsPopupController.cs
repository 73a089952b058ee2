/*
 * Slides the settings or pause popup in and out and keeps its SFX and music toggles in step with
 * GameCore.GameSettings. Awake makes the object the static Instance; Start records the holder's
 * starting y as the shown position and loads the toggles from the settings. Show and Hide snap the
 * holder to one end, tween it to the other over half a second, switch the click blocker and report
 * the new state to OnIsActiveChangedChanged subscribers.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class SettingsPopupController : MonoBehaviour 
{
	// Delegate
	public event System.Action<bool> OnIsActiveChangedChanged {
		add { IsActiveChanged += value;}
		remove {IsActiveChanged -= value;}
	}
	private System.Action<bool> IsActiveChanged;

	// Instance
	static SettingsPopupController instance = null;
	public static SettingsPopupController Instance { get { return instance; }  }

	public Transform holder;

	public float showPosition;
	public float hidePosition;

	public Toggle sfxToggle;
	public Toggle musicToggle;

	public LosePopupController losePopupController;

	public GameObject clickBlocker;

	void Awake ()
	{
		instance = this;
	}

	void Start () 
	{
		showPosition = holder.transform.localPosition.y;
		UpdateToggles();
	}

	//AUDIO: show popup
	public void Show ()
	{
		holder.gameObject.SetActive(true);
		// Scenes sets hidePosition to -1500, so the holder rises from y -1500 to the y it had at
		// Start.
		holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, hidePosition);
		holder.DOLocalMoveY(showPosition, 0.5f);

		clickBlocker.SetActive(true);

		if (IsActiveChanged != null) {
			IsActiveChanged(true);
		}

		MasterAudio.PlaySound ("Popup");
	}

	//AUDIO: hide popup
	public void Hide ()
	{
		// The holder stays active after hiding; it only moves to hidePosition.
		holder.transform.localPosition = new Vector2(holder.transform.localPosition.x, showPosition);
		holder.DOLocalMoveY(hidePosition,0.5f);

		clickBlocker.SetActive(false);

		if (IsActiveChanged != null) {
			IsActiveChanged(false);
		}
		MasterAudio.PlaySound ("PopOut");
	}

	public void OnGiveUpButtonClicked ()
	{
		Hide();
		losePopupController.Show(true);
	}

	public void OnClickAdButton ()
	{
		UnityAnalyticsManager.TapPHSlam ();
		string url = string.Empty;
		url = "https://play.google.com/store/apps/details?id=com.renrivik.phslam";
		Application.OpenURL(url); 
	}

	void UpdateToggles ()
	{
		// Writing each value back runs the settings setters with the value just read.
		if (GameCore.GameSettings.SFX) 
		{
			sfxToggle.isOn = true;
			GameCore.GameSettings.SFX = true;
		} else 
		{
			sfxToggle.isOn = false;
			GameCore.GameSettings.SFX = false;
		}

		if (GameCore.GameSettings.Music) 
		{
			musicToggle.isOn = true;
			GameCore.GameSettings.Music = true;
		} else 
		{
			musicToggle.isOn = false;
			GameCore.GameSettings.Music = false;
		}
	}

	public void MusicToggle ()
	{
		// This reads isOn because Scenes.Tgl drops the toggle's new value.
		if (musicToggle.isOn) 
		{
			GameCore.GameSettings.Music = true;
		} else 
		{
			GameCore.GameSettings.Music = false;
		}
	}

	public void SFXToggle ()
	{
		if (sfxToggle .isOn) 
		{
			GameCore.GameSettings.SFX = true;
		} else 
		{
			GameCore.GameSettings.SFX = false;
		}
	}
}
