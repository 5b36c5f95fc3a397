/*
 * Each frame, copies the button's interactable state into SelectGameObjectFixer.PickThisIfNewMenu,
 * so the flag is true only while the button can be pressed. Awake looks up both components on this
 * same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsSelectionToggle : MonoBehaviour
{
    private SelectGameObjectFixer selectGameObjectFixer;
    private Button btn;

    private void Awake()
    {
        selectGameObjectFixer = GetComponent<SelectGameObjectFixer>();
        btn = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        if (btn.interactable)
        {
            //set true 
            selectGameObjectFixer.PickThisIfNewMenu = true;
        }
        else
        {
            //set false
            selectGameObjectFixer.PickThisIfNewMenu = false;
        }
    }
}
