/*
 * Links a dungeon spawn point to the barrier that DungeonSpawner reactivates there.
 */
using UnityEngine;

public class DungeonBarrier : MonoBehaviour
{
    public GameObject barrier;
}
