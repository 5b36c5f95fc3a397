/*
 * Confirmation modal on the save-slot menu, used for deleting a save and for overwriting an
 * occupied slot when starting a new game or New Game Plus. OpenAYSModal records the 1-based slot
 * in filetodelete, shows the modal and sets MainMenuBackController.busy; DeleteAreYouSure and
 * NewAreYouSure then act on that slot, and Cancel in Update closes the modal. NewGameCheck only
 * opens the modal when the slot already holds a save; otherwise it starts the game immediately.
 * For New Game Plus, SelectForNewGamePlus must run first to record fileToNGPFrom and switch from
 * selectFiles to startFiles. After the modal closes, focus goes to the first interactable Button
 * in the slot list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AreYouSureController : MonoBehaviour
{
    public int filetodelete;
    public int fileToNGPFrom;
    public GameObject LFiles;
    public GameObject CanvasAnim;
    public GameObject MainMenuBackGO;
    public GameObject SelectOnEnable;
    private NewGameIntroController newGameIntroController;
    private MainMenuBackController mainMenuBackController;

    /// <summary>
    /// startFiles may be null. When it is set, Cancel and "no" return focus to it instead of to
    /// LFiles.
    /// </summary>
    public GameObject selectFiles, startFiles;
    public bool isNewGamePlus;

    private void Awake()
    {
        mainMenuBackController = MainMenuBackGO.GetComponent<MainMenuBackController>();
        newGameIntroController = CanvasAnim.GetComponent<NewGameIntroController>();
    }

    public void OpenAYSModal(int f)
    {
        filetodelete = f;
        // Activating the object first makes Awake run if it has not yet, so mainMenuBackController
        // is set before the next line uses it.
        gameObject.SetActive(true);
        mainMenuBackController.busy = true;
        EventSystem.current.SetSelectedGameObject(SelectOnEnable, null);
    }

    private void Update()
    {
        // Cancel only closes the modal while busy is set and the modal is visible.
        if (mainMenuBackController.busy && gameObject.activeSelf && Input.GetButtonDown("Cancel"))
        {
            gameObject.SetActive(false);
            mainMenuBackController.busy = false;
            GameObject t = null;
            Transform tr = LFiles.transform;
            if(startFiles != null)
            {
                tr = startFiles.transform;
            }
            foreach (Transform child in tr.transform)
            {
                if (child.gameObject.GetComponent<Button>() != null)
                {
                    if (child.gameObject.GetComponent<Button>().interactable == true)
                    {
                        t = child.gameObject;
                        break;
                    }
                }
            }
            EventSystem.current.SetSelectedGameObject(t, null);
        }
    }

    public void DeleteAreYouSure(bool yes)
    {
        mainMenuBackController.busy = false;
        if (yes)
        {
            GameControl.control.DeleteGame(filetodelete);
            // Resets the remembered slot to 0 when it was the deleted one;
            // ContinueButtonController treats 0 as meaning no file.
            if (PlayerPrefs.GetInt("CurrentFile") == filetodelete)
            {
                PlayerPrefs.SetInt("CurrentFile", 0);
            }
            // LFiles children are assumed to be in slot order, so the i-th child is refreshed with
            // slot number i, starting at 1.
            int i = 1;
            foreach (Transform child in LFiles.transform)
            {
                child.GetComponent<FileInfoControllor>().UpdateFileInfo(i, false);
                i++;
            }
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
        // Focus goes back to the first interactable slot button, as when Cancel closes the modal.
        GameObject t = null;
        foreach (Transform child in LFiles.transform)
        {
            if (child.gameObject.GetComponent<Button>() != null && child.gameObject.GetComponent<Button>().interactable == true)
            {
                t = child.gameObject;
                break;
            }
        }
        EventSystem.current.SetSelectedGameObject(t, null);
    }

    public void NewGameCheck(int f)
    {
        if (GameControl.control.FileExists(f))
        {
            OpenAYSModal(f);
        }
        else
        {
            // NewGameCheck can run before this object was ever active, in which case Awake has not
            // cached the controller yet.
            if(newGameIntroController == null)
            {
                newGameIntroController = CanvasAnim.GetComponent<NewGameIntroController>();
            }
            newGameIntroController.StopMenuSound();
            if (!isNewGamePlus)
            {
                GameControl.control.NewGame(f);
                filetodelete = f;
                CanvasAnim.GetComponent<Animator>().SetTrigger("Intro");
            }
            else
            {
                GameControl.control.StartNewGamePlus(fileToNGPFrom, f);
                newGameIntroController.LoadToLevelMM(f);
            }
        }
    }

    public void NewAreYouSure(bool yes)
    {
        if (yes)
        {
            gameObject.SetActive(false);
            // Deletes the old save before NewGame or StartNewGamePlus writes into the same slot.
            GameControl.control.DeleteGame(filetodelete);
            if (!isNewGamePlus)
            {
                GameControl.control.NewGame(filetodelete);
                CanvasAnim.GetComponent<Animator>().SetTrigger("Intro");
            }
            else
            {
                GameControl.control.StartNewGamePlus(fileToNGPFrom, filetodelete);
                newGameIntroController.LoadToLevelMM(filetodelete);
            }
        }
        else
        {
            gameObject.SetActive(false);
            mainMenuBackController.busy = false;
            GameObject t = null;
            Transform tr = LFiles.transform;
            if (startFiles != null)
            {
                tr = startFiles.transform;
            }
            foreach (Transform child in tr)
            {
                if (child.gameObject.GetComponent<Button>() != null)
                {
                    if (child.gameObject.GetComponent<Button>().interactable == true)
                    {
                        t = child.gameObject;
                        break;
                    }
                }
            }
            EventSystem.current.SetSelectedGameObject(t, null);
        }
    }

    public void SelectForNewGamePlus(int f)
    {
        fileToNGPFrom = f;
        selectFiles.SetActive(false);
        startFiles.SetActive(true);

        GameObject t = null;
        foreach (Transform child in startFiles.transform)
        {
            if (child.gameObject.GetComponent<Button>() != null)
            {
                child.gameObject.GetComponent<Button>().interactable = true;
            }
        }
        // f is 1-based, so slot 2 maps to child 1; the source slot's button is disabled so New
        // Game Plus cannot be started into the slot it copies from.
        startFiles.transform.GetChild(f - 1).GetComponent<Button>().interactable = false;
        foreach (Transform child in startFiles.transform)
        {
            if (child.gameObject.GetComponent<Button>() != null)
            {
                if (child.gameObject.GetComponent<Button>().interactable == true)
                {
                    t = child.gameObject;
                    break;
                }
            }
        }
        EventSystem.current.SetSelectedGameObject(t, null);
    }    
}
