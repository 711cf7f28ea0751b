using UnityEngine;
using UnityEngine.UI;

public class PR_TutorialArrow : MonoBehaviour
{
	public bool MovesRight;
	public bool MovesUp;

	private void Start()
	{
		if (MovesUp)
		{
			LeanTween.move(base.gameObject, base.transform.position + new Vector3(0f, 0f, 0.2f), 0.5f).setEaseInQuart().setLoopPingPong();
		}
		else
		{
			LeanTween.move(base.gameObject, base.transform.position + ((!MovesRight) ? new Vector3(-0.2f, 0f, 0f) : new Vector3(0.2f, 0f, 0f)), 0.5f).setEaseInQuart().setLoopPingPong();
		}
	}
}
