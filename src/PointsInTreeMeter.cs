/*
 * Shows the points spent in one of three skill trees, picked by TreeParent's name, as a number and
 * as an Image fill. The fill is piecewise linear between five anchor values, so each tier of the
 * tree takes its own stretch of the meter. Start draws it once, and UpdatePITMeter must be called
 * again whenever points change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PointsInTreeMeter : MonoBehaviour
{
    public GameObject player;
    public GameObject PITText;
    public GameObject TreeParent;
    /// <summary>
    /// Fill amounts at the tier boundaries of 0, 4, 10, 18 and 30 points; each segment divides its
    /// span by that tier's point count.
    /// </summary>
    private float Point0;
    private float Point1;
    private float Point2;
    private float Point3;
    private float Point4;

    private Image image;

   private void Awake()
   {
      // Cached in Awake so that the first UpdatePITMeter in Start already has the Image.
      image = GetComponent<Image>();
   }

   void Start()
    {
        // Zero points still shows 0.18, so the meter never reads empty.
        Point0 = 0.18f;     //0 points
        Point1 = 0.372f;    //4 points
        Point2 = 0.573f;    //10 points
        Point3 = 0.76f;     //18 points
        Point4 = 1f;        //30 points
        UpdatePITMeter();
        
    }

    public void UpdatePITMeter()
    {
        //if tree one set text to treeonesp and set fill to treeonesp * currentvalue/maxvalue
        if(TreeParent.name == "TreeOne")
        {
            // Each block first resets the fill to Point0, then at most one range matches. Negative
            // totals keep Point0, and totals over 30 clamp to a full meter.
            PITText.GetComponent<TextMeshProUGUI>().SetText(GameControl.control.TreeOneSP.ToString());
            image.fillAmount = Point0;
            if (GameControl.control.TreeOneSP > 0 && GameControl.control.TreeOneSP <= 4)
            {
                image.fillAmount = Point0 + ((Point1 - Point0) / 4) * GameControl.control.TreeOneSP;
            }
            if (GameControl.control.TreeOneSP > 4 && GameControl.control.TreeOneSP <= 10)
            {
                // For example, 7 points falls in the 4 to 10 tier, giving 0.372 + (0.201 / 6) * 3
                // = 0.4725.
                image.fillAmount = Point1 + ((Point2 - Point1) / 6) * (GameControl.control.TreeOneSP - 4);
            }
            if (GameControl.control.TreeOneSP > 10 && GameControl.control.TreeOneSP <= 18)
            {
                image.fillAmount = Point2 + ((Point3 - Point2) / 8) * (GameControl.control.TreeOneSP - 10);
            }
            if (GameControl.control.TreeOneSP > 18 && GameControl.control.TreeOneSP <= 30)
            {
                // Exactly 30 matches this tier with fill 1, and the following check sets the same
                // 1.
                image.fillAmount = Point3 + ((Point4 - Point3) / 12) * (GameControl.control.TreeOneSP - 18);
            }
            if (GameControl.control.TreeOneSP >= 30)
            {
                image.fillAmount = 1f;
            }
        }


        // Same mapping with TreeTwoSP. A TreeParent named anything other than the three trees
        // leaves both text and fill unchanged.
        if (TreeParent.name == "TreeTwo")
        {
            PITText.GetComponent<TextMeshProUGUI>().SetText(GameControl.control.TreeTwoSP.ToString());
            image.fillAmount = Point0;
            if (GameControl.control.TreeTwoSP > 0 && GameControl.control.TreeTwoSP <= 4)
            {
                image.fillAmount = Point0 + ((Point1 - Point0) / 4) * GameControl.control.TreeTwoSP;
            }
            if (GameControl.control.TreeTwoSP > 4 && GameControl.control.TreeTwoSP <= 10)
            {
                image.fillAmount = Point1 + ((Point2 - Point1) / 6) * (GameControl.control.TreeTwoSP - 4);
            }
            if (GameControl.control.TreeTwoSP > 10 && GameControl.control.TreeTwoSP <= 18)
            {
                image.fillAmount = Point2 + ((Point3 - Point2) / 8) * (GameControl.control.TreeTwoSP - 10);
            }
            if (GameControl.control.TreeTwoSP > 18 && GameControl.control.TreeTwoSP <= 30)
            {
                image.fillAmount = Point3 + ((Point4 - Point3) / 12) * (GameControl.control.TreeTwoSP - 18);
            }
            if (GameControl.control.TreeTwoSP >= 30)
            {
                image.fillAmount = 1f;
            }
        }


        // Same mapping with TreeThreeSP.
        if (TreeParent.name == "TreeThree")
        {
            PITText.GetComponent<TextMeshProUGUI>().SetText(GameControl.control.TreeThreeSP.ToString());
            image.fillAmount = Point0;
            if (GameControl.control.TreeThreeSP > 0 && GameControl.control.TreeThreeSP <= 4)
            {
                image.fillAmount = Point0 + ((Point1 - Point0) / 4) * GameControl.control.TreeThreeSP;
            }
            if (GameControl.control.TreeThreeSP > 4 && GameControl.control.TreeThreeSP <= 10)
            {
                image.fillAmount = Point1 + ((Point2 - Point1) / 6) * (GameControl.control.TreeThreeSP - 4);
            }
            if (GameControl.control.TreeThreeSP > 10 && GameControl.control.TreeThreeSP <= 18)
            {
                image.fillAmount = Point2 + ((Point3 - Point2) / 8) * (GameControl.control.TreeThreeSP - 10);
            }
            if (GameControl.control.TreeThreeSP > 18 && GameControl.control.TreeThreeSP <= 30)
            {
                image.fillAmount = Point3 + ((Point4 - Point3) / 12) * (GameControl.control.TreeThreeSP - 18);
            }
            if (GameControl.control.TreeThreeSP >= 30)
            {
                image.fillAmount = 1f;
            }
        }
    }
}
