/*
 * Drives the title screen. At Start it applies saved display and sound settings and then starts
 * the menu music, and it also starts levels from the menus. Ending the intro loads the file stored
 * on the AreYouSure modal in mode 1. Loading from the menu picks mode 2 for New Game Plus files,
 * and shows a missing DLC notice instead when the DLC is absent.
 */
using UnityEngine;

public class NewGameIntroController : MonoBehaviour
{
    public GameObject AreYouSureModal;
    public GameObject NewGameMenu;
    public GameObject MainMenuPanel;
    public GameObject Options;
    public GameObject HudQ;
    public GameObject MainV;
    public GameObject MusicV;
    public GameObject SFXV;
    public GameObject missingDLC;

    public GameObject defaultTitle;
    public GameObject ngpTitle;

    private DisplayOptionsController displayOptionsController;

    void Awake()
    {
        displayOptionsController = Options.GetComponent<DisplayOptionsController>();
    }

    public void EndScene()
    {
        LevelManager.lm.LoadToLevel(this.AreYouSureModal.GetComponent<AreYouSureController>().filetodelete, 1);
    }

    /// <summary>
    /// Hides the new game menu, shows the main panel again and stops the menu music.
    /// </summary>
    public void FixMenus()
    {
        NewGameMenu.SetActive(false);
        MainMenuPanel.SetActive(true);
        this.StopMenuSound();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each setting is applied only if it was saved before; missing display, HUD and volume
        // keys are not applied.
        if (PlayerPrefs.HasKey("Quality"))
        {
            displayOptionsController.SetQuality(PlayerPrefs.GetInt("Quality"));
        }
        if (PlayerPrefs.HasKey("Window Mode"))
        {
            displayOptionsController.SetWindowMode(PlayerPrefs.GetInt("Window Mode"));
        }
        if (PlayerPrefs.HasKey("Resolution"))
        {
            displayOptionsController.SetResolution(PlayerPrefs.GetInt("Resolution"));
        }
        if (PlayerPrefs.HasKey("HUD"))
        {
            displayOptionsController.SetHUDMode(PlayerPrefs.GetInt("HUD"));
        }
        if (PlayerPrefs.HasKey("FrameRate"))
        {
            displayOptionsController.SetFrameRateCap(PlayerPrefs.GetInt("FrameRate"));
        }
        else
        {
            // Frame rate cap and vSync are the only settings given defaults, 1 and 0, when no key
            // exists.
            displayOptionsController.SetFrameRateCap(1);
        }
        if(PlayerPrefs.HasKey("vSync"))
        {
            displayOptionsController.SetvSync(PlayerPrefs.GetInt("vSync"));
        }
        else
        {
            displayOptionsController.SetvSync(0);
        }
        if (PlayerPrefs.HasKey("main"))
        {
            MainV.GetComponent<SoundOptionsController>().SetVolume(PlayerPrefs.GetFloat("main"));
        }

        if (PlayerPrefs.HasKey("music"))
        {
            MusicV.GetComponent<SoundOptionsController>().SetVolume(PlayerPrefs.GetFloat("music"));
        }

        if (PlayerPrefs.HasKey("sfx"))
        {
            SFXV.GetComponent<SoundOptionsController>().SetVolume(PlayerPrefs.GetFloat("sfx"));
        }

        // A stored HUD key means the one-time HUD question was answered already, since OneTimeHUDQ
        // writes it, so the question stays hidden.
        if (PlayerPrefs.HasKey("HUD"))
        {
            HudQ.SetActive(false);
        }

        AkSoundEngine.PostEvent("menu_main", this.gameObject);
    }

    public void StopMenuSound()
    {
        AkSoundEngine.PostEvent("menu_main_stop", this.gameObject);
    }

    public void StartMenuSound()
    {
        AkSoundEngine.PostEvent("menu_main", this.gameObject);
    }

    /// <summary>
    /// Mode starts at 1 and becomes 2 only when the slot's saved info is marked New Game Plus.
    /// </summary>
    public void LoadToLevelMM(int file)
    {
        FileInfo tempFile = GameControl.control.ViewFileInfo(file);
        int mode = 1;

        if (tempFile.NewGamePlus)
        {
            mode = 2;
        }

        if (mode == 2 && !GameControl.control.HasDLC) {
            missingDLC.SetActive(true);
        }
        else {
            LevelManager.lm.LoadToLevel(file, mode);
        }
        
    }

    public void HideTitles()
    {
        defaultTitle.SetActive(false);
        ngpTitle.SetActive(false);
    }
}
