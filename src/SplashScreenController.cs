/*
 * On start, begins an eight-second wait that then loads the scene at build index 1, and logs an
 * app-open analytics event.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(ChangeScreen());
        UnityAnalyticsManager.OpenAppAnalytics();
	}

    IEnumerator ChangeScreen()
    {
        yield return new WaitForSeconds(8);
        Application.LoadLevel(1);
    }
}
