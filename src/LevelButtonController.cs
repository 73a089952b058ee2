/*
 * Sets up one level-select button from the player's progress. In Start, the level equal to the
 * finished count plus one becomes the next playable level: it gets the available sprite and a
 * particle that hides while the play or settings popup is open. Levels at or below the finished
 * count get the finished sprite and their saved stars. Other levels leave isOkToClick false, so
 * clicks do nothing. Clicking a playable level loads its number and stars into the play popup and
 * opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour
{
    public int level;
    public Text levelNumberText;
    public GameObject[] starIcons;
    public Sprite levelFinishedImage;
    public Sprite levelAvailableImage;
    public Sprite gotStarSprite;
    public GameObject particle;

    Button levelButton;
    Image imageButton;

    bool isOkToClick;
    int stars;
    bool isLevelFinished;
    /// <summary>
    /// Setting Stars redraws the star icons immediately.
    /// </summary>
    public int Stars
    {
        get
        {
            return stars;
        }
        set
        {
            stars = value;
            UpdateStarsDisplay();
        }
    }

    public bool IsLevelFinished
    {
        get
        {
            return isLevelFinished;
        }
        set 
        {
            isLevelFinished = value;
            // The display update uses imageButton, which Start caches, so Start must run before
            // this setter.
            UpdateLevelFinishedButtonDisplay();
        }
    }
	// Use this for initialization
	void Start ()
    {
        levelButton = GetComponent<Button>();
        imageButton = GetComponent<Image>();

        UpdateLevelNumberText();

        // Checked first; because the next level returns early, it never loads stars and reaches
        // the popup with Stars at 0.
        if(IsNextLevel())
            return;
        if(IsFinished())
        {
            Stars = GameCore.PlayerProperties.GetLevelStars(level);
        }
    }

    void OnDestroy()
    {
        // Matches the subscriptions made only for the next-level button; removing a handler that
        // was never added leaves the event unchanged.
        PlayGamePopUpController.Instance.OnIsActiveChangedChanged -= HandleOnIsActiveChangedChanged;
        SettingsPopupController.Instance.OnIsActiveChangedChanged -= HandleOnIsActiveChangedChanged;
    }

    void HandleOnIsActiveChangedChanged(bool isActive)
    {
        // The particle shows only while the popup is closed, and it flips on every show or hide.
        if(!isActive)
        {
            particle.SetActive(true);
        } else {
            particle.SetActive(false);
        }
    }

    bool IsNextLevel()
    {
        if(level == GameCore.PlayerProperties.TotalFinishedLevels + 1)
        {
            GetComponent<Image>().enabled = true;
            isOkToClick = true;
            imageButton.sprite = levelAvailableImage;
            particle.SetActive(true);
            PlayGamePopUpController.Instance.OnIsActiveChangedChanged += HandleOnIsActiveChangedChanged;
            SettingsPopupController.Instance.OnIsActiveChangedChanged += HandleOnIsActiveChangedChanged;
            return true;
        }
        return false;
    }

    bool IsFinished()
    {
        if(level <= GameCore.PlayerProperties.TotalFinishedLevels)
        {
            IsLevelFinished = true;
            GetComponent<Image>().enabled = true;
            isOkToClick = true;
            return true;
        }
        return false;
    }

    void UpdateLevelNumberText()
    {
        levelNumberText.text = string.Format("{0}", level);
    }

    void UpdateStarsDisplay()
    {
        HideAllStars();
        ShowStars(Stars);
    }

    void ShowStars(int stars)
    {
        // Every icon is activated, then the first stars icons get the earned sprite; for example,
        // stars = 2 changes icons 0 and 1.
        foreach(GameObject gO in starIcons)
        {
            gO.SetActive(true);
        }

        for(int i = 0; i < stars; i++)
        {
            starIcons[i].GetComponent<Image>().sprite = gotStarSprite;     
        }
    }

    void HideAllStars()
    {
        foreach(GameObject gO in starIcons)
        {
            gO.SetActive(false);
        }
    }

    void UpdateLevelFinishedButtonDisplay()
    {
        if(IsLevelFinished)
        {
            imageButton.sprite = levelFinishedImage;
        } else {
            imageButton.sprite = levelAvailableImage;
        }
    }

    public void OnClickLevelButton()
    {
        // Only the next level and finished levels set isOkToClick.
        if(!isOkToClick)
            return;

        PlayGamePopUpController.SetValues(level, Stars);
        PlayGamePopUpController.Instance.Show();
    }
}
