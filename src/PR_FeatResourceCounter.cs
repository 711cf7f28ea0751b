/*
 * A single marker in a lane's resource grid. Initialize hides every icon, then shows the icon for
 * the given resource (the empty one for NONE) plus an optional fleeting overlay. It pops the
 * marker in from zero scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class PR_FeatResourceCounter : MonoBehaviour {
    public Image empty;
    public Image science;
    public Image wisdom;
    public Image art;

    public Image fleeting;

    public void Initialize(ResourceType resource, bool isFleeting = false) {
        empty.gameObject.SetActive(false);
        science.gameObject.SetActive(false);
        wisdom.gameObject.SetActive(false);
        art.gameObject.SetActive(false);
        fleeting.gameObject.SetActive(false);
        // Resetting the scale to zero makes every call replay the 0.4 s pop-in, with an overshoot
        // ease.
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.4f).setEaseOutBack();
        if (isFleeting)
            fleeting.gameObject.SetActive(true);
        else
            fleeting.gameObject.SetActive(false);
        switch (resource) {
            case ResourceType.ART:
                art.gameObject.SetActive(true);
                break;
            case ResourceType.SCIENCE:
                science.gameObject.SetActive(true);
                break;
            case ResourceType.WISDOM:
                wisdom.gameObject.SetActive(true);
                break;
            case ResourceType.NONE:
                empty.gameObject.SetActive(true);
                break;
        }
    }
}
