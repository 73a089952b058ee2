/*
 * Simulates and displays energy refilling over time from inspector values, using the
 * LastCheckedTime key in PlayerPrefs as its clock. Every frame GetEnergy adds one point per full
 * healMinutes since that time, up to maxEnergy. It then rewrites the time so that unused minutes
 * carry over.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class TestEnergy : MonoBehaviour {
  public Text energyText;
  public Text noUpdatedElapsedMinutesText;
  public Text elapsedMinutesText;
  public Text currentTimeText;
  public Text previousTimeText;
  //--------------------
  public int energy;
  public int maxEnergy;
  public int elapsedMinutes;
  public int healMinutes;
  //--------------------
  private DateTime dtYourDate;

  void Awake() {
    // Keeps Update, and so the refill check, running while the app is unfocused.
    Application.runInBackground = true;
    if (!PlayerPrefs.HasKey("LastCheckedTime")) {
      UpdateLastCheckedTime();
      Debug.LogError("No Previous CheckedTime Creatint now!");
    }
    dtYourDate = System.DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture);
    noUpdatedElapsedMinutesText.text = string.Format("{0}", (int)System.DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture)).TotalMinutes);
  }

  void Update() {
    GetEnergy();
    energyText.text = string.Format("Energy: {0}/{1}", energy, maxEnergy);
    elapsedMinutesText.text = string.Format("{0}", elapsedMinutes);
    currentTimeText.text = string.Format("{0}", System.DateTime.Now);
    previousTimeText.text = string.Format("{0}", dtYourDate);
  }
  //---------
  void GetEnergy() {
    int remainingEnergy = maxEnergy - energy;
    elapsedMinutes = (int)System.DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture)).TotalMinutes;
    if (elapsedMinutes >= healMinutes) {
      // Runs at most maxEnergy minus energy passes; e.g. energy 2, max 5, healMinutes 7, 16
      // minutes elapsed: 16 becomes 9 with energy 3, 9 becomes 2 with energy 4, and the third pass
      // adds nothing.
      for (int i = 1; i <= remainingEnergy; i++) {
        if (elapsedMinutes >= healMinutes) {
          //Reset Minutes
          elapsedMinutes -= healMinutes;
          AddEnergy();
        }
      }
      UpdateLastCheckedTime();
    }
  }
  //-----
  void AddEnergy() {
    energy++;
  }
  void UpdateLastCheckedTime() {
    //Keep The Minutes Already Healing Toward The Next Energy, Unless Full
    PlayerPrefs.SetString("LastCheckedTime", System.DateTime.Now.AddMinutes(energy < maxEnergy ? -elapsedMinutes : 0).ToString(CultureInfo.InvariantCulture));
    PlayerPrefs.Save();
    dtYourDate = System.DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture);
  }
}
