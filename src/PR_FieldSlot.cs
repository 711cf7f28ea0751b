/*
 * Links one board slot on screen to a model slot of a Field and keeps the two in step. Playing or
 * destroying a character, building or feat updates both the view reference here and the model
 * FieldSlot. Focus hands the model slot to PR_Core to show its details. The two container
 * transforms can be swapped by tween to reveal buildings.
 */
using UnityEngine;

public class PR_FieldSlot : MonoBehaviour
{
    public Transform characterContainer;
    public Transform buildingContainer;
    public GameObject highlight;

    /// <summary>
    /// World positions saved in Initialize. OnSeeBuildings and OnSeeCards tween between them, so
    /// Initialize must run before either one.
    /// </summary>
    private Vector3 initialCharacterContainerPosition;
    private Vector3 initialBuildingContainerPosition;

    public FieldSlot fieldSlot;
    public bool isMe;

    public int column;
    public int row;

    public PR_Card character;
    public PR_Card building;
    public PR_Feat feat;

    public void Initialize(Field field, int absoluteIndex)
    {
        initialCharacterContainerPosition = characterContainer.position;
        initialBuildingContainerPosition = buildingContainer.position; 
        
        // absoluteIndex picks the model slot, and the highlight starts hidden.
        fieldSlot = field.slots[absoluteIndex];
        highlight.gameObject.SetActive(false);
    }

    public void PlayCharacter(PR_Card prCard)
    {
        character = prCard;
        // A new Character replaces any earlier one in the model slot.
        fieldSlot.character = new Character();
        fieldSlot.character.card = prCard.Card;
    }

    public void DestroyCharacter()
    {
        character = null;
        fieldSlot.character = null;
    }

    public void PlayBuilding(PR_Card building)
    {
        this.building = building;
        this.fieldSlot.structure = new Structure(building.Card);
        this.fieldSlot.structure.card = building.Card; 
    }

    public void PlayFeat(PR_Feat feat)
    {
        this.feat = feat;
        // Feats and buildings share the model's structure field, so playing one replaces the
        // other.
        this.fieldSlot.structure = new Structure(feat.feat);
    }

    public void OnSeeBuildings()
    {
        // Each container moves to the other's starting position over 0.5 s, which swaps them;
        // OnSeeCards moves them back.
        LeanTween.move(characterContainer.gameObject, initialBuildingContainerPosition, 0.5f).setEaseOutCubic();
        LeanTween.move(buildingContainer.gameObject, initialCharacterContainerPosition, 0.5f).setEaseOutCubic();
    }

    public void OnSeeCards()
    {
        LeanTween.move(characterContainer.gameObject, initialCharacterContainerPosition, 0.5f).setEaseOutCubic();
        LeanTween.move(buildingContainer.gameObject, initialBuildingContainerPosition, 0.5f).setEaseOutCubic();
    }

    public void OnFocus()
    {
        PR_Core.instance.ShowFieldSlotDetails(fieldSlot, isMe);
    }

    public void OnUnfocus()
    {
        PR_Core.instance.ClearCardDetails();
        PR_Core.instance.ClearFeatDetails();
        OnSeeCards();
    }

    public void OnHighlight()
    {
        highlight.gameObject.SetActive(true);
    }

    public void RemoveHighlight()
    {
        highlight.gameObject.SetActive(false);
    }
}
