using UnityEngine;

/// <summary>The game scene's objects and the field links that its scripts read.</summary>
public partial class GameScene
{
    public static GameScene Current;

    public static void Build()
    {
        Current = new GameScene();
    }
}
