/*
 * Keeps a UI selection alive for keyboard and gamepad while letting the mouse pick entries by
 * hovering. Each instance checks the EventSystem every frame. If nothing is selected, it restores
 * LevelManager's stored object, or picks this default entry once axis input arrives. If the
 * selection became inactive, it falls back to the default entry unless a click is pending. Clicks
 * are recorded on the WasClickedChecker shared on the EventSystem and cleared by axis input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectGameObjectFixer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
   public bool PickThisIfNewMenu; //should be true for default menu selected
   public Button _button;
    /// <summary>
    /// Falls back to this object's Button on first read if none was assigned, and stays null on
    /// objects without one.
    /// </summary>
    public Button button
    {
        get
        {
            if (_button == null)
                _button = GetButton();

            return _button;
        }
    }
    private Button GetButton()
    {
        return GetComponent<Button>();
    }

   private bool hovered;
   private WasClickedChecker wasClickedChecker;
   void Awake()
   {
      // Every fixer shares the one WasClickedChecker on the current EventSystem, which must exist
      // by Awake.
      wasClickedChecker = (EventSystem.current.GetComponent<WasClickedChecker>());
   }

   void Update()
   {
      if (EventSystem.current.currentSelectedGameObject != null)
      {
         //when hovering back to a previous selected game object after
         //leaving the current selected game object hovering over
         //by default, it will just leave it blank
         //this will change it back
         if(!EventSystem.current.currentSelectedGameObject.activeInHierarchy && gameObject.activeInHierarchy && PickThisIfNewMenu && wasClickedChecker.WasClicked == false)
         {
            EventSystem.current.SetSelectedGameObject(gameObject);
         }
         //controller typical use
         //if the animation is complete that makes the selected gameobject no longer active;
         //and the last input was a selection and not a hover (with the mouse)
         if (wasClickedChecker.WasClicked && !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
         {
            // Clearing the flag on axis input lets the default-entry branch above reselect on a
            // later frame.
            if(Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0)
            {
                  wasClickedChecker.WasClicked = false;
            }
         }
        }
      //if no game object is currently selected the event system will cease to work.
      //causing no gameobject to be highlighted which is bad for keyboard/gamepad users.
      else
      {
            //set it back to whatever was previously selected (no matter how old
            //it was selected) if it exists.
            //This is what the level manager is storing.
         if(!hovered)
         {
               if(LevelManager.lm.PreviouslySelectedGO != null)
               {
                  EventSystem.current.SetSelectedGameObject(LevelManager.lm.PreviouslySelectedGO);
               }
               //if that doesn't exist, it will just start at the beginning.
               else if (PickThisIfNewMenu && gameObject.activeInHierarchy)
               {
                  //needs to only apply with control inputs
                  if(Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0)
                  {
                     EventSystem.current.SetSelectedGameObject(gameObject);
                  }
               }
         }
      }
   }

   /// <summary>
   /// Hover selects the entry unless it is a non-interactable Button. It always marks the entry
   /// hovered, so Update will not refill an empty selection while the pointer is over it.
   /// </summary>
   public void OnPointerEnter(PointerEventData pointerEventData)
   {
      if (button != null)
      {
         if (button.interactable)
         {
            EventSystem.current.SetSelectedGameObject(gameObject);
         }
      }
      else
      {
         EventSystem.current.SetSelectedGameObject(gameObject);
      }
      hovered = true;
   }

   public void OnPointerExit(PointerEventData pointerEventData)
   {
      hovered = false;
   }

   /// <summary>
   /// A press blocks the default-entry reselect until the next axis input clears it.
   /// </summary>
   public void OnPointerDown(PointerEventData eventData)
   {
      wasClickedChecker.WasClicked = true;
   }
}
