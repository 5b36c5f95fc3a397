using System;
using System.IO;
using UnityEngine;

// The engine's part: register the scenes, load the title, run frames and play as a new player.
public static class Program
{
    public static void Main()
    {
        string data = Path.Combine(AppContext.BaseDirectory, "game-data");
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Application.dataPath = Path.Combine(data, "Data");
        Application.persistentDataPath = Path.Combine(data, "Persistent");
        Directory.CreateDirectory(Application.dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frames(2);
        Console.WriteLine("Title scene loaded");
    }
}
