using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class BossHPBars : MonoBehaviour
{
    public int maxHP;
    public int currentHP;
    public GameObject bossNameGO;
    public GameObject extraBars;
    public GameObject hpAndBorders;
    public Image fill;
    int currentBarHP;
    int currentBarMax;
    int currentBarCount;
    int maxBarCount;
    public TextMeshProUGUI bossName;
    public TextMeshProUGUI hpText;
    public float min;
    public float max;
    public float barTimerMax;
    bool bootingUp;
    float barTimer;
    float widthStart;
    float widthEnd;
    RectTransform rt;
    void Awake()
    {
        rt = hpAndBorders.GetComponent<RectTransform>();
    }
    void Start()
    {
        extraBars.SetActive(false);
    }
    void Update()
    {
        if(bootingUp)
        {
            barTimer += Time.deltaTime;
            if(barTimer > barTimerMax)
            {
                barTimer = barTimerMax;
            }
            var percent =  barTimer / barTimerMax;
            // Smoothstep easing: at 0.5 of the timer the width is halfway, with slow start and
            // finish.
            var percentModifier = percent * percent * (3 - 2 * percent);
            var change = Mathf.Lerp(widthStart, widthEnd, percentModifier);
            rt.sizeDelta = new Vector2(change, rt.sizeDelta.y);
            Color textColor = hpText.color;
            // Text alpha follows the raw, uneased progress.
            textColor.a = percent;
            hpText.color = textColor;

            if(maxBarCount > 0)
            {
                // Extra bar icons appear in step with the eased width, so with 4 bars at 0.5 two
                // are shown.
                int destination = Mathf.RoundToInt(maxBarCount * percentModifier);
                for(int i = 0; i < destination; i++)
                {
                    Transform t = extraBars.transform.GetChild(i);
                    t.gameObject.SetActive(true);
                }
            }
            if(barTimer >= barTimerMax)
            {
                bootingUp =false;
            }
        }
    }
    void StartHpBarMove()
    {
        barTimer = 0f;
        hpText.alpha = 0f;
        widthStart = min;
        widthEnd = max;
        rt.sizeDelta = new Vector2(min, rt.sizeDelta.y);
        bootingUp = true;
    }
    public void InitiateBossHPBar(int HP, string title, int savedDamage = 0)
    {
        foreach (Transform child in extraBars.transform)
        {
            child.gameObject.SetActive(false);
        }
        
        // Each stacked bar holds one million HP; only totals above this get extra bars.
        int hpPerBar = 1000000;
        if(savedDamage > 0)
        {
            maxHP = HP;
            currentHP = maxHP - savedDamage;
        }
        else
        {
            maxHP = HP;
            currentHP = HP;
        }
        maxBarCount = 0;
        bossName.SetText(title);
        hpText.SetText(currentHP + " / " +  maxHP);
        if(HP > hpPerBar)
        {
            bossNameGO.GetComponent<RectTransform>().anchoredPosition = new Vector3(3f, 95f, 0f);
            //below is where we create the extra hp bars basically
            currentBarCount = 0;

            int temp = HP;
            // Counts full million blocks above the remainder, which becomes the active bar;
            // 2,500,000 gives two extra bars and a 500,000 bar.
            while(temp > 0)
            {
                if(temp > hpPerBar)
                {
                    currentBarCount++;
                    // extraBars needs at least as many children as full blocks, or GetChild
                    // throws.
                    Transform t = extraBars.transform.GetChild(currentBarCount - 1);
                    t.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    currentBarHP = temp;
                    currentBarMax = currentBarHP;
                }
                temp -= hpPerBar;
            }
            extraBars.SetActive(true);
            maxBarCount = currentBarCount;
        }
        else
        {
            maxBarCount = currentBarCount = 0;
            currentBarHP = HP;
            currentBarMax = currentBarHP;

            maxHP = currentBarHP;
            currentHP = currentBarHP - savedDamage;
            bossNameGO.GetComponent<RectTransform>().anchoredPosition = new Vector3(3f, 60f, 0f);
            hpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(3f, 60f, 0f);
        }

        if(savedDamage > 0)
        {
            // Restores saved progress from GameControl's finalBossDamage without subtracting it
            // from currentHP a second time.
            UpdateBossHP(GameControl.control.finalBossDamage, false);
        }
        else
        {
            fill.fillAmount = 1f;
        }
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        // The width animation starts after all values are set so the bar grows to the restored
        // state.
        StartHpBarMove();
    }
    public void CloseBossHP()
    {
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
    //this function handles updating all hp of the boss, and the bars and all that jazz
    public int UpdateBossHP(int amount, bool dealDamage = true)
    {
        if(dealDamage)
        {
            currentHP -= amount;
        }
        
        hpText.SetText(currentHP + " / " + maxHP);

        //this is the leftover you can do with damage overlap
        int leftOver = 0;
        //this is an arbitrary number to separate bars, can be lowered or raised
        int hpPerBar = 1000000;
        //start with a check if we have extraBars
        if(maxBarCount > 0)
        {
            if(amount < hpPerBar)
            {
                //first is where damage is LOWER than 1000000
                //this is the simplest calculation
                currentBarHP -= amount;
                // When the active bar empties and a full bar remains, the overflow carries into
                // the next million bar.
                if(currentBarHP <= 0 && currentBarCount > 0)
                {
                    // Overflow is zero or negative here, so adding it to a fresh full bar removes
                    // the excess.
                    leftOver = currentBarHP;
                    //this is inside here bcause off negatives or 0 throwing off byHP/byMax
                    currentBarHP = hpPerBar;
                    currentBarMax = hpPerBar;
                    //we use += because we can assume leftover is 0 or negative
                    currentBarHP += leftOver;
                    Transform t = extraBars.transform.GetChild(currentBarCount - 1);
                    t.GetChild(0).gameObject.SetActive(false);
                    currentBarCount--;
                }
            }
            else
            {
                int temp = amount;
                //second is where calculations where it's higher than 1000000
                while(temp >= 0)
                {
                    //this just means we have enough HP (or no bar left to use up) to take away the full damage no more bar shenanigans
                    if(currentBarHP >= temp || currentBarCount == 0)
                    {
                        currentBarHP -= temp;
                        leftOver = amount;
                    }
                    else
                    {
                        //else we have to use up the bar
                        leftOver = currentBarHP;
                        Transform t = extraBars.transform.GetChild(currentBarCount - 1);
                        t.GetChild(0).gameObject.SetActive(false);  
                        currentBarHP = hpPerBar;
                        currentBarMax = hpPerBar;
                        currentBarCount--;
                    }

                    temp -= leftOver;
                }
            }
            if(currentBarHP == 0)
            {
                fill.fillAmount = 0;
            }
            else
            {
                // Fill shows only the active bar's share, not total HP.
                fill.fillAmount = (float)currentBarHP / (float)currentBarMax;
            }
        }
        else
        {
            //if there are no extraBars, which is if our total hp is lower than 1000000
            if(currentHP == 0)
            {
                fill.fillAmount = 0;
            }
            else
            {
                // Without extra bars fill is the plain fraction of total HP.
                fill.fillAmount = (float)currentHP / (float)maxHP;
            }
        }
        return currentHP;
    }
}
