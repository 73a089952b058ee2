/*
 * Loops the credits: a linear tween moves the roll to endPosition over speed seconds, then Reset
 * snaps it back to startPosition and starts the tween again.
 */
using UnityEngine;
using DG.Tweening;

public class CreditRollController : MonoBehaviour
{
    public Transform creditsRoll;
    public float endPosition;
    public float startPosition;
    public float speed;

    public void RollUp()
    {
        creditsRoll.DOLocalMoveY(endPosition, speed).OnComplete(Reset).SetEase(Ease.Linear);
    }

    void Reset()
    {
        creditsRoll.localPosition = new Vector2(creditsRoll.localPosition.x, startPosition);
        RollUp();
    }

}
