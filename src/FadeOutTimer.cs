using UnityEngine;

/// <summary>
/// Fires the animator's fade trigger after Timer seconds of the child being shown.
/// </summary>
public class FadeOutTimer : MonoBehaviour
{
    public float Timer = 20f;
    public Animator animator;
    public GameObject child;

    private void Update()
    {
        if (child.activeSelf)
        {
            if (Timer > 0)
            {
                // Timer is never reset, so once it runs out the trigger is set again every frame.
                Timer -= Time.deltaTime;
            }
            else
            {
                animator.SetTrigger("TimerDone");
            }
        }
    }
}
