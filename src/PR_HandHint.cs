/*
 * Starts a repeating tween on a hint icon that acts out the chosen gesture.
 */
using UnityEngine;

public class PR_HandHint : MonoBehaviour
{
    public void Initialize(PR_HandHintGesture gesture)
    {
        // Gesture values without a case start no tween.
        switch (gesture)
        {
            case PR_HandHintGesture.HOLD:
                // Each cycle shrinks the icon from 1.5 to normal scale over 1.3 s, repeated 999
                // times.
                gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                LeanTween.scale(gameObject, Vector3.one, 1.3f).setEaseInOutCirc().setLoopCount(999);
                break;
            case PR_HandHintGesture.DRAG_UP:
                gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                LeanTween.scale(gameObject, Vector3.one, 1.3f).setEaseInOutCirc().setLoopCount(999);
                // The move target is fixed from the position at Initialize, 3 units forward on z.
                // DRAG_DOWN moves 3 back, and DRAG_UP_SHORT moves 1.5 forward with no scaling.
                LeanTween.move(gameObject, transform.position + new Vector3(0, 0, 3), 1.3f).setEaseInOutCirc().setLoopCount(999);
                break;
            case PR_HandHintGesture.DRAG_DOWN:
                gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                LeanTween.scale(gameObject, Vector3.one, 1.3f).setEaseInOutCirc().setLoopCount(999);
                LeanTween.move(gameObject, transform.position + new Vector3(0, 0, -3), 1.3f).setEaseInOutCirc().setLoopCount(999);
                break;
            case PR_HandHintGesture.DRAG_UP_SHORT:
                LeanTween.move(gameObject, transform.position + new Vector3(0, 0, 1.5f), 1.3f).setEaseInOutCirc().setLoopCount(999);
                break;
        }
    }
}
