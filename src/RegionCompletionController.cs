/*
 * Fills five region stat panels with collected counts from GameControl, maxima from PickUpManager
 * and each region's completed fraction.
 */
using UnityEngine;

public class RegionCompletionController : MonoBehaviour
{
    public GameObject Arrogania;
    public GameObject Escia;
    public GameObject Skyarche;
    public GameObject Lidlum;
    public GameObject Wastes;
    public GameObject PUMGO;

    private PickUpManager PUM;

    public void UpdateRegionCompletion()
    {
        // Fetched on every call, so PUMGO only needs to be assigned before the first update.
        PUM = PUMGO.GetComponent<PickUpManager>();
        // Each panel pairs one GameControl count with its matching PickUpManager maximum, for
        // example Arrogania with ForestC and ForestMax.
        Arrogania.GetComponent<UpdateStatsController>().UpdateStats(GameControl.control.ForestC, PUM.ForestMax, RegionPercentage(GameControl.control.ForestC, PUM.ForestMax));
        Escia.GetComponent<UpdateStatsController>().UpdateStats(GameControl.control.MtnsC, PUM.MtnsMax, RegionPercentage(GameControl.control.MtnsC, PUM.MtnsMax));
        Skyarche.GetComponent<UpdateStatsController>().UpdateStats(GameControl.control.CityC, PUM.CityMax, RegionPercentage(GameControl.control.CityC, PUM.CityMax));
        Lidlum.GetComponent<UpdateStatsController>().UpdateStats(GameControl.control.CavesC, PUM.CavesMax, RegionPercentage(GameControl.control.CavesC, PUM.CavesMax));
        Wastes.GetComponent<UpdateStatsController>().UpdateStats(GameControl.control.DesertC, PUM.DesertMax, RegionPercentage(GameControl.control.DesertC, PUM.DesertMax));
    }

    /// <summary>
    /// Returns a 0-to-1 fraction rather than a percentage, so 3 of 12 gives 0.25. A max of 0
    /// returns 0 instead of dividing by zero.
    /// </summary>
    private float RegionPercentage(int count, int max)
    {
        float percent = 0f;
        if (max > 0)
        {
            percent = (float)count / max;
        }
        else 
        {
            percent = 0f;
        }

        return percent;
    }

}
