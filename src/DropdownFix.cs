/*
 * Each frame sets the dropdown's highlighted color to def while this object has more than three
 * children, and to highlight otherwise. ColorBlock is a struct, so it is copied, changed and
 * assigned back.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DropdownFix : MonoBehaviour
{
    public Color def;
    public Color highlight;
    TMP_Dropdown drop;
    private void Start()
    {
        drop = gameObject.GetComponent<TMP_Dropdown>();
    }
    private void Update()
    {
        if (transform.childCount > 3)
        {
            ColorBlock colors = drop.colors;
            colors.highlightedColor = def;
            drop.colors = colors;
        }
        else
        {
            ColorBlock colors = drop.colors;
            colors.highlightedColor = highlight;
            drop.colors = colors;
        }
    }
}
