/*
 * Works only while LevelManager reports controller input. When this object is selected, it sets
 * busy on the UIManager of MenuToBusy; while busy, Cancel moves the selection to GoToSelect and
 * clears the state through Unbusy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GetBusyMM : MonoBehaviour
{
    public GameObject MenuToBusy;
    public GameObject GoToSelect;
    UIManager uIManager;

    void Awake()
    {
        uIManager = MenuToBusy.GetComponent<UIManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(LevelManager.lm.ControllerBeingUsed)
        {
            if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                uIManager.busy = true;
            }

            if (uIManager.busy)
            {
                if (Input.GetButtonDown("Cancel"))
                {
                    EventSystem.current.SetSelectedGameObject(GoToSelect);
                    uIManager.Unbusy();
                    
                }

            }
        }

    }
}
