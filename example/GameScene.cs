using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>The game scene's objects and the field links that its scripts read.</summary>
public partial class GameScene
{
    public static GameScene Current;

    // The core that the other parts of the scene link to.
    public GameObject Player, MainCamera, UIManagerGO, PickUpManagerGO, HUDCanvas;
    public EventSystem EventSystem;

    public static void Build()
    {
        var s = Current = new GameScene();
        s.BuildCore();
        s.BuildDungeons();
    }

    void BuildCore()
    {
        var es = new GameObject("EventSystem");
        EventSystem = es.AddComponent<EventSystem>();
        EventSystem.current = EventSystem;
        es.AddComponent<WasClickedChecker>();
    }

    /// <summary>A child object under parent; UI objects get a RectTransform.</summary>
    public static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
