/*
 * Holds the two ends of the targeting arrow that PR_TargetArrow places; drawing the arrow between
 * them is the renderer's part.
 */
using UnityEngine;

public class ArrowDrawer : MonoBehaviour
{
    public Vector3 start;
    public Vector3 end;
}
