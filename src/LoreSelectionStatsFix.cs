/*
 * Keeps the stat box under Info from holding selection: when the box becomes selected, selection
 * moves to a lore entry instead. LateUpdate remembers whichever object was selected before the
 * box. NextSelectableEntry then walks the hierarchy from that object in the same way as
 * LoreSelectionFix's search, reading that object's info flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


//this should live on the stat box area under Info

public class LoreSelectionStatsFix : MonoBehaviour
{
    public GameObject previouslySelected;

    void LateUpdate() {
        if(EventSystem.current.currentSelectedGameObject != null) {
            
            // Redirects only when the previous object has LoreSelectionFix and isn't marked top;
            // otherwise the box stays selected.
            if(EventSystem.current.currentSelectedGameObject == this.gameObject) {
                if(previouslySelected.GetComponent<LoreSelectionFix>() != null) {
                    if(!previouslySelected.GetComponent<LoreSelectionFix>().top) {
                        EventSystem.current.SetSelectedGameObject(NextSelectableEntry(previouslySelected));
                    }
                }
            }
            else {
                // Any other selection is stored, so previouslySelected holds the object selected
                // just before the box.
                previouslySelected = EventSystem.current.currentSelectedGameObject;
            }

        }


    }

    public GameObject NextSelectableEntry(GameObject previous)
    {
        GameObject nextSelected = null;
        LoreSelectionFix fix = previous.GetComponent<LoreSelectionFix>();
        if (!fix.info) {
            int sIndex = previous.transform.GetSiblingIndex();
            if (sIndex > 0)
            {
                // The scan starts at the previous entry's own index, so it is chosen again if
                // still interactable; otherwise the nearest earlier interactable sibling, then
                // child 0, then the grandparent's first child.
                for(int i = sIndex; i > 0; i--) {
                    Transform sibling = previous.transform.parent.GetChild(i);
                    if(sibling.GetComponent<Button>().interactable)
                    {
                        nextSelected = sibling.gameObject;
                        break;
                    } 
                    else if (i == 1)
                    {
                        Transform firstSibling = previous.transform.parent.GetChild(0);
                        if(firstSibling.GetComponent<Button>().interactable)
                        {
                            nextSelected = firstSibling.gameObject;
                        }
                        else
                        {
                            nextSelected = previous.transform.parent.parent.GetChild(0).gameObject;
                        }
                    }
                }
            }
            else
            {
                nextSelected = previous.transform.parent.parent.GetChild(0).gameObject;
            }
        }
        else
        {
            // For an entry in an Info group, the group before its parent is searched, last entry
            // first, with that group's child 0 as fallback.
            int sIndex = previous.transform.parent.GetSiblingIndex();
            Transform previousGroup = previous.transform.parent.parent.GetChild(sIndex - 1);
            bool found = false;
            
            Transform previousEntries = previousGroup.GetChild(1);
            for (int i = previousEntries.childCount - 1; i >= 0; i--) {
                Transform child = previousEntries.GetChild(i);
                if (child.GetComponent<Button>().interactable)
                {
                    nextSelected = child.gameObject;
                    found = true;
                    break;
                } 
            }
            if (!found) {
                nextSelected = previousGroup.GetChild(0).gameObject;
            }

        }
        
        return nextSelected;
    }
}
