/*
 * Tags a board region with an area type and shows or hides its highlight object.
 */
using UnityEngine;

public class PR_GameArea : MonoBehaviour
{
    public PR_GameAreaType Area;
    [SerializeField]
    private GameObject highlight;

    public void Highlight()
    {
        highlight.SetActive(true);
    }

    public void RemoveHighlight()
    { 
        highlight.SetActive(false);
    }
}
