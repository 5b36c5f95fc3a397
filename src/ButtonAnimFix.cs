/*
 * Clears the animator's Highlighted trigger whenever the state this behaviour is attached to
 * exits.
 */
using UnityEngine;

public class ButtonAnimFix : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger("Highlighted");
    }
}
