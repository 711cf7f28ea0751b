/*
 * Runs a one-time, step-by-step tutorial over a match by polling game state and showing overlay
 * messages. Awake creates a marker file on first run and destroys the component when the file
 * already exists, so the tutorial plays once per data folder. Update runs the check methods in a
 * fixed order while no step is active. The first check that matches sets its messagesShown flag
 * and starts a coroutine. Each coroutine fades in the shadow, lifts the highlighted objects, waits
 * for player input or a game event through EventUnblock, then undoes its offsets and clears
 * tutorializing. One check runs from the END_TURN event instead and hands back a PR_Wait that its
 * coroutine completes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PR_Tutorial : MonoBehaviour
{
	public GameObject shadow;
	public GameObject handHintPrefab;
	public RectTransform message0;
	public RectTransform message1;
	public RectTransform message2;
	public RectTransform message3;
	public RectTransform message4;
	public RectTransform message5;
	public RectTransform message6;
	public GameObject fingerPrefab;
	public GameObject featArrowPrefab;
	public GameObject resourcesArrows;
	/// <summary>
	/// Shared wait flag, set by Unblock, UnblockEvent and EnemyEndTurnEvent. Coroutines spin on it
	/// and reset it to false so that a leftover true does not skip the next wait.
	/// </summary>
	private bool EventUnblock;
	/// <summary>
	/// True while a Show coroutine runs; Update then skips every check, so only one step starts at
	/// a time.
	/// </summary>
	private bool tutorializing;
	/// <summary>
	/// One flag per step, indexed 0 to 6 and matching message0 to message6, so each step fires at
	/// most once.
	/// </summary>
	private bool[] messagesShown = new bool[7];

	void Awake()
	{
		if (File.Exists(Path.Combine(Application.persistentDataPath, "tutorial.txt")))
		{
			Destroy(gameObject);
			return;
		}
		// The marker is written before any step runs, so a later launch skips the tutorial even if
		// this one is left unfinished. Dispose closes the stream that File.Create opens.
		File.Create(Path.Combine(Application.persistentDataPath, "tutorial.txt")).Dispose();
	}

	void Start()
	{
		message0.gameObject.SetActive(false);
		message1.gameObject.SetActive(false);
		message2.gameObject.SetActive(false);
		message3.gameObject.SetActive(false);
		message4.gameObject.SetActive(false);
		message5.gameObject.SetActive(false);
		message6.gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
		// This check is an event handler and is not gated by tutorializing or by Update.
		PR_Core.instance.myEvents.RegisterEvent(GameEvent.END_TURN, CheckEndTurnAndWillAddFeatResources);
	}

	void Update()
	{
		// Returning after the first check that fires means at most one step starts per frame. The
		// remaining checks are tried again on later frames.
		if (!tutorializing)
		{
			if (CheckFeatsPresentedMessage())
			{
				return;
			}
			if (CheckFirstCardPlayable())
			{
				return;
			}
			if (CheckNextTurnFromMessage1())
			{
				return;
			}
			if (CheckNextTurnFromMessage3())
			{
				return;
			}
			if (CheckFirstFeatToClaim())
			{
				return;
			}
			CheckFirstAbilityPlayable();
		}
	}

	public bool CheckFeatsPresentedMessage()
	{
		if (messagesShown[0])
		{
			return false;
		}
		// Fires only once all three feat slots have reached IN_GAME.
		for (int i = 0; i < 3; i++)
		{
			if (PR_Core.instance.featSlots[i].prFeat.featState != PR_FeatState.IN_GAME)
			{
				return false;
			}
		}
		messagesShown[0] = true;
		StartCoroutine(ShowFeatsPresentedMessage());
		return true;
	}

	public bool CheckFirstCardPlayable()
	{
		if (messagesShown[1])
		{
			return false;
		}
		if (PR_Core.instance.phase != GamePhase.MY_TURN)
		{
			return false;
		}
		// Reuses the AI pipeline up to its production step to decide which hand cards count as
		// playable.
		List<Card> playableCards = PR_Core.instance.myAI.GetPlayableCards();
		if (playableCards.Count > 0)
		{
			StartCoroutine(ShowPlayCardMessage(playableCards));
			messagesShown[1] = true;
			return true;
		}
		return false;
	}

	private bool CheckNextTurnFromMessage1()
	{
		if (messagesShown[2])
		{
			return false;
		}
		// Step 2 needs step 1 to have been shown, and fires when the enemy turn begins.
		if (messagesShown[1] && PR_Core.instance.phase == GamePhase.ENEMY_TURN)
		{
			StartCoroutine(ShowBaseResourcesWillBeAdded());
			messagesShown[2] = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns PR_Wait.Instant unless it finds, in any of the three lanes, a character or structure
	/// with no summoning sickness that produces ART, SCIENCE or WISDOM. In that case it returns a
	/// fresh PR_Wait that ShowFeatResourcesWillBeAdded completes with Done.
	/// </summary>
	private PR_Wait CheckEndTurnAndWillAddFeatResources(GameMatch match, object args)
	{
		if (messagesShown[3])
		{
			return PR_Wait.Instant;
		}
		Debug.Log("Checking end of turn tutorial");
		for (int i = 0; i < 3; i++)
		{
			FieldSlot[] slotsForLane = PR_Core.instance.myField.field.GetSlotsForLane(i);
			foreach (FieldSlot fieldSlot in slotsForLane)
			{
				if (fieldSlot.character != null)
				{
					ResourceType resourceType = fieldSlot.character.card.ResourceProduction.resourceType;
					if (!fieldSlot.character.SummoningSickness && (resourceType == ResourceType.ART || resourceType == ResourceType.SCIENCE || resourceType == ResourceType.WISDOM))
					{
						PR_Wait wait = new PR_Wait();
						StartCoroutine(ShowFeatResourcesWillBeAdded(wait));
						messagesShown[3] = true;
						return wait;
					}
				}
				// The character is tested before the structure in the same slot, and the first
				// match anywhere returns.
				if (fieldSlot.structure == null || fieldSlot.structure.card == null)
				{
					continue;
				}
				ResourceType structureResourceType = fieldSlot.structure.card.ResourceProduction.resourceType;
				if (!fieldSlot.structure.SummoningSickness && (structureResourceType == ResourceType.ART || structureResourceType == ResourceType.SCIENCE || structureResourceType == ResourceType.WISDOM))
				{
					PR_Wait wait = new PR_Wait();
					StartCoroutine(ShowFeatResourcesWillBeAdded(wait));
					messagesShown[3] = true;
					return wait;
				}
			}
		}
		return PR_Wait.Instant;
	}

	private bool CheckNextTurnFromMessage3()
	{
		if (messagesShown[4])
		{
			return false;
		}
		// Step 4 follows step 3 in the same way that step 2 follows step 1: it fires once the
		// enemy turn begins.
		if (messagesShown[3] && PR_Core.instance.phase == GamePhase.ENEMY_TURN)
		{
			StartCoroutine(ShowFeatConditionsMessage());
			messagesShown[4] = true;
			return true;
		}
		return false;
	}

	public bool CheckFirstFeatToClaim()
	{
		if (messagesShown[5])
		{
			return false;
		}
		if (PR_Core.instance.phase != GamePhase.MY_TURN)
		{
			return false;
		}
		PR_Field myField = PR_Core.instance.myField;
		for (int i = 0; i < 3; i++)
		{
			PR_Feat prFeat = PR_Core.instance.featSlots[i].prFeat;
			// Feats are tried in slot order 0 to 2, and only the first one whose cost the field
			// can pay is shown.
			if (myField.HasFeatResources(prFeat.feat.Cost, prFeat.feat.FeatSlotIndex))
			{
				StartCoroutine(ShowFeatAchievableMessage(prFeat, i));
				messagesShown[5] = true;
				return true;
			}
		}
		return false;
	}

	private bool CheckFirstAbilityPlayable()
	{
		if (messagesShown[6])
		{
			return false;
		}
		if (PR_Core.instance.phase != GamePhase.MY_TURN)
		{
			return false;
		}
		Field field = PR_Core.instance.myField.field;
		for (int i = 0; i < 9; i++)
		{
			Character character = field.slots[i].character;
			// The null test on CheckAbilityRequirements must come before the call, because &&
			// short-circuits. The card with Id "curie-the-pioneer" is never picked.
			if (character != null && character.card != null && !character.SummoningSickness && character.card.CheckAbilityRequirements != null && character.card.CheckAbilityRequirements(PR_Core.instance.myEvents) && character.card.Id != "curie-the-pioneer")
			{
				StartCoroutine(ShowCardAbilityPlayable(character.card, i));
				messagesShown[6] = true;
				return true;
			}
		}
		return false;
	}

	public IEnumerator ShowFeatsPresentedMessage()
	{
		tutorializing = true;
		// The phase is set to MY_TURN during this step and to GAME_START once it ends.
		PR_Core.instance.SetGamePhase(GamePhase.MY_TURN);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message0.gameObject.SetActive(true);
		});
		for (int i = 0; i < 3; i++)
		{
			// Lifts every feat slot by 5 on y. The loop below lowers them by the same 5, so the
			// two offsets must stay equal.
			PR_Core.instance.featSlots[i].transform.position = new Vector3(PR_Core.instance.featSlots[i].transform.position.x, PR_Core.instance.featSlots[i].transform.position.y + 5f, PR_Core.instance.featSlots[i].transform.position.z);
		}
		GameObject fingerTap = Instantiate(fingerPrefab, PR_Core.instance.featSlots[1].transform.position, Quaternion.identity);
		fingerTap.GetComponent<PR_HandHint>().Initialize(PR_HandHintGesture.HOLD);
		// First waits for the player to open feat details, then removes the finger and waits for
		// the details to close.
		while (PR_Core.instance.featDetails == null)
		{
			yield return 0;
		}
		Destroy(fingerTap);
		while (PR_Core.instance.featDetails != null)
		{
			yield return 0;
		}
		for (int j = 0; j < 3; j++)
		{
			PR_Core.instance.featSlots[j].transform.position = new Vector3(PR_Core.instance.featSlots[j].transform.position.x, PR_Core.instance.featSlots[j].transform.position.y - 5f, PR_Core.instance.featSlots[j].transform.position.z);
		}
		message0.gameObject.SetActive(false);
		LeanTween.alpha(shadow, 0f, 0.8f);
		// This wait matches the 0.8 second fade-out, so the shadow is disabled only after it has
		// become fully clear.
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		PR_Core.instance.SetGamePhase(GamePhase.GAME_START);
		tutorializing = false;
	}

	public IEnumerator ShowPlayCardMessage(List<Card> playableCards)
	{
		tutorializing = true;
		yield return new WaitForSeconds(1f);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message1.gameObject.SetActive(true);
		});
		PR_Hand hand = PR_Core.instance.mePlayerPres.hand;
		PR_Card highlightedCard = null;
		for (int i = 0; i < hand.cardsInHand.Count; i++)
		{
			PR_Card card = hand.cardsInHand[i];
			if (playableCards.Contains(card.Card))
			{
				// A 7-unit padding raises each playable card in the hand. The finger is placed on
				// the last matching card, and the padding is reset to zero once a drag starts.
				card.targetHandPositionPadding = new Vector3(0f, 7f, 0f);
				highlightedCard = card;
			}
		}
		GameObject fingerTap = Instantiate(fingerPrefab, highlightedCard.transform.position + new Vector3(0f, 7f, 0f), Quaternion.identity);
		fingerTap.GetComponent<PR_HandHint>().Initialize(PR_HandHintGesture.DRAG_UP);
		// Waits until the player starts dragging a card.
		while (PR_Core.instance.gameInput.CurrentInputState != InputState.DRAGGING_CARD)
		{
			yield return 0;
		}
		Destroy(fingerTap);
		for (int j = 0; j < hand.cardsInHand.Count; j++)
		{
			PR_Card handCard = hand.cardsInHand[j];
			if (playableCards.Contains(handCard.Card))
			{
				handCard.targetHandPositionPadding = new Vector3(0f, 0f, 0f);
			}
		}
		message1.gameObject.SetActive(false);
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		tutorializing = false;
	}

	public IEnumerator ShowBaseResourcesWillBeAdded()
	{
		tutorializing = true;
		// Holds the step until the enemy's END_TURN fires, then unregisters the handler so later
		// enemy turns do not set the flag.
		PR_Core.instance.enemyEvents.RegisterEvent(GameEvent.END_TURN, EnemyEndTurnEvent);
		while (!EventUnblock)
		{
			yield return 0;
		}
		PR_Core.instance.enemyEvents.UnRegisterEvent(EnemyEndTurnEvent);
		PR_Core.instance.SetGamePhase(GamePhase.TUTORIAL);
		yield return new WaitForSeconds(1f);
		List<GameObject> highlightedElements = new List<GameObject>();
		shadow.SetActive(true);
		// The cost containers are lifted and recorded inside the fade callback, about 0.4 seconds
		// later. The restore loop lowers only the containers in highlightedElements.
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message2.gameObject.SetActive(true);
			resourcesArrows.SetActive(true);
			PR_Hand hand = PR_Core.instance.mePlayerPres.hand;
			for (int k = 0; k < hand.cardsInHand.Count; k++)
			{
				PR_Card handCard = hand.cardsInHand[k];
				handCard.costsContainer.transform.position += new Vector3(0f, 7f, 0f);
				highlightedElements.Add(handCard.costsContainer.gameObject);
			}
		});
		// Any tap now calls Unblock. The flag is cleared next so that the value left by the
		// enemy-turn wait does not end this wait straight away.
		PR_Core.instance.gameInput.tutorialTapListener = Unblock;
		PR_Core.instance.mePlayerPres.cultureProgression.transform.position += new Vector3(0f, 7f, 0f);
		PR_Core.instance.mePlayerPres.laborProgression.transform.position += new Vector3(0f, 7f, 0f);
		EventUnblock = false;
		while (!EventUnblock)
		{
			yield return 0;
		}
		PR_Core.instance.mePlayerPres.cultureProgression.transform.position -= new Vector3(0f, 7f, 0f);
		PR_Core.instance.mePlayerPres.laborProgression.transform.position -= new Vector3(0f, 7f, 0f);
		PR_Core.instance.gameInput.tutorialTapListener = null;
		EventUnblock = false;
		message2.gameObject.SetActive(false);
		resourcesArrows.SetActive(false);
		for (int i = 0; i < highlightedElements.Count; i++)
		{
			highlightedElements[i].transform.position -= new Vector3(0f, 7f, 0f);
		}
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		// Ends in PRESENTATION, not in the phase that was current before the step.
		PR_Core.instance.SetGamePhase(GamePhase.PRESENTATION);
		tutorializing = false;
	}

	public IEnumerator ShowFeatResourcesWillBeAdded(PR_Wait wait)
	{
		tutorializing = true;
		PR_Core.instance.SetGamePhase(GamePhase.TUTORIAL);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message3.gameObject.SetActive(true);
		});
		PR_Core.instance.gameInput.tutorialTapListener = Unblock;
		PR_Field prField = PR_Core.instance.myField;
		List<GameObject> highlightedStuff = new List<GameObject>();
		for (int laneCount = 0; laneCount < 3; laneCount++)
		{
			bool highlightGrid = false;
			FieldSlot[] slotsForLane = prField.field.GetSlotsForLane(laneCount);
			for (int slotCount = 0; slotCount < slotsForLane.Length; slotCount++)
			{
				FieldSlot fieldSlot = slotsForLane[slotCount];
				if (fieldSlot.character != null)
				{
					ResourceType resourceType = fieldSlot.character.card.ResourceProduction.resourceType;
					if (!fieldSlot.character.SummoningSickness && (resourceType == ResourceType.ART || resourceType == ResourceType.SCIENCE || resourceType == ResourceType.WISDOM))
					{
						highlightGrid = true;
						// Maps a lane and slot to the flat slots array with three slots per lane;
						// for example, lane 1 slot 2 gives index 5.
						PR_Card characterCard = PR_Core.instance.myField.slots[laneCount * 3 + slotCount].character;
						characterCard.transform.position += new Vector3(0f, 7f, 0f);
						highlightedStuff.Add(characterCard.gameObject);
					}
				}
				if (fieldSlot.structure == null || fieldSlot.structure.card == null)
				{
					continue;
				}
				ResourceType structureResourceType = fieldSlot.structure.card.ResourceProduction.resourceType;
				if (fieldSlot.structure.SummoningSickness || (structureResourceType != ResourceType.ART && structureResourceType != ResourceType.SCIENCE && structureResourceType != ResourceType.WISDOM))
				{
					continue;
				}
				highlightGrid = true;
				PR_Card buildingCard = PR_Core.instance.myField.slots[laneCount * 3 + slotCount].building;
				buildingCard.transform.position += new Vector3(0f, 7f, 0f);
				highlightedStuff.Add(buildingCard.gameObject);
			}
			// A lane's feat resource grid is lifted once if any card in that lane was highlighted.
			if (highlightGrid)
			{
				PR_Core.instance.myField.featResourcesGrids[laneCount].transform.position += new Vector3(0f, 7f, 0f);
				highlightedStuff.Add(PR_Core.instance.myField.featResourcesGrids[laneCount].gameObject);
			}
		}
		EventUnblock = false;
		while (!EventUnblock)
		{
			yield return 0;
		}
		PR_Core.instance.gameInput.tutorialTapListener = null;
		EventUnblock = false;
		message3.gameObject.SetActive(false);
		for (int j = 0; j < highlightedStuff.Count; j++)
		{
			highlightedStuff[j].transform.position -= new Vector3(0f, 7f, 0f);
		}
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		PR_Core.instance.SetGamePhase(GamePhase.PRESENTATION);
		// Releases the PR_Wait returned to the END_TURN handler, after the shadow is gone and the
		// phase is PRESENTATION.
		wait.Done();
		tutorializing = false;
	}

	public IEnumerator ShowFeatAchievableMessage(PR_Feat feat, int index)
	{
		tutorializing = true;
		yield return new WaitForSeconds(1f);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message5.gameObject.SetActive(true);
		});
		feat.transform.position += new Vector3(0f, 7f, 0f);
		PR_Core.instance.myField.featResourcesGrids[index].transform.position += new Vector3(0f, 7f, 0f);
		GameObject fingerTap = Instantiate(fingerPrefab, feat.transform.position, Quaternion.identity);
		fingerTap.GetComponent<PR_HandHint>().Initialize(PR_HandHintGesture.DRAG_DOWN);
		// Waits until the player starts dragging a feat.
		while (PR_Core.instance.gameInput.CurrentInputState != InputState.DRAGGING_FEAT)
		{
			yield return 0;
		}
		Destroy(fingerTap);
		PR_Core.instance.myField.featResourcesGrids[index].transform.position -= new Vector3(0f, 7f, 0f);
		message5.gameObject.SetActive(false);
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		tutorializing = false;
	}

	public IEnumerator ShowFeatConditionsMessage()
	{
		tutorializing = true;
		// Waits first for the enemy's END_TURN, then for the phase to return to MY_TURN, then one
		// more second before showing message4.
		PR_Core.instance.enemyEvents.RegisterEvent(GameEvent.END_TURN, EnemyEndTurnEvent);
		while (!EventUnblock)
		{
			yield return 0;
		}
		PR_Core.instance.enemyEvents.UnRegisterEvent(EnemyEndTurnEvent);
		while (PR_Core.instance.phase != GamePhase.MY_TURN)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(1f);
		PR_Core.instance.SetGamePhase(GamePhase.TUTORIAL);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message4.gameObject.SetActive(true);
		});
		PR_Core.instance.gameInput.tutorialTapListener = Unblock;
		EventUnblock = false;
		for (int i = 0; i < 3; i++)
		{
			// Highlights each lane with a feat resource total above zero. The restore loop uses
			// the same test to decide which objects to lower.
			if (PR_Core.instance.myField.field.featResources[i].GetTotalResources() > 0)
			{
				PR_Core.instance.featSlots[i].transform.position += new Vector3(0f, 7f, 0f);
				PR_Core.instance.myField.featResourcesGrids[i].transform.position += new Vector3(0f, 7f, 0f);
			}
		}
		while (!EventUnblock)
		{
			yield return 0;
		}
		PR_Core.instance.gameInput.tutorialTapListener = null;
		EventUnblock = false;
		for (int j = 0; j < 3; j++)
		{
			if (PR_Core.instance.myField.field.featResources[j].GetTotalResources() > 0)
			{
				PR_Core.instance.featSlots[j].transform.position -= new Vector3(0f, 7f, 0f);
				PR_Core.instance.myField.featResourcesGrids[j].transform.position -= new Vector3(0f, 7f, 0f);
			}
		}
		message4.gameObject.SetActive(false);
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		PR_Core.instance.SetGamePhase(GamePhase.MY_TURN);
		tutorializing = false;
	}

	public IEnumerator ShowCardAbilityPlayable(Card card, int index)
	{
		tutorializing = true;
		yield return new WaitForSeconds(1f);
		shadow.SetActive(true);
		LeanTween.alpha(shadow, 0.7f, 0.4f).setOnComplete(() =>
		{
			message6.gameObject.SetActive(true);
		});
		PR_Card prCard = PR_Core.instance.myField.slots[index].character;
		prCard.transform.position += new Vector3(0f, 7f, 0f);
		GameObject fingerTap = Instantiate(fingerPrefab, prCard.transform.position, Quaternion.identity);
		fingerTap.GetComponent<PR_HandHint>().Initialize(PR_HandHintGesture.DRAG_UP_SHORT);
		EventUnblock = false;
		// Two waits: the finger is removed when input reaches VALIDATING_ACTIVATED_ACTION, and the
		// step ends only when ABILITY_PLAYED sets EventUnblock.
		PR_Core.instance.myEvents.RegisterEvent(GameEvent.ABILITY_PLAYED, UnblockEvent);
		while (PR_Core.instance.gameInput.CurrentInputState != InputState.VALIDATING_ACTIVATED_ACTION)
		{
			yield return 0;
		}
		Destroy(fingerTap);
		while (!EventUnblock)
		{
			yield return 0;
		}
		prCard.transform.position -= new Vector3(0f, 7f, 0f);
		PR_Core.instance.myEvents.UnRegisterEvent(UnblockEvent);
		EventUnblock = false;
		message6.gameObject.SetActive(false);
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
		tutorializing = false;
	}

	/// <summary>
	/// Only fades out and hides the shadow; it does not touch tutorializing or the messages.
	/// </summary>
	public IEnumerator ShowDoCardAbility()
	{
		LeanTween.alpha(shadow, 0f, 0.8f);
		yield return new WaitForSeconds(0.8f);
		shadow.SetActive(false);
	}

	public void Unblock()
	{
		EventUnblock = true;
	}

	/// <summary>
	/// Same effect as Unblock, but with the event-handler signature; it returns Instant so the
	/// event does not wait.
	/// </summary>
	public PR_Wait UnblockEvent(GameMatch match, object args)
	{
		EventUnblock = true;
		return PR_Wait.Instant;
	}

	public PR_Wait EnemyEndTurnEvent(GameMatch match, object args)
	{
		EventUnblock = true;
		return PR_Wait.Instant;
	}
}
