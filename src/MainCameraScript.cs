/*
 * Follows the player at the offset measured at Start, moving in LateUpdate after Update movement
 * has run.
 */
using UnityEngine;

public class MainCameraScript : MonoBehaviour
{
    public GameObject player;
    public Vector3 offset;

    void Start()
    {
        offset = transform.position - player.transform.position;
    }

    void LateUpdate()
    {
        transform.position = player.transform.position + offset;
    }
}
