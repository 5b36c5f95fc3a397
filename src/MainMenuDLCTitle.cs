/*
 * Chooses between the default and DLC title at start, playing the DLC title's startUp animation
 * when the DLC is owned. Its show trigger fires once, on the first frame that hudOption and auto
 * are both inactive.
 */
using UnityEngine;

public class MainMenuDLCTitle : MonoBehaviour
{
    public GameObject hudOption;
    public GameObject auto;

    public GameObject defaultTitle;
    public GameObject dlcTitle;
    private Animator anim;
    private bool shown;

    void Start()
    {
        anim = dlcTitle.GetComponent<Animator>();
        if(GameControl.control.HasDLC) {
            shown = false;
            anim.SetTrigger("startUp");
            defaultTitle.SetActive(false);
            dlcTitle.SetActive(true);
        }
        else {
            defaultTitle.SetActive(true);
            dlcTitle.SetActive(false);
        }
    }

    void Update()
    {
        if (!hudOption.activeSelf && !auto.activeSelf && !shown) {
            anim.SetTrigger("show");
            shown = true;
        }
    }
}
