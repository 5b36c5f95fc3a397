/*
 * Moves the player's Rigidbody2D from keyboard or gamepad axes each physics step, scaled by a
 * terrain multiplier. Trigger contacts with material-tagged colliders set that multiplier, and
 * dungeon transitions save and restore it. Touching pickups hands off to the shared PickUpManager,
 * which starts an arrow or fishing challenge, collects a material or grants the item directly. The
 * manager's movement flag gates walking, rolling and Eagle Vision. Unlocked skills add a roll
 * coroutine that takes over velocity, a Float skill that keeps the multiplier at 1, and
 * held-button highlighting. Footsteps come from an accumulated step cycle, with a Wwise material
 * switch tracking the ground.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// Terrain factor applied to all movement: 1 on grass, concrete, crystal and in dungeons, 0.8
    /// on hill, 0.7 on sand and 0.5 in water, but held at 1 once Float is unlocked.
    /// </summary>
    private float speedMultiplier = 1f;
    public GameObject Pickups;
    /// <summary>
    /// Roll length in seconds of summed frame time, compared against t in RollPlayer.
    /// </summary>
    public float RollRate;
    /// <summary>
    /// Used both as the roll's starting speed factor and, times 1.5, as the exponent of its decay.
    /// </summary>
    public float RollSpeed;
    private Rigidbody2D rb2d;
    public GameObject SkinSelector;

    //step sounds
    private float StepCycle;
    /// <summary>
    /// Step accumulator and threshold: a step fires each time StepCycle passes NextStep, which then
    /// moves StepInterval ahead.
    /// </summary>
    private float NextStep;
    private float StepInterval;
    public GameObject IntroMotor;
    /// <summary>
    /// When true, normal walking is skipped and vertical input pushes the player along its current
    /// facing instead.
    /// </summary>
    public bool IntroMvmt;
    /// <summary>
    /// Silences the first threshold crossing if false; ProgressStepCycle sets it true after that
    /// crossing.
    /// </summary>
    public bool StepFix;

    /// <summary>
    /// True while RollPlayer runs; it blocks both the walking velocity update and a second roll.
    /// </summary>
    private bool rolling;
    /// <summary>
    /// Set each physics step from whether walking velocity is nonzero; it is not updated during
    /// rolls or intro movement.
    /// </summary>
    public bool moving;
    /// <summary>
    /// Name of the last terrain material entered, reapplied as the sound switch by
    /// ChangeOutOfDungeon.
    /// </summary>
    private string currentMat;
    /// <summary>
    /// Multiplier saved by ChangeToDungeon for ChangeOutOfDungeon; it holds 0 until the first
    /// ChangeToDungeon.
    /// </summary>
    private float storedSpeedMultiplier;
   private PickUpManager pickUpManager;
   /// <summary>
   /// A Roll press read in Update and kept for the next physics step, which clears it.
   /// </summary>
   private bool rollPressed;

   private void Awake()
   {
      // Done in Awake so the manager exists before Start, Update or any trigger uses it; Pickups
      // must be assigned in the inspector.
      pickUpManager = Pickups.GetComponent<PickUpManager>();
   }
   private void Start()
    {
        if (GameControl.control.intro == true)
        {
            // Restores the saved position from GameControl when its intro flag is set.
            transform.position = new Vector3(GameControl.control.PlayerX, GameControl.control.PlayerY, 0f);
        }
        else
        {
            // The intro plays first, moving the player until its clip calls EndIntro.
            IntroMvmt = true;
        }

        rb2d = GetComponent<Rigidbody2D>();

        StepCycle = 1f;
        StepInterval = 300f;
        // With StepCycle 1 and NextStep 0.5, the first ProgressStepCycle call already crosses the
        // threshold, which is the crossing StepFix can silence.
        NextStep = StepCycle / 2f;
        SkinSelector.GetComponent<SkinSelectionManager>().CallSkinUpdate();
    }

    private void Update()
    {
         if (GameControl.control.SkillsUnlocked.Contains("Eagle Vision"))
         {
            // Highlighting starts only while the manager allows movement. Release always turns it
            // off, even when the press was ignored.
            if (Input.GetButtonDown("EagleVision") && pickUpManager.movement)
            {
                           pickUpManager.EVChangeColors(true); //putting new function in pickup manager
            }

            // change colors if unpressed
            if(Input.GetButtonUp("EagleVision"))
            {
                pickUpManager.EVChangeColors(false);
            }
         }
         if (Input.GetButtonDown("Roll"))
         {
            rollPressed = true;
         }
    }

    private void FixedUpdate()
    {
      // Float clears any slowdown every physics step, so a multiplier set before the skill was
      // unlocked does not persist.
      if (GameControl.control.SkillsUnlocked.Contains("Float") && speedMultiplier != 1f)
        {
            speedMultiplier = 1f;
        }

      float moveHorizontal = Input.GetAxis ("Horizontal");
      float moveVertical = Input.GetAxis ("Vertical");

      // Keyboard axes take priority; each c-prefixed axis is read only when its keyboard axis is
      // exactly zero.
      if (moveHorizontal == 0)
        {
            moveHorizontal = Input.GetAxis ("cHorizontal");
      }
      if (moveVertical == 0)
        {
            moveVertical = Input.GetAxis ("cVertical");
      }

      // Cleared every step so collisions never leave the body spinning; facing is set directly
      // through transform.rotation instead.
      rb2d.angularVelocity = 0f;

      if (pickUpManager.movement && !IntroMvmt)
      {
         if (!rolling)
         {
            // Each axis in -1..1 is scaled separately by (speed + SkillSpeed) * speedMultiplier.
            // For example, speed 5 and SkillSpeed 1 on sand give 6 * 0.7 = 4.2 per axis.
            rb2d.velocity = new Vector2(moveHorizontal, moveVertical) * ((speed + GameControl.control.SkillSpeed) * speedMultiplier);

            // Atan2(-x, y) measures the angle from straight up, so input (1, 0) gives -90 degrees
            // and turns an up-facing sprite to the right.
            float AngleRad = Mathf.Atan2(-moveHorizontal, moveVertical);
            float AngleDeg = Mathf.Rad2Deg * AngleRad;

            // Rotation only changes while moving, so the player keeps its last facing when input
            // stops.
            if (rb2d.velocity != Vector2.zero)
            {
               transform.rotation = Quaternion.AngleAxis(AngleDeg,  Vector3.forward);
               moving = true;
            }
            else
            {
                moving = false;
            }

            ProgressStepCycle(moveHorizontal, moveVertical);
         }

         if(GameControl.control.SkillsUnlocked.Contains("Roll"))
         {
            if (rollPressed && !rolling)
            {
               // While the coroutine runs, rolling stays true and the walking branch leaves
               // velocity to RollPlayer.
               StartCoroutine(RollPlayer());
            }
         }
      }

      if(IntroMvmt)
      {
         // Intro movement ignores the manager's movement flag: vertical input drives the player
         // along its up direction as rotated by its current facing.
         rb2d.velocity = transform.rotation * Vector2.up * (moveVertical) * (speed + GameControl.control.SkillSpeed) * speedMultiplier;
         ProgressStepCycle(moveVertical, moveVertical);
      }
      rollPressed = false;
    }

   private void OnTriggerEnter2D(Collider2D other)
   {
        // Computed before any velocity reset: the reverse of the travel direction at base speed,
        // handed to the challenges.
        Vector2 exitVector = -rb2d.velocity.normalized * speed;
        // Any PickUp outside the LegendaryWeps, Fishies and Mats groups stops the player. It
        // starts an arrow challenge at the current ChallengeLevel, but only while movement is
        // allowed.
        if (other.gameObject.CompareTag("PickUp") && other.transform.parent.gameObject.name != "LegendaryWeps" && other.transform.parent.gameObject.name != "Fishies" && other.transform.parent.parent.gameObject.name != "Mats")
        {
            rb2d.velocity = Vector2.zero;

            if (pickUpManager.movement)
            {
                StartCoroutine(pickUpManager.ArrowChallenge(GameControl.control.ChallengeLevel, other.gameObject, exitVector));
            }
        }

        // Materials are collected on contact without stopping the player.
        if (other.gameObject.CompareTag("PickUp") && other.transform.parent.parent.gameObject.name == "Mats")
        {
            pickUpManager.MatCollect(other.gameObject);
        }

      if (other.transform.parent.gameObject.name == "LegendaryWeps")
      {
         rb2d.velocity = Vector2.zero;
            pickUpManager.NoChallenge(other.gameObject, false);
      }

      if (other.transform.parent.gameObject.name == "Fishies")
      {
         rb2d.velocity = Vector2.zero;
             StartCoroutine(pickUpManager.FishingChallenge(GameControl.control.ChallengeLevel, other.gameObject, exitVector)); 
      }

        //speed and sound change when part of terrain
        if (other.gameObject.GetComponent<Rigidbody2D>() != null)
        {

            Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();
            if (rb.sharedMaterial != null)
            {
                // Each known material sets the Wwise material switch and the multiplier, and hill
                // reuses the grass switch. Names not listed change neither, but currentMat is
                // still updated to them.
                switch (rb.sharedMaterial.name)
                {
                    case "water":

                        AkSoundEngine.SetSwitch("material", "water", gameObject);

                        if (!GameControl.control.SkillsUnlocked.Contains("Float"))
                        {
                            speedMultiplier = 0.5f;
                        }

                        break;

                    case "grass":

                        AkSoundEngine.SetSwitch("material", "grass", gameObject);

                        speedMultiplier = 1f;
                        break;

                    case "hill":

                        AkSoundEngine.SetSwitch("material", "grass", gameObject);

                        if (!GameControl.control.SkillsUnlocked.Contains("Float"))
                        {
                            speedMultiplier = 0.8f;
                        }

                        break;

                    case "sand":

                        AkSoundEngine.SetSwitch("material", "sand", gameObject);

                        if (!GameControl.control.SkillsUnlocked.Contains("Float"))
                        {
                            speedMultiplier = 0.7f;
                        }

                        break;

                    case "concrete":

                        AkSoundEngine.SetSwitch("material", "concrete", gameObject);

                        speedMultiplier = 1f;
                        break;

                    case "crystal":

                        AkSoundEngine.SetSwitch("material", "crystal", gameObject);

                        speedMultiplier = 1f;
                        break;
                }

                //set material to get back to later
                currentMat = other.gameObject.GetComponent<Rigidbody2D>().sharedMaterial.name;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();
            // Only leaving water restores terrain, using the ground named by the water object's
            // WaterExitTrigger. Any other ExitMaterial value, crystal included, leaves the water
            // switch and multiplier in place.
            if (rb.sharedMaterial != null && rb.sharedMaterial.name == "water")
            {
                switch (rb.GetComponent<WaterExitTrigger>().ExitMaterial)
                {
                    case "grass":

                        AkSoundEngine.SetSwitch("material", "grass", gameObject);
                        speedMultiplier = 1f;
                        break;

                    case "hill":

                        AkSoundEngine.SetSwitch("material", "grass", gameObject);

                        if (!GameControl.control.SkillsUnlocked.Contains("Float"))
                        {
                            speedMultiplier = 0.8f;
                        }
                        break;

                    case "concrete":

                        AkSoundEngine.SetSwitch("material", "concrete", gameObject);
                        speedMultiplier = 1f;
                        break;

                    case "sand":

                        AkSoundEngine.SetSwitch("material", "sand", gameObject);

                        if (!GameControl.control.SkillsUnlocked.Contains("Float"))
                        {
                            speedMultiplier = 0.7f;
                        }
                        break;

                }

            }
        }
    }

    /// <summary>
    /// Dungeons always run at full speed with the gravel switch. A second call in a row overwrites
    /// the saved multiplier with 1.
    /// </summary>
    public void ChangeToDungeon()
    {
        storedSpeedMultiplier = speedMultiplier;
        speedMultiplier = 1f;

        AkSoundEngine.SetSwitch("material", "gravel", gameObject);
    }

    /// <summary>
    /// Without an earlier ChangeToDungeon the restored multiplier is 0, and the player stands still
    /// until a terrain trigger sets it again.
    /// </summary>
    public void ChangeOutOfDungeon()
    {
        speedMultiplier = storedSpeedMultiplier;
        AkSoundEngine.SetSwitch("material", currentMat, gameObject);
    }

    /// <summary>
    /// Adds velocity magnitude plus (speed + 11 + SkillSpeed) * speedMultiplier while moving with
    /// input. With speed 5, SkillSpeed 0, multiplier 1 and velocity 5, each step adds 21, so
    /// against StepInterval 300 a footstep posts about every 15 physics steps.
    /// </summary>
    private void ProgressStepCycle(float moveHorizontal, float moveVertical)
    {
        // same time formula as walking, but slightly faster to acct for running
        if (rb2d.velocity.sqrMagnitude > 0 && (moveHorizontal != 0 || moveVertical != 0))
        {
            if(pickUpManager.movement)
            {
                StepCycle += rb2d.velocity.magnitude + (speed + 11 + GameControl.control.SkillSpeed) * speedMultiplier;
            }
        }

        if (!(StepCycle > NextStep))
        {
            return;
        }

        NextStep = StepCycle + StepInterval;
        
        if(StepFix)
        {
        AkSoundEngine.PostEvent("step", this.gameObject);
        }

        StepFix = true;
    }

    /// <summary>
    /// Each frame sets velocity to the current direction times speed * speedMultiplier * RollSpeed
    /// * down, where down = 1 / (elapsed + 1)^(1.5 * RollSpeed). With RollSpeed 2, down is 1 at the
    /// start and about 0.30 after half a second.
    /// </summary>
    private IEnumerator RollPlayer()
    {
        AkSoundEngine.PostEvent("roll", this.gameObject);
        float t = 0f;
        float TimeSince = 0f;
        float StartTime = Time.time;
        while (t <= RollRate)
        {
            rolling = true;
            TimeSince = Time.time - StartTime;
            float down = 1 / Mathf.Pow(TimeSince + 1f, RollSpeed * 1.5f);
            t += Time.deltaTime;
            // Direction is re-read from last frame's velocity, so a roll started from standstill
            // has zero direction and does not move.
            Vector2 RollDirection = rb2d.velocity.normalized;

            rb2d.velocity = RollDirection * speed * speedMultiplier * RollSpeed * down;


            // Yields per rendered frame rather than per physics step, so t sums frame time until
            // it exceeds RollRate.
            yield return null;
        }

        rolling = false;
    }

   /// <summary>
   /// Called by the intro clip's closing animation event: normal walking resumes from the start
   /// point held in GameControl, and the music timer starts as it does for a game past its intro.
   /// </summary>
   public void EndIntro()
   {
      IntroMvmt = false;
      GameControl.control.intro = true;
      transform.position = new Vector3(GameControl.control.PlayerX, GameControl.control.PlayerY, 0f);
      GetComponent<EnviromentSoundController>().StartMusicTimer();
   }

   /// <summary>
   /// Swaps the sprite on this object's SpriteRenderer.
   /// </summary>
   public void UpdateSkin(Sprite s)
   {
      GetComponent<SpriteRenderer>().sprite = s;
   }

}
