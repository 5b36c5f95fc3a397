/*
 * Gates a skill node on the node before it. Until that node is learned, it forces the next node
 * unlearnable every frame; once it is learned, it shows its connecting child graphic a single
 * time.
 */
using UnityEngine;

public class SkillNodePath : MonoBehaviour
{
    public GameObject PreSN;
    public GameObject NextSN;

    private SkillNodeController PreSNC;
    private SkillNodeController NextSNC;
    private bool PathOpen;

    private void Awake()
    {
        PreSNC = PreSN.GetComponent<SkillNodeController>();
        NextSNC = NextSN.GetComponent<SkillNodeController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The next node's own Update also writes learnable, so the value that holds in a frame
        // depends on which script runs last.
        if (!PreSNC.learned)
        {
            NextSNC.learnable = false;
        }
        else
        {
            if (!PathOpen)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                // PathOpen makes the activation run once; nothing here hides the path again.
                PathOpen = true;
            }
        }
    }
}
