/*
 * Overworld or dungeon enemy. As a mover started by StartEncounter, it picks a new heading every
 * minMoveTime to maxMoveTime seconds, leaning toward the player, and FixedUpdate applies it as
 * velocity. Touching the player then stops the player and asks the parent EncounterController to
 * go to a dungeon. As a non-mover it stays idle, and touching the player starts the parent
 * CombatController's combat coroutine with HP. The parent must therefore carry the component for
 * its mode.
 */
using UnityEngine;

public class RandomEncounter : MonoBehaviour
{
    public float speed;
    public float minMoveTime;
    public float maxMoveTime;
    public float maxDistance;
    public GameObject player;
    public GameObject destroyBarrierOnDeath;
    /// <summary>
    /// Decides both whether velocity is driven and what contact with the player triggers.
    /// </summary>
    public bool mover = true;
    public Difficulty difficulty;
    /// <summary>
    /// The enemy's health for combat; DungeonSpawner sets it for dungeon enemies.
    /// </summary>
    public int HP;

    private float moveTimer;
    private Rigidbody2D rb2d;
    private bool alive;
    private Vector2 direction;
    private Animator anim;

    private void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (alive)
        {
            moveTimer -= Time.deltaTime;

            if (moveTimer <= 0)
            {
                MoveNewDirection();
                ResetMoveTimer();
            }
        }
    }

    private void FixedUpdate()
    {
        if (mover)
        {
            // Before StartEncounter, direction is zero, so a mover stands still.
            rb2d.velocity = direction * speed;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (player != null)
        {
            if (other.gameObject == player)
            {
                Rigidbody2D playerRb = player.GetComponent<Rigidbody2D>();
                if (mover)
                {
                    playerRb.velocity = Vector3.zero;
                        transform.parent.GetComponent<EncounterController>().GoToDungeon(difficulty);
                } else
                {
                    // Reverses the player's incoming direction and scales it to the player's
                    // speed. Example: velocity (3,0) at speed 5 gives (-5,0).
                    Vector2 prevDirection = -playerRb.velocity.normalized * player.GetComponent<PlayerController>().speed;
                        CombatController cc = transform.parent.GetComponent<CombatController>();
                        StartCoroutine(cc.Combat(HP, prevDirection, gameObject));
                }
                
            }
        }
    }

    public void StartEncounter(bool idle = false)
    {
        if(!idle)
        {
            alive = true;
            MoveNewDirection();
            ResetMoveTimer();
        } else
        {
            // DungeonSpawner calls this right after Instantiate, before Start has run, so the
            // Animator is fetched here.
            anim = GetComponent<Animator>();
            anim.SetBool("idle", true);
        }
        
    }

    public void StopEncounter()
    {
        alive = false;
        Destroy(this.gameObject);
    }

    private void MoveNewDirection()
    {
        // Starts from a random unit heading; a zero roll stays zero.
        direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;

        if(player != null)
        {
            Vector2 diff = player.transform.position - transform.position;
            float sqrDistance = diff.sqrMagnitude;

            // Compares squared distance, so maxDistance acts as a squared threshold. For example,
            // 25 makes the enemy head straight for the player beyond 5 units.
            if(sqrDistance > maxDistance)
            {
                direction = diff.normalized;
            } else
            {
                float roll = Random.Range(0.0f, 1.0f);
                // Within range there is a 25% chance to head at the player anyway.
                if (roll < 0.25)
                {
                    direction = diff.normalized;
                }
            }
        }

    }

    private void ResetMoveTimer()
    {
        moveTimer = Random.Range(minMoveTime, maxMoveTime);
    }
}
