/*
 * Builds and clears a dungeon. InitiateDungeon puts an idle enemy at each child of enemySpawnWrap
 * and raises that spot's barrier, which the enemy is told to remove on death. It then re-shows the
 * chest, possibly turns it into a mimic, and places the player at playerSpawn. ResetDungeon
 * destroys everything under enemyWrap, which is where the spawned enemies are parented. Enemy and
 * mimic health both scale with the player's Attack and Level through RandomHP.
 */
using UnityEngine;

public class DungeonSpawner : MonoBehaviour
{
    public Transform enemySpawnWrap;
    public Transform playerSpawn;
    public Transform player;
    public Transform enemyWrap;
    public GameObject beastPF;
    public GameObject slimePF;
    public GameObject treasure;

    public Difficulty difficulty;

    private TreasureController treasureController;

    private void Awake()
    {
        treasureController = treasure.GetComponent<TreasureController>();
    }

    public void InitiateDungeon()
    {
        SpawnEnemies();
        if(!treasure.activeSelf)
        {
            treasure.SetActive(true);
        }
        float rng = 1;
        // Below 4 Attack rng stays 1, so no mimic can appear. From 4 upward the chest is a mimic
        // about 12% of the time, and a mimic also gives 2 Attack instead of 1.
        if(GameControl.control.Attack > 3)
        {
            rng = Random.Range(0.0f, 1.0f);
        }
        if (rng < 0.12f)
        {
            treasureController.attAmount = 2;
            treasureController.isMimic = true;
            // For a mimic the 1.9–2.4 multiplier replaces the difficulty range, so the difficulty
            // passed here has no effect on the result.
            treasureController.HP = RandomHP(difficulty, true);
        } else
        {
            treasureController.attAmount = 1;
        }
        player.position = playerSpawn.position;
    }

    public void ResetDungeon()
    {
        foreach (Transform enemyT in enemyWrap)
        {
            Destroy(enemyT.gameObject);
        }
    }

    private void SpawnEnemies()
    {
        GameObject prefab = null;

        foreach (Transform spawnPoint in enemySpawnWrap)
        {
            GameObject barrier = spawnPoint.GetComponent<DungeonBarrier>().barrier;
            barrier.SetActive(true);

            float enemyType = Random.Range(0.0f, 1.0f);
            // Roughly an even split between beasts and slimes.
            if (enemyType < 0.50)
            {
                prefab = beastPF;
            }
            else
            {
                prefab = slimePF;
            }

            Vector3 pos = spawnPoint.position;
            GameObject spawnedObject = Instantiate(prefab, pos, Quaternion.identity, enemyWrap);
            RandomEncounter re = spawnedObject.GetComponent<RandomEncounter>();
            re.player = player.gameObject;
            re.destroyBarrierOnDeath = barrier;
            // A non-mover never has its velocity driven, and touching it starts combat in place
            // instead of a dungeon transition.
            re.mover = false;
            // Health uses the enemy prefab's own difficulty, not this spawner's difficulty field.
            re.HP = RandomHP(re.difficulty);
            // idle=true plays the idle animation and leaves the enemy not alive, so it never picks
            // wander directions.
            re.StartEncounter(true);
        }

    }

    private int RandomHP(Difficulty d = Difficulty.Easy, bool mimic = false)
    {
        int hp = 1;
        int playerLevel = 1;
        // Levels below 100 count as 100, so diffPerLv starts at 50. Level 120 gives (1 + 20 ×
        // 0.05) × 50 = 100.
        if(GameControl.control.Level < 100)
        {
            playerLevel = 100;
        } else
        {
            playerLevel = GameControl.control.Level;
        }
        float diffPerLv = (1 + (playerLevel - 100) * 0.05f) * 50f;
        float amount = 1;

        if (d == Difficulty.Easy)
        {
            amount = Random.Range(0.6f, 1.1f);
        }
        else
        {
            amount = Random.Range(0.9f, 1.4f);
        }

        if (mimic)
        {
            amount = Random.Range(1.9f, 2.4f);
        }

        // Example: Attack 10, level 100 and an easy roll of 0.8 give 10 × 50 × 10 × 0.8 = 4000 HP.
        float rollHP = GameControl.control.Attack * diffPerLv * 10 * amount;

        hp = Mathf.RoundToInt(rollHP);

        return hp;
    }
}
