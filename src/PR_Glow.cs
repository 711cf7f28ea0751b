/*
 * Fades the object's alpha to 0.3 and back over 0.7 s, without end.
 */
using UnityEngine;

public class PR_Glow : MonoBehaviour
{
    
    void Start()
    {
        LeanTween.alpha(gameObject, 0.3f, 0.7f).setLoopPingPong().setEaseInSine();
    }
}
