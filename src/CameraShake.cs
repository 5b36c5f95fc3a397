using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    //base the camera shake off of the script
    MainCameraScript mainCameraScript;
    void Awake()
    {
        mainCameraScript = GetComponent<MainCameraScript>();
    }
    /// <summary>
    /// Shakes by overwriting the camera offset with random x and y in plus or minus magnitude for
    /// duration seconds.
    /// </summary>
    public IEnumerator Shake(float duration, float magnitude)
    {
        //keep an original to revert back to afterwards
        Vector3 originalPos = mainCameraScript.offset;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            //the randomness is what causes the shaking
            float x = Random.Range(-1f,1f) * magnitude;
            float y = Random.Range(-1f,1f) * magnitude;
            // Keeps the original z so the camera depth never changes while shaking.
            mainCameraScript.offset = new Vector3(x, y, originalPos.z);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Restores the saved offset; if two shakes overlap, the later one restores a shaken
        // offset.
        mainCameraScript.offset = originalPos;
    }
}
