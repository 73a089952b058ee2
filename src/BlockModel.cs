/*
 * Serializable block model holding a list of sprites and a color; GetBlockSprite chooses one
 * sprite from the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BlockModel {

    [HideInInspector]
    public int id;

    public List<BlockSprite> blockSprites;

    [HideInInspector]
    public Color blockColor = Color.white;

    /// <summary>
    /// Id 0, or any id past the end, picks a random sprite; a null or empty list yields a new
    /// BlockSprite whose sprite is null.
    /// </summary>
    public BlockSprite GetBlockSprite (int id) {
        if (blockSprites != null && blockSprites.Count > 0) {
            if (id == 0 || id >= blockSprites.Count) {
                return blockSprites[Random.Range(0, blockSprites.Count)];
            }

            return blockSprites[id];
        }

        return new BlockSprite();
    }
}
