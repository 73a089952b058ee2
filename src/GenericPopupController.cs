/*
 * Lets an inspector-configured message be shown via GenericPopup from events.
 */
using UnityEngine;

public class GenericPopupController : MonoBehaviour 
{
	public GenericPopup.PopupMessage popupMessage;
	
	public void Show()
	{
		GenericPopup.Show(popupMessage);
	}
}
