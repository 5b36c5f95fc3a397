/*
 * Drives the title scene as a player would. Each test starts the engine through Harness and writes
 * slots with the local Save helper, then calls Restart so the title's startup code reads them.
 * Input goes through button clicks, simulated Cancel presses, axis input and pointer events.
 * Results are read from scene objects, PlayerPrefs, posted sounds and the active scene's build
 * index: 0 is the title, 1 the game, and 2 the DLC map that PlaceDlc registers. Host.Seconds lets
 * delayed scene loads finish before the index is checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Xunit;

/// <summary>The title screen's jobs T1-T8, driven through the title scene's buttons and inputs.</summary>
public class TitleTests
{
    /// <summary>
    /// Read on each use, so after Restart it refers to whichever title scene is current then.
    /// </summary>
    static TitleScene S => TitleScene.Current;

    /// <summary>Writes a slot as a played game would have saved it.</summary>
    static void Save(int slot, int level, float time, int percent, bool ngp, params string[] ach)
    {
        // Creating, loading and saving in turn leaves this slot as PlayerPrefs CurrentFile, so the
        // last slot written is the one Continue offers.
        var gc = GameControl.control;
        gc.NewGame(slot);
        gc.Load(slot);
        gc.Level = level; gc.PlayTime = time; gc.PercentCompletion = percent; gc.NewGamePlus = ngp;
        gc.Achievements = ach.ToList();
        gc.Save(false);
    }

    /// <summary>Starts the title again, as returning to it does.</summary>
    static void Restart()
    {
        // Reloads scene 0 and runs three frames so the title's startup code reads the slots,
        // PlayerPrefs and DLC files again.
        SceneManager.LoadScene(0);
        Host.Frames(3);
    }

    /// <summary>
    /// Text of a named child label of a slot button, such as its title, level, time or percent.
    /// </summary>
    static string Text(Button slot, string child) => slot.transform.Find(child).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void T1_NewGameInEmptySlotPlaysIntroAndLoadsGame()
    {
        Harness.Title();
        // Click returns whether the button took the click; the tests below use a false result to
        // show that a button is not interactable.
        Assert.True(S.NewGameButton.Click());
        Assert.True(S.NewSlots[0].Click());
        Assert.True(GameControl.control.FileExists(1));
        // Picking an empty slot creates the file at once, sets the canvas's Intro trigger and
        // stops the menu music.
        Assert.Contains("Intro", S.Canvas.GetComponent<Animator>().Triggers);
        Assert.True(AkSoundEngine.WasPosted("menu_main_stop"));
        // The intro's animation events are raised by hand: HideTitles hides both title variants,
        // and EndScene starts the load of scene 1.
        Host.AnimationEvent(S.Canvas, "HideTitles");
        Assert.False(S.DefaultTitle.activeSelf || S.NgpTitle.activeSelf);
        Host.AnimationEvent(S.Canvas, "EndScene");
        Host.Seconds(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentFile"));
        Assert.Equal(1, GameControl.control.Level);
        // Play time keeps counting in the game scene: one more second adds more than 0.9.
        float t = GameControl.control.PlayTime;
        Host.Seconds(1f);
        Assert.True(GameControl.control.PlayTime > t + 0.9f);
    }

    [Fact]
    public void T2_LoadMenuSummarisesSlotsAndLoadsOne()
    {
        Harness.Title();
        // Slot 1 is an ordinary save and slot 3 a New Game Plus one; slot 2 stays empty.
        Save(1, 7, 4385, 40, false, "Triple Digits", "Legendary");
        Save(3, 12, 360000, 5, true, "No More Distractions");
        Restart();
        Assert.True(S.LoadButton.Click());
        Assert.False(S.MainMenuPanel.activeSelf);
        var s1 = S.LoadSlots[0];
        Assert.Equal("Save 1:", Text(s1, "title"));
        Assert.Equal("Lv 7", Text(s1, "level"));
        // Play time is stored in seconds and shown as hours:minutes. 4385 s is 1 h 13 min and 5 s,
        // so it shows 01:13; 360000 s is exactly 100 h, so the hours go past two digits.
        Assert.Equal("01:13", Text(s1, "time"));
        Assert.Equal("40 % ", Text(s1, "percent"));
        var icons = s1.transform.Find("chievos");
        // One icon per achievement, named after it and in save order; Legendary's sprite is leg.
        Assert.Equal(new[] { "Triple Digits", "Legendary" }, icons.Cast<Transform>().Select(c => c.name));
        Assert.Equal("leg", icons.GetChild(1).GetComponent<Image>().sprite.name);
        // Two icons give an area of 790 by 159.5. The x offsets start at -395, half of 790, and
        // step by 80, so the second icon sits at 80 - 395.
        Assert.Equal(new Vector2(790f, 159.5f), ((RectTransform)icons).sizeDelta);
        Assert.Equal(new Vector3(80 - 395, 79.75f, 0), icons.GetChild(1).localPosition);
        // A title's first child is the New Game Plus marker; it is off for slot 1 and on for slot
        // 3.
        Assert.False(s1.transform.Find("title").GetChild(0).gameObject.activeSelf);
        var s3 = S.LoadSlots[2];
        Assert.Equal("100:00", Text(s3, "time"));
        Assert.True(s3.transform.Find("title").GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector2(790f, 110f), ((RectTransform)s3.transform.Find("chievos")).sizeDelta);
        Assert.Equal(new Vector3(-395, 30, 0), s3.transform.Find("chievos").GetChild(0).localPosition);
        Assert.Equal("Save 2: empty", Text(S.LoadSlots[1], "title"));
        Assert.False(S.LoadSlots[1].transform.Find("level").gameObject.activeSelf);
        // The empty slot is not interactable, so Click reports false and nothing loads.
        Assert.False(S.LoadSlots[1].Click());
        // The New Game Plus save needs the DLC: the notice opens and nothing loads.
        Assert.True(s3.Click());
        Assert.True(S.MissingDLC.activeSelf);
        Host.Seconds(1.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // The ordinary save loads into scene 1 and becomes CurrentFile.
        Assert.True(s1.Click());
        Host.Seconds(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentFile"));
        Assert.Equal(7, GameControl.control.Level);
    }

    [Fact]
    public void T3_ContinueShowsWithCurrentFileAndLoadsIt()
    {
        Harness.Title();
        Host.Frame();
        // With no saves yet, Continue stays hidden even after an extra frame.
        Assert.False(S.ContinueButton.gameObject.activeSelf);
        Save(2, 4, 10, 0, false);
        // The restart lets the title's startup see slot 2 as CurrentFile and show Continue.
        Restart();
        Assert.True(S.ContinueButton.gameObject.activeSelf);
        Assert.True(S.ContinueButton.Click());
        Host.Seconds(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(4, GameControl.control.Level);
    }

    [Fact]
    public void T1_TakenSlotAsksFirst_YesReplaces_NoReturnsFocus()
    {
        Harness.Title();
        Save(1, 9, 50, 0, false);
        Assert.True(S.NewGameButton.Click());
        Assert.True(S.NewSlots[0].Click());
        var modal = S.NewGameModal.gameObject;
        Assert.True(modal.activeSelf);
        // No trigger on the canvas means the intro has not begun while the question is open.
        Assert.Empty(S.Canvas.GetComponent<Animator>().Triggers);
        // The modal opens with No selected, so a stray confirm keeps the save.
        Assert.Equal("No", EventSystem.current.currentSelectedGameObject.name);
        // Child 1 is No and child 0 is Yes. No closes the modal, frees the menu, returns focus to
        // the slot and leaves the level 9 save in place.
        Assert.True(modal.transform.GetChild(1).GetComponent<Button>().Click());
        Assert.False(modal.activeSelf);
        Assert.False(S.NewGameMenu.GetComponent<MainMenuBackController>().busy);
        Assert.Same(S.NewSlots[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(9, GameControl.control.ViewFileInfo(1).Level);
        Assert.True(S.NewSlots[0].Click());
        Assert.True(modal.transform.GetChild(0).GetComponent<Button>().Click());
        // Yes replaces the save with a new level 1 one before the intro starts.
        Assert.Equal(1, GameControl.control.ViewFileInfo(1).Level);
        Assert.Contains("Intro", S.Canvas.GetComponent<Animator>().Triggers);
        Host.AnimationEvent(S.Canvas, "EndScene");
        Host.Seconds(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, GameControl.control.Level);
    }

    [Fact]
    public void T3_ContinueModes_NewGamePlusNeedsDlc()
    {
        Harness.Title();
        Save(3, 20, 10, 0, true);
        // A file made current after Start is read when Continue is pressed.
        S.ContinueButton.GetComponent<ContinueButtonController>().ContinueGame();
        Assert.True(S.MissingDLC.activeSelf);
        // The restart reads CurrentFile 3, a New Game Plus save, with no DLC files present.
        Restart();
        // Without the DLC the button stays hidden for a New Game Plus save, and the call opens the notice.
        Assert.False(S.ContinueButton.gameObject.activeSelf);
        S.ContinueButton.GetComponent<ContinueButtonController>().ContinueGame();
        Assert.True(S.MissingDLC.activeSelf);
        Host.Seconds(1.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // No current file: nothing loads.
        PlayerPrefs.SetInt("CurrentFile", 0);
        S.ContinueButton.GetComponent<ContinueButtonController>().ContinueGame();
        Host.Seconds(1.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // With the DLC the save loads in mode 2, into the DLC map.
        PlayerPrefs.SetInt("CurrentFile", 3);
        Harness.PlaceDlc();
        // Starts the title anew so its startup sees the DLC files and CurrentFile 3.
        Host.Reset(); Host.LoadScene(0); Host.Frames(2);
        Assert.True(S.ContinueButton.Click());
        Host.Seconds(1.5f);
        // Mode 2 loads the DLC map, build index 2, which PlaceDlc registered.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(GameControl.control.NewGamePlus);
        Assert.Equal(20, GameControl.control.Level);
    }

    [Fact]
    public void T4_DeleteClearsCurrentFileRefreshesSlotsAndHidesItsButton()
    {
        Harness.Title();
        Save(1, 3, 0, 0, true);
        Save(2, 5, 0, 0, false);
        Restart();
        // Save leaves its slot current, so the last one written, slot 2, is CurrentFile.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentFile"));
        Assert.True(S.LoadButton.Click());
        Host.Frame();
        // After a frame, delete buttons show only for filled slots: slot 2 has one, and empty slot
        // 3 has none.
        Assert.True(S.DeleteButtons[1].gameObject.activeSelf);
        Assert.False(S.DeleteButtons[2].gameObject.activeSelf);
        var modal = S.DeleteModal.transform;
        // "No" keeps the file.
        Assert.True(S.DeleteButtons[0].Click());
        Assert.True(modal.GetChild(1).GetComponent<Button>().Click());
        Assert.True(GameControl.control.FileExists(1));
        // Choosing No returns focus to the slot row whose delete was asked for.
        Assert.Same(S.LoadSlots[0].gameObject, EventSystem.current.currentSelectedGameObject);
        // Deleting another slot keeps the current file.
        Assert.True(S.DeleteButtons[0].Click());
        Assert.True(modal.GetChild(0).GetComponent<Button>().Click());
        Assert.False(GameControl.control.FileExists(1));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentFile"));
        Assert.Equal("Save 1: empty", Text(S.LoadSlots[0], "title"));
        // The emptied row is redrawn at once with its empty label, its New Game Plus marker off
        // and interaction disabled; its delete button hides one frame later.
        Assert.False(S.LoadSlots[0].transform.Find("title/ngp").gameObject.activeSelf);
        Assert.False(S.LoadSlots[0].interactable);
        Host.Frame();
        Assert.False(S.DeleteButtons[0].gameObject.activeSelf);
        // Deleting the current file clears it, and Continue hides.
        Assert.True(S.DeleteButtons[1].Click());
        Assert.True(modal.GetChild(0).GetComponent<Button>().Click());
        // Slot 2 was CurrentFile, so deleting it sets CurrentFile to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentFile"));
        // The closed modal leaves the menu free: Cancel returns to the main panel, without Continue.
        Input.Press("Cancel"); Host.Frame(); Input.Release("Cancel");
        Assert.True(S.MainMenuPanel.activeSelf);
        Host.Frame();
        Assert.False(S.ContinueButton.gameObject.activeSelf);
    }

    [Fact]
    public void T5_NewGamePlusFromFinishedSaveLoadsTargetInMode2()
    {
        Harness.Fresh();
        Harness.PlaceDlc();
        Host.LoadScene(0); Host.Frames(2);
        // Slot 1 counts as finished because it holds No More Distractions. The gated test shows
        // that this achievement and the DLC are both needed for the New Game Plus button.
        Save(1, 30, 100, 100, false, "No More Distractions", "Legendary", "Farewell to a Legend");
        Save(3, 2, 0, 0, false);
        Restart();
        // A later achievement's icon comes from the DLC bundle.
        Assert.True(S.LoadButton.Click());
        Assert.Equal("chievos_wyrm", S.LoadSlots[0].transform.Find("chievos/Farewell to a Legend").GetComponent<Image>().sprite.name);
        Press("Cancel");
        // With New Game Plus available, the NGP button shows and the title swaps to its NGP
        // variant and plays its startUp trigger. The PlaySlimeSound event posts the slime sound.
        Assert.True(S.NgpButton.gameObject.activeSelf);
        Assert.False(S.DefaultTitle.activeSelf);
        Assert.True(S.NgpTitle.activeSelf);
        Assert.Contains("startUp", S.NgpTitle.GetComponent<Animator>().Triggers);
        Host.AnimationEvent(S.NgpTitle, "PlaySlimeSound");
        Assert.True(AkSoundEngine.WasPosted("menu_ngp_slime"));
        Assert.True(S.NgpButton.Click());
        Assert.True(S.NGPFiles1.activeSelf);
        Assert.False(S.NGPFiles2.activeSelf);
        // Only finished saves can be sources, so slot 3 is not interactable.
        Assert.False(S.NgpSources[2].interactable);
        Assert.True(S.NgpSources[0].Click());
        Assert.True(S.NGPFiles2.activeSelf);
        // The source cannot also be the target: slot 1 is grayed and disabled, and focus goes to
        // slot 2, the first free target.
        Assert.False(S.NgpTargets[0].interactable);
        Assert.Equal(Color.gray, S.NgpTargets[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().color);
        Assert.Same(S.NgpTargets[1].gameObject, EventSystem.current.currentSelectedGameObject);
        // A taken target asks first; "no" keeps it.
        Assert.True(S.NgpTargets[2].Click());
        Assert.True(S.NgpModal.gameObject.activeSelf);
        Assert.True(S.NgpModal.transform.GetChild(1).GetComponent<Button>().Click());
        // No keeps the level 2 save in slot 3, and focus goes back to slot 2.
        Assert.Equal(2, GameControl.control.ViewFileInfo(3).Level);
        Assert.Same(S.NgpTargets[1].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(S.NgpTargets[1].Click());
        Host.Seconds(1.5f);
        // The copy lands in slot 2, becomes CurrentFile and loads in mode 2 with its level and
        // achievements carried over.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentFile"));
        Assert.True(GameControl.control.NewGamePlus);
        Assert.Equal(30, GameControl.control.Level);
        Assert.Contains("Legendary", GameControl.control.Achievements);
    }

    [Fact]
    public void T5_NewGamePlusGatedByDlcAndAchievement()
    {
        Harness.Title();
        Save(1, 30, 100, 100, false, "No More Distractions");
        Restart();
        // Without the DLC files the button hides and the path ends in the notice.
        Assert.False(S.NgpButton.gameObject.activeSelf);
        Assert.True(S.DefaultTitle.activeSelf);
        // The NGP button is hidden, so the menus are opened through MenuButtons: the load menu
        // first, then the NGP menu after a frame.
        S.MenuButtons.OpenMenu(S.LoadMenu);
        Host.Frame();
        S.MenuButtons.OpenMenu(S.NgpMenu);
        Assert.True(S.NgpSources[0].Click());
        // Choosing a target still ends in the notice, and the build index stays 0.
        Assert.True(S.NgpTargets[1].Click());
        Assert.True(S.MissingDLC.activeSelf);
        Host.Seconds(1.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // The slot written meanwhile shows its info and its delete button in the load menu.
        S.MenuButtons.OpenMenu(S.LoadMenu);
        Host.Frame();
        Assert.True(S.LoadSlots[1].transform.Find("level").gameObject.activeSelf);
        Assert.True(S.DeleteButtons[1].gameObject.activeInHierarchy);
        // With the DLC but no finished save the button hides too.
        Harness.Fresh();
        Harness.PlaceDlc();
        Host.LoadScene(0); Host.Frames(2);
        Save(1, 30, 100, 100, false, "Legendary");
        Restart();
        Assert.False(S.NgpButton.gameObject.activeSelf);
    }

    static void Press(string button) { Input.Press(button); Host.Frame(); Input.Release(button); }

    [Fact]
    public void T6_OptionsApplyStoreAndRestoreOnNextStart()
    {
        // Stale window, vSync and frame rate values are set before startup, so the asserts below
        // show the title replacing them with its defaults.
        Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
        QualitySettings.vSyncCount = 2; Application.targetFrameRate = 30;
        Harness.Title();
        // Nothing stored: frame rate 60 and no vSync; the window is borderless, as its dropdown shows.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.True(S.OptionsButton.Click());
        Host.Frame();
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal("Borderless", S.WindowDropdown.captionText.text);
        // Each dropdown applies its choice as soon as its value changes; quality index 2 takes
        // effect at once.
        S.QualityDropdown.value = 2;
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // On PC, window index 2 is exclusive full screen.
        S.WindowDropdown.value = 2;
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        GameControl.control.isPC = false;
        // Setting 0 first makes 2 a new value, so the handler runs again with isPC off. Index 2
        // then maps to MaximizedWindow and stores Window Mode 3.
        S.WindowDropdown.value = 0; S.WindowDropdown.value = 2;
        Assert.Equal(FullScreenMode.MaximizedWindow, Screen.fullScreenMode);
        Assert.Equal(3, PlayerPrefs.GetInt("Window Mode"));
        S.HUDDropdown.value = 1;
        Assert.Equal(1, PlayerPrefs.GetInt("HUD"));
        // Resolution index 0 gives a width of 1280 and keeps the window mode chosen above.
        S.ResolutionDropdown.value = 0;
        Assert.Equal(1280, Screen.width);
        Assert.Equal(FullScreenMode.MaximizedWindow, Screen.fullScreenMode);
        S.FRDropdown.value = 4;
        // Frame rate index 4 sets targetFrameRate to -1, and the frame rate dropdown stays usable
        // while vSync is off.
        Assert.Equal(-1, Application.targetFrameRate);
        Host.Frame();
        Assert.True(S.FRDropdown.interactable);
        S.VSyncDropdown.value = 1;
        Assert.Equal(1, QualitySettings.vSyncCount);
        Host.Frame();
        // Turning vSync on disables the frame rate dropdown after a frame.
        Assert.False(S.FRDropdown.interactable);
        S.MusicVolume.value = 40;
        // Music volume goes both to the sound engine's music RTPC and to PlayerPrefs.
        Assert.Equal(40f, AkSoundEngine.RTPCs["music"]);
        Assert.Equal(40f, PlayerPrefs.GetFloat("music"));
        S.CombatToggle.isOn = true;
        Assert.Equal(1, PlayerPrefs.GetInt("CombatUI"));
        S.CombatToggle.isOn = false;
        Assert.Equal(0, PlayerPrefs.GetInt("CombatUI"));
        S.CombatToggle.isOn = true;
        // The next launch restores every setting.
        Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
        QualitySettings.SetQualityLevel(0); QualitySettings.vSyncCount = 0; Application.targetFrameRate = 60;
        AkSoundEngine.Reset();
        // Resetting the sound engine and the host, then loading scene 0, acts as a new launch, so
        // everything below must come from PlayerPrefs.
        Host.Reset(); Host.LoadScene(0); Host.Frames(2);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        Assert.Equal(FullScreenMode.MaximizedWindow, Screen.fullScreenMode);
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(40f, AkSoundEngine.RTPCs["music"]);
        // The options menu shows the stored choices once opened.
        Assert.True(S.OptionsButton.Click());
        Host.Frame();
        Assert.Equal(40f, S.MusicVolume.value);
        // The values are in order quality, window, resolution, frame rate and vSync. The window
        // dropdown now shows 3, the stored Window Mode, rather than the 2 assigned earlier.
        Assert.Equal(new[] { 2, 3, 0, 4, 1 }, new[] { S.QualityDropdown.value, S.WindowDropdown.value, S.ResolutionDropdown.value, S.FRDropdown.value, S.VSyncDropdown.value });
        Assert.False(S.FRDropdown.interactable);
        Assert.True(S.CombatToggle.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("CombatUI"));
    }

    [Fact]
    public void T6_HudQuestionOnceAndDarkModeMessages()
    {
        Harness.Title();
        Assert.True(S.HudQ.activeSelf);
        // The HUD question shows on a first start. Its third button stores HUD 2 and fades the
        // question out, and a restart then skips it.
        Assert.True(S.HudButtons[2].Click());
        Assert.Equal(2, PlayerPrefs.GetInt("HUD"));
        Assert.Contains("FadeOut", S.HudQ.GetComponent<Animator>().Triggers);
        Restart();
        Assert.False(S.HudQ.activeSelf);
        // The title shows once the HUD question and the auto-save notice are closed.
        Assert.DoesNotContain("show", S.NgpTitle.GetComponent<Animator>().Triggers);
        // The auto-save notice's first child closes it, and one frame later the title gets its
        // show trigger.
        Assert.True(S.AutoNotice.transform.GetChild(0).GetComponent<Button>().Click());
        Host.Frame();
        Assert.Contains("show", S.NgpTitle.GetComponent<Animator>().Triggers);
        Assert.True(S.OptionsButton.Click());
        Host.Frame();
        Assert.Equal(2, S.HUDDropdown.value);
        var text = S.DarkModeText.GetComponent<TextMeshProUGUI>();
        var seen = new System.Collections.Generic.List<string>();
        // Four clicks give three messages in turn; the fourth repeats the first, which starts with
        // Sorry.
        for (int i = 0; i < 4; i++) { Assert.True(S.DarkModeButton.Click()); seen.Add(text.text); }
        Assert.Equal(3, seen.Distinct().Count());
        Assert.Equal(seen[0], seen[3]);
        Assert.StartsWith("Sorry", seen[0]);
        Assert.True(S.DarkModeText.activeSelf);
        // Waiting 4.1 seconds hides the message again.
        Host.Seconds(4.1f);
        Assert.False(S.DarkModeText.activeSelf);
    }

    [Fact]
    public void T7_CancelReturnsToMainUnlessBusy()
    {
        Harness.Title();
        Save(1, 3, 0, 0, false);
        // Counts the menu_main posts beforehand, so the check below can require exactly one more
        // post on returning to the main panel.
        int music = AkSoundEngine.Posted.Count(p => p.name == "menu_main");
        Assert.True(S.OptionsButton.Click());
        Press("Cancel");
        Assert.True(S.MainMenuPanel.activeSelf);
        Assert.False(S.OptionsMenu.activeSelf);
        Assert.Equal(music + 1, AkSoundEngine.Posted.Count(p => p.name == "menu_main"));
        // An open dropdown keeps the menu until its list has closed.
        Assert.True(S.OptionsButton.Click());
        // While a dropdown list is open, Cancel is left to the list and the options menu stays.
        S.QualityDropdown.Show();
        Host.Frame();
        Press("Cancel");
        Assert.True(S.OptionsMenu.activeSelf);
        S.QualityDropdown.Hide();
        Host.Frame();
        Press("Cancel");
        Assert.False(S.OptionsMenu.activeSelf);
        // So does a pick from the list; one frame after it closes, Cancel leaves.
        Assert.True(S.OptionsButton.Click());
        S.QualityDropdown.Show();
        Host.Frame();
        // Turning on the content's child 2 picks value 1 and closes the list.
        S.QualityDropdown.transform.Find("Dropdown List/Viewport/Content").GetChild(2).GetComponent<Toggle>().isOn = true;
        Assert.Equal(1, S.QualityDropdown.value);
        Host.Frame();
        Press("Cancel");
        Assert.False(S.OptionsMenu.activeSelf);
        // An open modal takes the first Cancel and returns focus to the first pickable slot.
        Assert.True(S.LoadButton.Click());
        Host.Frame();
        Assert.True(S.DeleteButtons[0].Click());
        Press("Cancel");
        Assert.False(S.DeleteModal.gameObject.activeSelf);
        Assert.True(S.LoadMenu.activeSelf);
        Assert.Same(S.LoadSlots[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Press("Cancel");
        Assert.True(S.MainMenuPanel.activeSelf);
        // A selected list holds Cancel once, moving focus to its back button.
        Assert.True(S.AchievementsButton.Click());
        var list = S.AchievementsMenu.transform.Find("AchievementsList").gameObject;
        EventSystem.current.SetSelectedGameObject(list);
        Host.Frame();
        Press("Cancel");
        Assert.True(S.AchievementsMenu.activeSelf);
        Assert.Equal("Back", EventSystem.current.currentSelectedGameObject.name);
        Press("Cancel");
        Assert.True(S.MainMenuPanel.activeSelf);
    }

    [Fact]
    public void T7_SelectionFixerHoverAndSelectOnEnable()
    {
        Harness.Title();
        Save(1, 3, 0, 0, false);
        Host.Frame();
        // After startup nothing is selected until axis input arrives; one step down selects New
        // Game.
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Input.SetAxis("Vertical", -1); Host.Frame(); Input.SetAxis("Vertical", 0);
        Assert.Same(S.NewGameButton.gameObject, EventSystem.current.currentSelectedGameObject);
        EventSystem.current.SetSelectedGameObject(S.LoadButton.gameObject);
        Host.Frame();
        // A cleared selection is restored to the last selected button, here Load, on the next
        // frame.
        EventSystem.current.SetSelectedGameObject(null);
        Host.Frame();
        Assert.Same(S.LoadButton.gameObject, EventSystem.current.currentSelectedGameObject);
        // A pointer-opened menu keeps the stale selection until axis input moves to its default entry.
        Input.mousePosition = new Vector3(5, 5, 0); Host.Frame();
        var data = new PointerEventData(EventSystem.current);
        S.LoadButton.GetComponent<SelectGameObjectFixer>().OnPointerDown(data);
        Assert.True(S.LoadButton.Click());
        Host.Frame();
        Assert.Same(S.LoadButton.gameObject, EventSystem.current.currentSelectedGameObject);
        // One horizontal step, then a frame, moves focus to the first load slot.
        Input.SetAxis("Horizontal", 1); Host.Frame(); Input.SetAxis("Horizontal", 0); Host.Frame();
        Assert.Same(S.LoadSlots[0].gameObject, EventSystem.current.currentSelectedGameObject);
        // Hover selects only interactable buttons; leaving a menu button drops the selection.
        var empty = S.LoadSlots[1].gameObject;
        // Slot 2 is empty and not interactable, so hover neither selects it nor reaches its
        // TriggerOverride, and its text stays gray.
        empty.GetComponent<SelectGameObjectFixer>().OnPointerEnter(data);
        empty.GetComponent<TriggerOverride>().OnPointerEnter(data);
        Assert.Same(S.LoadSlots[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Null(empty.GetComponent<TriggerOverride>().lastEvent);
        Assert.Equal(Color.gray, empty.transform.GetChild(0).GetComponent<TextMeshProUGUI>().color);
        S.LoadSlots[0].GetComponent<TriggerOverride>().OnPointerEnter(data);
        Assert.Same(data, S.LoadSlots[0].GetComponent<TriggerOverride>().lastEvent);
        // Once slot 3 is made interactable, hover selects it.
        S.LoadSlots[2].interactable = true;
        S.LoadSlots[2].GetComponent<SelectGameObjectFixer>().OnPointerEnter(data);
        Assert.Same(S.LoadSlots[2].gameObject, EventSystem.current.currentSelectedGameObject);
        // Leaving Exit clears the selection even though Exit was not the selected button.
        S.ExitButton.GetComponent<ButtonHoverFix>().OnPointerExit(data);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        // Leaving a button's state clears a leftover Highlighted trigger.
        var anim = S.ExitButton.GetComponent<Animator>();
        anim.SetTrigger("Highlighted");
        // ExitState stands for the animator leaving its state; a Highlighted trigger set before
        // that must not remain afterwards.
        anim.ExitState();
        Assert.DoesNotContain("Highlighted", anim.Triggers);
        // With a controller in use, an opened notice takes the focus.
        Input.SetAxis("Vertical", 1); Host.Frame(); Input.SetAxis("Vertical", 0);
        S.MissingDLC.SetActive(true);
        Assert.Same(S.MissingDLC.transform.GetChild(0).gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void T7_DropdownHelpersFollowTheOpenList()
    {
        Harness.Title();
        Assert.True(S.OptionsButton.Click());
        var dd = S.FRDropdown;
        // Selecting the frame rate dropdown turns its highlight yellow.
        EventSystem.current.SetSelectedGameObject(dd.gameObject);
        Host.Frame();
        Assert.Equal(Color.yellow, dd.colors.highlightedColor);
        // A Vertical press opens the list, which becomes a fourth child, and moves focus to the
        // item for 60. One frame later the highlight returns to white.
        Input.Press("Vertical"); Host.Frame(); Input.Release("Vertical"); Host.Frame();
        Assert.Equal(4, dd.transform.childCount);
        Assert.Equal("Item 1: 60", EventSystem.current.currentSelectedGameObject.name);
        Host.Frame();
        Assert.Equal(Color.white, dd.colors.highlightedColor);
        var bar = dd.transform.Find("Dropdown List/Scrollbar").GetComponent<Scrollbar>();
        // The scrollbar follows the selected item: 0.75 for item 1, and 0.25 after moving to
        // content child 4.
        Assert.Equal(0.75f, bar.value);
        var content = EventSystem.current.currentSelectedGameObject.transform.parent;
        EventSystem.current.SetSelectedGameObject(content.GetChild(4).gameObject);
        Host.Frame();
        Assert.Equal(0.25f, bar.value);
        // The pointer over the list leaves the scrollbar to it.
        EventSystem.PointerOver.Add(content.gameObject);
        EventSystem.current.SetSelectedGameObject(content.GetChild(1).gameObject);
        Host.Frame();
        EventSystem.PointerOver.Clear();
        Assert.Equal(0.25f, bar.value);
    }

    [Fact]
    public void T8_AchievementIconsAndExit()
    {
        Harness.Title();
        // Slot 1 holds 21 achievement names, one of which is just !.
        Save(1, 3, 0, 0, false, "Environment Skipper", "!", "Farewell to a Legend", "Anticlimactic", "Triple Digits", "No More Distractions",
            "Priorities", "Quintessential", "The True Experience", "Perfect Relationships", "What A View", "Legendary", "Impossible Odds",
            "Jump Quest Master", "Mask Collector", "The Best Animals", "For The Grind", "Power Creep", "Exploitable", "Master of Loading Screens", "Counterfeit Decisions");
        Assert.True(S.LoadButton.Click());
        // The load menu is opened, left and opened again; finding 21 icons afterwards shows that
        // rebuilding the slots does not add icons twice.
        Press("Cancel");
        Assert.True(S.LoadButton.Click());
        var icons = S.LoadSlots[0].transform.Find("chievos");
        Assert.Equal(21, icons.childCount);
        // Each known name has its own icon.
        Assert.Equal(20, icons.Cast<Transform>().Select(c => c.GetComponent<Image>().sprite).Where(x => x != null).Distinct().Count());
        Assert.Equal("fasttravel", icons.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("lore", icons.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Equal("anti", icons.GetChild(2).GetComponent<Image>().sprite.name);   // a later one, without the DLC
        Press("Cancel");
        // Exit quits the application; isQuitting stays false until then.
        Assert.False(Application.isQuitting);
        Assert.True(S.ExitButton.Click());
        Assert.True(Application.isQuitting);
    }
}
