using UnityEngine;
using Parse;
using System;
using System.Globalization;

//namespace | Player [Central Data]
public class Player : IPlayer {
  #region DELEGATES FOR UPDATE EVENTS
  //Declare Event Listener Delegates
  private Action PlayerLevelChanged;
  private Action<int> TotalFinishedLevelsChanged; //Finished Levels should only be One Per Level
  private Action<int> LevelScoreChanged;          //Last Played Level Score
  private Action<int> TotalScoreChanged;          //Best Possible Score gained
  private Action EnergyChanged;                   //Some times are needed, dont constantly Update
  #endregion
  #region PRIVATE FIELDS
  //Total number of finished levels | One Level One Score, No Repetitive Scoring
  private int totalFinishedLevels;
  //Score earned for current played or selected Level
  private int levelScore;
  //Best Score gained
  private int bestScore;
  //Games played count
  private int gamesPlayed;

  #region PlayerLevelData
  private JSONObject levelData;
  #endregion

  #region New Energy Test
  private int energy;
  private int levelUpRequiredStar;
  #endregion
  #endregion
  #region CONSTRUCTOR
  public Player() {
    // LevelData is an empty string before the first save. LastCheckedTime is created here because
    // Energy and ElapsedSeconds parse it without checking that it exists.
    levelData = new JSONObject(PlayerPrefs.GetString("LevelData", string.Empty));
    if (!PlayerPrefs.HasKey("LastCheckedTime")) {
      UpdateLastCheckedTime();
    }
  }
  #endregion
  #region PUBLIC ACCESSORS
  //Assigning Delegates For Every Changing Player Data
  public event Action OnPlayerLevelChanged {
    add {
      PlayerLevelChanged += value;
    }
    remove {
      PlayerLevelChanged -= value;
    }
  }
  public event Action<int> OnTotalFinishedLevelsChanged {
    add {
      TotalFinishedLevelsChanged += value;
    }
    remove {
      TotalFinishedLevelsChanged -= value;
    }
  }
  public event Action<int> OnLevelScoreChanged {
    add {
      LevelScoreChanged += value;
    }
    remove {
      LevelScoreChanged -= value;
    }
  }
  public event Action<int> OnTotalScoreChanged {
    add {
      TotalScoreChanged += value;
    }
    remove {
      TotalScoreChanged -= value;
    }
  }
  public event Action OnEnergyChangedChanged {
    add {
      EnergyChanged += value;
    }
    remove {
      EnergyChanged -= value;
    }
  }
  #endregion
  #region INTERFACE
  #region Player Level, Stars And Level Up
  //Player Level is More like General Performance of the player | Start At Level 1

  public int PlayerLevel {
    get {
      return PlayerPrefs.GetInt("PlayerLevel", 1);
    }
    set {
      PlayerPrefs.SetInt("PlayerLevel", value);
      PlayerPrefs.Save();
      if (PlayerLevelChanged != null) {
        PlayerLevelChanged();
      }
    }
  }

  //Player Star Experience, See BrivaLiaConfig.PlayerLevel for Required Star To Level Up
  //Once Full Energy is Gained
  //Modify Object Data Saved
  public int PlayerStarExperience {
    get {
      return PlayerPrefs.GetInt("PlayerStarExperience", 0);
    }
    set {
      var currentStars = value;
      // At most one level is gained per set. For example, with 12 required and 15 given, the level
      // rises by one, experience is stored as 3 and energy refills. A remainder above the next
      // threshold just stays stored.
      if (currentStars >= LevelUpRequiredStar) {
        var remainder = currentStars - LevelUpRequiredStar;
        //Level Up
        PlayerLevel++;
        //Gain Full Energy
        energy = MaxEnergy;
        PlayerPrefs.SetInt("Energy", energy);
        //Save Current Stars remaining Player must reach this number to gain another level
        PlayerPrefs.SetInt("PlayerStarExperience", remainder);
      } else {
        PlayerPrefs.SetInt("PlayerStarExperience", currentStars);
      }
      PlayerPrefs.Save();
    }
  }

  //Required Amount Of Star to level up
  public int LevelUpRequiredStar {
    get {
      //at max level we cant level up, we just return LevelUpRequiredStar of given MAx Level
      if (PlayerLevel >= BrivaLiaConfig.instance.levelRow.Count) {
        return 12;
      }
      return (int)BrivaLiaConfig.instance.levelRow[PlayerLevel].starsNeeded;
    }
  }
  #endregion

