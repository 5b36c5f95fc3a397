/*
 * Drives the player's Wwise audio: ambience loops posted by name, the region and town switches,
 * and a music track that replays after a random pause. StartMusicTimer arms a countdown of 3 to 10
 * seconds. Update runs the countdown down and then calls PlayMusic, whose music-sync-exit callback
 * arms the timer again, so the music keeps cycling. Boss and dungeon music stop the ambience and
 * music and clear the pending flag; their stop methods restart the ambience and the timer.
 * UpdateRegionCompletion sends the current region's progress to a "Completion" RTPC.
 */
using UnityEngine;

public class EnviromentSoundController : MonoBehaviour
{
    public GameObject PUMGO;

    public string TownSwitch;
    public string EnviromentSwitch;
    public AK.Wwise.Event MusicEvent;
    public AK.Wwise.Event MusicEnd;
    public AK.Wwise.Event BossStart;
    public AK.Wwise.Event BossEnd;
    public AK.Wwise.Event BossWin;
    public AK.Wwise.Event DungStart;
    public AK.Wwise.Event DungEnd;

    /// <summary>
    /// Seconds left before pending music starts; Update only subtracts from it, so it can end
    /// slightly below zero.
    /// </summary>
    float t;
    bool NeedMusic;
    /// <summary>
    /// Set only by the dungeon methods. While it is true, Update neither counts down nor starts
    /// music; boss music relies on NeedMusic being cleared instead.
    /// </summary>
    bool otherMusicActive;

    PickUpManager PUM;

    private void Awake()
    {
        PUM = PUMGO.GetComponent<PickUpManager>();
    }

    public void PlayEnviroment(string name)
    {
        AkSoundEngine.PostEvent(name, gameObject);
    }

    public void StopEnviroment(string name)
    {
        // Stop events are named "stop_" plus the ambience name, so "forest" posts "stop_forest".
        AkSoundEngine.PostEvent("stop_" + name, gameObject);
    }

    public void StopAllEnvrionments()
    {
        AkSoundEngine.PostEvent("stop_desert", gameObject);
        AkSoundEngine.PostEvent("stop_city", gameObject);
        AkSoundEngine.PostEvent("stop_forest", gameObject);
        AkSoundEngine.PostEvent("stop_mtns", gameObject);
        AkSoundEngine.PostEvent("no_reverb", gameObject);
    }

    public void NoReverb()
    {
        AkSoundEngine.PostEvent("no_reverb", gameObject);
    }

    public void PlayMusic()
    {
        AkSoundEngine.SetSwitch("enviroments", EnviromentSwitch, gameObject);
        AkSoundEngine.SetSwitch("towns", TownSwitch, gameObject);
        // The callback mask requests only the music-sync-exit notification, which HandleCallBack
        // uses to schedule the next play.
        MusicEvent.Post(gameObject, (uint)AkCallbackType.AK_MusicSyncExit, HandleCallBack, null);
    }

    public void StopMusic()
    {
        MusicEnd.Post(gameObject);
    }

    public void StartMusicTimer()
    {
        t = Random.Range(3f, 10f);
        NeedMusic = true;
    }

    public void SetTownSwitch()
    {
        AkSoundEngine.SetSwitch("towns", TownSwitch, gameObject);
    }

    public void SetEnviroSwitch()
    {
        AkSoundEngine.SetSwitch("enviroments", EnviromentSwitch, gameObject);
    }

    public void SetBossStage(string stage)
    {
        AkSoundEngine.SetSwitch("boss_stage", stage, gameObject);
    }

    public void PlayBossMusic()
    {
        StopEnviroment(EnviromentSwitch);
        StopMusic();
        BossStart.Post(gameObject);
        // Clearing NeedMusic keeps a running timer from starting the normal track over the boss
        // music.
        NeedMusic = false;
    }

    public void PlayDungeonMusic(Difficulty difficulty)
    {
        otherMusicActive = true;
        StopEnviroment(EnviromentSwitch);
        StopMusic();

        if (difficulty == Difficulty.Easy)
        {
            AkSoundEngine.SetSwitch("dungeon_difficulty", "easy", gameObject);
        }
        else
        {
            AkSoundEngine.SetSwitch("dungeon_difficulty", "hard", gameObject);
        }
        AkSoundEngine.PostEvent("combat_end", gameObject);

        DungStart.Post(gameObject);
        NeedMusic = false;
    }

    public void StopBossMusic(bool victory = false, bool temp = false)
    {
        if(victory)
        {
            BossWin.Post(gameObject);
        }
        else
        {
            BossEnd.Post(gameObject);
        }
        // With temp set, the boss music ends but neither the ambience nor the music timer is
        // restarted.
        if (temp == false)
        {
            StartMusicTimer();
            PlayEnviroment(EnviromentSwitch);
        }
    }

    public void StopDungeonMusic()
    {
        otherMusicActive = false;
        DungEnd.Post(gameObject);
        StartMusicTimer();
        PlayEnviroment(EnviromentSwitch);
    }

    public void UpdateRegionCompletion()
    {
        float percentage = 0;
        int max = 0;
        int current = 0;
        switch(EnviromentSwitch)
        {
            case "forest":
                max = PUM.ForestMax;
                current = GameControl.control.ForestC;
                break;
            case "city":
                max = PUM.CityMax;
                current = GameControl.control.CityC;
                break;
            case "caves":
                max = PUM.CavesMax;
                current = GameControl.control.CavesC;
                break;
            case "mtns":
                max = PUM.MtnsMax;
                current = GameControl.control.MtnsC;
                break;
            case "facility":
                // "facility" uses the caves max and count, so it reports the same completion as
                // "caves".
                max = PUM.CavesMax;
                current = GameControl.control.CavesC;
                break;
            case "desert":
                max = PUM.DesertMax;
                current = GameControl.control.DesertC;
                break;
        }

        // A name that is not listed leaves max at 0, which yields 0. For example, 7 of 20
        // collected gives 0.35, and 35 is sent to the RTPC.
        if (max > 0)
        {
            percentage = (float)current / max;
        }
        else
        {
            percentage = 0;
        }
        int roundedPercentage = Mathf.RoundToInt(percentage * 100f);
        AkSoundEngine.SetRTPCValue("Completion", roundedPercentage);
    }

    private void Start()
    {
        otherMusicActive = false;
        UpdateRegionCompletion();
        // Music is scheduled at start only when the intro flag is set.
        if (GameControl.control.intro == true)
        {
            StartMusicTimer();
        }
    }
    private void Update()
    {
        // The else branch is reached once t has run out; clearing NeedMusic there makes each timer
        // start the music only once.
        if (t > 0 && otherMusicActive == false)
        {
            t -= Time.deltaTime;
        }
        else if (otherMusicActive == false)
        {
            if (NeedMusic == true)
            {
                PlayMusic();
                NeedMusic = false;
            }

        }
    }

    private void HandleCallBack(object m_cookie, AkCallbackType m_type, object someObject)
    {
        if (m_type == AkCallbackType.AK_MusicSyncExit)
        {
            StartMusicTimer();
        }
    }
}
