/*
 * Runs a turn-free arrow-matching battle between the player and a regular enemy, a mimic or a
 * boss, and then cleans up after a win, a loss or a flee. Combat is a coroutine that runs once per
 * frame until the shared done flag is set. Each frame it reads left- and right-stick flicks and
 * compares them with the head of two random arrow queues. A match damages the enemy and a miss
 * damages the player. Update runs alongside it, easing the camera, vignette and zoom between boss
 * stages and counting the music and combat timers. Damage and player HP come from the same level
 * formula in DamageAmount and PlayerHP.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using TMPro;

public class CombatController : MonoBehaviour
{
    public GameObject PickUpManagerGO, player, combatUI, healthBar, UIManagerGO, DamagePopup, bossHealthBar, combatInput, slash, cam, bossDefeatedGO, chievoControllerGO;
    public Transform leftArrow, rightArrow, leftArrows, rightArrows;
    public Image fleeFill;
    private PickUpManager pickUpManager;
    private Rigidbody2D rb2d;
    private LevelUpController LvlUpC;
    private UIManager uIManager;
    private BossHPBars bossHPBars;
    private MainCameraScript mainCameraScript;
    private CameraShake cameraShake;
    /// <summary>
    /// Orthographic size the camera returns to when a fight ends. It is also the reference in
    /// StartCameraTransition: a target size equal to it gives a zero camera offset.
    /// </summary>
    private float cameraOSize = 5f;
    /// <summary>
    /// done is set only by Combat when the fight ends, and it stops both loops. movingCam is true
    /// while Update is easing the camera toward a target set by StartCameraTransition.
    /// </summary>
    private bool done, movingCam;
    /// <summary>
    /// Player maximum HP and remaining HP for the current fight. PlayerHP sets the maximum at the
    /// start, and HurtPlayer lowers the remaining HP.
    /// </summary>
    private int PHP, currentPHP;
    private PostProcessVolume volume;
    private Vignette vignette;
    private BossStage stage;
    private Camera mainCam;
    private Vector3 newCamVec, currentCamVec;
    /// <summary>
    /// Eased camera transition state: the start and target values and their duration (camTimer)
    /// with elapsed time (currentCamTimer). musicTimer and combatTime count seconds of active
    /// fighting and are read by the stage and rage checks in Combat.
    /// </summary>
    private float currentIntensity, newIntensity, currentCamSize, newCamSize, camTimer = 1, currentCamTimer, musicTimer, combatTime, rotateAmount;
    private EnviromentSoundController ESC;
    private CombatTutorial combatTutorial;
    private BigTextFade bigTextFade;
    public Color slashCrit, defaultColor;
    private AchievementsController achievementsController;
    /// <summary>
    /// Set once a rage boss has turned, and it makes DamageAmount double any damage aimed at the
    /// player. Combat resets it at the start of every fight.
    /// </summary>
    private bool rage;

    /// <summary>
    /// Caches components from the inspector-assigned objects. Each listed object must carry the
    /// named component, or later calls fail with a null reference.
    /// </summary>
    private void Awake()
    {
        pickUpManager = PickUpManagerGO.GetComponent<PickUpManager>();
        rb2d = player.GetComponent<Rigidbody2D>();
        LvlUpC = player.GetComponent<LevelUpController>();
        uIManager = UIManagerGO.GetComponent<UIManager>();
        bossHPBars = bossHealthBar.GetComponent<BossHPBars>();
        mainCam = cam.GetComponent<Camera>();
        mainCameraScript = cam.GetComponent<MainCameraScript>();
        cameraShake = cam.GetComponent<CameraShake>();
        ESC = player.GetComponent<EnviromentSoundController>();
        combatTutorial = combatUI.GetComponent<CombatTutorial>();
        bigTextFade = bossDefeatedGO.GetComponent<BigTextFade>();
        achievementsController = chievoControllerGO.GetComponent<AchievementsController>();
    }

    /// <summary>
    /// Advances the camera transition and the fight timers each frame. Neither runs once done is
    /// set.
    /// </summary>
    void Update()
    {
        if (!done && movingCam)
        {
            currentCamTimer += Time.deltaTime;
            // Clamping to camTimer lets the equality test below end the transition exactly on its
            // last frame.
            if (currentCamTimer > camTimer)
            {
                currentCamTimer = camTimer;
            }
            float t = currentCamTimer / camTimer;
            // Eases size and offset, while the vignette below uses the linear t. For example, t =
            // 0.25 gives b = 0.0625 × 2.5 = 0.15625, and t = 0.5 gives b = 0.5.
            float b = t * t * (3 - 2 * t); //smoothstep

            mainCam.orthographicSize = Mathf.Lerp(currentCamSize, newCamSize, b);

            vignette.intensity.value = Mathf.Lerp(currentIntensity, newIntensity, t);

            Vector3 newPos = Vector3.Lerp(currentCamVec, newCamVec, b);
            mainCameraScript.offset = newPos;

            if (currentCamTimer == camTimer)
            {
                movingCam = false;
            }
        }

        // The timers only count while player movement is locked, which Combat does for the whole
        // fight.
        if (!pickUpManager.movement && !done)
        {
            musicTimer += Time.deltaTime;
            combatTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Drives one whole fight and is meant to be started as a coroutine. HP is the enemy's maximum
    /// HP, and OppForce is the push applied to the player on flee or loss. The boss path reads its
    /// behaviour flags from BossController and uses the shared boss bar. A mimic also uses the boss
    /// bar but is otherwise treated as a regular enemy. Every exit path restores movement, hides
    /// the UI and sets done.
    /// </summary>
    public IEnumerator Combat(int HP, Vector2 OppForce, GameObject enemy, bool boss = false, bool mimic = false)
    {
        pickUpManager.movement = false;
        done = false;
        rb2d.velocity = Vector2.zero;
        stage = BossStage.One;
        combatTime = 0;
        rage = false;
        rotateAmount = 0f;

        bool confuse = false, giant = false, gimmickFight = false, rageFight = false, race = false, sleeping = false, badCam = false, annoying = false, reviver = false, revived = false;
        RectTransform rtCUI = combatUI.GetComponent<RectTransform>();
        // Alternate UI position for badCam fights, 450 units right and 150 down from the normal
        // place. The normal position is kept so it can be restored on exit.
        Vector3 defaultCombatUI = rtCUI.position, badCombatUI = new Vector3(defaultCombatUI.x + 450, defaultCombatUI.y - 150, defaultCombatUI.z);
        Image timerFill = null;
        // The countdown values are in seconds. t is the remaining hold time needed to flee and
        // starts full at fleeTimer, 1 s.
        float timer = 0, sleepingTimer = 30, rageTimer = 45, raceTimer = 60, fleeTimer = 1, t = fleeTimer;
        int currentHP = HP;
        float perComplete = (float)currentHP / (float)HP;
        BossController bossController = null;
        if (boss)
        {
            bossController = enemy.GetComponent<BossController>();
            InitalizeVignette();
        }
        GameObject HPB = null;
        Image fill = null;
        if (!boss)
        {
            if (!mimic)
            {
                HPB = CreateHealthBar(enemy, player);
                fill = HPB.transform.GetChild(0).GetChild(1).GetComponent<Image>();
                // currentHP still equals HP here, so the bar starts full.
                fill.fillAmount = (float)(currentHP / HP);
            }
            else
            {
                bossHPBars.InitiateBossHPBar(HP, "Treasure?", 0);
            }
            AkSoundEngine.PostEvent("combat_start", player);
        }
        else
        {
            ESC.SetBossStage("one");
            // For this boss, damage stored by an earlier flee or loss is handed to the bar, and
            // the remaining HP is read back from it. UpdateBossStage then jumps straight to the
            // matching stage. For example, a ratio of 0.2 passes both thresholds in one call and
            // lands in stage three.
            if (bossController.TheLad)
            {
                bossHPBars.InitiateBossHPBar(HP, enemy.name, GameControl.control.finalBossDamage);
                currentHP = bossHPBars.currentHP;
                perComplete = (float)currentHP / (float)HP;
                UpdateBossStage(enemy.transform, perComplete, bossController.TheLad);
            }
            else
            {
                bossHPBars.InitiateBossHPBar(HP, enemy.name, 0);
            }
            ESC.PlayBossMusic();
            confuse = bossController.confuse;
            giant = bossController.giant;
            gimmickFight = bossController.space;
            rageFight = bossController.rage;
            race = bossController.race;
            sleeping = bossController.sleeping;
            badCam = bossController.badCam;
            reviver = bossController.revive;
            // A scaling boss hits with the player's own Attack value.
            if (bossController.scale)
            {
                bossController.Att = GameControl.control.Attack;
            }
            if (bossController.annoying)
            {
                annoying = true;
                StartAnnoyingDialogue();
            }
            // Child 0 of the combat UI is the countdown bar shown for rage and race fights.
            if(rageFight || race)
            {
                GameObject go = combatUI.transform.GetChild(0).gameObject;
                go.SetActive(true);
                timerFill = go.GetComponent<Image>();
                timerFill.fillAmount = 1;
            }
            if (rageFight) { timer = rageTimer;  }
            if (race) { timer = raceTimer; }
            if (sleeping) { timer = sleepingTimer; }
        }
        GameObject playerHPB = CreateHealthBar(player, enemy);
        Image pfill = playerHPB.transform.GetChild(0).GetChild(1).GetComponent<Image>();
        // The player's health is rebuilt from the level formula every fight, so damage is not
        // carried between fights.
        PHP = PlayerHP();
        currentPHP = PHP;
        pfill.fillAmount = (float)(currentPHP / PHP);
        musicTimer = 0;

        bool fleeing = false;
        /*controller input*/
        bool LResetAxis = false, LVerticalInUse = false, LHorizontalInUse = false, RResetAxis = false, RVerticalInUse = false, RHorizontalInUse = false;

        // This must run before InitializeArrows. ArrowRotatation adds rotateAmount, so the arrows
        // are drawn rotated with the UI.
        if (badCam)
        {
            rtCUI.position = badCombatUI;
            rotateAmount = -135;
            rtCUI.Rotate(0, 0, rotateAmount);
        }

        combatTutorial.CheckForTutorial();
        combatUI.SetActive(true);
        float fillAmount = 0;
        fleeFill.fillAmount = fillAmount;
        // One queue of random direction codes per side, one code for each arrow child. Element 0
        // is the arrow the player must match next.
        int[] leftInput = InitializeArrows(leftArrows);
        int[] rightInput = InitializeArrows(rightArrows);

        // A mimic lands a free hit on the player before any input is read.
        if (mimic)
        {
            HurtPlayer(pfill);
            StartCoroutine(cameraShake.Shake(.1f, .1f));
        }

        // Hands back control so the input loop's first pass runs on a later frame.
        yield return null;

        while (!done)
        {
            int Lpressed = -1, Rpressed = -1;
            // While the game is paused the loop stalls here, so no timer, flee or input handling
            // advances.
            while (uIManager.paused)
            {
                yield return null;
            }
            // Drains the countdown bar. For example, a race with 15 s left shows 15 / 60 = 0.25,
            // and the bar holds at 0 once time runs out.
            if (rageFight || race)
            {
                timer -= Time.deltaTime;
                float per = 0;
                if (timer > 0)
                {
                    if (rageFight)
                    {
                        per = timer / rageTimer;
                    }
                    if (race)
                    {
                        per = timer / raceTimer;
                    }
                }
                else
                {
                    per = 0;
                }
                timerFill.fillAmount = per;
            }
            if (sleeping)
            {
                timer -= Time.deltaTime;
            }
            // Holding Flee counts t down from 1 s, and the flee bar fills as 1 − t. For example,
            // after 0.4 s held, t = 0.6 and the fill is 0.4.
            if (Input.GetButtonDown("Flee"))
            {
                t = fleeTimer;
            }
            if (Input.GetButton("Flee"))
            {
                t -= Time.deltaTime;
                if (t >= 0)
                {
                    fillAmount = 1 - t / fleeTimer;
                }
                else
                {
                   fillAmount = 1f;
                }
                fleeFill.fillAmount = fillAmount;
            }
            // The button was held for the full second. Flee disables further hits through the
            // fleeing flag and tears the fight down without rewards.
            if (t <= 0)
            {
                fleeing = true;
                TurnOffCombatUI();
                Flee(OppForce);
                Destroy(playerHPB);
                if(timerFill != null)
                {
                    timerFill.gameObject.SetActive(false);
                }
                if (annoying)
                {
                    StopAnnoyingDialogue();
                }
                if (rage)
                {
                    enemy.GetComponent<SpriteRenderer>().color = defaultColor;
                }
                if (badCam)
                {
                    rtCUI.position = defaultCombatUI;
                    rtCUI.Rotate(0, 0, -rotateAmount);
                }
                // Boss and mimic fights use the shared boss bar, and regular enemies own a bar
                // that is destroyed instead. For the final-style boss, the damage dealt so far is
                // saved, so the next fight resumes from it.
                if (boss || mimic)
                {
                    if (boss && bossController.TheLad)
                    {
                        GameControl.control.finalBossDamage = HP - currentHP;
                        GameControl.control.Save(true);
                    }
                    bossHPBars.CloseBossHP();
                }
                else
                {
                    Destroy(HPB);
                }
                if (boss)
                {
                    StartCameraTransition(enemy.transform, .5f, 0, cameraOSize);
                    ESC.StopBossMusic();
                }
                // Gives the camera's 0.5 s return time to play out before the vignette volume is
                // removed.
                yield return new WaitForSeconds(.5f);
                if (boss)
                {
                    EndVignette();
                }
                pickUpManager.movement = true;
                done = true;
                yield return null;
            }
            /*input*/
            if (Input.GetButtonUp("Flee"))
            {
                // Releasing Flee early cancels the attempt, and the next hold starts again from a
                // full second.
                t = fleeTimer;
                fillAmount = 0;
                fleeFill.fillAmount = fillAmount;
            }

            // left/up/down/right xbox controller input
            /*  left stick */
            if (!LResetAxis)
            {
                // Until the stick has been centred once, deflection only marks the axes as in use.
                // A stick already held when the fight starts is therefore not read as a press.
                if (Input.GetAxisRaw("lVertical") != 0)
                {
                    LVerticalInUse = true;
                }
                else
                {
                    LVerticalInUse = false;
                }

                if (Input.GetAxisRaw("lHorizontal") != 0)
                {
                    LHorizontalInUse = true;
                }
                else
                {
                    LHorizontalInUse = false;
                }

                if (Input.GetAxisRaw("lHorizontal") == 0 && Input.GetAxisRaw("lVertical") == 0)
                {
                    LHorizontalInUse = false;
                    LVerticalInUse = false;
                    LResetAxis = true;
                }
            }
            else
            {

                // After the reset, a press counts only when that axis was idle last frame, so
                // holding a direction gives one input. The codes are up 0, right 1, down 2 and
                // left 3, and confuse swaps each code with its opposite. If both axes move in one
                // frame, the later check here wins.
                if (!LVerticalInUse && Input.GetAxisRaw("lVertical") > 0)
                {
                    Lpressed = (confuse == true) ? 2 : 0;
                    LVerticalInUse = true;
                }

                if (!LHorizontalInUse && Input.GetAxisRaw("lHorizontal") > 0)
                {
                    Lpressed = (confuse == true) ? 3 : 1;
                    LHorizontalInUse = true;
                }

                if (!LVerticalInUse && Input.GetAxisRaw("lVertical") < 0)
                {
                    Lpressed = (confuse == true) ? 0 : 2;
                    LVerticalInUse = true;
                }

                if (!LHorizontalInUse && Input.GetAxisRaw("lHorizontal") < 0)
                {
                    Lpressed = (confuse == true) ? 1 : 3;
                    LHorizontalInUse = true;
                }
            }

            // Marks an axis idle again once it returns to centre, which makes it ready to register
            // the next flick.
            if (Input.GetAxisRaw("lHorizontal") == 0)
            {
                LHorizontalInUse = false;
            }
            if (Input.GetAxisRaw("lVertical") == 0)
            {
                LVerticalInUse = false;
            }

            // right stick
            if (!RResetAxis)
            {
                // The right stick repeats the left-stick logic with its own flags and fills
                // Rpressed for the right arrow queue.
                if (Input.GetAxisRaw("rVertical") != 0)
                {
                    RVerticalInUse = true;
                }
                else
                {
                    RVerticalInUse = false;
                }

                if (Input.GetAxisRaw("rHorizontal") != 0)
                {
                    RHorizontalInUse = true;
                }
                else
                {
                    RHorizontalInUse = false;
                }

                if (Input.GetAxisRaw("rHorizontal") == 0 && Input.GetAxisRaw("rVertical") == 0)
                {
                    RHorizontalInUse = false;
                    RVerticalInUse = false;
                    RResetAxis = true;
                }
            }
            else
            {

                if (!RVerticalInUse && Input.GetAxisRaw("rVertical") > 0)
                {
                    Rpressed = (confuse == true) ? 2 : 0;
                    RVerticalInUse = true;
                }

                if (!RHorizontalInUse && Input.GetAxisRaw("rHorizontal") > 0)
                {
                    Rpressed = (confuse == true) ? 3 : 1;
                    RHorizontalInUse = true;
                }

                if (!RVerticalInUse && Input.GetAxisRaw("rVertical") < 0)
                {
                    Rpressed = (confuse == true) ? 0 : 2;
                    RVerticalInUse = true;
                }

                if (!RHorizontalInUse && Input.GetAxisRaw("rHorizontal") < 0)
                {
                    Rpressed = (confuse == true) ? 1 : 3;
                    RHorizontalInUse = true;
                }
            }

            if (Input.GetAxisRaw("rHorizontal") == 0)
            {
                RHorizontalInUse = false;
            }
            if (Input.GetAxisRaw("rVertical") == 0)
            {
                RVerticalInUse = false;
            }

            // Matching the head of the left queue hits the enemy. Any other direction hits the
            // player. Inputs are ignored after a flee has started.
            if (Lpressed != -1 && !fleeing)
            {
                if (Lpressed == leftInput[0])
                {
                    GameObject go = Instantiate(combatInput, leftArrow, false);
                    go.GetComponent<CombatInputArrow>().correct = true;
                    int damage = DamageAmount(enemy, GameControl.control.Attack, boss, false, giant);
                    // Regular enemies track HP locally and clamp the bar at 0. Boss and mimic HP
                    // lives in the boss bar, which returns the new value.
                    if (!boss && !mimic)
                    {
                        currentHP -= damage;
                        float enemyFill = 0;
                        if (currentHP <= 0)
                        {
                            enemyFill = 0;
                        }
                        else
                        {
                            enemyFill = (float)currentHP / (float)HP;
                        }
                       fill.fillAmount = enemyFill;
                    }
                    else
                    {
                        currentHP = bossHPBars.UpdateBossHP(damage, true);
                    }
                    // The queue only advances while the enemy is still alive.
                    if (currentHP > 0)
                    {
                        leftInput = UpdateArrows(leftInput, leftArrows);
                    }
                    if (sleeping)
                    {
                        timer = sleepingTimer;
                    }
                    // The rest of this pass, including the right-stick result read earlier,
                    // resumes on the next frame.
                    yield return null;
                }
                else
                {
                    // A wrong direction spawns a marker flagged incorrect and costs the player HP.
                    // Against a boss, the damage uses the boss's Att instead of the player's
                    // Attack.
                    GameObject go = Instantiate(combatInput, leftArrow, false);
                    go.GetComponent<CombatInputArrow>().correct = false;
                    if (!boss)
                    {
                        /*update player health bar*/
                        HurtPlayer(pfill);
                    }
                    else
                    {
                        HurtPlayer(pfill, true, bossController);
                    }
                }
            }

            if (Rpressed != -1 && !fleeing)
            {
                if (Rpressed == rightInput[0])
                {
                    GameObject go = Instantiate(combatInput, rightArrow, false);
                    go.GetComponent<CombatInputArrow>().correct = true;
                    int damage = DamageAmount(enemy, GameControl.control.Attack, boss, false, giant);
                    if (!boss && !mimic)
                    {
                        currentHP -= damage;
                        float enemyFill = 0;
                        if (currentHP <= 0)
                        {
                            enemyFill = 0;
                        }
                        else
                        {
                            enemyFill = (float)currentHP / (float)HP;
                        }
                        fill.fillAmount = enemyFill;
                    }
                    else
                    {
                        currentHP = bossHPBars.UpdateBossHP(damage, true);
                    }
                    if (currentHP > 0)
                    {
                        rightInput = UpdateArrows(rightInput, rightArrows);
                    }
                    if (sleeping)
                    {
                        timer = sleepingTimer;
                    }
                    yield return null;
                }
                else
                {
                    GameObject go = Instantiate(combatInput, rightArrow, false);
                    go.GetComponent<CombatInputArrow>().correct = false;
                    if (!boss)
                    {
                        /*update player health bar*/
                        HurtPlayer(pfill);
                    }
                    else
                    {
                        HurtPlayer(pfill, true, bossController);
                    }
                }
            }

            // In gimmick fights Roll deals a flat 9999 base hit through the boss bar, which can
            // still crit.
            if (gimmickFight && Input.GetButtonDown("Roll"))
            {
                int damage = DamageAmount(enemy, GameControl.control.Attack, boss, true);
                currentHP = bossHPBars.UpdateBossHP(damage, true);
                yield return null;
            }

            // A loss is either the player's HP reaching 0 or a race timer running out. Both push
            // the player away harder than a flee and give no rewards.
            if (currentPHP <= 0 || (race && timer <= 0))
            {
                if (rage)
                {
                    enemy.GetComponent<SpriteRenderer>().color = defaultColor;
                }
                if (annoying)
                {
                    StopAnnoyingDialogue();
                }
                if (timerFill != null)
                {
                    timerFill.gameObject.SetActive(false);
                }
                AkSoundEngine.PostEvent("flee", player);
                // OppForce × 25 here, against × 10 in Flee.
                rb2d.AddForce(OppForce * 25);
                TurnOffCombatUI();
                if (badCam)
                {
                    rtCUI.position = defaultCombatUI;
                    rtCUI.Rotate(0, 0, -rotateAmount);
                }
                Destroy(playerHPB);
                // As on flee, the final-style boss stores HP − currentHP. For example, HP 1000
                // with 350 left saves 650.
                if (boss || mimic)
                {
                    if (boss && bossController.TheLad)
                    {
                        GameControl.control.finalBossDamage = HP - currentHP;
                        GameControl.control.Save(true);
                    }
                    bossHPBars.CloseBossHP();
                }
                else
                {
                    Destroy(HPB);
                }
                if (boss)
                {
                    StartCameraTransition(enemy.transform, 1f, 0, cameraOSize);
                    ESC.StopBossMusic();
                }
                else
                {
                    AkSoundEngine.PostEvent("combat_end", player);
                }
                yield return new WaitForSeconds(1f);
                if (boss)
                {
                    EndVignette();
                }
                pickUpManager.movement = true;
                done = true;
            }

            // While the enemy is alive, the HP ratio drives the boss stages. After 60 s of music
            // outside stage three, the music switches to its slow variant on every such frame.
            if(currentHP > 0)
            {
                perComplete = (float)currentHP/(float)HP;
                if (boss)
                {
                    UpdateBossStage(enemy.transform, perComplete);
                }
                if (stage != BossStage.Three && musicTimer > 60)
                {
                    ESC.SetBossStage("slow");
                }
                // After 45 s of combat time outside stage three, a rage boss turns the crit
                // colour, and from then on the damage it deals to the player is doubled. Not once
                // the fight is over, so a flee or a loss keeps the colour it just restored.
                if(rageFight && combatTime > rageTimer && stage != BossStage.Three && !done)
                {
                    enemy.GetComponent<SpriteRenderer>().color = slashCrit;
                    rage = true;
                }
            }
            else
            {
                // A reviving boss gets one second life per fight. The UI hides, stage-three music
                // starts, and after a 1.95 s pause the boss returns with half its maximum HP on a
                // fresh bar. For example, 1001 becomes 500.
                if (reviver && !revived)
                {
                    TurnOffCombatUI();
                    bossHPBars.CloseBossHP();
                    ESC.StopBossMusic(false, true);
                    ESC.SetBossStage("three");
                    ESC.PlayBossMusic();
                    yield return new WaitForSeconds(1.95f);
                    HP = Mathf.RoundToInt(HP / 2);
                    currentHP = HP;
                    bossHPBars.InitiateBossHPBar(HP, enemy.name, 0);
                    combatUI.SetActive(true);
                    revived = true;
                    yield return null;
                }
                else
                {
                    // Boss victory: the camera eases back over 0.2 s, the defeat is recorded and
                    // experience is awarded. A lore entry, if present, is unlocked and named in
                    // the notification. Then the defeat banner shows, the boss is hidden and the
                    // game saves.
                    if (boss)
                    {
                        StartCameraTransition(enemy.transform, .2f, 0, cameraOSize);
                        yield return new WaitForSeconds(.2f);
                        if (annoying)
                        {
                            StopAnnoyingDialogue();
                        }
                        EndVignette();
                        // The boss's GameObject name is what gets recorded as defeated.
                        GameControl.control.BossesDefeated.Add(enemy.name);
                        LvlUpC.AddExp(bossController.exp);
                        enemy.transform.parent.GetComponent<UpdateBossCompletion>().UpdateBossStats();
                        if (enemy.GetComponent<LoreInteraction>() != null)
                        {
                            LoreInteraction l = enemy.GetComponent<LoreInteraction>();
                            l.LoreUnlocked();
                            string[] s = { "+ " + bossController.exp + " exp", l.lore.name + " Entry" };
                            uIManager.Notify(s);
                        }
                        else
                        {
                            string[] s = { "+ " + bossController.exp + " exp" };
                            uIManager.Notify(s);
                        }
                        ESC.StopBossMusic(true);
                        bigTextFade.InitializeBigText(2.5f, .3f, .5f);
                        bossHPBars.CloseBossHP();
                        enemy.SetActive(false);
                        GameControl.control.Save(true);
                    }
                    else
                    {
                        // Regular victory: no experience is added at level 120. A normal enemy
                        // removes its barrier and is destroyed, while a mimic pays out its
                        // treasure and closes the boss bar it used.
                        GameControl.control.MonstersDefeated++;
                        if (GameControl.control.Level != 120)
                        {
                            LvlUpC.AddExp();
                            string[] s = { "+ " + LvlUpC.ExpAdded + " exp" };
                            uIManager.Notify(s);
                        }

                        if (!mimic)
                        {
                            GameObject barrier = enemy.GetComponent<RandomEncounter>().destroyBarrierOnDeath;
                            barrier.SetActive(false);
                            Destroy(enemy);
                            AkSoundEngine.PostEvent("barrier_removed", player);
                        }
                        else
                        {
                            enemy.GetComponent<TreasureController>().CollectTreasure();
                            bossHPBars.CloseBossHP();
                        }

                        AkSoundEngine.PostEvent("combat_end", player);
                    }

                    // Cleanup shared by both victory paths before movement is given back.
                    TurnOffCombatUI();
                    if (badCam)
                    {
                        rtCUI.position = defaultCombatUI;
                        rtCUI.Rotate(0, 0, -rotateAmount);
                    }
                    if (timerFill != null)
                    {
                        timerFill.gameObject.SetActive(false);
                    }
                    achievementsController.UpdateAchievements(false);
                    Destroy(playerHPB);
                    pickUpManager.movement = true;
                    done = true;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sets up a transition that Update eases over time seconds. Nothing happens unless a vignette
    /// was created by a boss fight. The target offset moves the camera from the player toward the
    /// enemy by (5 − camSize) / 6 of their distance. That is 0.133 for size 4.2, 0.333 for size 3,
    /// and 0 when returning to size 5.
    /// </summary>
    private void StartCameraTransition(Transform enemy, float time, float vignetteIntensity, float camSize)
    {
        if (vignette != null)
        {
            currentCamSize = mainCam.orthographicSize;
            currentIntensity = vignette.intensity.value;
            currentCamTimer = 0;
            currentCamVec = new Vector3(mainCameraScript.offset.x, mainCameraScript.offset.y, -50);
            Vector3 enemyToPlayer = player.transform.position - enemy.position;
            // z stays at −50 so the offset only moves the camera in the plane.
            float newCamMod = (cameraOSize - camSize) / 6;
            newCamVec = -enemyToPlayer * newCamMod;
            newCamVec = new Vector3(newCamVec.x, newCamVec.y, -50);
            newIntensity = vignetteIntensity;
            newCamSize = camSize;
            camTimer = time;
            movingCam = true;
        }
    }

    /// <summary>
    /// Builds a runtime vignette at intensity 0 and wraps it in a quick post-processing volume on
    /// this object's layer with priority 100. Only boss fights create one.
    /// </summary>
    private void InitalizeVignette()
    {
        vignette = ScriptableObject.CreateInstance<Vignette>();
        vignette.enabled.Override(true);
        vignette.intensity.Override(0f);

        volume = PostProcessManager.instance.QuickVolume(gameObject.layer, 100f, vignette);
    }
    private void EndVignette()
    {
        if (volume != null)
        {
            // Removes the volume created by InitalizeVignette at the end of a boss fight.
            RuntimeUtilities.DestroyVolume(volume, true, true);
        }
    }

    /// <summary>
    /// Gives each child of side a random code from 0 to 3 and rotates it to match. Index i follows
    /// child order, so element 0 is the first child.
    /// </summary>
    private int[] InitializeArrows(Transform side)
    {
        int[] arrows = new int[side.childCount];
        int i = 0;
        foreach (Transform childtransform in side)
        {
            arrows[i] = UnityEngine.Random.Range(0, 4);
            childtransform.rotation = Quaternion.Euler(0, 0, ArrowRotatation(arrows[i]));
            i++;
        }
        return arrows;
    }

    /// <summary>
    /// Shifts the queue one step forward in place and puts a new random code at the end, then
    /// re-rotates every child. For example, [2, 0, 3] becomes [0, 3, r]. The returned array is the
    /// same one passed in.
    /// </summary>
    private int[] UpdateArrows(int[] arrows, Transform side)
    {
        int i = 0;
        foreach (Transform childtransform in side)
        {
            if (i + 1 < side.childCount)
            {
                arrows[i] = arrows[i + 1];
            }
            else
            {
                arrows[i] = UnityEngine.Random.Range(0, 4);
            }
            childtransform.rotation = Quaternion.Euler(0, 0, ArrowRotatation(arrows[i]));
            i++;
        }
        return arrows;
    }

    /// <summary>
    /// Destroys the spawned hit markers under both arrow anchors but keeps each anchor's first
    /// child, then hides the combat UI.
    /// </summary>
    private void TurnOffCombatUI()
    {
        int i = 0;
        foreach (Transform childtransform in leftArrow)
        {
            if(i > 0)
            {
                Destroy(childtransform.gameObject);
            }
            i++;
        }
        i = 0;
        foreach (Transform childtransform in rightArrow)
        {
            if (i > 0)
            {
                Destroy(childtransform.gameObject);
            }
            i++;
        }
        combatUI.SetActive(false);
    }

    /// <summary>
    /// Applies one hit to the player and redraws their bar, clamped at 0. Regular enemies hit with
    /// the player's own Attack, so the damage scales with the player.
    /// </summary>
    private void HurtPlayer(Image pfill, bool boss = false, BossController bossController = null)
    {
        int damage = 0;
        if (!boss)
        {
            damage = DamageAmount(player, GameControl.control.Attack);
        }
        else
        {
            damage = DamageAmount(player, bossController.Att);
        }
        currentPHP -= damage;
        float fill = 0;
        if (currentPHP <= 0)
        {
            fill = 0;
        }
        else
        {
            fill = (float)currentPHP / (float)PHP;
        }
        pfill.fillAmount = fill;
        AkSoundEngine.PostEvent("player_hurt", player);
    }

    /// <summary>
    /// Moves a boss to stage two below 70% HP and to stage three below 25%. Each stage check only
    /// fires from the previous stage, so a stage is entered once, but both can fire in one call.
    /// Each step zooms in, strengthens the vignette and changes the music.
    /// </summary>
    private void UpdateBossStage(Transform enemy, float percent, bool theLad = false)
    {   
        if (percent < 0.7f && stage == BossStage.One)
        {
            StartCameraTransition(enemy, 3, .45f, 4.2f);
            stage = BossStage.Two;
            ESC.SetBossStage("two");
            musicTimer = 0;
        }

        // Stage-three music plays only if the fight has lasted over 75 s or this is the
        // final-style boss. Otherwise the slow variant plays.
        if (percent < .25 && stage == BossStage.Two)
        {
            StartCameraTransition(enemy, 4, .7f, 3);
            stage = BossStage.Three;
            if(combatTime > 75)
            {
                ESC.SetBossStage("three");
            }
            else if(theLad)
            {
                ESC.SetBossStage("three");
            }
            else
            {
                ESC.SetBossStage("slow");
            }
            
            musicTimer = 0;
        }
    }

    /// <summary>
    /// Rolls one hit and spawns its popup and slash effect on target. Both the enemy and the player
    /// are hit through this method, so target decides who blinks and where effects appear.
    /// </summary>
    private int DamageAmount(GameObject target, int baseAtt, bool boss = false, bool gimmick = false, bool giant = false)
    {
        int damageAmount = 0;
        int levelMod = 1;
        bool crit = false;

        // Levels below 100 count as 100, so scaling only starts at level 100.
        if (GameControl.control.Level < 100)
        {
            levelMod = 100;
        }
        else
        {
            levelMod = GameControl.control.Level;
        }
        // 50 at level 100, rising 2.5 per level. For example, level 120 gives (1 + 20 × 0.05) × 50
        // = 100.
        float levelHelper = (1 + (levelMod - 100) * .05f) * 50f;

        float dmgRaw = baseAtt * levelHelper * UnityEngine.Random.Range(.9f, 1.1f);
        if (gimmick)
        {
            dmgRaw = 9999;
        }
        // Attack 10 at level 110 gives a helper of 75 and a raw hit of 675 to 825. A crit happens
        // on a 15% roll, and always against a giant. It multiplies the hit by 1.5, or by 3 for a
        // giant.
        float rand = UnityEngine.Random.Range(0f, 1f);
        // calculate percent change of critical hit
        if (rand < .15f || giant)
        {
            int giantMod = giant ? 2 : 1;
            dmgRaw *= 1.5f * giantMod;
            crit = true;
        }
        else
        {
            // Only non-crit hits are capped at 9999, so a crit can go above it.
            if (dmgRaw > 9999)
            {
                dmgRaw = 9999;
            }
        }

        // Rage doubling is applied after the cap, so a boss in rage can exceed 9999.
        if (target == player && rage)
        {
            dmgRaw *= 2;
        }

        damageAmount = Mathf.RoundToInt(dmgRaw);

        GameObject popUpObject = Instantiate(DamagePopup, target.transform.position, Quaternion.identity);
        DamagePopUp popUp = popUpObject.GetComponent<DamagePopUp>();

        GameObject slashObj = Instantiate(slash, target.transform.position, Quaternion.identity);
        slashObj.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));

        // Against a boss the slash is drawn smaller. In stage three every hit shakes the camera,
        // and a crit shakes it about three times harder.
        if (boss)
        {
            slashObj.transform.localScale = new Vector3(.8f, .8f, 1);
            if (stage == BossStage.Three)
            {
                if (crit)
                {
                    StartCoroutine(cameraShake.Shake(.1f, .25f));
                }
                else
                {
                    StartCoroutine(cameraShake.Shake(.1f, .08f));
                }
            }
        }
        AkSoundEngine.PostEvent("damage", player);
        popUp.Setup(damageAmount, crit);
        target.GetComponent<TakeDamage>().InitiateBlink();
        if (crit)
        {
            slashObj.GetComponent<SpriteRenderer>().color = slashCrit;
        }
        Destroy(slashObj, .5f);
        return damageAmount;
    }

    /// <summary>
    /// Player HP is Attack × level factor × 5. For example, Attack 10 at level 100 gives 10 × 50 ×
    /// 5 = 2500, about five average non-crit hits from a regular enemy.
    /// </summary>
    private int PlayerHP()
    {
        int playerHP = 1;
        int levelMod = 1;

        if (GameControl.control.Level < 100)
        {
            levelMod = 100;
        }
        else
        {
            levelMod = GameControl.control.Level;
        }

        float levelHelper = (1 + (levelMod - 100) * .05f) * 50f;
        float maxHP = GameControl.control.Attack * levelHelper * 5;
        playerHP = Mathf.RoundToInt(maxHP);
        return playerHP;
    }

    /// <summary>
    /// Converts a direction code to a z angle for the arrow sprite. The codes are 0 up at −90, 1
    /// right at 180, 2 down at 90 and 3 left at 0.
    /// </summary>
    private float ArrowRotatation(int dir)
    {
        float angle = 0;
        switch (dir)
        {
            case 0:
                angle = -90;
                break;
            case 1:
                angle = 180;
                break;
            case 2:
                angle = 90;
                break;
            case 3:
                angle = 0;
                break;
        }
        // Adds the UI rotation, so in a badCam fight code 0 becomes −90 − 135 = −225.
        return angle + rotateAmount;
    }

    /// <summary>
    /// Pushes the player along OppForce and turns them to face it.
    /// </summary>
    private void Flee(Vector2 OppForce)
    {
        player.GetComponent<Rigidbody2D>().AddForce(OppForce * 10);
        // atan2(−x, y) turns the sprite's up axis onto OppForce. For example, (1, 0) gives −90°,
        // so up points along +x.
        float angle = Mathf.Atan2(-OppForce.x, OppForce.y) * Mathf.Rad2Deg;
        player.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        AkSoundEngine.PostEvent("flee", player);
    }

    /// <summary>
    /// Places a health bar on self, 0.6 units on the side away from target. The bar is parented to
    /// self, so it follows that character.
    /// </summary>
    private GameObject CreateHealthBar(GameObject self, GameObject target, bool boss = false)
    {
        float displacement = 0;
        if (target.transform.position.y > self.transform.position.y)
        {
            displacement = -.6f;
        }
        else
        {
            displacement = .6f;
        }
        Vector3 tempDis = new Vector3(0, displacement, 0);
        GameObject go = Instantiate(healthBar, self.transform, false);
        go.transform.position += tempDis;
        return go;
    }

    /// <summary>
    /// Starts a looping voice sound on this object with a raised pitch parameter. It runs until
    /// StopAnnoyingDialogue is called.
    /// </summary>
    private void StartAnnoyingDialogue()
    {
        AkSoundEngine.SetSwitch("pickup_type", "Relationships", gameObject);
        AkSoundEngine.SetSwitch("relationship_switch", "male", gameObject);
        AkSoundEngine.SetRTPCValue("RelVoicePitch", 500f);
        AkSoundEngine.PostEvent("pu_loop", gameObject);
    }

    /// <summary>
    /// Each exit path of an annoying fight calls this so the loop does not outlive the battle.
    /// </summary>
    private void StopAnnoyingDialogue()
    {
        AkSoundEngine.PostEvent("stop_pu_loop", gameObject);
    }
}
