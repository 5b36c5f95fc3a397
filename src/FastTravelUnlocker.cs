/*
 * When an object named "player" enters the trigger, records this object's name as a fast-travel
 * point and saves. A repeat visit does nothing.
 */
using UnityEngine;

public class FastTravelUnlocker : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "player")
        {
            if (GameControl.control.FastTravelPoints.Contains(gameObject.name) == false)
            {
                GameControl.control.FastTravelPoints.Add(gameObject.name);
                GameControl.control.Save(true);
            }
        }
    }
}
