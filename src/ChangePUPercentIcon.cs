/*
 * Cycles an Image through sprites, advancing one step every timer seconds. It uses unscaled time,
 * so the animation keeps running while Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePUPercentIcon : MonoBehaviour
{
    public float timer = 1f;
    public float t;
    private UnityEngine.UI.Image img;
    public Sprite[] sprites = new Sprite[0];
    private int index;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    private void Start()
    {
        t = timer;
    }

    // Update is called once per frame
    void Update()
    {
        if(t > 0)
        {
            t -= Time.unscaledDeltaTime;
        }
        else
        {
            ChangeIcon();
            t = timer;
        }
    }

    void ChangeIcon()
    {
        index++;
        // Wraps back to 0 after the last sprite. Because index starts at 0, the first change shows
        // sprites[1].
        if (index > sprites.Length -1)
        {
            index = 0;
        }
        img.sprite = sprites[index];
    }
}
