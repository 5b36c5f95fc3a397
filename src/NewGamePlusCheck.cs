/*
 * Shows this object only when the game has the DLC and some save file has earned the "No More
 * Distractions" achievement. The save files are scanned once at Start, and Update applies the
 * result.
 */
using UnityEngine;

public class NewGamePlusCheck : MonoBehaviour
{
    private bool ngpSaveFound;

    private void Start()
    {
        ngpSaveFound = false;
        // Checks save slots 1 to 3, skipping files whose Achievements is null.
        for(int i = 1; i < 4; i++)
        {
            FileInfo fi = GameControl.control.ViewFileInfo(i);
            if(fi.Achievements != null)
            {
                if(fi.Achievements.Contains("No More Distractions"))
                {
                    ngpSaveFound = true;
                    // One matching file is enough to enable the object.
                    break;
                }
            }
        }
    }

    private void Update()
    {
        if(GameControl.control.HasDLC)
        {
            if(gameObject.activeSelf && !ngpSaveFound)
            {
                gameObject.SetActive(false);
            }
            if(!gameObject.activeSelf && ngpSaveFound)
            {
                gameObject.SetActive(true);
            }
        } else
        {
            if(gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
