/*
 * Drives one node of a skill tree. Each frame it tints the node from its learned and learnable
 * flags, then works out again whether the node can be bought, using the shared skill-point pool
 * and the points already spent in its tree. LearnSkill spends the cost, adds the node's name to
 * the unlocked list, applies a challenge effect, and refreshes achievements, the tree meter and
 * both headers. On Start, LoadSkill restores a node whose name is already saved as unlocked.
 * SkillNodePath also writes learnable every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillNodeController : MonoBehaviour
{
    public bool learned;
    public bool learnable;
    public int ReqSP;
    /// <summary>
    /// Points that must already be spent in this node's tree before it can be learned.
    /// </summary>
    public int ReqSPInTree;
    /// <summary>
    /// Selects the per-tree total (1, 2 or 3) that Update reads and LearnSkill adds to. Any other
    /// value leaves learnable and NeedSPinTree unchanged in Update and adds to no tree.
    /// </summary>
    public int TreeNumber;
    /// <summary>
    /// Worked out each frame as the tree points still missing, or 0 once the requirement is met.
    /// The info panel reads it.
    /// </summary>
    public int NeedSPinTree;
    public Sprite learnedS;
    public GameObject inner;
    public GameObject header;
    public GameObject header2;
    public GameObject AchievementsGO;

    public Color enabledColor;
    public Color disabledColor;
    public Color highlightColor;

    [TextArea()]
    public string SkillDescription;
    [TextArea()]
    public string AltDescription;

    private PointsInTreeMeter pitMeter;
    private AchievementsController achievementsController;
    private Image holdimage;

    private void Awake()
    {
        // The PointsInTreeMeter must sit on the grandparent, so the node has to stay two levels
        // below it in the hierarchy.
        pitMeter = transform.parent.parent.gameObject.GetComponent<PointsInTreeMeter>();
        achievementsController = AchievementsGO.GetComponent<AchievementsController>();
    }

    private void Start()
    {
        // The first child's Image is the ring that LoadSkill fills and Update tints.
        holdimage = transform.GetChild(0).gameObject.GetComponent<Image>();
        // Saved unlocks are matched by GameObject name, so renaming a node in the scene loses its
        // saved state.
        if (GameControl.control.SkillsUnlocked.Contains(gameObject.name))
        {
            LoadSkill();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (learned)
        {
            inner.GetComponent<Image>().color = enabledColor;
            inner.GetComponent<Image>().sprite = learnedS;
            // The highlight color shows only while the event system has this node selected.
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                holdimage.color = highlightColor;
            }
            else
            {
                holdimage.color = enabledColor;
            }
        }
        else if (!learnable)
        {
            inner.GetComponent<Image>().color = disabledColor;
        }
        else
        {
            inner.GetComponent<Image>().color = enabledColor;
        }

        // The colors above use learnable from the previous frame, because it is only worked out
        // here. Example: with ReqSPInTree 5 and TreeOneSP 3, NeedSPinTree becomes 2 and learnable
        // false. At TreeOneSP 5, NeedSPinTree is 0 and learnable depends on the node being
        // unlearned and SkillPoints >= ReqSP.
        switch (TreeNumber)
        {
            case 1 :
                if (ReqSPInTree <= GameControl.control.TreeOneSP)
                {
                    NeedSPinTree = 0;

                    if (!learned && GameControl.control.SkillPoints >= ReqSP)
                    {
                        learnable = true;
                    }
                    else
                    {
                        learnable = false;
                    }
                }
                else
                {
                    learnable = false;
                    NeedSPinTree = ReqSPInTree - GameControl.control.TreeOneSP;
                }
                break;
            case 2:
                if (ReqSPInTree <= GameControl.control.TreeTwoSP)
                {
                    NeedSPinTree = 0;

                    if (!learned && GameControl.control.SkillPoints >= ReqSP)
                    {
                        learnable = true;
                    }
                    else
                    {
                        learnable = false;
                    }
                }
                else
                {
                    learnable = false;
                    NeedSPinTree = ReqSPInTree - GameControl.control.TreeTwoSP;
                }
                break;
            case 3:
                if (ReqSPInTree <= GameControl.control.TreeThreeSP)
                {
                    NeedSPinTree = 0;
                    
                    if (!learned && GameControl.control.SkillPoints >= ReqSP)
                    {
                        learnable = true;
                    }
                    else
                    {
                        learnable = false;
                    }
                }
                else
                {
                    learnable = false;
                    NeedSPinTree = ReqSPInTree - GameControl.control.TreeThreeSP;
                }
                break;
        }
    }

    /// <summary>
    /// ChallengeMod 5 adds 0.1 to the experience multiplier and one challenge level. 6 adds 0.5 to
    /// SkillSpeed, capped at 2. Any other value, including the default 0, is added straight to
    /// ChallengeLevel.
    /// </summary>
    public void LearnSkill(int ChallengeMod = 0)
    {
        switch (TreeNumber)
        {
            case 1:
                // The cost counts toward the tree total, which later nodes compare against their
                // ReqSPInTree.
                GameControl.control.TreeOneSP += ReqSP;
                break;
            case 2:
                GameControl.control.TreeTwoSP += ReqSP;
                break;
            case 3:
                GameControl.control.TreeThreeSP += ReqSP;
                break;
        }

        // The subtraction does not check the balance; the caller needs SkillPoints >= ReqSP, which
        // a true learnable reflects.
        GameControl.control.SkillPoints -= ReqSP;
        GameControl.control.SkillsUnlocked.Add(gameObject.name);
        if (ChallengeMod == 5)
        {
            GameControl.control.ExpBoostMultiplier += 0.1f;
            GameControl.control.ChallengeLevel++;
        }
        else if (ChallengeMod == 6)
        {
            GameControl.control.SkillSpeed += 0.5f;
            // Example: 1.8 + 0.5 = 2.3 is clamped to 2.
            if (GameControl.control.SkillSpeed > 2f)
            {
                GameControl.control.SkillSpeed = 2f;
            }
        }
        else
        {
            GameControl.control.ChallengeLevel += ChallengeMod;
        }

        // Looked up again if Awake has not stored it yet.
        if (achievementsController == null)
        {
            achievementsController = AchievementsGO.GetComponent<AchievementsController>();
        }

        achievementsController.UpdateAchievements(false, false);

        pitMeter.UpdatePITMeter();
        learnable = false;
        header2.GetComponent<HeaderController>().UpdateHeaderInfos(false);
        header.GetComponent<HeaderController>().UpdateHeaderInfos(false);
        // Once learned is true, Update keeps learnable false on every later frame.
        learned = true;
    }

    /// <summary>
    /// Marks the node learned and fills its ring without spending points or changing tree totals.
    /// </summary>
    public void LoadSkill()
    {
        transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
        learned = true;
        learnable = false;
    }
}
