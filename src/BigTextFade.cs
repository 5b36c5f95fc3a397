using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fades the banner in, holds it, fades it out and then hides it, driving both alphas from one
/// value.
/// </summary>
public class BigTextFade : MonoBehaviour
{
    public Image img;
    public TextMeshProUGUI text;
    float activeTimer;
    float fadeInTimer;
    float fadeOutTimer;
    float fadeInTimerMax;
    float fadeOutTimerMax;
    float alpha;
    Color imgColor;
    Color textColor;
    void Update()
    {
        if(gameObject.activeSelf)
        {
            if(fadeInTimer > 0f)
            {
                // alpha rises from 0 to 1 over the fade in; a fadeInTime of zero skips straight to
                // the hold.
                alpha = 1f - (fadeInTimer/fadeInTimerMax);
                fadeInTimer -= Time.deltaTime;
            }
            else if(activeTimer > 0f)
            {
                activeTimer -= Time.deltaTime;
                if(alpha < 1f)
                {
                    // Snaps to full alpha in case the last fade frame stopped short of 1.
                    alpha = 1f;
                }
            }
            else if(fadeOutTimer > 0f)
            {
                alpha = (fadeOutTimer/fadeOutTimerMax);
                fadeOutTimer -= Time.deltaTime;
            }
            else
            {
                // Deactivating stops Update, so the timers must be reset through InitializeBigText
                // before the next showing.
                gameObject.SetActive(false);
                alpha = 0f;
            }
            imgColor.a = alpha;
            textColor.a = alpha;
            img.color = imgColor;
            text.color = textColor;
        }
    }
    public void InitializeBigText(float timeActive = 1.5f, float fadeInTime = 0.5f, float fadeOutTime = 1f)
    {
        activeTimer = timeActive;
        fadeInTimer = fadeInTime;
        fadeOutTimer = fadeOutTime;
        fadeInTimerMax = fadeInTime;
        fadeOutTimerMax = fadeOutTime;
        // Current colours are captured so only their alpha is changed by the fade.
        imgColor = img.color;
        textColor = text.color;
        alpha = 0f;
        gameObject.SetActive(true);
    }
}
