using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The overworld: walking, collecting, progress, lore, achievements, menus, sound, skins.</summary>
public class WorldTests
{
    /// <summary>
    /// Each shortcut is re-evaluated on every access, so after a scene load it resolves against the
    /// new GameScene.Current and its components. That is why tests fetch components again after
    /// LoadToLevel rather than reusing earlier references.
    /// </summary>
    static GameScene S => GameScene.Current;
    static GameControl GC => GameControl.control;
    static PickUpManager PUM => S.PickUpManagerGO.GetComponent<PickUpManager>();
    static UIManager UIM => S.UIManagerGO.GetComponent<UIManager>();
    static Vector3 PlayerAt => S.Player.transform.position;

    /// <summary>The arrows shown, as the challenge's codes: 0 up, 1 right, 2 down, 3 left.</summary>
    static List<int> Arrows() => S.ArrowPanel.transform.Cast<Transform>()
        .Select(t => (7 - Mathf.RoundToInt(t.eulerAngles.z / 90f) % 4) % 4).ToList();

    /// <summary>Answers one arrow: the axis held for a frame, then let go for a frame.</summary>
    static void Answer(int code, string prefix = "")
    {
        // Even codes (0 up, 2 down) drive the vertical axis and odd codes drive the horizontal
        // one. Codes below 2 push positive, so 0 gives Vertical +1, 1 gives Horizontal +1, 2 gives
        // Vertical -1 and 3 gives Horizontal -1. With prefix "c" the same arrow goes through the
        // controller axes instead.
        string axis = prefix + (code % 2 == 0 ? "Vertical" : "Horizontal");
        Input.SetAxis(axis, code < 2 ? 1 : -1);
        Host.Frame();
        // Dropping the axis back to zero for a frame separates this arrow from the next, so two
        // equal codes in a row are two holds rather than one long one.
        Input.SetAxis(axis, 0);
        Host.Frame();
    }

    /// <summary>Walks onto a pickup and answers its arrows.</summary>
    static void Collect(string name, string prefix = "")
    {
        // One frame after the trigger lets the challenge lay out its arrows. Arrows() is read only
        // once, at that point, and the codes are answered in child order. The half second
        // afterwards lets the collection finish before the caller asserts.
        Host.TriggerEnter(S.Player, S.PickUps[name]);
        Host.Frame();
        foreach (var a in Arrows()) Answer(a, prefix);
        Host.Seconds(0.5f);
    }

    /// <summary>
    /// The button is held for the given number of frames and then released. The extra frame after
    /// the release lets whatever reacted to the press settle before the caller checks state.
    /// </summary>
    static void Press(string button, int frames = 1)
    {
        Input.Press(button);
        Host.Frames(frames);
        Input.Release(button);
        Host.Frame();
    }

    /// <summary>
    /// Index 0 reads the count text and 1 the maximum. Any other index falls through to the
    /// percentage, so 2 and, for example, 5 both return PercentText.
    /// </summary>
    static string Stat(GameObject display, int i)
    {
        var u = display.GetComponent<UpdateStatsController>();
        return (i == 0 ? u.CountText : i == 1 ? u.MaxText : u.PercentText).text;
    }
    /// <summary>
    /// Only entries whose text begins with "[error]" count; warnings and plain logs are ignored.
    /// </summary>
    static bool Errors() => Debug.Logged.Any(l => l.StartsWith("[error]"));

    // G1
    [Fact]
    public void AxesWalkThePlayerAndTheCameraFollows()
    {
        // One second at full axis must cover 4.7 to 5.3 units. Facing right shows as z = 270,
        // which the assertion writes as -90 after subtracting 360.
        Harness.NewGame();
        float x = PlayerAt.x;
        Input.SetAxis("Horizontal", 1);
        Host.Seconds(1);
        Input.SetAxis("Horizontal", 0);
        Host.Frames(2);
        Assert.InRange(PlayerAt.x - x, 4.7f, 5.3f);
        Assert.Equal(-90f, S.Player.transform.eulerAngles.z - 360, 1);
        // The camera must match the player's x to three decimal places, which shows it follows on
        // the same frame.
        Assert.Equal(PlayerAt.x, S.MainCamera.transform.position.x, 3);
        Assert.True(AkSoundEngine.WasPosted("step"));
        // The controls hint fades after its 20 s on screen.
        var hint = S.HUDCanvas.transform.Find("ControlsHint").GetComponent<Animator>();
        Assert.DoesNotContain("TimerDone", hint.Triggers);
        // About 1 s of walking, 2 frames and these 19 s give roughly 20 s in all, so TimerDone
        // must be absent just before that point and present just after it.
        Host.Seconds(19);
        Assert.Contains("TimerDone", hint.Triggers);
    }

    [Fact]
    public void TerrainAxesRollAndFloatSetTheSpeed()
    {
        Harness.NewGame();
        var rb = S.Player.GetComponent<Rigidbody2D>();
        // Speed enters or leaves the named terrain trigger, holds right for three frames and then
        // reads the velocity. The release has not been simulated yet at that point, so the value
        // read is still the walking speed.
        float Speed(string terrain, bool exit = false)
        {
            if (terrain != null) { if (exit) Host.TriggerExit(S.Player, S.Terrain[terrain]); else Host.TriggerEnter(S.Player, S.Terrain[terrain]); }
            Input.SetAxis("Horizontal", 1);
            Host.Frames(3);
            Input.SetAxis("Horizontal", 0);
            return rb.velocity.x;
        }
        // With SkillSpeed at 1 the base speed is 6, so each terrain factor follows from the
        // result. Water gives 3/6 = 0.5, the state after leaving water gives 4.2/6 = 0.7, hill
        // gives 4.8/6 = 0.8, and crystal gives 6/6 = 1.
        GC.SkillSpeed = 1;
        Assert.Equal(6f, Speed(null), 3);
        Assert.Equal(3f, Speed("water"), 3);
        Assert.Equal("water", AkSoundEngine.Switches["material"]);
        Assert.Equal(4.2f, Speed("water", true), 3);        // the water's WaterExitTrigger names sand
        Assert.Equal(4.8f, Speed("hill"), 3);
        Assert.Equal(6f, Speed("crystal"), 3);
        // Controller axes count only while the keyboard axis is zero.
        Input.SetAxis("cHorizontal", 1);
        // A controller x of 1 together with a keyboard y of -1 yields (6, -6), so the two axes are
        // not normalised into one diagonal speed.
        Input.SetAxis("Vertical", -1);
        Host.Frames(3);
        Assert.Equal(new Vector2(6, -6), rb.velocity);
        // Once the keyboard x is -1 it wins over the controller's +1, and x flips to -6.
        Input.SetAxis("Horizontal", -1);
        Host.Frames(3);
        Assert.Equal(new Vector2(-6, -6), rb.velocity);
        Input.SetAxis("cHorizontal", 0);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        // Float keeps the factor at 1, even in water.
        GC.SkillsUnlocked.Add("Float");
        // With Float unlocked, entering water again leaves the speed at the base 6 instead of 3.
        Assert.Equal(6f, Speed("water"), 3);
        // Roll takes over the velocity while held in the skill.
        GC.SkillsUnlocked.Add("Roll");
        // The right axis is left held through the roll that follows, so the roll starts from a
        // walking velocity of 6.
        Input.SetAxis("Horizontal", 1);
        Host.Frames(3);
        // A press on a frame without a physics step still rolls.
        Input.Press("Roll");
        // A frame of 0.001 s is short enough that it may contain no physics step. The roll must
        // still register, and two ordinary frames later x has to exceed the walking speed of 6.
        Host.Frame(0.001f);
        Input.Release("Roll");
        Host.Frames(2);
        Assert.True(AkSoundEngine.WasPosted("roll"));
        Assert.True(rb.velocity.x > 6);
    }

