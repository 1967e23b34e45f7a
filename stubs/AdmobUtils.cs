// Stand-in for the AdmobUtils ad wrapper: shows no ads. It keeps whether an interstitial is
// loaded and prints one line for each ad it would show.
using System;

public static class AdmobUtils
{
	// An interstitial is shown at every this many pauses.
	static int PLAYS_PER_INTERSTITIAL = 3;
	static bool interstitialLoaded;
	static int playCount;

	public static void showAdmobBanner ()
	{
		Console.WriteLine ("Ad: banner");
	}

	public static bool isInterstitialLoaded ()
	{
		return interstitialLoaded;
	}

	public static void loadInterstitial ()
	{
		interstitialLoaded = true;
	}

	// The next interstitial loads as soon as one is shown.
	public static void showInterstitial ()
	{
		if (interstitialLoaded)
			Console.WriteLine ("Ad: interstitial");
	}

	public static void showInterstitialByPlayCount ()
	{
		playCount++;
		if (playCount % PLAYS_PER_INTERSTITIAL == 0)
			showInterstitial ();
	}
}
