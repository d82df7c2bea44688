// The start: plays the Unity player's part for the game. It registers the game's resources and
// builds the objects of its four scenes as the scene files would, loads MainMenu, then takes typed
// commands from standard input and prints what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Main loads MainMenu and then reads commands until input ends or Engine.quit is set; each
/// non-blank line is split into words and handled by Command, then 0.1 s of frames run and Print
/// writes a screen. Setup is public so in-process tests can register the same resources and scenes
/// without Main.
/// </summary>
public static class Program {
	public static void Main() {
		Setup();
		Application.LoadLevel("MainMenu");
		// One frame right after the load, then 0.1 s more, so the first screen is printed after
		// the same run of frames that follows every command.
		Engine.Frame();
		Run(0.1f);
		Print();
		string line;
		// Engine.quit is checked before each read, so once a command sets it, lines still waiting
		// in the input are never handled.
		while(!Engine.quit && (line = Console.ReadLine()) != null) {
			if(line.Trim() != "") {
				// Split(' ') on single spaces: two spaces between words make words[1] empty, so
				// the name looked up is empty.
				Command(line.Trim().Split(' '));
				Run(0.1f);
				Print();
			}
		}
	}

	public static void Setup() {
		// Keys are the paths that Resources.Load is called with; MusicPlayer.Instance loads
		// "MusicPlayer" from here on first use.
		Resources.registry["Sounds/click"] = new AudioClip { name = "click" };
		Resources.registry["UISounds"] = new GameObject("UISounds", () => {
			// A null parent makes the component's object a root of its own tree.
			UISounds sounds = Add<UISounds>("UISounds", null);
			sounds.audioSource = sounds.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			return sounds.gameObject;
		});
		Resources.registry["MusicPlayer"] = new GameObject("MusicPlayer", () => {
			MusicPlayer music = Add<MusicPlayer>("MusicPlayer", null);
			music.audioSource = music.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			music.audioSource.clip = new AudioClip { name = "music" };
			// MinVolume and MaxVolume copy these into the AudioSource, which is why screens show
			// "volume=0.3" in the race and "volume=1" in the menu.
			music.minVolume = 0.3f;
			music.maxVolume = 1;
			return music.gameObject;
		});
		// Application.LoadLevel with one of these names runs the matching builder; tests may add
		// further names to this map.
		Engine.scenes["MainMenu"] = MainMenuScene;
		Engine.scenes["Garage"] = GarageScene;
		Engine.scenes["Loading"] = LoadingScene;
		Engine.scenes["Game"] = GameScene;
	}

	static void Run(float seconds) {
		// The frame count is seconds / frameTime rounded half to even, so a quotient of 2.5 gives
		// 2 frames and 3.5 gives 4; zero or negative seconds run no frame.
		for(int i = 0; i < Math.Round(seconds / Engine.frameTime); i++) {
			Engine.Frame();
		}
	}

	/// <summary>
	/// The scene and time scale, then every live object with what it shows.
	/// </summary>
	static void Print() {
		// F prints the time scale without trailing zeros, giving the "timeScale 0" and "timeScale
		// 1" headers that the pause tests match.
		Console.WriteLine("== " + Engine.scene + " timeScale " + F(Time.timeScale));
		// ToList takes a snapshot of the roots before printing; children are reached only through
		// the recursive Print below.
		foreach(GameObject g in Engine.objects.Where(g => g.transform.parent == null).ToList()) {
			Print(g.transform, "");
		}
	}

