/*
 * Plays the notify animation when the DLC is owned but none of save slots 1 to 3 is a New Game
 * Plus file; without the DLC nothing happens.
 */
using UnityEngine;

public class NewGamePlusNotif : MonoBehaviour
{
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void NGPNotification()
    {
        bool anyNGPSave = false;

        // only check if you have the DLC
        if (GameControl.control.HasDLC)
        {
            for(int i = 1; i < 4; i++)
            {
                FileInfo tempfile = GameControl.control.ViewFileInfo(i);
                if (tempfile.NewGamePlus)
                {
                    anyNGPSave = true;
                    break;
                }
            }
            if (!anyNGPSave)
            {
                anim.SetTrigger("notify");
            }
        }
    }

}
