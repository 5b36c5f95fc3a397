/*
 * Spawns and retires overworld enemy groups. The cooldown counts down only while the player is
 * outside a dungeon, moving, and allowed to move. At zero, three enemies spawn around the player
 * as children of this object and stay for timer seconds. The group ends when that time runs out or
 * movement is frozen, and every ending rolls a new cooldown. An enemy that touches the player
 * calls GoToDungeon, which saves the position and starts the dungeon transition.
 */
using UnityEngine;

public class EncounterController : MonoBehaviour
{
    public float timer = 20;
    public GameObject player;
    public GameObject beastPF;
    public GameObject slimePF;
    public GameObject DungeonWrap;
    public GameObject PickUpManagerGO;
    public float cooldownMin;
    public float cooldownMax;
    public bool activeEncounter;

    private float t;
    private float cooldownT;
    private DungeonController dungeonController;
    private PlayerController playerController;
    private PickUpManager pickUpManager;

    private void Awake()
    {
        dungeonController = DungeonWrap.GetComponent<DungeonController>();
        playerController = player.GetComponent<PlayerController>();
        pickUpManager = PickUpManagerGO.GetComponent<PickUpManager>();
    }

    private void Start()
    {
        cooldownT = Random.Range(cooldownMin, cooldownMax);
    }

    private void Update()
    {
        if(activeEncounter)
        {
            // DungeonController.TransitionToDungeon turns movement off, so any transition clears
            // roaming enemies.
            if(!pickUpManager.movement)
            {
                EndEncounters();
            }
            t -= Time.deltaTime;
            if(t <= 0)
            {
                EndEncounters();
            }
        } else if(!dungeonController.dungeonActive && playerController.moving && pickUpManager.movement)
        {
            cooldownT -= Time.deltaTime;
            if(cooldownT <= 0)
            {
                SpawnEncounters();
            }
        }
    }

    public void SpawnEncounters()
    {
        GameObject prefab = null;
        for(int i = 0; i < 3; i++)
        {
            float enemyType = Random.Range(0.0f, 1.0f);
            if(enemyType < 0.50)
            {
                prefab = beastPF;
            } else
            {
                prefab = slimePF;
            }

            float x = 0;
            float y = 0;

            switch(i)
            {
                // Slot 0 lands 1.5–4 units above the player and within ±4 horizontally. Slots 1
                // and 2 land 1.5–4 units below, 1–8 units to the left and right respectively.
                case 0:
                    x = player.transform.position.x + Random.Range(-4f, 4f);
                    y = player.transform.position.y + Random.Range(1.5f, 4f);
                    break;
                case 1:
                    x = player.transform.position.x + Random.Range(-1f, -8f);
                    y = player.transform.position.y + Random.Range(-1.5f, -4f);
                    break;
                case 2:
                    x = player.transform.position.x + Random.Range(1f, 8f);
                    y = player.transform.position.y + Random.Range(-1.5f, -4f);
                    break;
                default:
                    break;
            }

            Vector3 pos = new Vector3(x, y, 0);
            // Parenting to this transform lets EndEncounters find the enemies, and lets
            // RandomEncounter reach this controller through transform.parent.
            GameObject spawnedObject = Instantiate(prefab, pos, Quaternion.identity, transform);
            RandomEncounter re = spawnedObject.GetComponent<RandomEncounter>();
            re.player = player;
            re.StartEncounter();
        }

        t = timer;
        activeEncounter = true;
    }

    public void EndEncounters()
    {
        foreach (Transform enemy in transform)
        {
            // StopEncounter destroys each enemy.
            enemy.gameObject.GetComponent<RandomEncounter>().StopEncounter();
        }
        activeEncounter = false;
        cooldownT = Random.Range(cooldownMin, cooldownMax);
    }

    public void GoToDungeon(Difficulty d = Difficulty.Easy)
    {
        EndEncounters();
        // DungeonController.MovePlayer restores this position when the player leaves the dungeon.
        GameControl.control.PlayerX = player.transform.position.x;
        GameControl.control.PlayerY = player.transform.position.y;
        GameControl.control.Save(true);
        // The difficulty is set before the transition so MovePlayerToDungeon picks from the
        // matching pool and plays the matching music.
        dungeonController.currentDifficulty = d;
        dungeonController.TransitionToDungeon();
    }
}
