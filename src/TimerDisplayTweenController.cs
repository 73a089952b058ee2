/*
 * Slides this transform and a settings button in from the left on Start and back out on Hide using
 * DOTween, and shakes a clock on request. Start must cache the rest positions before Show or Hide
 * use them.
 */
using UnityEngine;
using DG.Tweening;

public class TimerDisplayTweenController : MonoBehaviour 
{
	Vector2 initialPosition;
	public Transform settingsButon;
	Vector2 initialPositionSettings;
	public Transform clock;

	void Start () 
	{
		initialPosition = transform.localPosition;
		initialPositionSettings = settingsButon.localPosition;

		Show();
	}

	void Show()
	{
		transform.localPosition = new Vector2(-500, initialPosition.y);

		// The 0.35 s delay lets the settings button, which moves over 1 s, start first.
		transform.DOLocalMoveX(initialPosition.x, 0.75f, false).SetEase(Ease.OutBack).SetDelay(0.35f);

		settingsButon.localPosition = new Vector2(-492, initialPositionSettings.y);

		settingsButon.DOLocalMoveX(initialPositionSettings.x, 1f, false).SetEase(Ease.OutBack);
	}

	public void Hide()
	{
		transform.localPosition = new Vector2(initialPosition.x, initialPosition.y);

		transform.DOLocalMoveX(-500, 0.75f, false).SetEase(Ease.OutBack);

		settingsButon.localPosition = new Vector2(initialPositionSettings.x, initialPositionSettings.y);

		settingsButon.DOLocalMoveX(-492, 1f, false).SetEase(Ease.OutBack);
	}


	public void ShakeClock()
	{
		clock.DOShakePosition(.75f, 8, 20, 90, false);
	}
}
