/*
 * Runs one play session of a vertically scrolling road game. Each frame it moves two map segments
 * down, adds the distance to the shared progress total, spawns enemy cars above the last one, and
 * warns when the time counter runs low. Map segments are recycled in leapfrog fashion: when the
 * tail segment drops below a threshold, a segment is placed above it and the head and tail roles
 * rotate, with a transition segment inserted after each stage change. The pause and game-over
 * layer, and a reward layer above it, use a press-then-release 2D raycast that dispatches to
 * handlers for pausing, resuming, reloading scenes, buying a continue, and earning coins from
 * rewarded video ads or Facebook app invites. Most progress state sits in static GameParams and
 * CarParams fields that outlive scene loads, so the handlers reset those fields before they load a
 * scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using SimpleJSON;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Paired segments for each map section. MapUpdate alternates the two segments of the current
	/// section, and Start begins with one1 as head and one2 as tail.
	/// </summary>
	public GameObject one1;
	public GameObject one2;

	public GameObject two1;
	public GameObject two2;

	public GameObject three1;
	public GameObject three2;

	public GameObject four1;
	public GameObject four2;

	/// <summary>
	/// Transition segments. MoveToRound2/3/4/1 each insert one once after a stage change, and
	/// MapUpdate then brings in the next section's pair behind it.
	/// </summary>
	public GameObject one2two;
	public GameObject two2three;
	public GameObject three2four;
	public GameObject four2one;

	/// <summary>
	/// Besides holding the pause and game-over UI, this layer gates CheckBtClick: no button reacts
	/// to presses while it is inactive.
	/// </summary>
	public GameObject pauseLayer;
	public GameObject continueBt;
	public GameObject exitBt;
	public GameObject againBt;
	public GameObject saveMeBt;
	public GameObject addCoinBt;
	public GameObject pauseText;
	public GameObject gameoverText;
	public GameObject timeText;
	public GameObject scoreText;
	public GameObject bestText;
	public GameObject totalCoinText;
	public GameObject saveMeCoinText;
	public GameObject noticeText;

	public GameObject player;
	public GameObject miniCar;
	public GameObject noticeObj;
	public GameObject noticeBorder;
	public GameObject scoreObj;

	public GameObject pauseBg;

	/// <summary>
	/// Prefabs indexed by RandomEnemy, which returns values 0 to 9, so the array needs at least ten
	/// entries. Index 0 is always used for the very first car.
	/// </summary>
	public GameObject[] enemys;

	public GameObject passRoundText;

	public GameObject superman;
	public GameObject supermanText;

	/// <summary>
	/// Rest positions captured in Start (exitPos and addCoinPos are recaptured in ShowPauseLayer)
	/// so that mouse-up can undo the pressed-down offset.
	/// </summary>
	private Vector3 continuePos;
	private Vector3 exitPos;
	private Vector3 againPos;
	private Vector3 saveMePos;
	private Vector3 addCoinPos;

	/// <summary>
	/// The button pressed on mouse-down. A release fires a handler only if it lands on this same
	/// object.
	/// </summary>
	private GameObject selectedObj;

	private bool canMove = true;
	private GameObject maphead;
	private GameObject maptail;
	/// <summary>
	/// Newest spawned enemy, and the reference point for spacing the next spawns. Unity's == null
	/// holds both before the first spawn and after this object is destroyed, and either case
	/// triggers a fresh first spawn.
	/// </summary>
	private GameObject lastEnemy;
	/// <summary>
	/// Counts completed four-stage cycles. Each round shrinks the enemy spacing by 0.1.
	/// </summary>
	private int round;
	/// <summary>
	/// Current stage, 0 to 3, advanced in UpdateMiniCar and wrapped back to 0 after 3.
	/// </summary>
	private int stage;

	/// <summary>
	/// Spawn parameters for the current stage, taken from roundList[stage] when a transition
	/// segment is inserted. roundList starts as GameParams.round0 and switches to round1 after the
	/// first full cycle.
	/// </summary>
	private RoundParams roundParams;
	private RoundParams[] roundList;

	private AudioSource boomSound;
	private AudioSource petrolLowSound;
	private AudioSource passRoundSound;
	private AudioSource gameoverSound;
	private AudioSource clickSound;
	private AudioSource supermanSound;

	/// <summary>
	/// Set when a stage is passed and consumed by the next map recycle, which inserts a transition
	/// segment instead of a normal one.
	/// </summary>
	private bool changedStage;

	/// <summary>
	/// Number of continues bought this session. The price is 5 * 2^saveMeCount coins, and the field
	/// resets only when the scene reloads.
	/// </summary>
	private int saveMeCount;

	private static float PASS_ROUND_Y = -1.81f;
	
	/// <summary>
	/// Per-stage quota counters that RandomEnemy compares against roundParams; numNeedToPetrol
	/// counts picks since index 8 was last forced.
	/// </summary>
	private int normalNum;
	private int mediumAndHardNum;
	private int numNeedToPetrol;

	//Video reward
	public GameObject rewardLayer;
	public GameObject rewardVideoBt;
	public GameObject rewardFbInviteBt;
	public GameObject rewardCloseBt;
	public GameObject rewardVideoIcon;
	public GameObject rewardCoinLayer;
	public GameObject rewardWaitingText;
	public GameObject rewardNoticeObj;
	public GameObject rewardNoticeBorder;
	public GameObject rewardNoticeText;

	/// <summary>
	/// Rest positions of the reward layer buttons, restored on every mouse-up just like the pause
	/// layer buttons.
	/// </summary>
	private Vector3 rewardVideoPos;
	private Vector3 rewardFbInvitePos;
	private Vector3 rewardClosePos;

	/// <summary>
	/// Tints that show whether the video reward button can be used; UpdateVideoRewardBt applies
	/// them each frame.
	/// </summary>
	private static Color REWARD_ACTIVE_BT_COLOR = new Color(1, 203f/255, 68f/255);
	private static Color REWARD_DEACTIVE_BT_COLOR = new Color(69f/255, 69f/255, 69f/255);

	/// <summary>
	/// Holds the raw text of the most recent Facebook login result.
	/// </summary>
	protected string lastResponse = string.Empty;

	/// <summary>
	/// Requires at least six AudioSource components on this GameObject, in the order boom, low
	/// time, stage passed, game over, click, bonus fly; fewer than six throws when the array is
	/// indexed.
	/// </summary>
	void Start()
	{
		maphead = one1;
		maptail = one2;
		continuePos = continueBt.transform.localPosition;
		exitPos = exitBt.transform.localPosition;
		againPos = againBt.transform.localPosition;
		saveMePos = saveMeBt.transform.localPosition;
		addCoinPos = addCoinBt.transform.localPosition;
		rewardClosePos = rewardCloseBt.transform.localPosition;
		rewardVideoPos = rewardVideoBt.transform.localPosition;
		rewardFbInvitePos = rewardFbInviteBt.transform.localPosition;

		AudioSource[] audioSources = GetComponents<AudioSource> ();
		boomSound = audioSources [0];
		petrolLowSound = audioSources [1];
		passRoundSound = audioSources [2];
		gameoverSound = audioSources [3];
		clickSound = audioSources [4];
		supermanSound = audioSources [5];

		// The session starts on the first parameter table, and roundParams begins at its stage 0
		// entry.
		roundList = GameParams.round0;

		roundParams = roundList [0];
	}

	void Update()
	{
		// Escape is handled first and ends the frame, so a back press never also counts as a click
		// in the same frame.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackClick();
			return;
		}

		// Button handling runs before the player check, so the menus keep working even while
		// player is unassigned.
		CheckBtClick ();

		//for controller between two scene
		if (player == null)
		{
			return;
		}

		// MapUpdate runs before GenEnemy so that spawning sees the tail segment chosen in this
		// frame.
		MapUpdate ();
		GenEnemy ();
		AnnounceLowPetrol ();
		UpdateVideoRewardBt ();
	}

	/// <summary>
	/// Two-phase button press. On mouse-down, the first matching button under the pointer is nudged
	/// down-right and remembered. On mouse-up, every button goes back to its saved position and the
	/// handler fires only if the release is over the remembered button. While the reward layer is
	/// open, only its three buttons accept presses, so pause-layer buttons underneath it cannot be
	/// selected.
	/// </summary>
	private void CheckBtClick()
	{
		if (!pauseLayer.activeSelf)
		{
			return;
		}

		if (Input.GetMouseButtonDown (0)) 
		{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// A zero-length ray returns every collider at the point; RaycastAll is used because
			// overlapping layers can stack several colliders there.
			RaycastHit2D[] hits = Physics2D.RaycastAll (mousePos, Vector2.zero);

			foreach (RaycastHit2D hit in hits)
			{
				if(hit.collider != null)
				{
					GameObject clickedObj = hit.collider.gameObject;
					if(rewardLayer.activeSelf)
					{
						if (clickedObj== rewardVideoBt || clickedObj == rewardFbInviteBt || clickedObj == rewardCloseBt) 
						{
							selectedObj = clickedObj;
							clickedObj.transform.Translate (new Vector3 (0.02f, -0.02f, 0));
							// Returning on the first match lets only one button be selected, even
							// when colliders overlap.
							return;	
						}
					}
					else
					{
						if (clickedObj == continueBt || clickedObj == exitBt || clickedObj == againBt || clickedObj == saveMeBt || clickedObj == addCoinBt) 
						{
							selectedObj = clickedObj;
							clickedObj.transform.Translate (new Vector3 (0.03f, -0.03f, 0));
							return;	
						}
					}

				}
			}
		}
		else if (Input.GetMouseButtonUp (0)) 
		{
			// Restore buttons position
			continueBt.transform.localPosition = continuePos;
			exitBt.transform.localPosition = exitPos;
			againBt.transform.localPosition = againPos;
			saveMeBt.transform.localPosition = saveMePos;
			addCoinBt.transform.localPosition = addCoinPos;
			rewardCloseBt.transform.localPosition = rewardClosePos;
			rewardFbInviteBt.transform.localPosition = rewardFbInvitePos;
			rewardVideoBt.transform.localPosition = rewardVideoPos;

			// The hit test is repeated at the release point, so dragging off a button before
			// releasing cancels the press.
			Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			RaycastHit2D[] hits = Physics2D.RaycastAll (mousePos, Vector2.zero);
			foreach (RaycastHit2D hit in hits) 
			{
				if (hit.collider != null) 
				{
					if (hit.collider.gameObject == continueBt && selectedObj == continueBt) 
					{
						OnContinueClick ();
						selectedObj = null;
					}
					else if (hit.collider.gameObject == exitBt && selectedObj == exitBt) 
					{
						OnExitClick ();
						selectedObj = null;
					}
					else if (hit.collider.gameObject == againBt && selectedObj == againBt) 
					{
						OnAgainClick ();
						selectedObj = null;
					}
					else if (hit.collider.gameObject == saveMeBt && selectedObj == saveMeBt) 
					{
						OnSaveMeClick();
						selectedObj = null;
					}
					else if (hit.collider.gameObject == addCoinBt && selectedObj == addCoinBt) 
					{
						OnAddCoinClick();
						selectedObj = null;
					}
					else if (hit.collider.gameObject== rewardVideoBt && selectedObj == rewardVideoBt) 
					{
						OnRewardVideoBtClick();
						selectedObj = null;
					}
					else if (hit.collider.gameObject== rewardCloseBt && selectedObj == rewardCloseBt) 
					{
						OnRewardCloseBtClick();
						selectedObj = null;
					}
					else if (hit.collider.gameObject== rewardFbInviteBt && selectedObj == rewardFbInviteBt) 
					{
						OnRewardFbInviteBtClick();
						selectedObj = null;
					}
				}
			}
			// Cleared unconditionally so that a release that hits nothing does not leave a stale
			// selection for the next press.
			selectedObj = null;
		}
	}

	/// <summary>
	/// With no live lastEnemy, it spawns a single index-0 car at y 6.5. Otherwise it waits until
	/// the last enemy has scrolled down to y 3.2 or lower, then spawns two cars stacked above it.
	/// The first gap is random between 3 and 3.2 and the second between 1.5 and 2, each minus 0.1
	/// per round. Example: round 2, last y 3.0, gaps drawn as 3.1 and 1.8 give y 3.0 + 2.9 = 5.9
	/// and then 5.9 + 1.6 = 7.5.
	/// </summary>
	private void GenEnemy()
	{
		if (lastEnemy == null)
		{
			//Generate the first car at start 
			if (maptail == one1 || maptail == one2 || maptail == four2one)
			{
				Vector3 targetPos = new Vector3 (UnityEngine.Random.Range (-0.95f, 1.5f), 6.5f, -2);
				lastEnemy = Instantiate (enemys [0], targetPos, enemys [0].transform.rotation) as GameObject;
				// Each new enemy is handed this controller and the player as soon as it is
				// instantiated.
				lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
			}
			else
			{
				Vector3 targetPos = new Vector3 (UnityEngine.Random.Range (-0.57f, 1.45f), 6.5f, -2);
				lastEnemy = Instantiate (enemys [0], targetPos, enemys [0].transform.rotation) as GameObject;
				lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
			}
		}
		else
		{
			if (lastEnemy.transform.localPosition.y > 3.2f)
			{
				return;
			}

			float yDistance1 = UnityEngine.Random.Range (3, 3.2f) - round * 0.1f;
			float yDistance2 = UnityEngine.Random.Range (1.5f, 2) - round * 0.1f;

			Vector2 rangeX;

			if (maptail == one1 || maptail == one2 || maptail == four2one)
				rangeX = new Vector2(-0.95f, 1.5f);
			else
				rangeX = new Vector2(-0.57f, 1.45f);

			Vector3 targetPos1 = new Vector3 (UnityEngine.Random.Range (rangeX.x, rangeX.y), lastEnemy.transform.localPosition.y + yDistance1, -2);
			GameObject enemyPrefab1 = enemys[RandomEnemy()];
			lastEnemy = Instantiate (enemyPrefab1, targetPos1, enemyPrefab1.transform.rotation) as GameObject;
			// lastEnemy is reassigned before the second spawn, so the second car is placed above
			// the first, and the next batch waits on the higher one.
			lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
			
			Vector3 targetPos2 = new Vector3 (UnityEngine.Random.Range (rangeX.x, rangeX.y), lastEnemy.transform.localPosition.y + yDistance2, -2);
			GameObject enemyPrefab2 = enemys[RandomEnemy()];
			lastEnemy = Instantiate (enemyPrefab2, targetPos2, enemyPrefab2.transform.rotation) as GameObject;
			lastEnemy.GetComponent<EnemyController1>().Referrer(this, player);
		}
	}

	/// <summary>
	/// Called every frame from MapUpdate after S grows. Passing S_TO_PASS advances the stage. After
	/// stage 3 it wraps to 0, increments round, switches to the round1 table and raises MAX_SPEED
	/// by one. It also resets the distance, the time counter and the per-stage flags. roundParams
	/// is not changed here; the MoveToRound methods pick it up when the transition segment appears.
	/// </summary>
	private void UpdateMiniCar()
	{
		if (GameParams.S > GameParams.S_TO_PASS)
		{
			changedStage = true;
			stage ++;
			if (stage == 4)
			{
				stage = 0;
				round ++;
				roundList = GameParams.round1;
				CarParams.MAX_SPEED ++;
			}
			GameParams.S = 0;
			GameParams.seconds = 100;
			GameParams.playerHasCrash = false;
			GameParams.supermanHasFly = false;
		}

		// The mini car's y grows linearly with S from MINI_CAR_START_Y, so it tracks progress
		// through the current stage.
		float miniCarY = GameParams.MINI_CAR_START_Y + GameParams.MINI_DELTA * GameParams.S;
		miniCar.transform.localPosition = new Vector3 (miniCar.transform.localPosition.x, miniCarY, miniCar.transform.localPosition.z);

		// Fires at most once per stage, when S reaches 80% of S_TO_PASS and no crash has been
		// flagged this stage. It awards 1000 points and starts the fly-by animation.
		if (GameParams.S / GameParams.S_TO_PASS >= 0.8f && !GameParams.supermanHasFly && !GameParams.playerHasCrash)
		{
			GameParams.supermanHasFly = true;
			GameParams.PlaySound(supermanSound, 0);
			player.GetComponent<PlayerController>().AddScore(1000);
			StartCoroutine(SupermanFly(2));
		}
	}

	/// <summary>
	/// Moves the object from y -4.25 to 5.17 over overTime seconds; at the halfway point of a
	/// 2-second run it is at y 0.46. Time.time and WaitForSeconds both follow Time.timeScale, so
	/// pausing freezes the animation and the follow-up text delay.
	/// </summary>
	IEnumerator SupermanFly(float overTime)
	{
		superman.SetActive(true);

		float startTime = Time.time;
		float startY = -4.25f;
		float endY = 5.17f;
		while (Time.time < startTime + overTime)
		{
			float newY = Mathf.Lerp(startY, endY, (Time.time - startTime) / overTime);
			superman.transform.localPosition = new Vector3(superman.transform.localPosition.x, newY, superman.transform.localPosition.z);
			yield return null;
		}

		superman.SetActive(false);
		supermanText.SetActive (true);
		yield return new WaitForSeconds(1.5f);
		supermanText.SetActive (false);
	}
	
	/// <summary>
	/// Moves both segments down by speed * deltaTime and adds that distance to S. When the tail
	/// falls to MAP_MIN_Y or below, a pending stage change inserts a transition segment. Otherwise,
	/// a transition segment at tail or head brings in the next section's two segments one recycle
	/// at a time. In every other case, the head is lifted Y_DISTANCE above the tail and the two
	/// swap roles. Trace: one2two becomes the tail, then two1 is placed, then two2, and after that
	/// two1 and two2 leapfrog.
	/// </summary>
	private void MapUpdate()
	{
		
		float distance = CarParams.speed * Time.deltaTime;

		GameParams.S += distance;
		UpdateMiniCar ();

		Vector3 pos = new Vector3 (0, -distance, 0);
		maphead.transform.Translate (pos);
		maptail.transform.Translate (pos);
		
		if (maptail.transform.localPosition.y <= GameParams.MAP_MIN_Y)
		{
			// stage has already been advanced in UpdateMiniCar, so stage 1 here means leaving
			// section one for two, and stage 0 means wrapping from four back to one.
			if(stage == 1 && changedStage)
				MoveToRound2();
			else if(stage == 2 && changedStage)
				MoveToRound3();
			else if(stage == 3 && changedStage)
				MoveToRound4();
			else if(stage == 0 && changedStage)
				MoveToRound1();
			else if (maptail == one2two)
			{
				two1.SetActive(true);
				two1.transform.localPosition = new Vector3(two1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two1.transform.localPosition.z);
				// The old head has scrolled off screen; deactivating it leaves only the two
				// segments in use active.
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = two1;
			}
			else if(maphead == one2two)
			{
				two2.SetActive(true);
				two2.transform.localPosition = new Vector3(two2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two2.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = two2;
			}
			else if (maptail == two2three)
			{
				three1.SetActive(true);
				three1.transform.localPosition = new Vector3(three1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three1.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = three1;
			}
			else if(maphead == two2three)
			{
				three2.SetActive(true);
				three2.transform.localPosition = new Vector3(three2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three2.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = three2;
			}
			else if(maptail == three2four)
			{
				four1.SetActive(true);
				four1.transform.localPosition = new Vector3(four1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four1.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = four1;
			}
			else if(maphead == three2four)
			{
				four2.SetActive(true);
				four2.transform.localPosition = new Vector3(four2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four2.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = four2;
			}
			else if(maptail == four2one)
			{
				one1.SetActive(true);
				one1.transform.localPosition = new Vector3(one1.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one1.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = one1;
			}
			else if(maphead == four2one)
			{
				one2.SetActive(true);
				one2.transform.localPosition = new Vector3(one2.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one2.transform.localPosition.z);
				maphead.SetActive (false);
				
				maphead = maptail;
				maptail = one2;
			}
			else
			{
				// Plain leapfrog within one section: the head moves above the tail, and
				// SwapHeadTail makes it the new tail.
				maphead.transform.localPosition = new Vector3 (maphead.transform.localPosition.x, maptail.transform.localPosition.y+GameParams.Y_DISTANCE, maphead.transform.localPosition.z);
				SwapHeadTail ();
			}
		}
	}

	/// <summary>
	/// Inserts the transition segment above the tail and switches to the new stage's parameters. It
	/// then awards and saves 3 coins and spawns the stage-passed text. It requires roundList to
	/// have at least four entries, since stage ranges over 0 to 3. The three MoveToRound methods
	/// that follow differ only in which transition segment they use.
	/// </summary>
	private void MoveToRound2()
	{
		changedStage = false;
		one2two.SetActive(true);
		one2two.transform.localPosition = new Vector3(one2two.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, one2two.transform.localPosition.z);
		maphead.SetActive (false);
		
		maphead = maptail;
		maptail = one2two;

		roundParams = roundList [stage];

		GameParams.PlaySound (passRoundSound, 0);
		GameParams.coin += 3;
		GameParams.SaveCoin ();

		Instantiate(passRoundText, new Vector3(0, PASS_ROUND_Y, -4), passRoundText.transform.rotation);
	}

	private void MoveToRound3()
	{
		changedStage = false;
		two2three.SetActive(true);
		two2three.transform.localPosition = new Vector3(two2three.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, two2three.transform.localPosition.z);
		maphead.SetActive (false);
		
		maphead = maptail;
		maptail = two2three;

		roundParams = roundList [stage];

		GameParams.PlaySound (passRoundSound, 0);
		GameParams.coin += 3;
		GameParams.SaveCoin ();

		Instantiate(passRoundText, new Vector3(0, PASS_ROUND_Y, -4), passRoundText.transform.rotation);
	}

	private void MoveToRound4()
	{
		changedStage = false;
		three2four.SetActive(true);
		three2four.transform.localPosition = new Vector3(three2four.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, three2four.transform.localPosition.z);
		maphead.SetActive (false);
		
		maphead = maptail;
		maptail = three2four;

		roundParams = roundList [stage];

		GameParams.PlaySound (passRoundSound, 0);
		GameParams.coin += 3;
		GameParams.SaveCoin ();

		Instantiate(passRoundText, new Vector3(0, PASS_ROUND_Y, -4), passRoundText.transform.rotation);
	}

	/// <summary>
	/// Runs when stage has wrapped to 0. By then roundList already points at the round1 table, so
	/// roundParams is read from the new table.
	/// </summary>
	private void MoveToRound1()
	{
		changedStage = false;
		four2one.SetActive(true);
		four2one.transform.localPosition = new Vector3(four2one.transform.localPosition.x, maptail.transform.localPosition.y + GameParams.Y_DISTANCE, four2one.transform.localPosition.z);
		maphead.SetActive (false);
		
		maphead = maptail;
		maptail = four2one;

		roundParams = roundList [stage];

		GameParams.PlaySound (passRoundSound, 0);
		GameParams.coin += 3;
		GameParams.SaveCoin ();

		Instantiate(passRoundText, new Vector3(0, PASS_ROUND_Y, -4), passRoundText.transform.rotation);
	}

	private void SwapHeadTail()
	{
		GameObject temp = maphead;
		maphead = maptail;
		maptail = temp;
	}
		
	/// <summary>
	/// Returns an index into enemys. First, index 8 is forced once the counter reaches
	/// roundParams.numNeedToPetrol: with a limit of 5, calls one to five count up and call six
	/// returns 8 and resets. Next, an unmet normal quota wins on an 80% draw (0 or 3), then an
	/// unmet medium/hard quota on its own 80% draw (1, 2, 4 or 5). Otherwise a single draw rd3 is
	/// tested against cumulative percentages for normal, medium, hard, struck and petrol, and 9 is
	/// returned if all of them fail.
	/// </summary>
	private int RandomEnemy()
	{
		if (numNeedToPetrol >= roundParams.numNeedToPetrol)
		{
			numNeedToPetrol = 0;
			return 8;
		}

		numNeedToPetrol ++;

		float rd1 = UnityEngine.Random.value;
		float rd2 = UnityEngine.Random.value;

		if (normalNum < roundParams.normalNum && rd1 <= 0.8f)
		{
			normalNum ++;
			int randomNum = UnityEngine.Random.Range(0, 2);

			if (randomNum == 0)
				return 0;
			
			return 3;
		}

		if (mediumAndHardNum < roundParams.mediumHardNum && rd2 <= 0.8f)
		{
			mediumAndHardNum ++;

			// A medium/hard pick made after the normal quota is full resets the normal counter,
			// which lets the two quotas take turns.
			if (normalNum >= roundParams.normalNum)
			{
				normalNum = 0;
			}

			int randomNum = UnityEngine.Random.Range(0, 4);

			if (randomNum == 0)
				return 1;

			if (randomNum == 1)
				return 2;

			if (randomNum == 2)
				return 4;

			return 5;
		}
		
		float rd3 = UnityEngine.Random.value;
		float newRate = roundParams.normalPercent;

		// Cumulative test: with normalPercent 0.4 and mediumPercent 0.3, rd3 = 0.55 fails 0.4,
		// passes 0.7, and yields a medium index.
		if (rd3 <= newRate)
		{
			normalNum ++;

			if (mediumAndHardNum >= roundParams.mediumHardNum)
			{
				mediumAndHardNum = 0;
			}
			
			int randomNum = UnityEngine.Random.Range(0, 2);
			
			if (randomNum == 0)
				return 0;
			
			return 3;
		}
		
		newRate += roundParams.mediumPercent;

		if (rd3 <= newRate)
		{
			if (normalNum >= roundParams.normalNum)
			{
				normalNum = 0;
			}

			mediumAndHardNum ++;

			int randomNum = UnityEngine.Random.Range(0, 2);
			
			if (randomNum == 0)
				return 1;
			
			return 4;
		}
		
		newRate += roundParams.hardPercent;

		if (rd3 <= newRate)
		{
			if (normalNum >= roundParams.normalNum)
			{
				normalNum = 0;
			}

			mediumAndHardNum ++;

			int randomNum = UnityEngine.Random.Range(0, 2);
			
			if (randomNum == 0)
				return 2;
			
			return 5;
		}
		
		newRate += roundParams.struckPercent;
		
		// Struck and petrol picks do not count toward either quota, but they still reset any quota
		// that is already full.
		if (rd3 <= newRate)
		{
			if (normalNum >= roundParams.normalNum)
			{
				normalNum = 0;
			}

			if (mediumAndHardNum >= roundParams.mediumHardNum)
			{
				mediumAndHardNum = 0;
			}

			int randomNum = UnityEngine.Random.Range(0, 2);
			
			if (randomNum == 0)
				return 6;
			
			return 7;
		}		
		
		newRate += roundParams.petrolPercent;
		
		if (rd3 <= newRate)
		{
			if (normalNum >= roundParams.normalNum)
			{
				normalNum = 0;
			}

			if (mediumAndHardNum >= roundParams.mediumHardNum)
			{
				mediumAndHardNum = 0;
			}

			return 8;
		}
		
		// Reached when rd3 exceeds the sum of all five percentages; index 9 is the fallback.
		if (normalNum >= roundParams.normalNum)
		{
			normalNum = 0;
		}

		if (mediumAndHardNum >= roundParams.mediumHardNum)
		{
			mediumAndHardNum = 0;
		}

		return 9;
  	}

	/// <summary>
	/// Returns a random horizontal offset that points away from the nearest road edge: positive
	/// when x is at or left of the left threshold, negative at or right of the right one, and of
	/// random sign in between. The y and z components are fixed values. Only a tail of one1 or one2
	/// selects the wider values; every other segment uses the narrower set.
	/// </summary>
	public Vector3 TargetDistanceMove(float x)
	{
		if (maptail == one1 || maptail == one2)
		{
			if (x <= -0.48f)
				return new Vector3(UnityEngine.Random.Range (0.75f, 1.9f), -1.11f, 1.65f);
			
			if (x >= 1.02f)
				return new Vector3(UnityEngine.Random.Range (-1.9f, -0.75f), -1.11f, 1.65f);
			
			int newRD = UnityEngine.Random.Range (0, 2);
			return new Vector3((newRD == 0 ? 1 : -1)*UnityEngine.Random.Range (0.75f, 1.9f), -1.15f, 1.65f);
		}

		if (x <= -0.16f)
			return new Vector3(UnityEngine.Random.Range (0.8f, 1.42f), -0.65f, 1.52f);

		if (x >= 1.08f)
			return new Vector3(UnityEngine.Random.Range (-1.42f, -0.8f), -0.65f, 1.52f);

		int randomNum = UnityEngine.Random.Range (0, 2);
		return new Vector3((randomNum == 0 ? 1 : -1)*UnityEngine.Random.Range (0.8f, 1.42f), -0.65f, 1.52f);
	}

	/// <summary>
	/// Gives the same magnitude ranges as TargetDistanceMove, but the offset is always positive and
	/// x is ignored.
	/// </summary>
	public Vector3 DistanceAndRange(float x)
	{
		if (maptail == one1 || maptail == one2)
			return new Vector3(UnityEngine.Random.Range (0.75f, 1.9f), -1.11f, 1.65f);

		return new Vector3(UnityEngine.Random.Range (0.8f, 1.42f), -0.65f, 1.52f);
	}

	/// <summary>
	/// While paused (timeScale 0), the warning sound is stopped. Otherwise the warning plays and
	/// the time text is tinted only when seconds is strictly between 0 and 10. For example, 9.5
	/// warns, while exactly 10 or 0 does not.
	/// </summary>
	private void AnnounceLowPetrol()
	{
		if (Time.timeScale == 0)
		{
			if (petrolLowSound.isPlaying)
				petrolLowSound.Stop();

			return;
		}

		if (GameParams.seconds > 0 && GameParams.seconds < 10)
		{
			if (!petrolLowSound.isPlaying)
				GameParams.PlaySound (petrolLowSound, 0);

			// The sound is started only if it is not already playing, because this runs every
			// frame and would otherwise restart the clip each frame.
			timeText.GetComponent<TextMesh> ().color = new Color (0, 1, 213f/255);
		}
		else
		{
			if (petrolLowSound.isPlaying)
				petrolLowSound.Stop();

			timeText.GetComponent<TextMesh> ().color = Color.white;
		}
	}

	public void BoomPlayer()
	{
		GameParams.PlaySound (boomSound, 0);
	}

	/// <summary>
	/// The flag is set before ShowPauseLayer(false), which builds the game-over panel, saves any
	/// new best score and shows the continue price. Time is frozen afterwards. The player object
	/// must handle the two SendMessage names, or Unity reports an error.
	/// </summary>
	public void GameOver()
	{
		GameParams.isGameOver = true;
		ShowPauseLayer (false);

		Time.timeScale = 0;
		player.SendMessage ("StopEngineSound");
		player.SendMessage ("StopStartSound");
		GameParams.PlaySound (gameoverSound, 0);
	}

	/// <summary>
	/// Back-button priority: an open reward layer closes first, then a game over exits to the home
	/// scene, then an unpaused game pauses. If the game is already paused, back does nothing.
	/// </summary>
	private void OnBackClick()
	{
		if (rewardLayer.activeSelf)
		{
			OnRewardCloseBtClick();
			return;
		}

		// Exit game instead
		if (GameParams.isGameOver)
		{
			OnExitClick();
			return;
		}

		// Pause game if not paused yet
		if (!pauseLayer.activeSelf)
		{
			Time.timeScale = 0;
			player.SendMessage ("StopStartSound");
			player.SendMessage ("StopEngineSound");
			ShowPauseLayer (true);
			return;
		}
		
	}

	/// <summary>
	/// The reverse of the pause branch in OnBackClick: the layer is hidden, the player sounds
	/// restart and time runs again.
	/// </summary>
	private void OnContinueClick()
	{
		GameParams.PlaySound (clickSound, 0);

		pauseLayer.SetActive(false);
		player.SendMessage ("PlayEngineSound");
		player.SendMessage ("PlayStartSound");
		Time.timeScale = 1;
	}

	/// <summary>
	/// Statics survive scene loads, so progress, time, flags and MAX_SPEED (raised by one per
	/// round) are reset before the home scene loads. Time.timeScale is restored as well, because it
	/// is global and may still be 0 from a pause.
	/// </summary>
	private void OnExitClick()
	{
		GameParams.PlaySound (clickSound, 0);

		Time.timeScale = 1;
		GameParams.seconds = 100;
		GameParams.score = 0;
		GameParams.S = 0;
		GameParams.playerHasCrash = false;
		GameParams.supermanHasFly = false;
		CarParams.MAX_SPEED = 18;
		GameParams.isGameOver = false;
		GameParams.finishStartSound = false;
		Application.LoadLevel (GameParams.HOME_SCENE);
	}

	/// <summary>
	/// Same reset as OnExitClick, but it reloads the current scene. Instance state such as round,
	/// stage and saveMeCount starts fresh with the new scene.
	/// </summary>
	private void OnAgainClick()
	{
		GameParams.PlaySound (clickSound, 0);
		Time.timeScale = 1;
		//Different with home scene, don't save score and coin in this game
		GameParams.seconds = 100;
		GameParams.score = 0;
		GameParams.S = 0;
		GameParams.playerHasCrash = false;
		GameParams.supermanHasFly = false;
		CarParams.MAX_SPEED = 18;
		GameParams.isGameOver = false;
		GameParams.finishStartSound = false;
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// Price doubles with each use: 5, 10, 20 and so on, so the third continue costs 20. If coins
	/// fall short, the panel shows a notice and stays open. Otherwise the coins are deducted and
	/// saved, the time counter restarts at 35, and the player is told to resume.
	/// </summary>
	private void OnSaveMeClick()
	{
		GameParams.PlaySound (clickSound, 0);

		int forNextTime = (int)Math.Pow (2, saveMeCount) * 5;

		if (GameParams.coin < forNextTime)
		{
			ToastFailed("Not enough coins! Please \"Add coin\"");
			return;
		}

		Time.timeScale = 1;
		GameParams.coin -= forNextTime;
		GameParams.SaveCoin ();
		saveMeCount ++;
		GameParams.seconds = 35;
		GameParams.isGameOver = false;
		pauseLayer.SetActive (false);
		player.SendMessage ("PlayEngineSound");
		player.SendMessage ("PlayStartSound");
		player.SendMessage ("StartCountDown");
	}

	/// <summary>
	/// Opens the reward layer on top of the pause layer, which stays active, so CheckBtClick keeps
	/// routing presses there.
	/// </summary>
	private void OnAddCoinClick()
	{
		GameParams.PlaySound (clickSound, 0);

		ShowRewardLayer (true);
	}

	/// <summary>
	/// Three states. Logged in: send the invite right away. Not initialised: init, whose callback
	/// logs in, after which the login callback sends the invite. Initialised but logged out: log
	/// in.
	/// </summary>
	private void OnAddCoinInviteClick()
	{
		GameParams.PlaySound (clickSound, 0);

		if (FB.IsLoggedIn) 
		{
			InviteFacebook ();
		}
		else if (!FB.IsInitialized) 
		{
			CallFBInit ();
		} 
		else if (!FB.IsLoggedIn) 
		{
			CallFBLogin ();
		}
	}

	/// <summary>
	/// Two layouts share one panel. Pause shows continue and a shorter background. Game over shows
	/// again, save-me and the scores, on a taller background with exit and add-coin moved lower.
	/// Each branch also calls its own ad helper.
	/// </summary>
	private void ShowPauseLayer(bool isPause)
	{
		if (isPause)
		{
			AdmobUtils.showInterstitialByPlayCount();

			continueBt.SetActive (true);
			againBt.SetActive (false);
			pauseText.SetActive (true);
			gameoverText.SetActive (false);
			saveMeBt.SetActive (false);
			scoreObj.SetActive (false);

			pauseBg.transform.localScale = new Vector3(pauseBg.transform.localScale.x, 7, pauseBg.transform.localScale.z);
			exitBt.transform.localPosition = new Vector3 (exitBt.transform.localPosition.x, -0.56f, exitBt.transform.localPosition.z);
			addCoinBt.transform.localPosition = new Vector3 (addCoinBt.transform.localPosition.x, -0.56f, addCoinBt.transform.localPosition.z);
		}
		else
		{
			AdmobUtils.showInterstitial();

			continueBt.SetActive (false);
			againBt.SetActive (true);
			pauseText.SetActive (false);
			gameoverText.SetActive (true);
			saveMeBt.SetActive (true);
			scoreObj.SetActive (true);

			pauseBg.transform.localScale = new Vector3(pauseBg.transform.localScale.x, 10.77f, pauseBg.transform.localScale.z);
			exitBt.transform.localPosition = new Vector3 (exitBt.transform.localPosition.x, -1.5f, exitBt.transform.localPosition.z);
			addCoinBt.transform.localPosition = new Vector3 (addCoinBt.transform.localPosition.x, -1.5f, addCoinBt.transform.localPosition.z);

			if (GameParams.score > GameParams.bestScore)
			{
				GameParams.bestScore = GameParams.score;
				GameParams.SaveBestScore();
			}

			// D6 zero-pads to six digits, so 4520 is shown as 004520.
			scoreText.GetComponent<TextMesh> ().text = GameParams.score.ToString("D6");
			bestText.GetComponent<TextMesh> ().text = GameParams.bestScore.ToString("D6");

			int forNextTime = (int)Math.Pow (2, saveMeCount) * 5;
			saveMeCoinText.GetComponent<TextMesh> ().text = "" + forNextTime;
		}

		// Exit and add-coin were just moved, so their rest positions are recaptured; otherwise the
		// next mouse-up would snap them back to the old layout.
		exitPos = exitBt.transform.localPosition;
		addCoinPos = addCoinBt.transform.localPosition;
		totalCoinText.GetComponent<TextMesh> ().text = "" + GameParams.coin;
		noticeObj.SetActive (false);

		pauseLayer.SetActive (true);
	}

	/// <summary>
	/// Any notice left over from an earlier reward attempt is hidden every time the layer is shown
	/// or hidden.
	/// </summary>
	private void ShowRewardLayer(bool visible)
	{
		rewardLayer.SetActive(visible);
		rewardNoticeObj.SetActive(false);
	}

	/// <summary>
	/// The notice on the pause layer in a red tint; ToastSuccess below uses the same notice in a
	/// green tint.
	/// </summary>
	private void ToastFailed(string message)
	{
		noticeText.GetComponent<TextMesh> ().text = message;
		noticeText.GetComponent<TextMesh> ().color = new Color (1, 133f/255, 133f/255);
		noticeBorder.GetComponent<SpriteRenderer> ().color = new Color (1, 133f/255, 133f/255);
		noticeObj.SetActive (true);
	}

	private void ToastSuccess(string message)
	{
		noticeText.GetComponent<TextMesh> ().text = message;
		noticeText.GetComponent<TextMesh> ().color = new Color (51f/255, 1, 235f/255);
		noticeBorder.GetComponent<SpriteRenderer> ().color = new Color (51f/255, 1, 235f/255);
		noticeObj.SetActive (true);
	}

	#region Facebook

	/// <summary>
	/// OnInitComplete runs when init finishes, and OnHideUnity runs when SDK dialogs hide or reveal
	/// the game.
	/// </summary>
	private void CallFBInit()
	{
		FB.Init(this.OnInitComplete, this.OnHideUnity);
	}

	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

		CallFBLogin();
	}

	/// <summary>
	/// While SDK UI covers the game, the pause-layer button colliders are disabled so raycasts
	/// cannot trigger them; they are re-enabled when the game is shown again.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);

		if (!isGameShown) 
		{
			addCoinBt.collider2D.enabled = false;
			saveMeBt.collider2D.enabled = false;
			againBt.collider2D.enabled = false;
			exitBt.collider2D.enabled = false;
			continueBt.collider2D.enabled = false;
		}
		else
		{
			addCoinBt.collider2D.enabled = true;
			saveMeBt.collider2D.enabled = true;
			againBt.collider2D.enabled = true;
			exitBt.collider2D.enabled = true;
			continueBt.collider2D.enabled = true;
		}
	}

	/// <summary>
	/// Requests read permissions; LoginCallback sends the invite once login succeeds.
	/// </summary>
	private void CallFBLogin()
	{
		FB.Login("public_profile,email,user_friends", LoginCallback);
	}

	private void CallFBLoginForPublish()
	{
		FB.Login("publish_actions", LoginCallback);
	}

	/// <summary>
	/// An error or a still-logged-out state shows a failure notice. Otherwise the result text is
	/// parsed and the invite is sent only when its is_logged_in field is true. Empty or unparsable
	/// text ends the flow silently, with no notice.
	/// </summary>
	void LoginCallback(FBResult result) 
	{
		if (result.Error != null)
		{
			ToastFailedReward("Facebook login failed!");
			return;
		}

		if (!FB.IsLoggedIn)
		{
			ToastFailedReward("Facebook login failed!");
			return;
		}

			lastResponse = result.Text;
			JSONNode json = ProcessDataFromServer(result.Text);

			if (json != null)
			{
				bool isLoggedIn = json["is_logged_in"].AsBool;

				if (isLoggedIn)
				{
					InviteFacebook();
				}
				else
				{
					ToastFailedReward("Facebook login failed!");
				}
			}
	}

	private void CallFBLogout()
	{
		FB.Logout();
	}

	private void InviteFacebook()
	{
		// Arguments in order: message, no preset recipients, a filter for people who do not use
		// the app yet, IDs to exclude (those in fbList), at most 15 recipients, no extra data, the
		// dialog title, and the callback.
		FB.AppRequest(
			"Play game NES Road Fighter",
			null,
			new List<object>{"app_non_users"},
			GameParams.fbList.ToArray(),
			15,
			string.Empty,
			"Road Fighter",
			this.InviteCallback
		);
	}

	/// <summary>
	/// Fails on an SDK error or an error field, and treats an empty recipient list as cancelled.
	/// Recipients are merged into a copy of fbList, skipping IDs already present, and each new ID
	/// earns COINS_PER_FRIEND. The list, its expiry and the coin total are then saved. If every
	/// recipient was already listed, no coins are given.
	/// </summary>
	void InviteCallback(FBResult result) 
	{
		if (result.Error != null)
		{
			ToastFailedReward("Facebook invite failed!");
			return;
		}

		JSONNode json = ProcessDataFromServer(result.Text);
		if (json == null)
		{
			return;
		}

		JSONNode error = json["error"];
		if (error != null)
		{
			ToastFailedReward("Facebook invite failed!");
			return;
		}

		JSONArray ids = json["to"].AsArray;
		if (ids.Count <= 0)
		{
			ToastFailedReward("Facebook invite cancelled!");
			return;
		}

		int notAdded = 0;
		List<string> tempList = new List<string> ();

		for (int i = 0; i < GameParams.fbList.Count; i++)
		{
			tempList.Add(GameParams.fbList[i]);
		}

		for(int i=0;i<ids.Count;i++)
		{
			// IDs are trimmed before comparison so that stray whitespace does not make a known ID
			// look new.
			var newFbId = ids[i].Value.Trim();

			if(!tempList.Contains(newFbId))
			{
				notAdded++;
				tempList.Add(newFbId);
			}
		}
		
		if (notAdded > 0)
		{
			int earnCoin = notAdded * GameParams.COINS_PER_FRIEND;

			ToastSuccessReward ("" + notAdded + " new users invited. " + earnCoin + " coins added!");
			GameParams.coin += earnCoin;
			totalCoinText.GetComponent<TextMesh> ().text = "" + GameParams.coin;

			// Keeps only the newest EXCLUDE_SIZE_LIST IDs, in order. With a limit of 3, the list
			// a,b,c,d,e fills arr[2]=e, arr[1]=d and arr[0]=c, giving c,d,e.
			if(tempList.Count <= GameParams.EXCLUDE_SIZE_LIST)
			{
				GameParams.fbList.Clear();
				GameParams.fbList.AddRange(tempList);
			}
			else
			{
				String[] arr = new string[GameParams.EXCLUDE_SIZE_LIST];
				
				for (int i = 1; i <= GameParams.EXCLUDE_SIZE_LIST; i++)
				{
					arr[GameParams.EXCLUDE_SIZE_LIST - i] = tempList[tempList.Count - i];
				}

				GameParams.fbList.Clear();
				GameParams.fbList.AddRange(arr);
			}

			// The expiry moves forward by CACHED_TIME on each successful invite and is saved
			// together with the list.
			GameParams.expire_at = DateTime.Now.Add (GameParams.CACHED_TIME);
			GameParams.SaveFbList ();
			GameParams.SaveExpire ();
			GameParams.SaveCoin ();
		}
		else
		{
			ToastFailedReward("Invited already! Try with others");
		}	
	}

	/// <summary>
	/// Returns null for null or empty input and when parsing yields null, so callers only need a
	/// null check.
	/// </summary>
	public JSONNode ProcessDataFromServer(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			var json = JSONNode.Parse(data);
			if (json != null)
			{
				return json;
			}
		}
		
		return null;
	}

	#endregion

	#region reward


	/// <summary>
	/// Polled every frame while the reward layer is open. Until an ad is ready, the button is
	/// greyed, shows waiting text and has its collider disabled, so it cannot be pressed.
	/// </summary>
	private void UpdateVideoRewardBt()
	{
		if (rewardLayer.activeSelf)
		{			
			if(Advertisement.IsReady())
			{
				rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
				rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_ACTIVE_BT_COLOR;
				rewardCoinLayer.SetActive(true);
				rewardWaitingText.SetActive(false);
				rewardVideoBt.collider2D.enabled = true;
			}
			else
			{
				rewardVideoBt.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
				rewardVideoIcon.GetComponent<SpriteRenderer>().color = REWARD_DEACTIVE_BT_COLOR;
				rewardCoinLayer.SetActive(false);
				rewardWaitingText.SetActive(true);
				rewardVideoBt.collider2D.enabled = false;
			}
		}
	}

	private void OnRewardVideoBtClick()
	{
		GameParams.PlaySound (clickSound, 0);
		var options = new ShowOptions {resultCallback = HandleShowResult};
		// A null placement asks for the default ad; the outcome arrives in HandleShowResult.
		Advertisement.Show(null, options);
	}

	private void OnRewardFbInviteBtClick ()
	{
		OnAddCoinInviteClick ();
	}

	private void OnRewardCloseBtClick()
	{
		GameParams.PlaySound (clickSound, 0);
		ShowRewardLayer (false);
	}

	/// <summary>
	/// Only a finished video adds COINS_PER_VIDEO_ADS and saves the total; a skipped or failed
	/// video shows a notice and adds nothing.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			ToastSuccessReward ("Video completed. " + GameParams.COINS_PER_VIDEO_ADS + " coins added!");
			GameParams.coin += GameParams.COINS_PER_VIDEO_ADS;
			totalCoinText.GetComponent<TextMesh> ().text = "" + GameParams.coin;
			GameParams.SaveCoin();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			ToastFailedReward("Video was skipped.");
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			ToastFailedReward("Video failed to show.");
			break;
		}
	}

	/// <summary>
	/// Same red and green notices as ToastFailed and ToastSuccess, but drawn on the reward layer's
	/// own notice so they appear above that layer.
	/// </summary>
	private void ToastFailedReward(string message)
	{
		rewardNoticeText.GetComponent<TextMesh> ().text = message;
		rewardNoticeText.GetComponent<TextMesh> ().color = new Color (1, 133f/255, 133f/255);
		rewardNoticeBorder.GetComponent<SpriteRenderer> ().color = new Color (1, 133f/255, 133f/255);
		rewardNoticeObj.SetActive (true);
	}

	private void ToastSuccessReward(string message)
	{
		rewardNoticeText.GetComponent<TextMesh> ().text = message;
		rewardNoticeText.GetComponent<TextMesh> ().color = new Color (51f/255, 1, 235f/255);
		rewardNoticeBorder.GetComponent<SpriteRenderer> ().color = new Color (51f/255, 1, 235f/255);
		rewardNoticeObj.SetActive (true);
	}

	#endregion
}
