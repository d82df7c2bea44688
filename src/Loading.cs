/*
 * Resets time scale to 1, loads the Game scene asynchronously and turns a needle from 20 to -200
 * degrees as progress goes from 0 to 1, e.g. -90 at 0.5, with slight jitter.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	private AsyncOperation asyncOp;
	public RectTransform arrow;

	void Start () {
		Time.timeScale = 1;
		StartCoroutine(LoadGame());
	}
	
	void Update () {
		if(asyncOp != null) {
			float z = Mathf.Lerp(20, -200, asyncOp.progress);
			z += UnityEngine.Random.Range(-1.5f, 1.5f);
			arrow.rotation = Quaternion.Euler(0, 0, z);
		}
	}

	IEnumerator LoadGame() {
		asyncOp = Application.LoadLevelAsync("Game");
		asyncOp.allowSceneActivation = true;
		yield return asyncOp;
	}
}
