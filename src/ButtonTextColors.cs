/*
 * Sets a button's label colour and sprite to match its interactable flag, but only when
 * UpdateButtonTextColor is called. Awake stores the label's starting colour from child 0 so it can
 * be restored later.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonTextColors : MonoBehaviour
{
    private Color NatColor;
    public Color DisColor;
    public Sprite Disabled;
    public Sprite Enabled;

    private TextMeshProUGUI text;

    private void Awake()
    {
        text = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
        NatColor = text.color;
    }

    public void UpdateButtonTextColor()
    {
        Button b = GetComponent<Button>();
        if (b.interactable == false)
        {
            text.color = DisColor;
            b.image.sprite = Disabled;
        }
        else
        {
            text.color = NatColor;
            b.image.sprite = Enabled;
        }
    }
}
