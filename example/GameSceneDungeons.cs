/*
 * Builds the game scene's combat setup in one pass, at scene construction: an inactive Prefabs
 * holder of templates (blink, two enemy kinds, health bar, damage popup, slash, combat input),
 * then the combat HUD, the boss bar and banner, the transition overlay, two combat controllers,
 * two dungeons, the encounter spawner and two bosses. Each step fills component fields with
 * objects made earlier in the same method, so the order matters. Prefabs and its Blink child must
 * exist before any Blinks call, BeastPF and SlimePF before Dungeon and the encounter controller,
 * and DungeonEnemies, Bosses and DungeonWrap before Dungeon and BossObject. It finishes by handing
 * over to BuildSkills.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>The game scene's encounters, dungeons, combat, bosses and chests.</summary>
public partial class GameScene
{
    // Encounters and dungeons.
    public GameObject Encounters, DungeonWrap, Transition, DungeonEnemies;
    /// <summary>
    /// Holds the easy and the hard dungeon, in that order, once BuildDungeons has run.
    /// </summary>
    public GameObject[] Dungeons;
    // Combat: the UI on the HUD and the templates that combat copies.
    public GameObject CombatUI, BossHP, BossBanner, Prefabs, BeastPF, SlimePF;
    // Bosses under the object that fights them and counts them.
    public GameObject Bosses, Boss, FinalBoss;
    // HUD counters.
    public TextMeshProUGUI AttackText, MonsterText;

    /// <summary>
    /// Reads Player, MainCamera, HUDCanvas, PickUpManagerGO, UIManagerGO, AchievementsGO,
    /// FastTravelGO and ProgressGO, so all of them must exist first; PickUpManagerGO must also
    /// carry a PickUpManager or the lookup further down fails.
    /// </summary>
    void BuildDungeons()
    {
        // Hits in a boss fight's last stage shake the camera.
        MainCamera.AddComponent<CameraShake>();

        // Templates, kept under an inactive holder.
        Prefabs = new GameObject("Prefabs");
        // The holder is switched off before any template is added, so none of the templates'
        // components run in the scene.
        Prefabs.SetActive(false);
        // Blinks finds this object by its name under Prefabs, so it must be created before the
        // first Blinks call and must keep the name Blink.
        var blink = Child("Blink", Prefabs);
        blink.AddComponent<SpriteRenderer>();
        blink.AddComponent<DamageBlinkCD>();
        // Whatever takes hits blinks: the player, the enemies, the chests and the bosses.
        Blinks(Player);
        // The enemy templates come after Blink because Enemy calls Blinks on each; the Difficulty
        // given here is stored on the template's RandomEncounter.
        BeastPF = Enemy("Beast", Difficulty.Hard);
        SlimePF = Enemy("Slime", Difficulty.Easy);

        // The health bar template has Back and Fill images under Bar; this same holder is passed
        // to both combat controllers.
        var healthBar = Child("HealthBar", Prefabs);
        var bar = Child("Bar", healthBar);
        Child("Back", bar).AddComponent<Image>();
        Child("Fill", bar).AddComponent<Image>();
        var popup = Child("DamagePopup", Prefabs);
        popup.AddComponent<TextMeshPro>();
        popup.AddComponent<DamagePopUp>().moveYSpeed = 2f;
        var slash = Child("Slash", Prefabs);
        slash.AddComponent<SpriteRenderer>();
        var input = Child("CombatInput", Prefabs, true);
        input.AddComponent<Image>();
        var cia = input.AddComponent<CombatInputArrow>();
        cia.right = Color.green;
        cia.wrong = Color.red;

        // Combat UI on the HUD: child 0 is the rage and race timer.
        CombatUI = Child("CombatUI", HUDCanvas, true);
        // Creating TimerFill before any other child keeps it at index 0; adding a child ahead of
        // it would shift that index.
        var timerFill = Child("TimerFill", CombatUI, true);
        timerFill.AddComponent<Image>();
        timerFill.SetActive(false);
        var leftArrow = Child("LeftArrow", CombatUI, true);
        Child("Base", leftArrow, true);
        var rightArrow = Child("RightArrow", CombatUI, true);
        Child("Base", rightArrow, true);
        var leftArrows = Child("LeftArrows", CombatUI, true);
        var rightArrows = Child("RightArrows", CombatUI, true);
        // Each side gets four arrow images, Arrow0 to Arrow3, at child indices 0 to 3 of their
        // holder.
        for (int i = 0; i < 4; i++)
        {
            Child("Arrow" + i, leftArrows, true).AddComponent<Image>();
            Child("Arrow" + i, rightArrows, true).AddComponent<Image>();
        }
        // Only the Image reference is kept, and it is handed to both combat controllers below as
        // fleeFill.
        var fleeFill = Child("FleeFill", CombatUI, true).AddComponent<Image>();
        var tutorial = Child("Tutorial", CombatUI, true);
        // CombatTutorial sits on CombatUI itself and is given the Tutorial object, its Keys and
        // Con children and two hint Animators, so it is switched off along with CombatUI at the
        // end of this block.
        var ct = CombatUI.AddComponent<CombatTutorial>();
        ct.tutorial = tutorial;
        ct.keys = Child("Keys", tutorial, true);
        ct.con = Child("Con", tutorial, true);
        ct.left = Child("LeftHint", tutorial, true).AddComponent<Animator>();
        ct.right = Child("RightHint", tutorial, true).AddComponent<Animator>();
        // CombatUI is hidden only after all its children and the tutorial are wired, so every
        // field set above points at an object that exists.
        CombatUI.SetActive(false);

        // The boss bar: child 0 is the panel it shows, with up to five extra million-HP bars.
        BossHP = Child("BossHP", HUDCanvas, true);
        // Panel is created first so it is BossHP's child 0; hiding it at the end hides the visible
        // bar while BossHP and its BossHPBars component stay active.
        var panel = Child("Panel", BossHP, true);
        var bhp = BossHP.AddComponent<BossHPBars>();
        bhp.bossNameGO = Child("BossName", panel, true);
        bhp.bossName = bhp.bossNameGO.AddComponent<TextMeshProUGUI>();
        bhp.hpText = Tmp("HPText", panel, "");
        bhp.hpAndBorders = Child("HPAndBorders", panel, true);
        bhp.fill = Child("Fill", bhp.hpAndBorders, true).AddComponent<Image>();
        bhp.extraBars = Child("ExtraBars", panel, true);
        // Five Bar objects, Bar0 to Bar4, each with one Pip child; only the pips start hidden, the
        // Bar objects stay active.
        for (int i = 0; i < 5; i++) Child("Pip", Child("Bar" + i, bhp.extraBars, true), true).SetActive(false);
        bhp.min = 0;
        bhp.max = 600;
        bhp.barTimerMax = 1;
        panel.SetActive(false);

        // The banner starts hidden and the same object is passed to both combat controllers as
        // bossDefeatedGO.
        BossBanner = Child("BossDefeated", HUDCanvas, true);
        var btf = BossBanner.AddComponent<BigTextFade>();
        btf.img = BossBanner.AddComponent<Image>();
        btf.text = Tmp("Text", BossBanner, "Boss Defeated");
        BossBanner.SetActive(false);

        // The transition overlay: its clip's event calls TriggerMove halfway through.
        Transition = Child("Transition", HUDCanvas, true);
        Transition.AddComponent<Image>();
        // This Animator is kept in transAnim and given to DungeonController further down;
        // MoveToDungeonTrigger is added to the same object only once DungeonWrap exists.
        var transAnim = Transition.AddComponent<Animator>();

        // Fights in dungeons run on the object that holds the spawned enemies; bosses on their own.
        var world = new GameObject("Combat");
        DungeonEnemies = Child("DungeonEnemies", world);
        Bosses = Child("Bosses", world);
        // Both holders get identical links, so a change to one field here applies to dungeon
        // fights and boss fights alike.
        foreach (var go in new[] { DungeonEnemies, Bosses })
        {
            var cc = go.AddComponent<CombatController>();
            cc.PickUpManagerGO = PickUpManagerGO;
            cc.player = Player;
            cc.combatUI = CombatUI;
            cc.healthBar = healthBar;
            cc.UIManagerGO = UIManagerGO;
            cc.DamagePopup = popup;
            cc.bossHealthBar = BossHP;
            cc.combatInput = input;
            cc.slash = slash;
            cc.cam = MainCamera;
            cc.bossDefeatedGO = BossBanner;
            cc.chievoControllerGO = AchievementsGO;
            cc.leftArrow = leftArrow.transform;
            cc.rightArrow = rightArrow.transform;
            cc.leftArrows = leftArrows.transform;
            cc.rightArrows = rightArrows.transform;
            cc.fleeFill = fleeFill;
            // A critical slash is tinted red 1, green 0.3, blue 0.1, an orange red, against white
            // for an ordinary one.
            cc.slashCrit = new Color(1, 0.3f, 0.1f);
            cc.defaultColor = Color.white;
        }

        // Dungeons, far from the overworld.
        DungeonWrap = new GameObject("Dungeons");
        // The dungeons sit 100 units apart at x 1000 and x 1100, far from the bosses, which stand
        // within 40 units of x 0.
        var easy = Dungeon("Easy Dungeon", Difficulty.Easy, new Vector3(1000, 0));
        var hard = Dungeon("Hard Dungeon", Difficulty.Hard, new Vector3(1100, 0));
        Dungeons = new[] { easy, hard };
        var dc = DungeonWrap.AddComponent<DungeonController>();
        dc.dungeons = Dungeons;
        dc.easyDungeons = new[] { easy };
        dc.hardDungeons = new[] { hard };
        // The easy dungeon doubles as the spawner object DungeonController is given.
        dc.dungeonSpawnerGO = easy;
        dc.player = Player;
        dc.PickUpManagerGO = PickUpManagerGO;
        dc.fastTravelGO = FastTravelGO;
        dc.anim = transAnim;
        // A dungeon starting cancels an arrow or fishing challenge.
        PickUpManagerGO.GetComponent<PickUpManager>().dungeon = DungeonWrap;
        // MoveToDungeonTrigger sits on the Transition object whose Animator was created above and
        // points back at DungeonWrap, where the DungeonController lives.
        Transition.AddComponent<MoveToDungeonTrigger>().DungeonControllerGO = DungeonWrap;

        Encounters = new GameObject("Encounters");
        // EncounterController gets both enemy templates and DungeonWrap, the same templates the
        // dungeons spawn from.
        var ec = Encounters.AddComponent<EncounterController>();
        ec.player = Player;
        ec.beastPF = BeastPF;
        ec.slimePF = SlimePF;
        ec.DungeonWrap = DungeonWrap;
        ec.PickUpManagerGO = PickUpManagerGO;
        ec.cooldownMin = 5;
        ec.cooldownMax = 15;
        ec.timer = 20;

        // Bosses, each named as its lore entry.
        Boss = BossObject("Morimat, King of the Wyrms", new Vector3(40, 60), 40000, 3, 20000);
        // This boss has 2500000 HP, attack 1 and 100000 exp, and gets two BossController flags set
        // right after it is built.
        FinalBoss = BossObject("The Lad", new Vector3(-40, 80), 2500000, 1, 100000);
        FinalBoss.GetComponent<BossController>().TheLad = true;
        FinalBoss.GetComponent<BossController>().scale = true;
        // BossList and UpdateBossCompletion go on the Bosses holder, which already carries a
        // CombatController from the loop above.
        Bosses.AddComponent<BossList>().chievosGO = AchievementsGO;
        Bosses.AddComponent<UpdateBossCompletion>().progressGO = ProgressGO;

        // HUD counters.
        AttackText = Tmp("AttackCount", HUDCanvas, "");
        AttackText.gameObject.AddComponent<AttackDisplay>();
        MonsterText = Tmp("MonsterCount", HUDCanvas, "");
        MonsterText.gameObject.AddComponent<MonsterDisplay>();

        // The skill trees are built only from here, as the last step of this method.
        BuildSkills();
    }

    /// <summary>
    /// Adds TakeDamage to go and points it at the Blink template under Prefabs; if Prefabs has no
    /// child named Blink, Find returns null and reading its gameObject throws.
    /// </summary>
    void Blinks(GameObject go)
    {
        var td = go.AddComponent<TakeDamage>();
        td.blink = Prefabs.transform.Find("Blink").gameObject;
        td.blinkType = Spr("blink");
    }

    /// <summary>
    /// Builds an inactive enemy template under Prefabs: a gravity-free Rigidbody2D and a trigger
    /// collider so it moves without falling and reports overlaps instead of colliding solidly, and
    /// a RandomEncounter carrying its movement limits and the given Difficulty.
    /// </summary>
    GameObject Enemy(string name, Difficulty d)
    {
        var e = Child(name, Prefabs);
        e.AddComponent<SpriteRenderer>();
        e.AddComponent<Rigidbody2D>().gravityScale = 0;
        e.AddComponent<CircleCollider2D>().isTrigger = true;
        e.AddComponent<Animator>();
        var re = e.AddComponent<RandomEncounter>();
        re.speed = 3;
        re.minMoveTime = 1;
        re.maxMoveTime = 3;
        re.maxDistance = 25;
        re.difficulty = d;
        Blinks(e);
        return e;
    }

    /// <summary>
    /// Builds one dungeon under DungeonWrap at the given world position: three barrier and spawn
    /// pairs, a player spawn, a chest, an exit and a DungeonSpawner wired to them; spawned enemies
    /// go under the shared DungeonEnemies, so that object must already exist.
    /// </summary>
    GameObject Dungeon(string name, Difficulty d, Vector3 at)
    {
        var go = Child(name, DungeonWrap);
        go.transform.position = at;
        var spawns = Child("SpawnPoints", go);
        var barriers = Child("Barriers", go);
        // Pair i puts its spawn point 2 units below its barrier: i = 0 gives spawn y 2 and barrier
        // y 4, i = 2 gives spawn y 14 and barrier y 16, all below the chest at y 20.
        for (int i = 0; i < 3; i++)
        {
            var b = Child("Barrier" + i, barriers);
            b.transform.localPosition = new Vector3(0, 4 + 6 * i);
            b.AddComponent<BoxCollider2D>();
            // Barriers start inactive; each spawn point's DungeonBarrier keeps a reference to its
            // own barrier.
            b.SetActive(false);
            var p = Child("Spawn" + i, spawns);
            p.transform.localPosition = new Vector3(0, 2 + 6 * i);
            p.AddComponent<DungeonBarrier>().barrier = b;
        }
        // PlayerSpawn keeps local position zero, the dungeon's own position.
        var playerSpawn = Child("PlayerSpawn", go);
        var chest = Child("Chest", go);
        chest.transform.localPosition = new Vector3(0, 20);
        chest.AddComponent<SpriteRenderer>();
        chest.AddComponent<BoxCollider2D>().isTrigger = true;
        var tc = chest.AddComponent<TreasureController>();
        tc.player = Player;
        tc.UImanagerGO = UIManagerGO;
        tc.chievoControllerGO = AchievementsGO;
        // The chest reports to DungeonEnemies, the same combat object the spawned enemies are
        // parented to.
        tc.combatGO = DungeonEnemies;
        Blinks(chest);
        var exit = Child("Exit", go);
        // The exit sits at local y -2, below the player spawn at 0 and the first enemy spawn at 2.
        exit.transform.localPosition = new Vector3(0, -2);
        exit.AddComponent<BoxCollider2D>().isTrigger = true;
        var ex = exit.AddComponent<DungeonExitController>();
        ex.player = Player;
        ex.dngController = DungeonWrap;
        ex.fill = Child("Fill", exit).AddComponent<Image>();
        // The exit's fill image starts empty.
        ex.fill.fillAmount = 0;
        var ds = go.AddComponent<DungeonSpawner>();
        ds.enemySpawnWrap = spawns.transform;
        ds.playerSpawn = playerSpawn.transform;
        ds.player = Player.transform;
        ds.enemyWrap = DungeonEnemies.transform;
        ds.beastPF = BeastPF;
        ds.slimePF = SlimePF;
        ds.treasure = chest;
        ds.difficulty = d;
        return go;
    }

    /// <summary>
    /// Places a boss at a world position under Bosses with a trigger collider, TakeDamage through
    /// Blinks and a BossController holding hp, att and exp; its lore entry reuses the same name, so
    /// a boss named X gets the text The tale of X.
    /// </summary>
    GameObject BossObject(string name, Vector3 at, int hp, int att, int exp)
    {
        var go = Child(name, Bosses);
        go.transform.position = at;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        Blinks(go);
        var bc = go.AddComponent<BossController>();
        bc.HP = hp;
        bc.Att = att;
        bc.exp = exp;
        bc.player = Player;
        go.AddComponent<LoreInteraction>().lore = LoreEntry(name, "The tale of " + name + ".");
        return go;
    }
}
