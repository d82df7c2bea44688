/*
 * Static store of level progress in PlayerPrefs, using keys such as LevelEnabled004 built from a
 * name and the level index padded to three digits; values above 0 mean true and -1 means false or
 * unset.
 */
using UnityEngine;

public class LevelsManager {
	public const int LEVEL_COUNT = 6;

	private static bool[] openedLevels;

	private static int currentLevel = -1;
	public static int CurrentLevel {
		get {
			// When unset, picks the first level whose stored access value is below 0; if every
			// level is unlocked it stays -1.
			if(currentLevel < 0) {
				for(int i = 0; i < LEVEL_COUNT; i++) {
					if(PlayerPrefs.GetInt("LevelEnabled" + i.ToString("D3"), -1) < 0) {
						currentLevel = i;
						break;
					}
				}
			}
			return currentLevel;
		}

		set {
			// Clamped to 0..LEVEL_COUNT inclusive, so code that indexes arrays with it must still
			// check the upper bound, as Levels.Awake does.
			currentLevel = Mathf.Clamp(value, 0, LEVEL_COUNT);
		}
	}

	public static bool NewGameFlag {
		get { return (PlayerPrefs.GetInt("NewGame", 1) > 0 ? true : false); }
	}

	public static bool CheckLevelAccess(int level) {
		return PlayerPrefs.GetInt("LevelEnabled" + level.ToString("D3"), -1) > 0 ? true : false;
	}
	
	public static void SetLevelAccess(int level, bool value) {
		PlayerPrefs.SetInt("LevelEnabled" + level.ToString("D3"), value ? 1 : -1); 
	}

	public static bool CheckLevelComplete(int level) {
		return PlayerPrefs.GetInt("LevelComplete" + level.ToString("D3"), -1) > 0 ? true : false;
	}
	
	public static void SetLevelComplete(int level, bool value) {
		PlayerPrefs.SetInt("LevelComplete" + level.ToString("D3"), value ? 1 : -1); 
	}

	public static int GetLevelResult(int level) {
		return PlayerPrefs.GetInt("LevelResult" + level.ToString("D3"), -10);
	}
	
	public static void SetLevelResult(int level, int value) {
		PlayerPrefs.SetInt("LevelResult" + level.ToString("D3"), value); 
	}

	public static float GetLevelTime(int level) {
		return PlayerPrefs.GetFloat("LevelTime" + level.ToString("D3"), -10f);
	}
	
	public static void SetLevelTime(int level, float value) {
		PlayerPrefs.SetFloat("LevelTime" + level.ToString("D3"), value); 
	}

	public static void StartNewGame() {
		// Sound, music and control settings are read before DeleteAll and written back after, so a
		// new game wipes progress but keeps them; it then clears NewGameFlag and unlocks level 0.
		bool sound = Sounds.SoundEnabled;
		bool music = Sounds.MusicEnabled;
		ControlSettings.ControlTypes controlType = ControlSettings.ControlType;
		
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("NewGame", -1);
		LevelsManager.SetLevelAccess(0, true);

		Sounds.SoundEnabled = sound;
		Sounds.MusicEnabled = music;
		ControlSettings.ControlType = controlType;
	}
}
