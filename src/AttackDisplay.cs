/*
 * Shows the attack stat from GameControl.control as text, caching the last value so the label is
 * rewritten only in frames when it changes.
 */
using UnityEngine;
using TMPro;
public class AttackDisplay : MonoBehaviour
{
    TextMeshProUGUI attDisplay;
    int att;
    void Awake()
    {
        attDisplay = GetComponent<TextMeshProUGUI>();
    }
    void Start()
    {
        att = GameControl.control.Attack;
        attDisplay.SetText(": " + att.ToString());
    }
    void Update()
    {
        if (att != GameControl.control.Attack)
        {
            att = GameControl.control.Attack;
            attDisplay.SetText(": " + att.ToString());
        }
    }
}
