/*
 * Moves the player to a chosen location object unless a dungeon is active; in that case a "can't
 * fast travel" text fades in instead. The game is resumed either way. Before moving, the current
 * ambience and reverb are stopped. A location named "Caves" also resets music, switch, completion
 * and ambience to caves.
 */
using UnityEngine;

public class FastTravelController : MonoBehaviour
{
    public GameObject player;
    public GameObject UIManagerGO;
    public GameObject CantFastTravelGO;
    public bool dungeonActive;

    UIManager uIManager;
    EnviromentSoundController ESC;

    private void Awake()
    {
        uIManager = UIManagerGO.GetComponent<UIManager>();
        ESC = player.GetComponent<EnviromentSoundController>();
    }

    private void Start()
    {
        dungeonActive = false;
    }

    public void FastTravel(GameObject location)
    {
        if(!dungeonActive)
        {
            ESC.StopEnviroment(ESC.EnviromentSwitch);
            ESC.NoReverb();
            // Other destinations leave the environment switch unchanged here.
            if (location.name == "Caves")
            {
                ESC.StopMusic();
                ESC.EnviromentSwitch = "caves";
                ESC.UpdateRegionCompletion();
                ESC.SetEnviroSwitch();
                ESC.StartMusicTimer();
                ESC.PlayEnviroment("caves");
            }

            player.transform.position = location.transform.position;
        }
        else
        {
            if (CantFastTravelGO != null)
            {
                CantFastTravelGO.GetComponent<BigTextFade>().InitializeBigText(1.5f, .5f, 1f);
            }
        }
        uIManager.ResumeGame();
    }
}
