/*
 * Holds the level list, loaded from the Config/LevelConfig resource on first access to instance
 * and cached; Unload releases the asset, and GetLevel maps a level id to an entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelConfig : ScriptableObject {

    private static LevelConfig _instance;

    public static LevelConfig instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<LevelConfig>("Config/LevelConfig");
            }

            return _instance;
        }
    }
    
    public static void Unload() {
        if (_instance != null) {
            Resources.UnloadAsset(_instance);
        }
    }

    public List<LevelModel> levels;

    /// <summary>
    /// Ids are 1-based, so id 3 returns levels[2]. Id 0 picks a random level, and any id with no
    /// matching entry, negatives included, returns null.
    /// </summary>
    public LevelModel GetLevel (int id) {
        if (id == 0) {
            return levels[Random.Range(0, levels.Count)];
        }

        for (int i = 0, l = levels.Count; i < l; i++) {
            if (i + 1 == id) {
                return levels[i];
            }
        }

        return null;
    }
}
