/*
 * Selects this object in the EventSystem whenever it is enabled, but only while LevelManager
 * reports a controller in use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectOnEnable : MonoBehaviour
{
    void OnEnable()
    {
        if(LevelManager.lm.ControllerBeingUsed)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
