/*
 * Hides or shows the combat tutorial and its two animators from the CombatUI preference. Each
 * frame it shows either the keyboard or the controller prompts, following
 * LevelManager.lm.ControllerBeingUsed. CheckForTutorial only runs when other code calls it.
 */
using UnityEngine;

public class CombatTutorial : MonoBehaviour
{
    public GameObject tutorial;
    public GameObject keys;
    public GameObject con;
    public Animator left;
    public Animator right;

    public void CheckForTutorial()
    {
        // A stored CombatUI of 1 hides the tutorial; a missing key or any other value shows it.
        if(PlayerPrefs.HasKey("CombatUI") && PlayerPrefs.GetInt("CombatUI") == 1)
        {
            tutorial.SetActive(false);
            left.enabled = false;
            right.enabled = false;
        } else
        {
            tutorial.SetActive(true);
            left.enabled = true;
            right.enabled = true;
        }
    }

    private void Update()
    {
        if(LevelManager.lm.ControllerBeingUsed)
        {
            keys.SetActive(false);
            con.SetActive(true);
        } else
        {
            con.SetActive(false);
            keys.SetActive(true);
        }
    }
}
