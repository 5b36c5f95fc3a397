/*
 * Changes which control is reached by pressing down from this Selectable, depending on which menu
 * is open. Navigation is a struct, so the method edits a copy and assigns it back for the change
 * to take effect. Each target must carry the expected component: a Toggle, Button or Slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeExplicitSelection : MonoBehaviour
{
    public GameObject StatsDown;
    public GameObject SkillsDown;
    public GameObject LoreDown;
    public GameObject ChievoDown;
    public GameObject SystemDown;

    public void UpdateExplicitDown(string Menu)
    {
        Navigation navigation = gameObject.GetComponent<Selectable>().navigation;
        switch (Menu)
        {
            case "StatsMenu":
                navigation.selectOnDown = StatsDown.GetComponent<Toggle>();
                break;
            case "SkillsMenu":
                navigation.selectOnDown = SkillsDown.GetComponent<Button>();
                break;
            case "LoreMenu":
                navigation.selectOnDown = LoreDown.GetComponent<Toggle>();
                break;
            case "AchievementsMenu":
                navigation.selectOnDown = ChievoDown.GetComponent<Slider>();
                break;
            case "SystemMenu":
                navigation.selectOnDown = SystemDown.GetComponent<Button>();
                break;

            // An unknown menu name leaves selectOnDown unchanged, though the copy is still written
            // back.
            default:
                break;
        }
        gameObject.GetComponent<Selectable>().navigation = navigation;
    }
}
