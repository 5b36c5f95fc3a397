/*
 * Parameterless hook forwarding to DungeonController.MovePlayer, which enters or leaves based on
 * dungeonActive.
 */
using UnityEngine;

public class MoveToDungeonTrigger : MonoBehaviour
{
    public GameObject DungeonControllerGO;

    private DungeonController dungeonController;

    private void Awake()
    {
        dungeonController = DungeonControllerGO.GetComponent<DungeonController>();
    }

    public void TriggerMove()
    {
        dungeonController.MovePlayer();
    }
}
