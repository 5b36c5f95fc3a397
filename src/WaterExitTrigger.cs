/*
 * Sits on each water object (a Rigidbody2D whose material is named "water"). ExitMaterial names
 * the ground around it, "grass", "hill", "concrete" or "sand", which the player walks onto when
 * leaving the water.
 */
using UnityEngine;

public class WaterExitTrigger : MonoBehaviour
{
    public string ExitMaterial;
}
