// Stand-in for the Facebook SDK: no sign-in service is reached. The signed-in account and the
// friends that the invite dialog offers come from the settings FB_ACCOUNT and FB_FRIENDS (ids
// split by commas). Each dialog covers the game for DIALOG_TIME seconds of real time, prints
// what it sent or posted, then answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Facebook;

namespace Facebook
{
	public delegate void InitDelegate ();
	public delegate void HideUnityDelegate (bool isGameShown);
	public delegate void FacebookDelegate (FBResult result);
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult (string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	static float DIALOG_TIME = 1f;
	static HideUnityDelegate onHideUnity;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	static string Account { get { return Environment.GetEnvironmentVariable ("FB_ACCOUNT") ?? ""; } }

	public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		FB.onHideUnity = onHideUnity;
		IsInitialized = true;
		onInitComplete ();
	}

	public static void Login (string scope, FacebookDelegate callback)
	{
		Dialog (() => {
			IsLoggedIn = Account != "";
			Console.WriteLine ("Facebook login: " + (IsLoggedIn ? Account : "no account"));
			if (!IsLoggedIn)
				return new FBResult ("", "No account is signed in");
			return new FBResult (JsonSerializer.Serialize (new { is_logged_in = true, user_id = Account }), null);
		}, callback);
	}

	public static void Logout ()
	{
		IsLoggedIn = false;
	}

	// Sends to the offered friends that excludeIds leaves out, up to maxRecipients; with none
	// left, the dialog is cancelled.
	public static void AppRequest (string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Dialog (() => {
			if (!IsLoggedIn)
				return new FBResult ("", "Not logged in");
			string[] friends = (Environment.GetEnvironmentVariable ("FB_FRIENDS") ?? "").Split (',', StringSplitOptions.RemoveEmptyEntries);
			string[] sent = friends.Except (excludeIds).Take (maxRecipients ?? friends.Length).ToArray ();
			Console.WriteLine ("Facebook invite \"" + message + "\" to: " + string.Join (", ", sent));
			if (sent.Length == 0)
				return new FBResult (JsonSerializer.Serialize (new { cancelled = true }), null);
			return new FBResult (JsonSerializer.Serialize (new { to = sent }), null);
		}, callback);
	}

	public static void Feed (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties)
	{
		Dialog (() => {
			Console.WriteLine ("Facebook post by " + Account + ": " + linkName + " - " + linkCaption + " - " + linkDescription + " " + link);
			return null;
		}, null);
	}

	static void Dialog (Func<FBResult> answer, FacebookDelegate callback)
	{
		onHideUnity (false);
		Engine.StartCoroutine (null, Answer (answer, callback));
	}

	static IEnumerator Answer (Func<FBResult> answer, FacebookDelegate callback)
	{
		float end = UnityEngine.Time.realtimeSinceStartup + DIALOG_TIME;
		while (UnityEngine.Time.realtimeSinceStartup < end)
			yield return null;
		FBResult result = answer ();
		onHideUnity (true);
		if (callback != null)
			callback (result);
	}
}
