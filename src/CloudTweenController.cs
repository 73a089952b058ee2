using DG.Tweening;
using UnityEngine;

public class CloudTweenController : MonoBehaviour
{
    public float duration;

    private static CloudTweenController instance;

    void Awake()
    {
        instance = this;
    }

    // The clouds move in to cover the screen, then the callback runs
    public static void TweenIn(TweenCallback callback)
    {
        instance.transform.DOLocalMoveX(0, instance.duration).SetEase(Ease.Linear).OnComplete(callback);
    }
}
