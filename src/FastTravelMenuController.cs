/*
 * Refreshes the fast-travel menu from saved progress. Without the "Fast Travel" skill, only the
 * not-unlocked notice is shown. With the skill, the title, instructions and location list appear.
 * Each of the six destinations then shows its name and an interactable button when its key is in
 * FastTravelPoints, and "???" with a disabled button when it is not.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FastTravelMenuController : MonoBehaviour
{
    public GameObject locations;
    public GameObject title;
    public GameObject instruc;
    public GameObject notunlocked;

    public TextMeshProUGUI village;
    public TextMeshProUGUI kingdom;
    public TextMeshProUGUI mtn;
    public TextMeshProUGUI city;
    public TextMeshProUGUI cave;
    public TextMeshProUGUI desert;

    public Button villageBtn;
    public Button kingdomBtn;
    public Button mtnBtn;
    public Button cityBtn;
    public Button caveBtn;
    public Button desertBtn;

    /// <summary>
    /// Because this runs every frame while the menu is active, a skill or point unlocked while the
    /// menu is open shows up at once.
    /// </summary>
    private void Update()
    {
        if (GameControl.control.SkillsUnlocked.Contains("Fast Travel"))
        {
            // Each SetActive call is guarded by a state check, so an object is only toggled when
            // its state actually differs.
            if (notunlocked.activeSelf == true)
            {
                notunlocked.SetActive(false);
            }
            if (instruc.activeSelf == false)
            {
                instruc.SetActive(true);
            }
            if (locations.activeSelf == false)
            {
                locations.SetActive(true);
            }
            if (title.activeSelf == false)
            {
                title.SetActive(true);
            }

            // Keys are matched exactly; for example, a saved "village" point shows "Arrogania -
            // Prefator".
            if (GameControl.control.FastTravelPoints.Contains("village") == false)
            {
                village.SetText("???");
                villageBtn.interactable = false;
            }
            else
            {
                village.SetText("Arrogania - Prefator");
                villageBtn.interactable = true;
            }
            if (GameControl.control.FastTravelPoints.Contains("kingdom") == false)
            {
                kingdom.SetText("???");
                kingdomBtn.interactable = false;
            }
            else
            {
                kingdom.SetText("Arrogania - Leodom");
                kingdomBtn.interactable = true;
            }
            if (GameControl.control.FastTravelPoints.Contains("mtns") == false)
            {
                mtn.SetText("???");
                mtnBtn.interactable = false;
            }
            else
            {
                mtn.SetText("Escia - Absenti");
                mtnBtn.interactable = true;
            }
            if (GameControl.control.FastTravelPoints.Contains("city") == false)
            {
                city.SetText("???");
                cityBtn.interactable = false;
            }
            else
            {
                city.SetText("Skyarche");
                cityBtn.interactable = true;
            }
            // The keys must equal the names of the objects that FastTravelUnlocker records. This
            // one is "cave", not "caves", and renaming either side hides the destination.
            if (GameControl.control.FastTravelPoints.Contains("cave") == false)
            {
                cave.SetText("???");
                caveBtn.interactable = false;
            }
            else
            {
                cave.SetText("Lidlum -            The Lake of Fire");
                caveBtn.interactable = true;
            }
            if (GameControl.control.FastTravelPoints.Contains("desert") == false)
            {
                desert.SetText("???");
                desertBtn.interactable = false;
            }
            else
            {
                desert.SetText("The Infinite Wastes");
                desertBtn.interactable = true;
            }
        }
        else
        {
            if (notunlocked.activeSelf == false)
            {
                notunlocked.SetActive(true);
            }
            if (instruc.activeSelf == true)
            {
                instruc.SetActive(false);
            }
            if (locations.activeSelf == true)
            {
                locations.SetActive(false);
            }
            if (title.activeSelf == true)
            {
                title.SetActive(false);
            }
        }
    }
}
