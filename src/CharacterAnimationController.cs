/*
 * Drives one character's Animator through bool parameters and records where the character and its
 * optional chair started. Awake takes the Animator from the same object and stores the starting
 * local x positions, reading the chair only when one is set. The public methods hide the sign,
 * flag the level end, or stop all tweens on the transform and switch to the captive state.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterAnimationController : MonoBehaviour
{
    public Animator characterAnimator;
    public Transform chair;
    public GameObject sign;

    public bool isEnding;
    public float initialXPosition;
    public float initialChairXPosition;

    void Awake()
    {
        characterAnimator = GetComponent<Animator>();
        initialXPosition = transform.localPosition.x;
        if (chair != null)
        {
            initialChairXPosition = chair.localPosition.x;
        }
    }

    public void RemoveSign()
    {
        sign.SetActive(false);
        characterAnimator.SetBool("hasSign", false);
    }

    public void SetLevelEndAnimation()
    {
        characterAnimator.SetBool("isLevelEnd", true);
    }

    public void StopMovingAndBeCaptive()
    {
        DOTween.Kill(transform);
        characterAnimator.SetBool("isWalking", false);
        characterAnimator.SetBool("isCaptive", true);
    }
}
