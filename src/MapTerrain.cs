/*
 * Holds one public material string on this object, set in the inspector.
 */
using UnityEngine;

public class MapTerrain : MonoBehaviour
{
    public string material;
}
