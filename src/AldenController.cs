/*
 * ShowSign starts a coroutine that only waits the given number of seconds and then ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AldenController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

  void Walk(){
  }

  void ShowSign(float time){
    StartCoroutine (HideSign (time));
  }

  IEnumerator HideSign(float time){

    yield return new WaitForSeconds (time);
  }
}
