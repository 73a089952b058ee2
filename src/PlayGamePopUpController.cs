/*
 * A popup with a static Instance that Awake sets. Other screens fill it through SetValues and open
 * it with Show. Show and Hide slide the panel between y 540 and 0, fade a black overlay, and
 * notify IsActiveChanged subscribers with true or false. Show compares the player's energy with
 * the selected level's cost and swaps in a disabled play button when energy is short. Playing
 * deducts the cost, slides the panel out, records the level in CollapseCore, and then runs the
 * cloud transition before switching to gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using DarkTonic.MasterAudio;

public class PlayGamePopUpController : MonoBehaviour
{
    public int selectedLevel;
    public Text levelText;
    public Text energyCostText;
    public GameObject[] starIcons;
    public RectTransform holder;
    public Image blackBackground;

    public Button playButton;

    public float tweenSpeed;

    /// <summary>
    /// Private delegate behind the public event, invoked with true on Show and false on Hide.
    /// </summary>
    private Action<bool> IsActiveChanged;

    public GameObject playButtonObject;
    public GameObject disablePlayButton;

    bool isPlayClicked;
    public event Action<bool> OnIsActiveChangedChanged
    {
        add
        {
            IsActiveChanged += value;
        }
        remove
        {
            IsActiveChanged -= value;
        }
    }

    private static PlayGamePopUpController instance = null;

    public static PlayGamePopUpController Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
    }

    public static void SetValues(int level, int stars)
    {
        // Needs Instance set by Awake; SetValues must run before Show, because Show reads
        // selectedLevel for the cost.
        Instance.SetLevelTextHeader(level);
        Instance.HideAllStars();
        Instance.ShowStars(stars);
        Instance.selectedLevel = level;
    }

    void SetLevelTextHeader(int level)
    {
        levelText.text = string.Format("Level {0}", level);
    }

    void ShowStars(int stars)
    {
        // HideAllStars runs first, so only the first stars icons end up active; for example, 1
        // star shows only icon 0.
        for(int i = 0; i < stars; i++)
        {
            starIcons[i].SetActive(true);
        }
    }

    void HideAllStars()
    {
        foreach(GameObject gO in starIcons)
        {
            gO.SetActive(false);
        }
    }

    public void Show()
    {
        TweenInBlackBackground();

        // The panel starts 540 above its resting spot and the tween brings it down to 0.
        holder.transform.localPosition = new Vector2(0, 540);
        holder.gameObject.SetActive(true);

        holder.DOLocalMove(new Vector2(0, 0), tweenSpeed, false);

        energyCostText.text = string.Format("Energy Cost: {0}", LevelConfig.instance.GetLevel(selectedLevel).levelGate.energyCost);
        // When energy is short, the disabled button replaces the play button and the cost turns
        // red.
        if(!GameCore.PlayerProperties.HasNeededEnergy(LevelConfig.instance.GetLevel(selectedLevel).levelGate.energyCost))
        {
            playButtonObject.SetActive(false);
            disablePlayButton.SetActive(true);
            energyCostText.color = Color.red;
        } else
        {
            playButtonObject.SetActive(true);
            disablePlayButton.SetActive(false);
            energyCostText.color = Color.white;
        }

        if(IsActiveChanged != null)
        {
            IsActiveChanged(true);

        }

        MasterAudio.PlaySound("Popup");
    }

    public void Hide()
    {
        TweenOutBlackBackground();

        // Snaps to the resting spot, then slides up; the panel is deactivated only when the tween
        // completes.
        holder.transform.localPosition = new Vector2(0, 0);
        holder.DOLocalMove(new Vector2(0, 540), tweenSpeed, false).OnComplete(OnHideComplete);
        if(IsActiveChanged != null)
        {
            IsActiveChanged(false);
        }
        MasterAudio.PlaySound("PopOut");
    }

    void OnHideComplete()
    {
        holder.gameObject.SetActive(false);
    }

    public void OnPlayButtonClicked()
    {
        if(isPlayClicked)
            return;
        // Set before the energy check, so only the first call on this popup can deduct energy.
        isPlayClicked = true;
        if(!GameCore.PlayerProperties.HasNeededEnergy(LevelConfig.instance.GetLevel(selectedLevel).levelGate.energyCost))
            return;

        // The cost is deducted before the exit tween starts, ahead of the scene switch.
        GameCore.PlayerProperties.Energy -= LevelConfig.instance.GetLevel(selectedLevel).levelGate.energyCost;
        holder.DOLocalMove(new Vector2(0, 540), tweenSpeed, false).OnComplete(HandlePlayButtonComplete);
        // Stored for code that reads CollapseCore.currentLevelNumber after the switch, such as the
        // win popup.
        CollapseCore.currentLevelNumber = selectedLevel;
    }

    void HandlePlayButtonComplete()
    {
        CloudTweenController.TweenIn(HandleCloudTweenComplete);
    }

    void HandleCloudTweenComplete()
    {
        ScreenController.CurrentScreen = GameScreen.GameplayScene;
    }

    void TweenInBlackBackground()
    {
        blackBackground.gameObject.SetActive(true);
        // Alpha restarts at 0 so the fade to 0.4 always begins from transparent.
        blackBackground.color = new Color(0,0,0,0);
        blackBackground.DOColor(new Color(0, 0, 0, 0.4f), tweenSpeed);
    }

    void TweenOutBlackBackground()
    {
        blackBackground.color = new Color(0,0,0, 0.4f);
        // Deactivation waits for the fade to finish, so the overlay stays visible during the fade.
        blackBackground.DOColor(new Color(0, 0, 0, 0), tweenSpeed).OnComplete(HideBlackBackground);
    }

    void HideBlackBackground()
    {
        blackBackground.gameObject.SetActive(false);
    }
}
