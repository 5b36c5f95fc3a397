/*
 * Clears the EventSystem selection when the pointer leaves this object, dropping its selected
 * look.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHoverFix : MonoBehaviour, IPointerExitHandler
{
    public void OnPointerExit(PointerEventData evd)
    {
        EventSystem.current.SetSelectedGameObject(null);
    }
}
