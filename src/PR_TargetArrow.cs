/*
 * Draws a flat arrow from 4 units above its start to a target's x and z, kept at the start's
 * height.
 */
using UnityEngine;

public class PR_TargetArrow : MonoBehaviour
{
    public ArrowDrawer arrowDrawer;

    public void Initialize(Vector3 position)
    {
        arrowDrawer.start = position + new Vector3(0,4,0);
    }

    public void SetTarget(Vector3 position)
    {
        arrowDrawer.end = new Vector3(position.x, arrowDrawer.start.y, position.z);
    }
}
