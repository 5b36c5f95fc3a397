/*
 * Each frame, shows its child indicator while skill points are above zero and hides it otherwise.
 */
using UnityEngine;

public class SpendSPReminder : MonoBehaviour
{
    public GameObject child;

    // Update is called once per frame
    void Update()
    {
        if (GameControl.control.SkillPoints > 0)
        {
            child.SetActive(true);
        }
        else
        {
            child.SetActive(false);
        }
    }
}
