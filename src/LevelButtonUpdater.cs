/*
 * In Awake, numbers the child level buttons 1, 2, 3 in hierarchy order, before their Start methods
 * read level.
 */
using UnityEngine;

public class LevelButtonUpdater : MonoBehaviour
{
    void Awake()
    {
        LevelButtonController[] levelButtonControllers = GetComponentsInChildren<LevelButtonController>();
        for(int i = 0, length = levelButtonControllers.Length; i < length; i ++)
        {
            LevelButtonController temp = levelButtonControllers[i];
            temp.level = i+1;
        }
    }
}
