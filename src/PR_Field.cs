/*
 * Presents one player's side of the board and keeps it in step with the Field model. Field events
 * such as draws, character moves, feat-resource changes and marker display are routed into
 * coroutines that return PR_Wait handles. Resource changes go to the model first, and the per-lane
 * marker grids catch up only when UpdateFeatGrids runs. That method compares each lane's current
 * totals with lastFeatResourcesState, animates the difference, then refills that array. Update
 * highlights the feats the local player can afford during MY_TURN.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PR_Field : MonoBehaviour {
    public PR_FieldSlot[] slots;
    /// <summary>
    /// Cost per lane, written by SetFeatCost; DisplayFeatMarkersCoroutine uses it to decide how
    /// many markers to lay out.
    /// </summary>
    public int[] featCosts;

    public LayoutGroup[] featResourcesGrids;
    /// <summary>
    /// Set by DisplayFeatMarkers so that each lane's markers are laid out only once; nothing in
    /// this class clears it.
    /// </summary>
    public bool[] featResourcesDisplayed = new bool[3];
    public Field field;

    public GameObject featMarkerPrefab;
    public Color[] featMarkerColors;

    public Transform deckCardSpawn;
    public PR_Player prPlayer;

    private int 
        queueDrawCards;

    private PR_FieldState fieldState;
    private FieldEvents events;
    /// <summary>
    /// UpdateFeatGrids treats these entries as the state each grid currently shows and refills them
    /// from field.featResources after every redraw.
    /// </summary>
    public FeatResources[] lastFeatResourcesState;

    public void Initialize(PR_Player prPlayer, Field field, FieldEvents fieldEvents) {
        this.field = field;
        this.prPlayer = prPlayer;
        this.events = fieldEvents;
        // This array must exist before the ClearFeatGrid calls below, because they write into it.
        lastFeatResourcesState = new FeatResources[field.featResources.Length];
        field.featResources.CopyTo(lastFeatResourcesState, 0);

        ClearFeatGrid(0);
        ClearFeatGrid(1);
        ClearFeatGrid(2);

        fieldEvents.RegisterEvent(GameEvent.DRAW_CARD, OnDrawCard);

        fieldEvents.RegisterEvent(GameEvent.CHARACTER_MOVED, OnMoveCharacter);
        fieldEvents.RegisterEvent(GameEvent.FEAT_RESOURCES_CHANGED, OnFeatResourcesChanged);

        fieldEvents.RegisterEvent(GameEvent.DISPLAY_MARKER, OnDisplayFeatMarkers);
        featCosts = new int[GameRules.FEAT_CAP];
        for (int i = 0; i < slots.Length; i++) {
            slots[i].Initialize(field, i);
        }
    }

    public void PlayCharacter(PR_Card card, int index) {
        field.slots[index].character = new Character { card = card.Card };
    }

    public void PlayBuilding(PR_Card card, int index) {
        field.slots[index].structure = new Structure(card.Card);
    }

    /// <summary>
    /// args must be a CharacterMovedArgs. The source slot is emptied before the card is placed in
    /// the destination slot.
    /// </summary>
    public PR_Wait OnMoveCharacter(GameMatch match, object args) {
        var arg_data = (CharacterMovedArgs)args;
        int sourceIndex = arg_data.fromFieldIndex;
        int destIndex = arg_data.toFieldIndex;
        var card = slots[sourceIndex].character;
        slots[sourceIndex].character = null;
        card.MoveCharacter(slots[destIndex], destIndex);
        slots[destIndex].character = card;

        return PR_Wait.Instant;
    }

    [System.Obsolete("Use FieldSlot.PlayFeat")]
    public void PlayFeat(PR_Feat feat, int index, int lane) {
        field.slots[index].structure = new Structure(feat.feat);
        ClearFeatGrid(lane);
    }

    public PR_Wait OnDrawCard(GameMatch match, object args) {
        return DrawCard();
    }
    
    public PR_Wait DrawCard() {
        PR_Wait wait = new PR_Wait();
        StartCoroutine(DrawCardCoroutine(wait));
        return wait;
    }
                    
    /// <summary>
    /// A full hand (count equal to MaximumHandCards) or an empty deck (Draw returns null) finishes
    /// the wait at once, so callers are never left waiting.
    /// </summary>
    public IEnumerator DrawCardCoroutine(PR_Wait wait)
    {
        if(prPlayer.hand.cardsInHand.Count==PR_Core.instance.MaximumHandCards) {
            wait.Done();
            yield break; 
        }
        fieldState = PR_FieldState.drawing;

        Card myCard = prPlayer.player.deck.Draw();
        if(myCard == null) {
            wait.Done();
            yield break; 
        }

        PR_Card prCard =
            Instantiate(
                PR_Core.instance.cardPrefab,
                deckCardSpawn.position, deckCardSpawn.rotation,
                prPlayer.hand.transform
            ).GetComponent<PR_Card>();

        prCard.Initialize(myCard, prPlayer.player, events, isMe: prPlayer.player.isMe); 

        PR_Audio.Instance.PlaySFXOnce(PR_SFX.DRAW_CARD);
        if (!prPlayer.player.isMe)
        {
            prCard.currentState = PR_CardState.ENEMY_HAND;
        }
        prPlayer.hand.AddCard(prCard);
        
        // CARD_DRAWN fires only after this one-second pause.
        yield return new WaitForSeconds(1);
        PR_Audio.Instance.PlaySFXOnce(PR_SFX.ADD_CARD);

        events.FireEventNow(GameEvent.CARD_DRAWN);

        fieldState = PR_FieldState.active;

        wait.Done();
    }

    /// <summary>
    /// Routes the card's production to the matching Add method and passes the fleeting flag along;
    /// any other resource type adds nothing.
    /// </summary>
    public void AddCardResourcesToFeat(Card card, int featIndex) {
        bool isFleeting = card.Attributes.Contains(CardAttribute.FLEETING);
        if (card.ResourceProduction.resourceType == ResourceType.ART) {
            AddArt(card.ResourceProduction.currentValue, featIndex, isFleeting);
        } else if (card.ResourceProduction.resourceType == ResourceType.WISDOM) {
            AddWisdom(card.ResourceProduction.currentValue, featIndex, isFleeting);
        } else if (card.ResourceProduction.resourceType == ResourceType.SCIENCE) {
            AddScience(card.ResourceProduction.currentValue, featIndex, isFleeting);
        }
    }

    #region Resource methods
    /// <summary>
    /// Each Add method looks up the Feat currently in that lane and updates only the model; the
    /// grids change when UpdateFeatGrids next runs.
    /// </summary>
    public void AddArt(int value, int featIndex, bool isFleeting = false) {
        Feat feat = PR_Core.instance.featSlots[featIndex].prFeat.feat;
        this.field.AddArt(value, featIndex, feat, isFleeting);
    }

    public void AddScience(int value, int featIndex, bool isFleeting = false) {
        Feat feat = PR_Core.instance.featSlots[featIndex].prFeat.feat;

        this.field.AddScience(value, featIndex, feat, isFleeting);
    }

    public void AddWisdom(int value, int featIndex, bool isFleeting = false) {
        Feat feat = PR_Core.instance.featSlots[featIndex].prFeat.feat;

        this.field.AddWisdom(value, featIndex, feat, isFleeting);
    }

    /// <summary>
    /// Runs only for the local player. Outside MY_TURN the highlights stay as they were last set.
    /// </summary>
    public void Update() {
        if (!this.prPlayer.player.isMe) {
            return;
        }
        //This is a pretty dirty way of updating feat availibility but should do with the condition below
        if (PR_Core.instance.phase == GamePhase.MY_TURN) {
            for (int i = 0; i < GameRules.FEAT_CAP; i++) {
                PR_Feat prFeat = PR_Core.instance.featSlots[i].prFeat;
                // This check compares only the total against the cost; the overload taking
                // resource types also requires one of each listed type.
                if (HasFeatResources(prFeat.feat.Cost, prFeat.feat.FeatSlotIndex)) {
                    prFeat.SetHighlight(true);
                } else {
                    prFeat.SetHighlight(false);
                }
            }
        }
    }

    /// <summary>
    /// Succeeds when art + science + wisdom reaches the value. For example, 2 art, 1 science and 0
    /// wisdom against a cost of 3 returns true.
    /// </summary>
    public bool HasFeatResources(int value, int featIndex) {
        FeatResources totalFeatResources = field.featResources[featIndex];
        if (totalFeatResources.art.Value +
            totalFeatResources.science.Value +
            totalFeatResources.wisdom.Value < value) {
                return false;
            }

        return true;
    }

    /// <summary>
    /// Clears the lane's markers but leaves lastFeatResourcesState and featResourcesDisplayed as
    /// they are.
    /// </summary>
    public void SetFeatCost(int lane, int cost) {
        LayoutGroup featResourcesGrid = featResourcesGrids[lane];
        featCosts[lane] = cost;
        foreach (Transform child in featResourcesGrid.transform) {
            Destroy(child.gameObject);
        }
    }

    public PR_Wait OnFeatResourcesChanged(GameMatch match, object args) {
        Debug.Log("Calling update feat grids: OnFeatResourcesChanged");
        PR_Wait wait = new PR_Wait();
        StartCoroutine(UpdateFeatGrids(wait));
        return wait;
    }

    /// <summary>
    /// Starts one coroutine per lane so the lanes animate together, then yields on each in turn, so
    /// it resumes only after the slowest lane. Only then are the stored states refreshed and the
    /// wait completed.
    /// </summary>
    public IEnumerator UpdateFeatGrids(PR_Wait wait, bool turnOfIfEmpty = false) {
        List<Coroutine> updates = new List<Coroutine>();
        for (int i = 0; i < featResourcesGrids.Length; i++) {
            LayoutGroup grid = featResourcesGrids[i];
            FeatResources total = field.featResources[i];
            FeatResources lastState = lastFeatResourcesState[i];

            Coroutine update = StartCoroutine(UpdateSingleFeatGrid(grid, lastState, total));
            updates.Add(update);
        }

        for (int i = 0; i < updates.Count; i++) {
            yield return updates[i];
        }
        field.featResources.CopyTo(lastFeatResourcesState, 0);
        wait.Done();
    }

    /// <summary>
    /// The grid is read as science markers first, then art, then wisdom, then empty markers. Each
    /// base index is the last position of that block in the previous state; for example, science 1,
    /// art 2 and wisdom 1 give bases 0, 2 and 3. The blocks are processed from back to front so
    /// that changing a later block never shifts the indices of an earlier one.
    /// </summary>
    public IEnumerator UpdateSingleFeatGrid(
        LayoutGroup grid, FeatResources previousState, FeatResources newState) {
        int wisdomBaseIndex = previousState.science.Value + previousState.art.Value + previousState.wisdom.Value - 1;
        int wisdomModifier = newState.wisdom.Value - previousState.wisdom.Value;
        yield return StartCoroutine(ModifiyGrid(grid, ResourceType.WISDOM, wisdomModifier, wisdomBaseIndex));

        int artBaseIndex = previousState.science.Value + previousState.art.Value - 1;
        int artModifier = newState.art.Value - previousState.art.Value;
        yield return StartCoroutine(ModifiyGrid(grid, ResourceType.ART, artModifier, artBaseIndex));

        int sciencesBaseIndex = previousState.science.Value - 1;
        int scienceModifier = newState.science.Value - previousState.science.Value;
        yield return StartCoroutine(ModifiyGrid(grid, ResourceType.SCIENCE, scienceModifier, sciencesBaseIndex));
    }

    /// <summary>
    /// The grid keeps a fixed number of markers. A decrease destroys markers backward from
    /// initialIndex and appends empty ones at the end. An increase drops the last marker and
    /// inserts a typed one at initialIndex + i; with base 3 and +2, new markers land at 4 and 5.
    /// Each index must exist in the grid, or GetChild fails.
    /// </summary>
    private IEnumerator ModifiyGrid(
        LayoutGroup grid, ResourceType resource, int modifier, int initialIndex) {
        if (modifier != 0) {
            if (modifier < 0) {
                modifier = -modifier;
                for (int i = 0; i < modifier; i++) {
                    int removeIndex = initialIndex - i;
                    Destroy(grid.transform.GetChild(removeIndex).gameObject);
                    // Destroy takes effect at the end of the frame, so waiting here keeps the
                    // child indices correct before the new marker is added.
                    yield return new WaitForEndOfFrame();
                    GameObject currentMarker = Instantiate(this.featMarkerPrefab, grid.transform);
                    PR_FeatResourceCounter prMarker = currentMarker.GetComponent<PR_FeatResourceCounter>();
                    prMarker.Initialize(ResourceType.NONE);
                    currentMarker.transform.SetAsLastSibling();
                    yield return new WaitForSeconds(0.2f);
                }
            } else {
                for (int i = 1; i <= modifier; i++) {
                    int removeIndex = grid.transform.childCount - 1;
                    Destroy(grid.transform.GetChild(removeIndex).gameObject);
                    yield return new WaitForEndOfFrame();
                    PR_Audio.Instance.PlaySFXOnce(PR_SFX.ADD_FEAT_RESOURCE);
                    GameObject currentMarker = Instantiate(this.featMarkerPrefab, grid.transform);
                    PR_FeatResourceCounter prMarker = currentMarker.GetComponent<PR_FeatResourceCounter>();
                    prMarker.Initialize(resource);
                    currentMarker.transform.SetSiblingIndex(initialIndex + i);
                    yield return new WaitForSeconds(0.1f);
                }                
            }
        }
    }

    /// <summary>
    /// Destroy is deferred, so childCount stays fixed during this loop and every child is removed.
    /// </summary>
    public void ClearFeatGrid(int index) {
        LayoutGroup grid = featResourcesGrids[index];
        for (int i = 0; i < grid.gameObject.transform.childCount; i++) {
            Destroy(grid.gameObject.transform.GetChild(i).gameObject);
        }

        lastFeatResourcesState[index] = default(FeatResources);
    }

    /// <summary>
    /// Each row of slots feeds one lane (lane = i / SLOTS_PER_ROW), and mirrorLane reverses the
    /// lane order. Characters and structures each add their card's resources unless they are
    /// summoning sick or have no card. The returned wait resolves true once the grids have redrawn.
    /// </summary>
    public PR_Wait<bool> AddAllCardFeatResources(bool mirrorLane) {
        PR_Wait wait;

        for(int i=0;i<GameRules.ROWS_COUNT*GameRules.SLOTS_PER_ROW;i++){
            int lane = i / GameRules.SLOTS_PER_ROW;
            if (mirrorLane)
                lane = GameRules.FEAT_CAP - 1 - lane;
            if(field.GetCharacters()[i]!=null && !field.GetCharacters()[i].SummoningSickness){
                Card card = field.GetCharacters()[i].card;
                if(card==null)
                    {
                        continue;
                    }
                AddCardResourcesToFeat(card, lane);
            }
            if(field.GetStructures()[i]!=null){
                Structure structure = field.GetStructures()[i];
                if (structure.SummoningSickness)
                    continue;
                var card = structure.card;
                if(card==null) continue;
                AddCardResourcesToFeat(card, lane);
            }
        }
        wait = new PR_Wait();
        PR_Wait<bool> localWait = new PR_Wait<bool>();
        // The untyped wait that UpdateFeatGrids completes is bridged to the bool-typed wait the
        // caller receives.
        wait.SetOnDone(() => localWait.Done(true));
        StartCoroutine(UpdateFeatGrids(wait));

        return localWait;
    }

    /// <summary>
    /// Every listed type needs at least one unit, and the total must reach the value. For example,
    /// [ART, WISDOM] with art 2, wisdom 0 and science 1 fails on wisdom. A repeated type still
    /// needs only one unit, and unlisted types such as NONE are ignored.
    /// </summary>
    public bool HasFeatResources(int value, int featIndex, ResourceType[] resources, Feat feat) {
        FeatResources totalFeatResources = field.featResources[featIndex];
        for (int i = 0; i < resources.Length; i++) {
            switch (resources[i]) {
                case ResourceType.ART:
                    if (totalFeatResources.art.Value < 1) {
                        return false;
                    }
                    break;
                case ResourceType.WISDOM:
                    if (totalFeatResources.wisdom.Value < 1) {
                        return false;
                    }
                    break;
                case ResourceType.SCIENCE:
                    if (totalFeatResources.science.Value < 1) {
                        return false;
                    }
                    break;
            }
        }

        if (totalFeatResources.GetTotalResources() < value) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The redraw's wait is created here and not handed to any caller.
    /// </summary>
    public void SpendFeatResources(FeatResource resources, int featIndex) {
        field.featResources[featIndex].RemoveResource(resources);
        StartCoroutine(UpdateFeatGrids(new PR_Wait()));
    }
    #endregion Resource methods

    #region Card Portraits
        public void OnShowBuildings() {
            foreach(PR_FieldSlot slot in slots){
                slot.OnSeeBuildings();
            }
        }
        public void OnShowCards() {
		    foreach(PR_FieldSlot slot in slots){
                slot.OnSeeCards();
            }
        }

        /// <summary>
        /// args is the lane as a boxed int; a lane whose markers are already laid out returns
        /// Instant.
        /// </summary>
        public PR_Wait OnDisplayFeatMarkers(GameMatch match, object args) {
            int lane = (int) args;
            if (featResourcesDisplayed[lane]) {
                return PR_Wait.Instant;
            }
            return DisplayFeatMarkers(lane);
        }

        public PR_Wait DisplayFeatMarkers(int lane) {
            featResourcesDisplayed[lane] = true;
            PR_Wait wait = new PR_Wait();
            StartCoroutine(DisplayFeatMarkersCoroutine(lane, wait));
            return wait;
        }

        /// <summary>
        /// Replaces the lane's markers with one prefab marker per cost point, at 0.1 s each, so a
        /// cost of 5 takes about half a second. This sets the fixed marker count that ModifiyGrid
        /// relies on.
        /// </summary>
        public IEnumerator DisplayFeatMarkersCoroutine(int lane, PR_Wait wait) {
            int cost = featCosts[lane];
            foreach (Transform child in featResourcesGrids[lane].gameObject.transform) {
                Destroy(child.gameObject);
            }
            for (int i = 0; i < cost; i++) {
                Instantiate(this.featMarkerPrefab, featResourcesGrids[lane].transform);
                yield return new WaitForSeconds(0.1f);
            }
            wait.Done();
        }
    #endregion Card Portraits

    /// <summary>
    /// The model drops its fleeting resources first, and then the grids animate the difference.
    /// </summary>
    public PR_Wait PurgeFleeting() {
        this.field.PurgeFleetingResources();
        PR_Wait wait = new PR_Wait();
        StartCoroutine(UpdateFeatGrids(wait));
        return wait;
    }

    /// <summary>
    /// Requests a draw through the event system, which OnDrawCard handles, then tells the model to
    /// clear summoning sickness.
    /// </summary>
    public void StartTurn() {
        events.FireEvent(GameEvent.DRAW_CARD);
        field.ClearSummoningSickness();
    }

    public enum PR_FieldState {
        active, drawing, inactive
    }
}
