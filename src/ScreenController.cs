using UnityEngine;

public static class ScreenController {

    private static GameScreen currentScreen;

    // Setting the screen loads the scene of that name
    public static GameScreen CurrentScreen {
        get {
            return currentScreen;
        }
        set {
            currentScreen = value;
            Application.LoadLevel(value.ToString());
        }
    }
}
