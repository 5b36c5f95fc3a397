using UnityEngine;

/// <summary>
/// The build settings: the title scene (0) and the game scene (1), each built in code as its scene
/// file would be.
/// </summary>
public static class Scenes
{
    public const string TitlePath = "Assets/Scenes/Title.unity";
    public const string GamePath = "Assets/Scenes/Game.unity";

    public static void Register()
    {
        Host.RegisterScene(0, TitlePath, TitleScene.Build);
        Host.RegisterScene(1, GamePath, GameScene.Build);
    }
}
