/*
 * Moves the player into and out of dungeons. TransitionToDungeon freezes movement and starts the
 * transition animation. MovePlayer, reached through MoveToDungeonTrigger, then either enters or
 * leaves, depending on dungeonActive. Entering picks a spawner, builds the dungeon and starts the
 * music. Leaving restores the saved overworld position, clears the dungeon's enemies and stops the
 * music. Both paths turn movement back on, and FastTravelController gets a copy of dungeonActive.
 */
using UnityEngine;

public class DungeonController : MonoBehaviour
{
    public GameObject dungeonSpawnerGO;
    public GameObject[] dungeons;
    public GameObject[] easyDungeons;
    public GameObject[] hardDungeons;
    public GameObject player;
    public GameObject PickUpManagerGO;
    public GameObject fastTravelGO;

    public Animator anim;
    public bool dungeonActive;

    public Difficulty currentDifficulty;

    /// <summary>
    /// -1 picks a random dungeon from the current difficulty's pool; any other value indexes
    /// dungeons directly.
    /// </summary>
    public int SpecificDungeon = -1;

    private PickUpManager pickUpManager;
    private PlayerController playerController;
    private EnviromentSoundController ESC;
    private FastTravelController fastTravelController;


    private void Awake()
    {
        pickUpManager = PickUpManagerGO.GetComponent<PickUpManager>();
        playerController = player.GetComponent<PlayerController>();
        ESC = player.GetComponent<EnviromentSoundController>();
        fastTravelController = fastTravelGO.GetComponent<FastTravelController>();
    }

    public void TransitionToDungeon()
    {
        // Movement stays off until MovePlayer turns it back on. While it is off,
        // EncounterController also ends its roaming encounters.
        pickUpManager.movement = false;
        anim.SetTrigger("TransitionToDungeon");
        
    }

    public void MovePlayer()
    {
        if (!dungeonActive)
        {
            MovePlayerToDungeon(SpecificDungeon);
            playerController.ChangeToDungeon();
            ESC.PlayDungeonMusic(currentDifficulty);
        } else
        {
            // This is the overworld position that EncounterController.GoToDungeon saved before the
            // transition.
            player.transform.position = new Vector3(GameControl.control.PlayerX, GameControl.control.PlayerY);
            // dungeonSpawnerGO still holds the spawner chosen on entry, so that dungeon's enemies
            // are the ones cleared.
            dungeonSpawnerGO.GetComponent<DungeonSpawner>().ResetDungeon();
            dungeonActive = false;
            fastTravelController.dungeonActive = dungeonActive;
            playerController.ChangeOutOfDungeon();
            ESC.StopDungeonMusic();
        }

        pickUpManager.movement = true;
    }

    private void MovePlayerToDungeon(int i = -1)
    {
        if (i == -1)
        {
            // Every difficulty other than Easy draws from the hard pool.
            if (currentDifficulty == Difficulty.Easy)
            {
                // The integer Random.Range excludes its upper bound, so index runs from 0 to
                // Length-1.
                int index = Random.Range(0, easyDungeons.Length);
                dungeonSpawnerGO = easyDungeons[index];
            }
            else
            {
                int index = Random.Range(0, hardDungeons.Length);
                dungeonSpawnerGO = hardDungeons[index];
            }
        } else
        {
            dungeonSpawnerGO = dungeons[i];
        }

        dungeonSpawnerGO.GetComponent<DungeonSpawner>().InitiateDungeon();

        dungeonActive = true;
        fastTravelController.dungeonActive = dungeonActive;
    }
}
