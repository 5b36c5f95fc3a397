/*
 * Holds one lore entry's text, edited in a multi-line inspector box.
 */
using UnityEngine;

public class LoreText : MonoBehaviour
{
    [TextArea]
    public string LoreEntry;
}
