/*
 * Blinks its Text by fading alpha to 0 and back to 1 in one-second tweens that chain each other
 * endlessly while keeping its colour. A tap plays the cloud transition, then switches to gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TapToContinue : MonoBehaviour
{
    Text tapToContinueText;

    void Start()
    {
        tapToContinueText = GetComponent<Text>();
        BlinkOut();
    }

    public void BlinkIn()
    {
        tapToContinueText.DOColor(new Color(tapToContinueText.color.r, tapToContinueText.color.g, tapToContinueText.color.b, 1), 1).OnComplete(BlinkOut);

    }

    public void BlinkOut()
    {
        tapToContinueText.DOColor(new Color(tapToContinueText.color.r, tapToContinueText.color.g, tapToContinueText.color.b, 0), 1).OnComplete(BlinkIn);
    }

    public void OnClickTapToContinue()
    {
        CloudTweenController.TweenIn(HandleCloudTweenComplete);
    }

    void HandleCloudTweenComplete()
    {
        ScreenController.CurrentScreen = GameScreen.GameplayScene;
    }
}
