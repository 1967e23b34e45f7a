/*
 * Checks the title scene. Each test starts from a fresh run made by the harness, presses buttons
 * or Back through Do, and checks shown objects, texts, saved PlayerPrefs values and the console
 * lines the harness captures in output. Facebook and ad outcomes are steered by the FB_ACCOUNT,
 * FB_FRIENDS and ADS_RESULT environment variables, which the harness clears for each test. Values
 * saved before a Restart outlive it: the prefs file stays in the test's folder, while every static
 * is reset.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void OpeningLoadsTheSavedDataAndShowsIt ()
	{
		GameParams.coin = 42;
		GameParams.bestScore = 7;
		GameParams.sound = false;
		GameParams.controlType = GameParams.TOUCH;
		GameParams.fbList.Add ("a");
		GameParams.expire_at = DateTime.Now.AddHours (1);
		// Each figure is saved through its own call and then the statics are wiped, so the asserts
		// see values read back from the file.
		GameParams.SaveCoin ();
		GameParams.SaveBestScore ();
		GameParams.SaveSound ();
		GameParams.SaveControlType ();
		GameParams.SaveFbList ();
		GameParams.SaveExpire ();
		Restart ();

		Assert.Equal ("42", Text ("totalCoinText"));
		Assert.Equal (7, GameParams.bestScore);
		Assert.Equal ("soundOff", Obj ("soundBt").GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal ("Touch Mode", Text ("controlModeText"));
		Assert.Equal (new[] { "a" }, GameParams.fbList);
		// Opening also shows a banner, loads an interstitial and starts the video ad service.
		Assert.Contains ("Ad: banner", output.ToString ());
		Assert.True (AdmobUtils.isInterstitialLoaded ());
		Assert.True (Advertisement.isInitialized);
	}

	[Fact]
	public void AnExpiredInviteListComesBackEmpty ()
	{
		GameParams.fbList.Add ("a");
		// An expiry one minute past empties the list on load and in the saved file.
		GameParams.expire_at = DateTime.Now.AddMinutes (-1);
		GameParams.SaveFbList ();
		GameParams.SaveExpire ();
		Restart ();

		Assert.Empty (GameParams.fbList);
		// A null default makes a missing key fail, so the key must be present and empty.
		Assert.Equal ("", PlayerPrefs.GetString ("fbList", null));
	}

	[Fact]
	public void StartBlinksShowsAnInterstitialAndLoadsTheRace ()
	{
		Do ("click startBt");
		// The start text hides at once, the title still shows after 0.3 s, and by 0.8 s the race
		// has loaded after an interstitial.
		Assert.False (Shows ("startText"));
		Do ("wait 0.3");
		Assert.Equal (GameParams.HOME_SCENE, Application.loadedLevel);
		Do ("wait 0.5");
		Assert.Equal (GameParams.GAME_SCENE, Application.loadedLevel);
		Assert.Contains ("Ad: interstitial", output.ToString ());
	}

	[Fact]
	public void RateBlinksAndOpensTheStorePage ()
	{
		Do ("click rateBt");
		// The rate text is hidden and back by 0.8 s, and the opened store page is logged.
		Assert.False (Shows ("rateText"));
		Do ("wait 0.8");
		Assert.True (Shows ("rateText"));
		Assert.Contains ("Open URL: market://details?id=com.minigame.carracing", output.ToString ());
	}

	[Fact]
	public void ControlModeIsChosenSavedAndShown ()
	{
		// Touch mode is saved and shown, and the left arrow's collider is turned off.
		Do ("click touchBt");
		Assert.Equal (GameParams.TOUCH, PlayerPrefs.GetInt ("controlType", -1));
		Assert.Equal ("Touch Mode", Text ("controlModeText"));
		Assert.False (Obj ("arrowLeftBt").collider2D.enabled);

		Do ("click arrowRightBt", "wait 0.1");
		// The right arrow slides the frame over a few tenths of a second until it stops at -6.23,
		// and tilt mode is saved.
		Assert.InRange (Obj ("controlFrameObj").transform.localPosition.x, -6.2f, -0.1f);
		Do ("wait 0.3");
		Assert.Equal (-6.23f, Obj ("controlFrameObj").transform.localPosition.x);
		Assert.Equal (GameParams.TILT, PlayerPrefs.GetInt ("controlType", -1));
		Assert.Equal ("Tilt Mode", Text ("controlModeText"));

		// The arrow for the current mode is greyed and takes no press.
		Assert.Equal (47f / 255, Obj ("arrowRightBt").GetComponent<SpriteRenderer> ().color.r);
		// A second press leaves the frame where it is.
		Do ("click arrowRightBt");
		Assert.Equal (-6.23f, Obj ("controlFrameObj").transform.localPosition.x);
	}

	[Fact]
	public void SoundButtonTurnsSoundOffAndNothingPlays ()
	{
		Do ("click soundBt");
		// The click still plays as sound turns off, and the off state is saved.
		Assert.True (Sounds ("HomeController") [0].isPlaying);
		Assert.False (GameParams.sound);
		Assert.Equal ("soundOff", Obj ("soundBt").GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal (0, PlayerPrefs.GetInt ("sound", 1));

		Restart ();
		// After a restart with sound saved off, a click plays nothing.
		Do ("click tiltBt");
		Assert.False (Sounds ("HomeController") [0].isPlaying);
	}

	[Fact]
	public void ShareLogsInAndPostsWhileTheDialogBlocksTheButtons ()
	{
		Environment.SetEnvironmentVariable ("FB_ACCOUNT", "ann");
		// While the share runs, startBt's collider is off, so start and wait 0.8 leave the title
		// showing.
		Do ("click fbBt", "click startBt", "wait 0.8");
		Assert.Equal (GameParams.HOME_SCENE, Application.loadedLevel);
		Assert.False (Obj ("startBt").collider2D.enabled);

		Do ("wait 1.5");
		// By 2.3 s the post is logged and the collider is back.
		Assert.Contains ("Facebook post by ann: Classic Road Racing", output.ToString ());
		Assert.True (Obj ("startBt").collider2D.enabled);
	}

	[Fact]
	public void ShareWithNoAccountPostsNothing ()
	{
		// With no account, login logs a failure line and no post is made.
		Do ("click fbBt", "wait 2.5");
		Assert.Contains ("Facebook login: no account", output.ToString ());
		Assert.DoesNotContain ("Facebook post", output.ToString ());
	}

	[Fact]
	public void AddCoinOpensTheRewardLayerAndCloseOrBackClosesIt ()
	{
		Do ("click addCoinBt");
		Assert.True (Shows ("rewardLayer"));
		// While the reward layer is open, addCoinBt is hidden.
		Assert.False (Shows ("addCoinBt"));
		Do ("click rewardCloseBt");
		Assert.False (Shows ("rewardLayer"));
		Assert.True (Shows ("addCoinBt"));
		Do ("click addCoinBt", "back");
		// Back closes the layer without opening the exit dialog.
		Assert.False (Shows ("rewardLayer"));
		Assert.False (Shows ("exitDialog"));
	}

	[Fact]
	public void VideoButtonIsGreyAndTakesNoPressUntilAnAdIsReady ()
	{
		Do ("click addCoinBt", "click rewardVideoBt");
		// Before an ad is ready the button is grey, the waiting text shows and no ad plays; by 2 s
		// it is bright and the coin layer shows.
		Assert.Equal (69f / 255, Obj ("rewardVideoBt").GetComponent<SpriteRenderer> ().color.r, 3);
		Assert.True (Shows ("rewardWaitingText"));
		Assert.DoesNotContain ("Ad: video", output.ToString ());
		Do ("wait 2");
		Assert.Equal (1, Obj ("rewardVideoBt").GetComponent<SpriteRenderer> ().color.r);
		Assert.True (Shows ("rewardCoinLayer"));
	}

	[Fact]
	public void AFinishedVideoPaysCoinsAndASkippedOneShowsItsNotice ()
	{
		Do ("click addCoinBt", "wait 2", "click rewardVideoBt");
		// With ADS_RESULT unset, the video counts as finished and pays COINS_PER_VIDEO_ADS.
		Assert.Equal (GameParams.COINS_PER_VIDEO_ADS, PlayerPrefs.GetInt ("coin", 0));
		Assert.Equal ("" + GameParams.COINS_PER_VIDEO_ADS, Text ("totalCoinText"));
		Assert.Equal ("Video completed. 5 coins added!", Text ("noticeText"));

		// Skipped makes the next video pay nothing.
		Environment.SetEnvironmentVariable ("ADS_RESULT", "Skipped");
		Do ("wait 2.1", "click rewardVideoBt");
		Assert.Equal ("Video was skipped.", Text ("noticeText"));
		Assert.Equal (GameParams.COINS_PER_VIDEO_ADS, GameParams.coin);
	}

	[Fact]
	public void InvitedFriendsPayCoinsAndAreNotOfferedAgain ()
	{
		Environment.SetEnvironmentVariable ("FB_ACCOUNT", "ann");
		Environment.SetEnvironmentVariable ("FB_FRIENDS", "b,c,d");
		Do ("click addCoinBt", "click rewardFbInviteBt", "wait 2.5");
		// Three friends pay 10 each, 30 in all, and are saved in fbList.
		Assert.Equal ("3 new users invited. 30 coins added!", Text ("noticeText"));
		Assert.Equal ("30", Text ("totalCoinText"));

		Restart ();
		Assert.Equal (new[] { "b", "c", "d" }, GameParams.fbList);
		Assert.Equal (30, GameParams.coin);
		// After a restart all three are left out, so the invite line ends with an empty list and
		// the notice reports it cancelled, with no coins paid.
		Do ("click addCoinBt", "click rewardFbInviteBt", "wait 2.5");
		Assert.EndsWith ("\" to: ", output.ToString ().Split ('\n').Last (l => l.StartsWith ("Facebook invite ")).TrimEnd ('\r'));
		Assert.Equal ("Facebook invite cancelled!", Text ("noticeText"));
		Assert.Equal (30, GameParams.coin);
	}

	[Fact]
	public void TheInviteListKeepsTheNewestUpToItsCap ()
	{
		Environment.SetEnvironmentVariable ("FB_ACCOUNT", "ann");
		Environment.SetEnvironmentVariable ("FB_FRIENDS", "x,y");
		// One name below the cap plus two new ones overflow it by one. The oldest, f0, is dropped,
		// so the list starts at f1 and ends with y, and the two invites pay 20.
		GameParams.fbList.AddRange (Enumerable.Range (0, GameParams.EXCLUDE_SIZE_LIST - 1).Select (i => "f" + i));
		Do ("click addCoinBt", "click rewardFbInviteBt", "wait 2.5");

		Assert.Equal (GameParams.EXCLUDE_SIZE_LIST, GameParams.fbList.Count);
		Assert.Equal ("f1", GameParams.fbList [0]);
		Assert.Equal ("y", GameParams.fbList.Last ());
		Assert.Equal (20, GameParams.coin);
	}

	[Fact]
	public void BackOpensAndClosesTheExitDialogWhoseYesRatesAndNoQuits ()
	{
		// Back toggles the exit dialog, yes opens the store page, and no sets Engine.quit.
		Do ("back");
		Assert.True (Shows ("exitDialog"));
		Do ("back");
		Assert.False (Shows ("exitDialog"));
		Do ("back", "click yesBt");
		Assert.Contains ("Open URL: market://details?id=com.minigame.carracing", output.ToString ());
		Do ("click noBt");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void AFailureNoticeShowsInRedForTwoSecondsThenSlidesAway ()
	{
		// With no account, the login fails and the text and border take green 133/255.
		Do ("click addCoinBt", "click rewardFbInviteBt", "wait 1.5");
		Assert.Equal ("Facebook login failed!", Text ("noticeText"));
		Assert.Equal (133f / 255, Obj ("noticeText").GetComponent<TextMesh> ().color.g, 3);
		Assert.Equal (133f / 255, Obj ("noticeBorder").GetComponent<SpriteRenderer> ().color.g, 3);
		Do ("wait 1.3");
		// At 2.8 s the notice is still in place at x 0, and by 3.5 s it is hidden at x 7.21.
		Assert.True (Shows ("noticeObj"));
		Assert.Equal (0, Obj ("noticeObj").transform.localPosition.x);
		Do ("wait 0.7");
		Assert.False (Shows ("noticeObj"));
		Assert.Equal (7.21f, Obj ("noticeObj").transform.localPosition.x);
	}

	[Fact]
	public void SavedValuesOutliveARun ()
	{
		// Sound, control mode and coins set by presses are all read back after a restart.
		Do ("click soundBt", "click touchBt", "click addCoinBt", "wait 2", "click rewardVideoBt");
		Restart ();
		Assert.False (GameParams.sound);
		Assert.Equal ("Touch Mode", Text ("controlModeText"));
		Assert.Equal ("" + GameParams.COINS_PER_VIDEO_ADS, Text ("totalCoinText"));
	}
}
