/*
 * Holds the list of block models, loaded from the Config/BlockConfig resource on first access to
 * instance and cached after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockConfig : ScriptableObject {

    private static BlockConfig _instance;

    public static BlockConfig instance {
        get {
            if (_instance == null) {
				_instance = Resources.Load<BlockConfig>("Config/BlockConfig");
            }

            return _instance;
        }
    }

    public List<BlockModel> blocks;

}
