/*
 * Drives one chaser in the win scene. After a random delay it lets its Animator run, and
 * RunRogelioRun slides it along local X to a target set by rogelioNumber. When it touches the
 * object named yayadub, it carries that character as a child and tells the win animation
 * controller to stop her walk and play Alden's stop animation.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class RogelioController : MonoBehaviour 
{
	public CharactersWinAnimationController charactersWinAnimationController;
	public Transform yayaDub;
	Animator rogelioAnimator;
	bool isExtraRogelio;
	public int rogelioNumber;

	void Start () 
	{ 
		rogelioAnimator = GetComponent<Animator>();

		StartCoroutine(DelayRun());
	}

	IEnumerator DelayRun ()
	{
		// Random.Range with float arguments gives a delay from 0 to 4 seconds, so the chasers
		// start running at staggered times.
		yield return new WaitForSeconds(Random.Range(0,4f));
		rogelioAnimator.SetBool("isOkToRun",true);
	}

	public void RunRogelioRun()
	{
		// Only numbers 1 to 3 move, each over 4 s at constant speed, and only number 3 pauses the
		// rogelio sound group when it arrives.
		if (rogelioNumber == 1){
			transform.DOLocalMoveX(14.33f,4f).SetEase(Ease.Linear);
		} else if (rogelioNumber == 2){
			transform.DOLocalMoveX(11.47f,4f).SetEase(Ease.Linear);
		} else if (rogelioNumber == 3){
			transform.DOLocalMoveX(8.35f,4f).SetEase(Ease.Linear).OnComplete(DoneRunning);
		}
	}

	void DoneRunning ()
	{
		MasterAudio.PauseSoundGroup("rogelio");
	}

	void TouchedYaya ()
	{
		rogelioAnimator.SetBool("haveGrabbedYaya",true);
		// Parenting first makes the fixed local position and rotation below relative to this
		// chaser, so the captive moves with it.
		yayaDub.SetParent(transform);
		yayaDub.transform.localPosition = new Vector3(0.7810158f,1.990001f,-0.4500158f);
		yayaDub.transform.localRotation = Quaternion.Euler(new Vector3(0f,77.27f,0f));
		yayaDub.GetComponent<CharacterAnimationController>().StopMovingAndBeCaptive();

	}

	void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.name == "yayadub")
		{
			if (isExtraRogelio)
			{
				return;
			}
			TouchedYaya ();
			charactersWinAnimationController.StopYayaWalk ();
			charactersWinAnimationController.ShowAldenStopAnimation ();
		}
	}
}
