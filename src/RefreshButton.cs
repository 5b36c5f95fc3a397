/*
 * Keeps this object active only while the achievement list contains "Anticlimactic", checking
 * every frame and toggling only when the state differs.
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
            if(!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            if(gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
