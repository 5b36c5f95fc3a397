/*
 * Controls the main menu's Continue button from the CurrentFile player pref, where a value above 0
 * names a save slot. Start reads that slot's FileInfo once; Update deactivates the button when no
 * slot is set, or when the save is New Game Plus and the DLC is absent. ContinueGame reads the
 * info again, opens the missingDLC panel in that case, and otherwise loads the slot through
 * LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueButtonController : MonoBehaviour
{
    public GameObject missingDLC;
    private FileInfo FI;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("CurrentFile") && PlayerPrefs.GetInt("CurrentFile") > 0)
        {
            // Read here for Update's check; ContinueGame reads it again for the file it loads.
            FI = GameControl.control.ViewFileInfo(PlayerPrefs.GetInt("CurrentFile"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.HasKey("CurrentFile") && PlayerPrefs.GetInt("CurrentFile") > 0)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            // FI may be null when Start found no file, and in that case this test does not hide
            // the button.
            if (!GameControl.control.HasDLC && FI != null && FI.NewGamePlus)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void ContinueGame()
    {
        if (PlayerPrefs.HasKey("CurrentFile") && PlayerPrefs.GetInt("CurrentFile") > 0)
        {
            FI = GameControl.control.ViewFileInfo(PlayerPrefs.GetInt("CurrentFile"));
            if (!GameControl.control.HasDLC && FI != null && FI.NewGamePlus)
            {
                missingDLC.SetActive(true);
            }
            else
            {
                // Example: an NG+ save in slot 3 loads with LoadToLevel(3, 2).
                int fileType = 1; // 1 for New 2 for NG+
                if (FI.NewGamePlus)
                {
                    fileType = 2;
                }
                LevelManager.lm.LoadToLevel(PlayerPrefs.GetInt("CurrentFile"), fileType);
            }
        }
        else
        {
            // Reached only when the pref is missing or 0, which Update normally prevents by
            // keeping the button inactive.
            Debug.LogError("No current file set. Load Game instead");
        }
    }
}
