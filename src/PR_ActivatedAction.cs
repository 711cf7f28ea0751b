/*
 * Highlight scales the graphic to 1.25x over 0.5 s, and RemoveHighlight scales it back to 1x over
 * 0.25 s. Both cancel any running tween first.
 */
using UnityEngine;

public class PR_ActivatedAction : MonoBehaviour {
	public GameObject graphic;
	public void Highlight()
	{
		LeanTween.cancel (graphic);
		LeanTween.scale (graphic, Vector3.one * 1.25f, 0.5f).setEaseOutCirc ();
	}
	public void RemoveHighlight()
	{
		LeanTween.cancel (graphic);
		LeanTween.scale (graphic, Vector3.one * 1f, 0.25f).setEaseOutCirc ();
	}
}
