/*
 * Turns single-finger touches into card-game actions through a small state machine held in
 * CurrentInputState. Update routes each touch phase to OnDown, OnMove or OnUp. OnDown picks a
 * state from what the touch lands on, OnMove moves between states and keeps highlights, arrows and
 * dragged objects in step, and OnUp commits or reverts the action and always returns to IDLE. The
 * Detailed/Focused/Highlighted fields hold the objects of the current gesture between these calls,
 * and the three Ray helpers provide all hit testing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GameInput : MonoBehaviour {
	public Camera camera;
	public InputState CurrentInputState = InputState.IDLE;
	/// <summary>
	/// Screen-pixel distance a single move step must reach for the gesture to stop counting as a
	/// tap.
	/// </summary>
	float moveThreshold = 50f;
	PR_Card FocusedCard;
	PR_Card DetailedCard;
	PR_Feat DetailedFeat;
	PR_ActivatedAction FocusedActivatedAction;
	PR_FieldSlot DetailedFieldSelector;
	PR_TargetArrow TargetArrow;
	PR_FieldSlot HighlightedFieldSelector;
	PR_GameArea HighlightedGameArea;
	Vector3 LastCursorPosition;
	bool HasMoved;
	/// <summary>
	/// Total screen distance moved since the last release; reset in OnUp.
	/// </summary>
	float draggedAmmount = 0;
	//Actions
	public System.Action tutorialTapListener = null;

	PR_GameArea currentArea;
	/// <summary>
	/// Only frames with exactly one touch are handled. LastCursorPosition is written after every
	/// phase, so OnMove's own update is overwritten by the same position.
	/// </summary>
	void Update ()
	{
		if (Input.touchCount == 1)
		{
			var touch = Input.GetTouch(0);
			switch(touch.phase)
			{
				case TouchPhase.Began:
					OnDown(touch.position);
					break;
				case TouchPhase.Moved:
					OnMove(touch.position);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					OnUp(touch.position);
					break;
			}
			LastCursorPosition = touch.position;
		}
	}

	public void OnDown(Vector2 position)
	{
		//Check UI first
		if (IsPointerOverUIObject())
			return;

		// The tutorial hook fires on every press that is not over UI, before any game hit test.
		if (tutorialTapListener != null)
			tutorialTapListener.Invoke();

		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		// Presses only start a gesture from IDLE. The checks below run in order, and a later match
		// overwrites the state set by an earlier one. The field-selector test uses its own layer,
		// so it can win over a card or feat hit.
		if(CurrentInputState==InputState.IDLE)
		{
			if (RayForTag<Transform> (position, "Deck") != null) {
				CurrentInputState = InputState.SHOWING_BUILDINGS;
				PR_Core.instance.myField.OnShowBuildings ();
			}

			DetailedCard = RayForTag<PR_Card>(position, "Card");
			if(DetailedCard!=null && DetailedCard.currentState == PR_CardState.HAND)
			{
				CurrentInputState = InputState.BROWSING_HAND;
				DetailedCard.OnHandFocus(PR_Core.instance.mePlayerPres.hand.hand.cards.Count);
			}

			DetailedFeat = RayForTag<PR_Feat>(position, "Feat"); 
			if(DetailedFeat!=null && DetailedFeat.feat.FeatPlayedIndex==-1)
			{
				CurrentInputState = InputState.FOCUSING_FEAT;
				DetailedFeat.OnFocus();
			}

			DetailedFieldSelector = RayForLayer<PR_FieldSlot>(position, "FieldSelectors");
			if(DetailedFieldSelector!=null)
			{
				CurrentInputState = InputState.FOCUSING_FIELD_SELECTOR;
				DetailedFieldSelector.OnFocus();
				// Moves to activated-action mode only for the player's own slot with a character
				// whose action validates and that has no summoning sickness. OnUp always calls
				// ClearValidateActivatedAction for this state.
				if(DetailedFieldSelector.isMe && DetailedFieldSelector.character!=null && DetailedFieldSelector.character.ValidateActivatedAction(PR_Core.instance.myEvents) && !DetailedFieldSelector.fieldSlot.character.SummoningSickness)
				{
					CurrentInputState = InputState.VALIDATING_ACTIVATED_ACTION;
				}
			}
		}
	}

	public void OnMove(Vector2 position)
	{
		draggedAmmount += ((position-(Vector2)LastCursorPosition).magnitude);
		// Only a single step of 50 pixels or more marks a move. Many small steps add to
		// draggedAmmount but leave HasMoved false.
		if((position-(Vector2)LastCursorPosition).magnitude>=moveThreshold)
		{
			HasMoved = true;
		}
		LastCursorPosition = position;
		PR_GameArea gameArea = RayForLayer<PR_GameArea>(position, "GameArea");
		// With no GameArea under the finger, nothing below runs, so no state changes happen off
		// the board.
		if(gameArea==null)
		{
			return;
		}

		if(CurrentInputState==InputState.BROWSING_HAND)
		{
			if (gameArea.Area == PR_GameAreaType.MY_HAND) {
				PR_Card card = RayForTag<PR_Card> (position, "Card");
				if (card != null && card != DetailedCard && card.currentState== PR_CardState.HAND) {
					DetailedCard.OnRemoveFocus ();
					DetailedCard = card;
					DetailedCard.OnHandFocus (PR_Core.instance.mePlayerPres.hand.hand.cards.Count);
				}
			} else {
				// Non-global ideas need a target, so they get an arrow; every other card is
				// dragged.
				if (DetailedCard.Card.CardType == CardType.IDEA && DetailedCard.Card.PlayMode != PlayMode.GLOBAL) {
					CurrentInputState = InputState.TARGETTING_IDEA;
					TargetArrow = Instantiate (PR_Core.instance.targetArrowPrefab).GetComponent<PR_TargetArrow> ();
					TargetArrow.Initialize (DetailedCard.transform.position);
				} else {
					CurrentInputState = InputState.DRAGGING_CARD;
					DetailedCard.OnDragging ();
				}
				PR_Core.instance.mePlayerPres.hand.RemoveCard (DetailedCard);
				PR_Core.instance.ClearCardDetails ();
			}
		}
		if(CurrentInputState==InputState.FOCUSING_FEAT)
		{
			// Dragging a feat out of the feats area starts the drag; staying inside keeps it
			// focused.
			if(gameArea.Area != PR_GameAreaType.FEATS)
			{
				PR_Core.instance.ClearFeatDetails ();
				DetailedFeat.OnDragging();
				CurrentInputState = InputState.DRAGGING_FEAT;
			}
		}
		if(CurrentInputState == InputState.TARGETTING_IDEA)
		{
			TargetArrow.SetTarget (RayHitPositionForLayer (position, "Table"));
			// Lane-targeting ideas highlight lanes 0–2. The old highlight is removed on every
			// move, so leaving the lanes clears it. Other targeted ideas highlight field slots
			// instead.
			if (DetailedCard.Card.PlayMode == PlayMode.TARGET_LANE) {
				if (HighlightedGameArea != null) {
					HighlightedGameArea.RemoveHighlight ();
				}
				if (gameArea.Area == PR_GameAreaType.LANE_0 || gameArea.Area == PR_GameAreaType.LANE_1 || gameArea.Area == PR_GameAreaType.LANE_2) {
					gameArea.Highlight ();
					HighlightedGameArea = gameArea;
				}
			} else {
				PR_FieldSlot selector = RayForLayer<PR_FieldSlot> (position, "FieldSelectors");
				if (selector != null && selector != HighlightedFieldSelector) {
					if (HighlightedFieldSelector != null)
						HighlightedFieldSelector.RemoveHighlight ();
					selector.OnHighlight ();
					HighlightedFieldSelector = selector;
				}
			}
		}
		if(CurrentInputState == InputState.DRAGGING_CARD || CurrentInputState == InputState.DRAGGING_FEAT)
		{
			// RayHitPositionForLayer returns Vector3.zero when the table is missed, so the dragged
			// object then heads to 10 units above the origin.
			Vector3 worldPos = RayHitPositionForLayer(position, "Table");
			if(DetailedCard!=null)
				DetailedCard.SetTargetDrag(worldPos + new Vector3(0, 10f, 0));
			if(DetailedFeat!=null)
				DetailedFeat.SetTargetDrag(worldPos + new Vector3(0, 10f, 0));
			// The highlight only switches when the area under the finger changes, and currentArea
			// is then the drop area read by OnUp.
			if(gameArea!=currentArea)
			{
				if(currentArea!=null)
				{
					currentArea.RemoveHighlight();
				}
				currentArea = gameArea;
				gameArea.Highlight();
			}
		}
		if(CurrentInputState==InputState.FOCUSING_FIELD_SELECTOR)
		{
			if(DetailedFieldSelector.character==null)
				return;
			// Card details are cleared only after 200 pixels of total drag on an occupied slot.
			if (draggedAmmount < 200)
				return;
			PR_Core.instance.ClearCardDetails ();
		}
		if(CurrentInputState==InputState.VALIDATING_ACTIVATED_ACTION)
		{
			PR_ActivatedAction action = RayForTag<PR_ActivatedAction> (position, "ActivatedAction");
			if (action != null) {
				action.Highlight ();
				FocusedActivatedAction = action;
			} else if(FocusedActivatedAction!=null && FocusedActivatedAction!=null) {
				FocusedActivatedAction.RemoveHighlight ();
				FocusedActivatedAction = null;
			}
		}
	}

	/// <summary>
	/// Each state block below runs at most once because the state is only reset at the end.
	/// Whatever happens, the gesture ends in IDLE with HasMoved cleared.
	/// </summary>
	public void OnUp(Vector2 position)
	{
		draggedAmmount = 0f;

		if (CurrentInputState == InputState.SHOWING_BUILDINGS) {
			PR_Core.instance.myField.OnShowCards ();
		}

		// Counts as a tap only if no move step reached moveThreshold.
		if(!HasMoved)//The object was tapped
		{
			PR_EndTurn endTurn = RayForTag<PR_EndTurn>(position, "EndTurn");
			if(endTurn!=null)
			{
				endTurn.EndTurn ();
			}
		}
		if(CurrentInputState==InputState.BROWSING_HAND)
		{
			DetailedCard.OnRemoveFocus();
			DetailedCard = null;
			if(currentArea!=null)
			{
				currentArea.RemoveHighlight();
			}
		}

		if(CurrentInputState==InputState.FOCUSING_FEAT)
		{
			PR_Core.instance.ClearFeatDetails();
			DetailedFeat.OnRemoveFocus();
			DetailedFeat = null;
		}
		if(CurrentInputState==InputState.FOCUSING_FIELD_SELECTOR)
		{
			DetailedFieldSelector.OnUnfocus();
			DetailedFieldSelector = null;
		}
		if(CurrentInputState==InputState.DRAGGING_CARD)
		{
			if (DetailedCard.Card.CardType == CardType.IDEA) {
				// Ideas dropped outside the hand are played untargeted (index -1, own events as
				// both sources). A drop in the hand or a failed play puts the card back.
				if (currentArea.Area != PR_GameAreaType.MY_HAND && PR_Core.instance.PlayIdea (DetailedCard, PR_Core.instance.mePlayerPres, PR_Core.instance.myEvents, PR_Core.instance.myEvents, -1).GetReturn ()) {
					//It was played! nothing to do
				} else {
					DetailedCard.OnRemoveFocus ();
					PR_Core.instance.mePlayerPres.hand.AddCard (DetailedCard);
					DetailedCard = null;
				}
			} else {
				// Lane areas map to rows 0–2; any other drop area leaves -1, and the card is
				// returned to the hand.
				int row = -1;
				if(currentArea.Area==PR_GameAreaType.LANE_0)
				{
					row = 0;
				}
				if(currentArea.Area==PR_GameAreaType.LANE_1)
				{
					row = 1;
				}
				if(currentArea.Area==PR_GameAreaType.LANE_2)
				{
					row = 2;
				}
				if (row==-1 || !PR_Core.instance.PlayCard (DetailedCard, PR_Core.instance.mePlayerPres, row, PR_Core.instance.myEvents, PR_Core.instance.myField).GetReturn ()) {
					DetailedCard.OnRemoveFocus ();
					PR_Core.instance.mePlayerPres.hand.AddCard (DetailedCard);
					DetailedCard = null;
				}
			}
		}
		if(CurrentInputState==InputState.DRAGGING_FEAT)
		{
			int row = -1;
			if(currentArea.Area==PR_GameAreaType.LANE_0)
			{
				row = 0;
			}
			if(currentArea.Area==PR_GameAreaType.LANE_1)
			{
				row = 1;
			}
			if(currentArea.Area==PR_GameAreaType.LANE_2)
			{
				row = 2;
			}
			// Feats are bought only on a lane. A feat dropped elsewhere just loses focus and is
			// not put back anywhere.
			if(row!=-1)
			{
				PR_Core.instance.BuyFeat(DetailedFeat, PR_Core.instance.myField, PR_Core.instance.enemyField, PR_Core.instance.myEvents, row, false, true);
			}
			else
			{
				DetailedFeat.OnRemoveFocus();
			}
			DetailedFeat = null;
		}
		if(CurrentInputState==InputState.TARGETTING_IDEA)
		{
			int targetIndex = -1;
			// The arrow and any lane or slot highlight are removed before the target is resolved,
			// so they go away whether the play succeeds or fails.
			Destroy (TargetArrow.gameObject);
			if (HighlightedGameArea != null) {
				HighlightedGameArea.RemoveHighlight ();
				HighlightedGameArea = null;
			}
			if (HighlightedFieldSelector != null) {
				HighlightedFieldSelector.RemoveHighlight ();
				HighlightedFieldSelector = null;
			}
			FieldEvents targetEvents = PR_Core.instance.myEvents;
			if (DetailedCard.Card.PlayMode == PlayMode.TARGET_FIELD_SLOT) {
				PR_FieldSlot selector = RayForLayer<PR_FieldSlot> (position, "FieldSelectors");
				if (selector != null) {
					// Slot index is column * 3 + row, e.g. column 1, row 2 gives 5. Enemy slots
					// send the play to enemyEvents.
					targetIndex = selector.column * 3 + selector.row;
					if (!selector.isMe) {
						targetEvents = PR_Core.instance.enemyEvents;
					}
				}
			} else if (DetailedCard.Card.PlayMode == PlayMode.TARGET_LANE) {
				PR_GameArea laneArea = RayForLayer<PR_GameArea> (position, "GameArea");
				if (laneArea != null) {
					if(laneArea.Area == PR_GameAreaType.LANE_0)
					{
						targetIndex = 0;
					}
					if(laneArea.Area == PR_GameAreaType.LANE_1)
					{
						targetIndex = 1;
					}
					if(laneArea.Area==PR_GameAreaType.LANE_2)
					{
						targetIndex = 2;
					}
				}
			}
			// No valid target, or a rejected play, returns the card to the hand.
			if (targetIndex == -1) {
				DetailedCard.OnRemoveFocus ();
				PR_Core.instance.mePlayerPres.hand.AddCard (DetailedCard);
				DetailedCard = null;
			} else if (!PR_Core.instance.PlayIdea (DetailedCard, PR_Core.instance.mePlayerPres, PR_Core.instance.myEvents, targetEvents, targetIndex).GetReturn ()) {
				PR_Core.instance.mePlayerPres.hand.AddCard (DetailedCard);
				DetailedCard.OnRemoveFocus ();
				DetailedCard = null;
			}
		}
		if(CurrentInputState==InputState.VALIDATING_ACTIVATED_ACTION)
		{
			if (FocusedActivatedAction != null) {
				// The ability runs only if the finger was released over an action. Sound, event,
				// particles and the used flag follow only when OnActivatedEffect reports success.
				if(DetailedFieldSelector.character.Card.OnActivatedEffect(PR_Core.instance.myEvents))
				{
					//Play fx
					PR_Audio.Instance.PlaySFXOnce(PR_SFX.ACTIVATE_ABILITY);
                    PR_Core.instance.myEvents.FireEventNow (GameEvent.ABILITY_PLAYED, null);
					DetailedFieldSelector.character.SpawnParticlesAbility();
					DetailedFieldSelector.character.SetEffectUsed();
				}
				DetailedFieldSelector.character.ClearValidateActivatedAction ();
			} else {
				DetailedFieldSelector.character.ClearValidateActivatedAction ();
			}
			if (DetailedFieldSelector != null) {
				DetailedFieldSelector.OnUnfocus ();
				DetailedFieldSelector = null;
			}
		}
	
		if(currentArea!=null)
		{
			currentArea.RemoveHighlight();
		}
		HasMoved = false;
		CurrentInputState = InputState.IDLE;
	}

	/// <summary>
	/// Casts from the camera through Input.mousePosition out to 500 units on the Default layer. It
	/// returns the component only when the nearest hit has the tag, otherwise default(T).
	/// </summary>
	public T RayForTag<T>(Vector2 position, string tag)
	{
		RaycastHit hit;
		if (Physics.Raycast (camera.ScreenPointToRay (Input.mousePosition), out hit, 500f, LayerMask.GetMask ("Default"))) {
			if (hit.transform.gameObject.CompareTag (tag)){
				return hit.transform.gameObject.GetComponent<T>();
			}
		}
		return default(T);
	}

	/// <summary>
	/// Like RayForTag, but it filters by layer instead of tag and returns GetComponent&lt;T&gt; of
	/// the nearest hit on that layer.
	/// </summary>
	public T RayForLayer<T>(Vector2 position, string layer)
	{
		RaycastHit hit;
		if (Physics.Raycast (camera.ScreenPointToRay (Input.mousePosition), out hit, 500f, LayerMask.GetMask (layer))) {
			return hit.transform.gameObject.GetComponent<T> ();
		}
		return default(T);
	}
	public Vector3 RayHitPositionForLayer(Vector2 position, string layer)
	{
		RaycastHit hit;
		if (Physics.Raycast (camera.ScreenPointToRay (Input.mousePosition), out hit, 500f, LayerMask.GetMask (layer))) {
			return hit.point;
		}
		Debug.Log ("No hit layer: " + layer);
		return Vector3.zero;
	}

	/// <summary>
	/// Any EventSystem raycast hit at the mouse position counts as over UI. Without an EventSystem
	/// this returns false.
	/// </summary>
	private bool IsPointerOverUIObject()
	{
		if(UnityEngine.EventSystems.EventSystem.current != null) {
			PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count>0;
		}
		return false;
	}

}
