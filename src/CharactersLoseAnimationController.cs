/*
 * Declares an empty component that can be attached to GameObjects.
 */
using UnityEngine;

public class CharactersLoseAnimationController : MonoBehaviour {
}
