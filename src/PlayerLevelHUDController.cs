/*
 * Shows the player's level once in Start; later changes are not picked up by this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelHUDController : MonoBehaviour
{
    public Text playerLevelText;
    // Use this for initialization
    void Start ()
    {
        playerLevelText.text = string.Format("{0}", GameCore.PlayerProperties.PlayerLevel);
    }
}