	static void Command(string[] words) {
		// A command with no second word gets an empty name, so "wait" or "key" alone fails its
		// parse and is reported.
		string name = words.Length > 1 ? words[1] : "";
		GameObject target = GameObject.Find(name);
		// Only an active object tagged "Player" counts, and FirstOrDefault takes the first one in
		// Engine.objects order.
		GameObject player = Engine.objects.FirstOrDefault(g => g.tag == "Player" && g.activeInHierarchy);
		float seconds;
		KeyCode key;
		// InvariantCulture makes "0.2" parse as 0.2 whatever the machine's locale; an unparsable
		// number falls through to the last branch.
		if(words[0] == "wait" && float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Run(seconds);
		}
		else if(words[0] == "key" && Enum.TryParse(name, out key)) {
			// The default Enum.TryParse is case-sensitive and also accepts numeric strings.
			Engine.Press(key);
		}
		else if(words[0] == "click" && target != null && target.GetComponent<Button>() != null) {
			// Invoking onClick directly skips any interactable check; listeners run in the order
			// they were added.
			target.GetComponent<Button>().onClick.Invoke();
		}
		else if(words[0] == "touch" && target != null && target.GetComponent<IPointerDownHandler>() != null) {
			// "up" as the third word releases; any other third word, or none, presses.
			if(words.Length > 2 && words[2] == "up") {
				target.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
			}
			else {
				target.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
			}
		}
		else if(words[0] == "enter" && target != null && target.GetComponent<Collider>() != null && player != null) {
			// The target's collider is passed first and the player's collider second.
			Engine.Trigger(target.GetComponent<Collider>(), player.GetComponent<Collider>());
		}
		else {
			// Unknown verbs, bad arguments and names with no live match all end here; the line has
			// no "== " prefix, so a test that splits on "== " finds it at the end of the previous
			// screen.
			Console.WriteLine("nothing live for: " + string.Join(" ", words));
		}
	}

	static void Print(Transform t, string indent) {
		GameObject g = t.gameObject;
		// An inactive object returns before its children are visited, so its whole subtree is left
		// out.
		if(!g.activeInHierarchy) {
			return;
		}
		// Each component found adds one field; an active Text "New Game" at 50 pt gives the line
		// Label "New Game" 50pt.
		string line = indent + g.name;
		Text text = g.GetComponent<Text>();
		Image image = g.GetComponent<Image>();
		MeshRenderer renderer = g.GetComponent<MeshRenderer>();
		RCCUIController touch = g.GetComponent<RCCUIController>();
		AudioSource audio = g.GetComponent<AudioSource>();
		RCCCarControllerV2 car = g.GetComponent<RCCCarControllerV2>();
		if(text != null) line += " \"" + text.text + "\" " + text.fontSize + "pt";
		if(image != null) line += " color=" + F(image.color.r) + "," + F(image.color.g) + "," + F(image.color.b) + "," + F(image.color.a);
		if(renderer != null) line += " renderer=" + (renderer.enabled ? "on" : "off");
		if(touch != null) line += " input=" + F(touch.input);
		if(audio != null) line += " audio=" + (audio.isPlaying ? "playing" : "stopped") + " volume=" + F(audio.volume);
		if(car != null) line += " engine=" + (car.engineRunning ? "on" : "off");
		Console.WriteLine(line);
		// Each level of depth adds two spaces of indent; the tests trim lines, so only order and
		// text matter to them.
		for(int i = 0; i < t.childCount; i++) {
			Print(t.GetChild(i), indent + "  ");
		}
	}

