/*
 * Reports boss progress. It counts GameControl.control.BossesDefeated against BossList.BossCount
 * on this object and passes both numbers and their fraction to the progress display under
 * "Bosses". It runs once at Start, and other code can call UpdateBossStats to refresh it.
 */
using UnityEngine;

public class UpdateBossCompletion : MonoBehaviour
{
    public GameObject progressGO;

    private PickUpCompletionController pickUpCompletionController;
    private BossList bossList;

    private void Awake()
    {
        pickUpCompletionController = progressGO.GetComponent<PickUpCompletionController>();
        bossList = gameObject.GetComponent<BossList>();
    }

    private void Start()
    {
        UpdateBossStats();
    }

    public void UpdateBossStats()
    {
        int bossesCollected = GameControl.control.BossesDefeated.Count;
        int totalBosses = bossList.BossCount();
        float percent = 0;
        // Guards against dividing by zero when no bosses are listed. The float casts prevent
        // integer division, so 3 of 12 gives 0.25 rather than 0.
        if (totalBosses > 0)
        {
            percent = (float)bossesCollected / (float)totalBosses;
        } else
        {
            percent = 0;
        }

        pickUpCompletionController.UpdatePUCompletion("Bosses", bossesCollected, totalBosses, percent);

    }
}
