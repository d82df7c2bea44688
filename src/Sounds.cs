/*
 * Keeps the sound and music on/off flags in a lazily created static instance, loading both from
 * PlayerPrefs on first access and writing a flag back on every set. Each static property creates
 * the instance on demand.
 */
using UnityEngine;

public class Sounds
{
	private static Sounds Instance;
	private bool soundEnabled;
	private bool musicEnabled;
	
	public Sounds ()
	{
		// Stored values are 1 or -1, so anything above 0 reads as enabled; a missing key defaults
		// to 1, meaning on.
		soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
		musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
	}

    public static bool SoundEnabled
    {
        get
        {
            if (Instance == null)
            {
                Instance = new Sounds();
            }

            return Instance.soundEnabled;
        }
        set
        {
            if (Instance == null)
            {
                Instance = new Sounds();
            }

            PlayerPrefs.SetInt("SoundEnabled", value ? 1 : -1);
            Instance.soundEnabled = value;
        }
    }

    public static bool MusicEnabled
    {
        get
        {
            if (Instance == null)
            {
                Instance = new Sounds();
            }

            return Instance.musicEnabled;
        }
        set
        {
            if (Instance == null)
            {
                Instance = new Sounds();
            }

            PlayerPrefs.SetInt("MusicEnabled", value ? 1 : -1);
            Instance.musicEnabled = value;
        }
    }
}
