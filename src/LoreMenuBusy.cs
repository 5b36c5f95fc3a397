using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Marks the UI manager busy while the controller cursor is inside the lore list, and releases it
/// when the mouse hovers or the cursor returns to Top.
/// </summary>
public class LoreMenuBusy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public GameObject UIManagerGO;
    public GameObject Top;

    private RectTransform contentPanel;
    private UIManager uIManager;
    private GameObject lastSelected;
    private bool _mouseHover = false;
     

    void Awake()
    {
        uIManager = UIManagerGO.GetComponent<UIManager>();
    }

    private void Start()
    {
        contentPanel = GetComponent<ScrollRect>().content;
    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard and controller selection is tracked only while the mouse is outside this scroll
        // view.
        if (!_mouseHover) {
            CheckIfLoreSelected();
        }
        else {
            if (uIManager.busy) {
                uIManager.Unbusy();
            }
        }
    }

    void CheckIfLoreSelected() {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null) {
            return;
        }
        // Entries sit two or three levels below the scroll content, depending on whether they are
        // nested inside an Info group; an object under a root has no third level to compare.
        if (selected.transform.parent.parent == contentPanel.transform || (selected.transform.parent.parent != null && selected.transform.parent.parent.parent == contentPanel.transform)) {
            if (selected != Top) {
                // Only a newly selected entry sets busy, so the tabs stay usable after the mouse
                // has left the list; Cancel and up on Top are read on every frame.
                if (selected != lastSelected) {
                    uIManager.busy = true;
                }
                if(Input.GetButtonDown("Cancel")) {
                    EventSystem.current.SetSelectedGameObject(Top);
                } 
            }
            else {
                // Pushing up while on Top leaves the list and hands input back to the manager.
                if (Input.GetAxisRaw("Vertical") > 0) {
                    uIManager.Unbusy();
                }
            }

            
        }

        lastSelected = selected;

        
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        _mouseHover = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _mouseHover = false;
    }
}
