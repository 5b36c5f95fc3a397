using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// System menu hub: switching panels, the load and save actions, and returning to the main menu.
/// </summary>
public class SystemMenuManager : MonoBehaviour
{
    public GameObject SystemMenus, Files, player, missingDLC, UIManager;

    public void OpenSystemMenu(GameObject menu) 
    {
        // Hides every panel first, so only the passed menu stays visible.
        foreach(Transform posse in SystemMenus.transform)
        {
            posse.gameObject.SetActive(false);
        }

        menu.SetActive(true);
    }

    public void OpenLoadMenu(GameObject menu)
    {
        UpdateFilesInfo();

        OpenSystemMenu(menu);
    }

    //updates viewable info in the files
    public void UpdateFilesInfo()
    {
        // Save slots are numbered from 1 in the order of the Files children.
        int i = 1;

        foreach(Transform posse in Files.transform)
        {
            posse.GetComponent<FileInfoControllor>().UpdateFileInfo(i);
            i++;
        }
    }

    public void OngoingLoad(int file)
    {
        FileInfo info;
        // NGM is 1 for a normal file and 2 for a New Game Plus file.
        int NGM = 1;
            
        info = GameControl.control.ViewFileInfo(file);
        if (info.NewGamePlus)
        {
            NGM = 2;
        }

        if (NGM == 2 && GameControl.control.HasDLC == false) //don't load the game if trying to load a ngp file without the dlc
        {
            missingDLC.SetActive(true);
        }
        else
        {
            // Audio stops only when the load goes ahead, so a refused load keeps the sound.
            player.GetComponent<EnviromentSoundController>().StopMusic();
            AkSoundEngine.PostEvent("stopall", gameObject);
            //resume from the pause menu
            if (UIManager != null) //programattic set
            {
                UIManager.GetComponent<UIManager>().ResumeGame();
            }
            //fade out to loading screen
            LevelManager.lm.LoadToLevel(file, NGM);
        }
    }

    public void MenuSave()
    {
        GameControl.control.Save(false);
    }

    public void LoadMainMenu()
    {
        AkSoundEngine.PostEvent("resume", gameObject);
        EnviromentSoundController esc = player.GetComponent<EnviromentSoundController>();
        esc.StopMusic();
        esc.StopAllEnvrionments();

        GameControl.control.Save(false); //autosave when you quit to main menu

        // Resets the time scale, which a paused game may have left at 0, before fading to scene 0.
        Time.timeScale = 1f;
        LevelManager.lm.FadeToLevel(0);

    }

    public void InGameExit()
    {
        LevelManager.lm.SaveAndQuit();
    }
}
