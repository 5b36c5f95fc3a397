using UnityEngine;

/// <summary>
/// Logs the object's name and its child count at start, for debugging.
/// </summary>
public class ChildrenCounter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(gameObject.name + " " + gameObject.transform.childCount);
    }
}
