/*
 * A shared message popup. Awake records the object as the static instance, Show puts the message
 * in messageText and activates the holder, and Hide deactivates it. Show needs an instance that
 * has woken, and it uses the last one to wake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericPopup : MonoBehaviour
{
    [System.Serializable]
    public class PopupMessage
    {
        public string message;
    }

    public Transform holder;
    public Text messageText;

    private static GenericPopup instance;

    void Awake()
    {
        instance = this;
    }

    public static void Show(PopupMessage popupMessage)
    {
        instance.messageText.text = popupMessage.message;
        instance.holder.gameObject.SetActive(true);
    }

    public void Hide()
    {
        holder.gameObject.SetActive(false);
    }
}
