/*
 * Drives the match state machine: each frame Update sets Time.timeScale for the current GameState,
 * handles Escape, then shows only the GUI panel tied to that state. Level and other scripts reach
 * it through the static Instance and change state directly or through Win, Lose, Play and Pause.
 * Losing requests a rewarded ad whose callback leaves the game in Lose with music at full volume,
 * and pausing sometimes plays an ad without a reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class Game : MonoBehaviour {
	
	public static Game Instance;
	public enum GameState {
		None = 0,
		Action = 1,
		Game = 2,
		Pause = 3,
		Win = 4,
		Lose = 5
	}
	public GameState state;

	public GameObject gameGUI;
	public GameObject pauseGUI;
	public GameObject winGUI;
	public GameObject loseGUI;
	public GameObject actionGUI;
	public Text timerGUI;
	public Button[] restartButtons;
	
	public RCCUIController accelButton;
	public RCCUIController brakeButton;
	public RCCUIController handbrakeButton;
	public RCCUIController leftButton;
	public RCCUIController rightButton;

	public RCCUIDashboardDisplay dashboardDisplay;

	public RCCDashboardInputs dashboardInputs;
	public RectTransform RPMNeedle;
	public RectTransform KMHNeedle;

	public float winAndLoseTimeScale = 1f;

	void Awake() {
		if(Advertisement.isSupported) {
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
		} else {
			Debug.Log("Platform not supported");
		}
		
		// Instance is overwritten by whichever Game awakes last; state starts at None, which
		// freezes time until something sets Game.
		Instance = this;
		state = GameState.None;
	}

	void Start () {
		MusicPlayer.Instance.MinVolume();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update () {
		switch(state) {
		case GameState.None:
			// The threshold checks write timeScale only when it is not already at the target
			// value.
			if(Time.timeScale > 0.00001f) Time.timeScale = 0f;
			break;
		
		case GameState.Action:
			if(Time.timeScale < 0.99999f) Time.timeScale = 1f;
			break;
		
		case GameState.Game:
			if(Time.timeScale < 0.99999f) Time.timeScale = 1f;
			
			if(Input.GetKeyDown(KeyCode.Escape)) {
				Pause();
			}
			break;
		
		case GameState.Pause:
			if(Time.timeScale > 0.00001f) Time.timeScale = 0f;
			
			if(Input.GetKeyDown(KeyCode.Escape)) {
				Play();
			}
			break;
		
		case GameState.Win:
			// Win and Lose run at winAndLoseTimeScale, which defaults to 1 and is reassigned every
			// frame.
			Time.timeScale = winAndLoseTimeScale;
			
			if(Input.GetKeyDown(KeyCode.Escape)) {
				LoadMenu();
			}
			break;
		
		case GameState.Lose:
			Time.timeScale = winAndLoseTimeScale;
			
			if(Input.GetKeyDown(KeyCode.Escape)) {
				LoadMenu();
			}
			break;
		}
		
		ShowGUI();
	}
	
	void FixedUpdate() {
		switch(state) {
		case GameState.Game:
			break;
		}
	}

	void ShowGUI() {
		ShowSomeGUI(GameState.Game, gameGUI);
		ShowSomeGUI(GameState.Pause, pauseGUI);
		ShowSomeGUI(GameState.Win, winGUI);
		ShowSomeGUI(GameState.Lose, loseGUI);
		ShowSomeGUI(GameState.Action, actionGUI);
	}

	/// <summary>
	/// Activates _gui only when state equals _state and deactivates it otherwise, calling SetActive
	/// only on a change; e.g. in Pause, pauseGUI is shown and the other four panels are hidden.
	/// </summary>
	void ShowSomeGUI(GameState _state, GameObject _gui) {
		if(state == _state) {
			if(!_gui.activeSelf) _gui.SetActive(true);
		}
		else {
			if(_gui.activeSelf) _gui.SetActive(false);
		}
	}

	public void Win() {
		if(state != GameState.Win) {
			state = GameState.Win;
        }
	}

	public void Lose() {
		// The guard makes repeated calls harmless, so the ad is requested only on the first
		// transition into Lose.
		if(state != GameState.Lose) {
			state = GameState.Lose;
			ShowAd(LoseCallbackHandler);
        }
	}

	public void Play() {
		UISounds.PlayClick();
        state = GameState.Game;
	}

	public void Pause() {
		UISounds.PlayClick();
        state = GameState.Pause;
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            ShowAdOnPause();
        }
	}

	public void Restart() {
		UISounds.PlayClick();
	}

	public void LoadMenu() {
		UISounds.PlayClick();
		Application.LoadLevel("MainMenu");
	}

	public void NextLevel() {
		Application.LoadLevel("Garage");
	}

	/// <summary>
	/// Shows the rewarded zone only if it is ready; otherwise nothing plays and callbackF is never
	/// invoked, so the state stays as the caller set it.
	/// </summary>
	public void ShowAd(Action<ShowResult> callbackF) {
	    ShowOptions options = new ShowOptions();
	    options.resultCallback = callbackF;
        
        if (Advertisement.isReady("rewardedVideoZone"))
        {
            Advertisement.Show("rewardedVideoZone", options);
        }

	}

	// При появлении меню паузы (случайным образом в 1/2 случаев) показываем рекламу без возможности получения награды
	public void ShowAdOnPause() {

	    ShowOptions options = new ShowOptions();
	    options.resultCallback = null;
        
        if (Advertisement.isReady("defaultZone"))
        {
            Advertisement.Show("defaultZone", options);
        }
    }

	/// <summary>
	/// Whatever the result, the handler ends by setting state to Lose and restarting music at
	/// maximum volume.
	/// </summary>
	private void LoseCallbackHandler(ShowResult result) {
	    switch (result)
	    {
	        case ShowResult.Finished:
                Instance.state = GameState.None;
                MusicPlayer.Instance.Pause();
	            break;
	        case ShowResult.Failed: break;
	        case ShowResult.Skipped: break;
	    }

        Instance.state = GameState.Lose;
        MusicPlayer.Instance.Play();
	    MusicPlayer.Instance.MaxVolume();
	}
}
