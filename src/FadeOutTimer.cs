using UnityEngine;

/// <summary>
/// Fires the animator's fade trigger after Timer seconds of the child being shown.
/// </summary>
public class FadeOutTimer : MonoBehaviour
{
    public float Timer = 20f;
    public Animator animator;
    public GameObject child;
    private float startTimer;

    private void Start()
    {
        startTimer = Timer;
    }

    private void Update()
    {
        if (child.activeSelf)
        {
            if (Timer > 0)
            {
                // Once it runs out the trigger is set again every frame until the child is hidden.
                Timer -= Time.deltaTime;
            }
            else
            {
                animator.SetTrigger("TimerDone");
            }
        }
        else
        {
            // A later showing waits the full time again.
            Timer = startTimer;
        }
    }
}
