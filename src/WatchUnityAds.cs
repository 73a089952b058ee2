/*
 * Shows a Unity ad if one is ready and maps the outcome to inspector events. The unavailable event
 * fires at once, while finished, skipped or failed fire when the ads library calls back.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class WatchUnityAds : MonoBehaviour
{
	public UnityEvent OnAdvertisementFinished;
	public UnityEvent OnAdvertisementSkipped;
	public UnityEvent OnAdvertisementFailed;
	public UnityEvent OnAdvertisementUnavailable;
	
	public void ShowAdvertisement()
	{
		ShowAdvertisement(new AdvertisementManager.BoolWrap());
	}
	
	/// <summary>
	/// The wrapper tells the caller whether an ad was started, and the parameterless overload
	/// discards it.
	/// </summary>
	public void ShowAdvertisement(AdvertisementManager.BoolWrap willShowAds)
	{
		willShowAds.value = Advertisement.IsReady();
		print("willShowAds " + willShowAds.value);
		if (willShowAds.value)
		{
			ShowOptions options = new ShowOptions
			{
				resultCallback = HandleShowResult
			};
			Advertisement.Show(string.Empty, options);
		} else {
			if (OnAdvertisementUnavailable != null)
			{
				OnAdvertisementUnavailable.Invoke();
			}
		}
	}

	/// <summary>
	/// Called by Advertisement.Show when playback ends, and any result other than the three listed
	/// fires no event.
	/// </summary>
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			if (OnAdvertisementFinished != null)
			{
				OnAdvertisementFinished.Invoke();
			}
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			if (OnAdvertisementSkipped != null)
			{
				OnAdvertisementSkipped.Invoke();
			}
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			if (OnAdvertisementFailed != null)
			{
				OnAdvertisementFailed.Invoke();
			}
			break;
		}
	}
}
