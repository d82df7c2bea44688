/*
 * The game's scripts and the host's Setup run here in the test process. A static constructor first
 * moves the working directory to a fresh temp folder, and each test calls NewStart to clear
 * PlayerPrefs and reset cached statics through reflection. Tests then load scenes with
 * Application.LoadLevel and step Engine.Frame by hand, checking stored values, the loading needle,
 * the garage scroll, the dashboard, UI sounds and tweens. Parallel runs are turned off for the
 * assembly because the tests share the working directory, the statics and Engine's state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The stored progress and settings that the jobs rest on, and the jobs whose inputs no typed
/// command sets, in this process with its own PlayerPrefs file.
/// </summary>
public class InProcessTests {
	/// <summary>
	/// Done once per test run, so PlayerPrefs.txt in the current directory belongs to this run
	/// alone.
	/// </summary>
	static InProcessTests() {
		string dir = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
	}

	/// <summary>
	/// As at a new start of the player: empty PlayerPrefs and nothing read from them yet.
	/// </summary>
	static void NewStart() {
		// The private fields are looked up by name; if one is renamed, GetField returns null and
		// SetValue throws. -1 for currentLevel makes the next read compute the level again.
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
		// -10 is what an unstored result or time reads as.
		Assert.Equal(-10, LevelsManager.GetLevelResult(1));
		Assert.Equal(-10f, LevelsManager.GetLevelTime(1));
		LevelsManager.SetLevelComplete(1, true);
		LevelsManager.SetLevelResult(1, 3);
		LevelsManager.SetLevelTime(1, 42.5f);
		Assert.True(LevelsManager.CheckLevelComplete(1));
		Assert.Equal(3, LevelsManager.GetLevelResult(1));
		Assert.Equal(42.5f, LevelsManager.GetLevelTime(1));
		// Storing level 1 leaves level 2 untouched.
		Assert.False(LevelsManager.CheckLevelComplete(2));
	}

	[Fact]
	public void CurrentLevelIsTheFirstUnstoredAndClamps() {
		NewStart();
		// With only level 0 open, the current level reads 1. Setting it is clamped to
		// 0..LEVEL_COUNT, so -3 becomes 0 and 99 becomes LEVEL_COUNT.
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
		// StartNewGame must close level 3, drop its time, open level 0 and clear NewGameFlag. The
		// GetInt defaults of 1 show that -1 (off) for sound and music and 0 under "ControlTyte"
		// were kept.
		ControlSettings.ControlType = ControlSettings.ControlTypes.Acceleration;
		LevelsManager.StartNewGame();
		Assert.False(LevelsManager.CheckLevelAccess(3));
		Assert.Equal(-10f, LevelsManager.GetLevelTime(3));
		Assert.True(LevelsManager.CheckLevelAccess(0));
		Assert.False(LevelsManager.NewGameFlag);
		Assert.Equal(-1, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.Equal(-1, PlayerPrefs.GetInt("MusicEnabled", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("ControlTyte", 1));
	}

	[Fact]
	public void LoadingNeedleFollowsProgressThenGameOpensChosenLevel() {
		NewStart();
		Program.Setup();
		// Index 2 is Level3, so the game should open with 120 s shown as "01:59" and with four
		// checkpoints.
		LevelsManager.CurrentLevel = 2;
		Application.LoadLevel("Loading");
		Engine.Frame();
		Transform arrow = GameObject.Find("Arrow").transform;
		List<float> angles = new List<float>();
		// One angle is recorded per frame until the scene changes: the first lies near 20 and each
		// later one is 24.5 to 30.5 lower.
		while(Engine.scene == "Loading") {
			Engine.Frame();
			angles.Add(arrow.rotation.eulerAngles.z);
		}
		Assert.InRange(angles[0], 18.5f, 21.5f);
		for(int i = 1; i < angles.Count; i++) {
			Assert.InRange(angles[i] - angles[i - 1], -30.5f, -24.5f);
		}
		// One more frame lets the Game scene start before its timer is read.
		Engine.Frame();
		Assert.Equal("01:59", GameObject.Find("Timer").GetComponent<Text>().text);
		Assert.NotNull(GameObject.Find("Checkpoint4"));
		Assert.Null(GameObject.Find("Checkpoint5"));
	}

	[Fact]
	public void GarageScrollsTheChosenLevelToTheMiddle() {
		NewStart();
		Program.Setup();
		LevelsManager.SetLevelAccess(0, true);
		LevelsManager.SetLevelAccess(1, true);
		Application.LoadLevel("Garage");
		Engine.Frame();
		// Positions are read only after two frames.
		Engine.Frame();
		RectTransform levels = (RectTransform)GameObject.Find("Levels").transform;
		RectTransform chosen = (RectTransform)GameObject.Find("Level2").transform;
		// Level2 sits at x 400 and the middle of 1280 is 640, so the Levels rect must sit at x
		// 240.
		Assert.Equal(levels.sizeDelta.x / 2, levels.anchoredPosition.x + chosen.anchoredPosition.x);
	}

	[Fact]
	public void UISoundsPlacedInAScenePlaysTheClick() {
		NewStart();
		Program.Setup();
		// Clearing the cached instance makes PlayClick use the UISounds built by this scene and
		// not one left by another test.
		typeof(UISounds).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UISounds sounds = null;
		Engine.scenes["Sounds"] = () => {
			sounds = new GameObject("UISounds", typeof(UISounds), typeof(AudioSource)).GetComponent<UISounds>();
			sounds.audioSource = sounds.GetComponent<AudioSource>();
		};
		Application.LoadLevel("Sounds");
		Engine.Frame();
		UISounds.PlayClick();
		Assert.True(sounds.audioSource.isPlaying);
	}

	[Fact]
	public void DashboardShowsInputsAndReverseGear() {
		NewStart();
		Program.Setup();
		LevelsManager.CurrentLevel = 0;
		Application.LoadLevel("Game");
		Engine.Frame();
		RCCDashboardInputs inputs = GameObject.Find("Dashboard").GetComponent<RCCDashboardInputs>();
		// 3250.4 should show as "3250" and 87.6 as "88"; gear 2 shows as "3", and gear -1 later
		// shows as "R".
		inputs.RPM = 3250.4f;
		inputs.KMH = 87.6f;
		inputs.Gear = 2;
		Engine.Frame();
		Assert.Equal("3250", GameObject.Find("RPM").GetComponent<Text>().text);
		Assert.Equal("88", GameObject.Find("KMH").GetComponent<Text>().text);
		Assert.Equal("3", GameObject.Find("Gear").GetComponent<Text>().text);
		inputs.Gear = -1;
		Engine.Frame();
		Assert.Equal("R", GameObject.Find("Gear").GetComponent<Text>().text);
	}

	[Fact]
	public void UITweenPulsesWhileEnabledAndRestoresWhenOff() {
		// No NewStart, since tweens read no prefs; the time scale is set to 1 so that a value left
		// by another test does not stop the pulse.
		Time.timeScale = 1;
		UITween alpha = Tween(UITween.Type.alpha);
		UITween size = Tween(UITween.Type.size);
		Engine.Frame();
		alpha.Enabled = size.Enabled = true;
		for(int i = 0; i < 10; i++) {
			Engine.Frame();
		}
		// After ten frames at speed 1, alpha should be 0.2 and width 115 from 100; turning the
		// tweens off must restore 1 and 100 at once.
		Assert.Equal(0.2f, alpha.sprites[0].color.a, 3);
		Assert.Equal(115f, size.sprites[0].rectTransform.sizeDelta.x, 3);
		alpha.Enabled = size.Enabled = false;
		Assert.Equal(1f, alpha.sprites[0].color.a);
		Assert.Equal(100f, size.sprites[0].rectTransform.sizeDelta.x);
	}

	static UITween Tween(UITween.Type type) {
		GameObject g = new GameObject("Tween", typeof(UITween), typeof(Image));
		UITween tween = g.GetComponent<UITween>();
		tween.type = type;
		tween.speed = 1;
		tween.sprites = new Image[] { g.GetComponent<Image>() };
		tween.sprites[0].rectTransform.sizeDelta = new Vector2(100, 50);
		return tween;
	}
}
