using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KCDebugger : MonoBehaviour {

    public GameObject mainPanel;
    public Text levelText;
    public Text timerText;

    public CollapseCore collapseCore;
    public Toggle blockStepToggle;
    public Toggle freeModeToggle;

    public DebuggerOptions debuggerOptions;

    // SINGLETON //

    public static KCDebugger instance { get; private set; }

    // STATIC //

    public static bool isAvailable () {
#if UNITY_EDITOR
        return true;
#endif
#if COM_BRIVALIA_DEBUG
        return true;
#endif

        return false;
    }

    // MONOBEHAVIOUR //

    void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        Setup();
    }

    void Setup () {
        blockStepToggle.isOn = debuggerOptions.willShowBlockSteps;
        freeModeToggle.isOn = debuggerOptions.isFreePlayMode;

        if (collapseCore == null) {
            collapseCore = FindObjectOfType<CollapseCore>();
        }

        if (collapseCore != null) {
            levelText.text = string.Empty + collapseCore.currentLevelId;
        }
    }

    public void ToggleBlockStep () {
        debuggerOptions.willShowBlockSteps = blockStepToggle.isOn;
    }

    public void ToggleFreeMode () {
        debuggerOptions.isFreePlayMode = freeModeToggle.isOn;
    }

    void OnLevelWasLoaded (int level) {
        Setup();
    }

    public void ShowHideMainPanel () {
        mainPanel.SetActive(!mainPanel.activeSelf);
    }

    void Update () {

        if (Input.GetKeyDown(KeyCode.F1)) {
            ShowHideMainPanel();
        }

        if (Application.loadedLevelName != "GameplayScene") return;
        if (collapseCore == null) return;

        if (collapseCore.currentLevel != null) {
            float timeRemaining = (collapseCore.currentLevel.levelTimer.timeLimit * 60f) - collapseCore.timeElapsed;
            string minutes = Mathf.Floor(timeRemaining / 60).ToString("00");
            string seconds = Mathf.Floor(timeRemaining % 60).ToString("00");
            timerText.text = "timer: " + minutes + ":" + seconds;
        }
    }

    public void ResetLevel () {
        SwitchLevel(0);
    }

    public void PreviousLevel () {
        SwitchLevel(-1);
    }

    public void NextLevel () {
        SwitchLevel(1);
    }

    public void SwitchLevel(int levelDelta) {
        if (Application.loadedLevelName != "GameplayScene") return;

        CollapseCore core = FindObjectOfType<CollapseCore>();

        if (core.currentLevelId + levelDelta > 0 && core.currentLevelId + levelDelta <= LevelConfig.instance.levels.Count) {
            core.currentLevelId += levelDelta;
        }

        levelText.text = string.Empty + core.currentLevelId;

        Application.LoadLevel("GameplayScene");
    }

    // STRUCT //
    public struct DebuggerOptions {
        public bool willShowBlockSteps {
            get { return PlayerPrefs.GetInt("willShowBlockSteps", 0) == 1 ? true : false; }
            set { PlayerPrefs.SetInt("willShowBlockSteps", value ? 1 : 0); }
        }

        public bool isFreePlayMode {
            get { return PlayerPrefs.GetInt("isFreePlayMode", 0) == 1 ? true : false; }
            set { PlayerPrefs.SetInt("isFreePlayMode", value ? 1 : 0); }
        }
    }
}
