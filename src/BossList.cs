/*
 * Treats each child of this object as one boss entry. In Awake it gives the achievements
 * controller the total count and the number of entries whose GameObject name is in the viewed lore
 * list.
 */
using UnityEngine;
using System.Linq;

public class BossList : MonoBehaviour
{
    public GameObject chievosGO;
    AchievementsController achievementsController;
    void Awake()
    {
        achievementsController = chievosGO.GetComponent<AchievementsController>();
        achievementsController.bossEntriesViewed = BossEntriesViewed();
        achievementsController.bossTotal = BossCount();
    }
    int BossEntriesViewed()
    {
        int entriesViewed = 0;
        foreach (Transform child in transform)
        {
            if(GameControl.control.LoreViewed.Contains(child.name))
            {
                entriesViewed++;
            }
        }
        return entriesViewed;
    }
    public int BossCount()
    {
        int count = 0;
        foreach (Transform child in transform)
        {
            count += 1;
        }
        return count;
    }

}