    [Fact]
    public void TheIntroEndsAtTheStartPointAndLoadsRestoreThePosition()
    {
        // The game starts with the intro still running, so the player begins in intro movement.
        Harness.NewGame(endIntro: false);
        var pc = S.Player.GetComponent<PlayerController>();
        Assert.True(pc.IntroMvmt);
        // Intro movement: up moves the player along its facing, sideways input doesn't walk.
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);
        Host.Seconds(0.5f);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        // Half a second with both axes held leaves x at 0 and y between 2 and 3. Only the forward
        // input moves the player during the intro.
        Assert.Equal(0f, PlayerAt.x, 3);
        Assert.InRange(PlayerAt.y, 2f, 3f);
        // Clearing the posted events first means the music check below sees only what was posted
        // after the intro ended.
        AkSoundEngine.Posted.Clear();
        Host.AnimationEvent(S.Player, "EndIntro");
        Assert.False(pc.IntroMvmt);
        // The EndIntro animation event places the player at this fixed point at once, with no
        // frame in between.
        Assert.Equal(new Vector3(70.11f, 15.98f), PlayerAt);
        Host.Seconds(10.1f);
        Assert.True(AkSoundEngine.WasPosted("music"));
        // The pickup's save keeps the intro's end and the position; a load restores both.
        Input.SetAxis("Horizontal", 1);
        Host.Seconds(0.5f);
        Input.SetAxis("Horizontal", 0);
        // Walking first moves the player off the intro's end point, so the restored position is
        // one that only the pickup's save could have recorded.
        Collect("Frog");
        Vector3 saved = PlayerAt;
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        Assert.Equal(saved, PlayerAt);
        // After the load the camera sits on the restored player at z = -10.
        Assert.Equal(saved + new Vector3(0, 0, -10), S.MainCamera.transform.position);
        Assert.False(S.Player.GetComponent<PlayerController>().IntroMvmt);
        // The region trigger now opens the name popup, which does not happen while the intro runs.
        Host.TriggerEnter(S.Player, S.Enviroments["desert"]);
        Assert.True(S.PopUpGO.activeSelf);
    }

    // G2
    [Fact]
    public void ArrowChallengeCollectsTheItem()
    {
        Harness.NewGame();
        // Frog adds 1 to both its category count (Herptiles) and its region count (Forest). It
        // also puts overall completion at 3 and gives 100 exp, with a matching notification.
        Collect("Frog");
        Assert.Contains("Frog", GC.collected);
        Assert.False(S.PickUps["Frog"].activeSelf);
        Assert.Equal(1, GC.HerptilesC);
        Assert.Equal(1, GC.ForestC);
        Assert.Equal(3, GC.PercentCompletion);
        Assert.Equal(100, GC.Exp);
        Assert.True(S.LoreEntries["Frog"].GetComponent<LoreController>().unlocked);
        Assert.Contains(S.NotifyPanel.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "+ 100 exp");
        Assert.Equal("1", Stat(S.StatToggles["Herptiles"], 0));
        // Movement returns once the challenge is answered correctly.
        Assert.True(PUM.movement);
        // Clearing the list and then loading slot 1 shows that the collection was already written
        // to that slot.
        GC.collected = null;
        GC.Load(1);
        Assert.Contains("Frog", GC.collected);
        Assert.False(Errors());
    }

    [Fact]
    public void ChallengeWrongAnswerPauseAndZoom()
    {
        Harness.NewGame();
        // Walking into the item: a wrong answer pushes the player back and collects nothing.
        Input.SetAxis("Horizontal", 1);
        // The player walks right first, so the push back after a failure can be measured against
        // this x.
        Host.Frames(3);
        Input.SetAxis("Horizontal", 0);
        float x = PlayerAt.x;
        Host.TriggerEnter(S.Player, S.PickUps["Gecko"]);
        Host.Frame();
        Assert.False(PUM.movement);
        // Adding 1 modulo 4 always gives a code that differs from the first arrow, so the answer
        // is wrong on purpose. For example, a first arrow of 3 gives 0.
        Answer((Arrows()[0] + 1) % 4);
        Assert.False(S.ArrowPanelWrap.activeSelf);
        Host.Seconds(1.2f);
        Assert.True(PUM.movement);
        // After the failure the player must end more than one unit left of where the item was
        // touched.
        Assert.True(PlayerAt.x < x - 1);
        Assert.DoesNotContain("Gecko", GC.collected);
        Assert.True(AkSoundEngine.WasPosted("pu_fail"));

        // Paused, answers wait; resumed, the controller sticks answer.
        Host.TriggerEnter(S.Player, S.PickUps["Gecko"]);
        Host.Frame();
        // The arrows are read while the challenge is still showing and are then reused through the
        // pause.
        var arrows = Arrows();
        Press("Pause");
        Assert.True(UIM.paused);
        foreach (var a in arrows) Answer(a, "c");
        // ChallengesLeft still reads 4 after the paused answers, which shows that none of them
        // counted.
        Assert.Equal(4, PUM.ChallengesLeft);
        Press("Cancel");
        Assert.False(UIM.paused);
        // After the pause closes, the same arrows sent on the controller ("c") axes complete the
        // item.
        foreach (var a in arrows) Answer(a, "c");
        Assert.Contains("Gecko", GC.collected);
        Host.Seconds(0.5f);

        // An LOPoint zooms the camera out by ZoomAmount and back.
        var cam = S.MainCamera.GetComponent<Camera>();
        Host.TriggerEnter(S.Player, S.PickUps["Empire Seal"]);
        Host.Frame();
        foreach (var a in Arrows()) Answer(a);
        Host.Seconds(1.2f);
        // About 1.2 s after the LOPoint is collected, the orthographic size is near 7, 2 above its
        // resting size of 5. It is back at 5 about 2.5 s later.
        Assert.Equal(7f, cam.orthographicSize, 1);
        Host.Seconds(2.5f);
        Assert.Equal(5f, cam.orthographicSize, 2);
        Assert.True(PUM.movement);
        Assert.Equal(1, GC.LOPointsC);

        // A dungeon starting mid-challenge cancels it.
        Host.TriggerEnter(S.Player, S.PickUps["Ada"]);
        Host.Frame();
        // The dungeon is started while Ada's challenge is open. The TriggerMove animation event
        // and two frames then let the transition go through.
        S.Encounters.GetComponent<EncounterController>().GoToDungeon();
        Host.AnimationEvent(S.Transition, "TriggerMove");
        Host.Frames(2);
        Assert.False(S.ArrowPanelWrap.activeSelf);
        Assert.True(PUM.movement);
        Assert.DoesNotContain("Ada", GC.collected);
    }

    // G3
    [Fact]
    public void FishingWinsOnTheFishAndLosesOffIt()
    {
        Harness.NewGame();
        // Child 4 of the fish panel is the fish and child 5 is the player's marker; only their
        // local x positions are used.
        var fish = S.FishPanel.transform.GetChild(4);
        var marker = S.FishPanel.transform.GetChild(5);
        // Fish steps frame by frame until movement returns or 600 frames have passed. To win, it
        // holds still within 3 units of the fish and otherwise steers toward it. To lose, it
        // always steers away from the fish.
        void Fish(string name, bool follow)
        {
            Host.TriggerEnter(S.Player, S.PickUps[name]);
            for (int i = 0; i < 600 && !PUM.movement; i++)
            {
                float d = fish.localPosition.x - marker.localPosition.x;
                Input.SetAxis("Horizontal", follow ? (Mathf.Abs(d) < 3 ? 0 : Mathf.Sign(d)) : -Mathf.Sign(d));
                Host.Frame();
            }
            Input.SetAxis("Horizontal", 0);
            Host.Frames(2);
        }
        Fish("Trout", false);
        Assert.True(PUM.movement);
        Assert.DoesNotContain("Trout", GC.collected);
        Assert.True(AkSoundEngine.WasPosted("pu_fail"));
        Fish("Trout", true);
        Assert.Contains("Trout", GC.collected);
        Assert.Equal(1, GC.FishC);
        Assert.False(S.FishPanelWrap.activeSelf);
    }

    // G4
    [Fact]
    public void MaterialsReforgeTheLegendaryWeapon()
    {
        Harness.NewGame();
        var sword = S.PickUps["Sunblade"];
        Assert.False(sword.activeSelf);
        // While hidden, the weapon ignores the trigger, so touching it collects nothing.
        Host.TriggerEnter(S.Player, sword);                  // hidden, it can't be touched
        Assert.DoesNotContain("Sunblade", GC.collected);
        // Materials are taken on touch, with no arrow challenge, and each one updates the shared
        // completion percentage.
        Host.TriggerEnter(S.Player, S.PickUps["Sun Shard"]);
        Host.Frame();
        Assert.Contains(S.NotifyPanel.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "Sun Shard (1/2) collected");
        Assert.Equal(PUM.PickUpPercentage(), GC.PercentCompletion);
        Assert.True(GC.PercentCompletion > 0);
        Assert.False(sword.activeSelf);
        Host.TriggerEnter(S.Player, S.PickUps["Sun Ore"]);
        Host.Frame();
        // The second material completes the pair. The popup announces the reforge and the weapon
        // appears.
        Assert.Equal("The legendary Sunblade is ready to be reforged.", S.PopUpText.text);
        Assert.True(sword.activeSelf);
        Assert.Equal(2, GC.MatsC);
        // The reforged weapon is also taken on touch: no arrow panel opens and it is collected at
        // once.
        Host.TriggerEnter(S.Player, sword);
        Host.Frame();
        Assert.False(S.ArrowPanelWrap.activeSelf);
        Assert.Contains("Sunblade", GC.collected);
        Assert.Equal(1, GC.LegendaryWepsC);
    }

    [Fact]
    public void ALoadHidesCollectedAndKeepsPanelsAndReadyWeapons()
    {
        Harness.NewGame();
        Collect("Frog");
        // Both materials are touched with no frame between them, before the round trip to scene 0
        // and back.
        Host.TriggerEnter(S.Player, S.PickUps["Sun Shard"]);
        Host.TriggerEnter(S.Player, S.PickUps["Sun Ore"]);
        LevelManager.lm.FadeToLevel(0);
        Host.Seconds(1.5f);
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        // After the reload, collected items stay hidden. The Sunblade, whose materials are both
        // held, is shown. The Moonbow, none of whose materials were gathered, stays hidden.
        Assert.False(S.PickUps["Frog"].activeSelf || S.PickUps["Sun Ore"].activeSelf);
        Assert.True(S.PickUps["Sunblade"].activeSelf);      // reforged, not yet taken
        Assert.False(S.PickUps["Moonbow"].activeSelf);
        Assert.Equal(1, GC.ForestC);
        Assert.Equal("1", Stat(S.RegionPanels["Arrogania"], 0));
        Assert.Equal("1", Stat(S.StatToggles["Herptiles"], 0));
    }

    // G5
    [Fact]
    public void MainQuestsInOrderAndTheCredits()
    {
        Harness.NewGame();
        // The quests are the category's children in order, and only the current one is active.
        var quests = S.Categories["MainQuests"].transform.Cast<Transform>().Select(t => t.gameObject).ToList();
        Assert.Equal(new[] { true, false, false }, quests.Select(q => q.activeSelf));
        Collect("MQ1");
        Assert.Equal(new[] { false, true, false }, quests.Select(q => q.activeSelf));
        Collect("MQ2");
        // MQ9 is the last quest. Collecting it opens the credits, pauses the game, stops movement
        // and grants the achievement.
        Collect("MQ9");
        Assert.True(UIM.paused);
        Assert.True(S.Credits.activeSelf);
        Assert.False(PUM.movement);
        Assert.Contains("No More Distractions", GC.Achievements);
        // Cancel closes the credits. Half a second later the game is unpaused and walking up moves
        // the player again.
        Press("Cancel");
        Host.Seconds(0.5f);
        Assert.False(S.Credits.activeSelf);
        Assert.False(UIM.paused);
        Assert.True(PUM.movement);
        Input.SetAxis("Vertical", 1);
        Host.Seconds(0.5f);
        Assert.True(PlayerAt.y > 2);
    }

    // G6
    [Fact]
    public void EagleVisionTintsThePickupsWhileHeld()
    {
        Harness.NewGame();
        var frog = S.PickUps["Frog"].GetComponent<SpriteRenderer>();
        var mat = S.PickUps["Moon Silk"].GetComponent<SpriteRenderer>();
        var tracker = S.TrackerArrow.GetComponent<Image>();
        // The press is held across a frame before the release, so a missing skill is the only
        // reason the colour stays white.
        Input.Press("EagleVision");
        Host.Frame();
        Assert.Equal(Color.white, frog.color);              // not without the skill
        Input.Release("EagleVision");
        Host.Frame();
        GC.SkillsUnlocked.Add("Eagle Vision");
        Input.Press("EagleVision");
        Host.Frame();
        // With the skill, collectables and materials take the glow colour and the tracker takes
        // the half glow. Meanwhile the world map uses the grey material and the camera uses the
        // greyscale replacement shader.
        Assert.Equal(PUM.glow, frog.color);
        Assert.Equal(PUM.glow, mat.color);
        Assert.Equal(PUM.glow50, tracker.color);
        Assert.Equal("Gray", S.WorldMap.GetComponent<SpriteRenderer>().material.name);
        Assert.Equal("Grayscale", S.MainCamera.GetComponent<Camera>().replacementShader.name);
        // Releasing the button restores the map material, removes the shader and sets white and
        // half white again.
        Input.Release("EagleVision");
        Host.Frame();
        Assert.NotEqual("Gray", S.WorldMap.GetComponent<SpriteRenderer>().material.name);
        Assert.Null(S.MainCamera.GetComponent<Camera>().replacementShader);
        Assert.Equal(PUM.white, frog.color);
        Assert.Equal(PUM.white50, tracker.color);
    }

    // G13
    [Fact]
    public void StatsPanelsShowProgress()
    {
        Harness.NewGame();
        Collect("Frog");
        Press("Pause");
        // One of two herptiles gives "1", "2" and "50%", and the fill amount is 0.5.
        Assert.Equal(new[] { "1", "2", "50%" }, Enumerable.Range(0, 3).Select(i => Stat(S.StatToggles["Herptiles"], i)));
        Assert.Equal(0.5f, S.StatToggles["Herptiles"].GetComponent<UpdateStatsController>().Fill.fillAmount);
        Assert.Equal(new[] { "0", "2", "0%" }, Enumerable.Range(0, 3).Select(i => Stat(S.StatToggles["Fishies"], i)));
        Assert.Equal(new[] { "0", "4", "0%" }, Enumerable.Range(0, 3).Select(i => Stat(S.StatToggles["Mats"], i)));
        Assert.Equal(new[] { "1", PUM.ForestMax.ToString() }, Enumerable.Range(0, 2).Select(i => Stat(S.RegionPanels["Arrogania"], i)));
        // The bosses' maximum is the number of children under Bosses.
        Assert.Equal(new[] { "0", S.Bosses.transform.childCount.ToString(), "0%" }, Enumerable.Range(0, 3).Select(i => Stat(S.StatToggles["Bosses"], i)));
        // The two tabs switch.
        var regionsTab = S.StatsTabs.RegionBtnGO.GetComponent<Button>();
        // The tab being shown has its own button disabled. A click on the other tab swaps both the
        // panels and the disabled button.
        Assert.True(S.StatsTabs.ChallengesStatsGO.activeSelf);
        Assert.False(S.StatsTabs.ChallengeBtnGO.GetComponent<Button>().interactable);
        Assert.True(regionsTab.Click());
        Assert.False(S.StatsTabs.ChallengesStatsGO.activeSelf);
        Assert.True(S.StatsTabs.RegionStatsGO.activeSelf);
        Assert.False(regionsTab.interactable);
        Assert.True(S.StatsTabs.ChallengeBtnGO.GetComponent<Button>().Click());
        Assert.True(S.StatsTabs.ChallengesStatsGO.activeSelf);
    }

    // G14
    [Fact]
    public void TrackingPointsAtTheNearestUncollectedItem()
    {
        Harness.NewGame();
        var toggle = S.StatToggles["Herptiles"].GetComponent<Toggle>();
        // The toggle is turned on before the skill exists, and the tracker stays hidden.
        toggle.isOn = true;
        Host.Frame();
        Assert.False(S.Tracker.activeSelf);                  // not without Advanced Tracking
        // The toggle is switched off and on again after the skill is added, so the change is seen
        // again.
        toggle.isOn = false;
        GC.SkillsUnlocked.Add("Advanced Tracking");
        toggle.isOn = true;
        Host.Frame();
        Assert.True(S.Tracker.activeSelf);
        Assert.True(S.TrackerArrow.activeSelf);
        Assert.Equal("her", S.TrackerArrow.GetComponent<Image>().sprite.name);
        // On screen, the arrow hides.
        S.Player.transform.position = S.PickUps["Frog"].transform.position + new Vector3(1, 0, 0);
        Host.Frames(2);
        Assert.False(S.TrackerArrow.activeSelf);
        // Collected, the arrow turns to the next one; the category complete, it hides.
        Collect("Frog");
        // From the origin, the arrow's positive local x shows it now points at the remaining
        // herptile.
        S.Player.transform.position = Vector3.zero;
        Host.Frames(2);
        Assert.True(S.TrackerArrow.activeSelf);
        Assert.True(S.TrackerArrow.transform.localPosition.x > 0);
        // The Gecko is the second and last herptile, so the category is complete and the arrow
        // hides.
        Collect("Gecko");
        Host.Frame();
        Assert.False(S.TrackerArrow.activeSelf);
        // Hovering another category plays its marker and tooltip, and hides them again.
        var masksET = S.StatToggles["Masks"].GetComponent<EventTrigger>();
        var marker = S.StatToggles["Masks"].transform.GetChild(0).gameObject;
        // Hovering Masks turns on its marker, with the "animate" bool set, and its tooltip.
        // Leaving hides the marker again.
        masksET.OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(marker.activeSelf && S.ProgressGO.GetComponent<PickUpCompletionController>().TooltipWrap.transform.Find("MasksTooltip").gameObject.activeSelf);
        Assert.True(marker.GetComponent<Animator>().GetBool("animate"));
        masksET.OnPointerExit(new PointerEventData(EventSystem.current));
        Assert.False(marker.activeSelf);
        // Another category's toggle takes over; turning it off hides the tracker.
        var masks = S.StatToggles["Masks"].GetComponent<Toggle>();
        // Turning on Masks turns Herptiles off, so only one category is tracked at a time. Turning
        // Masks off hides the tracker without another frame.
        masks.isOn = true;
        Host.Frame();
        Assert.False(toggle.isOn);
        Assert.True(S.TrackerArrow.activeSelf);
        masks.isOn = false;
        Assert.False(S.Tracker.activeSelf);
    }

    // G15
    [Fact]
    public void LoreIsUnlockedReadAndKeptReadAfterALoad()
    {
        Harness.NewGame();
        var entry = S.LoreEntries["Frog"];
        // An entry stays non-interactable until its item is collected.
        Assert.False(entry.GetComponent<Button>().interactable);
        Collect("Frog");
        Assert.Equal("Frog", entry.GetComponent<LoreController>().Label.text);
        Press("Pause");
        // Header button 2 opens the lore page.
        S.HeaderButtons[2].Click();
        Host.Frame();
        Assert.True(entry.GetComponent<LoreController>().UnreadMark.activeSelf);
        Assert.True(entry.GetComponent<Button>().Click());
        // The entry is clicked twice, yet LoreViewed holds a single "Frog", so a repeat view is
        // not recorded again.
        entry.GetComponent<Button>().Click();
        Assert.Equal("The tale of Frog.", S.LoreBody.text);
        Assert.Equal(new[] { "Frog" }, GC.LoreViewed);
        Assert.False(entry.GetComponent<LoreController>().UnreadMark.activeSelf);
        // Saving before leaving the menu is what lets the read state survive the reload below.
        GC.Save();
        Press("Cancel");
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        var lc = S.LoreEntries["Frog"].GetComponent<LoreController>();
        Assert.True(lc.unlocked && lc.read);
        Assert.False(S.LoreEntries["Gecko"].GetComponent<LoreController>().unlocked);
    }

    [Fact]
    public void LoreListKeyboardHelpersMoveFocus()
    {
        Harness.NewGame();
        Collect("Frog");
        Press("Pause");
        S.HeaderButtons[2].Click();
        Host.Frame();
        var es = EventSystem.current;
        // Top is the first child of the Herptiles lore category.
        var top = S.LoreCategories["Herptiles"].transform.GetChild(0).gameObject;
        // An entry selected holds the menu busy, so Cancel does not close it; Cancel a moment
        // later goes to Top.
        es.SetSelectedGameObject(S.LoreEntries["Frog"]);
        Host.Frame();
        es.SetSelectedGameObject(S.LoreEntries["Gecko"]);
        Host.Seconds(0.5f);
        Input.Press("Cancel");
        Host.Frame();
        Input.Release("Cancel");
        // The Cancel leaves the menu both busy and paused, and focus lands on Top instead of the
        // menu closing.
        Assert.True(UIM.busy);
        Assert.True(UIM.paused);
        Assert.Equal(top, es.currentSelectedGameObject);
        // Up on Top, a moment later, hands input back to the menu.
        Host.Seconds(0.5f);
        Input.SetAxis("Vertical", 1);
        Host.Frame();
        Input.SetAxis("Vertical", 0);
        Assert.False(UIM.busy);
        // Moving onto the stat box sends focus to the nearest readable entry at or above.
        es.SetSelectedGameObject(S.LoreEntries["Gecko"]);
        Host.Frame();
        // Gecko is locked, so moving from it to the stat box sends focus up to Frog, the nearest
        // readable entry.
        es.SetSelectedGameObject(S.LoreStatBox);
        Host.Frame();
        Assert.Equal(S.LoreEntries["Frog"], es.currentSelectedGameObject);
    }

    // G16
    [Fact]
    public void AchievementsUnlockShowAndMirrorToSteam()
    {
        Harness.NewGame();
        Collect("Frog");
        // One herptile is not enough. The achievement comes with the second, together with its
        // popup and the Steam unlock "ACH_ANIMALS".
        Assert.DoesNotContain("The Best Animals", GC.Achievements);
        Collect("Gecko");
        Assert.Contains("The Best Animals", GC.Achievements);
        Assert.Equal("Achievement Unlocked!", S.PopUpText.text);
        Assert.Contains("ACH_ANIMALS", Steamworks.SteamUserStats.Unlocked);
        Press("Pause");
        // Header button 3 opens the achievements page, where child 0 of each row is its icon.
        S.HeaderButtons[3].Click();
        Host.Frame();
        Image Icon(string a) => S.AchievementsGO.transform.Find(a).GetChild(0).GetComponent<Image>();
        Assert.Equal("best", Icon("The Best Animals").sprite.name);
        Assert.Equal("locked", Icon("Mask Collector").sprite.name);
        var final = S.AchievementsGO.transform.Find("Anticlimactic");
        // The final achievement hides its title as "???" until it is unlocked.
        Assert.Equal("???", final.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        var refresh = S.AchievementsMenu.transform.Find("Refresh/Refresh").gameObject;
        Assert.False(refresh.activeSelf);
        // The title and the refresh control update on the next frame, with no call to
        // UpdateAchievements.
        GC.Achievements.Add("Anticlimactic");
        Host.Frame();
        Assert.Equal("Anticlimactic", final.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Assert.True(refresh.activeSelf);
    }

    [Fact]
    public void AchievementRulesBatchesSkinAndNewGamePlus()
    {
        Harness.NewGame();
        var ac = S.AchievementsGO.GetComponent<AchievementsController>();
        // A batch shows one popup; a skin among them takes the message.
        GC.MasksC = 2;
        GC.FeathersC = 2;
        ac.UpdateAchievements();
        Assert.Equal("Achievements Unlocked!", S.PopUpText.text);
        // One entry per pickup fills the collected list to PickUpTotal. Together with 40 skill
        // points in the first tree, this unlocks "Triple Digits" and "Power Creep". The skin test
        // below shows "Triple Digits" enabling a colour, which explains the skin wording.
        GC.collected = Enumerable.Repeat("x", PUM.PickUpTotal).ToList();
        GC.TreeOneSP = 40;
        // An empty popup of 0.01 s is shown and left two frames to end before the next batch runs.
        UIM.PopUp("", 0.01f, true, true);
        Host.Frames(2);
        ac.UpdateAchievements();
        Assert.Equal("Achievements and Skin Unlocked!", S.PopUpText.text);
        Assert.Contains("Triple Digits", GC.Achievements);
        Assert.Contains("Power Creep", GC.Achievements);
        // Off PC nothing reaches Steam; New Game Plus achievements stay local.
        Steamworks.SteamUserStats.Unlocked.Clear();
        // With isPC false, the unlock is kept only in GC.Achievements and nothing reaches Steam.
        GC.isPC = false;
        GC.TreeTwoSP = 40;
        ac.UpdateAchievements();
        Assert.Contains("Exploitable", GC.Achievements);
        Assert.Empty(Steamworks.SteamUserStats.Unlocked);
        GC.isPC = true;
        GC.MonstersDefeated = 500;
        // Back on PC, the next pass sends the earlier "Exploitable" to Steam. "More Than Enough"
        // stays locked without New Game Plus, even with 500 monsters defeated.
        ac.UpdateAchievements(mimic: true);
        Assert.DoesNotContain("More Than Enough", GC.Achievements);
        Assert.Contains("ACH_EXPLOITABLE", Steamworks.SteamUserStats.Unlocked);
        int mirrored = Steamworks.SteamUserStats.Unlocked.Count;
        // With New Game Plus on, its achievements unlock but the Steam count is unchanged. The
        // final check shows no name was added twice across all passes.
        GC.NewGamePlus = true;
        ac.UpdateAchievements(mimic: true);
        Assert.Contains("More Than Enough", GC.Achievements);
        Assert.Contains("Trust No Object", GC.Achievements);
        Assert.Equal(mirrored, Steamworks.SteamUserStats.Unlocked.Count);
        Assert.Equal(GC.Achievements.Count, GC.Achievements.Distinct().Count());
    }

    // G17
    [Fact]
    public void FastTravelToDiscoveredPoints()
    {
        Harness.NewGame();
        // The point is entered twice. After the list is cleared and slot 1 loaded, it holds
        // exactly one "village", so discovery was saved and not duplicated.
        Host.TriggerEnter(S.Player, S.FastTravelPoints["village"]);
        Host.TriggerEnter(S.Player, S.FastTravelPoints["village"]);
        GC.FastTravelPoints = null;
        GC.Load(1);
        Assert.Equal(new[] { "village" }, GC.FastTravelPoints);
        Press("Pause");
        // Header button 4 opens the system menu, which holds the fast travel entry.
        S.HeaderButtons[4].Click();
        S.FastTravelButton.Click();
        Host.Frame();
        var ftm = S.FastTravelMenu.GetComponent<FastTravelMenuController>();
        Assert.True(ftm.notunlocked.activeSelf);
        Assert.False(ftm.locations.activeSelf);
        GC.SkillsUnlocked.Add("Fast Travel");
        Host.Frame();
        Assert.Equal("Arrogania - Prefator", ftm.village.text);
        Assert.Equal("???", ftm.kingdom.text);
        // An undiscovered point shows "???" and its button refuses the click. A discovered one
        // moves the player there and closes the pause with the time scale back at 1.
        Assert.False(S.FastTravelButtons["kingdom"].Click());
        Assert.True(S.FastTravelButtons["village"].Click());
        Assert.Equal(S.FastTravelDestinations["village"].transform.position, PlayerAt);
        Assert.False(UIM.paused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FastTravelToTheCavesAndRefusalInADungeon()
    {
        Harness.NewGame();
        var ftc = S.FastTravelGO.GetComponent<FastTravelController>();
        // Travel to the cave sets the "caves" environment switch and posts "caves".
        ftc.FastTravel(S.FastTravelDestinations["cave"]);
        Assert.Equal("caves", AkSoundEngine.Switches["enviroments"]);
        Assert.True(AkSoundEngine.WasPosted("caves"));
        Assert.Equal(S.FastTravelDestinations["cave"].transform.position, PlayerAt);
        // While a dungeon is active the travel is refused. The player stays, the pause closes and
        // the notice hides again within 3.5 s.
        ftc.dungeonActive = true;
        Press("Pause");
        ftc.FastTravel(S.FastTravelDestinations["desert"]);
        Assert.Equal(S.FastTravelDestinations["cave"].transform.position, PlayerAt);
        Assert.True(S.CantFastTravelGO.activeSelf);
        Assert.False(UIM.paused);
        Host.Seconds(3.5f);
        Assert.False(S.CantFastTravelGO.activeSelf);
    }

    // G18
    [Fact]
    public void PauseMenuOpensSwitchesAndCloses()
    {
        Harness.NewGame();
        Press("Pause");
        Assert.True(UIM.paused);
        // Pausing sets the time scale to 0 and opens the stats page.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(S.PauseMenu.activeSelf && S.StatsMenu.activeSelf);
        Assert.True(S.HeaderButtons[1].Click());
        Assert.True(S.SkillsMenu.activeSelf);
        Assert.False(S.StatsMenu.activeSelf);
        // Header button 0 leads down into the skills page once that page is shown.
        Assert.Equal(S.SkillsMenu.transform.Find("SkillsInfo").gameObject, S.HeaderButtons[0].navigation.selectOnDown.gameObject);
        // Busy holds the menu open and greys the headers.
        UIM.busy = true;
        Press("Cancel");
        Assert.True(UIM.paused);
        Assert.False(S.HeaderButtons[0].interactable);
        UIM.Unbusy();
        Host.Frame();
        Assert.True(S.HeaderButtons[0].interactable);
        Press("Cancel");
        Assert.False(UIM.paused);
        Assert.False(S.PauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The pause button toggles too.
        Press("Pause");
        Press("Pause");
        Assert.False(UIM.paused);
    }

    [Fact]
    public void SystemMenuSavesLoadsAndQuits()
    {
        Harness.NewGame();
        // The saving indicator is child 1 of LevelManager's first child.
        var indicator = LevelManager.lm.transform.GetChild(0).GetChild(1).gameObject;
        // Collecting autosaves and shows the indicator, which is gone again within 3 seconds.
        Collect("Frog");
        Assert.True(indicator.activeSelf);
        Host.Seconds(3);
        Assert.False(indicator.activeSelf);
        GC.Save();
        // The TurnOffSavingAnim animation event on the indicator's first child hides it.
        Host.AnimationEvent(indicator.transform.GetChild(0).gameObject, "TurnOffSavingAnim");
        Assert.False(indicator.activeSelf);
        Press("Pause");
        S.HeaderButtons[4].Click();
        Host.Frame();
        // Save from the menu, without the indicator.
        GC.Level = 7;
        S.SaveButton.Click();
        Assert.False(indicator.activeSelf);
        Assert.Equal(7, GC.ViewFileInfo(1).Level);
        // The load panel names the slots; a New Game Plus slot without the DLC shows the notice.
        GC.Achievements.Add("Legendary");
        GC.Save(false);
        GC.StartNewGamePlus(1, 2);
        GC.Load(1);
        Assert.True(S.LoadButton.Click());
        Assert.True(S.LoadPanel.activeSelf && !S.SystemMain.activeSelf);
        Assert.Equal("Save 1:", S.FileButtons[0].transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("leg", S.FileButtons[0].transform.Find("Chievos/Legendary").GetComponent<Image>().sprite.name);
        Assert.Equal("Save 3: empty", S.FileButtons[2].transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
        Assert.False(S.FileButtons[2].interactable);
        // Slot 2 holds the New Game Plus save. Without the DLC, clicking it shows the notice,
        // stays paused and posts no "stopall".
        S.FileButtons[1].Click();
        Assert.True(S.MissingDLC.activeSelf);
        Assert.True(UIM.paused);
        Assert.False(AkSoundEngine.WasPosted("stopall"));
        // Another normal slot loads.
        GC.NewGame(3);
        // The file buttons are refreshed after slot 3 is created, because before that it read as
        // empty and could not be clicked.
        S.SystemMenuManager.UpdateFilesInfo();
        Assert.True(S.FileButtons[2].Click());
        Host.Seconds(1.5f);
        // Loading slot 3 makes it the current file, so the later quit saves there.
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentFile"));
        Assert.Equal(1, GC.Level);
        Assert.Equal(1, Host.ActiveScene);
        Assert.False(UIM.paused);
        // Quit to the title saves first.
        Press("Pause");
        S.HeaderButtons[4].Click();
        // Level 9 is set just before quitting, so slot 3 reading 9 shows that the quit saved the
        // current file first.
        GC.Level = 9;
        S.QuitToTitleButton.Click();
        Assert.True(AkSoundEngine.WasPosted("stop_music"));
        Host.Seconds(1.2f);
        Assert.Equal(0, Host.ActiveScene);
        Assert.Equal(9, GC.ViewFileInfo(3).Level);
        Assert.False(GC.MainScene);
    }

    [Fact]
    public void SaveAndQuitAndBusyOptions()
    {
        Harness.NewGame();
        Press("Pause");
        S.HeaderButtons[4].Click();
        S.OptionsButton.Click();
        Assert.True(S.OptionsPanel.activeSelf);
        // An open dropdown holds the menu busy; Cancel closes it first.
        LevelManager.lm.ControllerBeingUsed = true;
        S.QualityDropdown.GetComponent<TMP_Dropdown>().Show();
        Host.Frame();
        Assert.True(UIM.busy);
        Press("Cancel");
        Host.Frame();
        Assert.False(UIM.busy);
        Assert.True(UIM.paused);
        // A pick closes the list as well; busy clears a frame later.
        S.QualityDropdown.GetComponent<TMP_Dropdown>().Show();
        Host.Frame();
        // Option 2 is picked straight from the list's content toggles, and busy clears within two
        // frames.
        S.QualityDropdown.transform.Find("Dropdown List/Viewport/Content").GetChild(2).GetComponent<Toggle>().isOn = true;
        Host.Frames(2);
        Assert.False(UIM.busy);
        // So does a selected slider, until Cancel sends focus back to the panel's button.
        EventSystem.current.SetSelectedGameObject(S.VolumeSlider);
        Host.Frame();
        Assert.True(UIM.busy);
        Press("Cancel");
        Assert.False(UIM.busy);
        Assert.True(UIM.paused);
        Assert.Equal(S.OptionsButton.gameObject, EventSystem.current.currentSelectedGameObject);
        // Level 4 is set before Back and Quit, so slot 1 reading 4 shows that quitting saved
        // first.
        GC.Level = 4;
        S.OptionsPanel.transform.Find("Back").GetComponent<Button>().Click();
        Assert.True(S.QuitButton.Click());
        Assert.True(Application.isQuitting);
        Assert.Equal(4, GC.ViewFileInfo(1).Level);
    }

    // G19
    [Fact]
    public void RegionsSetAmbienceMusicAndNames()
    {
        Harness.NewGame(endIntro: false);
        var forest = S.Enviroments["forest"];
        // Before the intro ends, the region still sets its sound switch but shows no name popup.
        Host.TriggerEnter(S.Player, S.Enviroments["desert"]);
        Assert.Equal("desert", AkSoundEngine.Switches["enviroments"]);
        Assert.False(S.PopUpGO.activeSelf);                  // no name before the intro
        Host.AnimationEvent(S.Player, "EndIntro");
        Host.Frame();
        Assert.True(AkSoundEngine.WasPosted("forest"));      // the start point lies in the forest
        // Only ForestC feeds the completion value: with 1 found, the RTPC is 100 / ForestMax
        // rounded. For example, a ForestMax of 30 gives 3.33, which rounds to 3.
        GC.DesertC = 1;
        GC.ForestC = 1;
        Host.TriggerEnter(S.Player, forest);
        Assert.Equal("forest", AkSoundEngine.Switches["enviroments"]);
        Assert.Equal("Arrogania", S.PopUpText.text);
        Assert.Equal(Mathf.RoundToInt(100f / PUM.ForestMax), AkSoundEngine.RTPCs["Completion"]);
        // The music timer posts the music within 10 seconds; its end starts the timer again.
        AkSoundEngine.Posted.Clear();
        Host.Seconds(10.1f);
        Assert.True(AkSoundEngine.WasPosted("music"));
        AkSoundEngine.Posted.Clear();
        // The music's sync exit restarts the ten-second timer, which then posts the music again.
        AkSoundEngine.FireCallbacks(AkCallbackType.AK_MusicSyncExit);
        Host.Seconds(10.1f);
        Assert.True(AkSoundEngine.WasPosted("music"));
        // Ending under dungeon music, it waits for the dungeon to end.
        S.Player.GetComponent<EnviromentSoundController>().PlayDungeonMusic(Difficulty.Easy);
        AkSoundEngine.Posted.Clear();
        AkSoundEngine.FireCallbacks(AkCallbackType.AK_MusicSyncExit);
        Host.Seconds(10.1f);
        Assert.False(AkSoundEngine.WasPosted("music"));
        S.Player.GetComponent<EnviromentSoundController>().StopDungeonMusic();
        // Distance fade.
        S.Player.transform.position = forest.transform.position + new Vector3(13, 0, 0);
        Host.Frame();
        Assert.Equal(50f, AkSoundEngine.RTPCs["forest_distance"], 1);
        S.Player.transform.position = forest.transform.position + new Vector3(20, 0, 0);
        Host.Frame();
        Assert.True(AkSoundEngine.WasPosted("stop_forest"));
        // Towns set and reset the town switch.
        Host.TriggerEnter(S.Player, S.Enviroments["prefator"]);
        Assert.Equal("prefator", AkSoundEngine.Switches["towns"]);
        Assert.Equal("forest", AkSoundEngine.Switches["enviroments"]);
        Host.TriggerExit(S.Player, S.Enviroments["prefator"]);
        Assert.Equal("no_town", AkSoundEngine.Switches["towns"]);
        var city = S.Enviroments["city"].GetComponent<EnviromentsController>();
        city.enviromentPlaying = true;
        // CityFixer clears the city's playing flag.
        Host.TriggerEnter(S.Player, S.CityFixer);
        Assert.False(city.enviromentPlaying);
    }

    // G20
    [Fact]
    public void SkinsFollowAchievementsAndWrapAround()
    {
        Harness.NewGame();
        var ssm = S.SkinSelector.GetComponent<SkinSelectionManager>();
        var player = S.Player.GetComponent<SpriteRenderer>();
        Press("Pause");
        // With no colour unlocked, the question mark shows in place of the colour buttons.
        Assert.True(ssm.Question.activeSelf);
        Assert.False(ssm.colorbuttons.activeSelf);
        Assert.Equal("black_w", player.sprite.name);
        // Unlocked colours are offered from the next load.
        GC.Achievements.Add("Triple Digits");
        GC.Save();
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        Press("Pause");
        // The selector and renderer are fetched again because the reload replaced the scene.
        ssm = S.SkinSelector.GetComponent<SkinSelectionManager>();
        player = S.Player.GetComponent<SpriteRenderer>();
        Assert.True(S.ColorRight.Click());
        Assert.Equal("blue_w", GC.Skin);
        Assert.Equal("blue_w", player.sprite.name);
        Assert.True(ssm.colorbuttons.activeSelf && ssm.SkinDisplay.activeSelf);
        // With two colours, right from blue wraps to black and left from black wraps back to blue.
        S.ColorRight.Click();
        Assert.Equal("black_w", GC.Skin);
        S.ColorLeft.Click();
        Assert.Equal("blue_w", GC.Skin);
        // New Game Plus adds the purple colour; the special-edition bundle adds the gold glow.
        GC.NewGamePlus = true;
        GC.Achievements.Add("Fan of Numbers");
        S.ColorRight.Click();
        Assert.Equal("purple_w", GC.Skin);
        Assert.False(ssm.glowButtons.activeSelf);
        // A glow skin set without the bundle falls back to its plain form when the skin updates.
        GC.Skin = "black_g";
        ssm.CallSkinUpdate();
        Assert.Equal("black_w", GC.Skin);                    // no glow without the bundle
        // The bundle file is written with the two glow sprite names as its lines and loaded into
        // GC.seBundle, then the level is reloaded so the selector sees it.
        string se = Path.Combine(Application.dataPath, "DLC", "specialedition");
        Directory.CreateDirectory(Path.GetDirectoryName(se));
        File.WriteAllLines(se, new[] { "b_gold", "u_gold" });
        GC.seBundle = AssetBundle.LoadFromFile(se);
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        Press("Pause");
        player = S.Player.GetComponent<SpriteRenderer>();
        Assert.True(S.GlowRight.Click());
        Assert.Equal("black_g", GC.Skin);
        Assert.Equal("b_gold", player.sprite.name);
        Assert.True(S.SkinSelector.GetComponent<SkinSelectionManager>().glowButtons.activeSelf);
        // With one glow on offer, a second right click wraps back to the plain skin.
        S.GlowRight.Click();
        Assert.Equal("black_w", GC.Skin);
    }

    // G21
    [Fact]
    public void DlcFilesGiveTheDlcMapAndIcons()
    {
        // Fresh, PlaceDlc, loading scene 0 and two frames give the DLC check time to run at
        // startup.
        Harness.Fresh();
        Harness.PlaceDlc();
        Host.LoadScene(0);
        Host.Frames(2);
        Assert.True(GC.HasDLC);
        Assert.NotNull(GC.gratBundle);
        Assert.Equal("Assets/DLC/Grat.unity", LevelManager.lm.dlcPath);
        GC.NewGame(1);
        // Level index 2 is the DLC map, which only loads when the DLC was found.
        LevelManager.lm.LoadToLevel(1, 2);
        Host.Seconds(1.5f);
        Assert.Equal(2, Host.ActiveScene);
        var ac = S.AchievementsGO.GetComponent<AchievementsController>();
        Assert.Equal("chievos_dungeon", ac.GetAchievementSprite("Are All Of These A Circle?").name);
        Assert.Equal("chievo_smiley", ac.GetAchievementSprite("It Wasn't Funny The First Time").name);
        // With the DLC and no New Game Plus save yet, finishing the main quests points to it.
        GC.MainQuestsC = PUM.MainQuestsMax;
        ac.UpdateAchievements();
        Assert.Contains("notify", S.NgpNotif.GetComponent<Animator>().Triggers);

        // One file missing: no DLC, and the icons fall back.
        Harness.Fresh();
        Harness.PlaceDlc();
        // Removing the "grat" file alone is enough to turn the DLC off and leave dlcPath empty.
        // The DLC icon lookup then returns the fallback sprite.
        File.Delete(Path.Combine(Application.dataPath, "DLC", "grat"));
        Host.LoadScene(0);
        Host.Frames(2);
        Assert.False(GC.HasDLC);
        Assert.Null(GC.gratBundle);
        Assert.True(string.IsNullOrEmpty(LevelManager.lm.dlcPath));
        GC.NewGame(1);
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        Assert.Equal("anti", S.AchievementsGO.GetComponent<AchievementsController>().GetAchievementSprite("Trust No Object").name);
    }
}
