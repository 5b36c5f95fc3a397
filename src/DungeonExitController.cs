/*
 * Dungeon exit pad. While the player stays in the trigger, it counts down timer seconds and fills
 * the image from 0 to 1. When the countdown reaches zero it calls TransitionToDungeon. Because
 * dungeonActive is then true, the resulting MovePlayer takes the player back out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonExitController : MonoBehaviour
{
    public GameObject player;
    public GameObject dngController;
    public Image fill;

    private DungeonController dungeonController;

    private bool leaving;
    public float timer = 1.5f;
    private float t;
    private float progress;

    private void Awake()
    {
        dungeonController = dngController.GetComponent<DungeonController>();
    }

    private void Start()
    {
        leaving = false;
        progress = 0;
    }

    private void Update()
    {
        if (leaving)
        {
            //start a timer, transition to dungeon when done
            t -= Time.deltaTime;
            if(t <= 0)
            {
                dungeonController.TransitionToDungeon();
                progress = 1;
                leaving = false;
            } else
            {
                // Example: timer 1.5 with 0.5 seconds left gives a fill of 1 - 0.33 = 0.67.
                progress = 1 - (t / timer);
            }
            fill.fillAmount = progress;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any collider entering resets progress, but the image only redraws while the player is
        // leaving.
        progress = 0;
        if (other.gameObject == player)
        {
            t = timer;
            leaving = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == player)
        {
            // Stepping off early cancels the countdown and empties the fill, so the next entry
            // starts again from the full timer.
            t = timer;
            leaving = false;
        }
        progress = 0;
        fill.fillAmount = progress;
    }
}
