using UnityEngine;

public class EnemyController1 : MonoBehaviour
{
	// Set on each car prefab: its own speed, and the fuel a petrol car gives (0 on other cars)
	public float speed;
	public int fuel;

	private GameController gameController;
	private GameObject player;

	// Below the bottom of the screen, or above the highest place a car is spawned, a car is gone.
	private static float MIN_Y = -6f;
	private static float MAX_Y = 9f;

	public void Referrer(GameController gameController, GameObject player)
	{
		this.gameController = gameController;
		this.player = player;
	}

	void Update()
	{
		transform.Translate (0, (speed - CarParams.speed) * Time.deltaTime, 0);

		if (transform.localPosition.y < MIN_Y || transform.localPosition.y > MAX_Y)
		{
			Destroy (gameObject);
			return;
		}

		if (player == null || !TouchPlayer ())
		{
			return;
		}

		if (fuel > 0)
		{
			GameParams.seconds += fuel;
		}
		else
		{
			gameController.BoomPlayer ();
			GameParams.playerHasCrash = true;
			CarParams.speed = 0;
		}
		Destroy (gameObject);
	}

	private bool TouchPlayer()
	{
		Vector3 a = transform.localPosition;
		Vector3 b = player.transform.localPosition;
		Vector2 sizeA = GetComponent<BoxCollider2D> ().size;
		Vector2 sizeB = player.GetComponent<BoxCollider2D> ().size;
		return Mathf.Abs (a.x - b.x) < (sizeA.x + sizeB.x) / 2 && Mathf.Abs (a.y - b.y) < (sizeA.y + sizeB.y) / 2;
	}
}
