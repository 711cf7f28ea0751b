/*
 * Drives the end-turn button. A click during MY_TURN starts MePassTurn, plays a sound and flips
 * the button. StartTurn, called from EnemyPassTurn, rotates it back.
 */
using UnityEngine;

public class PR_EndTurn : MonoBehaviour
{
    public Material endTurnMaterial;
    public Material applyAllMaterial;

    Color darken = new Color(0.2f, 0.2f, 0.2f, 0.0f);

    private void Update()
    {
        
    }

    public void EndTurn()
    {
        // Clicks outside the player's turn are ignored, which prevents starting MePassTurn twice.
        if (PR_Core.instance.phase != GamePhase.MY_TURN)
        {
            return;
        }

        StartCoroutine(PR_Core.instance.MePassTurn());
        PR_Audio.Instance.PlaySFXOnce(PR_SFX.ADD_ALL);
        LeanTween.rotate(this.gameObject, new Vector3(0, 0, -180), 0.5f).setEaseInOutBack();
    }

    public void StartTurn()
    {
        LeanTween.rotate(this.gameObject, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack();
    }
}
