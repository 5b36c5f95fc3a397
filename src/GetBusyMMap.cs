using UnityEngine;
using UnityEngine.EventSystems;

public class GetBusyMMap : MonoBehaviour
{
    public GameObject MenuToBusy;
    UIManager uIManager;
    bool nextframe;

    void Awake()
    {
        uIManager = MenuToBusy.GetComponent<UIManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(LevelManager.lm.ControllerBeingUsed)
        {
            // Unbusy waits until the child count is back to 3, one frame after the list closes
            // however it closed, so the menu closes before busy is cleared.
            if(nextframe && transform.childCount == 3)
            {
                uIManager.Unbusy();
                nextframe = false;
            }

            // More than three children means an extra panel is open under this object.
            if (transform.childCount > 3)
            {
                uIManager.busy = true;
                nextframe = true;

                if (Input.GetButtonDown("Cancel"))
                {
                    EventSystem.current.SetSelectedGameObject(gameObject);
                }

            }
        }
    }
}
