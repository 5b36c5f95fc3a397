using UnityEngine;

public class MainQuestController : MonoBehaviour
{

    private GameObject prev = null;
    private int i = 0;

    /// <summary>
    /// Shows each uncollected quest once the one before it is collected; the first child is always
    /// shown.
    /// </summary>
    void Update()
    {
        i = 0;
        foreach (Transform child in transform)
        {
            if (!(GameControl.control.collected.Contains(child.gameObject.name)))
            {
                if (prev != null)
                {
                    if (!(GameControl.control.collected.Contains(prev.name)))
                    {
                        // i is never 0 when prev is set, so this branch always hides the child.
                        if (i == 0)
                        {
                            child.gameObject.SetActive(true);
                        }
                        else
                        {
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
            i++;
            // prev is not reset between frames, so on the first child it still holds the last
            // child from the previous frame.
            prev = child.gameObject;
        }
    }
}
