// Plays the engine's part for the game's two scenes, and no more: builds each scene as the editor
// would, runs the frames, takes one command a line and prints the screen as text.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	// The objects on a layer, its first name, are its children and show and hide with it.
	static string[] HOME_LAYERS = {
		"exitDialog yesBt noBt",
		"rewardLayer rewardVideoBt rewardFbInviteBt rewardCloseBt rewardVideoIcon rewardCoinLayer rewardWaitingText",
		"noticeObj noticeText noticeBorder"
	};
	static string[] HOME_HIDDEN = { "exitDialog", "rewardLayer", "noticeObj" };
	static string[] RACE_LAYERS = {
		"pauseLayer continueBt exitBt againBt saveMeBt addCoinBt pauseText gameoverText totalCoinText saveMeCoinText noticeObj scoreObj pauseBg",
		"scoreObj scoreText bestText",
		"noticeObj noticeText noticeBorder",
		"rewardLayer rewardVideoBt rewardFbInviteBt rewardCloseBt rewardVideoIcon rewardCoinLayer rewardWaitingText rewardNoticeObj",
		"rewardNoticeObj rewardNoticeBorder rewardNoticeText"
	};
	static string[] RACE_HIDDEN = {
		"pauseLayer", "noticeObj", "rewardLayer", "rewardNoticeObj", "one2two", "two2three", "three2four", "four2one",
		"two1", "two2", "three1", "three2", "four1", "four2", "superman", "supermanText"
	};

	static string[] ROAD_PIECES = { "one1", "one2", "two1", "two2", "three1", "three2", "four1", "four2", "one2two", "two2three", "three2four", "four2one" };

	// The car prefabs' own speeds: normal 0 and 3, medium 1 and 4, hard 2 and 5, trucks 6 and 7,
	// petrol 8, and 9.
	static float[] CAR_SPEEDS = { 8, 10, 12, 8, 10, 12, 6, 6, 8, 9 };
	static int PETROL_FUEL = 20;
	static Vector2 CAR_SIZE = new Vector2 (0.45f, 0.9f);

	public static void Main ()
	{
		Start ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null)
			Command (line);
	}

	public static void Start ()
	{
		Engine.scenes [GameParams.HOME_SCENE] = BuildHome;
		Engine.scenes [GameParams.GAME_SCENE] = BuildRace;
		Application.LoadLevel (GameParams.HOME_SCENE);
		Engine.Frame ();
	}

	static void BuildHome ()
	{
		GameObject home = new GameObject ("HomeController");
		home.AddComponent<AudioSource> ();
		Fill (home.AddComponent<HomeController> (), HOME_LAYERS, HOME_HIDDEN);
	}

	static void BuildRace ()
	{
		GameObject race = new GameObject ("GameController");
		// boom, petrol low, pass round, game over, click, superman
		for (int i = 0; i < 6; i++)
			race.AddComponent<AudioSource> ();
		GameController game = race.AddComponent<GameController> ();
		Fill (game, RACE_LAYERS, RACE_HIDDEN);

		// The road pieces stand in a column, the first two Y_DISTANCE apart.
		foreach (string piece in ROAD_PIECES)
			Find (piece).transform.localPosition = new Vector3 (0, piece == "one2" ? GameParams.Y_DISTANCE : 0, 0);
		game.player.transform.localPosition = new Vector3 (0, -3.5f, -1);
		game.player.GetComponent<BoxCollider2D> ().size = CAR_SIZE;
		// the start sound, then the engine
		game.player.AddComponent<AudioSource> ();
		game.player.AddComponent<AudioSource> ();
		game.player.AddComponent<PlayerController> ().gameController = game;

		// Prefabs stay out of the scene; Instantiate copies them in.
		Engine.objects.Remove (game.passRoundText);
		game.enemys = new GameObject[CAR_SPEEDS.Length];
		for (int i = 0; i < CAR_SPEEDS.Length; i++)
		{
			game.enemys [i] = Thing ("enemy" + i, 0);
			game.enemys [i].GetComponent<BoxCollider2D> ().size = CAR_SIZE;
			EnemyController1 car = game.enemys [i].AddComponent<EnemyController1> ();
			car.speed = CAR_SPEEDS [i];
			car.fuel = i == 8 ? PETROL_FUEL : 0;
			Engine.objects.Remove (game.enemys [i]);
		}
	}

	// Fills each public GameObject field with an object of its name, each at its own place on a
	// grid, and each Sprite field with a sprite of its name.
	static void Fill (MonoBehaviour controller, string[] layers, string[] hidden)
	{
		int place = 0;
		foreach (FieldInfo field in controller.GetType ().GetFields ())
		{
			if (field.FieldType == typeof (GameObject))
				field.SetValue (controller, Thing (field.Name, place++));
			else if (field.FieldType == typeof (Sprite))
				field.SetValue (controller, new Sprite { name = field.Name });
		}
		foreach (string layer in layers)
		{
			string[] names = layer.Split (' ');
			Transform parent = Find (names [0]).transform;
			parent.localPosition = Vector3.zero;
			for (int i = 1; i < names.Length; i++)
				Find (names [i]).transform.parent = parent;
		}
		foreach (string name in hidden)
			Find (name).SetActive (false);
	}

	static GameObject Thing (string name, int place)
	{
		GameObject obj = new GameObject (name);
		obj.AddComponent<TextMesh> ();
		obj.AddComponent<SpriteRenderer> ();
		obj.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);
		obj.transform.localPosition = new Vector3 (place % 8 - 3.5f, 4 - place / 8, 0);
		return obj;
	}

	static GameObject Find (string name)
	{
		return Engine.objects.Find (obj => obj.name == name);
	}

	public static void Command (string line)
	{
		string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		float value = 0;
		if (words.Length > 1)
			float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);

		switch (words [0])
		{
		case "click":
			Click (words.Length > 1 ? words [1] : "");
			break;
		case "back":
			Input.keyDown = KeyCode.Escape;
			Engine.Frame ();
			break;
		case "wait":
			for (int i = 0; i < Math.Round (value / Engine.FRAME_TIME) && !Engine.quit; i++)
				Engine.Frame ();
			break;
		case "tilt":
			Input.acceleration = new Vector3 (value, 0, 0);
			break;
		case "hold":
			Input.mousePosition = ToScreen (new Vector3 (value, 0, 0));
			Input.mouseHeld = true;
			break;
		case "release":
			Input.mouseHeld = false;
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("Commands: click NAME, back, wait SECONDS, tilt X, hold X, release, show");
			break;
		}
	}

	// Presses the pointer on the object, and releases it at the next frame.
	static void Click (string name)
	{
		GameObject target = Find (name);
		if (target == null)
		{
			Console.WriteLine ("No object is named " + name);
			return;
		}
		Input.mousePosition = ToScreen (target.transform.position);
		Input.mouseDown = true;
		Engine.Frame ();
		Input.mouseUp = true;
		Engine.Frame ();
	}

	public static Vector3 ToScreen (Vector3 world)
	{
		float unit = Screen.height / (2 * Camera.main.orthographicSize);
		return new Vector3 (world.x * unit + Screen.width / 2f, world.y * unit + Screen.height / 2f, 0);
	}

	static void Show ()
	{
		Console.WriteLine ("Scene " + Application.loadedLevel + (Time.timeScale == 0 ? " (paused)" : ""));
		foreach (GameObject obj in Engine.objects)
		{
			if (!obj.activeInHierarchy)
				continue;
			Vector3 p = obj.transform.position;
			string line = string.Format (CultureInfo.InvariantCulture, "  {0} ({1:0.00}, {2:0.00})", obj.name, p.x, p.y);
			TextMesh text = obj.GetComponent<TextMesh> ();
			if (text != null && text.text != "")
				line += " \"" + text.text + "\"" + Colour (text.color);
			SpriteRenderer sprite = obj.GetComponent<SpriteRenderer> ();
			if (sprite != null && sprite.sprite != null)
				line += " [" + sprite.sprite.name + "]";
			if (sprite != null)
				line += Colour (sprite.color);
			Console.WriteLine (line);
		}
	}

	static string Colour (Color c)
	{
		if (c.r == 1 && c.g == 1 && c.b == 1)
			return "";
		return string.Format (CultureInfo.InvariantCulture, " colour {0:0.00},{1:0.00},{2:0.00}", c.r, c.g, c.b);
	}
}
