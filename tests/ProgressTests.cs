using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The stored progress and settings that the jobs rest on, in this process with its own
/// PlayerPrefs file.
/// </summary>
public class ProgressTests {
	static ProgressTests() {
		string dir = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
	}

	/// <summary>
	/// As at a new start of the player: empty PlayerPrefs and nothing read from them yet.
	/// </summary>
	static void NewStart() {
		PlayerPrefs.DeleteAll();
		typeof(Sounds).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(ControlSettings).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(LevelsManager).GetField("currentLevel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
	}

	[Fact]
	public void LevelAccessIsLockedUntilStoredAndLocksAgain() {
		NewStart();
		Assert.False(LevelsManager.CheckLevelAccess(2));
		LevelsManager.SetLevelAccess(2, true);
		Assert.True(LevelsManager.CheckLevelAccess(2));
		LevelsManager.SetLevelAccess(2, false);
		Assert.False(LevelsManager.CheckLevelAccess(2));
	}

	[Fact]
	public void CompletionResultAndTimeReadBackOrTheirMarkers() {
		NewStart();
		Assert.False(LevelsManager.CheckLevelComplete(1));
		Assert.Equal(-10, LevelsManager.GetLevelResult(1));
		Assert.Equal(-10f, LevelsManager.GetLevelTime(1));
		LevelsManager.SetLevelComplete(1, true);
		LevelsManager.SetLevelResult(1, 3);
		LevelsManager.SetLevelTime(1, 42.5f);
		Assert.True(LevelsManager.CheckLevelComplete(1));
		Assert.Equal(3, LevelsManager.GetLevelResult(1));
		Assert.Equal(42.5f, LevelsManager.GetLevelTime(1));
		Assert.False(LevelsManager.CheckLevelComplete(2));
	}

	[Fact]
	public void CurrentLevelIsTheFirstUnstoredAndClamps() {
		NewStart();
		LevelsManager.SetLevelAccess(0, true);
		Assert.Equal(1, LevelsManager.CurrentLevel);
		LevelsManager.CurrentLevel = -3;
		Assert.Equal(0, LevelsManager.CurrentLevel);
		LevelsManager.CurrentLevel = 99;
		Assert.Equal(LevelsManager.LEVEL_COUNT, LevelsManager.CurrentLevel);
	}

	[Fact]
	public void SoundAndMusicDefaultToOn() {
		NewStart();
		Assert.True(Sounds.SoundEnabled);
		Assert.True(Sounds.MusicEnabled);
	}

	[Fact]
	public void StartNewGameWipesProgressAndKeepsSettings() {
		NewStart();
		LevelsManager.SetLevelAccess(3, true);
		LevelsManager.SetLevelTime(3, 12f);
		Sounds.SoundEnabled = false;
		Sounds.MusicEnabled = false;
		ControlSettings.ControlType = ControlSettings.ControlTypes.Acceleration;
		LevelsManager.StartNewGame();
		Assert.False(LevelsManager.CheckLevelAccess(3));
		Assert.Equal(-10f, LevelsManager.GetLevelTime(3));
		Assert.True(LevelsManager.CheckLevelAccess(0));
		Assert.False(LevelsManager.NewGameFlag);
		Assert.Equal(-1, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.Equal(-1, PlayerPrefs.GetInt("MusicEnabled", 1));
	}
}
