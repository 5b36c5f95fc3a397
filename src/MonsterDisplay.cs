/*
 * Shows GameControl.control.MonstersDefeated as text and redraws only when the value differs from
 * the cached count.
 */
using UnityEngine;
using TMPro;

public class MonsterDisplay : MonoBehaviour
{
    private TextMeshProUGUI monsterCountDisplay;
    private int count;

    private void Awake()
    {
        monsterCountDisplay = GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        count = GameControl.control.MonstersDefeated;
        monsterCountDisplay.SetText(count > 99999 ? "99999+" : count.ToString());
    }

    private void Update()
    {
        if(count != GameControl.control.MonstersDefeated)
        {
            count = GameControl.control.MonstersDefeated;
            string txt = count.ToString();
            // Counts above 99999 show as "99999+", as on the first draw in Start.
            if(count > 99999)
            {
                txt = "99999+";
            }
            monsterCountDisplay.SetText(txt);
        }
    }
}
