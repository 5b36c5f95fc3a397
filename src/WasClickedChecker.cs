/*
 * Sits on the EventSystem object of each scene. Holds the one flag that every
 * SelectGameObjectFixer shares: set by a pointer press on a menu entry and cleared by axis input.
 */
using UnityEngine;

public class WasClickedChecker : MonoBehaviour
{
    public bool WasClicked;
}
