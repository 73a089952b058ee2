/*
 * Plays the MasterAudio buttontap sound whenever OnClickButton is invoked.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ButtonClickSFX : MonoBehaviour {
  public void OnClickButton(){
    MasterAudio.PlaySound ("buttontap");
  }		
}
