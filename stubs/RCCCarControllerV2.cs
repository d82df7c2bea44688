// Stand-in for the car of the car-controller package that the RCC* scripts come from: it drives
// nothing, it only keeps whether its engine runs.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour {
	public bool engineRunning;

	/// <summary>
	/// 0 stops the engine, 1 starts it.
	/// </summary>
	public void KillOrStartEngine(int state) {
		engineRunning = state == 1;
	}
}
