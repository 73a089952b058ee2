/*
 * Drops this object to local y -4.34 over one second with an overshooting ease, then switches its
 * CharacterAnimationController to the level-end animation.
 */
using DG.Tweening;
using UnityEngine;

public class LolaNidoraController : MonoBehaviour
{
    public void LolaNidoraSeeSawFall()
    {
        transform.DOLocalMoveY(-4.34f, 1).SetEase(Ease.OutBack).OnComplete(HandleSeeSawFallComplete);
    }

    private void HandleSeeSawFallComplete()
    {
        GetComponent<CharacterAnimationController>().SetLevelEndAnimation();
    }
}
