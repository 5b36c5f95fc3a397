/*
 * Closes this submenu and returns to the main menu panel, by button or on Cancel, restarting the
 * main menu sound.
 */
using UnityEngine;

public class MainMenuBackController : MonoBehaviour
{
    public GameObject MainMenuPanel;
    public bool busy;

    // Update is called once per frame
    void Update()
    {
        // Other scripts set busy, such as while a dropdown is open, so Cancel won't close the
        // menu.
        if (this.gameObject.activeSelf && !busy) {
            if(Input.GetButtonDown("Cancel")) {
                BackToMainMenu();
            }
        }
    }

    public void BackToMainMenu() {
        this.gameObject.SetActive(false);
        MainMenuPanel.SetActive(true);
        MainMenuPanel.transform.parent.gameObject.GetComponent<NewGameIntroController>().StartMenuSound();
    }
}
