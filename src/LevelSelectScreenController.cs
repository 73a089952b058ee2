/*
 * The back button plays the cloud transition, then switches to the title screen when it completes.
 */
using UnityEngine;

public class LevelSelectScreenController : MonoBehaviour
{
    public void OnBackButtonClicked()
    {
        CloudTweenController.TweenIn(BackButtonCallback);
    }

    void BackButtonCallback()
    {
        ScreenController.CurrentScreen = GameScreen.Title;
    }
}
