/*
 * Sits on each of the two skill tree headers (SkillNodeController's header and header2). It shows
 * the unspent skill points and the points spent in each tree from GameControl, and the level when
 * asked. Any text left unset in the scene is skipped, so a header may show only some figures.
 */
using UnityEngine;
using TMPro;

public class HeaderController : MonoBehaviour
{
    public TextMeshProUGUI SkillPointsText;
    public TextMeshProUGUI TreeOneText;
    public TextMeshProUGUI TreeTwoText;
    public TextMeshProUGUI TreeThreeText;
    public TextMeshProUGUI LevelText;

    // Refreshed whenever the header is shown, since levels may have added points since.
    void OnEnable()
    {
        UpdateHeaderInfos(true);
    }

    /// <summary>
    /// withLevel false refreshes only the figures a learned skill changes.
    /// </summary>
    public void UpdateHeaderInfos(bool withLevel)
    {
        if (SkillPointsText != null)
        {
            SkillPointsText.SetText(GameControl.control.SkillPoints.ToString());
        }
        if (TreeOneText != null)
        {
            TreeOneText.SetText(GameControl.control.TreeOneSP.ToString());
        }
        if (TreeTwoText != null)
        {
            TreeTwoText.SetText(GameControl.control.TreeTwoSP.ToString());
        }
        if (TreeThreeText != null)
        {
            TreeThreeText.SetText(GameControl.control.TreeThreeSP.ToString());
        }
        if (withLevel && LevelText != null)
        {
            LevelText.SetText("Lv " + GameControl.control.Level);
        }
    }
}
