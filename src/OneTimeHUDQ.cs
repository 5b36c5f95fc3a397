/*
 * Saves the chosen HUD value under the HUD key and fades the question out.
 */
using UnityEngine;

public class OneTimeHUDQ : MonoBehaviour
{
    public Animator HudAnim;

    public void SetHudFT(int value)
    {
        PlayerPrefs.SetInt("HUD", value);
        HudAnim.SetTrigger("FadeOut");
    }
}
