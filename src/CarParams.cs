using UnityEngine;

public class CarParams
{
	// The player's speed in world units a second; the road scrolls at it.
	public static float speed;

	// 18 at the start of a race, one more for each loop of the four stages.
	public static float MAX_SPEED = 18;
}
