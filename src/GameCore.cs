/*
 * Keeps a single GameCore alive across scene loads and gives static, lazily created access to the
 * player data and sound settings. The first GameCore to wake becomes Instance and survives loads;
 * any later copy destroys its own object. PlayerProperties and GameSettings are static, so they
 * are created on first read even when no GameCore is in the scene.
 */
using UnityEngine;

public class GameCore : MonoBehaviour {

    private static IPlayer playerProperties;
    private static IGameSettings gameSettings;

    // SINGLETON //

    public static GameCore Instance { get; private set; }

    public static IPlayer PlayerProperties {
        get {
            if (playerProperties == null) {
                playerProperties = new Player();
            }

            return playerProperties;
        }
    }

    public static IGameSettings GameSettings {
        get {
            if (gameSettings == null) {
                gameSettings = new GameSettings();
            }

            return gameSettings;
        }
    }

    // MONOBEHAVIOUR //

    void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Apply the saved sound settings at start
        GameSettings.SFX = GameSettings.SFX;
        GameSettings.Music = GameSettings.Music;
    }
}
