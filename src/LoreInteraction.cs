/*
 * Marks an attached lore entry unlocked and refreshes its text. Awake caches the LoreController
 * from the lore object, and LoreUnlocked fetches it again if that cache is empty.
 * LoreUnlockedAndRead also flags the entry read before unlocking it.
 */
using UnityEngine;

public class LoreInteraction : MonoBehaviour
{
    public GameObject lore;

    private LoreController loreC;

    private void Awake()
    {
        if (lore == null)
        {
            Debug.LogError("Lore has not been attached");
            return;
        }
        loreC = lore.GetComponent<LoreController>();
    }

    public void LoreUnlocked()
    {
        if (loreC == null)
        {
            if (lore == null)
            {
                Debug.LogError("Lore has not been attached");
            }
            else
            {
                loreC = lore.GetComponent<LoreController>();
            }
        }
        loreC.unlocked = true;
        loreC.SetLoreText();
    }

    public void LoreUnlockedAndRead()
    {
        loreC.read = true;
        LoreUnlocked();
    }

}
