using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuDropdownGetBusy : MonoBehaviour
{
    public GameObject MenuToBusy;

    private MainMenuBackController mainMenuBackController;
    bool nextframe = false;

    void Awake()
    {
        mainMenuBackController = MenuToBusy.GetComponent<MainMenuBackController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Three children is the closed state; busy is cleared one frame after the list closes,
        // however it closed, so the back controller ignores a Cancel press that closed it.
        if (nextframe && this.transform.childCount == 3) {
            mainMenuBackController.busy = false;
            nextframe = false;
        }
        // Extra children appear while the dropdown list is open.
        if (this.transform.childCount > 3) {
            mainMenuBackController.busy = true;
            nextframe = true;
            if (Input.GetButtonDown("Cancel"))
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }
        }
    }
}
