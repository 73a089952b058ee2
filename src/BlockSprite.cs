/*
 * Serializable wrapper holding one sprite for a block model's sprite list.
 */
using UnityEngine;

[System.Serializable]
public class BlockSprite  {

    public Sprite sprite;
    
}
