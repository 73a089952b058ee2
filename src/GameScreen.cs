/// <summary>
/// The screens ScreenController can switch to; each value's name doubles as the scene name it
/// loads.
/// </summary>
public enum GameScreen {
    Title,
    LevelSelect,
    GameplayScene
}
