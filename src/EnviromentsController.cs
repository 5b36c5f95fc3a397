/*
 * Runs one environment zone's audio from its 2D trigger and from the player's distance to it. When
 * the player enters a town zone, the zone sets the town switch. When the player enters any other
 * zone, it becomes the current environment: music stops, the switches and completion update, the
 * ambience starts, and its distance RTPC is set to 0. With the intro flag set, entering also shows
 * a region pop-up. Unless NoDistance is set, Update fades the ambience by collider distance and
 * stops it beyond MAXDIST.
 */
using UnityEngine;

public class EnviromentsController : MonoBehaviour
{
    /// <summary>
    /// Distance in world units beyond which this zone's ambience is stopped.
    /// </summary>
    public float MAXDIST = 5f;
    float distance;
    /// <summary>
    /// Tracks whether this zone's ambience is playing, so Update and trigger entry post play and
    /// stop only on a change.
    /// </summary>
    public bool enviromentPlaying;
    public GameObject player;
    public GameObject UIManagerGO;
    public Collider2D coll;
    public Collider2D playerCollider;
    public ColliderDistance2D colldis;
    public string EnviromentName;
    public bool NoDistance = false;

    public bool town = false;
    EnviromentSoundController ESC;
    UIManager uIManager;

    void Awake()
    {
        ESC = player.GetComponent<EnviromentSoundController>();
        uIManager = UIManagerGO.GetComponent<UIManager>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == player)
        {
            // Only these three environment names post no_reverb on entry.
            if (EnviromentName == "city" || EnviromentName == "desert" || EnviromentName == "forest")
            {
                ESC.NoReverb();
            }
            if (town == true)
            {
                ESC.TownSwitch = EnviromentName;
                ESC.SetTownSwitch();
            }
            else
            {
                ESC.StopMusic();
                ESC.EnviromentSwitch = EnviromentName;
                ESC.SetEnviroSwitch();
                ESC.UpdateRegionCompletion();
                if (GameControl.control.intro == true)
                {
                    ESC.StartMusicTimer();
                }
                
                // NoDistance zones post the ambience on every entry, because Update never stops
                // them.
                if (NoDistance == true)
                {
                    ESC.PlayEnviroment(EnviromentName);
                }
                else if (enviromentPlaying == false)
                {
                    ESC.PlayEnviroment(EnviromentName);
                    enviromentPlaying = true;
                }
                distance = 0;
                AkSoundEngine.SetRTPCValue(EnviromentName + "_distance", 0);
            }

            if(GameControl.control.intro)
            {
                NotifyRegionChange();
            }
        }
    }

    /// <summary>
    /// Sets the switch again on each physics step inside the zone. If another zone changed it, for
    /// example a town exit setting "no_town", the zone the player is still in takes it back.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject == player)
        {
            if (town == true)
            {
                if (ESC.TownSwitch != EnviromentName)
                {
                    ESC.TownSwitch = EnviromentName;
                    ESC.SetTownSwitch();
                }
            }
            else
            {
                if (ESC.EnviromentSwitch != EnviromentName)
                {
                    ESC.EnviromentSwitch = EnviromentName;
                    ESC.SetEnviroSwitch();
                }
            }

        }
    }



    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.gameObject == player)
        {
            if(town == true)
            {
                // Only town zones reset a switch on exit; the environment switch stays until
                // another zone's entry replaces it.
                ESC.TownSwitch = "no_town";
                ESC.SetTownSwitch();
            }
        }
    }

    private void Update()
    {
        if (NoDistance == false)
        {
            // ColliderDistance2D.distance is negative while the two colliders overlap.
            colldis = coll.Distance(playerCollider);

            if (colldis.distance > MAXDIST)
            {
                distance = 100;
                if (enviromentPlaying == true)
                {
                    ESC.StopEnviroment(EnviromentName);
                    enviromentPlaying = false;
                }
            }
            else
            {
                // Maps 0 to MAXDIST onto 0 to 100; for example, 2.5 with MAXDIST 5 gives 50. A
                // negative value from overlap is set to 0 before it is sent.
                distance = (colldis.distance * 100) / MAXDIST;
                if (colldis.distance < 0)
                {
                    distance = 0;
                    AkSoundEngine.SetRTPCValue(EnviromentName + "_distance", distance);
                }
                else
                {
                    AkSoundEngine.SetRTPCValue(EnviromentName + "_distance", distance);
                }
                if (enviromentPlaying == false)
                {
                    ESC.PlayEnviroment(EnviromentName);
                    enviromentPlaying = true;
                }
            }
        }         
    }

    /// <summary>
    /// A name that is not listed leaves the text empty, and the pop-up is still requested.
    /// </summary>
    public void NotifyRegionChange()
    {
        string displayName = string.Empty;
        switch(EnviromentName)
        {
            default:
                break;
            case "forest":
                displayName = "Arrogania";
                break;
            case "prefator":
                displayName = "Arrogania - Prefator";
                break;
            case "vanbris":
                displayName = "Arrogania - Vanbris Forest";
                break;
            case "leodom":
                displayName = "Arrogania - Leodom";
                break;
            case "city":
                displayName = "Skyarche";
                break;
            case "mtns":
                displayName = "Escia Mountain Range";
                break;
            case "absenti":
                displayName = "Escia Mountain Range - Absenti";
                break;
            case "caves":
                displayName = "Lidlum Caves";
                break;
            case "lof":
                displayName = "Lidlum Caves - The Lake of Fire";
                break;
            case "facility":
                displayName = "Lidlum Caves - Abandoned Facility";
                break;
            case "desert":
                displayName = "The Infinite Wastes";
                break;
        }
        uIManager.PopUp(displayName, 3, false, true);
    }
}
