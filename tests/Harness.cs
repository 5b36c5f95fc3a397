using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: its own data folders, the example's scenes registered, a seeded
/// Random and empty sound and Steam state.
/// </summary>
public static class Harness
{
    public static string Dir;

    public static void Fresh()
    {
        Host.Reset();
        AkSoundEngine.Reset();
        Steamworks.SteamUserStats.Unlocked.Clear();
        Debug.Quiet = true;
        Debug.Logged.Clear();
        Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.dataPath = Path.Combine(Dir, "Data");
        Application.persistentDataPath = Path.Combine(Dir, "Persistent");
        Directory.CreateDirectory(Application.dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        UnityEngine.Random.InitState(1);
        Scenes.Register();
    }

    /// <summary>Starts the game as the engine does: the title scene, then a few frames.</summary>
    public static void Title()
    {
        Fresh();
        Host.LoadScene(0);
        Host.Frames(2);
    }

    /// <summary>A new game in the slot, loaded into the game scene the way the title loads it; unless
    /// the test plays it, the intro's closing event follows.</summary>
    public static void NewGame(int slot = 1, bool endIntro = true)
    {
        Title();
        GameControl.control.NewGame(slot);
        LevelManager.lm.LoadToLevel(slot, 1);
        Host.Seconds(1.5f);
        if (endIntro) Host.AnimationEvent(GameScene.Current.Player, "EndIntro");
    }

    /// <summary>Puts both DLC files in place; only tests may do this.</summary>
    public static void PlaceDlc(string dlcScenePath = "Assets/DLC/Grat.unity")
    {
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "DLC"));
        File.WriteAllText(Path.Combine(Application.dataPath, "DLC", "grat_scene"), "scene: " + dlcScenePath + "\n");
        // The content bundle names the sprites that the achievements take from it.
        File.WriteAllLines(Path.Combine(Application.dataPath, "DLC", "grat"), new[] { "chievos_dungeon", "chievos_mimic", "chievos_att", "chievos_500", "chievos_wyrm", "chievo_smiley" });
        Host.RegisterScene(2, dlcScenePath, GameScene.Build);
    }
}
