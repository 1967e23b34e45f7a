// Stand-in for Unity Ads: shows no video. An ad is ready LOAD_TIME seconds of real time after
// the start or after the last one shown; a video shown when none is ready ends Failed, and one
// shown when ready ends as the viewer ended it, which the setting ADS_RESULT gives: Finished
// unless it says Skipped.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static float LOAD_TIME = 2f;
		static float readyAt;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize (string gameId, bool testMode)
		{
			isInitialized = true;
			readyAt = Time.realtimeSinceStartup + LOAD_TIME;
		}

		public static bool IsReady (string placementId = null)
		{
			return isInitialized && Time.realtimeSinceStartup >= readyAt;
		}

		public static void Show (string placementId, ShowOptions options)
		{
			ShowResult result = ShowResult.Failed;
			if (IsReady (placementId)) {
				Console.WriteLine ("Ad: video");
				result = Environment.GetEnvironmentVariable ("ADS_RESULT") == "Skipped" ? ShowResult.Skipped : ShowResult.Finished;
				readyAt = Time.realtimeSinceStartup + LOAD_TIME;
			}
			options.resultCallback (result);
		}
	}
}
