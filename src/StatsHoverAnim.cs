/*
 * Plays a hover animation on a stats element only when the "Advanced Tracking" skill is unlocked.
 * If the object was inactive when the hover starts, it is turned on with animate set and the
 * activation is remembered. When the hover ends, it is turned off again unless the given toggle is
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsHoverAnim : MonoBehaviour
{
    private bool turnOff;

    public void StartStatAnimation()
    {
        if (GameControl.control.SkillsUnlocked.Contains("Advanced Tracking"))
        {
            turnOff = false;
            Animator anim = gameObject.GetComponent<Animator>();

            // An object that is already active only gets animate cleared at the start of a hover.
            if (gameObject.activeSelf)
            {
                anim.SetBool("animate", false);
            }
            else
            {
                gameObject.SetActive(true);
                anim.SetBool("animate", true);
                turnOff = true;
            }
        }
    }

    public void EndStatAnimation(GameObject go)
    {
        if (GameControl.control.SkillsUnlocked.Contains("Advanced Tracking"))
        {
            Animator anim = gameObject.GetComponent<Animator>();
            anim.SetBool("animate", false);
        }
        
        // turnOff is set only by a hover start that activated the object. go must carry a Toggle;
        // while that toggle is on, the object stays shown.
        if (turnOff && !go.transform.GetComponent<Toggle>().isOn)
        {
            gameObject.SetActive(false);
        }
    }
}
