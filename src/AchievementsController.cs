/*
 * Keeps an achievements panel in step with GameControl.control.Achievements, a list of achievement
 * names, and decides which achievements have been earned. Update runs every frame. It shows each
 * child entry's icon as locked or unlocked, and it hides the final entry's text until that entry's
 * own name is in the list. UpdateAchievements is public and is not run by Update. It compares
 * counters on GameControl against the maxima on the PickUpManager, appends newly met names,
 * mirrors each one to Steam through UnlockSteamAchievement, and raises one popup for the whole
 * batch. Start caches the final entry's real text so that Update can restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class AchievementsController : MonoBehaviour
{
    /// <summary>
    /// Shown on every entry whose GameObject name is not yet in the achievements list.
    /// </summary>
    public Sprite locked;
    /// <summary>
    /// Child 1 and child 2 of this object must carry TextMeshProUGUI components for the title and
    /// description, because Start reads those child indices directly.
    /// </summary>
    public GameObject final;
    /// <summary>
    /// Must carry a PickUpManager, which supplies the maxima that UpdateAchievements compares
    /// progress against; it is fetched again on every call.
    /// </summary>
    public GameObject PUMGO;
    public GameObject UIManagerGO;
    /// <summary>
    /// Optional; when it is assigned, its NewGamePlusNotif fires at the moment "No More
    /// Distractions" unlocks.
    /// </summary>
    public GameObject ngpNotif;
    /// <summary>
    /// The last six sprites (wyrm to smiley) may be left unassigned in the inspector, and
    /// GetAchievementSprite then falls back to the asset bundle or to anti.
    /// </summary>
    public Sprite anti, trip, nomore, prio, quin, thetrue, perf, what, leg, imp, jump, mask, best, lore, grind, power, exploit, master, counter, fasttravel, wyrm, dung, mimic, att, beast, smiley;
    /// <summary>
    /// Subtracted from the LoreViewed count in the "!" check, so boss lore entries do not count
    /// toward that achievement.
    /// </summary>
    public int bossEntriesViewed;
    /// <summary>
    /// Added to PickUpTotal in the NG+ lore check, so that achievement needs the boss entries on
    /// top of the normal ones.
    /// </summary>
    public int bossTotal;
    private TextMeshProUGUI title, description;
    private PickUpManager PUM;
    private UIManager uIManager;
    /// <summary>
    /// Reset to 0 at the start of each UpdateAchievements call, and only counts unlocks made during
    /// that call; it picks the popup wording.
    /// </summary>
    private int newUnlockCount;
    /// <summary>
    /// True when "Triple Digits", "Farewell to a Legend" or "Fan of Numbers" unlocked during the
    /// current call, and it overrides the popup text.
    /// </summary>
    private bool skin;

    private void Start()
    {
            title = final.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            description = final.transform.GetChild(2).GetComponent<TextMeshProUGUI>();

            // Caches the real text before Update first replaces it with "???"; without this cache
            // the original wording could not be restored once the achievement unlocks.
            fTitle = title.text;
            fDes = description.text;
    }

    private void Update()
    {
        // Each child's GameObject name must equal the achievement string exactly, and its child 0
        // must hold an Image; the check repeats every frame, so newly added names show without a
        // manual refresh.
        foreach (Transform child in this.transform)
        {
            if (GameControl.control.Achievements.Contains(child.gameObject.name) == false)
            {
                child.GetChild(0).gameObject.GetComponent<Image>().sprite = locked;
            }
            else
            {
                // GetAchievementSprite returns null for a name that has no case, which leaves the
                // Image with no sprite.
                child.GetChild(0).gameObject.GetComponent<Image>().sprite = GetAchievementSprite(child.gameObject.name);
            }
        }
        // The final entry uses the same name lookup as the icons, but it swaps text instead of a
        // sprite.
        if (GameControl.control.Achievements.Contains(final.gameObject.name) == false)
        {
            title.SetText("???");
            description.SetText("???");
        }
        else
        {
            title.SetText(fTitle);
            description.SetText(fDes);
        }
    }

    /// <summary>
    /// Maps an exact, case-sensitive achievement name to its sprite, and returns null for unknown
    /// names. For the six NG+ achievements it prefers the inspector sprite, then the named sprite
    /// from GameControl.control.gratBundle when HasDLC is true and the bundle is non-null, and
    /// otherwise anti.
    /// </summary>
    public Sprite GetAchievementSprite(string str)
    {
        Sprite spriteToLoad = null;

        switch (str)
        {
            case "Anticlimactic":
                spriteToLoad = anti;
                break;

            case "Triple Digits":
                spriteToLoad = trip;
                break;

            case "No More Distractions":
                spriteToLoad = nomore;
                break;

            case "Environment Skipper":
                spriteToLoad = fasttravel;
                break;

            case "Priorities":
                spriteToLoad = prio;
                break;

            case "Quintessential":
                spriteToLoad = quin;
                break;

            case "The True Experience":
                spriteToLoad = thetrue;
                break;

            case "Perfect Relationships":
                spriteToLoad = perf;
                break;

            case "What A View":
                spriteToLoad = what;
                break;

            case "Legendary":
                spriteToLoad = leg;
                break;

            case "Impossible Odds":
                spriteToLoad = imp;
                break;

            case "Jump Quest Master":
                spriteToLoad = jump;
                break;

            case "Mask Collector":
                spriteToLoad = mask;
                break;

            case "The Best Animals":
                spriteToLoad = best;
                break;

            case "!":
                spriteToLoad = lore;
                break;

            case "For The Grind":
                spriteToLoad = grind;
                break;

            case "Power Creep":
                spriteToLoad = power;
                break;

            case "Exploitable":
                spriteToLoad = exploit;
                break;

            case "Master of Loading Screens":
                spriteToLoad = master;
                break;

            case "Counterfeit Decisions":
                spriteToLoad = counter;
                break;

            // Example of the fallback chain: with dung unassigned and the DLC bundle loaded,
            // "chievos_dungeon" is loaded; with no DLC, the anti sprite is shown instead.
            case "Are All Of These A Circle?":
                if (dung != null)
                {
                    spriteToLoad = dung;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        // While dung is unassigned, this load runs from Update every frame for
                        // each unlocked entry of this kind.
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievos_dungeon");
                    }
                    else
                    {
                        // Using anti keeps an unlocked icon from going blank when neither the
                        // sprite nor the bundle is available.
                        spriteToLoad = anti;
                    }
                }
                break;

            case "Trust No Object":
                if (mimic != null)
                {
                    spriteToLoad = mimic;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievos_mimic");
                    }
                    else
                    {
                        spriteToLoad = anti;
                    }
                }
                break;

            case "Fan of Numbers":
                if (att != null)
                {
                    spriteToLoad = att;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievos_att");
                    }
                    else
                    {
                        spriteToLoad = anti;
                    }
                }
                break;

            case "More Than Enough":
                if (beast != null)
                {
                    spriteToLoad = beast;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievos_500");
                    }
                    else
                    {
                        spriteToLoad = anti;
                    }
                }
                break;

            case "Farewell to a Legend":
                if (wyrm != null)
                {
                    spriteToLoad = wyrm;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievos_wyrm");
                    }
                    else
                    {
                        spriteToLoad = anti;
                    }
                }
                break;

            case "It Wasn't Funny The First Time":
                if (smiley != null)
                {
                    spriteToLoad = smiley;
                }
                else
                {
                    if (GameControl.control.HasDLC && GameControl.control.gratBundle != null)
                    {
                        spriteToLoad = GameControl.control.gratBundle.LoadAsset<Sprite>("chievo_smiley");
                    }
                    else
                    {
                        spriteToLoad = anti;
                    }
                }
                break;
        }
        return spriteToLoad;
    }

    /// <summary>
    /// Checks every achievement, counts the new unlocks in newUnlockCount, and shows a single popup
    /// for the whole batch.
    /// </summary>
    public void UpdateAchievements(bool mimic = false, bool dungeon = false)
    {
        // The count restarts at 0 so that the popup only reflects this call's unlocks.
        newUnlockCount = 0;
        PUM = PUMGO.GetComponent<PickUpManager>();
        uIManager = UIManagerGO.GetComponent<UIManager>();
        // The skin flag also restarts on each call, so a skin unlock from an earlier call does not
        // change this call's popup.
        skin = false;

        // Each block follows one pattern: if the name is missing and its condition is met, the
        // name is added and sent to Steam; if the name is already held, the Steam unlock is sent
        // again, so names already in the save are mirrored to Steam as well.
        if (GameControl.control.Achievements.Contains("Anticlimactic") == false)
        {
            // This check runs before the 19 achievements it depends on. If the last of those
            // unlocks during this call, "Anticlimactic" is only awarded on the next call.
            if (BasicAchievementsDone())
            {
                GameControl.control.Achievements.Add("Anticlimactic");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_ANTICLIMACTIC");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_ANTICLIMACTIC");
        }

        if (GameControl.control.Achievements.Contains("Triple Digits") == false)
        {
            // The test is exact equality, so the collected count must match PickUpTotal precisely,
            // not just reach it.
            if (GameControl.control.collected.Count == PUM.PickUpTotal)
            {
                GameControl.control.Achievements.Add("Triple Digits");
                skin = true;
                newUnlockCount++;
                UnlockSteamAchievement("ACH_TRIPLE");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_TRIPLE");
        }

        if (GameControl.control.Achievements.Contains("Environment Skipper") == false)
        {
            // Requires exactly 6 fast travel points.
            if (GameControl.control.FastTravelPoints.Count == 6)
            {
                GameControl.control.Achievements.Add("Environment Skipper");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_ENVIRONMENT");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_ENVIRONMENT");
        }

        if (GameControl.control.Achievements.Contains("No More Distractions") == false)
        {
            if (GameControl.control.MainQuestsC == PUM.MainQuestsMax)
            {
                GameControl.control.Achievements.Add("No More Distractions");
                if (ngpNotif != null)
                {
                    ngpNotif.GetComponent<NewGamePlusNotif>().NGPNotification();
                }
                newUnlockCount++;
                UnlockSteamAchievement("ACH_DISTRACTIONS");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_DISTRACTIONS");
        }

        if (GameControl.control.Achievements.Contains("Priorities") == false)
        {
            if (GameControl.control.SideQuestsC == PUM.SideQuestsMax)
            {
                GameControl.control.Achievements.Add("Priorities");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_PRIORITIES");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_PRIORITIES");
        }

        if (GameControl.control.Achievements.Contains("Quintessential") == false)
        {
            if (GameControl.control.LOPointsC == PUM.LOPointsMax)
            {
                GameControl.control.Achievements.Add("Quintessential");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_QUINTESSENTIAL");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_QUINTESSENTIAL");
        }

        if (GameControl.control.Achievements.Contains("The True Experience") == false)
        {
            if (GameControl.control.FishC == PUM.FishMax)
            {
                GameControl.control.Achievements.Add("The True Experience");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_TRUE");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_TRUE");
        }


        if (GameControl.control.Achievements.Contains("Perfect Relationships") == false)
        {
            if (GameControl.control.RelationshipsC == PUM.RelationshipsMax)
            {
                GameControl.control.Achievements.Add("Perfect Relationships");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_PERFECT");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_PERFECT");
        }

        if (GameControl.control.Achievements.Contains("What A View") == false)
        {
            if (GameControl.control.BeaconsC == PUM.BeaconsMax)
            {
                GameControl.control.Achievements.Add("What A View");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_VIEW");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_VIEW");
        }

        if (GameControl.control.Achievements.Contains("Legendary") == false)
        {
            if (GameControl.control.LegendaryWepsC == PUM.LegendaryWepsMax)
            {
                GameControl.control.Achievements.Add("Legendary");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_LEGENDARY");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_LEGENDARY");
        }

        if (GameControl.control.Achievements.Contains("Impossible Odds") == false)
        {
            if (GameControl.control.FortressesC == PUM.FortressesMax)
            {
                GameControl.control.Achievements.Add("Impossible Odds");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_IMPOSSIBLE");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_IMPOSSIBLE");
        }

        if (GameControl.control.Achievements.Contains("Jump Quest Master") == false)
        {
            if (GameControl.control.FeathersC == PUM.FeathersMax)
            {
                GameControl.control.Achievements.Add("Jump Quest Master");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_JUMP");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_JUMP");
        }

        if (GameControl.control.Achievements.Contains("Mask Collector") == false)
        {
            if (GameControl.control.MasksC == PUM.MasksMax)
            {
                GameControl.control.Achievements.Add("Mask Collector");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_MASK");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_MASK");
        }

        if (GameControl.control.Achievements.Contains("The Best Animals") == false)
        {
            if (GameControl.control.HerptilesC == PUM.HerptilesMax)
            {
                GameControl.control.Achievements.Add("The Best Animals");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_ANIMALS");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_ANIMALS");
        }

        if (GameControl.control.Achievements.Contains("!") == false)
        {
            // Example: with PickUpTotal 120, MatsMax 20 and bossEntriesViewed 5, LoreViewed must
            // hold 105 entries, so 100 non-boss entries are viewed and 100 + 20 = 120.
            if (GameControl.control.LoreViewed.Count - bossEntriesViewed + PUM.MatsMax == PUM.PickUpTotal)
            {
                GameControl.control.Achievements.Add("!");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_READ");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_READ");
        }

        if (GameControl.control.Achievements.Contains("For The Grind") == false)
        {
            // Requires exactly level 100; any other level, higher or lower, does not unlock it.
            if (GameControl.control.Level == 100)
            {
                GameControl.control.Achievements.Add("For The Grind");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_GRIND");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_GRIND");
        }

        if (GameControl.control.Achievements.Contains("Power Creep") == false)
        {
            // Each of the three tree achievements needs exactly 40 points in its own tree.
            if (GameControl.control.TreeOneSP == 40)
            {
                GameControl.control.Achievements.Add("Power Creep");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_POWER");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_POWER");
        }

        if (GameControl.control.Achievements.Contains("Exploitable") == false)
        {
            if (GameControl.control.TreeTwoSP == 40)
            {
                GameControl.control.Achievements.Add("Exploitable");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_EXPLOITABLE");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_EXPLOITABLE");
        }

        if (GameControl.control.Achievements.Contains("Master of Loading Screens") == false)
        {
            if (GameControl.control.TreeThreeSP == 40)
            {
                GameControl.control.Achievements.Add("Master of Loading Screens");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_MASTER");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_MASTER");
        }

        if (GameControl.control.Achievements.Contains("Counterfeit Decisions") == false)
        {
            // This condition implies the three single-tree conditions above. If none of the four
            // are held yet, all four unlock in the same call and add 4 to newUnlockCount.
            if (GameControl.control.TreeThreeSP == 40 && GameControl.control.TreeTwoSP == 40 && GameControl.control.TreeOneSP == 40)
            {
                GameControl.control.Achievements.Add("Counterfeit Decisions");
                newUnlockCount++;
                UnlockSteamAchievement("ACH_COUNTERFEIT");
            }
        }
        else
        {
            UnlockSteamAchievement("ACH_COUNTERFEIT");
        }

        // The NG+ achievements are only evaluated on a New Game Plus save. In this method they are
        // never passed to UnlockSteamAchievement and have no branch for an already held name.
        if (GameControl.control.NewGamePlus)
        {
            // BossesDefeated is null-checked before Contains is called, so a save with no boss
            // list skips this achievement.
            if ((GameControl.control.Achievements.Contains("Farewell to a Legend") == false) && GameControl.control.BossesDefeated != null && GameControl.control.BossesDefeated.Contains("Morimat, King of the Wyrms"))
            {
                GameControl.control.Achievements.Add("Farewell to a Legend");
                skin = true;
                newUnlockCount++;
            }

            // "> 499" means at least 500 monsters.
            if (GameControl.control.Achievements.Contains("More Than Enough") == false && GameControl.control.MonstersDefeated > 499)
            {
                GameControl.control.Achievements.Add("More Than Enough");
                newUnlockCount++;
            }

            // Requires Attack to be exactly 99.
            if (GameControl.control.Achievements.Contains("Fan of Numbers") == false && GameControl.control.Attack == 99)
            {
                GameControl.control.Achievements.Add("Fan of Numbers");
                skin = true;
                newUnlockCount++;
            }

            // These two achievements depend only on the flags the caller passes in, not on any
            // saved counter.
            if (GameControl.control.Achievements.Contains("Trust No Object") == false && mimic)
            {
                GameControl.control.Achievements.Add("Trust No Object");
                newUnlockCount++;
            }

            if (GameControl.control.Achievements.Contains("Are All Of These A Circle?") == false && dungeon)
            {
                GameControl.control.Achievements.Add("Are All Of These A Circle?");
                newUnlockCount++;
            }

            // Example: with PickUpTotal 120, MatsMax 20 and bossTotal 8, LoreViewed must hold 108
            // entries, which is every lore entry including the bosses' entries.
            if (GameControl.control.Achievements.Contains("It Wasn't Funny The First Time") == false && GameControl.control.LoreViewed.Count + PUM.MatsMax == PUM.PickUpTotal + bossTotal)
            {
                GameControl.control.Achievements.Add("It Wasn't Funny The First Time");
                newUnlockCount++;
            }

        }

        // The skin message wins even for a single unlock; otherwise exactly 1 unlock gives the
        // singular text and 2 or more give the plural.
        if (newUnlockCount > 0)
        {
            if (skin)
            {
                uIManager.PopUp("Achievements and Skin Unlocked!", 0, false, false);
            }
            else if (newUnlockCount == 1)
            {
                uIManager.PopUp("Achievement Unlocked!", 0, false, false);
            }
            else
            {
                uIManager.PopUp("Achievements Unlocked!", 0, false, false);
            }
        }
    }

    /// <summary>
    /// Walks the 19 basic names in order and stops at the first missing one. The flag is only set
    /// when the 19th name is reached, meaning every name is held. The literal 19 must match the
    /// array length, or the result no longer means "all held".
    /// </summary>
    private bool BasicAchievementsDone()
    {
        bool allHeld = false;
        string[] basicAchievements = new string[]{"Counterfeit Decisions", "Master of Loading Screens", "Exploitable", "Power Creep", "For The Grind", "!", "The Best Animals", "Mask Collector", "Jump Quest Master", "Impossible Odds", "Legendary", "What A View", "Perfect Relationships", "The True Experience", "Priorities", "Quintessential", "Environment Skipper", "No More Distractions", "Triple Digits"};
        int index = 0;
        foreach (string achievement in basicAchievements)
        {
            index++;
            if (GameControl.control.Achievements.Contains(achievement) == true)
            {
                if (index == 19)
                {
                    allHeld = true;
                }
            }
            else
            {
                break;
            }
        }
        return allHeld;
    }

    /// <summary>
    /// Does nothing unless isPC is true. It queries the current Steam state first and only calls
    /// SetAchievement and StoreStats when the achievement is not already set there, so the repeated
    /// re-sends from UpdateAchievements do not store stats every time.
    /// </summary>
    public void UnlockSteamAchievement(string ID)
    {
        if (GameControl.control.isPC)
        {
            TestSteamAchievement(ID);
            if (unlockTest == false)
            {
                Steamworks.SteamUserStats.SetAchievement(ID);
                Steamworks.SteamUserStats.StoreStats();
            }
        }
    }

    /// <summary>
    /// Unlike UnlockSteamAchievement, this method queries Steam without checking isPC.
    /// </summary>
    public bool GetSteamAchievement(string ID)
    {
        TestSteamAchievement(ID);
        return unlockTest;
    }

    public void TestSteamAchievement(string ID)
    {
        // Writes the result into the shared unlockTest field, which callers read immediately after
        // this call.
        Steamworks.SteamUserStats.GetAchievement(ID, out unlockTest);
    }

    /// <summary>
    /// Set in Start from the final entry's title and description.
    /// </summary>
    private string fTitle;
    private string fDes;
    /// <summary>
    /// Holds the result of the most recent TestSteamAchievement call.
    /// </summary>
    private bool unlockTest;
}
