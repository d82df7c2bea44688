/*
 * Plays UI sound clips looked up by name, through one instance that survives scene loads. The
 * static play methods do nothing while Sounds.SoundEnabled is false, and otherwise create the
 * instance from the UISounds prefab in Resources if none exists yet. Only the "click" clip is
 * registered in Init, so any other name makes the dictionary lookup throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISounds : MonoBehaviour
{
	private static UISounds Instance;
	
	public AudioSource audioSource;
	private Dictionary<string, AudioClip> dictionary;

	private static void LoadInstance()
	{
		GameObject prefab = (GameObject) Instantiate(Resources.Load<GameObject>("UISounds"));
		
		Instance = prefab.GetComponent<UISounds>();
		Instance.Init();
		
		DontDestroyOnLoad(prefab);
	}

	private void Init()
	{
		dictionary = new Dictionary<string, AudioClip>();
		dictionary.Add("click", Resources.Load<AudioClip>("Sounds/click"));
	}

	/// <summary>
	/// PlayOneShot lets clips overlap on the one source, while PlayWithAudioSource replaces the
	/// source's clip and restarts it, cutting off what was playing.
	/// </summary>
	public void Play(string clipName)
	{
		audioSource.PlayOneShot(dictionary[clipName]);
	}

	private void PlayWithAudioSource(string clipName)
	{
		Instance.audioSource.clip = dictionary[clipName];
		audioSource.Play();
	}

	public static void PlayClick()
	{
		if (Sounds.SoundEnabled)
		{
			if (Instance == null)
			{
				LoadInstance();
			}

			Instance.PlayWithAudioSource("click");
		}
    }

    public static void PlaySound(string clipName)
    {
        if (Sounds.SoundEnabled)
        {
            if (Instance == null)
            {
                LoadInstance();
            }

            Instance.Play(clipName);
        }
    }

    public static void PlaySoundWithAudioSource(string clipName)
    {
        if (Sounds.SoundEnabled)
        {
            if (Instance == null)
            {
                LoadInstance();
            }

            Instance.PlayWithAudioSource(clipName);
        }
    }

    void Awake()
	{
		// A copy placed in a scene becomes the instance only if none exists yet; a later copy is
		// left as it is, without Init.
		if (Instance == null)
		{
			Instance = this;
			Init();
			
			// Next scenes
			DontDestroyOnLoad(gameObject);
		}
	}
}
