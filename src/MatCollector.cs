/*
 * Tracks legendary weapon materials as this object's children, where an inactive child counts as
 * collected. While any remain, the LWep object is hidden. When none remain, a popup names the
 * weapon, LWep is shown and this holder turns itself off.
 */
using UnityEngine;


//this script goes in anything that holds collectable mats used for legendaries
public class MatCollector : MonoBehaviour
{
    public GameObject LWep;
    public GameObject UIManagerGO;
    private UIManager uIManager;

    void Awake()
    {
        uIManager = UIManagerGO.GetComponent<UIManager>();
    }

    void Start()
    {
        // if all mats are collected on start, turn off this object.
        int mats = 0;
        foreach (Transform mat in gameObject.transform)
        {
            if (mat.gameObject.activeSelf)
            {
                mats++;
                LWep.SetActive(false);
                break;
            }
        }
        // With nothing left at start, this holder just turns off and leaves LWep as the scene set
        // it.
        if (mats == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public int CheckMatsLeft()
    {
        int mats = 0;
        foreach (Transform mat in gameObject.transform)
        {
            if (mat.gameObject.activeSelf)
            {
                mats++;
            }
        }
        if (mats == 0)
        {
            uIManager.PopUp("The legendary " + this.gameObject.name + " is ready to be reforged.", 0, false, false);
            LWep.SetActive(true);
            gameObject.SetActive(false);
        }

        return mats;
    }

    /// <summary>
    /// Counts inactive children; with three materials and one collected it returns 1, while
    /// CheckMatsLeft returns 2.
    /// </summary>
    public int MatsCollected()
    {
        int mats = 0;
        foreach (Transform mat in gameObject.transform)
        {
            if (!mat.gameObject.activeSelf)
            {
                mats++;
            }
        }


        return mats;
    }
}
