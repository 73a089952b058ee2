/*
 * Progress and energy, read and written by the game: player level, star experience, finished
 * levels with their stars, and energy with its maximum. It also has an event raised for energy
 * changes.
 */
using System;

//Player data as the game reads it through GameCore.PlayerProperties
public interface IPlayer {
  event Action OnEnergyChangedChanged;
  int PlayerLevel { get; set; }
  int PlayerStarExperience { get; set; }
  int LevelUpRequiredStar { get; }
  int TotalFinishedLevels { get; set; }
  int Energy { get; set; }
  int MaxEnergy { get; }
  int ElapsedSeconds { get; }
  bool HasNeededEnergy(int neededEnergy);
  int GetLevelStars(int level);
  void AddFinishedLevel(int level, int stars);
}
