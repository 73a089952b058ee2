/*
 * Picks a random sprite for the image at startup, sizes the image to it, then removes this
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundLoader : MonoBehaviour {

	public Sprite[] sprites;
	public Image image;


	void Awake () {
		image.sprite = sprites[Random.Range(0, sprites.Length)];
		image.SetNativeSize();
		Destroy(this);
	}
}
