/*
 * Shows Unity ads on request and does nothing when no ad is ready; only the rewarded variant
 * reports how the ad ended, and that report is only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class MainUnityAds : MonoBehaviour
{

	// Show ad but not mandatory
	public void ShowAd()
	{
		if (Advertisement.IsReady())
		{
			Advertisement.Show();
		}
	}

	// Show ad and asign delegate to recieve reward data
	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady(null))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };

			// A null placement ID uses the default placement.
			Advertisement.Show(null, options);
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
	}
}
