using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;


//putting this on the prefab wasn't working so now it's on the Files Holder object with loads of vars
public class FileInfoControllor : MonoBehaviour
{
    public GameObject AchievementsGO, title, time, level, percent, chievos, cheivoPre;
    public bool ngpMenu;

    public void UpdateFileInfo(int filenumber, bool newgamemenu = false)
    {
        Button choice = GetComponent<Button>();
        // When the file exists in the NG+ menu, the slot can only be picked if the file has the
        // "No More Distractions" achievement.
        if (GameControl.control.FileExists(filenumber))
        {
            gameObject.GetComponent<Button>().interactable = true; //some weirdness with enabling and disabling objects
            FileInfo fileinfo = GameControl.control.ViewFileInfo(filenumber);
            title.GetComponent<TextMeshProUGUI>().SetText("Save " + filenumber + ":");
            // The title's first child is shown only for New Game Plus files.
            if (fileinfo.NewGamePlus)
            {
                title.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                title.transform.GetChild(0).gameObject.SetActive(false);
            }
            // Shown again in case an earlier call found the slot empty and hid them.
            time.SetActive(true);
            level.SetActive(true);
            percent.SetActive(true);
            chievos.SetActive(true);
            level.GetComponent<TextMeshProUGUI>().SetText("Lv " + fileinfo.Level);
            if (ngpMenu)
            {
                if (fileinfo.Achievements != null && fileinfo.Achievements.Contains("No More Distractions"))
                {
                    choice.interactable = true;
                }
                else
                {
                    choice.interactable = false;
                }
            }

            //converting seconds to hours and minutes
            double hours = Math.Floor(fileinfo.PlayTime / 3600f);
            int roundedHours = Mathf.RoundToInt((float)hours);
            int roundedMins = Mathf.FloorToInt((fileinfo.PlayTime - roundedHours * 3600) / 60f);

            string h = "00";
            string m = "00";
            // Pads to two digits; 100 hours or more prints with three digits.
            if (roundedHours < 10)
            {
                h = "0" + roundedHours.ToString();
            }
            else
            {
                h = roundedHours.ToString();
            }

            if (roundedMins < 10)
            {
                m = "0" + roundedMins.ToString();
            }
            else
            {
                m = roundedMins.ToString();
            }

            time.GetComponent<TextMeshProUGUI>().SetText(h + ":" + m);
            percent.GetComponent<TextMeshProUGUI>().SetText(fileinfo.PercentCompletion.ToString() + " % ");

            //set new achievements from files data
            if (fileinfo.Achievements != null)
            {
                // Icons are named after the achievement, and a name already under chievos is
                // skipped, so repeated calls never duplicate icons.
                foreach (string ach in fileinfo.Achievements)
                {
                    bool exists = false;

                    foreach (Transform ct in chievos.transform)
                    {
                        if (ct.gameObject.name == ach)
                        {
                            exists = true;
                        }
                    }

                    if (!exists)
                    {
                        // Make a game object
                        var icon = GameObject.Instantiate(cheivoPre, chievos.transform, false);
                        icon.name = ach;
                        icon.GetComponent<Image>().sprite = AchievementsGO.GetComponent<AchievementsController>().GetAchievementSprite(ach);
                    }
                }
            }

            //resize achievement panel to fit the number of achievements
            chievos.GetComponent<AchievementsPanelFix>().ResizeAchievementPanel(fileinfo.NewGamePlus);
        }
        else //file not there
        {
            // An empty slot is only selectable from the new-game menu.
            if (newgamemenu) //ngp menu stuff
            {
                choice.interactable = true;
            }
            else
            {
                //shut down the exists stuff
                choice.interactable = false;
            }

            // All children except "border" are hidden; the title is then reactivated to show the
            // empty label, without its New Game Plus mark.
            foreach (Transform posse in transform)
            {
                if (posse.gameObject.name != "border")
                {
                    posse.gameObject.SetActive(false);
                }
            }

            title.GetComponent<TextMeshProUGUI>().SetText("Save " + filenumber + ": empty");
            title.SetActive(true);
            title.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
