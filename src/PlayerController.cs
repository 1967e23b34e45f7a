using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
	public GameController gameController;

	private AudioSource startSound;
	private AudioSource engineSound;

	// The car waits while the start sound plays, then speeds up at ACCELERATION units a second.
	private static float START_SOUND_TIME = 3f;
	private static float ACCELERATION = 6f;
	private static float STEER_SPEED = 3f;

	void Start()
	{
		// The start sound comes first on this object, then the engine.
		AudioSource[] audioSources = GetComponents<AudioSource> ();
		startSound = audioSources [0];
		engineSound = audioSources [1];

		CarParams.speed = 0;
		PlayStartSound ();
		StartCountDown ();
		StartCoroutine (WaitStartSound ());
	}

	IEnumerator WaitStartSound()
	{
		yield return new WaitForSeconds (START_SOUND_TIME);
		GameParams.finishStartSound = true;
		StopStartSound ();
		PlayEngineSound ();
	}

	void Update()
	{
		if (!GameParams.finishStartSound)
		{
			return;
		}

		CarParams.speed += ACCELERATION * Time.deltaTime;
		if (CarParams.speed > CarParams.MAX_SPEED)
		{
			CarParams.speed = CarParams.MAX_SPEED;
		}

		float x = transform.localPosition.x;
		if (GameParams.controlType == GameParams.TILT)
		{
			x += Input.acceleration.x * STEER_SPEED * Time.deltaTime;
		}
		else if (Input.GetMouseButton (0))
		{
			// Holding left or right of the car steers it that way.
			float touchX = Camera.main.ScreenToWorldPoint (Input.mousePosition).x;
			if (touchX < x)
				x -= STEER_SPEED * Time.deltaTime;
			else if (touchX > x)
				x += STEER_SPEED * Time.deltaTime;
		}

		// The y and z of DistanceAndRange are the road's left and right bounds.
		Vector3 range = gameController.DistanceAndRange (x);
		if (x < range.y)
			x = range.y;
		if (x > range.z)
			x = range.z;
		transform.localPosition = new Vector3 (x, transform.localPosition.y, transform.localPosition.z);
	}

	public void AddScore(int score)
	{
		GameParams.score += score;
	}

	public void StartCountDown()
	{
		StartCoroutine (CountDown ());
	}

	// One second of fuel goes for each second of game time, so it waits while the game is paused.
	IEnumerator CountDown()
	{
		TextMesh timeText = gameController.timeText.GetComponent<TextMesh> ();
		timeText.text = "" + GameParams.seconds;
		while (GameParams.seconds > 0)
		{
			yield return new WaitForSeconds (1);
			GameParams.seconds --;
			timeText.text = "" + GameParams.seconds;
		}
		gameController.GameOver ();
	}

	public void PlayEngineSound()
	{
		if (GameParams.finishStartSound)
			GameParams.PlaySound (engineSound, 0);
	}

	public void StopEngineSound()
	{
		engineSound.Stop ();
	}

	public void PlayStartSound()
	{
		if (!GameParams.finishStartSound)
			GameParams.PlaySound (startSound, 0);
	}

	public void StopStartSound()
	{
		startSound.Stop ();
	}
}
