/*
 * Groups icons for a matching test. Start collects every MatchThingIcon under the manager and
 * initializes each one. WillHighlight marks the icons that share the tapped icon's id and step,
 * and Collapse destroys the highlighted icons and drops them from the list. Collapse acts on
 * whatever is highlighted, so WillHighlight must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchThingManager : MonoBehaviour
{
	[System.Serializable]
	public class IconType
	{
		public Color color;
	}

	List<MatchThingIcon> icons;

	void Start ()
	{
		icons = new List<MatchThingIcon>(GetComponentsInChildren<MatchThingIcon>());
		foreach (MatchThingIcon icon in icons)
		{
			icon.Init();
		}
	}

	// Highlights the tapped icon's group: the icons of the same id and step
	public void WillHighlight(MatchThingIcon icon)
	{
		foreach (MatchThingIcon other in icons)
		{
			other.WillHightlight(other.id == icon.id && other.step == icon.step);
		}
	}

	public void Collapse(MatchThingIcon icon)
	{
		foreach (MatchThingIcon other in icons)
		{
			if (other.isHighlighted)
			{
				Destroy(other.gameObject);
			}
		}
		icons.RemoveAll(other => other.isHighlighted);
	}
}
