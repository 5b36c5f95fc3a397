/*
 * Counts PickUp-tagged triggers entering this collider and logs the running total with the object
 * name.
 */
using UnityEngine;

public class RegionCounter : MonoBehaviour
{
    public int InCollider;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "PickUp")
        {
            InCollider++;
            Debug.Log(gameObject.name + " " + InCollider);
        }
    }
}
