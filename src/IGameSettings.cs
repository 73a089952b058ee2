//Sound settings as the game reads them through GameCore.GameSettings
public interface IGameSettings {
  bool SFX { get; set; }
  bool Music { get; set; }
}
