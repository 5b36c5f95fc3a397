/*
 * Points an on-screen arrow at the nearest remaining collectible in the category set by TrackTo.
 * While tracking is on, each frame hides the arrow if an achievement or boss condition turns
 * tracking off or the category is finished. Otherwise it sets the arrow icon for the category,
 * finds the closest active child, and places the arrow inside its container in that direction,
 * hiding it when the target is on screen. IsCompleted and ChangeImage both switch on the TrackTo
 * object's name, so scene names must match these strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackerArrowController : MonoBehaviour
{
    /// <summary>
    /// With this off, Update does nothing and the arrow keeps its last state.
    /// </summary>
    public bool trackerOn;
    public GameObject PUMGO;
    public GameObject arrow;
    public GameObject arrowcontainer;
    public GameObject TrackTo;

    public Sprite mq;
    public Sprite sq;
    public Sprite lop;
    public Sprite fis;
    public Sprite rel;
    public Sprite beac;
    public Sprite mat;
    public Sprite leg;
    public Sprite fort;
    public Sprite feat;
    public Sprite mask;
    public Sprite her;
    public Sprite boss;

    /// <summary>
    /// Boss count that the "Bosses" category must reach to be complete.
    /// </summary>
    public int BossMax;

    Vector3 newLocation;
    PickUpManager PUM;

    private void Awake()
    {
        // Supplies the per-category maximum counts that IsCompleted compares against.
        PUM = PUMGO.GetComponent<PickUpManager>();
    }

    private void Start()
    {

    }

    private void Update()
    {
        // With TrackTo unset, the arrow also keeps whatever state it last had.
        if(trackerOn && TrackTo)
        {
            bool showTracker = true;
            // The arrow is shown only while showTracker stays true.
            if (GameControl.control.Achievements.Contains("Triple Digits") && !GameControl.control.NewGamePlus)
            {
                // Once "Triple Digits" is earned, tracking stays off unless New Game Plus is
                // active.
                showTracker = false;
            }
            // A null BossesDefeated skips this check, as it does in IsCompleted for "Bosses".
            if (GameControl.control.BossesDefeated != null && GameControl.control.BossesDefeated.Count == 48)
            {
                showTracker = false;
            }

            if (showTracker)
            {
                if (!IsCompleted(TrackTo))
                {
                    ChangeImage();
                    // Stays null when no child is active, which hides the arrow further down.
                    Transform closest = null;
                    // Squared distances avoid a square root and give the same nearest object as
                    // true distances.
                    float closestDistanceSqr = Mathf.Infinity;
                    Vector3 currentPosition = transform.position;

                    // "Mats" is nested one level deeper: its children are material groups, and
                    // their children are the pickups.
                    if (TrackTo.name == "Mats")
                    {
                        foreach (Transform type in TrackTo.transform)
                        {
                            foreach (Transform mat in type)
                            {
                                // activeSelf reads only the object's own flag, not its parent's.
                                if (mat.gameObject.activeSelf)
                                {
                                    Vector3 directionToTarget = mat.position - currentPosition;
                                    float dSqrToTarget = directionToTarget.sqrMagnitude;
                                    if (dSqrToTarget < closestDistanceSqr)
                                    {
                                        closestDistanceSqr = dSqrToTarget;
                                        closest = mat;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (Transform point in TrackTo.transform)
                        {
                            if (point.gameObject.activeSelf)
                            {
                                Vector3 directionToTarget = point.position - currentPosition;
                                float dSqrToTarget = directionToTarget.sqrMagnitude;
                                if (dSqrToTarget < closestDistanceSqr)
                                {
                                    closestDistanceSqr = dSqrToTarget;
                                    closest = point;
                                }
                            }
                        }
                    }

                    if (closest != null)
                    {
                        // The chosen object must have a Renderer. isVisible is true while any
                        // camera renders it.
                        if (closest.GetComponent<Renderer>().isVisible)
                        {
                            arrow.SetActive(false);
                        }
                        else
                        {
                            arrow.SetActive(true);
                            // The world offset is scaled by 50 and clamped to the container rect.
                            // For example, a target 3 right and 10 up gives (150, 500), and with a
                            // container from -200 to 200 vertically the arrow sits at (150, 200).
                            // z is dropped.
                            var heading = closest.position - transform.position;
                            RectTransform arrowRect = arrow.GetComponent<RectTransform>();
                            Rect containerRect = arrowcontainer.GetComponent<RectTransform>().rect;
                            Vector3 offset = heading * 50;
                            float x = Mathf.Clamp(offset.x, containerRect.xMin, containerRect.xMax);
                            float y = Mathf.Clamp(offset.y, containerRect.yMin, containerRect.yMax);
                            arrowRect.localPosition = new Vector3(x, y);
                        }
                    }
                    else
                    {
                        arrow.SetActive(false);
                    }
                }
                else
                {
                    // A finished category hides the arrow without searching its children.
                    arrow.SetActive(false);
                }
            }
            else
            {
                arrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Compares the saved count for the named category with its maximum, and needs exact equality.
    /// Unknown names return false, so tracking stays on.
    /// </summary>
    private bool IsCompleted(GameObject go)
    {
        bool complete = false;
        switch (go.name)
        {
            case "Fishies":
                if (GameControl.control.FishC == PUM.FishMax)
                {
                    complete = true;
                }
                break;
            case "Beacons":
                if (GameControl.control.BeaconsC == PUM.BeaconsMax)
                {
                    complete = true;
                }
                break;
            case "LOPoints":
                if(GameControl.control.LOPointsC == PUM.LOPointsMax)
                {
                    complete = true;
                }
                break;
            case "Fortresses":
                if (GameControl.control.FortressesC == PUM.FortressesMax)
                {
                    complete = true;
                }
                break;
            case "Relationships":
                if (GameControl.control.RelationshipsC == PUM.RelationshipsMax)
                {
                    complete = true;
                }
                break;
            case "LegendaryWeps":
                if (GameControl.control.LegendaryWepsC == PUM.LegendaryWepsMax)
                {
                    complete = true;
                }
                break;
            case "Mats":
                if (GameControl.control.MatsC == PUM.MatsMax)
                {
                    complete = true;
                }
                break;
            case "MainQuests":
                if (GameControl.control.MainQuestsC == PUM.MainQuestsMax)
                {
                    complete = true;
                }
                break;
            case "SideQuests":
                if (GameControl.control.SideQuestsC == PUM.SideQuestsMax)
                {
                    complete = true;
                }
                break;
            case "Feathers":
                if (GameControl.control.FeathersC == PUM.FeathersMax)
                {
                    complete = true;
                }
                break;
            case "Masks":
                if (GameControl.control.MasksC == PUM.MasksMax)
                {
                    complete = true;
                }
                break;
            case "Herptiles":
                if (GameControl.control.HerptilesC == PUM.HerptilesMax)
                {
                    complete = true;
                }
                break;
            case "Bosses":
                if (GameControl.control.BossesDefeated != null && GameControl.control.BossesDefeated.Count == BossMax)
                {
                    complete = true;
                }
                break;
        }
        return complete;
    }

    /// <summary>
    /// Names that are not listed leave the arrow's current sprite unchanged.
    /// </summary>
    private void ChangeImage()
    {
        switch (TrackTo.name)
        {
            case "Fishies":
                arrow.GetComponent<Image>().sprite = fis;
                break;
            case "Beacons":
                arrow.GetComponent<Image>().sprite = beac;
                break;
            case "LOPoints":
                arrow.GetComponent<Image>().sprite = lop;
                break;
            case "Fortresses":
                arrow.GetComponent<Image>().sprite = fort;
                break;
            case "Relationships":
                arrow.GetComponent<Image>().sprite = rel;
                break;
            case "LegendaryWeps":
                arrow.GetComponent<Image>().sprite = leg;
                break;
            case "Mats":
                arrow.GetComponent<Image>().sprite = mat;
                break;
            case "MainQuests":
                arrow.GetComponent<Image>().sprite = mq;
                break;
            case "SideQuests":
                arrow.GetComponent<Image>().sprite = sq;
                break;
            case "Feathers":
                arrow.GetComponent<Image>().sprite = feat;
                break;
            case "Masks":
                arrow.GetComponent<Image>().sprite = mask;
                break;
            case "Herptiles":
                arrow.GetComponent<Image>().sprite = her;
                break;
            case "Bosses":
                arrow.GetComponent<Image>().sprite = boss;
                break;
        }
    }
}
