/*
 * Spins ToRotate about its z axis at RotateSpeed degrees per second, independent of frame rate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RotateCompass : MonoBehaviour
{
   public Transform ToRotate;
   public int RotateSpeed = 15;

    // Update is called once per frame
    void Update()
    {
        ToRotate.Rotate(0, 0, RotateSpeed * Time.deltaTime);
    }
}
