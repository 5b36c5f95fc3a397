/*
 * InitiateBlink spawns the blink prefab under this object, keeping the prefab's local transform,
 * and gives it blinkType as its sprite.
 */
using UnityEngine;

public class TakeDamage : MonoBehaviour
{
    public GameObject blink;
    public Sprite blinkType;

    public void InitiateBlink()
    {
        GameObject blinkInstance = Instantiate(blink, this.gameObject.transform, false);
        blinkInstance.GetComponent<SpriteRenderer>().sprite = blinkType;
    }
}
