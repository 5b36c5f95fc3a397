/*
 * Keeps a TMP dropdown's open list scrolled to the item that keyboard or gamepad selection is on.
 * While the closed dropdown itself is selected, releasing Vertical opens its list if no "Dropdown
 * List" child exists yet. Otherwise, unless the pointer is over the dropdown, Update counts the
 * active rows and the selected row's place among them. It then sets the scrollbar so that this
 * place maps onto 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class DropdownAutoscroller : MonoBehaviour
{
    [Tooltip("Assign to the dropdown that should automatically scroll according to the currently selected item.")]
    public TMP_Dropdown dropdown;

	// Use this for initialization
	void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        // This branch always returns, so the scrolling below only runs once selection has moved
        // off the dropdown object.
        if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject == dropdown.gameObject)
        {
            if(Input.GetButtonUp("Vertical"))
            {
                Transform dropdownList = dropdown.gameObject.transform.Find("Dropdown List");
                if(dropdownList == null)
                {
                    dropdown.Show();
                }
            }
            return;
        }

        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, hits);

        // The first raycast hit is the frontmost UI element under the mouse; when it belongs to
        // the dropdown, scrolling is left to the mouse.
        if(hits.Count > 0 && hits[0].gameObject.transform.IsChildOf(dropdown.gameObject.transform))
        {
            return;
        }
        
        // Only a selected object inside the dropdown whose name starts with "Item " is treated as
        // a list row.
        if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.transform.IsChildOf(dropdown.gameObject.transform) && EventSystem.current.currentSelectedGameObject.name.StartsWith("Item "))
        {
            Transform itemsTransform = EventSystem.current.currentSelectedGameObject.transform.parent;

            int itemCount = 0;
            int childCount = itemsTransform.childCount;
            for(int i = 0; i < childCount; i++)
            {
                if(itemsTransform.GetChild(i).gameObject.activeInHierarchy)
                {
                    itemCount++;
                }
            }

            // The index counts only the active siblings before the selected row, so inactive
            // children are skipped in the same way as in the count above.
            int currentItemIndex = 0;
            for(int i = 0; i < childCount; i++)
            {
                if(itemsTransform.GetChild(i).gameObject == EventSystem.current.currentSelectedGameObject)
                {
                    break;
                }
                if(itemsTransform.GetChild(i).gameObject.activeInHierarchy)
                {
                    currentItemIndex++;
                }
            }

            // With a single row the divisor itemCount - 1 would be zero, so scrolling is skipped.
            if(itemCount > 1)
            {
                // This searches the whole scene by name and takes the first active object called
                // "Scrollbar".
                GameObject scrollbar = GameObject.Find("Scrollbar");

                if(scrollbar != null && scrollbar.activeInHierarchy)
                {
                    Scrollbar sb = scrollbar.GetComponent<Scrollbar>();
                    if(sb.direction == Scrollbar.Direction.TopToBottom)
                    {
                        // For example, with 5 active rows and the third selected (index 2), the
                        // value is 2 / 4 = 0.5; in the other direction the value is flipped,
                        // giving 1 - 0.5.
                        sb.value = (float)currentItemIndex / (itemCount - 1);
                    }
                    else
                    {
                        sb.value = 1f - (float)currentItemIndex / (itemCount - 1);
                    }
                }
            }
        }
    }
}
