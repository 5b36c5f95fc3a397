/*
 * Each public method posts one of three assigned Wwise events, with this game object as the object
 * the event plays on.
 */
using UnityEngine;

public class MainMenuNGPSounds : MonoBehaviour
{

    public AK.Wwise.Event markerOne;
    public AK.Wwise.Event markerTwo;
    public AK.Wwise.Event slime;
    public void PlayMarkerOne()
    {
        markerOne.Post(gameObject);
    }
    public void PlayMarkerTwo()
    {
        markerTwo.Post(gameObject);
    }
    public void PlaySlimeSound()
    {
        slime.Post(gameObject);
    }
}
