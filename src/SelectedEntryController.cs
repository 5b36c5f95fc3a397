/*
 * Stores one inspector-assigned reference to a previous selection; holds no logic.
 */
using UnityEngine;

//FOR MENUS, USE SELECTEDGAMEOBJECTFIXER

public class SelectedEntryController : MonoBehaviour
{
    public GameObject PreviousSelection;
}
