/*
 * Swaps this sprite's material to gray when EVUpdateShader gets true, and restores the material
 * captured at Start when it gets false.
 */
using UnityEngine;

public class MapShaderSwitcher : MonoBehaviour
{
    public Material gray;
    private Material norm;

    void Start()
    {
        norm = GetComponent<SpriteRenderer>().material;
    }

    public void EVUpdateShader(bool on)
    {
        if (on) {
            GetComponent<SpriteRenderer>().material = gray;
        }
        else {
            GetComponent<SpriteRenderer>().material = norm;
        }
    }

}
