/*
 * Binds one slider to the AkSoundEngine RTPC named by which, saving the value in PlayerPrefs under
 * that same key and restoring it on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOptionsController : MonoBehaviour
{
    public Slider slider;
    public string which;

    void Start() //update all the sliders from pp
    {
        if (PlayerPrefs.HasKey(which))
        {
            SetVolume(PlayerPrefs.GetFloat(which));
            if (slider.value != PlayerPrefs.GetFloat(which))
            {
                slider.value = PlayerPrefs.GetFloat(which);
            }
        }
    }

    public void SetVolume(float v)
    {
        AkSoundEngine.SetRTPCValue(which, v);
        PlayerPrefs.SetFloat(which, v);
    }
}
