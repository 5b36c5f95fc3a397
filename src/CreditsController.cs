/*
 * Shows and hides a credits panel on this object. StartCredits turns off the pick-up manager's
 * movement flag, posts a "pause" sound event, activates the object and sets the Animator's
 * "Rolling" bool. EndCredits reverses each of those steps.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour
{
    public GameObject PUManagerGO;

    PickUpManager pickUpManager;

    private void Awake()
    {
        if(PUManagerGO != null)
        {
            pickUpManager = PUManagerGO.GetComponent<PickUpManager>();
        }
    }

    private void Update()
    {
        // Update runs only while the object is active, so holding Cancel ends the credits on the
        // first frame it is read.
        if (gameObject.activeSelf && Input.GetButton("Cancel"))
        {
            EndCredits();
        }
    }
    public void EndCredits()
    {
        AkSoundEngine.PostEvent("resume", gameObject);
        gameObject.SetActive(false);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.SetBool("Rolling", false);
        if(pickUpManager != null)
        {
            pickUpManager.movement = true;
        }
    }

    public void StartCredits()
    {
        if(pickUpManager != null)
        {
            pickUpManager.movement = false;
        }
        AkSoundEngine.PostEvent("pause", gameObject);
        gameObject.SetActive(true);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.SetBool("Rolling", true);
    }
}
