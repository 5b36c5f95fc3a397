/*
 * While the UIManager on UIManagerGO is busy, every frame makes this object's Button
 * non-interactable. The component never turns the button back on by itself; only
 * InteractableToggle(true) restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeaderButtonBusy : MonoBehaviour
{
    public GameObject UIManagerGO;
    UIManager uIManager;
    Button btn;
    void Awake()
    {
        uIManager = UIManagerGO.GetComponent<UIManager>();
        btn = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        if(uIManager.busy)
        {
            InteractableToggle(false);
        }
    }

    public void InteractableToggle(bool interactable)
    {
        btn.interactable = interactable;
    }
}
