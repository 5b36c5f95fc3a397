/*
 * Floating damage number. Setup writes the amount and font size, with a trailing "!" and vertex
 * gradient for crits. Update then drifts the number upward at moveYSpeed, holds it for 0.8 seconds
 * and fades it out until the object is destroyed. Setup should run right after spawning, because
 * it sets the hold timer and captures the colour that the fade works from.
 */
using UnityEngine;
using TMPro;

public class DamagePopUp : MonoBehaviour
{
    public GameObject dmgPopUp;
    public float moveYSpeed;

    private TextMeshPro textMesh;
    private float disappearTimer;
    private Color textColor;

    private void Awake()
    {
        textMesh = transform.GetComponent<TextMeshPro> ();
    }

    public void Setup(int damageAmount, bool isCrit = false)
    {
        // Crits use size 28, all other hits use 24.
        int fontSize = 24;
        if(isCrit)
        {
            fontSize += 4;
            textMesh.enableVertexGradient = true;
            textMesh.SetText(damageAmount.ToString() + "!");
        } else
        {
            textMesh.SetText(damageAmount.ToString());
        }

        float scaleX = -.5f;

        if(damageAmount > 9)
        {
            scaleX += -.5f;
        }

        if(damageAmount > 99)
        {
            scaleX += -.5f;
        }

        if(damageAmount > 999)
        {
            scaleX += -.5f;
        }

        if (damageAmount > 9999)
        {
            scaleX += -.5f;
        }

        textMesh.fontSize = fontSize;
        textColor = textMesh.color;
        disappearTimer = 0.8f;
    }

    private void Update()
    {
        transform.localPosition += new Vector3(0, moveYSpeed) * Time.deltaTime;

        disappearTimer -= Time.deltaTime;
        if(disappearTimer < 0)
        {
            float disappearSpeed = 3f;
            // At 3 alpha per second, a fully opaque number is gone about a third of a second after
            // the hold ends, so a popup lasts roughly 1.13 seconds.
            textColor.a -= disappearSpeed * Time.deltaTime;
            textMesh.color = textColor;

            if(textColor.a < 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
