/*
 * Switches the stats screen between a challenges tab and a regions tab. The chosen tab's panel and
 * underline show, and its button becomes non-interactable and dimmed, while the other button is
 * enabled and selected. Start caches both buttons and their label texts, taken from each button's
 * first child, then opens the challenges tab.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StatsCategoryController : MonoBehaviour
{
    public GameObject ChallengeBtnGO;
    public GameObject RegionBtnGO;
    public GameObject ChallengeUnder;
    public GameObject RegionUnder;
    public GameObject ChallengesStatsGO;
    public GameObject RegionStatsGO;
    public Color DisColor;
    public Color DefaultColor;
    private Button ChallengeBtn;
    private Button RegionBtn;
    private TextMeshProUGUI ChallengeText;
    private TextMeshProUGUI RegionText;


    // Start is called before the first frame update
    void Start()
    {
        ChallengeBtn = ChallengeBtnGO.GetComponent<Button>();
        ChallengeText = ChallengeBtnGO.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
        RegionBtn = RegionBtnGO.GetComponent<Button>();
        RegionText = RegionBtnGO.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
        UpdateStatsCategory(true);
    }

    /// <summary>
    /// Passing true shows challenges. Focus moves to the other tab's button, the only one of the
    /// two still interactable, so controller navigation lands on something that can be pressed.
    /// </summary>
    public void UpdateStatsCategory(bool left)
    {
        ChallengeUnder.SetActive(left);
        ChallengeBtn.interactable = !left;
        ChallengesStatsGO.SetActive(left);

        RegionStatsGO.SetActive(!left);
        RegionUnder.SetActive(!left);
        RegionBtn.interactable = left;

        if (left)
        {
            ChallengeText.color = DisColor;
            RegionText.color = DefaultColor;
            EventSystem.current.SetSelectedGameObject(RegionBtnGO, null);
        }
        else
        {
            ChallengeText.color = DefaultColor;
            RegionText.color = DisColor;
            EventSystem.current.SetSelectedGameObject(ChallengeBtnGO, null);
        }
    }
}
