/*
 * Wraps Facebook SDK setup, login and link sharing so that a share can be requested before the
 * user is logged in. A share made while logged out stores itself in globalCallback and starts a
 * login. HandleResult runs that stored action after a successful response, which retries the
 * share. Each share method clears globalCallback first, so the share's own successful result
 * starts nothing more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FBManager : MonoBehaviour {
  /// <summary>
  /// Pending action to run after the next successful response; null when nothing is waiting.
  /// </summary>
  private Action globalCallback;

  [SerializeField]
  public CollapseCore collapseCore;

  void Awake() {
    // Skips Init when the SDK is already initialized, for example by an earlier instance.
    if (!FB.IsInitialized) {
      FB.Init(OnComplete, OnHideUnity);
    }
  }

  void Start() {
  }

  void Update() {
  }

  public void Login(Action callback = null) {
    if (!FB.IsLoggedIn) {
      List<string> permissions = new List<string>();
      permissions.Add("public_profile");
      permissions.Add("email");
      permissions.Add("user_friends");
      FB.LogInWithReadPermissions(permissions, HandleResult);
    } else if (callback != null) {
      callback();
    }
  }

  public void ShareFBByWinning(){
    if (globalCallback != null) {
      globalCallback = null;
    }
    
    if (FB.IsLoggedIn) {
      var uri = "http://puzzlegame.example/";
      // Appending string.Empty turns the level number into the text placed in {0}.
      string message = string.Format("I successfully solved level {0} of Kalye Crush! Levels pa more! Try it now!", CollapseCore.currentLevelNumber + string.Empty);
      FB.ShareLink(
      new Uri(uri),
      message,
      "Addicting and fun! Help our Kalye Serye lovers to finally meet in this challenging puzzle game!",
      new Uri("http://i.imgur.com/QRV45cS.png"),
      HandleResult
      );
    } else {
      globalCallback = ShareFBByWinning;
      Login(ShareFBByWinning);
    }
  }
  public void ShareOnWall() {
    if (globalCallback != null) {
      globalCallback = null;
    }

    if (FB.IsLoggedIn) {
      var uri = "http://puzzlegame.example/";
      FB.ShareLink(
      new Uri(uri),
      "Kalye Crush",
      "Addicting and fun! Help our Kalye Serye lovers to finally meet in this challenging puzzle game!",
      new Uri("http://i.imgur.com/QRV45cS.png"),
      HandleResult
      );
    } else {
      globalCallback = ShareOnWall;
      Login(ShareOnWall);
    }
  }

  public void ShowDialogBox() {
  }

  private void OnComplete() {
  }

  private void OnHideUnity(bool isUnityShown) {

  }

  //LEVEL SHARING
  protected void HandleResult(IResult result) {
    if (result == null) {
      Debug.Log("Null Response\n");
      return;
    }

    // Some platforms return the empty string instead of null.
    if (!String.IsNullOrEmpty(result.Error)) {
      Debug.Log(result.Error);
    } else if (result.Cancelled) {
      Debug.Log(result.RawResult);
    } else if (!String.IsNullOrEmpty(result.RawResult)) {
      Debug.Log("Success Response:\n" + result.RawResult);
      if (globalCallback != null) {
        globalCallback();

      }
    } else {
      Debug.Log("Empty Response\n");
    }
  }
}
