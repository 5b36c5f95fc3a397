/*
 * Each frame, reveals uncollected children as a chain: a child is shown when the child before it
 * is collected, and the first child is always shown. Collected children are left as they are.
 */
using UnityEngine;

public class MainQuestController : MonoBehaviour
{

    private GameObject prev = null;
    private int childIndex = 0;

    void Update()
    {
        childIndex = 0;
        foreach (Transform child in transform)
        {
            if (!GameControl.control.collected.Contains(child.gameObject.name))
            {
                // prev is null only on the very first child of the first frame.
                if (prev != null)
                {
                    if (!GameControl.control.collected.Contains(prev.name))
                    {
                        // On the first child, prev still holds last frame's last child, so the
                        // first child is always shown.
                        if (childIndex == 0)
                        {
                            child.gameObject.SetActive(true);
                        }
                        else
                        {
                            // An uncollected child after an uncollected one is hidden; with A
                            // collected and B and C not, B shows and C hides.
                            child.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }
                else
                {
                    child.gameObject.SetActive(true);
                }
            }
            childIndex++;
            prev = child.gameObject;
        }
    }
}
