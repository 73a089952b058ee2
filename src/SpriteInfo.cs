/*
 * Pairs a sprite with a 2D offset and has no behaviour.
 */
using UnityEngine;

public class SpriteInfo {
    public Sprite sprite;
    public Vector2 offset;
}
