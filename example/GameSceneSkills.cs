/*
 * Builds the skill screen under SkillsMenu from a table of three trees with three nodes each. Two
 * headers and an info panel are made first, then each tree gets a PointsInTreeMeter, and each node
 * gets a SkillNodeController, a button that learns it, and select and deselect triggers that fill
 * or reset the info panel. Consecutive nodes of a tree are joined by a SkillNodePath holding the
 * earlier and the later node. Last comes the HUD reminder to spend skill points.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>The skill trees under the pause menu's Skills tab, and the HUD's reminder to spend points.</summary>
public partial class GameScene
{
    public GameObject[] Trees;
    public GameObject SkillInfo, SkillsHeader, SkillsHeader2, SPReminder;

    void BuildSkills()
    {
        // The first header shows the three tree counts and the second the level; both show skill
        // points, and every node is given both headers.
        SkillsHeader = Header("SkillsHeader", SkillsMenu, true, false);
        SkillsHeader2 = Header("SkillPointsHeader", SkillsMenu, false, true);

        SkillInfo = Child("SkillInfo", SkillsMenu, true);
        var info = SkillInfo.AddComponent<SkillsInfoController>();
        info.TitleText = TextGO("Title", SkillInfo, "Skills");
        info.DescriptionText = TextGO("Description", SkillInfo, "Hold to learn a skill.");
        info.CostText = TextGO("Cost", SkillInfo, "");
        info.SPText = TextGO("SP", SkillInfo, "");
        info.PITrequiredText = TextGO("PITRequired", SkillInfo, "Points needed in tree:");
        // Number is nested under the PITRequired text, so hiding that text also hides the number.
        info.PITrequiredNumber = TextGO("Number", info.PITrequiredText, "");
        info.PITrequiredText.SetActive(false);
        info.player = Player;

        // Each tree: name, cost, points needed in the tree, challenge code, description.
        var trees = new (string name, (string, int, int, int, string)[] nodes)[]
        {
            ("TreeOne", new[] { ("Roll", 1, 0, 0, "Press Roll to dodge."), ("Swift Feet", 1, 1, 6, "Walk faster."), ("Float", 2, 2, 0, "Terrain no longer slows you.") }),
            ("TreeTwo", new[] { ("Eagle Vision", 1, 0, 0, "Hold to highlight pickups."), ("Quick Study", 1, 1, 5, "More exp, harder challenges."), ("Hard Mode", 2, 2, 1, "Harder challenges.") }),
            ("TreeThree", new[] { ("Fast Travel", 1, 0, 0, "Travel between discovered points."), ("Advanced Tracking", 1, 1, 0, "Track the nearest item."), ("Hardest Mode", 2, 2, 2, "Much harder challenges.") }),
        };
        // The 3 here and in the loop must match the number of rows in the table above.
        Trees = new GameObject[3];
        for (int t = 0; t < 3; t++)
        {
            var tree = Trees[t] = Child(trees[t].name, SkillsMenu, true);
            tree.AddComponent<Image>();
            var pit = tree.AddComponent<PointsInTreeMeter>();
            pit.player = Player;
            pit.TreeParent = tree;
            pit.PITText = TextGO("PITText", tree, "0");
            var nodes = Child("Nodes", tree, true);
            var paths = Child("Paths", tree, true);
            // prev is reset for each tree, so paths never join nodes of different trees and the
            // first node of a tree gets no path.
            GameObject prev = null;
            foreach (var (name, cost, inTree, mod, desc) in trees[t].nodes)
            {
                var node = Child(name, nodes, true);
                node.AddComponent<Image>();
                var hold = Child("Hold", node, true).AddComponent<Image>();
                hold.fillAmount = 0;
                var snc = node.AddComponent<SkillNodeController>();
                snc.ReqSP = cost;
                snc.ReqSPInTree = inTree;
                // TreeNumber counts from 1: the first tree, index 0, becomes 1.
                snc.TreeNumber = t + 1;
                snc.learnedS = new Sprite { name = "skill_learned" };
                snc.inner = Child("Inner", node, true);
                snc.inner.AddComponent<Image>();
                snc.header = SkillsHeader;
                snc.header2 = SkillsHeader2;
                snc.AchievementsGO = AchievementsGO;
                snc.enabledColor = Color.white;
                snc.disabledColor = Color.gray;
                snc.highlightColor = Color.yellow;
                snc.SkillDescription = desc;
                snc.AltDescription = "";
                // The hold-to-learn animation only runs to its end on a learnable node.
                int code = mod;
                // The click learns only while snc.learnable is true, passing the node's challenge
                // code, for example 6 for Swift Feet.
                node.AddComponent<Button>().onClick.AddListener(() => { if (snc.learnable) snc.LearnSkill(code); });
                var et = node.AddComponent<EventTrigger>();
                et.triggers.Add(Entry(EventTriggerType.Select, e => info.UpdateSkillInfoPanel(node)));
                et.triggers.Add(Entry(EventTriggerType.Deselect, e => info.RevertSkillInfoPanel()));
                if (prev != null)
                {
                    // Each path is named after both nodes, for example Roll - Swift Feet, and has
                    // a hidden Line child.
                    var path = Child(prev.name + " - " + name, paths, true);
                    Child("Line", path, true).SetActive(false);
                    var snp = path.AddComponent<SkillNodePath>();
                    snp.PreSN = prev;
                    snp.NextSN = node;
                }
                prev = node;
            }
        }

        SPReminder = Child("SpendSPReminder", HUDCanvas, true);
        SPReminder.AddComponent<SpendSPReminder>().child = Child("Icon", SPReminder, true);
    }

    /// <summary>
    /// Builds a header with a HeaderController; trees adds the three tree-count texts, and level
    /// adds a level text starting at Lv 1.
    /// </summary>
    static GameObject Header(string name, GameObject parent, bool trees, bool level)
    {
        var go = Child(name, parent, true);
        var hc = go.AddComponent<HeaderController>();
        hc.SkillPointsText = Tmp("SkillPoints", go, "0");
        if (trees)
        {
            hc.TreeOneText = Tmp("TreeOne", go, "0");
            hc.TreeTwoText = Tmp("TreeTwo", go, "0");
            hc.TreeThreeText = Tmp("TreeThree", go, "0");
        }
        if (level) hc.LevelText = Tmp("Level", go, "Lv 1");
        return go;
    }

    static GameObject TextGO(string name, GameObject parent, string text) => Tmp(name, parent, text).gameObject;

    /// <summary>
    /// Wraps a callback in an EventTrigger entry for the given event type, ready to add to an
    /// EventTrigger's triggers.
    /// </summary>
    static EventTrigger.Entry Entry(EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        return entry;
    }
}
