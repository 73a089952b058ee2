/*
 * Applies the saved music and sound-effect settings to MasterAudio when the scene starts, and
 * offers small methods that play named sounds or stop the background playlist.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CollapseSfxController : MonoBehaviour
{

    void Start()
    {
        // Settings that are on change nothing here; this method only mutes.
        if (!GameCore.GameSettings.Music)
        {
            MasterAudio.MutePlaylist();
        }
        if (!GameCore.GameSettings.SFX)
        {
            // Sound effects are muted group by group, by the names listed below.
            MasterAudio.MuteGroup("MoonGemCollects");
            MasterAudio.MuteGroup("Pop");
            MasterAudio.MuteGroup("plywood");
            MasterAudio.MuteGroup("Popup");
            MasterAudio.MuteGroup("You Lose");
            MasterAudio.MuteGroup("You Win");
            MasterAudio.MuteGroup("alarmclock");
            MasterAudio.MuteGroup("clownlaugh");
        }
    }

    public void PlayBlockLandedSFX()
    {
        MasterAudio.PlaySound("Pop");
    }

    public void OnCollapseEvent()
    {
        MasterAudio.PlaySound("MoonGemCollects");
    }

    public void StopBGM()
    {
        MasterAudio.StopPlaylist();
    }

    public void OnTimerDeplete()
    {
        MasterAudio.PlaySound("alarmclock");
    }

    public void ClownLaugh()
    {
        MasterAudio.PlaySound("clownlaugh");
    }
}
