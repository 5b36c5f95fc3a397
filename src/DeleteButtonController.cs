using UnityEngine;

/// <summary>
/// Shows the delete button for a save slot, this object's first child, only while that slot's file
/// exists; this object stays active so the check goes on while the button is hidden.
/// </summary>
public class DeleteButtonController : MonoBehaviour
{
    public int filenumber;

    private void Update()
    {
        // Checked every frame so the button disappears as soon as the file is deleted.
        if (GameControl.control.FileExists(filenumber) == false)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
