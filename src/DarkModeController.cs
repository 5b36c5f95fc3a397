using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cycles through three refusal messages each time the dark mode toggle is pressed, showing each
/// for four seconds.
/// </summary>
public class DarkModeController : MonoBehaviour
{
    public GameObject text;
    private int messageIndex;
    public void ShowDMText()
    {
        // messageIndex starts at 0, so the first press shows message 1 and the fourth press wraps
        // back to it.
        messageIndex++;
        if(messageIndex > 3)
        {
            messageIndex = 1;
        }
        switch(messageIndex)
        {
            case 1:
                text.GetComponent<TMPro.TextMeshProUGUI>().SetText("Sorry, something is stopping this from being disabled.");
                break;
            case 2:
                text.GetComponent<TMPro.TextMeshProUGUI>().SetText("Let's be real, you don't want this disabled.");
                break;
            case 3:
                text.GetComponent<TMPro.TextMeshProUGUI>().SetText("To protect your health you cannot change this value.");
                break;
        }
        text.gameObject.SetActive(true);
        // An earlier press's timer is stopped, so each message stays for its full four seconds.
        StopAllCoroutines();
        StartCoroutine(HideDMText());
    }

    IEnumerator HideDMText()
    {
        yield return new WaitForSeconds(4f);
        text.SetActive(false);
        yield return null;
    }
}
