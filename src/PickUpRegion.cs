/*
 * Holds the Region a pickup belongs to, assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PickUpRegion : MonoBehaviour
{
    public Region region;
}
