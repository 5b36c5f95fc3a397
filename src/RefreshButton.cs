/*
 * Keeps this object's first child, the button, active only while the achievement list contains
 * "Anticlimactic", checking every frame and toggling only when the state differs; this object
 * stays active so the check goes on while the button is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RefreshButton : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if(GameControl.control.Achievements.Contains("Anticlimactic"))
        {
            if(!transform.GetChild(0).gameObject.activeSelf)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        else
        {
            if(transform.GetChild(0).gameObject.activeSelf)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
}
