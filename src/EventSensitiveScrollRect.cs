/*
 * Whenever this object receives update-selected events, scrolls the ScrollRect on it vertically
 * until the selected element is in view. The normalized scroll position is turned into a viewport
 * bottom and top in content coordinates. If the element's top or bottom lies outside that range, a
 * new bottom is chosen with an extra margin of 30% of the element's height. That bottom is
 * converted back to a normalized value and clamped to 0 to 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventSensitiveScrollRect : MonoBehaviour, IUpdateSelectedHandler
{

    private static float SCROLL_MARGIN = 0.3f;

    private ScrollRect sr;

    public void Awake()
    {
        sr = GetComponent<ScrollRect>();
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        Debug.Log("firing");

        float contentHeight = sr.content.rect.height;
        float viewPortHeight = sr.viewport.rect.height;
        float elementPositionY = eventData.selectedObject.transform.localPosition.y;
        float elementTop = elementPositionY + eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2f;
        float elementBottom = elementPositionY - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2f;
        float viewPortBottom = (contentHeight - viewPortHeight) * sr.normalizedPosition.y - contentHeight;
        float viewportTop = viewPortBottom + viewPortHeight;

        float newContentBottom;

        if (elementTop > viewportTop)
        {
            newContentBottom = elementTop - viewPortHeight + eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        }
        else if (elementBottom < viewPortBottom)
        {
            newContentBottom = elementBottom - eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
        }
        else
        {
            return;
        }

        float normalizedBottom = (newContentBottom + contentHeight) / (contentHeight - viewPortHeight);
        Debug.Log(normalizedBottom);
        // The horizontal position is always set to 0.
        sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(normalizedBottom));
    }
}
