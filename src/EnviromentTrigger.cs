/*
 * Marks an object with an environment name; it has no behaviour of its own.
 */
using UnityEngine;

public class EnviromentTrigger : MonoBehaviour
{
    public string EnviromentName;
}