  #region Total Finished Levels
  //Total Finished Levels which has its own star
  public int TotalFinishedLevels {
    get {
      // If the key was never saved, this returns the in-memory field, which starts at 0.
      if (PlayerPrefs.HasKey("totalFinishedLevels")) {
        totalFinishedLevels = PlayerPrefs.GetInt("totalFinishedLevels");
      }
      return totalFinishedLevels;
    }
    set {
      totalFinishedLevels = value;
      PlayerPrefs.SetInt("totalFinishedLevels", totalFinishedLevels);
      PlayerPrefs.Save();
      if (TotalFinishedLevelsChanged != null) {
        TotalFinishedLevelsChanged(totalFinishedLevels);
      }
    }
  }
  #endregion

  #region level score
  //Mostly Total levelScore Will Get This Updated Every Start Of The Level
  //Score that the player gained before ending the game. The way to tell how far the player was able to
  //go in a game.
  public int LevelScore {
    get {
      return levelScore;
    }
    // This value is kept in memory only and is never saved to PlayerPrefs.
    set {
      levelScore = value;
      if (LevelScoreChanged != null) {
        LevelScoreChanged(levelScore);
      }
    }
  }
  #endregion

  #region Local Max Score
  //Override the base BestScore to Local Storage peristant data
  public int BestScore {
    get {
      bestScore = PlayerPrefs.GetInt("totalScore");
      return bestScore;
    }
    set {
      /*Total Score = Total Earned Level With Stars
       * Therefore The Value Should Be Handled By MainMenue.cs*/
      bestScore = value;

      // Only a higher value is saved. The getter reloads from PlayerPrefs, so assigning a lower
      // value is lost.
      if (bestScore > PlayerPrefs.GetInt("totalScore")) {
        PlayerPrefs.SetInt("totalScore", bestScore);
        PlayerPrefs.Save();
      }
    }
  }
  #endregion

  #region Games played count
  //Games played count with the same scoring as bestScore
  public int GamesPlayed {
    get {
      gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
      return gamesPlayed;
    }
    set {
      gamesPlayed = value;
      PlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
      PlayerPrefs.Save();
    }
  }
  #endregion
  #endregion
  #region Player Level Data
  public JSONObject LevelData {
    get {
      string x = PlayerPrefs.GetString("LevelData");
      JSONObject data = new JSONObject(x);
      return data;
    }
  }
  #endregion

