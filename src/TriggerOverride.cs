/*
 * Extends EventTrigger so that pointer-enter events are not passed to its entries while the Button
 * on the same object is non-interactable. The button is found the first time it is needed and
 * cached in _button, which can also be set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TriggerOverride : EventTrigger
{
        public Button _button;

        public Button button
        {
            get
            {
                // Unity's null check also treats a destroyed Button as null, so a destroyed
                // reference is looked up again.
                if (_button == null)
                {
                    _button = GetButton();
                }

                return _button;
            }
        }

        private Button GetButton()
        {
            return GetComponent<Button>();
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // If no Button is found, events pass through as usual.
            if (button != null && button.interactable == false)
            {
                return;
            }

            base.OnPointerEnter(eventData);
        }
}
