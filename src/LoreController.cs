/*
 * Sits on each entry button of the lore menu, beside its LoreText. The entry is named exactly as
 * its pickup or boss, since that name is what LoreViewed stores. Label is the button's text,
 * UnreadMark a child shown on unlocked entries not yet read, and LoreTitle and LoreBody the texts
 * of the lore panel. The button's OnClick calls ReadLore. Unlocking may happen while the lore menu
 * is closed, so nothing here relies on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoreController : MonoBehaviour
{
    public bool unlocked;
    public bool read;
    public TextMeshProUGUI Label;
    public GameObject UnreadMark;
    public TextMeshProUGUI LoreTitle;
    public TextMeshProUGUI LoreBody;

    void Start()
    {
        SetLoreText();
    }

    /// <summary>
    /// Locked entries read "???" and cannot be selected, which LoreSelectionFix relies on.
    /// </summary>
    public void SetLoreText()
    {
        GetComponent<Button>().interactable = unlocked;
        Label.SetText(unlocked ? gameObject.name : "???");
        if (UnreadMark != null)
        {
            UnreadMark.SetActive(unlocked && !read);
        }
    }

    public void ReadLore()
    {
        if (!unlocked)
        {
            return;
        }
        if (LoreTitle != null)
        {
            LoreTitle.SetText(gameObject.name);
        }
        LoreBody.SetText(GetComponent<LoreText>().LoreEntry);
        read = true;
        if (!GameControl.control.LoreViewed.Contains(gameObject.name))
        {
            GameControl.control.LoreViewed.Add(gameObject.name);
        }
        SetLoreText();
    }
}
