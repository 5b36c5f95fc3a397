/*
 * Finds which lore button should take selection when moving back from this one, working from the
 * button's place in the hierarchy. Plain entries are siblings in one list, and the list's parent's
 * first child is the fallback. Entries inside an Info group look instead at the group before their
 * parent. Debug lines log the flag, the group name and the chosen object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


//this script should live on the Lore Buttons under Contents
public class LoreSelectionFix : MonoBehaviour
{
    public bool info; //has parent Info component
    public bool top;

    private GameObject NextSelectableEntry()
    {
        GameObject nextSelected = null;

        Debug.Log("hey " + info);
        
        // Plain entry: scan from its own index down to 1 for an interactable Button, then try
        // index 0, then fall back to the grandparent's first child. With index 3 and children 3 to
        // 1 all non-interactable, an interactable child 0 is chosen.
        if (!info) {
            int sIndex = this.transform.GetSiblingIndex();
            if (sIndex > 0)
            {
                for(int i = sIndex; i > 0; i--) {
                    Transform sibling = this.transform.parent.GetChild(i);
                    if(sibling.GetComponent<Button>().interactable)
                    {
                        nextSelected = sibling.gameObject;
                        break;
                    } 
                    else if (i == 1)
                    {
                        Transform firstSibling = this.transform.parent.GetChild(0);
                        if(firstSibling.GetComponent<Button>().interactable)
                        {
                            nextSelected = firstSibling.gameObject;
                        }
                        else
                        {
                            nextSelected = this.transform.parent.parent.GetChild(0).gameObject;
                        }
                    }
                }
            }
            else
            {
                nextSelected = this.transform.parent.parent.GetChild(0).gameObject;
            }
        }
        else
        {
            // Info entry: each group's child 1 holds its entries, scanned last to first; if none
            // is interactable, the group's child 0 is taken.
            int sIndex = this.transform.parent.GetSiblingIndex();
            Transform previousGroup = this.transform.parent.parent.GetChild(sIndex - 1);
            
            Debug.Log(previousGroup.name);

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
        
        

        Debug.Log(nextSelected.name);
        return nextSelected;
    }
}
