/*
 * Once at Start, subtracts the parent's z rotation from this object's and drops any x and y tilt.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    void Start()
    {
        if(transform.parent != null)
        {
            float zrot = transform.eulerAngles.z - transform.parent.eulerAngles.z;
            transform.eulerAngles = new Vector3(0, 0, zrot);
        }
    }
}
