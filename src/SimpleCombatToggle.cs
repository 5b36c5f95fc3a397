/*
 * At Start, ticks this object's Toggle when the CombatUI preference is 1. Otherwise the toggle
 * keeps its authored state.
 */
using UnityEngine;

public class SimpleCombatToggle : MonoBehaviour
{
    private void Start()
    {
        if (PlayerPrefs.HasKey("CombatUI") && PlayerPrefs.GetInt("CombatUI") == 1)
        {
            gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            PlayerPrefs.SetInt("CombatUI", 1);
        }
    }
}
