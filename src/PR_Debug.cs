/*
 * Holds static debug flags and the input and phase text fields. The component disables itself on
 * Awake, so its Update does not run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PR_Debug : MonoBehaviour
{
    public static bool FreeFeats;
    public static bool NoFeatRequirements;

    public GameInput input;
    public Text inputStateText;
    public Text gamePhaseText;

    private void Awake()
    {
        enabled = false;
    }

    bool timeSpeedup = false;
    float debugTimeScale;

    // Update is called once per frame
    void Update()
    {
        
    }
}
