/*
 * Switches the title screen to one menu. Every child of the canvas is hidden, the chosen menu's
 * file buttons are refreshed, and then the requested menu is shown. Menus are told apart only by
 * their GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBtnController : MonoBehaviour
{
    public GameObject canvas;
    public GameObject LFiles;
    public GameObject NFiles;
    public GameObject NGPFiles1;
    public GameObject NGPFiles2;

    public void OpenMenu(GameObject MenuToOpen)
    {
        foreach (Transform mainMenuOption in canvas.transform)
        {
            mainMenuOption.gameObject.SetActive(false);
        }

        if (MenuToOpen.name == "Load")
        {
            // File buttons get slot numbers from 1 in child order, so the first button shows file
            // 1.
            int i = 1;
            foreach (Transform fileButton in LFiles.transform)
            {
                fileButton.GetComponent<FileInfoControllor>().UpdateFileInfo(i, false);
                i++;
            }
        }

        if (MenuToOpen.name == "New Game")
        {
            int i = 1;
            foreach (Transform fileButton in NFiles.transform)
            {
                fileButton.GetComponent<FileInfoControllor>().UpdateFileInfo(i, true);
                i++;
            }
        }

        if (MenuToOpen.name == "New Game Plus")
        {
            int i = 1;
            foreach (Transform fileButton in NGPFiles1.transform)
            {
                // Only the first three buttons in each New Game Plus list are refreshed; later
                // children are skipped but still counted.
                if (i < 4)
                {
                    fileButton.GetComponent<FileInfoControllor>().UpdateFileInfo(i, false);
                }
                i++;
            }

            i = 1;
            foreach (Transform fileButton in NGPFiles2.transform)
            {
                if (i < 4)
                {
                    fileButton.GetComponent<FileInfoControllor>().UpdateFileInfo(i, true);
                }
                i++;
            }

            // The first list always opens shown and the second hidden.
            NGPFiles1.SetActive(true);
            NGPFiles2.SetActive(false);
        }

        MenuToOpen.SetActive(true);
    }

    public void MainMenuExitGame(){
        LevelManager.lm.ExitGame();
    }
}
