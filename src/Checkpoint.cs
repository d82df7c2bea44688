/*
 * Trigger marker on a route: Level numbers it and makes it current, and when a rigidbody tagged
 * Player enters it while current, it reports its number back to Level.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	public int number;
	public Level levelScript;
	public MeshRenderer renderer;
	public CapsuleCollider trigger;

	bool isCurrent;

	public void Enable() {
		trigger.enabled = renderer.enabled = true;
	}

	public void Disable() {
		trigger.enabled = renderer.enabled = false;
	}

	public void SetCurrent() {
		Enable();
		isCurrent = true;
	}

	void OnTriggerEnter(Collider other) {
		Debug.Log(isCurrent);
		Debug.Log(other.attachedRigidbody.tag);
		if(isCurrent && other.attachedRigidbody.tag == "Player") {
			levelScript.Checkpoint(number);
		}
	}
}
