/*
 * Drives the title screen, switching between a main and a settings panel. It asks for confirmation
 * through a shared dialog box before starting a new game when NewGameFlag is not set. It toggles
 * sound, music and control type, and shows an ad once, about ten seconds after the menu opens.
 * Every handler apart from the control buttons and the dialog's own OK and cancel returns early
 * while the dialog box is open, which makes the dialog modal. Start mirrors the stored sound,
 * music and control settings into the paired on/off buttons, and the handlers then keep those
 * buttons, Sounds and MusicPlayer in step.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject mainLayer;
    public GameObject settingsLayer;

    public GameObject soundButtonOn;
    public GameObject soundButtonOff;
    public GameObject musicButtonOn;
    public GameObject musicButtonOff;
    public Image accelControlButton;
    public Image buttonsControlButton;
    public GameObject newGameButton;
    public GameObject continueButton;

    private MenuLayer _layer;
    /// <summary>
    /// Assigning the layer both records it and activates only the matching panel, hiding the other.
    /// </summary>
    private MenuLayer Layer
    {
        get { return _layer; }
        set
        {
            _layer = value;
            mainLayer.SetActive(value == MenuLayer.Main);
            settingsLayer.SetActive(value == MenuLayer.Settings);
        }
    }

    /// <summary>
    /// Together these make ShowAd run at most once per menu instance, counted in scaled time from
    /// the first Update.
    /// </summary>
    private bool adShowed;
    private float timer;
    public GameObject dialogBox;
    public Text dialogBoxText;
    public Button dialogBoxOk;
    public Button dialogBoxCancel;

    // Use this for initialization
    void Awake()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        } else
        {
            Debug.Log("Platform not supported");
        }

        // Set in Awake so the settings panel is already hidden before Start and the first frame.
        Layer = MenuLayer.Main;
    }

    void Start()
    {
        dialogBox.SetActive(false);

        // When NewGameFlag is set the Continue button is hidden; otherwise the New Game button
        // shrinks to 80% of its size and its label to font size 40.
        if (LevelsManager.NewGameFlag)
        {
            continueButton.SetActive(false);
        } else
        {
            RectTransform rt = newGameButton.GetComponent<RectTransform>();
            Text buttonText = newGameButton.transform.GetChild(0).GetComponent<Text>();

            rt.sizeDelta = rt.sizeDelta * 0.8f;
            buttonText.fontSize = 40;
        }

        // Passing the stored type through ChangeControlButton writes the same value back and sets
        // the two button tints to match it.
        ChangeControlButton(ControlSettings.ControlType);
        soundButtonOn.SetActive(Sounds.SoundEnabled);
        soundButtonOff.SetActive(!Sounds.SoundEnabled);
        musicButtonOn.SetActive(Sounds.MusicEnabled);
        musicButtonOff.SetActive(!Sounds.MusicEnabled);
        MusicPlayer.Instance.Enabled(Sounds.MusicEnabled);
        MusicPlayer.Instance.MaxVolume();

        // Resets the time scale to 1 so scaled time, including the ad timer, advances normally,
        // and stops the screen from dimming.
        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Update()
    {
        if (!adShowed)
        {
            // The check runs before deltaTime is added, so the ad is requested on the first frame
            // after more than 10 seconds have built up; adShowed is set even if ShowAd finds no ad
            // ready, so there is no second attempt.
            if (timer > 10)
            {
                ShowAd();
                adShowed = true;
            }

            timer += Time.deltaTime;
        }

        // Escape, which Unity also reports for the Android back key, behaves like the quit button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnQuitButton();
        }
    }

    public void OnQuitButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        UISounds.PlayClick();

        // From the main panel this quits the application; from any other panel it returns to the
        // main panel.
        switch (Layer)
        {
            case MenuLayer.Main:
                Application.Quit();
                break;
            default:
                Layer = MenuLayer.Main;
                break;
        }
    }

    public void OnNewGameButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        // When NewGameFlag is set the game starts at once; otherwise the dialog asks first.
        if (LevelsManager.NewGameFlag)
        {
            OnStartNewGameOK();

        } else
        {
            UISounds.PlayClick();
            dialogBox.SetActive(true);
            // Listeners are cleared before new ones are added, so opening the dialog repeatedly
            // does not stack handlers that would fire several times on one click.
            dialogBoxOk.onClick.RemoveAllListeners();
            dialogBoxCancel.onClick.RemoveAllListeners();
            dialogBoxOk.onClick.AddListener(() => OnStartNewGameOK());
            dialogBoxCancel.onClick.AddListener(() => OnCancelDialog());
        }
    }

    public void OnContinueButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        UISounds.PlayClick();
        
        Application.LoadLevel("Garage");
    }

    /// <summary>
    /// Reached directly or from the dialog's OK listener; it does not check the dialog, so it still
    /// runs while the dialog is open.
    /// </summary>
    public void OnStartNewGameOK()
    {
        UISounds.PlayClick();
        LevelsManager.StartNewGame();
        
        Application.LoadLevel("Garage");
    }

    public void OnCancelDialog()
    {
        UISounds.PlayClick();

        dialogBox.SetActive(false);
    }

    public void OnSettingsButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        UISounds.PlayClick();

        Layer = MenuLayer.Settings;
    }

    public void OnSoundOnButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }
        // The On button is the one visible while sound is enabled, so pressing it turns sound off.
        // Sound is disabled before PlayClick, so this press is silent, whereas OnSoundOffButton
        // enables first and does click.
        Sounds.SoundEnabled = false;
        UISounds.PlayClick();

        soundButtonOn.SetActive(false);
        soundButtonOff.SetActive(true);
    }

    public void OnSoundOffButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        Sounds.SoundEnabled = true;
        UISounds.PlayClick();

        soundButtonOn.SetActive(true);
        soundButtonOff.SetActive(false);
    }

    public void OnMusicOnButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        UISounds.PlayClick();

        // Music follows the same pairing, but the click plays before the change, so it depends
        // only on the sound setting.
        musicButtonOn.SetActive(false);
        musicButtonOff.SetActive(true);
        Sounds.MusicEnabled = false;
        MusicPlayer.Instance.Enabled(false);
    }

    public void OnMusicOffButton()
    {
        if (dialogBox.activeSelf)
        {
            return;
        }

        UISounds.PlayClick();

        musicButtonOn.SetActive(true);
        musicButtonOff.SetActive(false);
        Sounds.MusicEnabled = true;
        MusicPlayer.Instance.Enabled(true);
    }

    public void OnAccelControlButton()
    {
        ChangeControlButton(ControlSettings.ControlTypes.Acceleration);
    }

    public void OnButtonsControlButton()
    {
        ChangeControlButton(ControlSettings.ControlTypes.Buttons);
    }

    /// <summary>
    /// Stores the chosen type and tints the selected button at alpha 0.9 and the other at 0.4.
    /// </summary>
    public void ChangeControlButton(ControlSettings.ControlTypes ct)
    {
        ControlSettings.ControlType = ct;

        accelControlButton.color = ct == ControlSettings.ControlTypes.Acceleration ? new Color(1, 1, 1, 0.9f) : new Color(1, 1, 1, 0.4f);
        buttonsControlButton.color = ct == ControlSettings.ControlTypes.Buttons ? new Color(1, 1, 1, 0.9f) : new Color(1, 1, 1, 0.4f);
    }

    /// <summary>
    /// Shows an ad only if the default zone is ready; if not, nothing happens and the result
    /// callback is never called.
    /// </summary>
    public void ShowAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = WaitingCallbackHandler;

        if (Advertisement.isReady("defaultZone"))
        {
            Advertisement.Show("defaultZone", options);
        }
    }

    /// <summary>
    /// Every result ends with MusicPlayer.Play; a finished ad pauses the music first, just before
    /// that call.
    /// </summary>
    void WaitingCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                MusicPlayer.Instance.Pause();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }

        MusicPlayer.Instance.Play();
    }

    // Enums
    private enum MenuLayer
    {
        Main, Settings
    }
}
