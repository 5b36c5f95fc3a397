/*
 * Tracks the collectibles placed under this object, runs the mini-games that gate them, and
 * records progress in GameControl.control. Start counts the items in each category wrapper and
 * pushes per-category completion to the stats UI, the region UI and audio parameters. It also sums
 * those counts into the total behind the overall percentage. A pickup is claimed in one of three
 * ways: ArrowChallenge, where the player presses a random sequence of directions;
 * FishingChallenge, where the player keeps a marker over a moving fish; or directly through
 * NoChallenge or MatCollect. Challenges that succeed go through AddPoints, which records the
 * item's name, bumps the region and category counters and saves. Both coroutines clear the public
 * done and movement flags when they start and set them again when they end, so only one challenge
 * should run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

/// <summary>
/// Its own children are expected to be the category wrappers, with Mats holding groups whose
/// children are the items, because EVChangeColors and DebugHowManyInRegion walk this transform
/// directly.
/// </summary>
public class PickUpManager : MonoBehaviour
{
    /// <summary>
    /// Awake reads its Rigidbody2D, LevelUpController and EnviromentSoundController, and its
    /// position is written into the save after every pickup.
    /// </summary>
    public GameObject player;
    public GameObject AchievementsGO;
    public GameObject UIManagerGO;
    public GameObject StatsWrapGO;
    /// <summary>
    /// Must carry a Camera, whose orthographic size is the zoom baseline, and a
    /// GrayscaleReplacement that EVChangeColors toggles.
    /// </summary>
    public GameObject cam;
    public GameObject map;
    /// <summary>
    /// Prefab instantiated once per step under arrowPanel; it needs a RectTransform for layout and
    /// an Animator with a "fade" bool that is set on a correct press.
    /// </summary>
    public GameObject arrow;
    public GameObject arrowPanel;
    public GameObject ArrowPanelWrap;

    public GameObject FishPanelWrap;
    /// <summary>
    /// Child order is relied on: 0 is the fail timer image, 1 the bar whose width bounds movement,
    /// 3 the progress image, 4 the fish and 5 the player marker.
    /// </summary>
    public GameObject fishPanel;

    /// <summary>
    /// For every wrap, its name is both the key passed to the stats UI and the audio parameter
    /// name, and its child count becomes the category maximum.
    /// </summary>
    public GameObject HerptilesWrap;
    public GameObject LOPointsWrap;
    public GameObject BeaconsWrap;
    public GameObject FortressesWrap;
    public GameObject RelationshipsWrap;
    public GameObject LegendaryWepsWrap;
    public GameObject MainQuestsWrap;
    public GameObject SideQuestsWrap;
    public GameObject FishWrap;
    public GameObject MasksWrap;
    public GameObject FeathersWrap;
    /// <summary>
    /// Holds groups, each with a MatCollector, whose children are the individual mats, so it is
    /// counted two levels deep.
    /// </summary>
    public GameObject MatsWrap;
    /// <summary>
    /// Collecting exactly this object triggers the ending path in AddPoints instead of a normal
    /// save.
    /// </summary>
    public GameObject MQ9;

    public GameObject Credits;

    public GameObject RegionWrapGO;


    public GameObject Tracker;
    /// <summary>
    /// Ends the while loop of whichever challenge coroutine is running; it is set on success,
    /// failure and dungeon abort alike.
    /// </summary>
    public bool done = false;
    /// <summary>
    /// Cleared while a challenge runs and set back when it ends, for code outside this class to
    /// read.
    /// </summary>
    public bool movement = true;

    public GameObject dungeon;


    public Animator arrow_animator;
    /// <summary>
    /// Steps still to press in the arrow challenge, mirrored to the "ChallengesLeft" audio
    /// parameter; the fishing loop resends whatever value is left here.
    /// </summary>
    public int ChallengesLeft;
    /// <summary>
    /// Zero until Start runs; it is the denominator of PickUpPercentage.
    /// </summary>
    public int PickUpTotal;


    //FISHING
    public float PlayerFishingSpeed;
    /// <summary>
    /// Seconds per difficulty step: a fishing challenge of difficulty num needs FishingTime*num
    /// seconds on the fish to win and FishingTime*(8-num) seconds off it to lose.
    /// </summary>
    public float FishingTime;
    /// <summary>
    /// Scales how fast the fish's lerp fraction grows with time since its last retarget.
    /// </summary>
    public float FishMultiplier;

    //ZOOMING
    public float ZoomAmount;
    /// <summary>
    /// Fraction of the zoom curve covered per second, so each zoom leg lasts about 1/ZoomRate
    /// seconds; at 2 that is half a second.
    /// </summary>
    public float ZoomRate;
    /// <summary>
    /// Seconds the camera holds at the zoomed size before zooming back.
    /// </summary>
    public float ZoomTime;


    /// <summary>
    /// Sprite tints that EVChangeColors puts on every collectible; the 50 variants below are for
    /// the Tracker image.
    /// </summary>
    public Color white;
    public Color glow;

    public Color white50;
    public Color glow50;



    /// <summary>
    /// Each maximum is overwritten in Start from the scene, so Inspector values for these are
    /// replaced.
    /// </summary>
    public int HerptilesMax;
    public int LOPointsMax;
    public int BeaconsMax;
    public int FortressesMax;
    public int RelationshipsMax;
    public int LegendaryWepsMax;
    public int MainQuestsMax;
    public int SideQuestsMax;
    public int FishMax;
    public int MasksMax;
    public int FeathersMax;
    /// <summary>
    /// Start adds each group's child count onto the current value; from zero, groups of 3 and 5
    /// give 8.
    /// </summary>
    public int MatsMax;

    /// <summary>
    /// Last overall percentage computed by SetCompletionState.
    /// </summary>
    public int PickUpP;

    private bool success;

    private Rigidbody2D rb2d;

    /// <summary>
    /// Random directions 0 to 3, one per arrow step.
    /// </summary>
    private int[] touchOrder;
    /// <summary>
    /// Working queue of the directions still expected, front first; it is set to null on failure or
    /// abort, and later checks in the loop test for that.
    /// </summary>
    private List<int> buttonPressed;

    private LoreInteraction loreInteraction;
    private MatCollector matCollector;
    private RelationshipVars relationshipVars;

    private UIManager uIManager;

    private AchievementsController achievementsController;

    private LevelUpController LvlUpC;

    /// <summary>
    /// Size the LOPoints zoom starts from and returns to.
    /// </summary>
    private float CameraSizeStart;

    private CreditsController creditsController;

    //EnviromentSound Controller for region completion percentages
    private EnviromentSoundController ESC;

    /// <summary>
    /// Stays null when no dungeon is assigned, and then both challenges skip the abort check.
    /// </summary>
    private DungeonController dungeonController;

    //AXIS RESET
    private bool HorizontalInUse = false;
    private bool VerticalInUse = false;

    public int ForestMax = 0;
    public int CityMax = 0;
    public int MtnsMax = 0;
    public int CavesMax = 0;
    public int DesertMax = 0;



    /// <summary>
    /// Caches components from the assigned objects; every reference used here except dungeon must
    /// be set, or GetComponent is called on nothing.
    /// </summary>
    void Awake()
    {
        achievementsController = AchievementsGO.GetComponent<AchievementsController>();
        creditsController = Credits.GetComponent<CreditsController>();
        rb2d = player.GetComponent<Rigidbody2D>();
        uIManager = UIManagerGO.GetComponent<UIManager>();
        LvlUpC = player.GetComponent<LevelUpController>();
        ESC = player.GetComponent<EnviromentSoundController>();
        if (dungeon != null)
        {
            dungeonController = dungeon.GetComponent<DungeonController>();
        }
    }

    /// <summary>
    /// Reads the saved counters from GameControl.control so the UI and audio start at the loaded
    /// progress.
    /// </summary>
    void Start()
    {
        CameraSizeStart = cam.GetComponent<Camera>().orthographicSize;
        // Each total is the number of direct children under its category.
        FishMax = FishWrap.transform.childCount;
        UpdatePickUpText(FishWrap, GameControl.control.FishC, FishMax);

        SideQuestsMax = SideQuestsWrap.transform.childCount;
        UpdatePickUpText(SideQuestsWrap, GameControl.control.SideQuestsC, SideQuestsMax);

        MainQuestsMax = MainQuestsWrap.transform.childCount;
        UpdatePickUpText(MainQuestsWrap, GameControl.control.MainQuestsC, MainQuestsMax);

        LegendaryWepsMax = LegendaryWepsWrap.transform.childCount;
        UpdatePickUpText(LegendaryWepsWrap, GameControl.control.LegendaryWepsC, LegendaryWepsMax);

        RelationshipsMax = RelationshipsWrap.transform.childCount;
        UpdatePickUpText(RelationshipsWrap, GameControl.control.RelationshipsC, RelationshipsMax);

        FortressesMax = FortressesWrap.transform.childCount;
        UpdatePickUpText(FortressesWrap, GameControl.control.FortressesC, FortressesMax);

        BeaconsMax = BeaconsWrap.transform.childCount;
        UpdatePickUpText(BeaconsWrap, GameControl.control.BeaconsC, BeaconsMax);

        LOPointsMax = LOPointsWrap.transform.childCount;
        UpdatePickUpText(LOPointsWrap, GameControl.control.LOPointsC, LOPointsMax);

        MasksMax = MasksWrap.transform.childCount;
        UpdatePickUpText(MasksWrap, GameControl.control.MasksC, MasksMax);

        FeathersMax = FeathersWrap.transform.childCount;
        UpdatePickUpText(FeathersWrap, GameControl.control.FeathersC, FeathersMax);

        HerptilesMax = HerptilesWrap.transform.childCount;
        UpdatePickUpText(HerptilesWrap, GameControl.control.HerptilesC, HerptilesMax);

        // Mats are counted through their groups; a Mats wrap with no groups leaves the maximum at
        // zero.
        if (MatsWrap.transform.childCount > 0)
        {
            foreach (Transform child in MatsWrap.transform)
            {
                MatsMax = MatsMax + child.childCount;
            }
        }
        else { MatsMax = 0; }

        UpdatePickUpText(MatsWrap, GameControl.control.MatsC, MatsMax);


        //Add all those togetherer and assign ot PickUpTotal
        PickUpTotal = LOPointsMax + BeaconsMax + FortressesMax + RelationshipsMax +
                      LegendaryWepsMax + MainQuestsMax + SideQuestsMax + FishMax +
                      MasksMax + FeathersMax + MatsMax + HerptilesMax;

        // Must follow the PickUpTotal assignment, because the percentage divides by it.
        SetCompletionState();
        // Hides main quests that are not yet reachable from the saved collected list.
        UpdateMQSuccesion();
        achievementsController.UpdateAchievements(false, false);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so each entry is 0 to 3; a num of 0
    /// gives an empty array.
    /// </summary>
    private int[] GetButtonOrder(int num)
    {
        int[] directions = new int[num];
        for (int i = 0; i < num; i++)
        {
            directions[i] = UnityEngine.Random.Range(0, 4);
        }
        return directions;
    }

    /// <summary>
    /// Coroutine. other's parent name selects the audio category and, in AddPoints, the counter.
    /// OppForce, scaled by 25, pushes the player back on failure.
    /// </summary>
    public IEnumerator ArrowChallenge(int num, GameObject other, Vector2 OppForce)
    {
        done = false;
        movement = false;
        rb2d.velocity = Vector2.zero;
        touchOrder = GetButtonOrder(num);
        // The list is a copy, so removing matched steps leaves touchOrder intact.
        buttonPressed = new List<int>(touchOrder);
        int arrowNumber = 0;
        int cur = 0;

        bool ResetAxis = false;

        ArrowPanelWrap.SetActive(true);


        ChallengesLeft = buttonPressed.Count;
        AkSoundEngine.SetRTPCValue("ChallengesLeft", ChallengesLeft);

        AkSoundEngine.SetSwitch("pickup_type", other.transform.parent.gameObject.name, gameObject);
        // Relationship pickups also pick a voice switch and pitch from the target's
        // RelationshipVars.
        if (other.transform.parent.gameObject.name == "Relationships")
        {
            relationshipVars = other.gameObject.GetComponent<RelationshipVars>();
            if (relationshipVars.relationship_male_if_on == true)
            {
                AkSoundEngine.SetSwitch("relationship_switch", "male", gameObject);
            }
            else
            {
                AkSoundEngine.SetSwitch("relationship_switch", "female", gameObject);
            }
            AkSoundEngine.SetRTPCValue("RelVoicePitch", relationshipVars.relationship_pitch);
        }
        AkSoundEngine.PostEvent("pu_loop", gameObject);
        // Waits one frame after starting the loop sound before building the arrows.
        yield return null;


        foreach (var buttons in buttonPressed)
        {
            arrowNumber++;
            GameObject NewArrow = Instantiate(arrow, arrowPanel.transform, false);
            float width = NewArrow.GetComponent<RectTransform>().rect.width;
            float panelWidth = NewArrow.transform.parent.gameObject.GetComponent<RectTransform>().rect.width;
            // R is the centre offset of the leftmost slot and W the gap when four arrows fill the
            // panel; with panel 500 and arrow 80, R=210 and W=60, so the x positions are -210,
            // -70, 70, 210, and a fifth arrow would sit at 350.
            float R = panelWidth / 2 - width / 2;
            float W = (panelWidth - width * 4) / 3;
            NewArrow.transform.localPosition = new Vector2((arrowNumber - 1) * width - R + W * (arrowNumber - 1), 0);

            // The rotations match the input codes read below: 0 up, 1 right, 2 down, 3 left, with
            // 3 keeping the prefab's own rotation.
            switch (buttons)
            {
                case 0:
                    NewArrow.transform.Rotate(Vector3.forward * -90);
                    break;
                case 1:
                    NewArrow.transform.Rotate(Vector3.forward * -180);
                    break;
                case 2:
                    NewArrow.transform.Rotate(Vector3.forward * 90);
                    break;
                case 3:
                    break;
            }
        }


        //zoom vars
        float currentCamSize = cam.GetComponent<Camera>().orthographicSize;
        // The zoomed size is taken when the challenge starts, before any zoom.
        float zoomDest = cam.GetComponent<Camera>().orthographicSize + ZoomAmount;

        // Input is evaluated once per frame until a branch sets done.
        while (done == false)
        {
            int pressed = -1;

            // The challenge freezes while the UI is paused, so no input is read and no time passes
            // in its logic.
            while (uIManager.paused == true)
            {
                yield return null;
            }

            //AXIS RESET
            if (ResetAxis == false)
            {
                if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("cVertical") != 0)
                {
                    VerticalInUse = true;
                }
                else
                {
                    VerticalInUse = false;
                }
                if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("cHorizontal") != 0)
                {
                    HorizontalInUse = true;
                }
                else
                {
                    HorizontalInUse = false;
                }
                if (Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0 && Input.GetAxisRaw("cHorizontal") == 0 && Input.GetAxisRaw("cVertical") == 0)
                {
                    HorizontalInUse = false;
                    VerticalInUse = false;
                    ResetAxis = true;
                }
            }
            else
            {
                // Checks run up, right, down, left, and each one overwrites pressed; on a
                // diagonal, up-right gives 1 and down-left gives 3, but both latches are set, so
                // the other axis is used up too.
                if (VerticalInUse == false)
                {
                    if (Input.GetAxisRaw("Vertical") > 0 || Input.GetAxisRaw("cVertical") > 0)
                    {
                        pressed = 0;
                        VerticalInUse = true;
                    }
                }

                if (HorizontalInUse == false)
                {
                    if (Input.GetAxisRaw("Horizontal") > 0 || Input.GetAxisRaw("cHorizontal") > 0)
                    {
                        pressed = 1;
                        HorizontalInUse = true;
                    }
                }

                if (VerticalInUse == false)
                {
                    if (Input.GetAxisRaw("Vertical") < 0 || Input.GetAxisRaw("cVertical") < 0)
                    {
                        pressed = 2;
                        VerticalInUse = true;
                    }
                }

                if (HorizontalInUse == false)
                {
                    if (Input.GetAxisRaw("Horizontal") < 0 || Input.GetAxisRaw("cHorizontal") < 0)
                    {
                        pressed = 3;
                        HorizontalInUse = true;
                    }
                }
            }

            //In case they were in use when instatiating  
            if (Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("cHorizontal") == 0)
            {
                HorizontalInUse = false;
            }

            if (Input.GetAxisRaw("Vertical") == 0 && Input.GetAxisRaw("cVertical") == 0)
            {
                VerticalInUse = false;
            }

            // An active dungeon cancels the challenge with no knockback and no points; the loop
            // exits after the final yield.
            if (dungeonController != null)
            {
                if (dungeonController.dungeonActive == true)
                {
                    AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                    buttonPressed = null;
                    foreach (Transform go in arrowPanel.transform)
                    {
                        UnityEngine.Object.Destroy(go.gameObject);
                    }
                    ArrowPanelWrap.SetActive(false);
                    arrowNumber = 0;
                    movement = true;
                    done = true;
                }
            }

            // The null check skips input on the frame the dungeon abort cleared the queue.
            if (pressed != -1 && buttonPressed != null)
            {
                if (pressed == buttonPressed[0])
                {
                    

                    // Arrows are only faded, not removed, on correct presses, so cur stays in step
                    // with the child index of the next arrow.
                    GameObject currentArrow = arrowPanel.transform.GetChild(cur).gameObject;
                    cur++;

                    AkSoundEngine.PostEvent("pu_correct_fix", gameObject);
                    AkSoundEngine.PostEvent("pu_correct", gameObject);

                    Animator anim = currentArrow.gameObject.GetComponent<Animator>();
                    anim.SetBool("fade", true);


                    buttonPressed.RemoveAt(0);

                    ChallengesLeft = buttonPressed.Count;
                    AkSoundEngine.SetRTPCValue("ChallengesLeft", ChallengesLeft);
                }

                else
                {
                    // A wrong direction ends the challenge: the arrows are destroyed and the panel
                    // hidden before the knockback.
                    AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                    AkSoundEngine.PostEvent("pu_fail", gameObject);
                    buttonPressed = null;
                    foreach (Transform go in arrowPanel.transform)
                    {
                        UnityEngine.Object.Destroy(go.gameObject);
                    }
                    ArrowPanelWrap.SetActive(false);
                    arrowNumber = 0;

                    rb2d.AddForce(OppForce * 25);

                    // The player is frozen for one second after the push before movement is
                    // restored.
                    yield return new WaitForSeconds(1);
                    movement = true;
                    done = true;
                }

                // Reached only after a correct press; an empty queue means every step was matched.
                if (buttonPressed != null)
                {
                    if (buttonPressed.Count == 0)
                    {
                        AkSoundEngine.PostEvent("pu_success", gameObject);
                        foreach (Transform go in arrowPanel.transform)
                        {
                            UnityEngine.Object.Destroy(go.gameObject);
                        }
                        ArrowPanelWrap.SetActive(false);
                        // Points are awarded before the zoom, so the pickup is recorded even if
                        // the zoom is interrupted.
                        AddPoints(other);

                        //Zoom in camera and give speacial sounds for special pickup EmpireSeal
                        if (other.transform.parent.gameObject.name == "LOPoints")
                        {
                            float time = 0.0f;
                            //Zoom in
                            float NormalizedValue = 0f;
                            // Sine ease-out: time runs from 0 past 1 at ZoomRate per second, and
                            // sin(time*pi/2) rises quickly, then levels at 1.
                            while (time <= 1.0f)
                            {
                                time += ZoomRate * Time.deltaTime;
                                // Lerp from 0 to 1 leaves the sine unchanged here; it drives the
                                // "CameraZoom" audio parameter from 0 up to 1.
                                NormalizedValue = Mathf.Lerp(0.0f, 1.0f, Mathf.Sin(time * (Mathf.PI) * 0.5f));
                                AkSoundEngine.SetRTPCValue("CameraZoom", NormalizedValue);
                                cam.GetComponent<Camera>().orthographicSize = Mathf.Lerp(CameraSizeStart, zoomDest, Mathf.Sin(time * (Mathf.PI) * 0.5f));
                                currentCamSize = cam.GetComponent<Camera>().orthographicSize;
                                yield return null;
                            }

                            yield return new WaitForSeconds(ZoomTime);

                            //Zoom out
                            time = 0f;
                            NormalizedValue = 0f;
                            while (time <= 1.0f)
                            {
                                time += ZoomRate * Time.deltaTime;
                                NormalizedValue = Mathf.Lerp(1f, 0.0f, Mathf.Sin(time * (Mathf.PI) * 0.5f));
                                AkSoundEngine.SetRTPCValue("CameraZoom", NormalizedValue);
                                // The zoom out lerps from currentCamSize, which is rewritten every
                                // frame, so each step starts from the last one and the approach is
                                // faster than a plain sine.
                                cam.GetComponent<Camera>().orthographicSize = Mathf.Lerp(currentCamSize, CameraSizeStart, Mathf.Sin(time * (Mathf.PI) * 0.5f));
                                currentCamSize = cam.GetComponent<Camera>().orthographicSize;
                                yield return null;
                            }
                        }

                        else
                        {
                            // Short pause after success for pickups without a zoom, before control
                            // returns.
                            yield return new WaitForSeconds(.2f);
                        }


                        // The loop sound stops only after the zoom or the pause, so it carries
                        // through both.
                        AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                        arrowNumber = 0;
                        movement = true;
                        done = true;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Direct material pickup with no challenge. other must be a child of a MatCollector group, and
    /// the audio category comes from that group's parent's name.
    /// </summary>
    public void MatCollect(GameObject other)
    {

        matCollector = other.transform.parent.gameObject.GetComponent<MatCollector>();
        // other is deactivated before CheckMatsLeft is called.
        other.SetActive(false);


        //CAN ONLY USE THIS FUNCTION FOR PICKUPS. .. not challenges
        int matCount = matCollector.CheckMatsLeft();

        AkSoundEngine.SetRTPCValue("MatsLeft", matCount);

        AkSoundEngine.SetSwitch("pickup_type", other.transform.parent.parent.gameObject.name, gameObject);
        AkSoundEngine.PostEvent("pu_success", gameObject);

        // For example "Berry (3/5) collected", with the group's child count, which includes
        // deactivated mats, as the denominator.
        string[] notification = { other.name + " (" + matCollector.MatsCollected().ToString() + "/" + matCollector.transform.childCount + ") collected" };
        uIManager.Notify(notification, false);
        GameControl.control.collected.Add(other.name);
        SetCompletionState();
        // The jingle plays when the group reports no mats left.
        if(matCount == 0)
        {
            AkSoundEngine.PostEvent("pu_jingle", gameObject);
        }
        // The region comes from the sound controller's current environment, not from a
        // PickUpRegion; "facility" adds to the caves counter, and an unlisted string adds to none.
        switch (ESC.EnviromentSwitch)
        {
            case "forest":
                GameControl.control.ForestC++;
                break;
            case "city":
                GameControl.control.CityC++;
                break;
            case "caves":
                GameControl.control.CavesC = GameControl.control.CavesC + 1;
                break;
            case "mtns":
                GameControl.control.MtnsC++;
                break;
            case "facility":
                GameControl.control.CavesC = GameControl.control.CavesC + 1;
                break;
            case "desert":
                GameControl.control.DesertC++;
                break;
        }
        ESC.UpdateRegionCompletion();

        GameControl.control.MatsC++;
        UpdatePickUpText(MatsWrap, GameControl.control.MatsC, MatsMax);

        // The position is stored with the save so that loading resumes at the pickup spot.
        GameControl.control.PlayerX = player.transform.position.x;
        GameControl.control.PlayerY = player.transform.position.y;
        GameControl.control.Save(true);

    }


    /// <summary>
    /// With input true nothing happens; with false the pickup succeeds at once through AddPoints.
    /// </summary>
    public void NoChallenge(GameObject other, bool input)
    {
        if (input == true)
        {
            //DO NOTHING!!
        }
        else
        {
            AkSoundEngine.SetSwitch("pickup_type", other.transform.parent.gameObject.name, gameObject);
            AkSoundEngine.PostEvent("pu_success", gameObject);
            AddPoints(other);
        }

    }

    /// <summary>
    /// Coroutine. num sets how the time splits between winning and losing: with FishingTime 2 and
    /// num 3, the player wins after 6 seconds on the fish or loses after 10 seconds off it. A num
    /// of 8 or more makes fail zero or less, so the lose branch fires on the first frame.
    /// </summary>
    public IEnumerator FishingChallenge(int num, GameObject other, Vector2 OppForce)
    {

        done = false;
        movement = false;
        rb2d.velocity = Vector2.zero;
        //Show the challenge UI
        FishPanelWrap.SetActive(true);


        bool FirstTime = true;


        float winning = 0f;
        float losing = 0f;
        float meterFill = 0f;
        float goal = FishingTime * num;
        float fail = FishingTime * (8 - num);

        Transform FMprogress = fishPanel.transform.GetChild(3);
        Transform FMfish = fishPanel.transform.GetChild(4);
        Transform FMplayer = fishPanel.transform.GetChild(5);
        Transform FMtimer = fishPanel.transform.GetChild(0);

        float BarWidth = fishPanel.transform.GetChild(1).gameObject.GetComponent<RectTransform>().rect.width;
        float FMPlayerWidth = FMplayer.gameObject.GetComponent<RectTransform>().rect.width;
        float HalfP = FMPlayerWidth / 2;
        // The marker's centre may travel from half its width in from the left edge to half its
        // width in from the right edge, further inset by the progress image's offsets.
        float FMMvmntCapRight = BarWidth - HalfP - FMprogress.gameObject.GetComponent<RectTransform>().offsetMax.x;
        float FMMvmntCapLeft = HalfP + FMprogress.gameObject.GetComponent<RectTransform>().offsetMin.x;

        float delay = 0.0f;

        float startTime = Time.time;
        float journeyLength = 0.0f;
        float waitTime = 0.0f;

        //For resetting the bar each time the fish has reached its goal
        Vector3 FMPvector = new Vector3(BarWidth / 2, 0, 0);
        AkSoundEngine.SetRTPCValue("FishingMeter", meterFill);
        AkSoundEngine.SetSwitch("pickup_type", other.transform.parent.gameObject.name, gameObject);
        AkSoundEngine.PostEvent("pu_loop", gameObject);


        Vector3 FMFishPos;

        FMplayer.gameObject.GetComponent<RectTransform>().anchoredPosition = FMPvector;
        // The fish starts at a random point within the same caps as the marker.
        FMfish.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(UnityEngine.Random.Range(FMMvmntCapLeft, FMMvmntCapRight), 0, 0);
        FMFishPos = FMfish.gameObject.GetComponent<RectTransform>().anchoredPosition;
        Vector3 FMFishPosRNG = FMFishPos;



        yield return null;

        while (done == false)
        {
            while (uIManager.paused == true)
            {
                yield return null;
            }


            // The controller axis is read only when the main axis is exactly zero.
            float horizontal = Input.GetAxis("Horizontal");
            if(horizontal == 0)
            {
                horizontal = Input.GetAxis("cHorizontal");
            }
            // The value is scaled by 100 to give UI units; at speed 3, full tilt and 60 frames per
            // second, the marker moves 5 units a frame.
            float FMmoveHorizontal = horizontal * PlayerFishingSpeed * Time.deltaTime * 100;

            FMPvector.x += FMmoveHorizontal;

            if (FMPvector.x <= FMMvmntCapLeft)
            {
                FMPvector.x = FMMvmntCapLeft;
            }
            if (FMPvector.x >= FMMvmntCapRight)
            {
                FMPvector.x = FMMvmntCapRight;
            }

            FMplayer.gameObject.GetComponent<RectTransform>().anchoredPosition = FMPvector;

            delay += Time.deltaTime;

            // The first frame picks a target at once; after that, a new target comes every 1.5 to
            // 2.5 seconds.
            if (FirstTime == true)
            {
                AkSoundEngine.PostEvent("pu_correct", gameObject);
                FMFishPosRNG = new Vector3(UnityEngine.Random.Range(FMMvmntCapLeft, FMMvmntCapRight), 0, 0);
                startTime = Time.time;
                journeyLength = Vector3.Distance(FMFishPos, FMFishPosRNG);
                delay = 0f;
                waitTime = UnityEngine.Random.Range(1.5f, 2.5f);
                FirstTime = false;
            }
            else if (delay >= waitTime)
            {
                AkSoundEngine.PostEvent("pu_correct", gameObject);
                FMFishPosRNG = new Vector3(UnityEngine.Random.Range(FMMvmntCapLeft, FMMvmntCapRight), 0, 0);
                startTime = Time.time;
                journeyLength = Vector3.Distance(FMFishPos, FMFishPosRNG);
                waitTime = UnityEngine.Random.Range(1.5f, 2.5f);

                //Reset delay timer
                delay = 0f;
            }

            // FMFishPos is rewritten every frame, so each Lerp starts from the last position and
            // the fish closes a growing fraction of the remaining gap; with multiplier 1, distance
            // 200, 0.5 s elapsed and a 0.016 s frame, t is 0.004.
            float distCovered = (Time.time - startTime) * FishMultiplier;
            float fracJourney = distCovered / journeyLength * Time.deltaTime * 100;
            FMfish.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(FMFishPos, FMFishPosRNG, fracJourney);
            FMFishPos = FMfish.gameObject.GetComponent<RectTransform>().anchoredPosition;

            // The marker counts as on the fish when the centres are no more than half the marker's
            // width apart.
            float FMDistance = FMPvector.x - FMFishPos.x;
            if (FMDistance < 0)
            {
                FMDistance = FMDistance * -1;
            }
            if (HalfP >= FMDistance)
            {
                winning += Time.deltaTime;
            }
            else
            {
                losing += Time.deltaTime;
            }

            // The progress fill is time on the fish over the goal, and the timer fill below drains
            // from 1 as the time off the fish nears fail.
            FMprogress.gameObject.GetComponent<Image>().fillAmount = winning / goal;
            meterFill = FMprogress.gameObject.GetComponent<Image>().fillAmount;
            AkSoundEngine.SetRTPCValue("FishingMeter", meterFill);

            float failingleft = losing / fail;
            FMtimer.gameObject.GetComponent<Image>().fillAmount = 1 - failingleft;

            //Outside control for stopping the pickup from happening
            if (dungeonController != null)
            {
                if (dungeonController.dungeonActive == true)
                {
                    AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                    FishPanelWrap.SetActive(false);
                    movement = true;
                    done = true;
                }
            }

            // Winning is checked first, so when both thresholds are crossed on the same frame the
            // player wins.
            if (winning >= goal)
            {
                AkSoundEngine.PostEvent("pu_success", gameObject);
                AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                yield return new WaitForSeconds(.2f);
                FishPanelWrap.SetActive(false);
                AddPoints(other);
                movement = true;
                done = true;
            }
            else if (losing >= fail)
            {
                AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
                AkSoundEngine.PostEvent("pu_fail", gameObject);
                FishPanelWrap.SetActive(false);

                rb2d.AddForce(OppForce * 25);

                yield return new WaitForSeconds(1);
                movement = true;
                done = true;

            }
            else
            {
                AkSoundEngine.SetRTPCValue("ChallengesLeft", ChallengesLeft);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Logs how many items in each category wrapper carry each region. Mats are counted one level
    /// deeper, i counts every item inspected, and items without a PickUpRegion are logged by name.
    /// </summary>
    private void DebugHowManyInRegion()
    {
        int cav = 0;
        int forest = 0;
        int des = 0;
        int mtns = 0;
        int city = 0;
        int i = 0;
        foreach(Transform category in transform)
    {
            foreach (Transform child in category)
            {
                if (category.name == "Mats")
                {
                    foreach (Transform mat in child)
                    {
                        i++;
                        if (mat.GetComponent<PickUpRegion>() != null)
                        {
                            switch (mat.GetComponent<PickUpRegion>().region)
                            {
                                case Region.Caves:
                                    cav++;
                                    break;
                                case Region.Forest:
                                    forest++;
                                    break;
                                case Region.Desert:
                                    des++;
                                    break;
                                case Region.Mountains:
                                    mtns++;
                                    break;
                                case Region.City:
                                    city++;
                                    break;
                            }
                        }
                        else
                        {
                            Debug.Log("null: " + mat.name);
                        }
                    }
                }
                else
                {
                    i++;
                    if (child.GetComponent<PickUpRegion>() != null)
                    {
                        switch (child.GetComponent<PickUpRegion>().region)
                        {
                            case Region.Caves:
                                cav++;
                                break;
                            case Region.Forest:
                                forest++;
                                break;
                            case Region.Desert:
                                des++;
                                break;
                            case Region.Mountains:
                                mtns++;
                                break;
                            case Region.City:
                                city++;
                                break;
                        }
                    }
                    else
                    {
                        Debug.Log(child.name);
                    }
                }
            }    
    }
        Debug.Log(i);
        Debug.Log("Forest " + forest);
        Debug.Log("Mountains " + mtns);
        Debug.Log("City " + city);
        Debug.Log("Caves " + cav);
        Debug.Log("Desert " + des);
    }

    /// <summary>
    /// Shared success path. other must have a LoreInteraction, and its name goes into the collected
    /// list before SetCompletionState, so the new percentage includes it.
    /// </summary>
    private void AddPoints(GameObject other)
    {
        GameControl.control.collected.Add(other.name);

        loreInteraction = other.GetComponent<LoreInteraction>();


        loreInteraction.LoreUnlocked();
        SetCompletionState();
        // Called with 0, then ExpAdded is read to build the notification text.
        LvlUpC.AddExp(0);
        string[] note = { "+ " + LvlUpC.ExpAdded + " exp", loreInteraction.lore.name + " Entry" };
        uIManager.Notify(note, false);
        other.SetActive(false);

        //check regions and pickup classs using other
        if (other.GetComponent<PickUpRegion>() != null)
        {
            switch (other.GetComponent<PickUpRegion>().region)
            {
                case Region.Caves:
                    GameControl.control.CavesC++;
                    break;
                case Region.Forest:
                    GameControl.control.ForestC++;
                    break;
                case Region.Desert:
                    GameControl.control.DesertC++;
                    break;
                case Region.Mountains:
                    GameControl.control.MtnsC++;
                    break;
                case Region.City:
                    GameControl.control.CityC++;
                    break;
            }
        }

        // The category is chosen by the parent's name. "Fishies" feeds the Fish wrap, Mats are not
        // handled here, and an unlisted name updates only the region counters.
        switch (other.transform.parent.gameObject.name)
        {
            case "Fishies":
                GameControl.control.FishC++;
                UpdatePickUpText(FishWrap, GameControl.control.FishC, FishMax);
                break;
            case "Beacons":
                GameControl.control.BeaconsC++;
                UpdatePickUpText(BeaconsWrap, GameControl.control.BeaconsC, BeaconsMax);
                break;
            case "LOPoints":
                GameControl.control.LOPointsC++;
                UpdatePickUpText(LOPointsWrap, GameControl.control.LOPointsC, LOPointsMax);
                break;
            case "Fortresses":
                GameControl.control.FortressesC++;
                UpdatePickUpText(FortressesWrap, GameControl.control.FortressesC, FortressesMax);
                break;
            case "Relationships":
                GameControl.control.RelationshipsC++;
                UpdatePickUpText(RelationshipsWrap, GameControl.control.RelationshipsC, RelationshipsMax);
                break;
            case "LegendaryWeps":
                GameControl.control.LegendaryWepsC++;
                UpdatePickUpText(LegendaryWepsWrap, GameControl.control.LegendaryWepsC, LegendaryWepsMax);
                break;
            case "MainQuests":
                GameControl.control.MainQuestsC++;
                UpdatePickUpText(MainQuestsWrap, GameControl.control.MainQuestsC, MainQuestsMax);
                // Collecting a main quest may unlock the next one.
                UpdateMQSuccesion();
                break;
            case "SideQuests":
                GameControl.control.SideQuestsC++;
                UpdatePickUpText(SideQuestsWrap, GameControl.control.SideQuestsC, SideQuestsMax);
                break;
            case "Feathers":
                GameControl.control.FeathersC++;
                UpdatePickUpText(FeathersWrap, GameControl.control.FeathersC, FeathersMax);
                break;
            case "Masks":
                GameControl.control.MasksC++;
                UpdatePickUpText(MasksWrap, GameControl.control.MasksC, MasksMax);
                break;
            case "Herptiles":
                GameControl.control.HerptilesC++;
                UpdatePickUpText(HerptilesWrap, GameControl.control.HerptilesC, HerptilesMax);
                break;
        }

        ESC.UpdateRegionCompletion();

        achievementsController.UpdateAchievements(false, false);

        GameControl.control.PlayerX = player.transform.position.x;
        GameControl.control.PlayerY = player.transform.position.y;

        // The final quest saves with false rather than true, then pauses the game and rolls the
        // credits instead of returning to play.
        if (other.gameObject == MQ9)
        {
            GameControl.control.Save(false);
            AkSoundEngine.PostEvent("pause", gameObject);
            uIManager.Pause(null);
            creditsController.StartCredits();
        }
        else
        {
            GameControl.control.Save(true);
        }
    }

    /// <summary>
    /// Sends count, max and their ratio to the stats UI, then refreshes the region UI. The audio
    /// parameter gets a rounded whole percent, so 7 of 12 gives 0.583 and 58. A max of 0 reports 0
    /// instead of dividing.
    /// </summary>
    private void UpdatePickUpText(GameObject wrap, int count, int max)
    {
        float PUP = 0f;
        if (max > 0)
        {
            PUP = count / (float)max;
        }
        else
        {
            PUP = 0f;
        }
        StatsWrapGO.GetComponent<PickUpCompletionController>().UpdatePUCompletion(wrap.name, count, max, PUP);
        RegionWrapGO.GetComponent<RegionCompletionController>().UpdateRegionCompletion();
        int i = Mathf.RoundToInt(PUP * 100);
        AkSoundEngine.SetRTPCValue(wrap.name, i);
    }

    /// <summary>
    /// Counts entries in the collected list over all pickups and truncates, so 45 of 200 gives 22;
    /// a name added twice counts twice.
    /// </summary>
    public int PickUpPercentage()
    {
        if (GameControl.control.collected.Count > 0)
        {
            return (int)((GameControl.control.collected.Count / (float)PickUpTotal) * 100);
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Keeps the percentage, the saved value and the "Completion" audio parameter equal.
    /// </summary>
    private void SetCompletionState()
    {
        PickUpP = PickUpPercentage();
        GameControl.control.PercentCompletion = PickUpP;
        AkSoundEngine.SetRTPCValue("Completion", PickUpP);
    }


    /// <summary>
    /// Every item under the category wrappers must have a SpriteRenderer, because each one is
    /// tinted without a check.
    /// </summary>
    public void EVChangeColors(bool on)
    {
        // The map and the camera go gray for as long as the colours are tinted.
        map.GetComponent<MapShaderSwitcher>().EVUpdateShader(on);
        cam.GetComponent<GrayscaleReplacement>().enabled = on;
        if (on == true)
        {
            Tracker.GetComponent<Image>().color = glow50;
            foreach (Transform category in this.gameObject.transform)
            {
                if (category.gameObject.name == "Mats")
                {
                    foreach (Transform group in category)
                    {
                        foreach (Transform t in group)
                        {
                            t.GetComponent<SpriteRenderer>().color = glow;
                        }
                    }
                }
                else
                {
                    foreach (Transform t in category)
                    {
                        t.GetComponent<SpriteRenderer>().color = glow;
                    }
                }
            }
        }
        else
        {
            Tracker.GetComponent<Image>().color = white50;
            foreach (Transform category in this.gameObject.transform)
            {
                if (category.gameObject.name == "Mats")
                {
                    foreach (Transform group in category)
                    {
                        foreach (Transform t in group)
                        {
                            t.GetComponent<SpriteRenderer>().color = white;
                        }
                    }
                }
                else
                {
                    foreach (Transform t in category)
                    {
                        t.GetComponent<SpriteRenderer>().color = white;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sibling order under MainQuestsWrap is the quest order. An uncollected quest is shown only
    /// when it is first or its previous sibling is collected, and collected quests are left as they
    /// are. For example, with Q1 collected, Q2 is shown and Q3 is hidden.
    /// </summary>
    private void UpdateMQSuccesion()
    {
        GameObject previousQuest = null;
        foreach (Transform child in MainQuestsWrap.transform)
        {
            if (GameControl.control.collected.Contains(child.gameObject.name) == false)
            {
                if (previousQuest != null)
                {
                    if (GameControl.control.collected.Contains(previousQuest.name) == false)
                    {
                        child.gameObject.SetActive(false);
                    }
                    else
                    {
                        child.gameObject.SetActive(true);
                    }
                }
                else
                {
                    child.gameObject.SetActive(true);
                }
            }
            // previousQuest always holds the previous sibling, collected or not, so a gap in the
            // collected chain hides every uncollected quest after it.
            previousQuest = child.gameObject;
        }
    }
}
