/*
 * Runs the race scene through the shared harness. Tests often first edit the first stage's
 * RoundParams in GameParams.round0, then enter the race with Race and advance time with wait
 * commands or single Engine.Frame calls. They then check the static figures in GameParams and
 * CarParams, object positions, shown objects and playing sounds. Traffic and OneCar work on the
 * cars found by their EnemyController1 component: Traffic records newcomers frame by frame, and
 * OneCar cuts the road down to one placed car. Stage edits are made before Race so that the race
 * begins with them, and the harness constructor's Restart rebuilds them for the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	// Runs frames until n cars have come, and gives their names and places in the order they came.
	static List<(string name, float y)> Traffic (int n)
	{
		// Each car is recorded only once: a car that stays on screen over many frames is skipped
		// once seen, and the y kept is where it stood in the frame it first appeared.
		List<GameObject> seen = new List<GameObject> ();
		List<(string, float)> cars = new List<(string, float)> ();
		// The 3000-frame cap stops the loop if fewer than n cars ever come, so the list can be
		// shorter than n and the caller's asserts fail instead of the test running on.
		for (int frame = 0; frame < 3000 && cars.Count < n; frame++)
		{
			Engine.Frame ();
			foreach (GameObject car in Cars ().Where (c => !seen.Contains (c)))
			{
				seen.Add (car);
				cars.Add ((car.name, car.transform.localPosition.y));
			}
		}
		return cars;
	}

	// Leaves one car, at a place of the road, the others gone.
	static GameObject OneCar (string name, float x, float y)
	{
		// Cars is read once, before any Destroy, so the array still holds the chosen car while the
		// others are removed.
		GameObject[] cars = Cars ();
		GameObject car = cars.First (c => c.name == name);
		foreach (GameObject other in cars.Where (c => c != car))
			UnityEngine.Object.Destroy (other);
		// The position is local, the same space as the y that Traffic records.
		car.transform.localPosition = new Vector3 (x, y, -2);
		return car;
	}

	[Fact]
	public void TheRoadScrollsWithTheCarAndItsPiecesLeapfrog ()
	{
		Race ();
		Do ("wait 10");
		// Ten seconds carry S past two road lengths, so the pieces must have jumped ahead at least
		// once; they must stay one Y_DISTANCE apart, with the higher one within one length above
		// MAP_MIN_Y.
		float y1 = Obj ("one1").transform.localPosition.y;
		float y2 = Obj ("one2").transform.localPosition.y;
		Assert.True (GameParams.S > GameParams.Y_DISTANCE * 2);
		Assert.Equal (GameParams.Y_DISTANCE, Math.Abs (y1 - y2), 3);
		Assert.InRange (Math.Max (y1, y2), GameParams.MAP_MIN_Y, GameParams.MAP_MIN_Y + GameParams.Y_DISTANCE);
		// The mini-map car's y is linear in S: its start plus MINI_DELTA for each unit of
		// distance.
		Assert.Equal (GameParams.MINI_CAR_START_Y + GameParams.MINI_DELTA * GameParams.S, Obj ("miniCar").transform.localPosition.y, 3);
	}

	[Fact]
	public void EachStageComesInThroughItsTransitionAndTheLoopGetsHarder ()
	{
		GameController game = Race ();
		// The car is kept below the traffic, so that no crash slows the road down.
		Obj ("player").transform.localPosition = new Vector3 (0, -50, -1);
		Do ("wait 4");
		// Setting S just past S_TO_PASS ends the stage, and half a second later fuel is back at
		// 100.
		GameParams.S = GameParams.S_TO_PASS + 1;
		Do ("wait 0.5");
		Assert.Equal (100, GameParams.seconds);
		Do ("wait 3");
		Assert.True (Shows ("two1") && Shows ("two2"));
		Assert.Equal (3, PlayerPrefs.GetInt ("coin", 0));
		Assert.NotNull (Obj ("passRoundText(Clone)"));
		// RoundParams must be a class: the controller's private field holds the very object in
		// round0, and the stage edits in later tests rely on this.
		Assert.Same (GameParams.round0 [1], game.GetType ().GetField ("roundParams", Flags).GetValue (game));

		// Three more passes finish stages 2 to 4 and start the next loop. Coins reach 12 (3 per
		// stage over 4 stages), MAX_SPEED rises from the 18 that Again restores to 19, and the
		// stage becomes round1[0] with round 1.
		for (int stage = 2; stage <= 4; stage++)
		{
			GameParams.S = GameParams.S_TO_PASS + 1;
			Do ("wait 3.5");
		}
		Assert.True (Shows ("one1") && Shows ("one2"));
		Assert.Equal (12, GameParams.coin);
		Assert.Equal (19, CarParams.MAX_SPEED);
		Assert.Same (GameParams.round1 [0], game.GetType ().GetField ("roundParams", Flags).GetValue (game));
		Assert.Equal (1, game.GetType ().GetField ("round", Flags).GetValue (game));
	}

	/// <summary>
	/// Private fields are read by name. If a name doesn't match, GetField returns null and the
	/// following GetValue call throws.
	/// </summary>
	static System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

	[Fact]
	public void TrafficComesInPairsByTheStagesPercentsWithAPetrolCarAfterNumNeedToPetrol ()
	{
		// Editing the local variable changes the shared object, because RoundParams is a reference
		// type.
		RoundParams stage = GameParams.round0 [0];
		stage.normalNum = stage.mediumHardNum = 0;
		stage.normalPercent = stage.mediumPercent = stage.hardPercent = 0;
		stage.struckPercent = 1;
		// With both quotas at zero and all weight on struckPercent, the cars come as enemy6 or
		// enemy7, and numNeedToPetrol 2 makes every third one the petrol car enemy8.
		stage.numNeedToPetrol = 2;
		Race ();
		List<(string name, float y)> cars = Traffic (12);

		Assert.Equal ("enemy0(Clone)", cars [0].name);
		// enemy0 cars are removed before the pattern is checked, so they don't shift the
		// every-third position; e.g. 6,7,8,7,6,8 passes.
		string[] pairs = cars.Select (c => c.name).Where (n => n != "enemy0(Clone)").Take (6).ToArray ();
		for (int i = 0; i < pairs.Length; i++)
			Assert.Contains (pairs [i], i % 3 == 2 ? new[] { "enemy8(Clone)" } : new[] { "enemy6(Clone)", "enemy7(Clone)" });
		// Cars come in pairs: the first car that isn't enemy0 and the one after it are seen 1.5 to
		// 2 units apart in y.
		int pair = cars.FindIndex (c => c.name != "enemy0(Clone)");
		Assert.InRange (cars [pair + 1].y - cars [pair].y, 1.5f, 2f);
	}

	[Fact]
	public void TheQuotaOfMediumAndHardCarsTakesTurnsWithTheRest ()
	{
		RoundParams stage = GameParams.round0 [0];
		stage.normalNum = 0;
		stage.mediumHardNum = 3;
		stage.numNeedToPetrol = 100;
		// Only the medium-hard quota of 3 is set, and numNeedToPetrol 100 keeps petrol cars out of
		// the first twenty.
		stage.normalPercent = stage.mediumPercent = stage.hardPercent = stage.struckPercent = stage.petrolPercent = 0;
		Race ();
		string[] cars = Traffic (20).Select (c => c.name).Where (n => n != "enemy0(Clone)").ToArray ();

		// Each car becomes a letter, '9' for enemy9 and 'm' for the others, so runs show in the
		// string. With a quota of 3, 'mmm9mmm9' passes and 'mmmm9' fails.
		string kinds = string.Concat (cars.Select (n => n == "enemy9(Clone)" ? "9" : "m"));
		Assert.All (cars, n => Assert.Contains (n, new[] { "enemy1(Clone)", "enemy2(Clone)", "enemy4(Clone)", "enemy5(Clone)", "enemy9(Clone)" }));
		Assert.DoesNotContain ("mmmm", kinds);
		Assert.Contains ("m", kinds);
		Assert.Contains ("9", kinds);
	}

	[Fact]
	public void TheCarWaitsForTheStartSoundThenSpeedsUpAndSteersByTiltOnTheRoad ()
	{
		Race ();
		AudioSource[] sounds = Sounds ("player");
		Do ("wait 2");
		// The first player sound plays through the start wait and speed stays 0; by 3.5 s that
		// sound has stopped and the second one plays.
		Assert.Equal (0, CarParams.speed);
		Assert.True (sounds [0].isPlaying);
		Do ("wait 1.5");
		Assert.False (sounds [0].isPlaying);
		Assert.True (sounds [1].isPlaying);

		Do ("tilt 1");
		List<float> speeds = new List<float> ();
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Frame ();
			speeds.Add (CarParams.speed);
		}
		// Tilt 1 held for 300 frames must bring speed exactly to MAX_SPEED and the car to x 1.65,
		// the right bound that DistanceAndRange reports; tilt -1 takes it to the left bound,
		// -1.11.
		Assert.Equal (CarParams.MAX_SPEED, speeds.Max ());
		Assert.Equal (1.65f, Obj ("player").transform.localPosition.x);
		Do ("tilt -1", "wait 2");
		Assert.Equal (-1.11f, Obj ("player").transform.localPosition.x);
	}

	[Fact]
	public void InTouchModeTheCarSteersTowardsThePointerHeld ()
	{
		Do ("click touchBt");
		Race ();
		// In touch mode the held pointer wins over tilt: holding at -3 with tilt 1 still takes the
		// car to the left bound.
		Do ("wait 3.5", "tilt 1", "hold -3", "wait 2");
		Assert.Equal (-1.11f, Obj ("player").transform.localPosition.x);
		Do ("release", "hold 3", "wait 0.2");
		// After only 0.2 s towards 3 the car is still between -1 and -0.4, and half a second after
		// release it is still in that range.
		Assert.InRange (Obj ("player").transform.localPosition.x, -1f, -0.4f);
		Do ("release", "wait 0.5");
		Assert.InRange (Obj ("player").transform.localPosition.x, -1f, -0.4f);
	}

	[Fact]
	public void CarsMoveAtTheRoadsSpeedLessTheirOwnLeaveOffScreenAndCrashIntoThePlayer ()
	{
		Race ();
		Do ("wait 6");
		GameObject car = OneCar (Cars () [0].name, 1.5f, 0);
		Engine.Frame ();
		// After one frame y equals (own speed minus road speed) times FRAME_TIME. If own speed
		// were 10, road speed 18 and a frame 0.02 s, the car would fall back 0.16.
		Assert.Equal ((car.GetComponent<EnemyController1> ().speed - CarParams.speed) * Engine.FRAME_TIME, car.transform.localPosition.y, 4);

		// The flag is cleared first, so that it can only be set by this crash.
		GameParams.playerHasCrash = false;
		car.transform.localPosition = Obj ("player").transform.localPosition;
		Engine.Frame ();
		// Unity overloads == so that a destroyed object compares equal to null.
		Assert.True (car == null);
		Assert.True (GameParams.playerHasCrash);
		// The crash stops the road and plays the controller's first sound, and half a second later
		// speed is rising again.
		Assert.Equal (0, CarParams.speed);
		Assert.True (Sounds ("GameController") [0].isPlaying);
		Do ("wait 0.5");
		Assert.True (CarParams.speed > 0);

		// A car at y -7 is gone within one frame.
		car = OneCar (Cars () [0].name, 1.5f, -7);
		Engine.Frame ();
		Assert.True (car == null);
	}

	[Fact]
	public void TouchingAPetrolCarAddsFuel ()
	{
		// With numNeedToPetrol 0, petrol cars come from the start, and the loop waits up to 3000
		// frames for one.
		GameParams.round0 [0].numNeedToPetrol = 0;
		Race ();
		for (int frame = 0; frame < 3000 && Obj ("enemy8(Clone)") == null; frame++)
			Engine.Frame ();
		GameParams.playerHasCrash = false;
		int fuel = GameParams.seconds;
		GameObject car = OneCar ("enemy8(Clone)", 0, -3.5f);
		Engine.Frame ();
		Assert.True (car == null);
		// Fuel gains 20, or shows 19 if a second of countdown ran out in the same frame, and no
		// crash is recorded.
		Assert.InRange (GameParams.seconds, fuel + 19, fuel + 20);
		Assert.False (GameParams.playerHasCrash);
	}

	[Fact]
	public void FuelCountsDownWarnsBelowTenAndEndsTheGameAtZero ()
	{
		Race ();
		Do ("wait 3");
		// The range allows for the moment the countdown began.
		Assert.InRange (GameParams.seconds, 96, 98);
		Assert.Equal ("" + GameParams.seconds, Text ("timeText"));

		GameParams.seconds = 10;
		Do ("wait 1.1");
		Assert.Equal ("" + GameParams.seconds, Text ("timeText"));
		// Once fuel is under ten, the controller's second sound plays and the text's blue becomes
		// 213/255.
		Assert.True (Sounds ("GameController") [1].isPlaying);
		Assert.Equal (213f / 255, Obj ("timeText").GetComponent<TextMesh> ().color.b, 3);

		// The harness GameOver sets fuel to 1 and waits 1.2 s, so the count reaches 0 and time
		// stops with timeScale 0.
		GameOver ();
		Assert.True (GameParams.isGameOver);
		Assert.True (Shows ("gameoverText"));
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void TheSupermanBonusComesOnceAStageAt80PercentWithNoCrash ()
	{
		Race ();
		Do ("wait 4");
		GameParams.playerHasCrash = true;
		GameParams.S = 0.85f * GameParams.S_TO_PASS;
		Engine.Frame ();
		// With a crash recorded, 85% of S_TO_PASS pays nothing; once the flag is cleared, the very
		// next frame pays 1000, so the check runs every frame.
		Assert.Equal (0, GameParams.score);

		GameParams.playerHasCrash = false;
		Engine.Frame ();
		Assert.Equal (1000, GameParams.score);
		Assert.True (Shows ("superman"));
		Assert.True (Sounds ("GameController") [5].isPlaying);
		Do ("wait 2.2");
		Assert.False (Shows ("superman"));
		Assert.True (Shows ("supermanText"));
		// After 2.2 s the picture gives way to its text and the score is still 1000, so the bonus
		// is not paid twice in a stage.
		Assert.Equal (1000, GameParams.score);
	}

	[Fact]
	public void BackPausesContinueResumesAndBackClosesTheRewardLayerOrExitsAfterGameOver ()
	{
		Race ();
		Do ("wait 4", "back");
		AudioSource engine = Sounds ("player") [1];
		Assert.True (Shows ("pauseLayer") && Shows ("continueBt"));
		Assert.False (engine.isPlaying);
		int fuel = GameParams.seconds;
		float s = GameParams.S;
		Do ("wait 2");
		// While paused, two seconds change neither fuel nor S.
		Assert.Equal (fuel, GameParams.seconds);
		Assert.Equal (s, GameParams.S);

		// A press that slips off a button is dropped: a later press elsewhere released on it fires nothing.
		void Touch (Vector3 at, bool down)
		{
			// Each touch sets the input fields directly and runs one frame.
			Input.mousePosition = Program.ToScreen (at);
			Input.mouseDown = down;
			Input.mouseUp = !down;
			Engine.Frame ();
		}
		Vector3 continueAt = Obj ("continueBt").transform.position, empty = new Vector3 (0, -5, 0);
		Touch (continueAt, true);
		Touch (empty, false);
		Touch (empty, true);
		Touch (continueAt, false);
		Assert.True (Shows ("pauseLayer"));

		// Back with the reward layer open closes only that layer and leaves the pause layer.
		Do ("click addCoinBt", "back");
		Assert.False (Shows ("rewardLayer"));
		Assert.True (Shows ("pauseLayer"));
		Do ("click continueBt");
		Assert.False (Shows ("pauseLayer"));
		Assert.Equal (1, Time.timeScale);
		Assert.True (engine.isPlaying);

		GameOver ();
		Do ("back", "wait 0.1");
		// After game over, Back goes to the title scene.
		Assert.Equal (GameParams.HOME_SCENE, Application.loadedLevel);
	}

	[Fact]
	public void GameOverShowsTheScoreAndTheBestSavedWhenBeaten ()
	{
		GameParams.bestScore = 500;
		Race ();
		GameParams.score = 1234;
		GameOver ();
		// 1234 beats the best of 500, so both texts show it padded to six digits, it is saved, and
		// the first save-me price is 5.
		Assert.Equal ("001234", Text ("scoreText"));
		Assert.Equal ("001234", Text ("bestText"));
		Assert.Equal (1234, PlayerPrefs.GetInt ("bestScore", 0));
		Assert.Equal ("5", Text ("saveMeCoinText"));
		Assert.True (Sounds ("GameController") [3].isPlaying);
	}

	[Fact]
	public void SaveMeNeedsTheCoinsThenPaysAndTheRaceGoesOn ()
	{
		Race ();
		GameOver ();
		Do ("click saveMeBt");
		// With no coins, save-me shows a notice and the game stays over.
		Assert.Equal ("Not enough coins! Please \"Add coin\"", Text ("noticeText"));
		Assert.True (GameParams.isGameOver);

		GameParams.coin = 12;
		Do ("click saveMeBt");
		// With 12 coins, save-me costs 5 and leaves 7 saved; fuel restarts, with 33 or 34 left
		// after 1.1 s, and the fuel text is white again.
		Assert.Equal (7, PlayerPrefs.GetInt ("coin", 0));
		Assert.False (GameParams.isGameOver);
		Assert.False (Shows ("pauseLayer"));
		Do ("wait 1.1");
		Assert.InRange (GameParams.seconds, 33, 34);
		Assert.Equal ("" + GameParams.seconds, Text ("timeText"));
		Assert.Equal (Color.white, Obj ("timeText").GetComponent<TextMesh> ().color);
	}

	[Fact]
	public void TheSaveMePriceDoublesEachTime ()
	{
		Race ();
		GameParams.coin = 100;
		GameOver ();
		Do ("click saveMeBt");
		GameOver ();
		// The price doubles with each save: 5, then 10, then 20, and 100 minus 5 and 10 leaves 85.
		Assert.Equal ("10", Text ("saveMeCoinText"));
		Do ("click saveMeBt");
		GameOver ();
		Assert.Equal ("20", Text ("saveMeCoinText"));
		Assert.Equal (85, GameParams.coin);
	}

	[Fact]
	public void AgainRestartsTheRaceAndExitReturnsToTheTitleWithTheFiguresReset ()
	{
		Race ();
		GameParams.score = 50;
		// MAX_SPEED is raised so that the test can see Again put it back to 18.
		CarParams.MAX_SPEED = 19;
		GameOver ();
		Do ("click againBt", "wait 0.1");
		Assert.Equal (GameParams.GAME_SCENE, Application.loadedLevel);
		Assert.False (Shows ("pauseLayer"));
		Assert.Equal (0, GameParams.score);
		Assert.Equal (100, GameParams.seconds);
		Assert.Equal (18, CarParams.MAX_SPEED);
		Assert.Equal (1, Time.timeScale);

		GameParams.score = 50;
		// Exit from the pause layer also resets the score and time scale.
		Do ("back", "click exitBt", "wait 0.1");
		Assert.Equal (GameParams.HOME_SCENE, Application.loadedLevel);
		Assert.Equal (0, GameParams.score);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void TheRaceRewardLayerPaysForVideosShowsInviteNoticesAndCloses ()
	{
		Race ();
		Do ("back", "click addCoinBt");
		Assert.True (Shows ("rewardLayer"));
		// The wait of 2.1 s lets a video become ready, and one video pays 5 coins.
		Do ("wait 2.1", "click rewardVideoBt");
		Assert.Equal (5, PlayerPrefs.GetInt ("coin", 0));
		Assert.Equal ("Video completed. 5 coins added!", Text ("rewardNoticeText"));
		Assert.True (Shows ("rewardNoticeObj"));

		// With no FB_ACCOUNT set, the invite's login fails.
		Do ("click rewardFbInviteBt", "wait 1.5");
		Assert.Equal ("Facebook login failed!", Text ("rewardNoticeText"));
		Do ("click rewardCloseBt");
		Assert.False (Shows ("rewardLayer"));
		Assert.True (Shows ("pauseLayer"));
	}

	[Fact]
	public void ThePublicCallsGiveMovesBoundsSoundGameOverAndParsedReplies ()
	{
		GameController game = Race ();
		// The move's x has the opposite sign to its argument, with a size from 0.75 to 1.9.
		Assert.InRange (game.TargetDistanceMove (-1).x, 0.75f, 1.9f);
		Assert.InRange (game.TargetDistanceMove (2).x, -1.9f, -0.75f);
		Vector3 range = game.DistanceAndRange (0);
		// DistanceAndRange carries the steering bounds in y and z.
		Assert.Equal ((-1.11f, 1.65f), (range.y, range.z));

		game.BoomPlayer ();
		Assert.True (Sounds ("GameController") [0].isPlaying);
		// An empty reply gives null, and a JSON object gives a node indexed by key.
		Assert.Null (game.ProcessDataFromServer (""));
		Assert.True (game.ProcessDataFromServer ("{\"is_logged_in\":true}") ["is_logged_in"].AsBool);
		game.GameOver ();
		Assert.True (GameParams.isGameOver);
		Assert.True (Shows ("gameoverText"));
	}
}
