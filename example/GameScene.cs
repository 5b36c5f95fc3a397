/*
 * Builds a whole game scene in code: it creates each GameObject, adds the game's component
 * scripts, sets their fields and links them to one another, keeping the links on one static
 * instance. Build makes that instance and publishes it in Current, then runs BuildCore and
 * BuildDungeons, and finally gives the bosses to the completion controller. BuildCore creates the
 * player, camera and HUD, then calls BuildPauseMenu and BuildWorld in that order. BuildWorld's
 * pickups register lore entries into the groups that the pause menu created and read ProgressGO
 * from the stats menu. The name-keyed dictionaries fill up as the build goes, and the small static
 * helpers at the end create each child with its component.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The game scene's objects and the field links that its scripts read.</summary>
public partial class GameScene
{
    /// <summary>
    /// Holds the instance made by the latest Build call; each call replaces it with a fresh scene.
    /// </summary>
    public static GameScene Current;

    // The core that the other parts of the scene link to.
    public GameObject Player, MainCamera, UIManagerGO, PickUpManagerGO, HUDCanvas;
    /// <summary>
    /// Made the current EventSystem in BuildCore, so UI input goes through this one.
    /// </summary>
    public EventSystem EventSystem;

    // The pause menu and its tabs (Menus order: Stats, Skills, Lore, Achievements, System).
    public GameObject PauseMenu, StatsMenu, SkillsMenu, LoreMenu, AchievementsMenu, SystemMenu;
    /// <summary>
    /// One button per pause-menu tab, in the same order as uim.Menus.
    /// </summary>
    public Button[] HeaderButtons;
    public GameObject AchievementsGO, ProgressGO, RegionStats, Credits, Tracker, TrackerArrow;
    public GameObject ArrowPanel, ArrowPanelWrap, FishPanel, FishPanelWrap, PopUpGO, NotifyPanel, NgpNotif;
    public GameObject FastTravelGO, CantFastTravelGO, FastTravelMenu, MissingDLC, SkinSelector, LoreContent;
    public TextMeshProUGUI PopUpText, LoreTitle, LoreBody;
    public StatsCategoryController StatsTabs;
    public SystemMenuManager SystemMenuManager;
    public Button SaveButton, LoadButton, FastTravelButton, QuitToTitleButton, QuitButton, OptionsButton;
    public GameObject SystemPanels, SystemMain, LoadPanel, OptionsPanel, Files, QualityDropdown, VolumeSlider;
    public Button[] FileButtons;
    /// <summary>
    /// The next three dictionaries are keyed by the fast-travel point ids ("village", "kingdom",
    /// "mtns", "city", "cave", "desert") and filled in BuildSystemMenu.
    /// </summary>
    public Dictionary<string, Button> FastTravelButtons = new Dictionary<string, Button>();
    public Dictionary<string, GameObject> FastTravelPoints = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> FastTravelDestinations = new Dictionary<string, GameObject>();
    public Button ColorLeft, ColorRight, GlowLeft, GlowRight;

    // The world: pickups by name (the legendary weapons, not their material groups), their
    // categories, lore entries by name, the terrain and the region triggers.
    public Dictionary<string, GameObject> PickUps = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keyed by each name in CategoryNames; each value is that category's wrap under
    /// PickUpManagerGO.
    /// </summary>
    public Dictionary<string, GameObject> Categories = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keyed by entry name alone, so a second entry with the same name replaces the first.
    /// </summary>
    public Dictionary<string, GameObject> LoreEntries = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds every category but "Mats", plus "Bosses"; each group's child 0 is its header toggle
    /// and child 1 holds its entries.
    /// </summary>
    public Dictionary<string, GameObject> LoreCategories = new Dictionary<string, GameObject>();
    /// <summary>
    /// Keyed by legendary weapon name, each the wrap that holds that weapon's materials.
    /// </summary>
    public Dictionary<string, GameObject> MatGroups = new Dictionary<string, GameObject>();
    /// <summary>
    /// The thirteen challenge toggles, "Bosses" included, keyed by category name.
    /// </summary>
    public Dictionary<string, GameObject> StatToggles = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> RegionPanels = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> Terrain = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> Enviroments = new Dictionary<string, GameObject>();
    /// <summary>
    /// MQ9 is the pickup named "MQ9" from the MainQuests items, stored once BuildWorld has made it.
    /// </summary>
    public GameObject MQ9, CityFixer, LoreStatBox, WorldMap;

    /// <summary>
    /// This order sets the order of the pickup wraps and of the lore groups (without "Mats", with
    /// "Bosses" added last); "Mats" has no Items entry and is built from Mats instead.
    /// </summary>
    public static readonly string[] CategoryNames = { "Herptiles", "LOPoints", "Beacons", "Fortresses", "Relationships", "LegendaryWeps", "MainQuests", "SideQuests", "Fishies", "Masks", "Feathers", "Mats" };
    /// <summary>
    /// Twenty-six names, one achievement entry each in this order; BuildAchievementsMenu gives two
    /// of them extra handling by exact name.
    /// </summary>
    public static readonly string[] AchievementNames = { "Triple Digits", "No More Distractions", "Environment Skipper", "Priorities", "Quintessential", "The True Experience", "Perfect Relationships", "What A View", "Legendary", "Impossible Odds", "Jump Quest Master", "Mask Collector", "The Best Animals", "!", "For The Grind", "Power Creep", "Exploitable", "Master of Loading Screens", "Counterfeit Decisions", "Farewell to a Legend", "More Than Enough", "Fan of Numbers", "Trust No Object", "Are All Of These A Circle?", "It Wasn't Funny The First Time", "Anticlimactic" };

    /// <summary>
    /// Item names become pickup and lore names, so they have to be unique across all categories:
    /// PickUps and LoreEntries are keyed by name alone. Build reads "MQ9", and "Ben" sets the
    /// relationship flag.
    /// </summary>
    static readonly Dictionary<string, string[]> Items = new Dictionary<string, string[]>
    {
        { "Herptiles", new[] { "Frog", "Gecko" } },
        { "LOPoints", new[] { "Empire Seal", "Old Tower" } },
        { "Beacons", new[] { "North Beacon", "South Beacon" } },
        { "Fortresses", new[] { "Iron Keep", "Stone Keep" } },
        { "Relationships", new[] { "Ada", "Ben" } },
        { "LegendaryWeps", new[] { "Sunblade", "Moonbow" } },
        { "MainQuests", new[] { "MQ1", "MQ2", "MQ9" } },
        { "SideQuests", new[] { "Lost Cat", "Old Debt" } },
        { "Fishies", new[] { "Trout", "Pike" } },
        { "Masks", new[] { "Fox Mask", "Owl Mask" } },
        { "Feathers", new[] { "Red Feather", "Blue Feather" } },
    };
    /// <summary>
    /// Each key has to match a LegendaryWeps item, because BuildWorld looks the weapon up in
    /// PickUps by this key; a key with no match throws KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, string[]> Mats = new Dictionary<string, string[]>
    {
        { "Sunblade", new[] { "Sun Shard", "Sun Ore" } },
        { "Moonbow", new[] { "Moon Silk", "Moon Wood" } },
    };

    /// <summary>
    /// Order matters here: the boss assignment reads Bosses, so it has to come after BuildDungeons.
    /// </summary>
    public static void Build()
    {
        var s = Current = new GameScene();
        s.BuildCore();
        s.BuildDungeons();
        // The bosses (BuildDungeons) are tracked as a category too.
        s.ProgressGO.GetComponent<PickUpCompletionController>().BossP = s.Bosses;
    }

    /// <summary>
    /// The builders called here read fields set earlier in this method (Tracker, NgpNotif,
    /// CantFastTravelGO, Credits), so the HUD has to exist before BuildPauseMenu runs.
    /// </summary>
    void BuildCore()
    {
        var es = new GameObject("EventSystem");
        EventSystem = es.AddComponent<EventSystem>();
        EventSystem.current = EventSystem;
        // Checker added next to the EventSystem, on the same object.
        es.AddComponent<WasClickedChecker>();

        // Prefabs live outside the scene; an inactive holder keeps them out of play while their
        // copies come out active.
        var prefabs = new GameObject("Templates");
        // Of the objects built here, only the arrow template is placed under this holder.
        prefabs.SetActive(false);

        // The main camera comes before the player, so it takes its offset before the player moves
        // to a saved position.
        MainCamera = new GameObject("Main Camera") { tag = "MainCamera" };

        // The player.
        Player = new GameObject("player") { tag = "Player" };
        // Gravity is off, so the body only moves as the controller drives it.
        Player.AddComponent<SpriteRenderer>();
        var rb = Player.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        Player.AddComponent<CircleCollider2D>();
        var pc = Player.AddComponent<PlayerController>();
        pc.speed = 5;
        pc.RollRate = 0.5f;
        pc.RollSpeed = 2;
        // The sound controller starts outside any town in the forest ambience, and gets each music
        // start and stop as a Wwise event looked up by name.
        var esc = Player.AddComponent<EnviromentSoundController>();
        esc.TownSwitch = "no_town";
        esc.EnviromentSwitch = "forest";
        esc.MusicEvent = new AK.Wwise.Event("music");
        esc.MusicEnd = new AK.Wwise.Event("stop_music");
        esc.BossStart = new AK.Wwise.Event("boss_music");
        esc.BossEnd = new AK.Wwise.Event("stop_boss_music");
        esc.BossWin = new AK.Wwise.Event("boss_win_music");
        esc.DungStart = new AK.Wwise.Event("dungeon_music");
        esc.DungEnd = new AK.Wwise.Event("stop_dungeon_music");
        Player.AddComponent<LevelUpController>();
        var tac = Player.AddComponent<TrackerArrowController>();
        // Plain child without a RectTransform, since it lives in the world, not the HUD.
        Child("Shadow", Player).AddComponent<LockRotation>();

        // The main camera follows the player.
        MainCamera.transform.position = new Vector3(0, 0, -10);
        MainCamera.AddComponent<Camera>().orthographicSize = 5;
        MainCamera.AddComponent<MainCameraScript>().player = Player;
        var gray = MainCamera.AddComponent<GrayscaleReplacement>();
        gray.ReplacementShader = Shader.Find("Grayscale");
        // The grayscale effect exists from the start but stays off until a script turns it on.
        gray.enabled = false;
        WorldMap = new GameObject("Map");
        WorldMap.AddComponent<SpriteRenderer>();
        WorldMap.AddComponent<MapShaderSwitcher>().gray = new Material { name = "Gray" };

        // The HUD canvas.
        HUDCanvas = new GameObject("HUDCanvas", typeof(RectTransform));
        // The controls hint fades once it has been shown for its time.
        var hint = Child("ControlsHint", HUDCanvas, true);
        // The hint's timer drives its own animator and its child text.
        var hintTimer = hint.AddComponent<FadeOutTimer>();
        hintTimer.animator = hint.AddComponent<Animator>();
        hintTimer.child = Child("Hint", hint, true);
        UIManagerGO = Child("UIManager", HUDCanvas, true);
        var uim = UIManagerGO.AddComponent<UIManager>();
        // The pickup manager's object is a root, not part of the HUD; the player controller, sound
        // controller and tracker arrow below all share it.
        PickUpManagerGO = new GameObject("PickUps");
        var pum = PickUpManagerGO.AddComponent<PickUpManager>();
        pc.Pickups = PickUpManagerGO;
        esc.PUMGO = PickUpManagerGO;
        tac.PUMGO = PickUpManagerGO;

        PopUpGO = Child("PopUp", HUDCanvas, true);
        // The text is created while the pop-up is still active; deactivating the parent afterwards
        // hides both.
        PopUpText = Tmp("PopUpText", PopUpGO, "");
        PopUpGO.SetActive(false);
        NotifyPanel = Child("NotifyPanel", HUDCanvas, true);
        // The general notice and the attack notice get the same timer values (2 active, 1 fade)
        // and start hidden; the attack notice also carries an icon.
        var notice = Tmp("Notice", NotifyPanel, "").gameObject;
        var fade = notice.AddComponent<FadeOutTextTimer>();
        fade.activeTimer = 2;
        fade.fadeTimer = 1;
        notice.SetActive(false);
        var attackNotice = Tmp("AttackNotice", NotifyPanel, "").gameObject;
        var afade = attackNotice.AddComponent<FadeOutTextTimer>();
        afade.activeTimer = 2;
        afade.fadeTimer = 1;
        Img("AttackIcon", attackNotice);
        attackNotice.SetActive(false);
        // UIManager receives every pop-up and notice object, so it has to come after all five
        // exist.
        uim.PopUpGO = PopUpGO;
        uim.PopUpText = PopUpText;
        uim.NotifyPanel = NotifyPanel;
        uim.Notice = notice;
        uim.AttackNotice = attackNotice;

        // The arrow challenge: four arrows across a 400 wide panel.
        ArrowPanelWrap = Child("ArrowPanelWrap", HUDCanvas, true);
        ArrowPanel = Child("ArrowPanel", ArrowPanelWrap, true);
        ((RectTransform)ArrowPanel.transform).sizeDelta = new Vector2(400, 100);
        ArrowPanelWrap.SetActive(false);
        // The template keeps its own active flag on, so copies of it come out active.
        var arrow = Child("Arrow", prefabs, true);
        ((RectTransform)arrow.transform).sizeDelta = new Vector2(64, 64);
        arrow.AddComponent<Image>();
        arrow.AddComponent<Animator>();

        // The fishing meter; the challenge reads its children by index.
        FishPanelWrap = Child("FishPanelWrap", HUDCanvas, true);
        FishPanel = Child("FishPanel", FishPanelWrap, true);
        // The child order is Timer 0, Bar 1, Background 2, Progress 3, Fish 4, Marker 5; inserting
        // or moving a child shifts every index after it.
        Img("Timer", FishPanel);
        ((RectTransform)Child("Bar", FishPanel, true).transform).sizeDelta = new Vector2(500, 40);
        Img("Background", FishPanel);
        var progress = (RectTransform)Img("Progress", FishPanel).transform;
        progress.offsetMin = new Vector2(10, 0);
        progress.offsetMax = new Vector2(10, 0);
        ((RectTransform)Img("Fish", FishPanel).transform).sizeDelta = new Vector2(40, 40);
        ((RectTransform)Img("Marker", FishPanel).transform).sizeDelta = new Vector2(60, 40);
        FishPanelWrap.SetActive(false);

        // The tracker arrow, which Eagle Vision tints and the stats toggles turn on.
        Tracker = Child("Tracker", HUDCanvas, true);
        ((RectTransform)Tracker.transform).sizeDelta = new Vector2(1600, 800);
        TrackerArrow = Img("TrackerArrow", Tracker);
        Tracker.SetActive(false);
        // Thirteen category sprites, one per challenge toggle, Bosses included.
        tac.arrow = TrackerArrow;
        tac.arrowcontainer = Tracker;
        tac.mq = Spr("mq"); tac.sq = Spr("sq"); tac.lop = Spr("lop"); tac.fis = Spr("fis");
        tac.rel = Spr("rel"); tac.beac = Spr("beac"); tac.mat = Spr("mat"); tac.leg = Spr("leg");
        tac.fort = Spr("fort"); tac.feat = Spr("feat"); tac.mask = Spr("mask"); tac.her = Spr("her"); tac.boss = Spr("boss");

        var compass = Child("Compass", HUDCanvas, true);
        var rc = compass.AddComponent<RotateCompass>();
        // Only the needle's transform is rotated, not the whole compass.
        rc.ToRotate = Img("Needle", compass).transform;

        Credits = Child("Credits", HUDCanvas, true);
        // Credits is linked to UIManager here and to the pickup manager further down.
        Credits.AddComponent<CreditsController>().PUManagerGO = PickUpManagerGO;
        Credits.AddComponent<Animator>();
        Credits.SetActive(false);
        uim.Credits = Credits;

        // Unlike the other pop-ups this one stays active; it is passed to the achievements
        // controller later.
        NgpNotif = Child("NewGamePlusNotif", HUDCanvas, true);
        NgpNotif.AddComponent<Animator>();
        NgpNotif.AddComponent<NewGamePlusNotif>();

        CantFastTravelGO = Child("CantFastTravel", HUDCanvas, true);
        var big = CantFastTravelGO.AddComponent<BigTextFade>();
        big.img = CantFastTravelGO.AddComponent<Image>();
        // The only fixed text on the HUD; the fast travel controller toggles the object.
        big.text = Tmp("Text", CantFastTravelGO, "You can't fast travel in a dungeon");
        CantFastTravelGO.SetActive(false);

        // The pause menu comes first: BuildWorld adds lore entries to the lore groups it creates
        // and reads the completion controller from its stats tab.
        BuildPauseMenu(uim);
        BuildWorld(pum);

        // These links come after BuildWorld because the Categories lookups below throw
        // KeyNotFoundException for a wrap that doesn't exist yet.
        pum.player = Player;
        pum.AchievementsGO = AchievementsGO;
        pum.UIManagerGO = UIManagerGO;
        pum.StatsWrapGO = ProgressGO;
        pum.RegionWrapGO = RegionStats;
        pum.cam = MainCamera;
        pum.map = WorldMap;
        pum.arrow = arrow;
        pum.arrowPanel = ArrowPanel;
        pum.ArrowPanelWrap = ArrowPanelWrap;
        pum.FishPanelWrap = FishPanelWrap;
        pum.fishPanel = FishPanel;
        pum.Credits = Credits;
        // The pickup manager's Tracker field receives the arrow image, while the completion
        // controller receives the Tracker container.
        pum.Tracker = TrackerArrow;
        pum.MQ9 = MQ9;
        pum.PlayerFishingSpeed = 3;
        pum.FishingTime = 1;
        pum.FishMultiplier = 1;
        pum.ZoomAmount = 2;
        pum.ZoomRate = 1;
        pum.ZoomTime = 1;
        pum.white = Color.white;
        // glow is a warm yellow; white50 and glow50 are the same two colors at half alpha.
        pum.glow = new Color(1f, 0.85f, 0.3f);
        pum.white50 = new Color(1, 1, 1, 0.5f);
        pum.glow50 = new Color(1f, 0.85f, 0.3f, 0.5f);
        pum.HerptilesWrap = Categories["Herptiles"];
        pum.LOPointsWrap = Categories["LOPoints"];
        pum.BeaconsWrap = Categories["Beacons"];
        pum.FortressesWrap = Categories["Fortresses"];
        pum.RelationshipsWrap = Categories["Relationships"];
        pum.LegendaryWepsWrap = Categories["LegendaryWeps"];
        pum.MainQuestsWrap = Categories["MainQuests"];
        pum.SideQuestsWrap = Categories["SideQuests"];
        pum.FishWrap = Categories["Fishies"];
        pum.MasksWrap = Categories["Masks"];
        pum.FeathersWrap = Categories["Feathers"];
        pum.MatsWrap = Categories["Mats"];
    }

    /// <summary>The pause menu with its five tabs, the pop-ups' owner UIManager links them all.</summary>
    void BuildPauseMenu(UIManager uim)
    {
        // Every tab and the header are direct children of PauseMenu, so hiding it hides them all.
        PauseMenu = Child("PauseMenu", HUDCanvas, true);
        var header = Child("Header", PauseMenu, true);
        StatsMenu = Child("StatsMenu", PauseMenu, true);
        SkillsMenu = Child("SkillsMenu", PauseMenu, true);
        LoreMenu = Child("LoreMenu", PauseMenu, true);
        AchievementsMenu = Child("AchievementsMenu", PauseMenu, true);
        SystemMenu = Child("SystemMenu", PauseMenu, true);
        // This array order sets the order of the header buttons and of uim.Menus.
        var menus = new[] { StatsMenu, SkillsMenu, LoreMenu, AchievementsMenu, SystemMenu };
        uim.PauseMenu = PauseMenu;
        uim.Menus = menus;
        uim.DefaultMenu = StatsMenu;

        // The tabs are built before the header loop, which reads StatToggles, skillsTop,
        // LoreCategories, the achievements Scroll and SaveButton.
        BuildStatsMenu();
        // A button with no listener; it is used only as the Skills tab's down target.
        var skillsTop = Btn("SkillsInfo", SkillsMenu, null);
        BuildLoreMenu();
        BuildAchievementsMenu();
        BuildSystemMenu();

        HeaderButtons = new Button[menus.Length];
        var explicitSel = new List<ChangeExplicitSelection>();
        // menu is declared inside the loop body, so each header lambda captures its own tab rather
        // than the last one.
        for (int i = 0; i < menus.Length; i++)
        {
            var menu = menus[i];
            // The name drops "Menu" and adds "Header": "StatsMenu" gives "StatsHeader",
            // "AchievementsMenu" gives "AchievementsHeader".
            var btn = Btn(menu.name.Replace("Menu", "") + "Header", header, () => uim.Pause(menu));
            var busy = btn.gameObject.AddComponent<HeaderButtonBusy>();
            busy.UIManagerGO = UIManagerGO;
            // Every header button gets the same five down targets, one per tab.
            var ces = btn.gameObject.AddComponent<ChangeExplicitSelection>();
            ces.StatsDown = StatToggles["Fishies"];
            ces.SkillsDown = skillsTop.gameObject;
            // Child 0 of the Herptiles lore group is its header toggle.
            ces.LoreDown = LoreCategories["Herptiles"].transform.GetChild(0).gameObject;
            // Find returns null when no child is named "Scroll", and reading gameObject from null
            // throws, so the achievements tab has to keep that name.
            ces.ChievoDown = AchievementsMenu.transform.Find("Scroll").gameObject;
            ces.SystemDown = SaveButton.gameObject;
            HeaderButtons[i] = btn;
        }
        uim.HeaderButtons = HeaderButtons.Select(b => b.gameObject).ToArray();
        // All tabs and the menu itself start hidden once every link has been set.
        foreach (var m in menus) m.SetActive(false);
        PauseMenu.SetActive(false);
    }

    void BuildStatsMenu()
    {
        var tabs = StatsTabs = StatsMenu.AddComponent<StatsCategoryController>();
        // The argument chooses the tab: true shows challenges, false shows regions.
        var challengeBtn = Btn("ChallengesTab", StatsMenu, () => tabs.UpdateStatsCategory(true));
        Tmp("Label", challengeBtn.gameObject, "Challenges");
        var regionBtn = Btn("RegionsTab", StatsMenu, () => tabs.UpdateStatsCategory(false));
        Tmp("Label", regionBtn.gameObject, "Regions");
        foreach (var b in new[] { challengeBtn, regionBtn })
        {
            b.gameObject.AddComponent<SelectGameObjectFixer>();
            b.gameObject.AddComponent<StatsSelectionToggle>();
        }
        tabs.ChallengeBtnGO = challengeBtn.gameObject;
        tabs.RegionBtnGO = regionBtn.gameObject;
        tabs.ChallengeUnder = Child("ChallengeUnder", StatsMenu, true);
        tabs.RegionUnder = Child("RegionUnder", StatsMenu, true);
        tabs.DisColor = Color.gray;
        tabs.DefaultColor = Color.white;

        // Challenges: one tracking toggle per category, its arrow marker first.
        var challenges = tabs.ChallengesStatsGO = Child("ChallengeStats", StatsMenu, true);
        // ProgressGO is also read by BuildWorld and Build, so this method has to run before both.
        ProgressGO = Child("Progress", challenges, true);
        var pcc = ProgressGO.AddComponent<PickUpCompletionController>();
        pcc.player = Player;
        pcc.tracker = Tracker;
        pcc.TooltipWrap = Child("Tooltips", challenges, true);
        // Thirteen categories in display order; "Bosses" gets a toggle here even though it has no
        // wrap in Categories.
        foreach (var name in new[] { "Fishies", "Beacons", "LOPoints", "Fortresses", "Relationships", "LegendaryWeps", "Mats", "MainQuests", "SideQuests", "Feathers", "Masks", "Herptiles", "Bosses" })
        {
            var t = Stat(name, ProgressGO);
            var toggle = t.AddComponent<Toggle>();
            // The toggle's new value is ignored: both turning on and turning off call
            // SelectTracking with this toggle.
            toggle.onValueChanged.AddListener(on => pcc.SelectTracking(t));
            // The marker under each toggle, shown while its category is tracked or hovered.
            var marker = Img("Marker", t);
            // Moving the marker to sibling index 0 puts it ahead of the four children Stat made,
            // so Marker is 0, Count 1, Max 2, Percent 3 and Fill 4.
            marker.transform.SetSiblingIndex(0);
            marker.AddComponent<Animator>();
            marker.AddComponent<StatsHoverAnim>();
            marker.SetActive(false);
            // Tooltips are named after their category, for example "FishiesTooltip", and all share
            // one wrap.
            var tip = Child(name + "Tooltip", pcc.TooltipWrap, true);
            tip.SetActive(false);
            // Hovering plays the marker (with Advanced Tracking) and shows the tooltip.
            var hover = marker.GetComponent<StatsHoverAnim>();
            var et = t.AddComponent<EventTrigger>();
            // Enter starts the marker animation and opens this category's tooltip; exit ends it
            // for this toggle and closes the tooltip.
            et.triggers.Add(Trigger(EventTriggerType.PointerEnter, e => { hover.StartStatAnimation(); pcc.OpenToolTip(tip); }));
            et.triggers.Add(Trigger(EventTriggerType.PointerExit, e => { hover.EndStatAnimation(t); pcc.CloseToolTip(tip); }));
            StatToggles[name] = t;
        }
        pcc.Fis = StatToggles["Fishies"]; pcc.Bea = StatToggles["Beacons"]; pcc.Loo = StatToggles["LOPoints"];
        pcc.For = StatToggles["Fortresses"]; pcc.Rel = StatToggles["Relationships"]; pcc.Leg = StatToggles["LegendaryWeps"];
        pcc.Mat = StatToggles["Mats"]; pcc.Mai = StatToggles["MainQuests"]; pcc.Sid = StatToggles["SideQuests"];
        pcc.Fea = StatToggles["Feathers"]; pcc.Mas = StatToggles["Masks"]; pcc.Her = StatToggles["Herptiles"]; pcc.Boss = StatToggles["Bosses"];
        var percentIcon = Img("PercentIcon", challenges);
        // Three percent icons, in the order percent0, percent1, percent2.
        percentIcon.AddComponent<ChangePUPercentIcon>().sprites = new[] { Spr("percent0"), Spr("percent1"), Spr("percent2") };

        // Regions: one display per region.
        var regions = tabs.RegionStatsGO = Child("RegionStats", StatsMenu, true);
        RegionStats = Child("Regions", regions, true);
        var rcc = RegionStats.AddComponent<RegionCompletionController>();
        rcc.PUMGO = PickUpManagerGO;
        // Five region displays, each built by Stat and keyed by region name.
        foreach (var name in new[] { "Arrogania", "Escia", "Skyarche", "Lidlum", "Wastes" }) RegionPanels[name] = Stat(name, RegionStats);
        rcc.Arrogania = RegionPanels["Arrogania"]; rcc.Escia = RegionPanels["Escia"]; rcc.Skyarche = RegionPanels["Skyarche"];
        rcc.Lidlum = RegionPanels["Lidlum"]; rcc.Wastes = RegionPanels["Wastes"];

        // The skin selector on the character sheet.
        SkinSelector = Child("SkinSelector", StatsMenu, true);
        var ssm = SkinSelector.AddComponent<SkinSelectionManager>();
        ssm.player = Player;
        ssm.Header = Tmp("SkinHeader", SkinSelector, "Skin").gameObject;
        ssm.SkinDisplay = Img("SkinDisplay", SkinSelector);
        ssm.Question = Tmp("Question", SkinSelector, "?").gameObject;
        ssm.colorbuttons = Child("ColorButtons", SkinSelector, true);
        // false steps the color left and true steps it right; the glow buttons below work the same
        // way.
        ColorLeft = Btn("Left", ssm.colorbuttons, () => ssm.UpdateColor(false));
        ColorRight = Btn("Right", ssm.colorbuttons, () => ssm.UpdateColor(true));
        ssm.glowButtons = Child("GlowButtons", SkinSelector, true);
        GlowLeft = Btn("Left", ssm.glowButtons, () => ssm.UpdateGlow(false));
        GlowRight = Btn("Right", ssm.glowButtons, () => ssm.UpdateGlow(true));
        ssm.black_w = Spr("black_w"); ssm.blue_w = Spr("blue_w"); ssm.purple_w = Spr("purple_w");
        ssm.purple_g = Spr("purple_g"); ssm.boss_w = Spr("boss_w"); ssm.boss_g = Spr("boss_g");
        // Links back to the controller added to the player in BuildCore.
        Player.GetComponent<PlayerController>().SkinSelector = SkinSelector;
    }

    /// <summary>A progress display: count, max, percent and fill, in that order.</summary>
    GameObject Stat(string name, GameObject parent)
    {
        // The four children are created in the order Count, Max, Percent, Fill, starting at "0",
        // "0" and "0%".
        var go = Child(name, parent, true);
        var usc = go.AddComponent<UpdateStatsController>();
        usc.CountText = Tmp("Count", go, "0");
        usc.MaxText = Tmp("Max", go, "0");
        usc.PercentText = Tmp("Percent", go, "0%");
        // Img returns the GameObject, so the Image is fetched from it.
        usc.Fill = Img("Fill", go).GetComponent<Image>();
        return go;
    }

    /// <summary>The lore list: a category per pickup group, each a header toggle and its entries.</summary>
    void BuildLoreMenu()
    {
        // The scroll view needs both links: the viewport clips the content as it moves.
        var scroll = Child("LoreScroll", LoreMenu, true);
        var sr = scroll.AddComponent<ScrollRect>();
        var viewport = Child("Viewport", scroll, true);
        LoreContent = Child("Content", viewport, true);
        sr.viewport = (RectTransform)viewport.transform;
        sr.content = (RectTransform)LoreContent.transform;
        var busy = scroll.AddComponent<LoreMenuBusy>();
        busy.UIManagerGO = UIManagerGO;
        scroll.AddComponent<EventSensitiveScrollRect>();
        LoreTitle = Tmp("LoreTitle", LoreMenu, "");
        LoreBody = Tmp("LoreBody", LoreMenu, "");
        // Twelve groups: each category except Mats, with Bosses added at the end.
        foreach (var cat in CategoryNames.Where(c => c != "Mats").Concat(new[] { "Bosses" }))
        {
            // Header is created before Entries, so they sit at child indices 0 and 1, which the
            // header loop and LoreEntry rely on.
            var group = Child(cat, LoreContent, true);
            var head = Child("Header", group, true);
            head.AddComponent<Toggle>();
            Tmp("Label", head, cat);
            Child("Entries", group, true);
            LoreCategories[cat] = group;
        }
        // The top of the lore list is the Herptiles header toggle.
        busy.Top = LoreCategories["Herptiles"].transform.GetChild(0).gameObject;
        // The stat box beside the list sends focus back to the nearest readable entry.
        LoreStatBox = Child("StatBox", LoreMenu, true);
        LoreStatBox.AddComponent<Button>();
        LoreStatBox.AddComponent<LoreSelectionStatsFix>();
        var inner = Child("InnerScroll", LoreMenu, true);
        // The inner scroll area is handed the main ScrollRect.
        inner.AddComponent<FixScrollRect>().MainScroll = sr;
    }

    /// <summary>A lore entry named as its pickup or boss, locked until unlocked.</summary>
    public GameObject LoreEntry(string name, string text, string category = "Bosses")
    {
        // Child 1 of the group is its Entries holder; a category with no group, such as "Mats",
        // throws KeyNotFoundException.
        var entries = LoreCategories[category].transform.GetChild(1).gameObject;
        var entry = Child(name, entries, true);
        var btn = entry.AddComponent<Button>();
        // Entries start locked: not clickable and labelled "???".
        btn.interactable = false;
        var lc = entry.AddComponent<LoreController>();
        entry.AddComponent<LoreText>().LoreEntry = text;
        // The entry has just been added, so a count of one means it is the first: in Herptiles
        // "Frog" gets top true and "Gecko" false.
        entry.AddComponent<LoreSelectionFix>().top = entries.transform.childCount == 1 && category == "Herptiles";
        lc.Label = Tmp("Label", entry, "???");
        lc.UnreadMark = Child("Unread", entry, true);
        lc.LoreTitle = LoreTitle;
        lc.LoreBody = LoreBody;
        // A click reads this entry's lore into the shared title and body texts.
        btn.onClick.AddListener(lc.ReadLore);
        LoreEntries[name] = entry;
        return entry;
    }

    void BuildAchievementsMenu()
    {
        // The header loop finds this object by the name "Scroll".
        var scroll = Child("Scroll", AchievementsMenu, true);
        scroll.AddComponent<Slider>();
        AchievementsGO = Child("Achievements", AchievementsMenu, true);
        var ac = AchievementsGO.AddComponent<AchievementsController>();
        ac.PUMGO = PickUpManagerGO;
        ac.UIManagerGO = UIManagerGO;
        ac.ngpNotif = NgpNotif;
        AchievementSprites(ac);
        // Each entry gets three children, Icon, Title and Description; the description is made
        // from the achievement's name.
        foreach (var name in AchievementNames)
        {
            var entry = Child(name, AchievementsGO, true);
            Img("Icon", entry);
            var title = Tmp("Title", entry, name);
            var desc = Tmp("Description", entry, "How to earn " + name);
            // Only this achievement gets a HideChievo, which holds its title and description
            // texts.
            if (name == "It Wasn't Funny The First Time")
            {
                var hide = entry.AddComponent<HideChievo>();
                hide.achievement = name;
                hide.title = title;
                hide.description = desc;
            }
            // final is the last entry in AchievementNames.
            if (name == "Anticlimactic") ac.final = entry;
        }
        // The holder carries the RefreshButton component; its child button of the same name has no
        // listener.
        var refresh = Child("Refresh", AchievementsMenu, true);
        refresh.AddComponent<RefreshButton>();
        Btn("Refresh", refresh, null);
    }

    /// <summary>The icons of an AchievementsController, as the scenes set them.</summary>
    public static void AchievementSprites(AchievementsController ac)
    {
        // Public and static so other scenes can fill an AchievementsController with the same
        // sprites; one locked icon and twenty achievement icons.
        ac.locked = Spr("locked");
        ac.anti = Spr("anti"); ac.trip = Spr("trip"); ac.nomore = Spr("nomore"); ac.prio = Spr("prio");
        ac.quin = Spr("quin"); ac.thetrue = Spr("thetrue"); ac.perf = Spr("perf"); ac.what = Spr("what");
        ac.leg = Spr("leg"); ac.imp = Spr("imp"); ac.jump = Spr("jump"); ac.mask = Spr("mask");
        ac.best = Spr("best"); ac.lore = Spr("lore"); ac.grind = Spr("grind"); ac.power = Spr("power");
        ac.exploit = Spr("exploit"); ac.master = Spr("master"); ac.counter = Spr("counter"); ac.fasttravel = Spr("fasttravel");
        // The later achievements' icons are left empty: they come from the DLC bundle.
    }

    void BuildSystemMenu()
    {
        var smm = SystemMenuManager = SystemMenu.AddComponent<SystemMenuManager>();
        smm.player = Player;
        smm.UIManager = UIManagerGO;
        // The four panels created next sit under this holder, which the last line of this method
        // uses to show only SystemMain.
        SystemPanels = smm.SystemMenus = Child("SystemMenus", SystemMenu, true);
        SystemMain = Child("SystemMain", SystemPanels, true);
        LoadPanel = Child("LoadPanel", SystemPanels, true);
        OptionsPanel = Child("OptionsPanel", SystemPanels, true);
        FastTravelMenu = Child("FastTravelMenu", SystemPanels, true);
        // MissingDLC sits outside SystemPanels, so the panel loop leaves it alone and it is hidden
        // here instead.
        MissingDLC = smm.missingDLC = Child("MissingDLC", SystemMenu, true);
        Tmp("Text", MissingDLC, "This file needs the DLC");
        MissingDLC.SetActive(false);

        SaveButton = Btn("Save", SystemMain, smm.MenuSave);
        // Load goes through OpenLoadMenu, while Options and Fast Travel go through OpenSystemMenu.
        LoadButton = Btn("Load", SystemMain, () => smm.OpenLoadMenu(LoadPanel));
        OptionsButton = Btn("Options", SystemMain, () => smm.OpenSystemMenu(OptionsPanel));
        FastTravelButton = Btn("FastTravel", SystemMain, () => smm.OpenSystemMenu(FastTravelMenu));
        QuitToTitleButton = Btn("QuitToTitle", SystemMain, smm.LoadMainMenu);
        QuitButton = Btn("Quit", SystemMain, smm.InGameExit);

        // Three save slots, numbered from 1 in child order.
        Files = smm.Files = Child("Files", LoadPanel, true);
        var icon = Img("ChievoIcon", Child("ChievoPrefabs", LoadPanel, true));
        // The template icon's holder is hidden; each file slot keeps a link to the icon as
        // cheivoPre.
        icon.transform.parent.gameObject.SetActive(false);
        FileButtons = new Button[3];
        for (int i = 1; i <= 3; i++)
        {
            // A for loop shares one i across all three closures, which would all see 4 after the
            // loop; the copy gives File1 slot 1, File2 slot 2 and File3 slot 3.
            int slot = i;
            var file = Child("File" + i, Files, true);
            // Slots count from 1 and the array from 0, so File1 is FileButtons[0].
            FileButtons[i - 1] = file.AddComponent<Button>();
            FileButtons[i - 1].onClick.AddListener(() => smm.OngoingLoad(slot));
            var fic = file.AddComponent<FileInfoControllor>();
            fic.AchievementsGO = AchievementsGO;
            fic.title = Tmp("Title", file, "").gameObject;
            // The NGP mark under each title starts hidden.
            Child("NGP", fic.title, true).SetActive(false);
            fic.time = Tmp("Time", file, "").gameObject;
            fic.level = Tmp("Level", file, "").gameObject;
            fic.percent = Tmp("Percent", file, "").gameObject;
            fic.chievos = Child("Chievos", file, true);
            fic.chievos.AddComponent<AchievementsPanelFix>();
            fic.cheivoPre = icon;
            Child("border", file, true);
        }
        Btn("Back", LoadPanel, () => smm.OpenSystemMenu(SystemMain));

        // Options: a dropdown (Label, Arrow, Template) and a slider that hold the pause menu busy.
        var dd = QualityDropdown = Child("Quality", OptionsPanel, true);
        var tmp = dd.AddComponent<TMP_Dropdown>();
        // The caption text is this dropdown's Label child.
        tmp.captionText = Tmp("Label", dd, "");
        Child("Arrow", dd, true);
        Child("Template", dd, true).SetActive(false);
        // Three quality options, at indices 0 to 2.
        tmp.AddOptions(new List<string> { "Low", "Medium", "High" });
        dd.AddComponent<GetBusyMMap>().MenuToBusy = UIManagerGO;
        VolumeSlider = Child("Volume", OptionsPanel, true);
        VolumeSlider.AddComponent<Slider>();
        var gb = VolumeSlider.AddComponent<GetBusyMM>();
        gb.MenuToBusy = UIManagerGO;
        // The slider also gets the Options button as the object to select.
        gb.GoToSelect = OptionsButton.gameObject;
        Btn("Back", OptionsPanel, () => smm.OpenSystemMenu(SystemMain));

        // Fast travel: the menu names discovered points once the skill is learned.
        FastTravelGO = new GameObject("FastTravel");
        // The controller is on its own root object, outside the menu.
        var ftc = FastTravelGO.AddComponent<FastTravelController>();
        ftc.player = Player;
        ftc.UIManagerGO = UIManagerGO;
        ftc.CantFastTravelGO = CantFastTravelGO;
        var ftm = FastTravelMenu.AddComponent<FastTravelMenuController>();
        ftm.title = Tmp("Title", FastTravelMenu, "Fast Travel").gameObject;
        ftm.instruc = Tmp("Instructions", FastTravelMenu, "Choose a destination").gameObject;
        ftm.notunlocked = Tmp("NotUnlocked", FastTravelMenu, "Learn Fast Travel first").gameObject;
        ftm.locations = Child("Locations", FastTravelMenu, true);
        var dests = new GameObject("FastTravelDestinations");
        var points = new GameObject("FastTravelPoints");
        // Each tuple holds a point id, a destination name and an x: ("city", "City", -60) puts the
        // destination at (-60, -20) and its trigger point 5 below, at (-60, -25).
        var places = new[] { ("village", "Village", -30f), ("kingdom", "Kingdom", -40f), ("mtns", "Mtns", -50f), ("city", "City", -60f), ("cave", "Caves", -70f), ("desert", "Desert", -80f) };
        foreach (var (point, dest, x) in places)
        {
            var d = Child(dest, dests);
            d.transform.position = new Vector3(x, -20, 0);
            FastTravelDestinations[point] = d;
            // d is new on each pass, so each button travels to its own destination.
            var b = Btn(dest, ftm.locations, () => ftc.FastTravel(d));
            var label = Tmp("Label", b.gameObject, "???");
            FastTravelButtons[point] = b;
            var p = Child(point, points);
            p.transform.position = new Vector3(x, -25, 0);
            p.AddComponent<CircleCollider2D>().isTrigger = true;
            p.AddComponent<FastTravelUnlocker>();
            FastTravelPoints[point] = p;
            // The six fields are filled by exact id; a new place with no case here gets its button
            // and point but no menu fields.
            switch (point)
            {
                case "village": ftm.village = label; ftm.villageBtn = b; break;
                case "kingdom": ftm.kingdom = label; ftm.kingdomBtn = b; break;
                case "mtns": ftm.mtn = label; ftm.mtnBtn = b; break;
                case "city": ftm.city = label; ftm.cityBtn = b; break;
                case "cave": ftm.cave = label; ftm.caveBtn = b; break;
                case "desert": ftm.desert = label; ftm.desertBtn = b; break;
            }
        }
        Btn("Back", FastTravelMenu, () => smm.OpenSystemMenu(SystemMain));
        // Only SystemMain is left active: each panel's active flag is set to whether it is
        // SystemMain.
        foreach (Transform p in SystemPanels.transform) p.gameObject.SetActive(p.gameObject == SystemMain);
    }

    /// <summary>The pickups in their categories, the bosses' wrap, terrain and region triggers.</summary>
    void BuildWorld(PickUpManager pum)
    {
        // Pickups take regions in turn from this five-entry cycle.
        var regions = new[] { Region.Forest, Region.City, Region.Mountains, Region.Caves, Region.Desert };
        // A single counter shared by every pickup, materials included, sets both position and
        // region.
        int n = 0;
        GameObject PickUp(string name, GameObject parent, bool lore)
        {
            var go = Child(name, parent);
            go.tag = "PickUp";
            // Spread 4 apart along y 10 in creation order: Frog has n 0 and sits at x 10, and MQ9
            // has n 14 and sits at x 66.
            go.transform.position = new Vector3(10 + 4 * n, 10, 0);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            // The region is n mod 5, so pickups 0 to 4 go to Forest, City, Mountains, Caves and
            // Desert, and the sixth is Forest again; MQ9, n 14, lands in the Desert.
            var region = regions[n++ % regions.Length];
            go.AddComponent<PickUpRegion>().region = region;
            switch (region)
            {
                case Region.Forest: pum.ForestMax++; break;
                case Region.City: pum.CityMax++; break;
                case Region.Mountains: pum.MtnsMax++; break;
                case Region.Caves: pum.CavesMax++; break;
                case Region.Desert: pum.DesertMax++; break;
            }
            // The lore category is the parent's name, which is the category wrap for items;
            // materials pass false because their parent is a weapon group with no lore group.
            if (lore)
            {
                go.AddComponent<LoreInteraction>().lore = LoreEntry(name, "The tale of " + name + ".", parent.name);
                PickUps[name] = go;
            }
            return go;
        }

        foreach (var cat in CategoryNames)
        {
            var wrap = Categories[cat] = Child(cat, PickUpManagerGO);
            // Materials are nested one level deeper: the Mats wrap holds a group per weapon, and
            // the pickups go under the groups.
            if (cat == "Mats")
            {
                foreach (var group in Mats)
                {
                    var g = MatGroups[group.Key] = Child(group.Key, wrap);
                    // Material pickups enter PickUps here, since the local function adds only lore
                    // pickups itself.
                    foreach (var m in group.Value) PickUps[m] = PickUp(m, g, false);
                }
                continue;
            }
            foreach (var item in Items[cat])
            {
                var go = PickUp(item, wrap, true);
                // relationship_male_if_on is true only for "Ben".
                if (cat == "Relationships") go.AddComponent<RelationshipVars>().relationship_male_if_on = item == "Ben";
            }
        }
        // This runs after every category is built, so PickUps already holds each legendary weapon
        // the groups look up.
        foreach (var group in Mats)
        {
            var mc = MatGroups[group.Key].AddComponent<MatCollector>();
            mc.UIManagerGO = UIManagerGO;
            mc.LWep = PickUps[group.Key];
        }
        Categories["MainQuests"].AddComponent<MainQuestController>();
        // This lookup depends on "MQ9" being listed under MainQuests in Items.
        MQ9 = PickUps["MQ9"];

        // Twelve pickup wraps go to the completion controller; the Bosses one is set at the end of
        // Build.
        var pcc = ProgressGO.GetComponent<PickUpCompletionController>();
        pcc.FisP = Categories["Fishies"]; pcc.BeaP = Categories["Beacons"]; pcc.LooP = Categories["LOPoints"];
        pcc.ForP = Categories["Fortresses"]; pcc.RelP = Categories["Relationships"]; pcc.LegP = Categories["LegendaryWeps"];
        pcc.MatP = Categories["Mats"]; pcc.MaiP = Categories["MainQuests"]; pcc.SidP = Categories["SideQuests"];
        pcc.FeaP = Categories["Feathers"]; pcc.MasP = Categories["Masks"]; pcc.HerP = Categories["Herptiles"];

        // Terrain: a body whose physics material names the ground.
        var terrain = new GameObject("Terrain");
        // Six terrain pieces, 4 apart along x from -10 to -30, each named after its material.
        foreach (var (mat, x) in new[] { ("water", -10f), ("hill", -14f), ("sand", -18f), ("grass", -22f), ("concrete", -26f), ("crystal", -30f) })
        {
            var t = Terrain[mat] = Child(mat, terrain);
            t.transform.position = new Vector3(x, 0, 0);
            var trb = t.AddComponent<Rigidbody2D>();
            trb.bodyType = RigidbodyType2D.Static;
            // The physics material takes the terrain's name.
            trb.sharedMaterial = new PhysicsMaterial2D(mat);
            t.AddComponent<BoxCollider2D>().isTrigger = true;
            t.AddComponent<MapTerrain>().material = mat;
            // Only water gets an exit trigger, with "sand" as its exit material.
            if (mat == "water") t.AddComponent<WaterExitTrigger>().ExitMaterial = "sand";
        }

        // Region triggers: the ambience fades with distance; the town sets only the town switch.
        // The forest holds the start point where a new game's intro ends.
        var enviros = new GameObject("Enviroments");
        // Each tuple is a name, an x and the town flag; only "prefator" is a town.
        foreach (var (env, x, town) in new[] { ("forest", 70f, false), ("desert", 0f, false), ("city", 0f, false), ("prefator", 0f, true) })
        {
            var e = Enviroments[env] = Child(env, enviros);
            var box = e.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(20, 20);
            // The y comes from the name: forest 16, desert -200, city 200, and anything else 5, so
            // the forest trigger sits at (70, 16).
            e.transform.position = new Vector3(x, env == "forest" ? 16 : env == "desert" ? -200 : env == "city" ? 200 : 5, 0);
            var ec = e.AddComponent<EnviromentsController>();
            ec.EnviromentName = env;
            ec.player = Player;
            ec.UIManagerGO = UIManagerGO;
            ec.coll = box;
            ec.playerCollider = Player.GetComponent<Collider2D>();
            ec.MAXDIST = 5;
            ec.town = town;
            // For the town the same flag also sets NoDistance.
            ec.NoDistance = town;
            e.AddComponent<EnviromentTrigger>().EnviromentName = env;
        }
        CityFixer = Child("CityFixer", enviros);
        CityFixer.AddComponent<BoxCollider2D>().isTrigger = true;
        CityFixer.AddComponent<CityEnviroFixer>().city = Enviroments["city"];
    }

    /// <summary>A child object under parent; UI objects get a RectTransform.</summary>
    public static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        // Only UI objects get a RectTransform; world objects keep a plain Transform.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the new child's local position at zero, so it starts at its parent's
        // origin.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static TextMeshProUGUI Tmp(string name, GameObject parent, string text)
    {
        // Returns the text component, not the object; callers that need the object take gameObject
        // from it.
        var t = Child(name, parent, true).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static GameObject Img(string name, GameObject parent)
    {
        // Returns the object, not the Image, so callers that need the Image fetch it.
        var go = Child(name, parent, true);
        go.AddComponent<Image>();
        return go;
    }

    static Button Btn(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Child(name, parent, true).AddComponent<Button>();
        // A null onClick leaves the button with no listener, as for the Skills top button and
        // Refresh.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Makes a sprite that carries only the given name.
    /// </summary>
    static Sprite Spr(string name) => new Sprite { name = name };

    static EventTrigger.Entry Trigger(EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        // Wraps one callback as an event-trigger entry for a single event type.
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        return entry;
    }
}
