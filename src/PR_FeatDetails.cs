/*
 * Groups the scene references for the feat detail panel in one serializable struct, so a single
 * field exposes them in the Inspector. The references cover its container and canvas, the
 * background pieces, the illustration, the name, detail and cost texts, and three element icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct PR_FeatDetails
{
    public GameObject container;
    public GameObject canvas;
    public GameObject background1, background2left, background2right,
        background3left, background3middle, background3right;

    [HideInInspector]
    public List<GameObject> backgroundElements;

    public GameObject illustration;
    public Text FeatName, FeatDetails, FeatCost;
    public Image science, art, wisdom;
}
