/*
 * Deactivates this object's parent, hiding it together with all its children.
 */
using UnityEngine;

public class SavingTimerTwo : MonoBehaviour
{
    public void TurnOffSavingAnim()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
