/*
 * Loads the Config/BrivaLiaConfig asset on first access to instance and caches it; the asset holds
 * level rows and a stars-needed setting, and Unload releases the loaded asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class BrivaLiaConfig : ScriptableObject {

    private static BrivaLiaConfig _instance;

    public static BrivaLiaConfig instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<BrivaLiaConfig>("Config/BrivaLiaConfig");
            }

            return _instance;
        }
    }

    public static void Unload() {
        if (_instance != null) {
            Resources.UnloadAsset(_instance);
        }
    }

    public List<LevelRow> levelRow;

    public StarsPerLevelUp starsNeeded;
}