  #region Energy Starts
  //Default Max Energy; of Energy
  //All Of The Energy Parameters are dependent with BrivaLiaConfig.PlayerLevel
  #region ENERGY/HEAL
  public int Energy {
    get {
      //healMinutes 
      int elapsedHealMinutes = 7;
      //Default Energy Value; And Current Energy
      energy = PlayerPrefs.GetInt("Energy", MaxEnergy);
      int remainingEnergy = MaxEnergy - energy;
      // This reads the invariant-culture string written by UpdateLastCheckedTime and the Energy
      // getter.
      DateTime lastCheckedTime = DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture);
      int elapsedMinutes = (int)System.DateTime.Now.Subtract(lastCheckedTime).TotalMinutes;
      if (elapsedMinutes >= elapsedHealMinutes) {
        // At most remainingEnergy points are added. For example, with energy 10/60 and 20 minutes
        // elapsed, two points are gained (14 minutes). The timestamp moves forward 14 minutes, so
        // the other 6 count toward the next point.
        for (int i = 1; i <= remainingEnergy; i++) {
          if (elapsedMinutes >= elapsedHealMinutes) {
            //Reset Minutes
            elapsedMinutes -= elapsedHealMinutes;
            lastCheckedTime = lastCheckedTime.AddMinutes(elapsedHealMinutes);
            energy++;
          }
        }
        PlayerPrefs.SetInt("Energy", energy);
        //Keep The Minutes Already Healing Toward The Next Energy, Unless Full
        PlayerPrefs.SetString("LastCheckedTime", (energy < MaxEnergy ? lastCheckedTime : DateTime.Now).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
      }
      // Only the returned value is clamped; a stored energy above the current MaxEnergy is left as
      // it is.
      if (energy > MaxEnergy) {
        energy = MaxEnergy;
      }
      return energy;
    }
    //NOTIFY OBSERVERS
    set {
      // When the debugger's free play mode is on, decreases are ignored but increases still apply.
      if (!(KCDebugger.isAvailable() && KCDebugger.instance.debuggerOptions.isFreePlayMode && value < energy)) {
        energy = value;
      }
      if (energy < 0) {
        energy = 0;
      }
      PlayerPrefs.SetInt("Energy", energy);
      PlayerPrefs.Save();
      if (EnergyChanged != null) {
        EnergyChanged.Invoke();
      }
    }
  }
  #endregion ENERGY/HEAL
  #region MAX ENERGY 
  // MAX ENERGY 
  //This will not be saved persistenly
  //Determined Every Start OF Game traceback to ElapsedMinutes Knowing Player's Level
  public int MaxEnergy {
    get {
      int defaultMaxEnergy = 60;
      // Player level n reads row n - 1. Beyond the table, the maximum stays at 60.
      if (GameCore.PlayerProperties.PlayerLevel <= (BrivaLiaConfig.instance.levelRow.Count)) {
        defaultMaxEnergy = BrivaLiaConfig.instance.levelRow[GameCore.PlayerProperties.PlayerLevel - 1].maxEnergy;
      }
      return defaultMaxEnergy;
    }
  }
  #endregion MAX ENERGY 
  public int ElapsedSeconds {
    get {
      // This counts time since the last heal checkpoint, which is moved forward only when the
      // Energy getter gains a point.
      int elapsedSeconds = (int)System.DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString("LastCheckedTime"), CultureInfo.InvariantCulture)).TotalSeconds;
      return elapsedSeconds;
    }
  }
  //Reduce Energy At The LEVEL START, if Prevalent
  public void ReduceEnergy(int energyToReduce) {
    // Reading Energy first applies pending heals before the subtraction. The result never drops
    // below 0.
    int gemsUsed = Energy;
    gemsUsed -= energyToReduce;
    energy = gemsUsed;
    if (energy < 0) {
      energy = 0;
    }
    PlayerPrefs.SetInt("Energy", energy);
    PlayerPrefs.Save();
    if (EnergyChanged != null) {
      EnergyChanged.Invoke();
    }
  }
  #endregion Energy ENDS
  #region PlayerLevel JSON Object
  public void AddFinishedLevel(int level, int stars) {
    // Keys have the form "Level3". A replay replaces the stars only with a higher count, and only
    // a first completion raises TotalFinishedLevels.
    if (levelData.HasField(string.Format("Level{0}", level))) {
      JSONObject levelJSON = levelData[string.Format("Level{0}", level)];
      if (stars > (int)levelJSON.n) {
        //Update For New High Record Score
        levelData.SetField(string.Format("Level{0}", level), stars);
      }
    } else {
      levelData.AddField(string.Format("Level{0}", level), stars);
      // New Level Unlocked
      TotalFinishedLevels++;
    }
    //SAVE
    PlayerPrefs.SetString("LevelData", levelData.ToString());
    PlayerPrefs.Save();
  }

  //Getting Level Stars When Unlocking Every Time
  public int GetLevelStars(int level) {
    // This reads the saved copy from PlayerPrefs rather than levelData. A missing level gives 0
    // stars.
    JSONObject val = LevelData[string.Format("Level{0}", level)];
    if (val == null) {
      return 0;
    }

    return (int)val.n;
  }
  #endregion
  #region Has Enough Energy
  //If Free Play Mode of Debugger is Activaated
    public bool HasNeededEnergy(int neededEnergy) {
        if (KCDebugger.isAvailable() && KCDebugger.instance.debuggerOptions.isFreePlayMode) {
            //Free Play Mode Denotes That The Energy won't be Reduced
            //Ignore Energy Checker
            return true;
        }
        // Reading Energy may heal and save energy as a side effect.
        if (Energy < neededEnergy) {
            //Energy is Insufficient
            return false;
        }
        return true;
    }

  private void UpdateLastCheckedTime() {
    // This is written with the invariant culture, which every reader uses when parsing.
    PlayerPrefs.SetString("LastCheckedTime", System.DateTime.Now.ToString(CultureInfo.InvariantCulture));
    PlayerPrefs.Save();
  }
  #endregion
}
