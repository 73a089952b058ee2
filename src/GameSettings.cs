/*
 * Keeps the sound-effect and music switches in PlayerPrefs and applies them to MasterAudio. The
 * getters read PlayerPrefs on every call. Each setter writes 1 or 0, saves, then reapplies the
 * setting: SFX mutes or unmutes a fixed list of sound groups, and Music mutes or unmutes the
 * playlist. Construction only seeds defaults on first run and does not apply them to MasterAudio.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class GameSettings : IGameSettings {
	/// <summary>
	/// Holds the raw int last read by the SFX getter; PlayerPrefs remains the stored value.
	/// </summary>
	private int sfx;
	private int music;

	public GameSettings() {
		// A missing isFirstTime key reads as 0, so only the first construction on a device turns
		// both flags on; later ones keep the saved choices.
		if (PlayerPrefs.GetInt("isFirstTime") == 0) {
			PlayerPrefs.SetInt("isFirstTime", 1);
			PlayerPrefs.SetInt("SFX", 1);
			PlayerPrefs.SetInt("Music", 1);
			PlayerPrefs.Save();
		}
	}
	//SFX = 1
	public bool SFX {
		get {
			sfx = PlayerPrefs.GetInt("SFX");
			// Only a stored 1 counts as on; 0, any other number, or a missing key (read as 0)
			// gives false.
			return sfx == 1 ? true : false;
		}
		set {
			if (value) {
				PlayerPrefs.SetInt("SFX", 1);
			} 
			else {
				PlayerPrefs.SetInt("SFX", 0);
			}
			PlayerPrefs.Save();
			// UpdateSFX reads SFX back from PlayerPrefs, so the write must come before this call.
			UpdateSFX();
		}
  }
  //Music = 1
  public bool Music {
		get {
			music = PlayerPrefs.GetInt("Music");
			// Same rule as SFX: only a stored 1 reads as on.
			return music == 1 ? true : false;
		}
		set {
			if (value) {
				PlayerPrefs.SetInt("Music", 1);
			} 
			else {
				PlayerPrefs.SetInt("Music", 0);
			}
			PlayerPrefs.Save();
			// UpdateBGM likewise rereads Music, so it has to follow the write.
			UpdateBGM();
		}
  }

	/// <summary>
	/// Both branches walk the same seventeen group names; a group that GrabGroup cannot find,
	/// returning null, is skipped instead of being muted or unmuted.
	/// </summary>
	private void UpdateSFX() {
		if (SFX) {
      // A new sound group must be added to both branches, or it will not follow the SFX setting.
      if (MasterAudio.GrabGroup("MoonGemCollects", false) != null) {
        MasterAudio.UnmuteGroup("MoonGemCollects");
      }
      if (MasterAudio.GrabGroup("Pop", false) != null) {
        MasterAudio.UnmuteGroup("Pop");
      }
      if (MasterAudio.GrabGroup("plywood", false) != null) {
        MasterAudio.UnmuteGroup("plywood");
      }
      if (MasterAudio.GrabGroup("Popup", false) != null) {
        MasterAudio.UnmuteGroup("Popup");
      }
      if (MasterAudio.GrabGroup("You Lose", false) != null) {
        MasterAudio.UnmuteGroup("You Lose");
      }
      if (MasterAudio.GrabGroup("You Win", false) != null) {
        MasterAudio.UnmuteGroup("You Win");
      }
      if (MasterAudio.GrabGroup("alarmclock", false) != null) {
        MasterAudio.UnmuteGroup("alarmclock");
      }
      if (MasterAudio.GrabGroup("hurryup", false) != null) {
        MasterAudio.UnmuteGroup("hurryup");
      }
      if (MasterAudio.GrabGroup("clownlaugh", false) != null) {
        MasterAudio.UnmuteGroup("clownlaugh");
      }
      if (MasterAudio.GrabGroup("PopOut", false) != null) {
        MasterAudio.UnmuteGroup("PopOut");
      }
      if (MasterAudio.GrabGroup("buttontap", false) != null) {
        MasterAudio.UnmuteGroup("buttontap");
      }
      if (MasterAudio.GrabGroup("starSlot", false) != null) {
        MasterAudio.UnmuteGroup("starSlot");
      }
      if (MasterAudio.GrabGroup("star", false) != null) {
        MasterAudio.UnmuteGroup("star");
      }
      if (MasterAudio.GrabGroup("Firework", false) != null) {
        MasterAudio.UnmuteGroup("Firework");
      }
      if (MasterAudio.GrabGroup("levelup", false) != null) {
        MasterAudio.UnmuteGroup("levelup");
      }
      if (MasterAudio.GrabGroup("table", false) != null) {
        MasterAudio.UnmuteGroup("table");
      }
      if (MasterAudio.GrabGroup("rogelio", false) != null) {
        MasterAudio.UnmuteGroup("rogelio");
      }
		} 
		else {
      // Mute branch: same names, same existence check.
      if (MasterAudio.GrabGroup("MoonGemCollects", false) != null) {
        MasterAudio.MuteGroup("MoonGemCollects");
      }
      if (MasterAudio.GrabGroup("Pop", false) != null) {
        MasterAudio.MuteGroup("Pop");
      }
      if (MasterAudio.GrabGroup("plywood", false) != null) {
        MasterAudio.MuteGroup("plywood");
      }
      if (MasterAudio.GrabGroup("Popup", false) != null) {
        MasterAudio.MuteGroup("Popup");
      }
      if (MasterAudio.GrabGroup("You Lose", false) != null) {
        MasterAudio.MuteGroup("You Lose");
      }
      if (MasterAudio.GrabGroup("You Win", false) != null) {
        MasterAudio.MuteGroup("You Win");
      }
      if (MasterAudio.GrabGroup("alarmclock", false) != null) {
        MasterAudio.MuteGroup("alarmclock");
      }
      if (MasterAudio.GrabGroup("hurryup", false) != null) {
        MasterAudio.MuteGroup("hurryup");
      }
      if (MasterAudio.GrabGroup("clownlaugh", false) != null) {
        MasterAudio.MuteGroup("clownlaugh");
      }
      if (MasterAudio.GrabGroup("PopOut", false) != null) {
        MasterAudio.MuteGroup("PopOut");
      }
      if (MasterAudio.GrabGroup("buttontap", false) != null) {
        MasterAudio.MuteGroup("buttontap");
      }
      if (MasterAudio.GrabGroup("starSlot", false) != null) {
        MasterAudio.MuteGroup("starSlot");
      }
      if (MasterAudio.GrabGroup("star", false) != null) {
        MasterAudio.MuteGroup("star");
      }
      if (MasterAudio.GrabGroup("Firework", false) != null) {
        MasterAudio.MuteGroup("Firework");
      }
      if (MasterAudio.GrabGroup("levelup", false) != null) {
        MasterAudio.MuteGroup("levelup");
      }
      if (MasterAudio.GrabGroup("table", false) != null) {
        MasterAudio.MuteGroup("table");
      }
      if (MasterAudio.GrabGroup("rogelio", false) != null) {
        MasterAudio.MuteGroup("rogelio");
      }
		}
	}

	private void UpdateBGM() {
		// Music covers only the playlist and sound groups follow SFX alone, so each switch works
		// independently.
		if (Music) {
			MasterAudio.UnmutePlaylist();
		} 
		else {
			MasterAudio.MutePlaylist();
		}
	}
}
