using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>The title scene's objects and the field links that its scripts read.</summary>
public partial class TitleScene
{
    public static TitleScene Current;

    public GameControl GameControl;
    public LevelManager LevelManager;
    public GameObject SavingIndicator;
    public EventSystem EventSystem;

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
        var canvas = Child("LevelManagerCanvas", lm, true);
        var fade = Child("Fade", canvas, true);
        LevelManager.FadeAnim = fade.AddComponent<Animator>();
        SavingIndicator = Child("SavingIndicator", canvas, true);
        SavingIndicator.AddComponent<SavingTimerController>();
        Child("SavingIcon", SavingIndicator, true).AddComponent<SavingTimerTwo>();
        SavingIndicator.SetActive(false);

        var es = new GameObject("EventSystem");
        EventSystem = es.AddComponent<EventSystem>();
        EventSystem.current = EventSystem;
        es.AddComponent<WasClickedChecker>();
    }

    /// <summary>The title canvas and its menus.</summary>
    void BuildMenus()
    {
    }

    /// <summary>A child object under parent; UI objects get a RectTransform.</summary>
    public static GameObject Child(string name, GameObject parent, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
