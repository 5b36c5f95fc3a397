/*
 * Sits on each progress display of the stats menu: one per collectible category and Bosses
 * (PickUpCompletionController) and one per region (RegionCompletionController). It shows the
 * count, the max and the fraction as a percentage and as the fill of a bar. Its references are
 * set in the scene, since it is written to while the stats menu is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpdateStatsController : MonoBehaviour
{
    public TextMeshProUGUI CountText;
    public TextMeshProUGUI MaxText;
    public TextMeshProUGUI PercentText;
    public Image Fill;

    /// <summary>
    /// fraction runs from 0 to 1; the percentage is rounded down, so 7 of 12 shows 58%.
    /// </summary>
    public void UpdateStats(int count, int max, float fraction)
    {
        CountText.SetText(count.ToString());
        MaxText.SetText(max.ToString());
        PercentText.SetText(Mathf.FloorToInt(fraction * 100f).ToString() + "%");
        Fill.fillAmount = fraction;
    }
}