	static string F(float f) {
		// "0.###" keeps at most three decimals and drops trailing zeros: 1f prints "1", 0.3f
		// "0.3", and 0.2352941f "0.235".
		return f.ToString("0.###", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The component types are added when the object is constructed, and the object is parented
	/// only after that; a null parent leaves it as a root.
	/// </summary>
	static GameObject Make(string name, GameObject parent, params Type[] types) {
		GameObject g = new GameObject(name, types);
		if(parent != null) {
			g.transform.SetParent(parent.transform);
		}
		return g;
	}

	static T Add<T>(string name, GameObject parent) where T : Component {
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Extra types are added after the Button, so callers can fetch, for example, an Image from the
	/// returned button's object; onClick gets one listener.
	/// </summary>
	static Button Button(string name, GameObject parent, UnityAction onClick, params Type[] types) {
		Button button = Add<Button>(name, parent);
		foreach(Type type in types) {
			button.gameObject.AddComponent(type);
		}
		button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// Only NewGame gets a child Label, sized 400x100 at 50 pt; the other main buttons carry no
	/// text.
	/// </summary>
	static void MainMenuScene() {
		MainMenu menu = Add<MainMenu>("MainMenu", null);
		menu.mainLayer = Make("Main", null);
		menu.newGameButton = Button("NewGame", menu.mainLayer, menu.OnNewGameButton).gameObject;
		((RectTransform)menu.newGameButton.transform).sizeDelta = new Vector2(400, 100);
		Text label = Add<Text>("Label", menu.newGameButton);
		label.text = "New Game";
		label.fontSize = 50;
		menu.continueButton = Button("Continue", menu.mainLayer, menu.OnContinueButton).gameObject;
		Button("Settings", menu.mainLayer, menu.OnSettingsButton);
		Button("Quit", menu.mainLayer, menu.OnQuitButton);
		menu.settingsLayer = Make("Settings", null);
		menu.soundButtonOn = Button("SoundOn", menu.settingsLayer, menu.OnSoundOnButton).gameObject;
		menu.soundButtonOff = Button("SoundOff", menu.settingsLayer, menu.OnSoundOffButton).gameObject;
		menu.musicButtonOn = Button("MusicOn", menu.settingsLayer, menu.OnMusicOnButton).gameObject;
		menu.musicButtonOff = Button("MusicOff", menu.settingsLayer, menu.OnMusicOffButton).gameObject;
		// Each setting has an On and an Off button, and only the On ones start active.
		menu.soundButtonOff.SetActive(false);
		menu.musicButtonOff.SetActive(false);
		menu.accelControlButton = Button("Accel", menu.settingsLayer, menu.OnAccelControlButton, typeof(Image)).GetComponent<Image>();
		menu.buttonsControlButton = Button("Buttons", menu.settingsLayer, menu.OnButtonsControlButton, typeof(Image)).GetComponent<Image>();
		// Back uses the same handler as Quit; the settings test shows it returning from Settings
		// to Main.
		Button("Back", menu.settingsLayer, menu.OnQuitButton);
		menu.dialogBox = Make("Dialog", null);
		menu.dialogBoxText = Add<Text>("Text", menu.dialogBox);
		menu.dialogBoxText.text = "Start a new game? Your progress will be lost.";
		// Ok and Cancel are made with Add and not Button, so no listener is attached to them here.
		menu.dialogBoxOk = Add<Button>("Ok", menu.dialogBox);
		menu.dialogBoxCancel = Add<Button>("Cancel", menu.dialogBox);
	}

	static void GarageScene() {
		Garage garage = Add<Garage>("Garage", null);
		GameObject levels = Make("Levels", null);
		// The Levels root's transform is used as the scrolling rect, 1280 wide, with each item
		// offset 400 further along x.
		garage.scrollingRect = (RectTransform)levels.transform;
		garage.scrollingRect.sizeDelta = new Vector2(1280, 400);
		garage.items = new LevelItem[LevelsManager.LEVEL_COUNT];
		for(int i = 0; i < garage.items.Length; i++) {
			LevelItem item = Add<LevelItem>("Level" + (i + 1), levels);
			item.background = item.gameObject.AddComponent(typeof(Image)) as Image;
			item.gameObject.AddComponent(typeof(Button));
			// The Button must exist before GetComponent can return it to take the OnSelect
			// listener.
			item.GetComponent<Button>().onClick.AddListener(item.OnSelect);
			item.lockImage = Add<Image>("Lock", item.gameObject);
			item.screen = Add<Image>("Screen", item.gameObject);
			item.title = Add<Text>("Title", item.gameObject);
			((RectTransform)item.transform).anchoredPosition = new Vector2(400 * i, 0);
			garage.items[i] = item;
		}
		// The label gets the Text default of 14 pt, which is why screens show SelectedLevel "LEVEL
		// 2" 14pt.
		garage.selectedLevelLabel = Add<Text>("SelectedLevel", null);
		Button("Play", null, garage.OnPlayButton);
		Button("Back", null, garage.OnEscapeButton);
	}

	static void LoadingScene() {
		Loading loading = Add<Loading>("Loading", null);
		loading.arrow = (RectTransform)Make("Arrow", loading.gameObject).transform;
	}

	static void GameScene() {
		Game game = Add<Game>("Game", null);
		game.gameGUI = Make("GameGUI", null);
		game.timerGUI = Add<Text>("Timer", game.gameGUI);
		Button("Pause", game.gameGUI, game.Pause);
		game.accelButton = Add<RCCUIController>("Accel", game.gameGUI);
		game.brakeButton = Add<RCCUIController>("Brake", game.gameGUI);
		game.handbrakeButton = Add<RCCUIController>("Handbrake", game.gameGUI);
		game.leftButton = Add<RCCUIController>("Left", game.gameGUI);
		game.rightButton = Add<RCCUIController>("Right", game.gameGUI);
		// A single Dashboard object carries both the input and the display component, and its
		// labels and needles are children of it.
		GameObject dashboard = Make("Dashboard", game.gameGUI, typeof(RCCDashboardInputs), typeof(RCCUIDashboardDisplay));
		game.dashboardInputs = dashboard.GetComponent<RCCDashboardInputs>();
		game.dashboardDisplay = dashboard.GetComponent<RCCUIDashboardDisplay>();
		game.dashboardDisplay.RPMLabel = Add<Text>("RPM", dashboard);
		game.dashboardDisplay.KMHLabel = Add<Text>("KMH", dashboard);
		game.dashboardDisplay.GearLabel = Add<Text>("Gear", dashboard);
		game.RPMNeedle = (RectTransform)Make("RPMNeedle", dashboard).transform;
		game.KMHNeedle = (RectTransform)Make("KMHNeedle", dashboard).transform;
		game.pauseGUI = Make("PauseGUI", null);
		Button("Resume", game.pauseGUI, game.Play);
		// Each of the three panels has its own Restart button; restartButtons collects all of them
		// in pause, win and lose order.
		Button pauseRestart = Button("Restart", game.pauseGUI, game.Restart);
		Button("Menu", game.pauseGUI, game.LoadMenu);
		game.winGUI = Make("WinGUI", null);
		Button("Next", game.winGUI, game.NextLevel);
		Button winRestart = Button("Restart", game.winGUI, game.Restart);
		Button("Menu", game.winGUI, game.LoadMenu);
		game.loseGUI = Make("LoseGUI", null);
		Button loseRestart = Button("Restart", game.loseGUI, game.Restart);
		Button("Menu", game.loseGUI, game.LoadMenu);
		game.actionGUI = Make("ActionGUI", null);
		game.restartButtons = new Button[] { pauseRestart, winRestart, loseRestart };
		Add<RCCCarChange>("RCCCarChange", null);
		Levels levels = Add<Levels>("Levels", null);
		// Select passes a new i to each lambda, so every level's builder calls LevelPrefab with
		// its own index.
		levels.levels = Enumerable.Range(0, LevelsManager.LEVEL_COUNT).Select(i => new GameObject("Level" + (i + 1), () => LevelPrefab(i))).ToArray();
	}

	/// <summary>
	/// Level i: i + 2 checkpoints, a start point, 60 + 30 i seconds and the player's car.
	/// </summary>
	static GameObject LevelPrefab(int i) {
		Level level = Add<Level>("Level" + (i + 1), null);
		// Level1 gets 60 s and Level2 gets 90 s, which the tests see as a timer of "00:59" and
		// "01:29" shortly after the start.
		level.levelTime = 60 + 30 * i;
		level.startPlayerPos = Make("Start", level.gameObject).transform;
		// Level1 has two checkpoints and Level3 has four, so Checkpoint4 exists and Checkpoint5
		// does not.
		level.checkpoints = new Checkpoint[i + 2];
		for(int n = 0; n < level.checkpoints.Length; n++) {
			Checkpoint checkpoint = Add<Checkpoint>("Checkpoint" + (n + 1), level.gameObject);
			checkpoint.renderer = checkpoint.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
			checkpoint.trigger = checkpoint.gameObject.AddComponent(typeof(CapsuleCollider)) as CapsuleCollider;
			level.checkpoints[n] = checkpoint;
		}
		// The car is tagged "Player" so that Command can find it for "enter" once the level has
		// spawned it.
		level.playerPrefab = new GameObject("Player", () => {
			GameObject player = Make("Player", null, typeof(Rigidbody), typeof(Collider), typeof(RCCCarControllerV2));
			player.tag = "Player";
			return player;
		});
		return level.gameObject;
	}
}
