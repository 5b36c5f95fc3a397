/*
 * Checks GameControl's slot files from the title scene. Each test starts from Harness.Title with
 * an empty persistent folder. It creates a slot with NewGame, makes it current with Load, edits
 * GameControl's public fields and writes them with Save(false), then reads them back through Load
 * or ViewFileInfo. PickUp builds the scene objects that Load walks to restore collected pickups
 * and lore state. SlotPath lets tests inspect, compare or plant the raw files directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>S1: the save slots, through the title scene's GameControl.</summary>
public class SaveTests
{
    /// <summary>
    /// Path the asserts expect for a slot; for example, slot 3 under the persistent folder is
    /// savegame3.dat. The file checks below hold only if GameControl writes to this same name.
    /// </summary>
    static string SlotPath(int slot) => Application.persistentDataPath + "/savegame" + slot + ".dat";

    /// <summary>A pickup under category and wrap objects, with its region and lore entry.</summary>
    static GameObject PickUp(string name, Region region, string category = "Beacons", string wrap = "PickUps")
    {
        GameObject pickUp = null;
        Host.Build(() =>
        {
            // Category and wrap objects are looked up by name, so later calls reuse the ones the
            // first call made. Only a category that has no parent is moved under the wrap object.
            var parent = GameObject.Find(category) ?? new GameObject(category);
            if (parent.transform.parent == null) parent.transform.SetParent((GameObject.Find(wrap) ?? new GameObject(wrap)).transform);
            pickUp = new GameObject(name) { tag = "PickUp" };
            pickUp.transform.SetParent(parent.transform);
            pickUp.AddComponent<PickUpRegion>().region = region;
            // The lore entry is a separate UI object named like the pickup. LoreInteraction.lore
            // is the link the test follows to reach its LoreController and check unlocked and
            // read.
            var entry = new GameObject(name, typeof(RectTransform));
            entry.AddComponent<Button>();
            entry.AddComponent<LoreText>();
            var lore = entry.AddComponent<LoreController>();
            lore.Label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            lore.LoreBody = new GameObject("Body").AddComponent<TextMeshProUGUI>();
            pickUp.AddComponent<LoreInteraction>().lore = entry;
        });
        return pickUp;
    }

    [Fact]
    public void NewGameSaveAndLoadRoundTripAndRebuildTheScene()
    {
        Harness.Title();
        var gc = GameControl.control;
        // NewGame writes slot 2, and Load makes it current and fills the fields, so the asserts
        // that follow are what a fresh save holds.
        gc.NewGame(2);
        gc.Load(2);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentFile"));
        Assert.Equal((1, 0, 100, 4, 1), (gc.Level, gc.Exp, gc.ExpToLevel, gc.ChallengeLevel, gc.Attack));
        Assert.Equal((70.11f, 15.98f, 1f), (gc.PlayerX, gc.PlayerY, gc.ExpBoostMultiplier));
        Assert.Empty(gc.collected);
        Assert.False(gc.NewGamePlus || gc.intro);

        // Only the Forest and City pickups are named in collected below, so the Desert one is
        // expected to stay active.
        var forest = PickUp("Old Beacon", Region.Forest);
        var city = PickUp("Tower Beacon", Region.City);
        var waiting = PickUp("Far Beacon", Region.Desert);
        // Gone Beacon has no object in the scene, so the round trip must keep a collected name
        // that matches nothing.
        gc.collected.AddRange(new[] { "Old Beacon", "Tower Beacon", "Gone Beacon" });
        gc.LoreViewed.Add("Tower Beacon");
        gc.Level = 7; gc.Exp = 4321; gc.BeaconsC = 3; gc.ForestC = 9; gc.Skin = "b"; gc.PlayTime = 77.5f;
        gc.Achievements.Add("Exploitable");
        gc.Save(false);

        // Overwrites the fields before loading, so the asserts below can only pass if Load took
        // the values from the file.
        gc.Level = 1; gc.BeaconsC = 0; gc.Skin = null; gc.collected = new List<string>();
        gc.Load(2);
        Assert.Equal((7, 4321, 3, "b", 77.5f), (gc.Level, gc.Exp, gc.BeaconsC, gc.Skin, gc.PlayTime));
        Assert.Equal(new[] { "Old Beacon", "Tower Beacon", "Gone Beacon" }, gc.collected);
        Assert.Equal(new[] { "Exploitable" }, gc.Achievements);
        // Region counts come from the pickups present, not from the file.
        Assert.Equal((1, 1, 0), (gc.ForestC, gc.CityC, gc.DesertC));
        Assert.False(forest.activeSelf);
        Assert.False(city.activeSelf);
        Assert.True(waiting.activeSelf);
        var forestLore = forest.GetComponent<LoreInteraction>().lore.GetComponent<LoreController>();
        var cityLore = city.GetComponent<LoreInteraction>().lore.GetComponent<LoreController>();
        // Both collected pickups unlock their lore, but only Tower Beacon is in LoreViewed, so
        // only its entry is read.
        Assert.True(forestLore.unlocked && !forestLore.read);
        Assert.True(cityLore.unlocked && cityLore.read);
    }

    [Fact]
    public void SlotsAreGuardedAndSummarised()
    {
        Harness.Title();
        var gc = GameControl.control;
        Assert.False(gc.FileExists(3));
        // An unused slot gives an empty summary rather than failing: null Achievements and Level
        // 0.
        var empty = gc.ViewFileInfo(3);
        Assert.Null(empty.Achievements);
        Assert.Equal(0, empty.Level);

        gc.NewGame(3);
        gc.Load(3);
        gc.Level = 12; gc.PercentCompletion = 40; gc.PlayTime = 3600; gc.NewGamePlus = true;
        gc.Save(false);
        // A taken slot is refused and keeps its save.
        gc.NewGame(3);
        Assert.Contains(Debug.Logged, l => l.StartsWith("[error] File already exists"));
        var info = gc.ViewFileInfo(3);
        Assert.True(gc.FileExists(3));
        Assert.Equal((12, 40, 3600f, true), (info.Level, info.PercentCompletion, info.PlayTime, info.NewGamePlus));

        // ResetGame clears MasksC yet keeps Level, here 12, in memory.
        gc.MasksC = 4; gc.Level = 12;
        gc.ResetGame();
        Assert.Equal((0, 12), (gc.MasksC, gc.Level));

        gc.DeleteGame(3);
        Assert.False(File.Exists(SlotPath(3)));
        // Deleting a slot that is already gone must not throw.
        gc.DeleteGame(3);

        // Without a chosen slot a save writes nothing and only logs an error.
        PlayerPrefs.DeleteKey("CurrentFile");
        gc.Save(false);
        Assert.Contains(Debug.Logged, l => l == "[error] Error determining which file to save to.");
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "savegame*"));
        // Slot 3 was deleted above, so loading it only logs an error.
        gc.Load(3);
        Assert.Contains(Debug.Logged, l => l.StartsWith("[error] File was not found"));
    }

    [Fact]
    public void NewGamePlusKeepsGrowthAndClearsProgress()
    {
        Harness.Title();
        var gc = GameControl.control;
        gc.NewGame(1);
        gc.Load(1);
        gc.Level = 60; gc.Exp = 900000; gc.SkillPoints = 3; gc.TreeTwoSP = 5; gc.Attack = 7; gc.MonstersDefeated = 12;
        gc.SkillsUnlocked.Add("Roll"); gc.Achievements.Add("No More Distractions"); gc.collected.Add("Old Beacon");
        gc.BossesDefeated.Add("Wyrm"); gc.LoreViewed.Add("Old Beacon"); gc.BeaconsC = 8; gc.PercentCompletion = 100; gc.HerptilesC = 4;
        gc.Save(false);

        // Copies slot 1 into slot 2 as a New Game Plus save. HerptilesC is already zero in memory
        // before slot 2 is loaded.
        gc.StartNewGamePlus(1, 2);
        Assert.Equal(0, gc.HerptilesC);
        gc.Load(2);
        Assert.True(gc.NewGamePlus && gc.intro);
        // Level and Exp carry over unchanged, and PrevLevel takes the Exp value, 900000, as a
        // float.
        Assert.Equal((60, 900000, 2130000, 900000f), (gc.Level, gc.Exp, gc.ExpToLevel, gc.PrevLevel));
        Assert.Equal((3, 5, 7, 12), (gc.SkillPoints, gc.TreeTwoSP, gc.Attack, gc.MonstersDefeated));
        Assert.Equal(new[] { "Roll" }, gc.SkillsUnlocked);
        Assert.Equal(new[] { "No More Distractions" }, gc.Achievements);
        Assert.Empty(gc.collected);
        Assert.Empty(gc.BossesDefeated);
        Assert.Empty(gc.LoreViewed);
        Assert.Equal((0, 0), (gc.BeaconsC, gc.PercentCompletion));

        // A taken target or a missing source writes nothing.
        var before = File.ReadAllBytes(SlotPath(2));
        gc.StartNewGamePlus(1, 2);
        Assert.Equal(before, File.ReadAllBytes(SlotPath(2)));
        gc.StartNewGamePlus(3, 4);
        Assert.False(File.Exists(SlotPath(4)));
    }

    [Fact]
    public void SaveFilesHoldingOtherTypesAreRefused()
    {
        Harness.Title();
        // Plants BinaryFormatter files that hold a dictionary instead of a save object in slots 1
        // and 2.
        foreach (int slot in new[] { 1, 2 })
            using (var file = File.Create(SlotPath(slot)))
                new BinaryFormatter().Serialize(file, new Dictionary<string, int> { ["Level"] = 99 });
        // Slot 1 is reported as present even though its contents are not a save.
        Assert.True(GameControl.control.FileExists(1));
        Assert.Throws<SerializationException>(() => GameControl.control.ViewFileInfo(2));
        Assert.Throws<SerializationException>(() => GameControl.control.Load(1));
        // The failed Load leaves CurrentFile unset, so PlayerPrefs still returns its default of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentFile"));
    }
}
