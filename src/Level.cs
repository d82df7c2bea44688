/*
 * Runs one level: Reset spawns the player car, starts the timer and arms the first checkpoint,
 * FixedUpdate counts down while in Game state, and Checkpoint advances through the checkpoints
 * until the last one wins the level and unlocks the next.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour {
	public float maxFuel;
	private float currentFuel;

	public GameObject playerPrefab;
	private GameObject player;
	public Transform startPlayerPos;

	public Checkpoint[] checkpoints;
	private int currentCheckpoint;

	public RCCCarControllerV2 car;

	public float levelTime;
	float timer;

	void Start() {
		foreach(Button b in Game.Instance.restartButtons) {
			b.onClick.AddListener(OnResetButton);
		}
		
		Reset();
	}

	void FixedUpdate() {
		if(Game.Instance.state == Game.GameState.Game) {
			timer-=Time.fixedDeltaTime;

			if(timer<0) {
				Game.Instance.timerGUI.text="00:00";
				car.KillOrStartEngine(0);
				Game.Instance.Lose();
			}
			else {
				// The timer is formatted as MM:SS; e.g. 125.7 gives minutes 2 and seconds 5, shown
				// as 02:05.
				int minutes = Mathf.FloorToInt(timer/60);
				int seconds = Mathf.FloorToInt(timer - minutes*60);
				Game.Instance.timerGUI.text=minutes.ToString("D2")+":"+seconds.ToString("D2");
			}
		}
	}

	void Reset() {
		currentFuel=maxFuel;
		currentCheckpoint=0;

		// Checkpoints are renumbered by array index and all disabled, so only the one made current
		// below can be hit; this expects at least one checkpoint.
		for(int i=0; i<checkpoints.Length; i++) {
			checkpoints[i].Disable();
			checkpoints[i].number = i;
			checkpoints[i].levelScript = this;
		}
		
		checkpoints[currentCheckpoint].SetCurrent();

		if(player != null)
			Destroy(player);
		player = (GameObject)Instantiate(playerPrefab, startPlayerPos.position, startPlayerPos.rotation);
		player.name="______Player";
		car = RCCCarChange.Instance.SelectCar(player);

		car.KillOrStartEngine(1);
		Game.Instance.state = Game.GameState.Game;
		timer = levelTime;
	}

	public void OnResetButton() {
		Reset();
	}

	public void Checkpoint(int checkpointNumber) {
		checkpoints[checkpointNumber].Disable();

		// Last checkpoint: unlocks the following level only when it is below LEVEL_COUNT, stops
		// the engine and reports a win.
		if(checkpointNumber + 1 >= checkpoints.Length) {
			if(LevelsManager.CurrentLevel + 1 < LevelsManager.LEVEL_COUNT) {
				LevelsManager.SetLevelAccess(LevelsManager.CurrentLevel + 1, true);
			}
			
			car.KillOrStartEngine(0);

			Game.Instance.Win();
		}
		else {
			checkpoints[checkpointNumber + 1].SetCurrent();
		}
	}
}
