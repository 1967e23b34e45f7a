using UnityEngine;
using System;
using System.Collections.Generic;

public class GameParams
{
	// Scene numbers in the build
	public static int HOME_SCENE = 0;
	public static int GAME_SCENE = 1;

	// Control modes
	public static int TILT = 0;
	public static int TOUCH = 1;

	// Distance covered in the current stage, and the length of a stage
	public static float S = 0;
	public static float S_TO_PASS = 1200;

	// The mini car climbs from MINI_CAR_START_Y to 3 over a stage.
	public static float MINI_CAR_START_Y = -3;
	public static float MINI_DELTA = 6 / S_TO_PASS;

	// A road piece is Y_DISTANCE tall, as is the screen (y -5 to 5). Once the upper piece has come
	// down to MAP_MIN_Y it covers the screen, and the lower one goes above it.
	public static float Y_DISTANCE = 10;
	public static float MAP_MIN_Y = 0;

	// Traffic of the four stages in the first loop, and in every loop after it
	public static RoundParams[] round0 = {
		new RoundParams(6, 2, 20, 0.6f, 0.2f, 0.1f, 0.05f, 0.05f),
		new RoundParams(5, 3, 22, 0.5f, 0.25f, 0.1f, 0.1f, 0.05f),
		new RoundParams(4, 4, 24, 0.4f, 0.3f, 0.15f, 0.1f, 0.05f),
		new RoundParams(3, 5, 26, 0.3f, 0.3f, 0.2f, 0.15f, 0.05f)
	};
	public static RoundParams[] round1 = {
		new RoundParams(3, 5, 26, 0.3f, 0.3f, 0.2f, 0.15f, 0.05f),
		new RoundParams(2, 6, 28, 0.25f, 0.3f, 0.25f, 0.15f, 0.05f),
		new RoundParams(2, 7, 30, 0.2f, 0.3f, 0.3f, 0.15f, 0.05f),
		new RoundParams(1, 8, 32, 0.15f, 0.3f, 0.35f, 0.15f, 0.05f)
	};

	// Play state: fuel in seconds, and the race's figures
	public static int seconds = 100;
	public static int score;
	public static int bestScore;
	public static int coin;
	public static bool isGameOver;
	public static bool playerHasCrash;
	public static bool supermanHasFly;
	public static bool finishStartSound;

	// Settings
	public static bool sound = true;
	public static int controlType = TILT;

	// Friends invited, not offered again until expire_at
	public static List<string> fbList = new List<string>();
	public static DateTime expire_at;
	public static TimeSpan CACHED_TIME = TimeSpan.FromDays(1);
	public static int EXCLUDE_SIZE_LIST = 50;
	public static int COINS_PER_FRIEND = 10;
	public static int COINS_PER_VIDEO_ADS = 5;

	public static void GetSaveData()
	{
		coin = PlayerPrefs.GetInt("coin", 0);
		bestScore = PlayerPrefs.GetInt("bestScore", 0);
		sound = PlayerPrefs.GetInt("sound", 1) == 1;
		controlType = PlayerPrefs.GetInt("controlType", TILT);
		expire_at = new DateTime(long.Parse(PlayerPrefs.GetString("expire_at", "0")));

		fbList.Clear();
		if (DateTime.Now < expire_at)
			fbList.AddRange(PlayerPrefs.GetString("fbList", "").Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries));
		else
			SaveFbList();
	}

	public static void SaveCoin()
	{
		PlayerPrefs.SetInt("coin", coin);
	}

	public static void SaveBestScore()
	{
		PlayerPrefs.SetInt("bestScore", bestScore);
	}

	public static void SaveSound()
	{
		PlayerPrefs.SetInt("sound", sound ? 1 : 0);
	}

	public static void SaveControlType()
	{
		PlayerPrefs.SetInt("controlType", controlType);
	}

	public static void SaveFbList()
	{
		PlayerPrefs.SetString("fbList", string.Join(",", fbList.ToArray()));
	}

	public static void SaveExpire()
	{
		PlayerPrefs.SetString("expire_at", expire_at.Ticks.ToString());
	}

	public static void PlaySound(AudioSource source, float delay)
	{
		if (sound)
			source.PlayDelayed(delay);
	}
}
