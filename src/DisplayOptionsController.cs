/*
 * Applies display settings chosen by dropdown index and stores each index in PlayerPrefs under its
 * own key. On Start, saved indices go back into the dropdowns; for HUD, frame rate and vSync the
 * setter is also called directly. Start then rebuilds the resolution list from Screen.resolutions.
 * SetResolution and SetWindowMode share the width and height fields: SetResolution fills them and
 * then re-applies the saved window mode, and SetWindowMode resizes with those fields, or with the
 * current screen size while they are still zero.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DisplayOptionsController : MonoBehaviour
{
    Resolution[] resolutions;
    public TMP_Dropdown resolutionDropdown, qualityDropdown, windowDropdown, HUDDropdown, vSyncDropdown, FRDropdown;
    FullScreenMode fsm;
    int width, height;

   
    void Start() 
    {
        //set dropdown defaults
         
        if (PlayerPrefs.HasKey("Quality"))
        {
            qualityDropdown.value = PlayerPrefs.GetInt("Quality");
        }

        if (PlayerPrefs.HasKey("Window Mode"))
        {
            windowDropdown.value = PlayerPrefs.GetInt("Window Mode");
        }

        if (PlayerPrefs.HasKey("Resolution"))
        {
            resolutionDropdown.value = PlayerPrefs.GetInt("Resolution");
        }
            
        if (PlayerPrefs.HasKey("HUD")) //changing the HUD value doesn't trigger the method? Checking here
        {
            SetHUDMode(PlayerPrefs.GetInt("HUD"));
            HUDDropdown.value = PlayerPrefs.GetInt("HUD");
        }

        // The setter runs only when the saved index differs from the dropdown's current value.
        if (PlayerPrefs.HasKey("FrameRate") && FRDropdown.value != PlayerPrefs.GetInt("FrameRate"))
        {
            SetFrameRateCap(PlayerPrefs.GetInt("FrameRate"));
            FRDropdown.value = PlayerPrefs.GetInt("FrameRate");
        }

        if (PlayerPrefs.HasKey("vSync") && vSyncDropdown.value != PlayerPrefs.GetInt("vSync"))
        {
            SetvSync(PlayerPrefs.GetInt("vSync"));
            vSyncDropdown.value = PlayerPrefs.GetInt("vSync");
        }

        if (PlayerPrefs.HasKey("vSync") && vSyncDropdown.value != PlayerPrefs.GetInt("vSync"))
        {
            SetvSync(PlayerPrefs.GetInt("vSync"));
            vSyncDropdown.value = PlayerPrefs.GetInt("vSync");
        }

        // This runs after the saved resolution index was placed in the dropdown, and it overwrites
        // that value with the entry matching the current screen size.
        FixResolutions();
    }

    private void FixResolutions()
    {
        resolutions = Screen.resolutions;
        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();
        // Stays 0 if no entry matches the screen size. Entries that share a width and height but
        // differ in refresh rate all match, and the last one wins.
        int currentResolutionIndex = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].ToString();
            options.Add(option);

            if (resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
            {
                currentResolutionIndex = i;
            }
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
        PlayerPrefs.SetInt("Quality", qualityIndex);
    }

    public void SetWindowMode(int windowIndex)
    {
        // On non-PC, index 2 becomes 3, so exclusive fullscreen turns into a maximized window. The
        // remapped 3 is the value saved below.
        if (windowIndex == 2 && !GameControl.control.isPC)//switch away from exclusive fullscreen on console
        {
            windowIndex = 3;
        }

        // An index outside 0–3 matches no case and leaves fsm at its previous value.
        switch (windowIndex)
        {
            case 0://windowed
                fsm = FullScreenMode.Windowed;
                break;
            case 1://borderless
                fsm = FullScreenMode.FullScreenWindow;
                break;
            case 2://fullscreen
                fsm = FullScreenMode.ExclusiveFullScreen;
                break;
            case 3://maximized window
                fsm = FullScreenMode.MaximizedWindow;
                break;
        }

        // The width and height fields stay zero until SetResolution has run on this instance, so
        // the current screen size is used until then.
        if (width != 0 && height != 0)
        {
            Screen.SetResolution(width, height, fsm);
        }
        else
        {
            Screen.SetResolution(Screen.width, Screen.height, fsm);
        }
        PlayerPrefs.SetInt("Window Mode", windowIndex);
    }

    public void SetHUDMode(int HUDIndex)
    {
        PlayerPrefs.SetInt("HUD", HUDIndex);
    }

    public void SetResolution(int resolutionIndex)
    {
        // resolutions is still null if this is called before Start has run FixResolutions. An
        // out-of-range index throws on the next line.
        if (resolutions == null)
        {
            FixResolutions();
        }
        Resolution resolution = resolutions[resolutionIndex];
        width = resolution.width;
        height = resolution.height;

        // Re-applying the window mode is what actually resizes the screen. With no saved mode,
        // index 1 (borderless) is used, and SetWindowMode then saves it.
        if (PlayerPrefs.HasKey("Window Mode"))
        {
            SetWindowMode(PlayerPrefs.GetInt("Window Mode"));
        }
        else
        {
            SetWindowMode(1);
        }

        PlayerPrefs.SetInt("Resolution", resolutionIndex);
    }

    public void SetFrameRateCap(int FRIndex)
    {
        // Indices 0–4 map to 30, 60, 120 and 144 fps, and to -1, Unity's platform default. Any
        // other index leaves the target unchanged but is still saved.
        switch (FRIndex)
        {
            case 0:
                Application.targetFrameRate = 30;
                break;
            case 1:
                Application.targetFrameRate = 60;
                break;
            case 2:
                Application.targetFrameRate = 120;
                break;
            case 3:
                Application.targetFrameRate = 144;
                break;
            case 4:
                Application.targetFrameRate = -1;
                break;
        }
        PlayerPrefs.SetInt("FrameRate", FRIndex);
    }

    public void SetvSync(int vSIndex)
    {
        // A nonzero vSyncCount waits for that many vertical blanks per frame, and Unity then
        // ignores targetFrameRate on most platforms.
        switch (vSIndex)
        {
            case 0://off
                QualitySettings.vSyncCount = 0;
                break;
            case 1://1
                QualitySettings.vSyncCount = 1;
                break;
            case 2://2
                QualitySettings.vSyncCount = 2;
                break;
        }
        PlayerPrefs.SetInt("vSync", vSIndex);
    }

    public void SetCombatUI()//toggles the combat hud to turn on and off (off by default)
    {
        // A missing key counts as 0, so the first call stores 1.
        int value = 0;

        if (PlayerPrefs.HasKey("CombatUI"))
        {
            value = PlayerPrefs.GetInt("CombatUI");
        }

        if (value == 0)
            value = 1;
        else
            value = 0;

        PlayerPrefs.SetInt("CombatUI", value);
    }
}
