/*
 * Single paused flag held in a ScriptableObject asset, shared by whatever references it.
 */
using UnityEngine;

[CreateAssetMenu]
public class PausedSO : ScriptableObject
{
    public bool paused;
}
