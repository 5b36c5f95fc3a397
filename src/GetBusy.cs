/*
 * When this object is the EventSystem's current selection, it marks the MainMenuBackController on
 * MenuToBusy as busy. While that flag is set, a Cancel press moves the selection to GoToSelect and
 * clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GetBusy : MonoBehaviour
{
    public GameObject MenuToBusy;
    public GameObject GoToSelect;
    MainMenuBackController mainMenuBackController;

    void Awake()
    {
        mainMenuBackController = MenuToBusy.GetComponent<MainMenuBackController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject == gameObject)
        {
            mainMenuBackController.busy = true;
        }

        if (mainMenuBackController.busy)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                EventSystem.current.SetSelectedGameObject(GoToSelect);
                mainMenuBackController.busy = false;
            }
        }

    }
}
