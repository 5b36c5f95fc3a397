/*
 * Routes pickup-completion numbers to per-category stat panels and runs a one-at-a-time tracker
 * arrow. UpdatePUCompletion picks a panel by category string and forwards count, max and
 * percentage to its UpdateStatsController. SelectTracking treats this object's children as
 * Toggles, each with a marker as its first child. Switching one on clears the others, shows its
 * marker and points the player's TrackerArrowController at the target object matched by the
 * toggle's name. The remaining methods hide leftover markers and tooltips.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PickUpCompletionController : MonoBehaviour
{
    public GameObject Fis, Bea, Loo, For, Rel, Leg, Mat, Mai, Sid, Fea, Mas, Her, Boss, player, tracker, FisP, BeaP, LooP, ForP, RelP, LegP, MatP, MaiP, SidP, FeaP, MasP, HerP, BossP, TooltipWrap;

    /// <summary>
    /// An unknown category string matches no case and nothing is updated.
    /// </summary>
    public void UpdatePUCompletion(string wrap, int count, int max, float per)
    {
        switch (wrap)
        {
            case "Fishies":
                Fis.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Beacons":
                Bea.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "LOPoints":
                Loo.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Fortresses":
                For.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Relationships":
                Rel.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "LegendaryWeps":
                Leg.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Mats":
                Mat.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "MainQuests":
                Mai.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "SideQuests":
                Sid.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Feathers":
                Fea.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Masks":
                Mas.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Herptiles":
                Her.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
            case "Bosses":
                Boss.GetComponent<UpdateStatsController>().UpdateStats(count, max, per);
                break;
        }
    }

    public void SelectTracking(GameObject go)
    {
        // Without this skill the call does nothing, even when a toggle is switched off, so markers
        // and the tracker stay as they were.
        if (GameControl.control.SkillsUnlocked.Contains("Advanced Tracking")) { 

            // Switching off hides only the marker and the tracker object. The arrow controller
            // keeps its trackerOn and TrackTo values.
            if (!go.transform.GetComponent<Toggle>().isOn)//remove selected tracking
            {
                go.transform.GetChild(0).gameObject.SetActive(false);
                tracker.SetActive(false);
            }
            else //set selected tracking
            {
                //unselect all other
                foreach (Transform posse in transform)
                {
                    // Every child must carry a Toggle and have a first child. The loop also hides
                    // the chosen toggle's marker, which is shown again just after.
                    if (posse != go.transform)
                    {
                        posse.transform.GetComponent<Toggle>().isOn = false;
                    }
                    posse.GetChild(0).gameObject.SetActive(false);
                }
                go.transform.GetChild(0).gameObject.SetActive(true);

                TrackerArrowController tac = player.GetComponent<TrackerArrowController>();
                // The toggle's object name must equal one of these category strings. Otherwise the
                // controller is left unchanged, yet the marker is still shown and the tracker
                // activated.
                switch (go.name)
                {
                    case "Fishies":
                        tac.trackerOn = true;
                        tac.TrackTo = FisP;
                        break;
                    case "Beacons":
                        tac.trackerOn = true;
                        tac.TrackTo = BeaP;
                        break;
                    case "LOPoints":
                        tac.trackerOn = true;
                        tac.TrackTo = LooP;
                        break;
                    case "Fortresses":
                        tac.trackerOn = true;
                        tac.TrackTo = ForP;
                        break;
                    case "Relationships":
                        tac.trackerOn = true;
                        tac.TrackTo = RelP;
                        break;
                    case "LegendaryWeps":
                        tac.trackerOn = true;
                        tac.TrackTo = LegP;
                        break;
                    case "Mats":
                        tac.trackerOn = true;
                        tac.TrackTo = MatP;
                        break;
                    case "MainQuests":
                        tac.trackerOn = true;
                        tac.TrackTo = MaiP;
                        break;
                    case "SideQuests":
                        tac.trackerOn = true;
                        tac.TrackTo = SidP;
                        break;
                    case "Feathers":
                        tac.trackerOn = true;
                        tac.TrackTo = FeaP;
                        break;
                    case "Masks":
                        tac.trackerOn = true;
                        tac.TrackTo = MasP;
                        break;
                    case "Herptiles":
                        tac.trackerOn = true;
                        tac.TrackTo = HerP;
                        break;
                    case "Bosses":
                        tac.trackerOn = true;
                        // Bosses also sets BossMax from the BossList count before assigning the
                        // target.
                        tac.BossMax = BossP.GetComponent<BossList>().BossCount();
                        tac.TrackTo = BossP;
                        break;
                }
                // The tracker is enabled last, after all other toggles have been cleared.
                tracker.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Markers of toggles that are on are left showing; only those whose toggle is off are hidden.
    /// </summary>
    public void TurnOffArrowFix() //catch all for arrows left on
    {
        foreach (Transform posse in transform)
        {
            if (!posse.GetComponent<Toggle>().isOn)
            {
                posse.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void OpenToolTip(GameObject go)
    {
        // OpenToolTip and CloseToolTip toggle only the object they are given; CloseAllToolTips
        // clears every direct child of TooltipWrap.
        go.SetActive(true);
    }

    public void CloseToolTip(GameObject go)
    {
        go.SetActive(false);
    }

    public void CloseAllToolTips()
    {
        foreach(Transform posse in TooltipWrap.transform)
        {
            // Children that are already inactive are skipped; nested tooltips below direct
            // children are not touched.
            if (posse.gameObject.activeSelf)
            {
                posse.gameObject.SetActive(false);
            }
        }
    }
    
}
