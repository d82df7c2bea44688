/*
 * Each Play starts the built host as its own dotnet process, so every run is a fresh start of the
 * game. User writes a PlayerPrefs.txt into its own temp folder, sends all commands to standard
 * input, closes it, and splits the output into screens at each "== " header. Screen 0 comes before
 * any command and screen k follows the k-th command, so the indexes in the asserts count commands.
 * The folder outlives a Play, so a later Play on the same User starts from whatever the earlier
 * one saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A user of the game: each Play is a new start of the host in its own process, in a folder that
/// keeps this user's PlayerPrefs from one start to the next.
/// </summary>
class User {
	/// <summary>
	/// Each User gets a new GUID folder, which keeps its prefs apart from every other User's.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "race-" + Guid.NewGuid().ToString("N"));
	public string Output;

	public User(string prefs = "") {
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
	}

	public string Prefs {
		get { return File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")); }
	}

	/// <summary>
	/// Types the commands; returns the screens printed, the first before any command, each as its
	/// trimmed lines.
	/// </summary>
	public List<string[]> Play(params string[] commands) {
		// Host.dll is looked up next to the test assembly, and the host runs in the user's folder,
		// where it reads and writes PlayerPrefs.txt.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) {
			WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true
		};
		using(Process host = Process.Start(start)) {
			// Closing input after the last command makes ReadLine return null, so the host exits;
			// without the close, ReadToEnd would wait for output that never comes.
			host.StandardInput.Write(string.Join("\n", commands) + "\n");
			host.StandardInput.Close();
			// Output is read to the end before WaitForExit, so a full output pipe cannot block the
			// host while the test waits for it to exit.
			Output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
		}
		// Splitting on "== " removes the header marker, so the first line of each screen reads
		// like "Game timeScale 1"; every line is trimmed of its indent.
		return Output.Split("== ", StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('\n').Select(l => l.Trim()).ToArray()).ToList();
	}
}

public class JobTests {
	/// <summary>
	/// With an empty save, NewGame goes straight to the Garage, Play starts Loading, and 0.2 s
	/// reaches the race. Race puts these first, so the test's own commands start at screen 4.
	/// </summary>
	static readonly string[] ToRace = { "click NewGame", "click Play", "wait 0.2" };
	/// <summary>
	/// Holds a NewGame flag of -1 and level 0 open, which is enough for Continue to appear and for
	/// NewGame to ask first.
	/// </summary>
	const string Saved = "NewGame=-1\nLevelEnabled000=1\n";

	static string[] Race(params string[] commands) {
		return ToRace.Concat(commands).ToArray();
	}

	[Fact]
	public void MainMenuOpens() {
		string[] screen = new User().Play()[0];
		Assert.Contains("Main", screen);
		Assert.DoesNotContain("Dialog", screen);
		Assert.DoesNotContain("Continue", screen);
		Assert.Contains("Label \"New Game\" 50pt", screen);
		// With no save the menu has no Continue, the label is at 50 pt and the music plays at full
		// volume; with a save the label drops to 40 pt.
		Assert.Contains("MusicPlayer audio=playing volume=1", screen);
		screen = new User(Saved).Play()[0];
		Assert.Contains("Continue", screen);
		Assert.Contains("Label \"New Game\" 40pt", screen);
	}

	[Fact]
	public void NewGameAsksOnlyOverASaveAndWipesProgress() {
		Assert.StartsWith("Garage", new User().Play("click NewGame")[1][0]);
		User user = new User(Saved + "LevelEnabled001=1\nSoundEnabled=-1\n");
		// Screens 2 and 3 follow the Settings and Cancel clicks, and screen 5 follows Ok. Ok wipes
		// level 1 but keeps sound off.
		List<string[]> screens = user.Play("click NewGame", "click Settings", "click Cancel", "click NewGame", "click Ok");
		Assert.Contains("Dialog", screens[2]);
		Assert.DoesNotContain("Dialog", screens[3]);
		Assert.Contains("Main", screens[3]);
		Assert.Contains("SelectedLevel \"LEVEL 1\" 14pt", screens[5]);
		Assert.DoesNotContain("LevelEnabled001", user.Prefs);
		Assert.Contains("SoundEnabled=-1", user.Prefs);
	}

	[Fact]
	public void ContinueOpensTheGarage() {
		Assert.StartsWith("Garage", new User(Saved).Play("click Continue")[1][0]);
	}

	[Fact]
	public void SettingsSwitchAndEscapeGoesBackThenQuits() {
		User user = new User();
		List<string[]> screens = user.Play("click Settings", "click SoundOn", "click MusicOn", "click Accel", "click Back",
			"click Settings", "key Escape", "key Escape", "click Settings");
		// SoundOn and MusicOn switch the setting off, so the Off buttons show and the music stops.
		Assert.Contains("SoundOff", screens[2]);
		Assert.DoesNotContain("SoundOn", screens[2]);
		Assert.Contains("MusicOff", screens[3]);
		Assert.Contains("MusicPlayer audio=stopped volume=1", screens[3]);
		// After Accel is clicked, the chosen control shows alpha 0.9 and the other 0.4.
		Assert.Contains("Accel color=1,1,1,0.9", screens[4]);
		Assert.Contains("Buttons color=1,1,1,0.4", screens[4]);
		Assert.Contains("Main", screens[5]);
		Assert.Contains("Main", screens[7]);
		// The second Escape on the main layer quits; the host prints that screen and stops, so 9
		// screens come back and the last "click Settings" is never handled.
		Assert.Equal(9, screens.Count);
		Assert.Contains("SoundEnabled=-1", user.Prefs);
		Assert.Contains("MusicEnabled=-1", user.Prefs);
	}

	[Fact]
	public void MenuAdvertShowsOnceAndMusicGoesOn() {
		User user = new User();
		// 25 s in the menu should show the defaultZone advert exactly once and leave the music
		// playing.
		string[] screen = user.Play("wait 25")[1];
		Assert.Single(user.Output.Split('\n'), l => l == "Advertisement: defaultZone");
		Assert.Contains("MusicPlayer audio=playing volume=1", screen);
	}

	[Fact]
	public void GarageShowsLevelsAndPlaysTheChosenOne() {
		User user = new User(Saved + "LevelEnabled001=1\nLevelEnabled002=1\n");
		List<string[]> screens = user.Play("click Continue", "click Level5", "click Level2", "click Play", "wait 0.2");
		for(int i = 1; i <= 6; i++) {
			Assert.Contains("Title \"Level " + i + "\" 14pt", screens[1]);
		}
		// With levels 0 to 2 open, Level3 is highlighted, Level4 is dimmed, and three items show a
		// lock.
		Assert.Contains("Level3 color=0,1,1,1", screens[1]);
		Assert.Contains("Level4 color=0.235,0.235,0.235,0.666", screens[1]);
		Assert.Equal(3, screens[1].Count(l => l == "Lock color=1,1,1,1"));
		// Clicking Level5 leaves the label at LEVEL 3, while clicking Level2 changes it.
		Assert.Contains("SelectedLevel \"LEVEL 3\" 14pt", screens[2]);
		Assert.Contains("SelectedLevel \"LEVEL 2\" 14pt", screens[3]);
		Assert.StartsWith("Loading", screens[4][0]);
		// Level2 has three checkpoints and a 90 s timer.
		Assert.Contains("Checkpoint3 renderer=off", screens[5]);
		Assert.DoesNotContain("Checkpoint4 renderer=off", screens[5]);
		Assert.Contains("Timer \"01:29\" 14pt", screens[5]);
		// The same user plays again: both Back and Escape in the Garage return to MainMenu.
		Assert.StartsWith("MainMenu", user.Play("click Continue", "click Back")[2][0]);
		Assert.StartsWith("MainMenu", user.Play("click Continue", "key Escape")[2][0]);
	}

	[Fact]
	public void RaceThroughCheckpointsWinsAndOpensNextLevel() {
		User user = new User();
		List<string[]> screens = user.Play(Race("wait 1", "enter Checkpoint1", "enter Checkpoint2"));
		// Screen 3 is the race start: only Checkpoint1 is lit and the engine runs. After 1 s more,
		// the timer reads 00:58.
		Assert.Contains("Checkpoint1 renderer=on", screens[3]);
		Assert.Contains("Checkpoint2 renderer=off", screens[3]);
		Assert.Contains("______Player engine=on", screens[3]);
		Assert.Contains("Timer \"00:58\" 14pt", screens[4]);
		Assert.Contains("Checkpoint1 renderer=off", screens[5]);
		Assert.Contains("Checkpoint2 renderer=on", screens[5]);
		// Reaching the last checkpoint wins, stops the engine and stores level 1 as open.
		Assert.Contains("WinGUI", screens[6]);
		Assert.Contains("______Player engine=off", screens[6]);
		Assert.Contains("LevelEnabled001=1", user.Prefs);
	}

	[Fact]
	public void TimeOutLoses() {
		User user = new User();
		// 61 s is past Level1's 60, so the race is lost, the rewarded advert is shown and the
		// music is back at full volume.
		string[] screen = user.Play(Race("wait 61"))[4];
		Assert.Contains("LoseGUI", screen);
		Assert.Contains("______Player engine=off", screen);
		Assert.Contains("MusicPlayer audio=playing volume=1", screen);
		Assert.Contains("Advertisement: rewardedVideoZone", user.Output);
	}

	[Fact]
	public void PauseFreezesTimeAndResumeGoesOn() {
		List<string[]> screens = new User().Play(Race("click Pause", "wait 1", "click Resume", "key Escape", "key Escape"));
		// Screens 4 to 6 are Pause, wait and Resume; the timer still reads 00:59 after Resume, so
		// the second of waiting did not count. Each Escape then toggles pause.
		Assert.StartsWith("Game timeScale 0", screens[4][0]);
		Assert.Contains("PauseGUI", screens[4]);
		Assert.StartsWith("Game timeScale 1", screens[6][0]);
		Assert.Contains("Timer \"00:59\" 14pt", screens[6]);
		Assert.Contains("GameGUI", screens[6]);
		Assert.StartsWith("Game timeScale 0", screens[7][0]);
		Assert.StartsWith("Game timeScale 1", screens[8][0]);
	}

	[Fact]
	public void RestartFromPauseAndWinStartsTheRaceAgain() {
		// Screen 7 follows Restart from the pause panel and screen 10 follows Restart from the win
		// panel. Each must show a fresh race with a single car.
		List<string[]> screens = new User().Play(Race("enter Checkpoint1", "wait 2", "click Pause", "click Restart",
			"enter Checkpoint1", "enter Checkpoint2", "click Restart"));
		foreach(int i in new int[] { 7, 10 }) {
			Assert.Contains("GameGUI", screens[i]);
			Assert.Contains("Checkpoint1 renderer=on", screens[i]);
			Assert.Contains("Checkpoint2 renderer=off", screens[i]);
			Assert.Contains("Timer \"00:59\" 14pt", screens[i]);
			Assert.Contains("______Player engine=on", screens[i]);
			Assert.Single(screens[i], l => l.StartsWith("______Player"));
		}
	}

	[Fact]
	public void WinAndLosePanelsLeadToMenuAndGarage() {
		User user = new User();
		// Escape on the win panel leads to MainMenu. The next Play runs Level2, and after its
		// three checkpoints Next shows LEVEL 3 in the Garage.
		Assert.StartsWith("MainMenu", user.Play(Race("enter Checkpoint1", "enter Checkpoint2", "key Escape"))[6][0]);
		List<string[]> screens = user.Play("click Continue", "click Play", "wait 0.2", "enter Checkpoint1", "enter Checkpoint2", "enter Checkpoint3", "click Next");
		Assert.Contains("SelectedLevel \"LEVEL 3\" 14pt", screens[7]);
		// That Play runs Level3, whose 120 s run out within 121 s; Menu on the lose panel then
		// returns to MainMenu.
		Assert.StartsWith("MainMenu", user.Play("click Continue", "click Play", "wait 0.2", "wait 121", "click Menu")[5][0]);
	}

	[Fact]
	public void TouchInputRampsWithinZeroAndOne() {
		// Input rises to 0.3 after 0.1 s of pressing and is held at 1; after release it falls to
		// 0.7 and then stops at 0.
		List<string[]> screens = new User().Play(Race("touch Accel down", "wait 1", "touch Accel up", "wait 1"));
		Assert.Contains("Accel input=0.3", screens[4]);
		Assert.Contains("Accel input=1", screens[5]);
		Assert.Contains("Accel input=0.7", screens[6]);
		Assert.Contains("Accel input=0", screens[7]);
	}

	[Fact]
	public void ClickSoundPlaysOnlyWhileSoundIsOn() {
		// With sound stored off, no UISounds object appears in the settings; the click on SoundOff
		// turns sound on and its click sound plays.
		List<string[]> screens = new User("SoundEnabled=-1\n").Play("click Settings", "click SoundOff");
		Assert.DoesNotContain(screens[1], l => l.StartsWith("UISounds"));
		Assert.Contains("UISounds audio=playing volume=1", screens[2]);
	}

	[Fact]
	public void MusicIsFullInTheMenuLowInTheRaceAndSilentWhileOff() {
		// With music off, the race volume is 0.3 but nothing plays, and the lose screen returns
		// the volume to 1 without starting the music.
		List<string[]> screens = new User().Play("click Settings", "click MusicOn", "click Back", "click NewGame", "click Play", "wait 0.2", "wait 61");
		Assert.Contains("MusicPlayer audio=playing volume=1", screens[0]);
		Assert.Contains("MusicPlayer audio=stopped volume=0.3", screens[6]);
		Assert.Contains("LoseGUI", screens[7]);
		Assert.Contains("MusicPlayer audio=stopped volume=1", screens[7]);
	}

	[Fact]
	public void OnlyTheCurrentCheckpointReactsToTheCar() {
		// Entering Checkpoint2 first changes nothing. Checkpoint1 then advances the race, and
		// entering it again leaves Checkpoint2 lit with the race still on.
		List<string[]> screens = new User().Play(Race("enter Checkpoint2", "enter Checkpoint1", "enter Checkpoint1"));
		Assert.Contains("Checkpoint1 renderer=on", screens[4]);
		Assert.Contains("Checkpoint2 renderer=off", screens[4]);
		Assert.Contains("Checkpoint2 renderer=on", screens[6]);
		Assert.Contains("GameGUI", screens[6]);
	}

	[Fact]
	public void WinningTheSixthLevelOpensNoSeventh() {
		// With all six levels open, Play runs Level6 with seven checkpoints; screen 10 follows the
		// seventh, and winning stores no LevelEnabled006.
		User user = new User("NewGame=-1\nLevelEnabled000=1\nLevelEnabled001=1\nLevelEnabled002=1\nLevelEnabled003=1\nLevelEnabled004=1\nLevelEnabled005=1\n");
		string[] commands = new string[] { "click Continue", "click Play", "wait 0.2" };
		List<string[]> screens = user.Play(commands.Concat(Enumerable.Range(1, 7).Select(i => "enter Checkpoint" + i)).ToArray());
		Assert.Contains("WinGUI", screens[10]);
		Assert.DoesNotContain("LevelEnabled006", user.Prefs);
	}

	[Fact]
	public void ControlChoiceClickedInSettingsIsStored() {
		User user = new User();
		user.Play("click Settings", "click Accel");
		// Acceleration is stored as 0 under the key "ControlTyte".
		Assert.Contains("ControlTyte=0", user.Prefs);
	}

	[Fact]
	public void LevelOneTimerReads0059JustAfterTheStart() {
		// Screen 3 follows wait 0.2, when less than a second of Level1's 60 has passed.
		Assert.Contains("Timer \"00:59\" 14pt", new User().Play(ToRace)[3]);
	}

	[Fact]
	public void SoundAndMusicOffAreShownInTheSettingsAtStart() {
		// Sound and music stored off must show only the Off buttons as soon as Settings opens.
		string[] screen = new User("SoundEnabled=-1\nMusicEnabled=-1\n").Play("click Settings")[1];
		Assert.Contains("SoundOff", screen);
		Assert.Contains("MusicOff", screen);
		Assert.DoesNotContain("SoundOn", screen);
		Assert.DoesNotContain("MusicOn", screen);
	}
}
