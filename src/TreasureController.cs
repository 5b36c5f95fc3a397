/*
 * Dungeon chest. Touching a normal chest hides it and collects it while Attack is below 100.
 * Touching a mimic starts combat with HP instead. CollectTreasure raises Attack by attAmount
 * (capped at 99, where it shows "Maxed" instead) and SkillSpeed by 0.01, or 0.02 for a mimic
 * (capped at 2). It also posts notifications, plays the chest sound, saves and updates
 * achievements. It finally clears isMimic, so the chest is normal again unless DungeonSpawner rolls
 * another mimic.
 */
using UnityEngine;

public class TreasureController : MonoBehaviour
{
    public GameObject player;
    public GameObject UImanagerGO;
    public GameObject chievoControllerGO;
    public GameObject combatGO;
    public bool isMimic;
    public int attAmount = 1;
    public int HP = 1;

    private UIManager uIManager;
    private AchievementsController achievementsController;

    private void Awake()
    {
        uIManager = UImanagerGO.GetComponent<UIManager>();
        achievementsController = chievoControllerGO.GetComponent<AchievementsController>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject == player)
        {
            if(!isMimic)
            {
                this.gameObject.SetActive(false);
                // At 100 Attack or more, the chest only disappears: no reward, speed gain or
                // notice.
                if (GameControl.control.Attack < 100)
                {
                    CollectTreasure();
                }
            } else
            {
                Rigidbody2D rb2d = player.GetComponent<Rigidbody2D>();
                Vector2 prevDirection = -rb2d.velocity.normalized * player.GetComponent<PlayerController>().speed;
                CombatController cc = combatGO.GetComponent<CombatController>();
                StartCoroutine(cc.Combat(HP, prevDirection, gameObject, false, true));
            }
            
        }
    }

    public void CollectTreasure()
    {
        if(GameControl.control.Attack < 99)
        {
            // Example: Attack 98 with a mimic's 2 becomes 100, which is clamped to 99, yet the
            // notice still reads "+2".
            GameControl.control.Attack += attAmount;
            if (GameControl.control.Attack > 99)
            {
                GameControl.control.Attack = 99;
            }
            this.gameObject.SetActive(false);
            string[] strings = { "+" + attAmount };
            uIManager.Notify(strings, true);
        } else
        {
            this.gameObject.SetActive(false);
            string[] strings = { "Maxed" };
            uIManager.Notify(strings, true);
        }

        // Example: 1.99 + 0.02 = 2.01 is clamped to 2 with no notice. Landing exactly on 2 still
        // shows "Speed Increased!".
        GameControl.control.SkillSpeed += (isMimic) ? 0.02f : 0.01f;
        if(GameControl.control.SkillSpeed > 2)
        {
            GameControl.control.SkillSpeed = 2;
        } else
        {
            string[] strings = { "Speed Increased!" };
            uIManager.Notify(strings, false);
        }
        GameControl.control.Save(true);

        AkSoundEngine.PostEvent("chest", player);
        // Achievements see the mimic flag before it is cleared below.
        achievementsController.UpdateAchievements(isMimic, true);
        isMimic = false;
    }
}
