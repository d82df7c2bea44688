using UnityEngine;

/// <summary>
/// Background music kept across scenes; created from the "MusicPlayer" resource on first use.
/// </summary>
public class MusicPlayer : MonoBehaviour {
	private static MusicPlayer instance;

	public AudioSource audioSource;
	public float minVolume;
	public float maxVolume;

	public static MusicPlayer Instance {
		get {
			if(instance == null) {
				GameObject prefab = (GameObject)Instantiate(Resources.Load<GameObject>("MusicPlayer"));
				instance = prefab.GetComponent<MusicPlayer>();
				// Kept across scene loads so the music goes on through them.
				DontDestroyOnLoad(prefab);
			}
			return instance;
		}
	}

	/// <summary>
	/// Starts the music, or stops it when value is false.
	/// </summary>
	public void Enabled(bool value) {
		if(value) {
			Play();
		}
		else {
			Pause();
		}
	}

	/// <summary>
	/// Plays only while music is switched on in the settings.
	/// </summary>
	public void Play() {
		if(Sounds.MusicEnabled) {
			audioSource.Play();
		}
	}

	public void Pause() {
		audioSource.Pause();
	}

	// The race plays the music low, the menu at full volume.
	public void MinVolume() {
		audioSource.volume = minVolume;
	}

	public void MaxVolume() {
		audioSource.volume = maxVolume;
	}
}
