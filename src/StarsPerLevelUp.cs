//Stars needed to fill the player-level slots
public enum StarsPerLevelUp {
  Three = 3,
  Four = 4,
  Five = 5,
  Seven = 7,
  Twelve = 12
}
