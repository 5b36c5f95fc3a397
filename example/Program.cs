using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine's part: register the scenes, load the title, run frames and play the path a new
// player takes, printing what the game's own state shows.
public static class Program
{
    static GameControl GC => GameControl.control;

    public static void Main()
    {
        // Saves and preferences live in a folder of the example's own; no DLC files are placed.
        string data = Path.Combine(AppContext.BaseDirectory, "game-data");
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Application.dataPath = Path.Combine(data, "Data");
        Application.persistentDataPath = Path.Combine(data, "Persistent");
        Directory.CreateDirectory(Application.dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        UnityEngine.Random.InitState(7);
        Debug.Quiet = true;

        Scenes.Register();
        Host.LoadScene(0);
        Host.Frames(2);
        var title = TitleScene.Current;
        Step("Title scene loaded", $"Continue shown: {title.ContinueButton.gameObject.activeSelf}, DLC: {GC.HasDLC}, menu music: {AkSoundEngine.WasPosted("menu_main")}");

        // New game in slot 1: the slot button, the Intro animation and its closing event.
        title.NewGameButton.Click();
        title.NewSlots[0].Click();
        Step("New game in slot 1", $"save written: {GC.FileExists(1)}, Intro playing: {title.Canvas.GetComponent<Animator>().Triggers.Contains("Intro")}");
        Host.AnimationEvent(title.Canvas, "EndScene");
        Host.Seconds(1.5f);
        var game = GameScene.Current;
        Step("Game scene loaded", $"scene {SceneManager.GetActiveScene().buildIndex}, CurrentFile {PlayerPrefs.GetInt("CurrentFile")}, level {GC.Level}, exp {GC.Exp}/{GC.ExpToLevel}, player at {game.Player.transform.position}");

        // The intro: up moves the player along its facing until the clip's closing event.
        var pc = game.Player.GetComponent<PlayerController>();
        Input.SetAxis("Vertical", 1);
        Host.Seconds(1f);
        Input.SetAxis("Vertical", 0);
        Step("Intro playing", $"intro movement: {pc.IntroMvmt}, player at {game.Player.transform.position}");
        Host.AnimationEvent(game.Player, "EndIntro");
        Host.Frame();
        Step("Intro ended", $"intro movement: {pc.IntroMvmt}, intro over: {GC.intro}, player at {game.Player.transform.position}, camera at {game.MainCamera.transform.position}");

        // The forest around the start point: its name, then the music once the timer runs out.
        Host.TriggerEnter(game.Player, game.Enviroments["forest"]);
        Step("Entered the forest", $"region name shown: {game.PopUpGO.activeSelf} ({game.PopUpText.text}), forest ambience: {AkSoundEngine.WasPosted("forest")}");
        Host.Seconds(10f);
        Step("Waited in the forest", $"region music posted: {AkSoundEngine.WasPosted("music")}");

        // Walk right for a second.
        Input.SetAxis("Horizontal", 1);
        Host.Seconds(1f);
        Input.SetAxis("Horizontal", 0);
        Host.Frames(2);
        Step("Walked right", $"player at {game.Player.transform.position}, camera at {game.MainCamera.transform.position}, play time {GC.PlayTime:F1} s");

        // Walk onto a pickup and answer its arrows.
        string item = "Frog";
        Host.TriggerEnter(game.Player, game.PickUps[item]);
        Host.Frame();
        var arrows = Arrows(game);
        Step("Arrow challenge for " + item, "arrows: " + string.Join(" ", arrows.Select(a => "URDL"[a])));
        foreach (int a in arrows) Answer(a);
        Host.Seconds(0.5f);
        var notices = game.NotifyPanel.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).Where(t => t.Length > 0);
        Step(item + " collected", $"collected: [{string.Join(", ", GC.collected)}], Herptiles {GC.HerptilesC}, Forest {GC.ForestC}, completion {GC.PercentCompletion}%, exp {GC.Exp}, " +
            $"lore unlocked: {game.LoreEntries[item].GetComponent<LoreController>().unlocked}, notices: [{string.Join(", ", notices)}]");
        Vector3 savedAt = game.Player.transform.position;
        Step("Saved", $"slot 1 holds {GC.ViewFileInfo(1).PercentCompletion}% at level {GC.ViewFileInfo(1).Level}, player at {savedAt}, saving indicator shown: {LevelManager.lm.transform.GetChild(0).GetChild(1).gameObject.activeSelf}");

        // Pause, the System tab, and quit to the title.
        Input.Press("Pause");
        Host.Frame();
        Input.Release("Pause");
        Host.Frame();
        game.HeaderButtons[4].Click();
        Host.Frame();
        Step("Paused", $"timeScale {Time.timeScale}, system menu open: {game.SystemMenu.activeSelf}");
        game.QuitToTitleButton.Click();
        Host.Seconds(1.5f);
        title = TitleScene.Current;
        Step("Back at the title", $"scene {SceneManager.GetActiveScene().buildIndex}, play clock running: {GC.MainScene}");

        // The Load menu's summary of slot 1.
        title.LoadButton.Click();
        Host.Frame();
        var slot = title.LoadSlots[0].transform;
        string Text(string child) => slot.Find(child).GetComponent<TextMeshProUGUI>().text;
        Step("Load menu, slot 1", $"{Text("title")} {Text("level")} {Text("time")} {Text("percent")}");
        Step("Load menu, slot 2", TitleLoadSlot(title, 1));
        Input.Press("Cancel");
        Host.Frame();
        Input.Release("Cancel");
        Host.Frame();

        // Continue loads the current file again.
        Step("Continue", $"shown: {title.ContinueButton.gameObject.activeSelf}");
        title.ContinueButton.Click();
        Host.Seconds(1.5f);
        game = GameScene.Current;
        Step("Game scene loaded again", $"scene {SceneManager.GetActiveScene().buildIndex}, level {GC.Level}, collected [{string.Join(", ", GC.collected)}], {item} hidden: {!game.PickUps[item].activeSelf}, player at {game.Player.transform.position} (saved at {savedAt}), camera at {game.MainCamera.transform.position}");

        int errors = Debug.Logged.Count(l => l.StartsWith("[error]"));
        Console.WriteLine(errors == 0 ? "Done: no errors logged." : "Done: " + errors + " errors logged:\n" + string.Join("\n", Debug.Logged.Where(l => l.StartsWith("[error]"))));
    }

    static string TitleLoadSlot(TitleScene title, int i) => title.LoadSlots[i].transform.Find("title").GetComponent<TextMeshProUGUI>().text + (title.LoadSlots[i].interactable ? "" : " (can't be picked)");

    static void Step(string what, string result) => Console.WriteLine($"* {what}: {result}");

    /// <summary>The arrows shown, as the challenge's codes: 0 up, 1 right, 2 down, 3 left.</summary>
    static int[] Arrows(GameScene game) => game.ArrowPanel.transform.Cast<Transform>()
        .Select(t => (7 - Mathf.RoundToInt(t.eulerAngles.z / 90f) % 4) % 4).ToArray();

    /// <summary>One answer: the stick held for a frame, then let go.</summary>
    static void Answer(int code)
    {
        string axis = code % 2 == 0 ? "Vertical" : "Horizontal";
        Input.SetAxis(axis, code < 2 ? 1 : -1);
        Host.Frame();
        Input.SetAxis(axis, 0);
        Host.Frame();
    }
}
