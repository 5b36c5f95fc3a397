using UnityEngine;

/// <summary>The title scene's objects and the field links that its scripts read.</summary>
public partial class TitleScene
{
    public static TitleScene Current;

    public static void Build()
    {
        Current = new TitleScene();
    }
}
