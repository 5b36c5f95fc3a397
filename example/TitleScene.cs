/*
 * Builds the title scene in code. First come the objects meant to outlive the scene, GameControl
 * and LevelManager with its fade and saving indicator, plus this scene's EventSystem. Then the
 * title canvas gets its main panel, five sub-menus, confirm modals and notices, with helper
 * methods making the repeated parts: buttons, save slots, modals, dropdowns and volume sliders.
 * Cross-links between the menu scripts are set at the end of BuildMenus, once every object they
 * point to exists. Slot arrays are indexed from 0, while the file numbers the slots pass on run
 * from 1 to 3.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>The title scene's objects and the field links that its scripts read.</summary>
public partial class TitleScene
{
    /// <summary>
    /// Set at the start of Build to the scene being built, and replaced by each later Build.
    /// </summary>
    public static TitleScene Current;

    public GameControl GameControl;
    public LevelManager LevelManager;
    public GameObject SavingIndicator;
    public EventSystem EventSystem;

    /// <summary>
    /// BuildPersistent runs before BuildMenus, so GameControl, LevelManager and the EventSystem
    /// exist by the time the menus are made.
    /// </summary>
    public static void Build()
    {
        var s = Current = new TitleScene();
        s.BuildPersistent();
        s.BuildMenus();
    }

    /// <summary>GameControl and LevelManager survive scene loads; the EventSystem belongs to each scene.</summary>
    void BuildPersistent()
    {
        GameControl = new GameObject("GameControl").AddComponent<GameControl>();

        var lm = new GameObject("LevelManager");
        LevelManager = lm.AddComponent<LevelManager>();
        // The canvas under LevelManager gets Fade as child 0 and SavingIndicator as child 1, the
        // order they are created in.
        var canvas = Child("LevelManagerCanvas", lm, true);
        var fade = Child("Fade", canvas, true);
        LevelManager.FadeAnim = fade.AddComponent<Animator>();
        SavingIndicator = Child("SavingIndicator", canvas, true);
        SavingIndicator.AddComponent<SavingTimerController>();
        Child("SavingIcon", SavingIndicator, true).AddComponent<SavingTimerTwo>();
        // Only the indicator is hidden; its icon child stays active under it.
        SavingIndicator.SetActive(false);

        var es = new GameObject("EventSystem");
        EventSystem = es.AddComponent<EventSystem>();
        // EventSystem.current is set to this one right away, so code run later in this build
        // already sees it.
        EventSystem.current = EventSystem;
        es.AddComponent<WasClickedChecker>();
    }

    public GameObject Canvas, MainMenuPanel, NewGameMenu, LoadMenu, NgpMenu, OptionsMenu, AchievementsMenu;
    public GameObject NFiles, LFiles, NGPFiles1, NGPFiles2, HudQ, AutoNotice, MissingDLC, DefaultTitle, NgpTitle, DarkModeText;
    public NewGameIntroController Intro;
    public MainMenuBtnController MenuButtons;
    public AreYouSureController NewGameModal, DeleteModal, NgpModal;
    public Button ContinueButton, NewGameButton, LoadButton, NgpButton, OptionsButton, AchievementsButton, ExitButton;
    /// <summary>
    /// Each array has one entry per save slot; index i holds the button for file i + 1.
    /// </summary>
    public Button[] NewSlots = new Button[3], LoadSlots = new Button[3], NgpSources = new Button[3], NgpTargets = new Button[3], DeleteButtons = new Button[3];
    public DisplayOptionsController Display;
    public TMP_Dropdown ResolutionDropdown, QualityDropdown, WindowDropdown, HUDDropdown, VSyncDropdown, FRDropdown;
    public Slider MainVolume, MusicVolume, SfxVolume;
    public Toggle CombatToggle;
    public Button DarkModeButton;
    public Button[] HudButtons = new Button[3];
    public MainMenuAchievementsController MenuAchievements;

    /// <summary>The title canvas and its menus.</summary>
    void BuildMenus()
    {
        // The canvas is a root UI object with a RectTransform, and every menu and notice below is
        // its child.
        Canvas = new GameObject("TitleCanvas", typeof(RectTransform));
        Canvas.AddComponent<Animator>(); // the Intro clip ends with the EndScene event
        Intro = Canvas.AddComponent<NewGameIntroController>();
        MenuButtons = Canvas.AddComponent<MainMenuBtnController>();
        MenuButtons.canvas = Canvas;

        // Child order: the main panel first; OpenMenu hides every child before showing one.
        MainMenuPanel = Child("MainMenuPanel", Canvas, true);
        // The menus are made right after MainMenuPanel, so the main panel stays child 0 and the
        // menus follow it.
        NewGameMenu = Menu("New Game");
        LoadMenu = Menu("Load");
        NgpMenu = Menu("New Game Plus");
        OptionsMenu = Menu("Options");
        AchievementsMenu = Menu("Achievements");
        HudQ = Child("HudQ", Canvas, true);
        AutoNotice = Child("AutoSaveNotice", Canvas, true);
        MissingDLC = Child("MissingDLC", Canvas, true);
        // This Prefabs holder is a separate root, hidden once its icon is added, so the
        // achievement icon template itself is never shown.
        var prefabs = new GameObject("Prefabs");
        var chievoPre = Child("ChievoIcon", prefabs, true);
        chievoPre.AddComponent<Image>();
        prefabs.SetActive(false);

        // Main panel: the titles and the menu buttons.
        DefaultTitle = Child("Title", MainMenuPanel, true);
        NgpTitle = Child("NGPTitle", MainMenuPanel, true);
        NgpTitle.AddComponent<Animator>();
        var sounds = NgpTitle.AddComponent<MainMenuNGPSounds>();
        sounds.markerOne = new AK.Wwise.Event("menu_ngp_marker_one");
        sounds.markerTwo = new AK.Wwise.Event("menu_ngp_marker_two");
        sounds.slime = new AK.Wwise.Event("menu_ngp_slime");
        var dlcTitle = MainMenuPanel.AddComponent<MainMenuDLCTitle>();
        dlcTitle.hudOption = HudQ; dlcTitle.auto = AutoNotice; dlcTitle.defaultTitle = DefaultTitle; dlcTitle.dlcTitle = NgpTitle;
        Intro.defaultTitle = DefaultTitle; Intro.ngpTitle = NgpTitle;

        // Continue and Exit pass no menu, so MenuButton adds no OpenMenu listener to them; each
        // gets its own listener instead.
        ContinueButton = MenuButton("Continue", null);
        var cont = ContinueButton.gameObject.AddComponent<ContinueButtonController>();
        cont.missingDLC = MissingDLC;
        ContinueButton.onClick.AddListener(cont.ContinueGame);
        NewGameButton = MenuButton("New Game", NewGameMenu);
        // Of the main-panel buttons, only New Game is flagged PickThisIfNewMenu.
        NewGameButton.GetComponent<SelectGameObjectFixer>().PickThisIfNewMenu = true;
        LoadButton = MenuButton("Load", LoadMenu);
        NgpButton = MenuButton("New Game Plus", NgpMenu);
        NgpButton.gameObject.AddComponent<NewGamePlusCheck>();
        OptionsButton = MenuButton("Options", OptionsMenu);
        AchievementsButton = MenuButton("Achievements", AchievementsMenu);
        ExitButton = MenuButton("Exit", null);
        ExitButton.onClick.AddListener(MenuButtons.MainMenuExitGame);

        // New Game: three slots, each asking the modal first.
        NFiles = Child("Files", NewGameMenu, true);
        NewGameModal = Modal(NewGameMenu, NFiles);
        // f is copied each iteration because the loop variable i is shared by all lambdas;
        // capturing i directly would give every listener the final value 3, so each slot would ask
        // about file 4.
        for (int i = 0; i < 3; i++) { int f = i + 1; NewSlots[i] = Slot(NFiles, f, chievoPre); NewSlots[i].onClick.AddListener(() => NewGameModal.NewGameCheck(f)); }
        // The modal's child 0 is Yes and child 1 is No, the order Modal creates them in; Yes
        // passes true and No false.
        NewGameModal.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => NewGameModal.NewAreYouSure(true));
        NewGameModal.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => NewGameModal.NewAreYouSure(false));
        // The menu is hidden only after its slots and modal exist.
        NewGameMenu.SetActive(false);

        // Load: the slots load; the delete buttons beside them ask the modal.
        LFiles = Child("Files", LoadMenu, true);
        // Delete buttons live under their own holder, one Delete n object per file, whose
        // DeleteButtonController holds file n and whose child button opens the delete modal for
        // it.
        var deletes = Child("DeleteButtons", LoadMenu, true);
        DeleteModal = Modal(LoadMenu, LFiles);
        for (int i = 0; i < 3; i++)
        {
            int f = i + 1;
            LoadSlots[i] = Slot(LFiles, f, chievoPre);
            // A Load slot calls LoadToLevelMM with its file number directly, with no modal in
            // between.
            LoadSlots[i].onClick.AddListener(() => Intro.LoadToLevelMM(f));
            var deleteHolder = Child("Delete " + f, deletes, true);
            deleteHolder.AddComponent<DeleteButtonController>().filenumber = f;
            DeleteButtons[i] = Btn("Delete " + f, deleteHolder);
            DeleteButtons[i].onClick.AddListener(() => DeleteModal.OpenAYSModal(f));
        }
        DeleteModal.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => DeleteModal.DeleteAreYouSure(true));
        DeleteModal.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => DeleteModal.DeleteAreYouSure(false));
        LoadMenu.SetActive(false);

        // New Game Plus: pick a finished save, then the slot to start in.
        NGPFiles1 = Child("SelectFiles", NgpMenu, true);
        // SelectFiles lists the saves to start from and StartFiles the slots to start in; the
        // modal is given StartFiles as its files and both lists by name.
        NGPFiles2 = Child("StartFiles", NgpMenu, true);
        NgpModal = Modal(NgpMenu, NGPFiles2);
        NgpModal.isNewGamePlus = true; NgpModal.selectFiles = NGPFiles1; NgpModal.startFiles = NGPFiles2;
        for (int i = 0; i < 3; i++)
        {
            int f = i + 1;
            NgpSources[i] = Slot(NGPFiles1, f, chievoPre);
            // ngpMenu is set on the source slots only.
            NgpSources[i].GetComponent<FileInfoControllor>().ngpMenu = true;
            NgpTargets[i] = Slot(NGPFiles2, f, chievoPre);
            var colors = NgpTargets[i].gameObject.AddComponent<ButtonTextColors>();
            // The target slots get ButtonTextColors with gray as the disabled colour and two named
            // sprites.
            colors.DisColor = Color.gray; colors.Enabled = new Sprite { name = "file_enabled" }; colors.Disabled = new Sprite { name = "file_disabled" };
            NgpTargets[i].onClick.AddListener(() => NgpModal.NewGameCheck(f));
        }
        // A second loop is needed because each source slot's click updates all three target slots,
        // and all targets exist only after the first loop; each source click then has four
        // listeners, the selection for its file first, then the three colour updates.
        for (int i = 0; i < 3; i++)
        {
            int f = i + 1;
            NgpSources[i].onClick.AddListener(() => NgpModal.SelectForNewGamePlus(f));
            foreach (var t in NgpTargets) NgpSources[i].onClick.AddListener(t.GetComponent<ButtonTextColors>().UpdateButtonTextColor);
        }
        NgpModal.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => NgpModal.NewAreYouSure(true));
        NgpModal.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => NgpModal.NewAreYouSure(false));
        // StartFiles starts hidden inside the NGP menu, so only SelectFiles shows when the menu
        // opens.
        NGPFiles2.SetActive(false);
        NgpMenu.SetActive(false);

        // Options: the display dropdowns, the volume sliders and the toggles.
        Display = OptionsMenu.AddComponent<DisplayOptionsController>();
        // Display must exist before these lines, since its setters are passed in; Resolution
        // offers the single option 1920 x 1080, and Quality lists the names QualitySettings
        // reports.
        ResolutionDropdown = Dropdown("Resolution", new[] { "1920 x 1080" }, Display.SetResolution);
        QualityDropdown = Dropdown("Quality", QualitySettings.names, Display.SetQuality);
        // Window Mode starts at Borderless, the mode a first start puts the window in.
        WindowDropdown = Dropdown("Window Mode", new[] { "Windowed", "Borderless", "Fullscreen", "Maximized" }, Display.SetWindowMode, 1);
        HUDDropdown = Dropdown("HUD", new[] { "Full", "Minimal", "Off" }, Display.SetHUDMode);
        VSyncDropdown = Dropdown("vSync", new[] { "Off", "1", "2" }, Display.SetvSync);
        // Index 0 of the frame-rate list is 30 and index 4 is Unlimited.
        FRDropdown = Dropdown("Frame Rate", new[] { "30", "60", "120", "144", "Unlimited" }, Display.SetFrameRateCap);
        FRDropdown.gameObject.AddComponent<FrameRateSettingChecker>();
        // The controller receives the dropdowns only now, after each has been made.
        Display.resolutionDropdown = ResolutionDropdown; Display.qualityDropdown = QualityDropdown; Display.windowDropdown = WindowDropdown;
        Display.HUDDropdown = HUDDropdown; Display.vSyncDropdown = VSyncDropdown; Display.FRDropdown = FRDropdown;
        // Each slider is given the setting it controls: main, music or sfx.
        MainVolume = Volume("MainV", "main"); MusicVolume = Volume("MusicV", "music"); SfxVolume = Volume("SFXV", "sfx");
        CombatToggle = Child("CombatUI", OptionsMenu, true).AddComponent<Toggle>();
        CombatToggle.gameObject.AddComponent<SimpleCombatToggle>();
        // The toggle's new value is ignored; SetCombatUI is called on every change.
        CombatToggle.onValueChanged.AddListener(on => Display.SetCombatUI());
        DarkModeButton = Btn("DarkMode", OptionsMenu);
        var dark = DarkModeButton.gameObject.AddComponent<DarkModeController>();
        DarkModeText = Child("DarkModeText", OptionsMenu, true);
        DarkModeText.AddComponent<TextMeshProUGUI>();
        DarkModeText.SetActive(false);
        dark.text = DarkModeText;
        DarkModeButton.onClick.AddListener(dark.ShowDMText);
        var back = Btn("Back", OptionsMenu);
        // The MainMenuBackController is the one Menu added to OptionsMenu; a menu not made through
        // Menu would return null here.
        back.onClick.AddListener(OptionsMenu.GetComponent<MainMenuBackController>().BackToMainMenu);
        OptionsMenu.SetActive(false);

        // Achievements: the icons for the slot summaries; the list keeps Cancel while selected.
        MenuAchievements = AchievementsMenu.AddComponent<MainMenuAchievementsController>();
        // Every public field of MainMenuAchievementsController gets a new Sprite named chievos_
        // followed by the field's name; SetValue throws if any such field cannot hold a Sprite.
        foreach (var f in typeof(MainMenuAchievementsController).GetFields())
            f.SetValue(MenuAchievements, new Sprite { name = "chievos_" + f.Name });
        var list = Child("AchievementsList", AchievementsMenu, true);
        list.AddComponent<Scrollbar>();
        var achBack = Btn("Back", AchievementsMenu);
        achBack.onClick.AddListener(AchievementsMenu.GetComponent<MainMenuBackController>().BackToMainMenu);
        // GetBusy on the list is given the menu and the Back button as the object to select.
        var busy = list.AddComponent<GetBusy>();
        busy.MenuToBusy = AchievementsMenu; busy.GoToSelect = achBack.gameObject;
        AchievementsMenu.SetActive(false);
        // The slot summaries take their icons from an inactive AchievementsController.
        var slotIcons = Child("SlotIcons", Canvas, true);
        slotIcons.SetActive(false);
        GameScene.AchievementSprites(slotIcons.AddComponent<AchievementsController>());
        // Runs after all four lists are filled; every child of these holders was made by Slot, so
        // each has a FileInfoControllor.
        foreach (var files in new[] { NFiles, LFiles, NGPFiles1, NGPFiles2 })
            foreach (Transform slot in files.transform) slot.GetComponent<FileInfoControllor>().AchievementsGO = slotIcons;

        // The one-time HUD question, the auto-save notice and the missing-DLC notice.
        var hud = HudQ.AddComponent<OneTimeHUDQ>();
        hud.HudAnim = HudQ.AddComponent<Animator>();
        // v is copied each iteration, so the three buttons pass 0, 1 and 2 rather than the final
        // loop value.
        for (int i = 0; i < 3; i++) { int v = i; HudButtons[i] = Btn("HUD " + i, HudQ); HudButtons[i].onClick.AddListener(() => hud.SetHudFT(v)); }
        HudButtons[0].gameObject.AddComponent<SelectOnEnable>();
        var autoOk = Btn("OK", AutoNotice);
        autoOk.onClick.AddListener(() => AutoNotice.SetActive(false));
        var dlcOk = Btn("OK", MissingDLC);
        dlcOk.onClick.AddListener(() => MissingDLC.SetActive(false));
        dlcOk.gameObject.AddComponent<SelectOnEnable>();
        // MissingDLC is hidden here, while HudQ and AutoNotice are left active.
        MissingDLC.SetActive(false);

        // These links are set last, after every menu, slider and notice they point at exists.
        Intro.AreYouSureModal = NewGameModal.gameObject; Intro.NewGameMenu = NewGameMenu; Intro.MainMenuPanel = MainMenuPanel;
        Intro.Options = OptionsMenu; Intro.HudQ = HudQ; Intro.missingDLC = MissingDLC;
        Intro.MainV = MainVolume.gameObject; Intro.MusicV = MusicVolume.gameObject; Intro.SFXV = SfxVolume.gameObject;
        MenuButtons.LFiles = LFiles; MenuButtons.NFiles = NFiles; MenuButtons.NGPFiles1 = NGPFiles1; MenuButtons.NGPFiles2 = NGPFiles2;
    }

    /// <summary>A sub-menu of the canvas: Cancel returns from it to the main panel.</summary>
    GameObject Menu(string name)
    {
        // The back controller goes on the menu itself, where Options and Achievements later find
        // it with GetComponent.
        var menu = Child(name, Canvas, true);
        menu.AddComponent<MainMenuBackController>().MainMenuPanel = MainMenuPanel;
        return menu;
    }

    /// <summary>A main-panel button; the ones with a menu open it.</summary>
    Button MenuButton(string name, GameObject menu)
    {
        // Every main-panel button gets the select fix, the hover fix and an Animator carrying a
        // ButtonAnimFix state behaviour.
        var b = Btn(name, MainMenuPanel);
        b.gameObject.AddComponent<SelectGameObjectFixer>();
        b.gameObject.AddComponent<ButtonHoverFix>();
        b.gameObject.AddComponent<Animator>().StateBehaviours.Add(ScriptableObject.CreateInstance<ButtonAnimFix>());
        if (menu != null) b.onClick.AddListener(() => MenuButtons.OpenMenu(menu));
        return b;
    }

    /// <summary>A button with its label as first child.</summary>
    static Button Btn(string name, GameObject parent)
    {
        var go = Child(name, parent, true);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        // The label reads the button's own name, for example Delete 1.
        Child("Text", go, true).AddComponent<TextMeshProUGUI>().text = name;
        return b;
    }

    /// <summary>A slot button: title (its first child marks New Game Plus), level, time, percent, icons, border.</summary>
    static Button Slot(GameObject files, int f, GameObject chievoPre)
    {
        var go = Child("File " + f, files, true);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        go.AddComponent<TriggerOverride>();
        // Only file 1 is picked when a menu opens, and only it gets SelectOnEnable further down.
        go.AddComponent<SelectGameObjectFixer>().PickThisIfNewMenu = f == 1;
        var info = go.AddComponent<FileInfoControllor>();
        info.title = Child("title", go, true);
        info.title.AddComponent<TextMeshProUGUI>();
        var fix = info.title.AddComponent<FileDisabledTextFix>();
        fix.enabledColor = Color.white; fix.disabledColor = Color.gray;
        // The ngp marker is the title's first child.
        Child("ngp", info.title, true).AddComponent<Image>();
        info.level = Child("level", go, true); info.level.AddComponent<TextMeshProUGUI>();
        info.time = Child("time", go, true); info.time.AddComponent<TextMeshProUGUI>();
        info.percent = Child("percent", go, true); info.percent.AddComponent<TextMeshProUGUI>();
        info.chievos = Child("chievos", go, true); info.chievos.AddComponent<AchievementsPanelFix>();
        ((RectTransform)info.chievos.transform).sizeDelta = new Vector2(790f, 159.5f);
        Child("border", go, true).AddComponent<Image>();
        info.cheivoPre = chievoPre;
        if (f == 1) go.AddComponent<SelectOnEnable>();
        return b;
    }

    /// <summary>The confirm modal of a menu: Yes, No; No is selected when it opens.</summary>
    AreYouSureController Modal(GameObject menu, GameObject files)
    {
        // Yes is created before No, so they become children 0 and 1, the indices BuildMenus uses
        // to hook them.
        var go = Child("AreYouSure", menu, true);
        Btn("Yes", go);
        var no = Btn("No", go);
        var ays = go.AddComponent<AreYouSureController>();
        // CanvasAnim is given the title canvas, the object that carries the Animator.
        ays.LFiles = files; ays.CanvasAnim = Canvas; ays.MainMenuBackGO = menu; ays.SelectOnEnable = no.gameObject;
        go.SetActive(false);
        return ays;
    }

    /// <summary>An options dropdown: Label, Arrow, Template (the open list is a fourth child).</summary>
    TMP_Dropdown Dropdown(string name, string[] options, UnityEngine.Events.UnityAction<int> set, int start = 0)
    {
        var go = Child(name, OptionsMenu, true);
        var dd = go.AddComponent<TMP_Dropdown>();
        dd.captionText = Child("Label", go, true).AddComponent<TextMeshProUGUI>();
        Child("Arrow", go, true).AddComponent<Image>();
        Child("Template", go, true).SetActive(false);
        // Options are added before value is set, so start picks an existing entry; start 1 in the
        // window list is Borderless.
        dd.AddOptions(new System.Collections.Generic.List<string>(options));
        dd.value = start;
        // The listener is added after the starting value is set, so setting that value does not
        // call set.
        dd.onValueChanged.AddListener(set);
        var fix = go.AddComponent<DropdownFix>();
        fix.def = Color.white; fix.highlight = Color.yellow;
        go.AddComponent<MainMenuDropdownGetBusy>().MenuToBusy = OptionsMenu;
        go.AddComponent<DropdownAutoscroller>().dropdown = dd;
        go.AddComponent<SelectGameObjectFixer>();
        return dd;
    }

    /// <summary>A volume slider; its name is both the RTPC and the PlayerPrefs key.</summary>
    Slider Volume(string name, string which)
    {
        var go = Child(name, OptionsMenu, true);
        var slider = go.AddComponent<Slider>();
        // The range is 0 to 100, with the slider's default minimum.
        slider.maxValue = 100;
        var sound = go.AddComponent<SoundOptionsController>();
        sound.slider = slider; sound.which = which;
        slider.onValueChanged.AddListener(sound.SetVolume);
        return slider;
    }

    /// <summary>A child object under parent; UI objects get a RectTransform.</summary>
    public static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        // With ui true the object is made with a RectTransform; SetParent with false keeps its
        // local position, rotation and scale as created, so it sits at the parent's origin.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
