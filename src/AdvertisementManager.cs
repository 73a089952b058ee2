/*
 * A MonoBehaviour whose only member is a nested class wrapping one mutable bool.
 */
using UnityEngine;

public class AdvertisementManager : MonoBehaviour
{
	public class BoolWrap
	{
		public bool value;
	}
}
