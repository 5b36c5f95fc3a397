/*
 * Fills a skill info panel from a selected node: the title from the node's object name, the
 * description, cost, current skill points and any tree points still needed. RevertSkillInfoPanel
 * puts back the title and description texts captured in Start and hides the cost fields, so Start
 * must have run before any revert.
 */
using UnityEngine;
using TMPro;

public class SkillsInfoController : MonoBehaviour
{
    public GameObject TitleText;
    public GameObject DescriptionText;
    public GameObject CostText;
    public GameObject SPText;
    public GameObject PITrequiredText;
    public GameObject PITrequiredNumber;
    public GameObject player;
    private SkillNodeController SNC;

    //remembering the initial texts in inspector
    private string initialDescription;
    private string initialTitle;

    private void Start()
    {
        initialTitle = TitleText.GetComponent<TextMeshProUGUI>().text;
        initialDescription = DescriptionText.GetComponent<TextMeshProUGUI>().text;
        CostText.SetActive(false);
        SPText.SetActive(false);
    }

    /// <summary>
    /// Values are read at call time, so NeedSPinTree shows whatever the node's last Update worked
    /// out.
    /// </summary>
    public void UpdateSkillInfoPanel(GameObject skill)
    {
        SNC = skill.GetComponent<SkillNodeController>();
        CostText.SetActive(true);
        SPText.SetActive(true);
        TitleText.GetComponent<TextMeshProUGUI>().SetText(skill.name);
        // The alternative text is used only when one is set and a controller is in use; otherwise
        // the standard description shows.
        if (SNC.AltDescription != string.Empty)
        {
            if (LevelManager.lm.ControllerBeingUsed)
            {
                DescriptionText.GetComponent<TextMeshProUGUI>().SetText(SNC.AltDescription);
            }
            else
            {
                DescriptionText.GetComponent<TextMeshProUGUI>().SetText(SNC.SkillDescription);
            }
        }
        else
        {
            DescriptionText.GetComponent<TextMeshProUGUI>().SetText(SNC.SkillDescription);
        }
        CostText.GetComponent<TextMeshProUGUI>().SetText(SNC.ReqSP.ToString());
        SPText.GetComponent<TextMeshProUGUI>().SetText(GameControl.control.SkillPoints.ToString());
        // Zero means the tree requirement is met, so the line is hidden. A value of 2, for
        // example, shows "2".
        if (SNC.NeedSPinTree == 0)
        {
            PITrequiredText.SetActive(false);
        }
        else
        {
            PITrequiredText.SetActive(true);
            PITrequiredNumber.GetComponent<TextMeshProUGUI>().SetText(SNC.NeedSPinTree.ToString());
        }

    }

    public void RevertSkillInfoPanel()
    {
        TitleText.GetComponent<TextMeshProUGUI>().SetText(initialTitle);
        DescriptionText.GetComponent<TextMeshProUGUI>().SetText(initialDescription);
        CostText.SetActive(false);
        SPText.SetActive(false);
        // Only the label is hidden; its number keeps its old text until the next update overwrites
        // it before showing it.
        PITrequiredText.SetActive(false);
    }

}
