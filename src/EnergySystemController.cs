/*
 * Drives the energy HUD: each frame it shows current and maximum energy, shows a refill countdown
 * while energy is below maximum, and shows a particle at zero energy. Start subscribes to the
 * player's energy-changed event and OnDestroy unsubscribes; each change replays a fading, moving
 * heart icon that shows an energy cost. On pause or quit, it cancels local notifications and
 * schedules one for full energy, at seven minutes per missing point. PumpHeart plays a punch-scale
 * on a heart and ignores calls while one is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using VoxelBusters.NativePlugins;

public class EnergySystemController : MonoBehaviour
{
    public Text energyText;
    public Text energyRefillTimeText;
    public GameObject energyRefillTimeHolder;

    public Image heartReduceIcon;
    public Text heartReduceText;

    public Vector2 initialHeartReduceIconPosition;
    public Vector2 targetPosition;
    public GameObject holder;
    public GameObject particle;

    public Transform pumpheart;

    /// <summary>
    /// Cleared while a punch tween runs and set again by its completion callback, so overlapping
    /// PumpHeart calls do nothing.
    /// </summary>
    bool isOkToPump;
	// Use this for initialization
	void Start ()
    {
        isOkToPump = true;
        // Keeps the icon's scene position so each energy change starts its move from the same
        // place.
        initialHeartReduceIconPosition = heartReduceIcon.transform.localPosition;
        GameCore.PlayerProperties.OnEnergyChangedChanged += HandleOnEnergyChanged;
	}

    void OnDestroy()
    {
        GameCore.PlayerProperties.OnEnergyChangedChanged -= HandleOnEnergyChanged;
    }

    void HandleOnEnergyChanged()
    {
        heartReduceIcon.color = new Color(1,1,1,1);
        heartReduceIcon.DOColor(new Color(1,1,1,0), 1);

        heartReduceText.color = new Color(1,1,1,1);
        heartReduceText.DOColor(new Color(1,1,1,0), 1);
        // Uses the popup's selected level when the popup exists, and otherwise the level currently
        // being played.
        if(PlayGamePopUpController.Instance != null)
            heartReduceText.text = string.Format("{0}", LevelConfig.instance.GetLevel(PlayGamePopUpController.Instance.selectedLevel).levelGate.energyCost);
        else
            heartReduceText.text = string.Format("{0}", LevelConfig.instance.GetLevel(CollapseCore.currentLevelNumber).levelGate.energyCost);
        Debug.Log ("REDUCED ENERGY!");
        // Reset before tweening, because DOLocalMove starts from wherever the icon is now.
        heartReduceIcon.transform.localPosition = initialHeartReduceIconPosition;
        heartReduceIcon.transform.DOLocalMove(targetPosition, 1);
        if(holder != null)
        {
            holder.SetActive(true);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(GameCore.Instance != null)
        {
            // Below maximum, the text is white and the countdown shows; at maximum, the text is
            // green and the countdown is hidden.
            if(!GameCore.PlayerProperties.HasNeededEnergy(GameCore.PlayerProperties.MaxEnergy))
            {
                energyText.color = Color.white;
                energyRefillTimeHolder.SetActive(true);
            } else {
                energyText.color = Color.green;
                energyRefillTimeHolder.SetActive(false);
            }

            energyText.text = string.Format("{0}/{1}", GameCore.PlayerProperties.Energy, GameCore.PlayerProperties.MaxEnergy);
            energyRefillTimeText.text = string.Format("{0}", GetTime());

            if(GameCore.PlayerProperties.Energy <= 0)
            {
                particle.SetActive(true);
            } else {
                particle.SetActive(false);
            }
        }
	}

    string GetTime()
    {
        // Seconds until the next point at seven minutes per point. For example, 100 elapsed
        // seconds gives 320, which shows as 5:20.
        int timeInSec = (7*60) - GameCore.PlayerProperties.ElapsedSeconds;

        int seconds = timeInSec % 60;
        int mins = timeInSec / 60;

        string theTime = string.Empty;

        // Pads single-digit seconds, so 305 seconds shows as 5:05 rather than 5:5.
        if(seconds < 10)
            theTime = mins + ":0" + seconds;
        else
            theTime = mins + ":" + seconds;
        return theTime;
    }

    public void PumpHeart()
    {
        if(!isOkToPump)
            return;

        isOkToPump = false;
        // Punches the scale by 8 on x and y for one second with 10 vibrations; the completion
        // callback re-enables pumping.
        pumpheart.DOPunchScale(new Vector2(8,8), 1, 10, 1).OnComplete(HandleCompletedPump);
    }

    void HandleCompletedPump()
    {
        isOkToPump = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only pausing schedules a notification; resuming does nothing here.
        if(pauseStatus)
            LocalPushNotification();
    }

    void OnApplicationQuit()
    {
        LocalPushNotification();
    }

    public void LocalPushNotification()
    {
        // Clears earlier notifications so each pause or quit leaves only the newest schedule.
        NPBinding.NotificationService.CancelAllLocalNotification();
        long missingEnergy = GameCore.PlayerProperties.MaxEnergy - GameCore.PlayerProperties.Energy;
        // Time until energy is full. For example, 3 missing points with 100 seconds elapsed fires
        // after 3*420-100 = 1160 seconds.
        long fireAfterSec = missingEnergy * 7 * 60 - GameCore.PlayerProperties.ElapsedSeconds;

        // At full energy nothing is scheduled, and earlier notifications stay cancelled.
        if(missingEnergy <= 0)
            return;

        CrossPlatformNotification notification = CreateNotification(fireAfterSec);
        NPBinding.NotificationService.ScheduleLocalNotification(notification);
    }

    /// <summary>
    /// Builds a notification that fires _fireAfterSec seconds after local now, with the same
    /// full-energy message and sound file on iOS and Android.
    /// </summary>
    CrossPlatformNotification CreateNotification(long _fireAfterSec)
    {
        IDictionary userInfo = new Dictionary<string, string>();
        userInfo["data"] = "add what is required";

        CrossPlatformNotification.iOSSpecificProperties iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();
        iOSProperties.HasAction = true;
        iOSProperties.AlertAction = "alert action";
        iOSProperties.SoundName = "Notification.mp3";

        CrossPlatformNotification.AndroidSpecificProperties androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
        androidProperties.ContentTitle = "Energy Full";
        androidProperties.TickerText = "Your energy is now full. You can play again!";
        androidProperties.CustomSound = "Notification.mp3";
        androidProperties.LargeIcon = "notifIcon.png";

        CrossPlatformNotification notification = new CrossPlatformNotification();
        notification.AlertBody = "Your energy is now full. You can play again!";
        notification.FireDate = DateTime.Now.AddSeconds(_fireAfterSec);
        notification.UserInfo = userInfo;
        notification.iOSProperties = iOSProperties;
        notification.AndroidProperties = androidProperties;
        return notification;
    }
}
