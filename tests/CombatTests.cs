/*
 * Tests that drive the game the way a player would, then check its state through
 * GameScene.Current, GameControl.control and what AkSoundEngine recorded. Host runs frames,
 * seconds, trigger contacts and animation events, and Input has its axes and buttons set by hand.
 * Each test starts from Harness.NewGame. Most fights are played by reading the front combat
 * prompt's rotation as a direction and pushing the matching stick, so these tests rely on the
 * arrow layout under the combat UI. Entering or leaving a dungeon takes two steps: a call or
 * contact that starts the transition, then the "TriggerMove" animation event that completes it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// These accessors are properties, so they re-read GameScene.Current on every use and reach the
    /// new scene's objects after LoadToLevel replaces it.
    /// </summary>
    static GameScene S => GameScene.Current;
    static GameControl GC => GameControl.control;
    static PickUpManager PUM => S.PickUpManagerGO.GetComponent<PickUpManager>();
    static DungeonController DC => S.DungeonWrap.GetComponent<DungeonController>();
    static Rigidbody2D PlayerRb => S.Player.GetComponent<Rigidbody2D>();
    /// <summary>
    /// Finds a health bar's fill image by child position (child 0, then its child 1), so reordering
    /// the bar's hierarchy would make this read the wrong Image.
    /// </summary>
    static Image Fill(GameObject bar) => bar.transform.GetChild(0).GetChild(1).GetComponent<Image>();
    /// <summary>
    /// Takes the player's first direct child whose name starts with "HealthBar"; First throws if
    /// there is none.
    /// </summary>
    static GameObject PlayerBar => S.Player.transform.Cast<Transform>().First(t => t.name.StartsWith("HealthBar")).gameObject;
    /// <summary>
    /// Searches inactive text objects too and needs an exact match, so "+1" does not match "+ 100
    /// exp".
    /// </summary>
    static bool Notified(string text) => S.NotifyPanel.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == text);

    // Goes into a dungeon the way a roaming enemy's touch does, then plays the transition's event.
    static void EnterDungeon(Difficulty d = Difficulty.Easy)
    {
        // GoToDungeon only starts the transition; the dungeon is set up when the TriggerMove event
        // fires.
        S.Encounters.GetComponent<EncounterController>().GoToDungeon(d);
        Host.AnimationEvent(S.Transition, "TriggerMove");
        Host.Frame();
    }

    /// <summary>
    /// Picks a dungeon enemy by its position under DungeonEnemies.
    /// </summary>
    static GameObject Foe(int i = 0) => S.DungeonEnemies.transform.GetChild(i).gameObject;

    // The player walks into something while moving right, then the fight's first frame runs.
    static void Touch(GameObject other)
    {
        // The rightward velocity makes the contact happen as if walking; flee and loss later
        // expect leftward velocities of -1 and -2.5.
        PlayerRb.velocity = new Vector2(5, 0);
        Host.TriggerEnter(other, S.Player);
        Host.Frame();
    }

    // The front prompt of a stick's queue as a direction code: 0 up, 1 right, 2 down, 3 left.
    static int Prompt(string stick, float tilt = 0)
    {
        // World z of the queue's front arrow; subtracting tilt removes a known rotation of the
        // whole UI. With the UI at 225°, a tilt of -135 adds 135, and 225 + 135 = 360 reads the
        // same as 0.
        float z = S.CombatUI.transform.Find(stick == "l" ? "LeftArrows" : "RightArrows").GetChild(0).eulerAngles.z - tilt;
        // Rounds to a quarter turn r, then (11 - r % 4) % 4: z 0 gives 3 (left), 90 gives 2
        // (down), 180 gives 1 (right), 270 gives 0 (up). r % 4 can be -3 to 3 when z is negative,
        // and the added 8 keeps the result positive.
        return (3 - Mathf.RoundToInt(z / 90) % 4 + 8) % 4;
    }

    // The damage shown by the oldest popup still on screen.
    static int Popup() => int.Parse(Object.FindObjectOfType<DamagePopUp>().GetComponent<TextMeshPro>().text.TrimEnd('!'));

    // One push of a stick in a direction and back to the centre.
    static void Push(string stick, int code)
    {
        // Even codes (up, down) use the stick's Vertical axis and odd codes its Horizontal one, so
        // a left-stick up push sets "lVertical".
        string axis = stick + (code % 2 == 0 ? "Vertical" : "Horizontal");
        // Codes 0 and 1 (up, right) push +1, codes 2 and 3 push -1.
        Input.SetAxis(axis, code < 2 ? 1 : -1);
        Host.Frame();
        // Centring the axis and running two more frames lets each Push start from a centred stick
        // rather than one long tilt.
        Input.SetAxis(axis, 0);
        Host.Frames(2);
    }
    static void Hit(string stick = "l") => Push(stick, Prompt(stick));
    /// <summary>
    /// Pushes the next code after the prompt, which is never the prompt itself: prompt 3 (left)
    /// gives 0 (up).
    /// </summary>
    static void Miss(string stick = "l") => Push(stick, (Prompt(stick) + 1) % 4);

    [Fact]
    public void EncounterLeadsIntoADungeonAndTheExitLeadsBack()
    {
        Harness.NewGame();
        // The player stands on sand; after leaving the dungeon the "material" switch is expected
        // back at "sand".
        Host.TriggerEnter(S.Player, S.Terrain["sand"]);
        WalkUntilEncounter();
        Vector3 at = S.Player.transform.position;
        // Each spawned encounter appears between 1.5 and 9 units from the player.
        foreach (Transform e in S.Encounters.transform) Assert.InRange(Vector3.Distance(e.position, at), 1.5f, 9f);
        // Walking speed on the map, compared later: faster inside the dungeon, the same again
        // after leaving it.
        float walking = PlayerRb.velocity.x;

        var enemy = S.Encounters.transform.GetChild(0).GetComponent<RandomEncounter>();
        Host.TriggerEnter(enemy.gameObject, S.Player);
        Assert.False(PUM.movement);
        // Loading slot 1 straight after the touch shows the contact position was already saved;
        // the return from the dungeon puts the player back at the saved PlayerX and PlayerY.
        GC.Load(1);
        Assert.Equal(at.x, GC.PlayerX);
        Assert.Contains("TransitionToDungeon", S.Transition.GetComponent<Animator>().Triggers);
        // With the stick released, the next frame removes the roaming encounters.
        Input.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.Equal(0, S.Encounters.transform.childCount);

        Host.AnimationEvent(S.Transition, "TriggerMove");
        var spawner = DC.dungeonSpawnerGO.GetComponent<DungeonSpawner>();
        Assert.True(DC.dungeonActive);
        Assert.Equal(enemy.difficulty, spawner.difficulty);
        // The difficulty switch is "easy" for Difficulty.Easy and "hard" otherwise.
        Assert.Equal(enemy.difficulty == Difficulty.Easy ? "easy" : "hard", AkSoundEngine.Switches["dungeon_difficulty"]);
        Assert.True(AkSoundEngine.WasPosted("dungeon_music"));
        Assert.Equal(spawner.playerSpawn.position, S.Player.transform.position);
        Assert.Equal(3, S.DungeonEnemies.transform.childCount);
        // Each spawn point under enemySpawnWrap has its barrier shown once the dungeon opens.
        foreach (Transform p in spawner.enemySpawnWrap) Assert.True(p.GetComponent<DungeonBarrier>().barrier.activeSelf);
        Assert.True(Foe().GetComponent<Animator>().GetBool("idle"));
        Assert.True(PUM.movement);
        Input.SetAxis("Horizontal", 1);
        Host.Frames(3);
        Assert.True(PlayerRb.velocity.x > walking);
        Input.SetAxis("Horizontal", 0);

        var exit = DC.dungeonSpawnerGO.transform.Find("Exit").GetComponent<DungeonExitController>();
        Host.TriggerEnter(exit.gameObject, S.Player);
        // After 0.75 s the pad is about half full, so it fills in about 1.5 s; at 1.55 s in total
        // the player has stopped and the way out begins.
        Host.Seconds(0.75f);
        Assert.InRange(exit.fill.fillAmount, 0.4f, 0.6f);
        Host.Seconds(0.8f);
        Assert.False(PUM.movement);
        // As on entry, the TriggerMove event completes the return to the map.
        Host.AnimationEvent(S.Transition, "TriggerMove");
        Host.Frame();
        Assert.False(DC.dungeonActive);
        Assert.Equal(new Vector3(GC.PlayerX, GC.PlayerY), S.Player.transform.position);
        Assert.Equal(0, S.DungeonEnemies.transform.childCount);
        Assert.True(AkSoundEngine.WasPosted("stop_dungeon_music"));
        Assert.Equal("sand", AkSoundEngine.Switches["material"]);
        Input.SetAxis("Horizontal", 1);
        Host.Frames(3);
        // Compared to three decimal places.
        Assert.Equal(walking, PlayerRb.velocity.x, 3);
    }

    /// <summary>
    /// Holds right for up to 1200 frames until encounters appear and expects exactly three.
    /// Horizontal stays at 1 afterwards, so callers release it themselves.
    /// </summary>
    static void WalkUntilEncounter()
    {
        Input.SetAxis("Horizontal", 1);
        for (int i = 0; i < 1200 && S.Encounters.transform.childCount == 0; i++) Host.Frame();
        Assert.Equal(3, S.Encounters.transform.childCount);
    }

    [Fact]
    public void EncountersNeedWalkingAndEndByTimeOrStoppedMovement()
    {
        Harness.NewGame();
        var ec = S.Encounters.GetComponent<EncounterController>();
        // Standing still for 16 s spawns nothing.
        Host.Seconds(16);
        Assert.Equal(0, S.Encounters.transform.childCount);

        WalkUntilEncounter();
        Host.Frame();
        Assert.NotEqual(Vector2.zero, S.Encounters.transform.GetChild(0).GetComponent<Rigidbody2D>().velocity);
        // The stick is still held right here, so the encounter ends by its 20 s time limit rather
        // than by the player stopping.
        Host.Seconds(20.1f);
        Assert.False(ec.activeEncounter);
        Assert.Equal(0, S.Encounters.transform.childCount);

        WalkUntilEncounter();
        // Touching the Frog pickup stops movement, which clears the encounters at once; with
        // movement off, 16 s of held input spawns none.
        Host.TriggerEnter(S.Player, S.PickUps["Frog"]);
        Host.Frame();
        Assert.False(PUM.movement);
        Assert.Equal(0, S.Encounters.transform.childCount);
        Host.Seconds(16);
        Assert.Equal(0, S.Encounters.transform.childCount);

        // Inside a dungeon walking counts nothing down, and the exit pad wants the whole wait.
        Harness.NewGame();
        // A fresh game, so the dungeon's state starts clean.
        EnterDungeon(Difficulty.Hard);
        Assert.Equal("Hard Dungeon", DC.dungeonSpawnerGO.name);
        Input.SetAxis("Horizontal", 1);
        Host.Seconds(16);
        Assert.Equal(0, S.Encounters.transform.childCount);
        Input.SetAxis("Horizontal", 0);
        var exit = DC.dungeonSpawnerGO.transform.Find("Exit").GetComponent<DungeonExitController>();
        // An enemy on the exit pad does not start the exit: two seconds later the player can still
        // move.
        Host.TriggerEnter(exit.gameObject, Foe());
        Host.Seconds(2);
        Assert.True(PUM.movement);
        Host.TriggerEnter(exit.gameObject, S.Player);
        Host.Seconds(1);
        // Stepping off after one second empties the fill, and another second on is not enough to
        // leave.
        Host.TriggerExit(exit.gameObject, S.Player);
        Assert.Equal(0f, exit.fill.fillAmount);
        Host.Seconds(1);
        Assert.True(PUM.movement);
        Assert.True(DC.dungeonActive);
    }

    [Fact]
    public void FightingADungeonEnemyWithBothSticksWins()
    {
        Harness.NewGame();
        EnterDungeon();
        var foe = Foe();
        // The barrier is kept before the fight, because the foe is destroyed once beaten.
        var barrier = foe.GetComponent<RandomEncounter>().destroyBarrierOnDeath;
        Touch(foe);
        Assert.False(PUM.movement);
        Assert.True(S.CombatUI.activeSelf);
        Assert.True(S.CombatUI.transform.Find("Tutorial").gameObject.activeSelf);
        var foeBar = foe.transform.Cast<Transform>().First(t => t.name.StartsWith("HealthBar")).gameObject;
        Assert.Equal(1f, Fill(foeBar).fillAmount);

        // A hit moves the queue up: the second prompt comes to the front.
        var left = S.CombatUI.transform.Find("LeftArrows");
        // The second prompt's angle, to compare with the front once a hit consumes the first.
        float next = left.GetChild(1).eulerAngles.z;
        Hit("l");
        Assert.Equal(next, left.GetChild(0).eulerAngles.z);
        Assert.InRange(Popup(), 45, 83);
        Assert.True(Fill(foeBar).fillAmount < 1f);
        // A hit adds a DamageBlinkCD child to the foe.
        Assert.Contains(foe.transform.Cast<Transform>(), t => t.GetComponent<DamageBlinkCD>() != null);
        float after = Fill(foeBar).fillAmount;
        Hit("r");
        Assert.True(Fill(foeBar).fillAmount < after);
        // Correct answers never hurt the player.
        Assert.Equal(1f, Fill(PlayerBar).fillAmount);

        // Alternates sticks for up to 40 hits; Unity's overloaded == makes the destroyed foe
        // compare equal to null.
        for (int i = 0; i < 40 && foe != null; i++) Hit(i % 2 == 0 ? "l" : "r");
        Assert.True(foe == null);
        Assert.Equal(1, GC.MonstersDefeated);
        // One foe gives 100 exp from a fresh game's 0.
        Assert.Equal(100, GC.Exp);
        Assert.True(Notified("+ 100 exp"));
        Assert.False(barrier.activeSelf);
        Assert.True(AkSoundEngine.WasPosted("barrier_removed"));
        Assert.False(S.CombatUI.activeSelf);
        Assert.True(PUM.movement);
    }

    [Fact]
    public void FleeingLosingAndTheScaledBlowAtTheLevelCap()
    {
        Harness.NewGame();
        EnterDungeon();
        var fleeFill = S.CombatUI.transform.Find("FleeFill").GetComponent<Image>();

        // Flee: letting go early empties the fill; a full second's hold escapes with a push.
        var first = Foe(0);
        Touch(first);
        Input.Press("Flee");
        Host.Seconds(0.5f);
        // Half a second of holding gives about half the fill, so a full hold takes about one
        // second.
        Assert.InRange(fleeFill.fillAmount, 0.4f, 0.6f);
        Input.Release("Flee");
        Host.Frame();
        Assert.Equal(0f, fleeFill.fillAmount);
        Input.Press("Flee");
        Host.Seconds(1.05f);
        Input.Release("Flee");
        Assert.False(S.CombatUI.activeSelf);
        // A successful flee leaves the player moving left at 1.
        Assert.Equal(-1f, PlayerRb.velocity.x, 3);
        Assert.True(AkSoundEngine.WasPosted("flee"));
        // Movement returns about half a second after fleeing.
        Host.Seconds(0.55f);
        Assert.True(PUM.movement);
        Assert.True(first != null);
        // The fled foe survives but loses its health bar.
        Assert.DoesNotContain(first.transform.Cast<Transform>(), t => t.name.StartsWith("HealthBar"));

        // Wrong directions hurt until the player's HP runs out: a loss, with a bigger push.
        var second = Foe(1);
        Touch(second);
        Miss("l");
        Assert.True(Fill(PlayerBar).fillAmount < 1f);
        // A wrong answer adds a DamageBlinkCD child to the player.
        Assert.Contains(S.Player.transform.Cast<Transform>(), t => t.GetComponent<DamageBlinkCD>() != null);
        for (int i = 0; i < 10 && S.CombatUI.activeSelf; i++) Miss("r");
        Assert.False(S.CombatUI.activeSelf);
        // A loss pushes harder (-2.5 against the flee's -1) and keeps movement off for about a
        // second.
        Assert.Equal(-2.5f, PlayerRb.velocity.x, 3);
        Assert.False(PUM.movement);
        Host.Seconds(1.05f);
        Assert.True(PUM.movement);
        Assert.True(second != null);
        Assert.Equal(0, GC.MonstersDefeated);

        // The combat UI flag hides the tutorial; at level 120 a blow is twice level 100's and no exp comes.
        PlayerPrefs.SetInt("CombatUI", 1);
        GC.Attack = 10;
        GC.Level = 120;
        int exp = GC.Exp;
        var third = Foe(2);
        Touch(third);
        Assert.False(S.CombatUI.transform.Find("Tutorial").gameObject.activeSelf);
        Hit();
        // One blow lands between 900 and 1650 and kills the foe outright.
        Assert.InRange(Popup(), 900, 1650);
        Assert.True(third == null);
        Assert.Equal(1, GC.MonstersDefeated);
        // At level 120 the kill adds no exp.
        Assert.Equal(exp, GC.Exp);
        Assert.DoesNotContain(S.NotifyPanel.GetComponentsInChildren<TextMeshProUGUI>(true), t => t.text.EndsWith(" exp"));
    }

    /// <summary>
    /// Looked up anew on each use, so after every dungeon entry it finds that dungeon's chest.
    /// </summary>
    static GameObject Chest => DC.dungeonSpawnerGO.transform.Find("Chest").gameObject;
    /// <summary>
    /// Removes only the active notices, so Notified cannot match text left over from an earlier
    /// step.
    /// </summary>
    static void ClearNotices() { foreach (Transform n in S.NotifyPanel.transform) if (n.gameObject.activeSelf) Object.DestroyImmediate(n.gameObject); }

    [Fact]
    public void AChestGivesAttackAndSpeed()
    {
        Harness.NewGame();
        EnterDungeon();
        Touch(Chest);
        Assert.False(Chest.activeSelf);
        // The chest adds 1 to a fresh game's Attack of 1 and 0.01 to SkillSpeed.
        Assert.Equal(2, GC.Attack);
        Assert.Equal(0.01f, GC.SkillSpeed, 4);
        Assert.True(Notified("+1"));
        Assert.True(Notified("Speed Increased!"));
        Assert.True(AkSoundEngine.WasPosted("chest"));
        Assert.True(PUM.movement);
        // Loading the save keeps the new Attack.
        GC.Load(1);
        Assert.Equal(2, GC.Attack);
    }

    [Fact]
    public void ChestCapsAndTheMimic()
    {
        Harness.NewGame();
        // Attack 99 stays 99 and shows "Maxed", speed stops at 2 without its notice; from 100 the chest only vanishes.
        EnterDungeon();
        GC.Attack = 99;
        GC.SkillSpeed = 1.995f;
        Touch(Chest);
        Assert.Equal(99, GC.Attack);
        Assert.Equal(2f, GC.SkillSpeed);
        Assert.True(Notified("Maxed"));
        Assert.False(Notified("Speed Increased!"));
        // The transition event runs before re-entering, as each loop below does.
        Host.AnimationEvent(S.Transition, "TriggerMove");
        ClearNotices();
        GC.Attack = 1;
        EnterDungeon();
        GC.Attack = 100;
        Touch(Chest);
        Assert.False(Chest.activeSelf);
        Assert.Equal(100, GC.Attack);
        Assert.False(Notified("+1"));

        // Below Attack 4 no chest is a mimic; from 4 one turns up.
        GC.Attack = 3;
        for (int i = 0; i < 20; i++)
        {
            Host.AnimationEvent(S.Transition, "TriggerMove");
            EnterDungeon();
            Assert.False(Chest.GetComponent<TreasureController>().isMimic);
        }
        GC.Attack = 4;
        // At Attack 4, up to 40 entries until a mimic appears; the assertion fails if none does.
        for (int i = 0; i < 40 && !Chest.GetComponent<TreasureController>().isMimic; i++)
        {
            Host.AnimationEvent(S.Transition, "TriggerMove");
            EnterDungeon();
        }
        var chest = Chest.GetComponent<TreasureController>();
        Assert.True(chest.isMimic);
        Assert.Equal(2, chest.attAmount);
        // The mimic's HP is rolled within 3800 to 4800.
        Assert.InRange(chest.HP, 3800, 4800);

        // Fled, a mimic ends like a foe: no boss music to stop.
        Touch(Chest);
        Flee();
        Assert.True(AkSoundEngine.WasPosted("flee"));
        Assert.False(AkSoundEngine.WasPosted("stop_boss_music"));
        // Fleeing the mimic leaves the boss bar hidden.
        Assert.False(BarShown);
        // The mimic strikes first and fights on the boss bar; beaten, it gives +2.
        GC.NewGamePlus = true;
        // SkillSpeed is zeroed so the mimic's speed reward reads as exactly 0.02.
        GC.SkillSpeed = 0;
        Touch(Chest);
        // The player's bar drops on contact, before any input.
        Assert.True(Fill(PlayerBar).fillAmount < 1f);
        var bossBar = S.BossHP.GetComponent<BossHPBars>();
        Assert.True(S.BossHP.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Treasure?", bossBar.bossName.text);
        Hit();
        Assert.True(bossBar.currentHP < chest.HP);
        // Some blow is a crit: half again a plain blow's 180-220.
        int most = 0;
        // Records the largest single drop in the mimic's HP until it vanishes.
        for (int i = 0; i < 60 && Chest.activeSelf; i++) { int h = bossBar.currentHP; Hit(); most = Mathf.Max(most, h - bossBar.currentHP); }
        // Plain blows do 180 to 220, so any drop above 250 must be a crit, which can reach 330.
        Assert.True(most > 250);
        Assert.False(Chest.activeSelf);
        // The mimic gives +2 Attack: 4 becomes 6.
        Assert.Equal(6, GC.Attack);
        Assert.Equal(0.02f, GC.SkillSpeed, 4);
        Assert.False(chest.isMimic);
        Assert.Equal(1, GC.MonstersDefeated);
        Assert.True(Notified("+2"));
        Assert.False(S.BossHP.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("Trust No Object", GC.Achievements);
        Assert.Contains("Are All Of These A Circle?", GC.Achievements);
    }

    static BossHPBars BossBar => S.BossHP.GetComponent<BossHPBars>();
    /// <summary>
    /// The boss bar counts as shown when BossHP's first child is active.
    /// </summary>
    static bool BarShown => S.BossHP.transform.GetChild(0).gameObject.activeSelf;
    /// <summary>
    /// Holds Flee 1.05 s, just past the one second needed, then waits 0.6 s for movement to return,
    /// since it came back after 0.55 s above.
    /// </summary>
    static void Flee()
    {
        Input.Press("Flee");
        Host.Seconds(1.05f);
        Input.Release("Flee");
        Host.Seconds(0.6f);
    }

    [Fact]
    public void BeatingABoss()
    {
        Harness.NewGame();
        // With Attack 99 each blow is large, so the loops below need few hits.
        GC.Attack = 99;
        string name = S.Boss.name;
        Touch(S.Boss);
        Assert.True(BarShown);
        Assert.Equal(name, BossBar.bossName.text);
        Assert.Equal("40000 / 40000", BossBar.hpText.text);
        Assert.Equal("one", AkSoundEngine.Switches["boss_stage"]);
        Assert.True(AkSoundEngine.WasPosted("boss_music"));
        var vignette = (UnityEngine.Rendering.PostProcessing.Vignette)Object.FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().settings[0];
        var cam = S.MainCamera.GetComponent<Camera>();

        // Hits until HP falls below 28000 of 40000, where the music switches to stage two.
        for (int i = 0; i < 20 && BossBar.currentHP >= 28000; i++) Hit();
        Assert.Equal("two", AkSoundEngine.Switches["boss_stage"]);
        // About three seconds later the camera has zoomed to 4.2 and the vignette risen to 0.45.
        Host.Seconds(3.1f);
        Assert.Equal(4.2f, cam.orthographicSize, 3);
        Assert.Equal(0.45f, vignette.intensity.value, 3);
        Assert.NotEqual(Vector3.zero, S.MainCamera.GetComponent<MainCameraScript>().offset);

        // Below 10000 the camera goes to 3 and the vignette to 0.7 after about four seconds.
        for (int i = 0; i < 30 && BossBar.currentHP >= 10000; i++) Hit();
        Host.Seconds(4.1f);
        Assert.Equal(3f, cam.orthographicSize, 3);
        Assert.Equal(0.7f, vignette.intensity.value, 3);
        for (int i = 0; i < 30 && S.Boss.activeSelf; i++) Hit();
        Assert.False(S.Boss.activeSelf);
        Assert.Equal(0f, BossBar.fill.fillAmount);
        Assert.Contains(name, GC.BossesDefeated);
        // At least 20000, since the award comes on top of any earlier exp.
        Assert.True(GC.Exp >= 20000);
        Assert.True(S.LoreEntries[name].GetComponent<LoreController>().unlocked);
        Assert.True(Notified("+ 20000 exp"));
        Assert.True(Notified(name + " Entry"));
        Assert.True(S.BossBanner.activeSelf);
        Assert.True(AkSoundEngine.WasPosted("boss_win_music"));
        Assert.False(BarShown);
        Assert.Equal("1", S.StatToggles["Bosses"].GetComponent<UpdateStatsController>().CountText.text);
        Host.Seconds(0.3f);
        // 0.3 s after the win, the camera is back at 5 and the PostProcessVolume is gone.
        Assert.Equal(5f, cam.orthographicSize, 3);
        Assert.Null(Object.FindObjectOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>());

        // The old scene is kept so the reload can be shown to build a new GameScene.
        var before = S;
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        Assert.NotSame(before, S);
        // In the new scene the beaten boss stays off and the final boss takes its place.
        Assert.False(S.Boss.activeSelf);
        Assert.True(S.FinalBoss.activeSelf);
        Assert.True(S.LoreEntries[name].GetComponent<LoreController>().unlocked);
    }

    [Fact]
    public void TheLadKeepsTheDamageDealtOnItsMillionHPBars()
    {
        Harness.NewGame();
        // Earlier attempts left 10 HP on the active bar, so the first blow empties it.
        GC.finalBossDamage = 499990;
        Touch(S.FinalBoss);
        var extra = BossBar.extraBars.transform;
        Assert.True(BossBar.extraBars.activeSelf);
        // The second extra bar is lit and the third is not.
        Assert.True(extra.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.False(extra.GetChild(2).GetChild(0).gameObject.activeSelf);
        Assert.Equal("2000010 / 2500000", BossBar.hpText.text);
        Hit(); Hit(); Hit();
        // Three blows use up the active bar and the next one, so the second extra bar goes dark.
        Assert.False(extra.GetChild(1).GetChild(0).gameObject.activeSelf);
        int dealt = 2500000 - BossBar.currentHP;
        Assert.True(dealt > 499990);
        // Fleeing stores the total dealt as finalBossDamage.
        Flee();
        Assert.Equal(dealt, GC.finalBossDamage);

        Touch(S.FinalBoss);
        // The next fight starts from the stored damage.
        Assert.Equal(2500000 - dealt, BossBar.currentHP);
        Hit();
        int more = 2500000 - BossBar.currentHP;
        // Misses until the fight is lost; the loss stores the new total as well.
        for (int i = 0; i < 20 && S.CombatUI.activeSelf; i++) Miss();
        Assert.False(S.CombatUI.activeSelf);
        Assert.True(more > dealt);
        Assert.Equal(more, GC.finalBossDamage);
        // Loading the save keeps the stored damage.
        GC.Load(1);
        Assert.Equal(more, GC.finalBossDamage);
        // A million-HP blow on a partly spent bar uses up the next bar and leaves the same share.
        Touch(S.FinalBoss);
        float share = BossBar.fill.fillAmount;
        // Removing exactly one bar's worth from a partly spent bar leaves the active bar at the
        // same fill.
        BossBar.UpdateBossHP(1000000);
        Assert.False(extra.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(share, BossBar.fill.fillAmount, 4);
        // An exact multiple of a million keeps a full active bar; a boss within one bar keeps its saved damage.
        BossBar.InitiateBossHPBar(2000000, "Lad");
        BossBar.UpdateBossHP(100);
        Assert.True(extra.GetChild(0).GetChild(0).gameObject.activeSelf);
        GC.finalBossDamage = 1000;
        // At 40000 HP, a single bar, passing 1000 saved damage shows 39000 of 40000.
        BossBar.InitiateBossHPBar(40000, "Lad", GC.finalBossDamage);
        Assert.Equal("39000 / 40000", BossBar.hpText.text);
    }


    [Fact]
    public void BossGimmicks()
    {
        Harness.NewGame();
        GC.Attack = 10;
        // The gimmick flags are set on the boss before each Touch and cleared after each Flee, so
        // each block tests one set of flags.
        var bc = S.Boss.GetComponent<BossController>();
        var rt = (RectTransform)S.CombatUI.transform;
        Vector3 uiAt = rt.position;

        // confuse: each direction counts as its opposite.
        bc.confuse = true;
        Touch(S.Boss);
        // Eight pushes on each stick, each the opposite of its prompt ((code + 2) % 4), and every
        // one lowers the boss HP.
        for (int i = 0; i < 16; i++)
        {
            string stick = i < 8 ? "l" : "r";
            int hp0 = BossBar.currentHP;
            Push(stick, (Prompt(stick) + 2) % 4);
            Assert.True(BossBar.currentHP < hp0);
        }
        Assert.Equal(1f, Fill(PlayerBar).fillAmount);
        // Under confuse, the prompt's own direction is now wrong and hurts the player.
        Push("l", Prompt("l"));
        Assert.True(Fill(PlayerBar).fillAmount < 1f);
        Flee();
        bc.confuse = false;

        // giant: every blow is a crit at triple damage; space: Roll strikes for 9999 or more.
        bc.giant = bc.space = true;
        Touch(S.Boss);
        Hit();
        Assert.EndsWith("!", Object.FindObjectOfType<DamagePopUp>().GetComponent<TextMeshPro>().text);
        // A crit at least 1350 at Attack 10, and the popup ends with "!".
        Assert.True(Popup() >= 1350);
        int hp = BossBar.currentHP;
        // Roll is held for two frames and must remove at least 9999 HP at once.
        Input.Press("Roll");
        Host.Frames(2);
        Input.Release("Roll");
        Assert.True(hp - BossBar.currentHP >= 9999);
        Flee();
        bc.giant = bc.space = false;

        // badCam tilts the combat UI, prompts keep their meaning, and every exit puts it back;
        // annoying chatters until the fight ends.
        bc.badCam = bc.annoying = true;
        Touch(S.Boss);
        // The combat UI is turned to 225° and moved by (450, -150).
        Assert.Equal(225f, rt.eulerAngles.z, 2);
        Assert.Equal(uiAt + new Vector3(450, -150), rt.position);
        Assert.True(AkSoundEngine.WasPosted("pu_loop"));
        hp = BossBar.currentHP;
        // Passing -135 cancels the UI's 225° turn, so the pushed code matches the prompt as shown
        // and counts as a hit.
        Push("l", Prompt("l", -135));
        Assert.True(BossBar.currentHP < hp);
        Flee();
        // Fleeing restores the rotation, position and stops the "pu_loop" sound.
        Assert.Equal(0f, rt.eulerAngles.z, 2);
        Assert.Equal(uiAt, rt.position);
        Assert.True(AkSoundEngine.WasPosted("stop_pu_loop"));
        bc.badCam = bc.annoying = false;

        // rage: after 45 s the boss turns the crit colour and hurts twice as hard.
        bc.rage = true;
        Touch(S.Boss);
        // The first child of the combat UI is a timer shown while rage runs.
        var timer = S.CombatUI.transform.GetChild(0).gameObject;
        Assert.True(timer.activeSelf);
        Miss();
        // Before 45 s the boss's blow on a miss lands in 135 to 248; after 46 s, 270 to 495, twice
        // both ends.
        Assert.InRange(Popup(), 135, 248);
        Host.Seconds(46);
        Assert.Equal(S.Boss.GetComponent<SpriteRenderer>().color, S.Bosses.GetComponent<CombatController>().slashCrit);
        Miss();
        Assert.InRange(Popup(), 270, 495);
        Flee();
        // Fleeing restores the boss's white colour and hides the timer.
        Assert.Equal(Color.white, S.Boss.GetComponent<SpriteRenderer>().color);
        Assert.False(timer.activeSelf);
        bc.rage = false;

        // race: the fight is lost when its minute runs out.
        bc.race = true;
        Touch(S.Boss);
        // At 59 s the fight goes on; by 60.2 s it is lost, the boss bar hidden and the timer gone.
        Host.Seconds(59);
        Assert.True(S.CombatUI.activeSelf);
        Host.Seconds(1.2f);
        Assert.False(S.CombatUI.activeSelf);
        Assert.False(BarShown);
        Assert.False(timer.activeSelf);
        // The wait lets movement return after the loss before the next Touch.
        Host.Seconds(1.1f);
        bc.race = false;

        // revive: beaten once, the boss comes back with half its HP, then falls for good.
        GC.Attack = 99;
        bc.revive = true;
        Touch(S.Boss);
        // Hits until HP reaches 0; the fight UI closes and the music goes to stage "three".
        for (int i = 0; i < 30 && BossBar.currentHP > 0; i++) Hit();
        Assert.False(S.CombatUI.activeSelf);
        Assert.Equal("three", AkSoundEngine.Switches["boss_stage"]);
        Host.Seconds(2);
        Assert.True(S.CombatUI.activeSelf);
        // Two seconds later the fight resumes at 20000, half the boss's 40000.
        Assert.Equal("20000 / 20000", BossBar.hpText.text);
        Assert.True(S.Boss.activeSelf);
        for (int i = 0; i < 30 && S.Boss.activeSelf; i++) Hit();
        Assert.False(S.Boss.activeSelf);
    }

    [Fact]
    public void ExpLevelsAndTheHudCounters()
    {
        Harness.NewGame();
        Assert.Equal(": 1", S.AttackText.text);
        Assert.Equal("0", S.MonsterText.text);
        EnterDungeon();
        Touch(Foe());
        for (int i = 0; i < 40 && S.CombatUI.activeSelf; i++) Hit();
        // The first foe's 100 exp takes level 1 to 2 and gives one skill point.
        Assert.Equal(2, GC.Level);
        Assert.Equal(1, GC.SkillPoints);
        Assert.True(Notified("+ 100 exp"));
        // The monster counter on the HUD updates on the next frame.
        Host.Frame();
        Assert.Equal("1", S.MonsterText.text);

        // One award may pass several levels; the standard award grows with the level and the boost.
        var lu = S.Player.GetComponent<LevelUpController>();
        // 100 + 1000 = 1100 passes two more levels in one award: level 3 and two skill points.
        lu.AddExp(1000);
        Assert.Equal(3, GC.Level);
        Assert.Equal(2, GC.SkillPoints);
        Assert.Equal(1100, GC.Exp);
        Assert.Equal(1000, lu.ExpAdded);
        Assert.True(GC.ExpToLevel > GC.Exp && GC.PrevLevel <= GC.Exp);
        GC.ExpBoostMultiplier = 1.5f;
        // Without an amount, the award at level 3 with a 1.5 boost is 450, so Exp becomes 1100 +
        // 450 = 1550.
        lu.AddExp();
        Assert.Equal(450, lu.ExpAdded);
        GC.Level = 120;
        // At level 120 the 5000 is dropped: Exp stays 1550 and ExpAdded is 0.
        lu.AddExp(5000);
        Assert.Equal(1550, GC.Exp);
        Assert.Equal(0, lu.ExpAdded);

        GC.Attack = 7;
        // Counts above 99999 show as "99999+".
        GC.MonstersDefeated = 100000;
        Host.Frame();
        Assert.Equal(": 7", S.AttackText.text);
        Assert.Equal("99999+", S.MonsterText.text);
    }

    /// <summary>
    /// Finds a skill node by name under the tree's "Nodes" child.
    /// </summary>
    static GameObject Node(int tree, string name) => S.Trees[tree].transform.Find("Nodes/" + name).gameObject;
    /// <summary>
    /// Runs a frame before and after the click so the tree's state and the results are both
    /// current.
    /// </summary>
    static void Learn(int tree, string name) { Host.Frame(); Node(tree, name).GetComponent<Button>().Click(); Host.Frame(); }
    static string InfoText(string child) => S.SkillInfo.transform.Find(child).GetComponent<TextMeshProUGUI>().text;
    static void OpenSkills()
    {
        // Pause opens the menu, and header button 1 opens the skills page; two frames let it
        // become active.
        Input.Press("Pause");
        Host.Frame();
        Input.Release("Pause");
        S.HeaderButtons[1].Click();
        Host.Frames(2);
        Assert.True(S.SkillsMenu.activeInHierarchy);
    }

    [Fact]
    public void LearningSkills()
    {
        Harness.NewGame();
        // From level 1, 1000 exp gives two skill points, which turns on the reminder.
        S.Player.GetComponent<LevelUpController>().AddExp(1000);
        Host.Frame();
        Assert.True(S.SPReminder.transform.GetChild(0).gameObject.activeSelf);
        OpenSkills();
        var roll = Node(0, "Roll").GetComponent<SkillNodeController>();
        var feet = Node(0, "Swift Feet").GetComponent<SkillNodeController>();
        // Roll can be learned at once; Swift Feet needs one point already in the tree.
        Assert.True(roll.learnable);
        Assert.False(feet.learnable);

        S.EventSystem.SetSelectedGameObject(roll.gameObject);
        Assert.Equal("Roll", InfoText("Title"));
        Assert.Equal("1", InfoText("Cost"));
        Assert.Equal("2", InfoText("SP"));
        Assert.False(S.SkillInfo.transform.Find("PITRequired").gameObject.activeSelf);
        S.EventSystem.SetSelectedGameObject(feet.gameObject);
        Assert.True(S.SkillInfo.transform.Find("PITRequired").gameObject.activeSelf);
        Assert.Equal("1", InfoText("PITRequired/Number"));
        // With nothing selected the info panel shows its "Skills" title and hides cost and
        // requirement.
        S.EventSystem.SetSelectedGameObject(null);
        Assert.Equal("Skills", InfoText("Title"));
        Assert.False(S.SkillInfo.transform.Find("Cost").gameObject.activeSelf);
        Assert.False(S.SkillInfo.transform.Find("PITRequired").gameObject.activeSelf);

        // Clicking a node that cannot be learned changes nothing.
        Learn(0, "Swift Feet");
        Assert.False(feet.learned);
        Learn(0, "Roll");
        Assert.True(roll.learned);
        Assert.Contains("Roll", GC.SkillsUnlocked);
        // Roll costs one point: two skill points become one, and one point enters tree one.
        Assert.Equal(1, GC.SkillPoints);
        Assert.Equal(1, GC.TreeOneSP);
        Assert.Equal("1", S.SkillsHeader.transform.Find("SkillPoints").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("1", S.SkillsHeader.transform.Find("TreeOne").GetComponent<TextMeshProUGUI>().text);
        // One point in tree one fills the tree's image to 0.228.
        Assert.Equal(0.228f, S.Trees[0].GetComponent<Image>().fillAmount, 3);
        Assert.True(S.Trees[0].transform.Find("Paths/Roll - Swift Feet/Line").gameObject.activeSelf);
        Assert.True(feet.learnable);
        // Raising the tree to 39 before Swift Feet gives the "Power Creep" achievement with its
        // 0.5 SkillSpeed.
        GC.TreeOneSP = 39;
        Learn(0, "Swift Feet");
        Assert.Contains("Power Creep", GC.Achievements);
        Assert.Equal(0.5f, GC.SkillSpeed);
        Assert.Equal(0, GC.SkillPoints);
        Assert.False(S.SPReminder.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void SkillCostsPathsChallengeCodesAndLoading()
    {
        Harness.NewGame();
        GC.SkillPoints = 2;
        // SkillSpeed 1.8, so the later Swift Feet cannot push it past 2.
        GC.SkillSpeed = 1.8f;
        OpenSkills();
        Learn(1, "Eagle Vision");
        Learn(1, "Quick Study");
        Assert.True(Node(1, "Quick Study").GetComponent<SkillNodeController>().learned);
        Assert.Equal(1.1f, GC.ExpBoostMultiplier, 4);
        Assert.Equal(5, GC.ChallengeLevel);
        // Enough points in the tree but too few skill points: locked.
        GC.SkillPoints = 1;
        Learn(1, "Hard Mode");
        Assert.False(Node(1, "Hard Mode").GetComponent<SkillNodeController>().learned);
        Assert.Equal(1, GC.SkillPoints);

        // A path holds its next node until the first is learned, whatever the tree holds.
        GC.SkillPoints = 10;
        GC.TreeThreeSP = 5;
        // Advanced Tracking stays locked until Fast Travel before it on its path is learned.
        Learn(2, "Advanced Tracking");
        Assert.False(Node(2, "Advanced Tracking").GetComponent<SkillNodeController>().learned);
        Learn(2, "Fast Travel");
        Learn(2, "Advanced Tracking");
        Assert.True(Node(2, "Advanced Tracking").GetComponent<SkillNodeController>().learned);
        Assert.Equal("7", S.Trees[2].transform.Find("PITText").GetComponent<TextMeshProUGUI>().text);

        Learn(1, "Hard Mode");
        Learn(2, "Hardest Mode");
        // Hard Mode and Hardest Mode raise ChallengeLevel from 5 to 8.
        Assert.Equal(8, GC.ChallengeLevel);
        Learn(0, "Roll");
        Learn(0, "Swift Feet");
        // 1.8 + 0.5 would pass 2, and SkillSpeed stops at 2.
        Assert.Equal(2f, GC.SkillSpeed);
        Learn(0, "Roll");
        // Clicking an already learned Roll adds nothing: tree one holds only Roll and Swift Feet.
        Assert.Equal(2, GC.TreeOneSP);

        // Saved skills come back learned on load, with nothing spent again.
        GC.Save();
        // Skill points are recorded before the reload to show loading spends none again.
        int sp = GC.SkillPoints;
        LevelManager.lm.LoadToLevel(1, 1);
        Host.Seconds(1.5f);
        OpenSkills();
        var roll = Node(0, "Roll");
        Assert.True(roll.GetComponent<SkillNodeController>().learned);
        // A node loaded as learned shows its first child's image full.
        Assert.Equal(1f, roll.transform.GetChild(0).GetComponent<Image>().fillAmount);
        Assert.False(Node(0, "Float").GetComponent<SkillNodeController>().learned);
        Assert.Equal(sp, GC.SkillPoints);
        Assert.Equal(2, GC.TreeOneSP);
        Assert.Equal("2", S.Trees[0].transform.Find("PITText").GetComponent<TextMeshProUGUI>().text);
    }
}
