/*
 * Loops the arrow 0.2 units back and forth from its start: along z when MovesUp, else along x,
 * rightward if MovesRight.
 */
using UnityEngine;

public class PR_TutorialArrow : MonoBehaviour
{
	public bool MovesRight;
	public bool MovesUp;

	private void Start()
	{
		if (MovesUp)
		{
			LeanTween.move(gameObject, transform.position + new Vector3(0f, 0f, 0.2f), 0.5f).setEaseInQuart().setLoopPingPong();
		}
		else
		{
			LeanTween.move(gameObject, transform.position + (MovesRight ? new Vector3(0.2f, 0f, 0f) : new Vector3(-0.2f, 0f, 0f)), 0.5f).setEaseInQuart().setLoopPingPong();
		}
	}
}
