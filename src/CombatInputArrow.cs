/*
 * Shows a combat input arrow in the right or wrong colour, picked once at Start from correct.
 * Update then fades its alpha linearly from 1 to 0 over 0.1 seconds and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatInputArrow : MonoBehaviour
{
    public Color right, wrong;
    public bool correct;

    private Image self; 
    private float t, alpha;
    private float tMax = 0.1f;
    
    private void Start()
    {
        self = GetComponent<Image>();
        if(correct)
        {
            self.color = right;
        } else
        {
            self.color = wrong;
        }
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
