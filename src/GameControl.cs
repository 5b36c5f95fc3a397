/*
 * Holds the player's progress in one object that persists across scenes, and moves it to and from
 * numbered save slots. Each slot is a BinaryFormatter file named savegameN.dat under the
 * persistent data path. Awake keeps the first instance alive through the static control field and
 * destroys later copies, and Start loads optional DLC asset bundles from the game's data folder.
 * Save copies every progress field into a PlayerData and writes the slot held in the CurrentFile
 * preference; Load reads a slot back, sets that preference and rebuilds the per-region counts from
 * the pickups in the scene. NewGame writes a default slot, and StartNewGamePlus builds a new slot
 * from an old one.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Static handle to the first instance that ran Awake; it stays valid across scene loads
    /// because that object is marked DontDestroyOnLoad.
    /// </summary>
    public static GameControl control;
    public int HerptilesC, LOPointsC, BeaconsC, FortressesC, RelationshipsC, LegendaryWepsC, MainQuestsC, SideQuestsC, FishC, MasksC, FeathersC, MatsC;
    public float PlayerX, PlayerY, ExpBoostMultiplier, PlayTime, SkillSpeed;
    /// <summary>
    /// collected holds GameObject names, and Load matches them against the names of objects tagged
    /// PickUp; LoreViewed is checked against the same names.
    /// </summary>
    public List<string> collected, SkillsUnlocked, LoreViewed, Achievements, FastTravelPoints;
    public string Skin;

    public bool intro;
    public bool isPC = true;
    
    public int Level, Exp, ExpToLevel, PercentCompletion;
    public float PrevLevel;
    public int SkillPoints, TreeOneSP, TreeTwoSP, TreeThreeSP;
    public int ChallengeLevel;
    public int ForestC, CityC, MtnsC, CavesC, DesertC;
    public bool NewGamePlus, combatTutorialSeen;
    public int Attack;
    public List<string> BossesDefeated;
    public int MonstersDefeated, finalBossDamage;
    
    /// <summary>
    /// Update adds to PlayTime only while this is true, so time spent in other scenes is not
    /// counted.
    /// </summary>
    public bool MainScene;

    public bool HasDLC;
    public AssetBundle seBundle, gratBundle;
    void Awake()
    {
        // The first instance to wake becomes control and survives scene loads; any later copy, for
        // example from reloading a scene that contains this object, is destroyed.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            // The rest of Awake still runs on the destroyed copy, because Destroy does not stop
            // the method that called it.
            Destroy(gameObject);
        }
        // HasDLC becomes true only when both grat bundle files exist side by side; one file alone
        // leaves it false.
        HasDLC = false;
        //Checking for DLC asset bundle
        if (File.Exists(Application.dataPath + "/DLC/grat_scene") && File.Exists(Application.dataPath + "/DLC/grat"))
        {
            HasDLC = true;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (File.Exists(Application.dataPath + "/DLC/grat_scene") && File.Exists(Application.dataPath + "/DLC/grat"))
        {
            //Load the DLC asset bundle if it exists
            HasDLC = true;
            // If the scene bundle fails to load, the content bundle is not loaded either, and
            // scenePaths falls back to an empty array.
            AssetBundle sceneBundle = AssetBundle.LoadFromFile(Application.dataPath + "/DLC/grat_scene");
            if(sceneBundle != null)
            {
                gratBundle = AssetBundle.LoadFromFile(Application.dataPath + "/DLC/grat");
            }
            //get the dlc map and save the path
            string[] scenePaths = sceneBundle != null ? sceneBundle.GetAllScenePaths() : new string[0];
            // A missing or empty first path leaves dlcPath at whatever it held before.
            if(scenePaths.Length > 0 && scenePaths[0].Length > 0)
            {
                // Requires LevelManager.lm to exist by the time Start runs, or this line throws.
                LevelManager.lm.dlcPath = scenePaths[0];
            }
        }

        // The null check keeps the special edition bundle from being loaded a second time by the
        // same instance.
        if(seBundle == null && File.Exists(Application.dataPath + "/DLC/specialedition"))
        {
            seBundle = AssetBundle.LoadFromFile(Application.dataPath + "/DLC/specialedition");
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(MainScene)
        {
            // Unscaled time keeps the clock running even when Time.timeScale is 0, such as during
            // a pause.
            PlayTime += Time.unscaledDeltaTime;
        }
    }

    public void Save(bool SaveAnim = true)
    {
        // Saving needs a slot number above 0 in the CurrentFile preference. Only Load sets it, so
        // until a slot has been loaded this logs an error and writes nothing.
        if (PlayerPrefs.HasKey("CurrentFile") && PlayerPrefs.GetInt("CurrentFile") > 0)
        {
            if(SaveAnim)
            {
                // Turns on the save indicator object, which is child 1 of LevelManager's first
                // child.
                LevelManager.lm.gameObject.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create truncates an existing file, so the slot is fully replaced rather than
            // merged.
            FileStream file = File.Create(Application.persistentDataPath + "/savegame" + PlayerPrefs.GetInt("CurrentFile") + ".dat");
            PlayerData data = new PlayerData();
            data.collected = collected;
            data.SkillsUnlocked = SkillsUnlocked;
            data.LoreViewed = LoreViewed;
            data.LOPointsC = LOPointsC;
            data.BeaconsC = BeaconsC;
            data.FortressesC = FortressesC;
            data.RelationshipsC = RelationshipsC;
            data.LegendaryWepsC = LegendaryWepsC;
            data.MainQuestsC = MainQuestsC;
            data.SideQuestsC = SideQuestsC;
            data.FishC = FishC;
            data.MasksC = MasksC;
            data.MatsC = MatsC;
            data.FeathersC = FeathersC;
            data.HerptilesC = HerptilesC;
            data.ForestC = ForestC;
            data.CityC = CityC;
            data.MtnsC = MtnsC;
            data.CavesC = CavesC;
            data.DesertC = DesertC;
            data.Level = Level;
            data.Exp = Exp;
            data.ExpToLevel = ExpToLevel;
            data.PrevLevel = PrevLevel;
            data.SkillPoints = SkillPoints;
            data.SkillSpeed = SkillSpeed;
            data.PercentCompletion = PercentCompletion;
            data.TreeOneSP = TreeOneSP;
            data.TreeTwoSP = TreeTwoSP;
            data.TreeThreeSP = TreeThreeSP;
            data.ChallengeLevel = ChallengeLevel;
            data.PlayerX = PlayerX;
            data.PlayerY = PlayerY;
            data.ExpBoostMultiplier = ExpBoostMultiplier;
            data.Skin = Skin;
            data.FastTravelPoints = FastTravelPoints;
            data.intro = intro;
            data.Achievements = Achievements;
            data.PlayTime = PlayTime;
            data.NewGamePlus = NewGamePlus;
            data.combatTutorialSeen = combatTutorialSeen;
            data.Attack = Attack;
            data.BossesDefeated = BossesDefeated;
            data.MonstersDefeated = MonstersDefeated;
            data.finalBossDamage = finalBossDamage;
            bf.Serialize(file, data);
            file.Close();
        }
        else
            Debug.LogError("Error determining which file to save to.");
    }

    /// <summary>
    /// Restores every field from slot filetoload, then syncs the scene with it by hiding collected
    /// pickups, setting their lore state and recounting region totals. A missing file only logs an
    /// error and leaves all fields unchanged.
    /// </summary>
    public void Load(int filetoload)
    {
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder lets only PlayerData and List<string> through. Any other type in the file
            // throws SerializationException out of Load before any field is touched, and the
            // finally block still closes the stream.
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/savegame"+ filetoload + ".dat", FileMode.Open);
            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            // Recording the slot here is what lets a later Save write back to the same file.
            PlayerPrefs.SetInt("CurrentFile", filetoload);
            collected = data.collected;
            SkillsUnlocked = data.SkillsUnlocked;
            LoreViewed = data.LoreViewed;
            LOPointsC = data.LOPointsC;
            BeaconsC = data.BeaconsC;
            FortressesC = data.FortressesC;
            RelationshipsC = data.RelationshipsC;
            LegendaryWepsC = data.LegendaryWepsC;
            MainQuestsC = data.MainQuestsC;
            SideQuestsC = data.SideQuestsC;
            FishC = data.FishC;
            MasksC = data.MasksC;
            FeathersC = data.FeathersC;
            MatsC = data.MatsC;
            HerptilesC = data.HerptilesC;
            ForestC = data.ForestC;
            CityC = data.CityC;
            MtnsC = data.MtnsC;
            CavesC = data.CavesC;
            DesertC = data.DesertC;
            Level = data.Level;
            Exp = data.Exp;
            ExpToLevel = data.ExpToLevel;
            PrevLevel = data.PrevLevel;
            SkillPoints = data.SkillPoints;
            SkillSpeed = data.SkillSpeed;
            PercentCompletion = data.PercentCompletion;
            TreeOneSP = data.TreeOneSP;
            TreeTwoSP = data.TreeTwoSP;
            TreeThreeSP = data.TreeThreeSP;
            ChallengeLevel = data.ChallengeLevel;
            PlayerY = data.PlayerY;
            PlayerX = data.PlayerX;
            ExpBoostMultiplier = data.ExpBoostMultiplier;
            Skin = data.Skin;
            FastTravelPoints = data.FastTravelPoints;
            intro = data.intro;
            Achievements = data.Achievements;
            PlayTime = data.PlayTime;
            NewGamePlus = data.NewGamePlus;
            combatTutorialSeen = data.combatTutorialSeen; 
            Attack = data.Attack;
            BossesDefeated = data.BossesDefeated;
            MonstersDefeated = data.MonstersDefeated;
            finalBossDamage = data.finalBossDamage;

            // The saved region counts are discarded on purpose, because the loop below recounts
            // them from the collected names and the scene's PickUpRegion tags.
            ForestC = 0;
            CityC = 0;
            MtnsC = 0;
            CavesC = 0;
            DesertC = 0;

            GameObject[] PickUpObjects;
            // FindGameObjectsWithTag returns only active objects, so a pickup that is already
            // inactive is not found and not counted.
            PickUpObjects = GameObject.FindGameObjectsWithTag("PickUp");

            // Example: if collected is ["A", "B", "C"], where A and B are Forest pickups in the
            // scene and C has no matching object, the result is ForestC = 2 and C adds nothing.
            foreach (string s in collected)
            {
                GameObject pickUp = null;
                // Linear search by name that stops at the first match, so if two pickups share a
                // name only the first one is handled.
                foreach (GameObject go in PickUpObjects)
                {
                  if(go.name == s)
                  {
                      pickUp = go;
                      break;
                  }
                }
                
                if (pickUp != null)
                {
                    if(pickUp.GetComponent<PickUpRegion>() != null)
                    {
                        switch (pickUp.GetComponent<PickUpRegion>().region)
                        {
                            case Region.Caves:
                                CavesC++;
                                break;
                            case Region.Forest:
                                ForestC++;
                                break;
                            case Region.Desert:
                                DesertC++;
                                break;
                            case Region.Mountains:
                                MtnsC++;
                                break;
                            case Region.City:
                                CityC++;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // A pickup without a PickUpRegion still gets deactivated and its lore set;
                        // it just adds to no region count.
                        Debug.Log(pickUp.name);
                    }
                    
                    // Hides the pickup so an item that was already collected does not appear again
                    // after loading.
                    pickUp.SetActive(false);
                    // Unread lore is marked unlocked, except under a grandparent named Mats; read
                    // lore is marked unlocked and read. The pickup needs a parent and grandparent,
                    // and a LoreInteraction whenever this branch reaches it.
                    if (!LoreViewed.Contains(pickUp.name))
                    {
                        if(pickUp.transform.parent.parent.gameObject.name != "Mats")
                        pickUp.GetComponent<LoreInteraction>().LoreUnlocked();
                    }
                    else
                    {
                        pickUp.GetComponent<LoreInteraction>().LoreUnlockedAndRead();
                    }
                }
            }
        }
        else
            Debug.LogError("File was not found in " + Application.persistentDataPath);
    }

    /// <summary>
    /// Reads only the summary fields a slot picker would show, and leaves CurrentFile and the live
    /// fields unchanged. For a missing slot it returns a FileInfo with default values: null
    /// Achievements, zeros and false.
    /// </summary>
    public FileInfo ViewFileInfo(int filetoload)
    {
        // A type declared in the global namespace takes precedence over one brought in by a using
        // directive, so FileInfo here is the class below, not System.IO.FileInfo.
        FileInfo filedata = new FileInfo();
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/savegame" + filetoload + ".dat", FileMode.Open);
            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }
            filedata.Achievements = data.Achievements;
            filedata.PercentCompletion = data.PercentCompletion;
            filedata.PlayTime = data.PlayTime;
            filedata.Level = data.Level;
            filedata.NewGamePlus = data.NewGamePlus;
        }
        return filedata;
    }

    public bool FileExists(int filetoload)
    {
        bool exists = false;
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
        {
            exists = true;
        }
        return exists;
    }

    /// <summary>
    /// Zeros only the twelve collectible counters. The region counts, the lists, level and position
    /// keep their values.
    /// </summary>
    public void ResetGame()
    {
        LOPointsC = 0;
        BeaconsC = 0;
        FortressesC = 0;
        RelationshipsC = 0;
        LegendaryWepsC = 0;
        MainQuestsC = 0;
        SideQuestsC = 0;
        FishC = 0;
        HerptilesC = 0;
        MasksC = 0;
        FeathersC = 0;
        MatsC = 0;
    }

    /// <summary>
    /// Writes a fresh default slot, but refuses to overwrite an existing file. It touches neither
    /// the live fields nor CurrentFile, so the new slot takes effect only once Load reads it.
    /// </summary>
    public void NewGame(int filetoload = 1)
    {
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
        {
            Debug.LogError("File already exists at " + Application.persistentDataPath);
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(Application.persistentDataPath + "/savegame" + filetoload + ".dat");
            PlayerData data = new PlayerData();
            data.collected = new List<string>();
            data.SkillsUnlocked = new List<string>();
            data.LoreViewed = new List<string>();
            data.LOPointsC = 0;
            data.BeaconsC = 0;
            data.FortressesC = 0;
            data.RelationshipsC = 0;
            data.LegendaryWepsC = 0;
            data.MainQuestsC = 0;
            data.SideQuestsC = 0;
            data.FishC = 0;
            data.MasksC = 0;
            data.MatsC = 0;
            data.FeathersC = 0;
            data.HerptilesC = 0;
            data.ForestC = 0;
            data.CityC = 0;
            data.MtnsC = 0;
            data.CavesC = 0;
            data.DesertC = 0;
            // New runs start at level 1 needing 100 exp, with challenge level 4 and attack 1;
            // SkillSpeed is not set and so is stored as 0.
            data.Level = 1;
            data.Exp = 0;
            data.ExpToLevel = 100;
            data.PrevLevel = 0;
            data.SkillPoints = 0;
            data.PercentCompletion = 0;
            data.TreeOneSP = 0;
            data.TreeTwoSP = 0;
            data.TreeThreeSP = 0;
            data.ChallengeLevel = 4;
            // Starting position of the player; StartNewGamePlus reuses the same coordinates.
            data.PlayerX = 70.11f;
            data.PlayerY = 15.98f;
            data.ExpBoostMultiplier = 1;
            data.Skin = null;
            data.FastTravelPoints = new List<string>();
            data.intro = false;
            data.Achievements = new List<string>();
            data.PlayTime = 0;
            data.NewGamePlus = false;
            data.combatTutorialSeen = false;
            data.Attack = 1;
            data.BossesDefeated = new List<string>();
            data.MonstersDefeated = 0;
            data.finalBossDamage = 0;

            bf.Serialize(file, data);
            file.Close();
        }
    }

    /// <summary>
    /// Builds a New Game Plus slot at filetostart from the finished slot filetoload. It keeps
    /// level, exp, skills, skill points, challenge level, skin, fast travel points, achievements,
    /// play time, attack and monster count, and resets collectibles, completion, bosses and
    /// position. The same values are also written into this instance's fields, but CurrentFile is
    /// not changed.
    /// </summary>
    public void StartNewGamePlus(int filetoload, int filetostart)
    {
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/savegame" + filetoload + ".dat", FileMode.Open);
            PlayerData data;
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            // If the target slot already exists, this only logs an error: neither the file nor the
            // live fields change, even though the source was read.
            if (File.Exists(Application.persistentDataPath + "/savegame" + filetostart + ".dat"))
            {
                Debug.LogError("File already exists at " + Application.persistentDataPath);
            }
            else
            {
                BinaryFormatter sf = new BinaryFormatter();
                FileStream sfile = File.Create(Application.persistentDataPath + "/savegame" + filetostart + ".dat");
                PlayerData sdata = new PlayerData();
                // Each chained assignment sets the saved value and the live field in one step, so
                // both end up holding the same list reference.
                sdata.collected = collected = new List<string>();
                sdata.SkillsUnlocked = SkillsUnlocked = data.SkillsUnlocked;
                sdata.LoreViewed = LoreViewed = new List<string>();
                sdata.LOPointsC = sdata.BeaconsC = sdata.FortressesC = sdata.RelationshipsC = sdata.LegendaryWepsC = sdata.MainQuestsC = sdata.SideQuestsC = sdata.FishC = sdata.MasksC = sdata.MatsC = sdata.FeathersC = sdata.HerptilesC = 0;
                HerptilesC = LOPointsC = BeaconsC = FortressesC = RelationshipsC = LegendaryWepsC = MainQuestsC = SideQuestsC = FishC = MasksC = MatsC = FeathersC = 0;
                sdata.ForestC = sdata.CityC = sdata.MtnsC = sdata.CavesC = sdata.DesertC = 0;
                ForestC = CityC = MtnsC = CavesC = DesertC = 0;
                sdata.Level = Level = data.Level;
                sdata.Exp = Exp = data.Exp;
                // The exp threshold is fixed at 2130000 instead of being carried over, and
                // PrevLevel takes the old Exp total.
                sdata.ExpToLevel = ExpToLevel = 2130000;
                sdata.PrevLevel = PrevLevel = data.Exp;
                sdata.SkillPoints = SkillPoints = data.SkillPoints;
                sdata.SkillSpeed = SkillSpeed = data.SkillSpeed;
                sdata.PercentCompletion = PercentCompletion = 0;
                sdata.TreeOneSP = TreeOneSP = data.TreeOneSP;
                sdata.TreeTwoSP = TreeTwoSP = data.TreeTwoSP;
                sdata.TreeThreeSP = TreeThreeSP = data.TreeThreeSP;
                sdata.ChallengeLevel = ChallengeLevel = data.ChallengeLevel;
                sdata.PlayerX = PlayerX = 70.11f;
                sdata.PlayerY = PlayerY = 15.98f;
                sdata.ExpBoostMultiplier = ExpBoostMultiplier = 1;
                sdata.Skin = Skin = data.Skin;
                sdata.FastTravelPoints = FastTravelPoints = data.FastTravelPoints;
                // Setting intro to true marks the intro as already seen, so it is not played
                // again.
                sdata.intro = intro = true; //To skip the intro
                sdata.Achievements = Achievements = data.Achievements;
                sdata.PlayTime = PlayTime = data.PlayTime;
                sdata.NewGamePlus = NewGamePlus = true;
                sdata.combatTutorialSeen = combatTutorialSeen = false; //Play through the tutorial again even if completed new game
                // Attack is floored at 1: a stored 0 becomes 1, while a stored 3 stays 3.
                sdata.Attack = Attack = data.Attack > 0 ? data.Attack : 1;
                sdata.BossesDefeated = BossesDefeated = new List<string>();
                // A negative monster count becomes 0, and any other value carries over unchanged.
                sdata.MonstersDefeated = MonstersDefeated = data.MonstersDefeated > 0 ? data.MonstersDefeated : 0;
                sdata.finalBossDamage = finalBossDamage = 0;

                sf.Serialize(sfile, sdata);
                sfile.Close();
            }
        }
        else
            Debug.LogError("File was not found in " + Application.persistentDataPath);
    }

    /// <summary>
    /// Removes the slot file if it is present; a missing slot is ignored without logging anything.
    /// </summary>
    public void DeleteGame(int filetoload)
    {
        if (File.Exists(Application.persistentDataPath + "/savegame" + filetoload + ".dat"))
            File.Delete(Application.persistentDataPath + "/savegame" + filetoload + ".dat");
    }
}

/// <summary>
/// Summary of one save slot as returned by ViewFileInfo; it is never serialized itself.
/// </summary>
public class FileInfo
{
    public List<string> Achievements;
    public int PercentCompletion;
    public float PlayTime;
    public int Level;
    public bool NewGamePlus;
}


/// <summary>
/// The on-disk shape of a slot. BinaryFormatter stores these fields by name, so adding, removing or
/// renaming one changes which existing save files can still be read.
/// </summary>
[System.Serializable]
class PlayerData
{
    public List<string> collected, SkillsUnlocked, LoreViewed, Achievements, FastTravelPoints;
    public int HerptilesC, LOPointsC, BeaconsC, FortressesC, RelationshipsC, LegendaryWepsC, MainQuestsC, SideQuestsC, FishC, MasksC, FeathersC, MatsC;
    public float PlayerX, PlayerY, ExpBoostMultiplier, PlayTime, SkillSpeed;
    public bool intro;
    public string Skin;
    public int Level, Exp, ExpToLevel, PercentCompletion;
    public float PrevLevel;
    public int SkillPoints, TreeOneSP, TreeTwoSP, TreeThreeSP;
    public int ChallengeLevel;
    public int ForestC, CityC, MtnsC, CavesC, DesertC;
    public bool NewGamePlus, combatTutorialSeen;
    public int Attack;
    public List<string> BossesDefeated;
    public int MonstersDefeated, finalBossDamage;
}

//Only lets save files resolve to the save data types
sealed class PlayerDataBinder : SerializationBinder
{
    /// <summary>
    /// Example: the name of PlayerData maps to PlayerData, and a name beginning with
    /// System.Collections.Generic.List`1[[System.String, maps to List&lt;string&gt;. Any other
    /// name, such as a dictionary type, throws and ends deserialization.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PlayerData).FullName)
            return typeof(PlayerData);
        if (typeName.StartsWith("System.Collections.Generic.List`1[[System.String,"))
            return typeof(List<string>);
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}
