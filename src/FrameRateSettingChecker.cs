/*
 * Each frame, disables this object's frame-rate dropdown while vSyncCount is above 0 and enables
 * it otherwise.
 */
using UnityEngine;
using TMPro;

public class FrameRateSettingChecker : MonoBehaviour
{
    TMP_Dropdown frameRateDD;

    private void Start()
    {
        frameRateDD = gameObject.GetComponent<TMP_Dropdown>();
    }

    private void Update()
    {
        if (QualitySettings.vSyncCount > 0)
        {
            frameRateDD.interactable = false;
        }
        else
        {
            frameRateDD.interactable = true;
        }
    }
}
