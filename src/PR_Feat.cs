/*
 * Drives one feat card's visuals through its life, from first presentation, to sitting in its
 * lane, to being played onto a field slot. It fills three detail layouts (zoom, center, achieved)
 * from a Feat and colours their borders by the feat's required resource types. It moves between
 * layouts by fading one layout's alpha down while the next fades up, and swaps canvases once the
 * tween time has passed. featState gates Update, which moves the card only while DRAGGING. OnPlay
 * subscribes OnFeatTriggered to FEAT_TRIGGERED, which spawns a timed particle effect only when the
 * event argument equals the index stored at play time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class PR_Feat : MonoBehaviour {
    public Collider featCollider;
    private Vector3 initialLocalPosition;
    private Vector3 initialPosition;
    private Quaternion initialRotation;
    public Feat feat;
    public GameObject zoomTextBox;
    public GameObject zoomTextFrame;
    /// <summary>
    /// Scale the card shrinks to once it settles back into its lane slot after the entry animation
    /// in PR_FeatSlot.Fill.
    /// </summary>
    public static Vector3 FEAT_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// Initialize sets PRESENTING, PR_FeatSlot sets IN_GAME when the move home ends, OnPlay sets
    /// IN_FIELD, and OnFocus and InitializeDetails set FOCUSING.
    /// </summary>
    public PR_FeatState featState;
    
    /// <summary>
    /// Written by SetTargetDrag; Update eases the card toward it each frame while DRAGGING.
    /// </summary>
    private Vector3 targetDragPosition;
    private Vector3 targetInFieldPosition;
    private Material[] materials;

    /// <summary>
    /// Each layout has its own container, canvas, illustration and border pieces, so they can be
    /// faded independently.
    /// </summary>
    public PR_FeatDetails zoom;
    public PR_FeatDetails center;
    public PR_FeatDetails achieved;

    public int assignedSlot;

    /// <summary>
    /// SetHighlight toggles this; PR_Field.Update turns it on during the local player's turn when
    /// the lane holds enough resources for the feat's cost.
    /// </summary>
    public GameObject actionLegal;
    public Transform VFXSpawnPoint;


    /// <summary>
    /// Draws a new Feat through Feats.CreateNextFeat, tags it with the lane, and fills texts,
    /// borders and textures for all three layouts. It writes the cost into both players' fields and
    /// sets alphas at once so that only the zoom layout shows. The caller gets the Feat back to
    /// record it.
    /// </summary>
    public Feat Initialize(int featSlotIndex, int incrementMultiplier) {
        feat = Feats.CreateNextFeat(incrementMultiplier);
        feat.FeatSlotIndex = featSlotIndex;
        zoom.container.gameObject.SetActive(true);
        zoom.FeatCost.text = feat.Cost.ToString();
        center.FeatCost.text = feat.Cost.ToString();
        zoom.FeatName.text = feat.FeatName;
        zoom.FeatDetails.text = feat.Details;
        featCollider = GetComponent<Collider>();
        featState = PR_FeatState.PRESENTING;
        AssignBorders(ref center, feat.RequiredResourceTypes.ToList());
        AssignBorders(ref zoom, feat.RequiredResourceTypes.ToList());
        AssignBorders(ref achieved, feat.RequiredResourceTypes.ToList());
        // SetFeatCost also destroys every marker already in that lane's grid on each side.
        PR_Core.instance.myField.SetFeatCost(featSlotIndex, feat.Cost);
        PR_Core.instance.enemyField.SetFeatCost(featSlotIndex, feat.Cost);

        materials = new Material[4];
        actionLegal.SetActive(false);

        // Zoom loads "Textures/Feats/<FeatId>-zoom", while center and achieved share the texture
        // without the suffix.
        zoom.illustration.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Textures/Feats/" + feat.FeatId + "-zoom");
        center.illustration.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Textures/Feats/" + feat.FeatId);
        achieved.illustration.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Textures/Feats/" + feat.FeatId);

        // A tween time of 0 applies the alpha at once, which leaves every layout except zoom
        // transparent so the later transitions can fade them in.
        LeanTween.alpha(zoom.illustration, 1, 0);
        foreach (var element in zoom.backgroundElements) {
            LeanTween.alpha(element, 1, 0);
        }

        LeanTween.alpha(center.illustration, 0, 0);
        foreach (var element in center.backgroundElements) {
            LeanTween.alpha(element, 0, 0);
        }

        LeanTween.alpha(achieved.illustration, 0, 0);
        foreach (var element in achieved.backgroundElements) {
            LeanTween.alpha(element, 0, 0);
        }

        return feat;
    }

    /// <summary>
    /// Loads an existing Feat into the zoom and center layouts without drawing a new one. The
    /// achieved layout, the field costs and the zoom alpha are left untouched, and the center
    /// layout is made transparent.
    /// </summary>
    public void InitializeDetails(Feat feat) {
        this.feat = feat;
        zoom.FeatCost.text = feat.Cost.ToString();
        center.FeatCost.text = feat.Cost.ToString();
        zoom.FeatName.text = feat.FeatName;
        zoom.FeatDetails.text = feat.Details;
        featCollider = GetComponent<Collider>();
        featState = PR_FeatState.FOCUSING;
        AssignBorders(ref center, feat.RequiredResourceTypes.ToList());
        AssignBorders(ref zoom, feat.RequiredResourceTypes.ToList());


        
        zoom.illustration.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Textures/Feats/" + feat.FeatId + "-zoom");
        center.illustration.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>("Textures/Feats/" + feat.FeatId);


        LeanTween.alpha(center.illustration, 0, 0);
        foreach (var element in center.backgroundElements) {
            LeanTween.alpha(element, 0, 0);
        }
    }

    /// <summary>
    /// Rebuilds the layout's backgroundElements with the one, two or three border pieces that match
    /// the number of requirements, and colours each from cardColors indexed by the enum value. For
    /// example, [ART, SCIENCE] colours background2left with cardColors[(int)ART] and
    /// background2right with cardColors[(int)SCIENCE]. Any other count leaves the list empty and
    /// every piece's active state unchanged.
    /// </summary>
    public void AssignBorders(ref PR_FeatDetails featDetails, List<ResourceType> requirements) {
        featDetails.backgroundElements = new List<GameObject>();
        if (requirements.Count == 1) {
            featDetails.backgroundElements.Add(featDetails.background1);
            LeanTween.color(featDetails.background1, PR_Core.instance.cardColors[(int)requirements[0]], 0);
            featDetails.background1.SetActive(true);
            featDetails.background2left.SetActive(false);
            featDetails.background2right.SetActive(false);
            featDetails.background3left.SetActive(false);
            featDetails.background3middle.SetActive(false);
            featDetails.background3right.SetActive(false);
        }
        else if (requirements.Count == 2) {
            featDetails.backgroundElements.Add(featDetails.background2left);
            featDetails.backgroundElements.Add(featDetails.background2right);
            LeanTween.color(featDetails.background2left, PR_Core.instance.cardColors[(int)requirements[0]], 0);
            LeanTween.color(featDetails.background2right, PR_Core.instance.cardColors[(int)requirements[1]], 0);
            featDetails.background1.SetActive(false);
            featDetails.background2left.SetActive(true);
            featDetails.background2right.SetActive(true);
            featDetails.background3left.SetActive(false);
            featDetails.background3middle.SetActive(false);
            featDetails.background3right.SetActive(false);
        }
        else if (requirements.Count == 3) {
            featDetails.backgroundElements.Add(featDetails.background3left);
            featDetails.backgroundElements.Add(featDetails.background3right);
            // Order in the list does not matter, because the list is only used to fade all pieces
            // together.
            featDetails.backgroundElements.Add(featDetails.background3middle);
            LeanTween.color(featDetails.background3left, PR_Core.instance.cardColors[(int)requirements[0]], 0);
            LeanTween.color(featDetails.background3middle, PR_Core.instance.cardColors[(int)requirements[1]], 0);
            LeanTween.color(featDetails.background3right, PR_Core.instance.cardColors[(int)requirements[2]], 0);
            featDetails.background1.SetActive(false);
            featDetails.background2left.SetActive(false);
            featDetails.background2right.SetActive(false);
            featDetails.background3left.SetActive(true);
            featDetails.background3middle.SetActive(true);
            featDetails.background3right.SetActive(true);
        }

        // Resource icons are read from this.feat, not from the requirements argument, and always
        // affect center and zoom whichever layout was passed. They are only switched off here; a
        // needed icon keeps whatever state it already had.
        if (!feat.RequiredResourceTypes.Contains(ResourceType.SCIENCE)) {
            center.science.gameObject.SetActive(false);
            zoom.science.gameObject.SetActive(false);
        }
                if (!feat.RequiredResourceTypes.Contains(ResourceType.ART)) {
            center.art.gameObject.SetActive(false);
            zoom.art.gameObject.SetActive(false);
        }

                if (!feat.RequiredResourceTypes.Contains(ResourceType.WISDOM)) {
            center.wisdom.gameObject.SetActive(false);
            zoom.wisdom.gameObject.SetActive(false);
        }
    }

    public void Update() {
        if (featState == PR_FeatState.DRAGGING) {
            // Each frame covers 10*deltaTime of the remaining gap, about a sixth at 60 fps, so the
            // card trails the pointer smoothly.
            transform.position = Vector3.Lerp(transform.position, targetDragPosition, 10*Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 10*Time.deltaTime);
        }
    }

    /// <summary>
    /// Cancelling this object's tweens stops any running move or scale from fighting the Update
    /// lerp.
    /// </summary>
    public void OnDragging() {
        featState = PR_FeatState.DRAGGING;
        LeanTween.cancel(gameObject);
    }

    /// <summary>
    /// Puts the card under the slot's buildingContainer, crossfades it to the achieved layout, and
    /// slides it to just below the container origin. The returned wait finishes when that 0.5 s
    /// move ends. selector.PlayFeat runs at once, not after the tween.
    /// </summary>
    public PR_Wait OnPlay(PR_FieldSlot selector, FieldEvents fieldEvents, int absoluteIndex) {
        SetHighlight(false);
        PR_Wait wait = new PR_Wait();

        gameObject.transform.SetParent(selector.transform);
        featState = PR_FeatState.IN_FIELD;
        // The default worldPositionStays keeps the card's world pose, so moveLocal animates from
        // where it was dropped.
        transform.SetParent(selector.buildingContainer);

        fieldEvents.RegisterEvent(GameEvent.FEAT_TRIGGERED, OnFeatTriggered);

        TransitionToAchieved(0.5f);

        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.4f);

        LeanTween.moveLocal(gameObject, Vector3.zero + new Vector3(0, -0.1f, 0), 0.5f).setEaseOutCubic().setOnComplete(() => wait.Done());
        selector.PlayFeat(this);

        // OnFeatTriggered compares event arguments against this index.
        feat.FeatPlayedIndex = absoluteIndex;

        return wait;
    }

    /// <summary>
    /// The zoom text canvas hides immediately, while its illustration and borders fade out over
    /// time. The center canvas appears and the zoom container is disabled only after the fade.
    /// </summary>
    public void TransitionToCenter(float time) {
        center.container.SetActive(true);
        zoom.canvas.gameObject.SetActive(false);

        foreach (var element in zoom.backgroundElements) {
            LeanTween.alpha(element, 0, time);
        }
        foreach (var element in center.backgroundElements) {
            LeanTween.alpha(element, 1, time);
        }
        LeanTween.alpha(center.illustration, 1, time);
        LeanTween.alpha(zoom.illustration, 0, time);
        LeanTween.alpha(zoomTextBox, 0, time);
        LeanTween.alpha(zoomTextFrame, 0, time);

        LeanTween.delayedCall(time, () => {
            center.canvas.gameObject.SetActive(true);
            zoom.container.SetActive(false);
        });
    }

    public void SetHighlight(bool highlight) {
        actionLegal.SetActive(highlight);
    }

    /// <summary>
    /// Same crossfade pattern as TransitionToCenter, from the center layout to the achieved one.
    /// </summary>
    public void TransitionToAchieved(float time) {
        achieved.container.SetActive(true);
        center.canvas.gameObject.SetActive(false);

        foreach (var element in center.backgroundElements) {
            LeanTween.alpha(element, 0, time);
        }
        foreach (var element in achieved.backgroundElements) {
            LeanTween.alpha(element, 1, time);
        }
        LeanTween.alpha(achieved.illustration, 1, time);
        LeanTween.alpha(center.illustration, 0, time);

        LeanTween.delayedCall(time, () => {
            achieved.canvas.gameObject.SetActive(true);
            center.canvas.gameObject.SetActive(false);
            center.container.SetActive(false);
        });
    }

    public void SetTargetDrag(Vector3 position) {
        targetDragPosition = position;
    }

    public void OnFocus()
    {
        featState = PR_FeatState.FOCUSING;
        PR_Core.instance.ShowFeatDetails(feat, PR_Core.instance.topDetailsTransform);
    }

    /// <summary>
    /// The state becomes IN_GAME straight away, while the move back to the local origin takes 0.6
    /// s.
    /// </summary>
    public void OnRemoveFocus()
    {
        PR_Core.instance.ClearFeatDetails();
        LeanTween.moveLocal(gameObject, Vector3.zero, 0.6f)
            .setEaseOutCirc();
        featState = PR_FeatState.IN_GAME;
    }

    /// <summary>
    /// args must be a boxed int. Every played feat subscribed to this event is called, but only the
    /// one whose FeatPlayedIndex matches plays sound and particles; the others finish instantly.
    /// </summary>
    public PR_Wait OnFeatTriggered(GameMatch match, object args){
        if ((int)args == feat.FeatPlayedIndex) {
            PR_Audio.Instance.PlaySFXOnce(PR_SFX.ACTIVATE_ABILITY);
            return SpawnParticlesFeat();
        }
        return PR_Wait.Instant;
    }

    /// <summary>
    /// The caller's wait completes one second later, when the particle object is destroyed.
    /// </summary>
    public PR_Wait SpawnParticlesFeat() {
        GameObject temporaryParticles = Instantiate(Resources.Load("VFX/FeatActivatedVFX") as GameObject, VFXSpawnPoint.position, VFXSpawnPoint.rotation);
        
        PR_Wait wait = new PR_Wait();
        LeanTween.delayedCall(1, () =>
        {
            Destroy(temporaryParticles);
            wait.Done();
        });
        return wait;
    }
} 
