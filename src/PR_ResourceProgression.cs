/*
 * Shows a resource as its number plus a row of stable and fleeting icons under counterLayout.
 * UpdateQuantity compares the previous and the new Resource. On a net loss it shrinks and removes
 * icons, then it grows new stable and fleeting icons one at a time and signals its optional wait
 * at the end. The invert flag mirrors which end icons are taken from and where fleeting icons go.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PR_ResourceProgression : MonoBehaviour
{
    public Text numbers;
    public Transform counterLayout;
    public GameObject counterPrefab;
    public GameObject fleetingCounterPrefab; 
    private Resource resource;
    private int production;

    private bool invert;
    public void Initialize(bool invert)
    {
        this.invert = invert;
        // DestroyImmediate empties the layout at once, so childCount is already zero for the first
        // UpdateQuantity.
        for (int i = counterLayout.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(counterLayout.GetChild(i).gameObject);
        }
    }

    public IEnumerator UpdateQuantity(Resource previousResource, Resource resource, PR_Wait wait = null)
    {
        this.resource = resource;
        // The number changes right away, before any icon animation.
        UpdateText();
        int totalDifference = previousResource.Value - resource.Value;
        int toAddAmmountStable = resource.stable - previousResource.stable;
        int toAddFleeting = resource.fleeting - previousResource.fleeting;

 
        // Only a net loss removes icons. They are taken from the start of the layout, or from the
        // end when inverted.
        if(totalDifference > 0)
        { // DESTROYING OLD
            GameObject[] toDestory = new GameObject[totalDifference];
            if(!invert)
            { 
                for (int i = 0; i < totalDifference; i++)
                {
                    toDestory[i] = counterLayout.GetChild(i).gameObject;
                }
            } 
            else
            { 
                int childCount = counterLayout.transform.childCount;
                for (int i = 0; i < totalDifference; i++)
                {
                    toDestory[i] = counterLayout.GetChild(childCount - 1 - i).gameObject;
                }
            }

            // Animation
            float timePerElement = 0.3f / toDestory.Length;
            // The 0.3 s is split across the icons: 3 removals take 0.1 s each, and each icon is
            // destroyed only after its shrink has run.
            foreach (GameObject element in toDestory)
            {  
                LeanTween.scale(element.gameObject, Vector3.zero, timePerElement);
                Destroy(element, timePerElement);
                yield return new WaitForSeconds(timePerElement);
            }
        }
                
        // Only positive differences add icons; a drop in stable or fleeting adds none here.
        for (int i = 0; i < toAddAmmountStable; i++)
        {
            GameObject newIcon = Instantiate(counterPrefab, counterLayout);
            PR_Audio.Instance.PlaySFXOnce(PR_SFX.ADD_CULTURE);
            // Non-inverted stable icons go right after the fleeting ones at the start. Inverted
            // ones go after the existing stable icons, ahead of the fleeting ones at the end.
            if(invert)
            {
                newIcon.transform.SetSiblingIndex(previousResource.stable + i); 
            }
            else
            {
                newIcon.transform.SetSiblingIndex(previousResource.fleeting); 
            }

            // Animation
            float timePerElement = 0.5f / toAddAmmountStable;
            newIcon.transform.localScale = Vector3.zero;
            LeanTween.scale(newIcon, Vector3.one, timePerElement).setEaseOutBack();
            yield return new WaitForSeconds(timePerElement);
        }

        for (int i = 0; i < toAddFleeting; i++)
        { 
            GameObject newIcon = Instantiate(fleetingCounterPrefab, counterLayout);
            PR_Audio.Instance.PlaySFXOnce(PR_SFX.ADD_CULTURE);
            if(!invert)
            { 
                newIcon.transform.SetAsFirstSibling();
            }  
            else
            { 
                newIcon.transform.SetAsLastSibling();
            } 

            // Animation
            float timePerElement = 0.5f / toAddFleeting;
            newIcon.transform.localScale = Vector3.zero;
            LeanTween.scale(newIcon, Vector3.one, timePerElement).setEaseOutBack();
            yield return new WaitForSeconds(timePerElement);
        }

        // Completion is signalled only after every icon has been added.
        if (wait != null) wait.Done();
    }

    /// <summary>
    /// Stores production, but the text still shows the resource Value.
    /// </summary>
    public void UpdateProduction(int production)
    {
        this.production = production;
        UpdateText();
    }

    private void UpdateText()
    {
        numbers.text = resource.Value.ToString();
    }
}
