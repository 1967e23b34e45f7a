using UnityEngine;

// The traffic of one stage, read by GameController.RandomEnemy: the quotas of normal and of medium
// or hard cars that take turns, how many cars come before a petrol car, and the chance of each kind
// once both quotas are met (what the percents leave over goes to car 9).
public class RoundParams
{
	public int normalNum;
	public int mediumHardNum;
	public int numNeedToPetrol;
	public float normalPercent;
	public float mediumPercent;
	public float hardPercent;
	public float struckPercent;
	public float petrolPercent;

	public RoundParams(int normalNum, int mediumHardNum, int numNeedToPetrol, float normalPercent, float mediumPercent, float hardPercent, float struckPercent, float petrolPercent)
	{
		this.normalNum = normalNum;
		this.mediumHardNum = mediumHardNum;
		this.numNeedToPetrol = numNeedToPetrol;
		this.normalPercent = normalPercent;
		this.mediumPercent = mediumPercent;
		this.hardPercent = hardPercent;
		this.struckPercent = struckPercent;
		this.petrolPercent = petrolPercent;
	}
}
