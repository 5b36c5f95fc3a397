/*
 * Masks an achievement entry. The authored title and description are captured at Start, and each
 * frame both read "???" until the achievement string is in GameControl.control.Achievements.
 */
using UnityEngine;
using TMPro;

public class HideChievo : MonoBehaviour
{
    public string achievement;
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;

    private string fTitle;
    private string fDes;

    private void Start()
    {
        // Start runs before the first Update, so the originals are saved before they are
        // overwritten.
        fTitle = title.text;
        fDes = description.text;
    }

    private void Update()
    {
        if(!GameControl.control.Achievements.Contains(achievement))
        {
            title.SetText("???");
            description.SetText("???");
        } else
        {
            title.SetText(fTitle);
            description.SetText(fDes);
        }
    }
}
