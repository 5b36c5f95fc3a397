using UnityEngine;

/// <summary>
/// Shows the delete button for a save slot only while that slot's file exists.
/// </summary>
public class DeleteButtonController : MonoBehaviour
{
    public int filenumber;

    private void Update()
    {
        // Checked every frame so the button disappears as soon as the file is deleted.
        if (GameControl.control.FileExists(filenumber) == false)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
