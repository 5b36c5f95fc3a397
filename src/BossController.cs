/*
 * Holds a boss's stats and flags. At start, a boss whose name is already in the defeated list is
 * hidden. Its lore is then marked unlocked, or unlocked and read if that name is also in the
 * viewed list. When the player touches its trigger, combat starts through the parent's
 * CombatController.
 */
using UnityEngine;

public class BossController : MonoBehaviour
{
    public int HP = 1;
    public int Att = 1;
    public GameObject player;
    public int exp;
    public bool TheLad;
    public bool confuse;
    public bool revive;
    public bool rage;
    public bool race;
    public bool scale;
    public bool annoying;
    public bool sleeping;
    public bool space;
    public bool giant;
    public bool badCam;
    LoreInteraction loreInteraction;
    void Awake()
    {
        loreInteraction = GetComponent<LoreInteraction>();
    }
    void Start()
    {
        if(GameControl.control.BossesDefeated.Contains(name))
        {
            gameObject.SetActive(false);
            if(!GameControl.control.LoreViewed.Contains(name))
            {
                loreInteraction.LoreUnlocked();
            }
            else
            {
                loreInteraction.LoreUnlockedAndRead();
            }
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject == player)
        {
            Rigidbody2D playerRb = player.GetComponent<Rigidbody2D>();
            // Pushes the player back against their direction of travel at their own speed; a
            // player standing still gets no push.
            Vector2 knockback = -playerRb.velocity.normalized * player.GetComponent<PlayerController>().speed;
            var combat = transform.parent.GetComponent<CombatController>();
            StartCoroutine(combat.Combat(HP, knockback, gameObject, true, false));
        }
    }
}
