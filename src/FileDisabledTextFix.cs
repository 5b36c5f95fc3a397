/*
 * Each frame, colours this TextMeshProUGUI label from its parent Button: disabledColor while the
 * button is not interactable, enabledColor otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FileDisabledTextFix : MonoBehaviour
{
    public Color enabledColor;
    public Color disabledColor;

    private Button btn;
    private TextMeshProUGUI text;

    private void Start()
    {
        btn = transform.parent.GetComponent<Button>();
        text = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        if(!btn.interactable)
        {
            text.color = disabledColor;
        } else
        {
            text.color = enabledColor;
        }
    }
}
