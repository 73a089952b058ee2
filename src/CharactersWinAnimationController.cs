/*
 * Plays one of several end-of-level win sequences for the two characters and then opens the win
 * popup. Start rolls a random number once and sets at most one mode flag (plywood, Rogelio, table
 * or ladder), or activates the two extra figures. AldenYayaWalk is the entry point: it reads those
 * flags and starts the matching tweens and coroutines. Each sequence ends by asking
 * ShowWinPopupWithDelay to open the popup, and the shared isWinPopUpShown flag makes only the
 * first request count. Awake publishes the component through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class CharactersWinAnimationController : MonoBehaviour
{
    public Transform alden;
    public Transform yaya;
    public Transform lolanidora;
    public Transform plywood;
    public Transform table;
    public Transform chairAlden;
    public Transform chairYaya;
    public Transform seeSaw;

    public Transform ladder;

    public GameObject jose;
    public GameObject paolo;

    public WinPopupController winPopupController;
    public CharacterAnimationController aldenAnimationController;
    public CharacterAnimationController yayadubAnimationController;

    public RogelioController rogelioController;
    public RogelioController rogelioController2;
    public RogelioController rogelioController3;

    public bool isGameOver;

    private bool aldenInPosition;
    private bool yayaInPosition;
    private bool isPlywood;
    private bool isRogelio;
    private bool isTable;

    private bool isLadder;
    private bool isWinPopUpShown;

    /// <summary>
    /// Holds the most recently awakened component; each Awake overwrites it and nothing here clears
    /// it.
    /// </summary>
    private static CharactersWinAnimationController instance = null;
    public static CharactersWinAnimationController Instance {  get { return instance; } }
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Range with int bounds excludes the upper bound, so r is 0 to 5. When r is 1 or 5 no mode
        // flag is set, so AldenYayaWalk takes the plain see-saw branch.
        int r = UnityEngine.Random.Range(0, 6);

        if (r == 0)
        {
            alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isPlywood", true);
            yaya.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isPlywood", true);
            isPlywood = true;
        }
        else if(r == 1)
        {
            jose.SetActive(true);
            paolo.SetActive(true);
        }
        else if(r == 2)
        {
            isRogelio = true;
        }
        else if(r == 3)
        {
            isTable = true;
        }
        else if(r == 4)
        {
            isLadder = true;
            // The ladder mode swaps the see-saw object for the ladder before the sequence starts.
            seeSaw.gameObject.SetActive(false);
            ladder.gameObject.SetActive(true);
        }
    }

    public void AldenYayaWalk()
    {
        // Set as soon as the sequence begins; this class only writes it.
        isGameOver = true;

        // In the ladder sequence neither character is moved, so neither is switched to walking.
        if (!isLadder)
        {
            alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isWalking", true);
            yaya.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isWalking", true);
        }

        aldenAnimationController.isEnding = true;
        yayadubAnimationController.isEnding = true;

        aldenAnimationController.RemoveSign();
        yayadubAnimationController.RemoveSign();

        // The see-saw sequence: both walk for 3 s, and once both tweens finish, ShowStopAnimations
        // stops them and opens the popup after 1 s.
        if (!isPlywood && !isRogelio && !isTable && !isLadder)
        {
            alden.DOLocalMoveX(-8.0f, 3f).OnComplete(SetAldenPosition);
            yaya.DOLocalMoveX(-1.4f, 3f).OnComplete(SetYayaPosition);

            LolaNidoraSeeSawFall();
        }
        else if (isRogelio)
        {
            // ShowStopAnimations returns early while isRogelio is set, so in this mode reaching
            // position neither stops walking nor requests the popup through that method.
            alden.DOLocalMoveX(-8.0f, 3f).OnComplete(SetAldenPosition);
            yaya.DOLocalMoveX(-1.4f, 3f).OnComplete(SetYayaPosition);
            rogelioController.RunRogelioRun();
            rogelioController2.RunRogelioRun();
            rogelioController3.RunRogelioRun();
            MasterAudio.PlaySound("rogelio");
        }
        else if (isTable)
        {
            alden.DOLocalMoveX(-6.90f, 2.5f).SetEase(Ease.Linear);
            yaya.DOLocalMoveX(-2.29f, 2.5f).SetEase(Ease.Linear);

            // The walk lasts 2.5 s, and FallTable drops the table 1.5 s in, so the characters are
            // still moving when it lands.
            StartCoroutine(FallTable());
        }
        else if (isLadder)
        {
            LolaNidoraShowLadderFall();
        }
        else
        {
            // Reached only when isPlywood is the set flag: the other three flags are handled
            // above, and having no flag leads to the first branch.
            alden.DOLocalMoveX(-6.13f, 2).OnComplete(SetAldenPosition).SetEase(Ease.Linear);
            yaya.DOLocalMoveX(-3.19f, 2).OnComplete(SetYayaPosition).SetEase(Ease.Linear);

            yaya.transform.localRotation = Quaternion.Euler(new Vector3(0, 232.6301f, 0));

            if (isPlywood)
            {
                StartCoroutine(PlywoodFall());
            }
        }

        MasterAudio.StopPlaylist();
    }

    public void StopYayaWalk()
    {
        // Kills the tweens whose target is the yaya transform, including the walk tweens. Their
        // OnComplete (SetYayaPosition) then does not run, so ShowStopAnimations never sees Yaya in
        // position.
        DG.Tweening.DOTween.Kill(yaya);
    }

    public IEnumerator FallTable()
    {
        yield return new WaitForSeconds(1.5f);
        // Timing: the 0.6 s shake delay starts with the drop, so the shake begins at 2.1 s after
        // the walk starts, just before the 0.7 s drop ends at 2.2 s.
        table.DOLocalMoveY(-4.32f, 0.7f).SetEase(Ease.OutBounce).OnComplete(StretchTable);
        MasterAudio.PlaySound("table");
        StartCoroutine(ShakeDelay());
    }

    private IEnumerator ShakeDelay()
    {
        yield return new WaitForSeconds(0.6f);
        Camera.main.transform.DOShakePosition(0.4f, 2f, 20);
    }

    public void StretchTable()
    {
        table.DOScaleX(0.93f, 1).SetEase(Ease.Linear);
        PushCharacterBack();
    }

    public void PushCharacterBack()
    {
        alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isPushed", true);
        yaya.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isPushed", true);
        // Alden's callback first marks him in position and then calls Sit, which snaps both
        // characters to fixed seat poses.
        alden.DOLocalMoveX(aldenAnimationController.initialXPosition, 1).OnComplete(() => { SetAldenPosition(); Sit(); }).SetEase(Ease.Linear);
        yaya.DOLocalMoveX(yayadubAnimationController.initialXPosition, 1).OnComplete(SetYayaPosition).SetEase(Ease.Linear);
    }

    public void Sit()
    {
        alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isSit", true);
        yaya.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isSit", true);
        alden.transform.localRotation = Quaternion.Euler(new Vector3(0, 81, 0));
        yaya.transform.localRotation = Quaternion.Euler(new Vector3(0, 254, 0));

        alden.transform.localPosition = new Vector3(-11.5f, -4.7f, 0.12f);
        yaya.transform.localPosition = new Vector3(2.35f, -4.43f, 0.19f);
        chairAlden.DOLocalMoveX(aldenAnimationController.initialChairXPosition, 0.5f).SetEase(Ease.Linear);
        // Only Yaya's chair tween leads to the popup request; both chair tweens last 0.5 s.
        chairYaya.DOLocalMoveX(yayadubAnimationController.initialChairXPosition, 0.5f).SetEase(Ease.Linear).OnComplete(ShowWinAfterTable);
    }

    private void SetAldenPosition()
    {
        aldenInPosition = true;
        ShowStopAnimations();
    }

    private void SetYayaPosition()
    {
        yayaInPosition = true;
        ShowStopAnimations();
    }

    private void ShowStopAnimations()
    {
        // Needs both characters in position, so whichever tween finishes second gets past this
        // check.
        if (!aldenInPosition || !yayaInPosition || isRogelio)
        {
            return;
        }

        alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isWalking", false);
        yaya.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isWalking", false);

        if (!isWinPopUpShown)
        {
            StartCoroutine(ShowWinPopupWithDelay(1f));
        }
    }

    public void ShowAldenStopAnimation()
    {
        alden.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isWalking", false);
        if (!isWinPopUpShown)
        {
            // Checks neither yayaInPosition nor isRogelio, so it can stop Alden and request the
            // popup in any mode, with a longer 1.65 s delay.
            StartCoroutine(ShowWinPopupWithDelay(1.65f));
        }
    }

    public void ShowWinAfterTable()
    {
        // In the table sequence both push tweens end by calling the Set…Position handlers, so
        // ShowStopAnimations has already started a 1 s popup by the time the chair tween ends 0.5
        // s later. This call then does nothing.
        if (!isWinPopUpShown)
        {
            StartCoroutine(ShowWinPopupWithDelay(1.5f));
        }
    }

    public void LolaNidoraSeeSawFall()
    {
        lolanidora.DOLocalMoveY(-4.34f, 1).SetEase(Ease.OutBack).OnComplete(HandleSeeSawFallComplete);
        // The two extra figures are moved whether or not Start activated them.
        jose.transform.DOLocalMoveY(-0.65f, 1).SetEase(Ease.OutBack);
        paolo.transform.DOLocalMoveY(-0.65f, 1).SetEase(Ease.OutBack);

    }

    public void LolaNidoraShowLadderFall()
    {
        lolanidora.GetComponent<CharacterAnimationController>().characterAnimator.SetBool("isLadderDance", true);
        lolanidora.DOLocalMoveY(-4.34f, 1).SetEase(Ease.OutBack).OnComplete(ShowWinAfterDance);

        // Sets the world rotation; 360 degrees about z is the same as no z rotation.
        lolanidora.rotation = Quaternion.Euler(new Vector3(0, 0, 360));
    }

    public void ShowWinAfterDance()
    {
        if (!isWinPopUpShown)
        {
            StartCoroutine(ShowWinPopupWithDelay(1.5f));
        }
    }

    private void HandleSeeSawFallComplete()
    {
        lolanidora.GetComponent<CharacterAnimationController>().SetLevelEndAnimation();
    }

    IEnumerator PlywoodFall()
    {
        yield return new WaitForSeconds(0.75f);
        plywood.DOLocalMoveY(-4.2f, 0.3f).SetEase(Ease.OutBounce);
        Camera.main.transform.DOPunchPosition(new Vector3(0.2f, 0.2f, 0.2f), 0.75f, 10, 1f);
        MasterAudio.PlaySound("plywood");
        // Trace: the coroutine starts 0.75 s into the walk and sets isWinPopUpShown at once. When
        // both 2 s walk tweens finish, ShowStopAnimations only stops walking, and the popup
        // appears at about 2.75 s.
        if (!isWinPopUpShown)
        {
            StartCoroutine(ShowWinPopupWithDelay(2f));
        }
    }

    private IEnumerator ShowWinPopupWithDelay(float delayTime)
    {
        // Set before the wait, so a request made during the delay is ignored rather than
        // scheduling a second Show.
        isWinPopUpShown = true;
        yield return new WaitForSeconds(delayTime);
        winPopupController.Show();
    }
}
