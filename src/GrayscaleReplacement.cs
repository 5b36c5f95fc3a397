/*
 * While the component is enabled, the attached Camera draws everything with ReplacementShader,
 * since the empty tag replaces every object's shader. Normal rendering comes back when the
 * component is disabled.
 */
using UnityEngine;

public class GrayscaleReplacement : MonoBehaviour
{
    public Shader ReplacementShader;
    void OnValidate()
    {
        
    }

    void OnEnable()
    {
        if (ReplacementShader != null)
        {
            GetComponent<Camera>().SetReplacementShader(ReplacementShader, string.Empty);
        }
    }
    void OnDisable()
    {
        GetComponent<Camera>().ResetReplacementShader();
    }
}
