/*
 * Sits on a root object of the title scene and, like GameControl, survives scene loads as the one
 * instance reached through lm; a later copy, such as the one in a reloaded title scene, destroys
 * itself. Its first child is a canvas whose first child is the fade panel (FadeAnim, triggers
 * "FadeOut" and "FadeIn") and whose second child is the saving indicator that GameControl.Save
 * turns on and SavingTimerController hides again. It also tracks whether the menus are driven by
 * keyboard or controller and remembers the last selected UI object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager lm;

    public bool ControllerBeingUsed;
    public GameObject PreviouslySelectedGO;
    public string dlcPath;

    public int GameScene = 1; // build index of the main map
    public Animator FadeAnim;
    public float FadeTime = 1f;

    private Vector3 lastMouse;
    private bool loading;
    private int loadingFile;

    void Awake()
    {
        if (lm == null)
        {
            DontDestroyOnLoad(gameObject);
            lm = this;
        }
        else if (lm != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        lastMouse = Input.mousePosition;
    }

    void Update()
    {
        // A copy waiting for its Destroy leaves the shared state alone.
        if (lm != this)
        {
            return;
        }

        if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("cVertical") != 0 || Input.GetAxisRaw("cHorizontal") != 0 || Input.GetButtonDown("Cancel"))
        {
            ControllerBeingUsed = true;
        }

        Vector3 mouse = Input.mousePosition;
        if (mouse.x != lastMouse.x || mouse.y != lastMouse.y)
        {
            ControllerBeingUsed = false;
        }
        lastMouse = mouse;

        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            PreviouslySelectedGO = EventSystem.current.currentSelectedGameObject;
        }
    }

    /// <summary>
    /// Mode 1 loads the main map and mode 2 (New Game Plus) the DLC map at dlcPath, then loads the
    /// save slot into the new scene and starts the play clock.
    /// </summary>
    public void LoadToLevel(int file, int mode)
    {
        if (!loading)
        {
            StartCoroutine(LoadingLevel(file, mode));
        }
    }

    public void FadeToLevel(int level)
    {
        // The title stops the play clock at once, so the fade is not counted.
        if (level == 0)
        {
            GameControl.control.MainScene = false;
        }
        if (!loading)
        {
            StartCoroutine(FadingToLevel(level));
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void SaveAndQuit()
    {
        GameControl.control.Save(false);
        Application.Quit();
    }

    IEnumerator LoadingLevel(int file, int mode)
    {
        loading = true;
        GameControl.control.MainScene = false;
        FadeOut();
        // Counted in unscaled time, since a paused game may still have timeScale at 0.
        float t = 0f;
        while (t < FadeTime)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }

        // Read once before the load so the new scene's Awake methods see this slot's data, and
        // again once its objects exist and before their Start methods, to hide collected pickups
        // and unlock their lore before anything else hides a pickup.
        GameControl.control.Load(file);
        loadingFile = file;
        SceneManager.sceneLoaded += LoadIntoScene;
        Time.timeScale = 1f;
        if (mode == 2)
        {
            SceneManager.LoadScene(dlcPath);
        }
        else
        {
            SceneManager.LoadScene(GameScene);
        }
        yield return null;

        GameControl.control.MainScene = true;
        FadeIn();
        loading = false;
    }

    void LoadIntoScene(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= LoadIntoScene;
        GameControl.control.Load(loadingFile);
    }

    IEnumerator FadingToLevel(int level)
    {
        loading = true;
        FadeOut();
        float t = 0f;
        while (t < FadeTime)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        Time.timeScale = 1f;
        SceneManager.LoadScene(level);
        yield return null;
        FadeIn();
        loading = false;
    }

    void FadeOut()
    {
        if (FadeAnim != null)
        {
            FadeAnim.SetTrigger("FadeOut");
        }
    }

    void FadeIn()
    {
        if (FadeAnim != null)
        {
            FadeAnim.SetTrigger("FadeIn");
        }
    }
}
