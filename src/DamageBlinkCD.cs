/*
 * Gives a short hit blink by fading this sprite's alpha from full to zero over 0.1 seconds, then
 * destroys the object.
 */
using UnityEngine;

public class DamageBlinkCD : MonoBehaviour
{
    private SpriteRenderer self;
    private float t;
    private float alpha;
    private float tMax = 0.1f;
    
    private void Start()
    {
        self = GetComponent<SpriteRenderer>();
        t = tMax;
    }

    private void Update()
    {
        t -= Time.deltaTime;
        alpha = t / tMax;
        self.color = new Color(self.color.r, self.color.g, self.color.b, alpha);
        Destroy(gameObject, tMax);
    }
}
