/*
 * Icon cell that shows its id on a tinted image and passes clicks to a MatchThingManager, which
 * chooses between collapsing and highlighting. The manager in turn calls WillHightlight to switch
 * the icon between half-transparent with black text and opaque with white text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchThingIcon : MonoBehaviour
{
	public bool isHighlighted;
	public int id;
	public int step;
	public MatchThingManager.IconType iconType;
	Image image;
	public MatchThingManager matchThingManager;
	public bool isAdded;
	public Text text;
	
	void Awake ()
	{
		isHighlighted = false;
		isAdded = false;
		image = GetComponent<Image>();
	}
	
	public void Init()
	{
		// Relies on Awake having cached image, and keeps the image's current colour when iconType
		// is null.
		Color color = image.color;
		if (iconType != null)
		{
			color = iconType.color;
		}
		color.a = .5f;
		image.color = color;
		
		text.text = string.Empty + id;
		text.color = Color.black;
	}
	
	public void OnClick()
	{
		if (isHighlighted)
		{
			matchThingManager.Collapse(this);
		} else {
			matchThingManager.WillHighlight(this);
		}
	}
	
	public void WillHightlight(bool _willHightlight)
	{
		// A repeated call with the current state changes nothing.
		if (isHighlighted == _willHightlight)
		{
			return;
		}
		

		isHighlighted = _willHightlight;

		Color color = iconType.color;
		if (isHighlighted)
		{
			text.color = Color.white;
			color.a = 1;
		} else {
			text.color = Color.black;
			color.a = .5f;
		}
		image.color = color;

	}
	
	void Update ()
	{
		
	}
}
