/*
 * Spawns the prefab for LevelsManager.CurrentLevel at the origin when the index is in range, then
 * removes its own object.
 */
using UnityEngine;

public class Levels : MonoBehaviour {
	public GameObject[] levels;

	void Awake() {
		if(LevelsManager.CurrentLevel > -1 && LevelsManager.CurrentLevel < levels.Length) {
			Instantiate(levels[LevelsManager.CurrentLevel], Vector3.zero, Quaternion.Euler(Vector3.zero));
		}
		
		Destroy(this.gameObject);
	}
}
