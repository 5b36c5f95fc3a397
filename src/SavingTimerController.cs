/*
 * Hides this object 2.5 seconds after it is active; the working flag keeps Update from starting a
 * second timer while one is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SavingTimerController : MonoBehaviour
{
    bool working = false;

    // Update is called once per frame
    void Update()
    {
        if(gameObject.activeSelf && !working)
        {
            StartCoroutine(SavingTimer());
        }
    }

    IEnumerator SavingTimer()
    {
        working = true;
        yield return new WaitForSeconds(2.5f); 
        gameObject.SetActive(false);
        working = false;
        yield return null;
    }
}
