/*
 * Fetches the required version over HTTP, parses it from JSON and compares it with the running
 * app's version, then reports the result through a callback. IsValidVersion calls
 * RequestLatestVersion and then IsLatestVersion. Once a check passes, IsValidated stays true and
 * later calls answer true at once, with no request. OpenDownloadPage sends the player to the store
 * listing.
 */
using System;
using UnityEngine;

public class VersionChecker: Singleton<VersionChecker> 
{
	public const string AppUrl = "https://play.google.com/store/apps/details?id=com.example.superbheem";
	public static string Url { get { return System.Environment.GetEnvironmentVariable("VERSION_CHECK_URL") ?? "http://game-updates.example/bheemversioning.json"; } }

	public string CurrentVersionName { get { return Application.version; } }
	private string latestVersionName;
	public string LatestVersionName 
	{
		get { return latestVersionName;}
		set {latestVersionName = value;} 

	}
	public bool IsValidated{ get; private set;}

	public void IsValidVersion(Action<bool> onComplete)
	{
		if (!IsValidated)
		{
			RequestLatestVersion((lv) => {
				LatestVersionName = lv;

				// An empty result counts as valid, and a failed parse also produces an empty
				// result.
				if (String.IsNullOrEmpty(LatestVersionName))
				{
					IsValidated = true;
				}else
				{
					IsValidated = IsLatestVersion(CurrentVersionName, LatestVersionName);
				}

				print ("CurrentVersion: " + CurrentVersionName + "\nLatestVersion:" + LatestVersionName + "\n" + IsValidated);
				onComplete(IsValidated);
			});
		}
		else
		{
			onComplete(true);
		}
	}

	void CheatValidation()
	{
		IsValidated  = true;
	}

	public void OpenDownloadPage()
	{
		Application.OpenURL(AppUrl);
	}

	void RequestLatestVersion(Action<string> onComplete)
	{
		Singleton<HTTPManager>.Instance.GetRequest (Url, null, string.Empty, (result) => {
			var json = ATDefinition<BheemVersion>.FromJson(result);
			if (json != null)
			{
				onComplete (json.bheemRequiredVersion);
			}else
			{
				onComplete (string.Empty);
			}
		});
	}

	bool IsLatestVersion (string _currentVersion, string _latestVersion)
	{
		if (!_latestVersion.HasValue()) {
			return false;
		}

		string[] currentVersion = _currentVersion.Split ('.');
		string[] latestVersion = _latestVersion.Split ('.');

		// Components are compared as numbers from left to right, over the shorter length. On a
		// tie, a longer required version fails: current 1.2 against required 1.2.1 returns false.
		// Numeric comparison means 1.10 passes against 1.9, since 10 - 9 > 0. Convert.ToInt32
		// throws a FormatException on a part that is not numeric.
		bool isLatestLonger = latestVersion.Length > currentVersion.Length;

		int length = isLatestLonger ? currentVersion.Length : latestVersion.Length;
		for (int i = 0; i < length; i ++) {
			int diff = Convert.ToInt32(currentVersion [i]) - Convert.ToInt32(latestVersion [i]);
			if (diff < 0)
				return false;
			else if (diff > 0)
				return true;
		}

		return !isLatestLonger;
	}
}
