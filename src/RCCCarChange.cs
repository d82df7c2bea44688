using UnityEngine;

/// <summary>
/// Picks the car that the player drives in the Game scene.
/// </summary>
public class RCCCarChange : MonoBehaviour {
	public static RCCCarChange Instance;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Returns the controller of the car that the level has just spawned.
	/// </summary>
	public RCCCarControllerV2 SelectCar(GameObject player) {
		return player.GetComponent<RCCCarControllerV2>();
	}
}
