/*
 * Serializable row of per-level values: stars needed, energy and maximum energy.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelRow {
  public int level;
  public int index;
  public StarsPerLevelUp starsNeeded;
  public int energy;
  public int maxEnergy;
}
