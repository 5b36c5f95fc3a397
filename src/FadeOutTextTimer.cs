/*
 * Each time the object is enabled, keeps its text fully opaque for activeTimer seconds, then fades
 * the alpha linearly to zero over fadeTimer seconds and deactivates itself. OnEnable resets both
 * timers and fetches the text if it runs before Start.
 */
using UnityEngine;
using TMPro;

public class FadeOutTextTimer : MonoBehaviour
{
    public float activeTimer;
    public float fadeTimer;

    float aT;
    float fT;

    float fMax;
    float a;

    TextMeshProUGUI text;

    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
    private void OnEnable()
    {
        aT = activeTimer;
        fT = fMax = fadeTimer;
        if(text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
    }
    private void Update()
    {
        if(gameObject.activeSelf)
        {
            if(aT > 0)
            {
                text.alpha = 1;
                aT -= Time.deltaTime;
            }
            else if (fT > 0)
            {
                // For example, a fadeTimer of 2 with 0.5 seconds left gives an alpha of 0.25; a
                // fadeTimer of 0 skips this branch, so there is no division by zero.
                a = fT / fMax;
                text.alpha = a;
                fT -= Time.deltaTime;
            }
            else
            {
                text.alpha = 0;
                gameObject.SetActive(false);
            }
        }
    }
}
