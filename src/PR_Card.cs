/*
 * Drives the on-screen object for one card: Initialize (or InitializeDetails for a static preview)
 * fills in text, costs, resource icons, borders and illustration from a Card, then currentState
 * decides what Update does each frame. Input handlers such as OnHandFocus, OnDragging and
 * OnRemoveFocus move the card between hand states. OnPlay and OnIdeaPlay animate it out of the
 * hand. Once played, the card subscribes handlers to FieldEvents and reacts to turn, buff,
 * targeting, ability and destruction events. Most actions return a PR_Wait that completes when
 * their animation ends, so callers can sequence visuals, and DestroyCard fades the pieces and
 * removes the GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Initialize or InitializeDetails must run before any other member, because they assign borderHand
/// and CardBack, which ShowFront, ShowBack and the fade methods use.
/// </summary>
public class PR_Card : MonoBehaviour
{
	private Quaternion initialRotation;
	
	public Card Card;

	public Collider collider;

	[Header("UI ELEMENTS")]
	public Text cardName;
	public Text description;
	
	[Space]
	[Header("COSTS")]
	public Text cultureCostText;
	public Text laborCostText;
	public GameObject cultureCostContainer;
	public GameObject laborCostContainer;

	[Space]
	[Header("RESOURCES")]
	public Text resourceProductionHand;
	public Text resourceProductionField;

	public Image resourceThumbnailField;
	public Image resourceThumbnailHand;

	[Header("DECORATORS")]
	public GameObject ideaHat;
	public GameObject buildingHat;

	[Header("Borders")]
	public GameObject borderBuildingPlay;
	public GameObject borderCharacterPlay;

	public GameObject borderAllHand;
	public GameObject borderGiantHand;

	public GameObject borderGiantPlay;

	/// <summary>
	/// Chosen in Initialize from the serialized borders, and the unchosen alternatives are
	/// destroyed. borderPlay stays unassigned for IDEA cards and after InitializeDetails.
	/// </summary>
	private GameObject borderHand;
	private GameObject borderPlay;


	[Space]
	public Image activeEffectThumbnail;

	public GameObject detailsContainer;
	public GameObject costsContainer;
	public GameObject resourcesContainer;

	public GameObject canvas;

	/// <summary>
	/// Update, SetActionLegal and the input handlers all branch on this value, so it works as the
	/// card's state machine.
	/// </summary>
	public PR_CardState currentState = PR_CardState.HAND;

	public GameObject textBox;

	/// <summary>
	/// Horizontal spacing between hand cards, used by OnHandFocus to place the details panel.
	/// </summary>
	float handPadding = -0.08f;

	private Vector3 targetDragPosition;

	private Vector3 targetHandPosition;
	private Quaternion targetHandRotation;


	/// <summary>
	/// Extra offset added to the hand slot position, both while easing in HAND and when focused.
	/// </summary>
	public Vector3 targetHandPositionPadding = Vector3.zero;

	[Space]
	public GameObject keywordsContainer;
	public GameObject keywordDescriptionPrefab;

	[Header("ACTION LEGAL")]
	public GameObject cardHandActionLegal;
	public GameObject giantHandActionLegal;

	public GameObject cardPlayActionLegal;
	public GameObject giantPlayActionLegal;

	[Header("MATERIALS")]
	public Renderer illustration;

	private GameObject activatedActionObject;

	public GameObject CardBackPlayer;
	public GameObject CardBackEnemy;

	/// <summary>
	/// Whichever of CardBackPlayer or CardBackEnemy survived Initialize.
	/// </summary>
	private GameObject CardBack;


	public Transform VFXSpawnPoint;
	
	private PR_FieldSlot slot;

	/// <summary>
	/// Last cost computed by UpdateCardCost.
	/// </summary>
	private CardCost cost;
	private bool isPlayer;


	/// <summary>
	/// isMe picks the card back and plays the draw presentation, while player.isMe decides whether
	/// cost badges are filled in.
	/// </summary>
	public void Initialize(Card card, Player player, FieldEvents events, bool isMe)
    {
		if(isMe)
        {
			CardBack = CardBackPlayer;
			Destroy(CardBackEnemy);
        } else
        {
			CardBack = CardBackEnemy;
			Destroy(CardBackPlayer);
		}

		initialRotation = transform.rotation;
		targetDragPosition = transform.position;

		this.Card = card;

		cardName.text = this.Card.CardName;
		description.text = this.Card.Description;

		// A null or empty description hides the whole text box rather than showing an empty one.
		if(string.IsNullOrEmpty(this.Card.Description))
        {
			textBox.gameObject.SetActive(false);
        }

		if(player.isMe)
        {
			UpdateCardCost(player);
		}

		// This is registered for every card, enemy ones included, and is only unregistered in
		// OnCharacterDestroyed.
		events.RegisterEvent(GameEvent.COST_MODIFIERS_CHANGED, OnCardCostModifiersChanged);



		if (this.Card.ResourceProduction != null)
		{
			resourcesContainer.SetActive(true);
			resourceThumbnailHand.gameObject.SetActive(true);
			resourceThumbnailHand.sprite = PR_Core.instance.GetSpriteForResource(this.Card.ResourceProduction.resourceType);
			resourceThumbnailField.sprite = PR_Core.instance.GetSpriteForResource(this.Card.ResourceProduction.resourceType);
			resourceProductionHand.text = this.Card.ResourceProduction.currentValue.ToString();
			resourceProductionField.text = this.Card.ResourceProduction.currentValue.ToString();

			// Field readouts start fully transparent; FadeHandAssets fades them in once the card
			// is played.
			resourceProductionField.color = new Color(1, 1, 1, 0);
			resourceThumbnailField.color = new Color(1, 1, 1, 0);
		} else
        {
			resourcesContainer.SetActive(false);
		}

		// Unity's Destroy takes effect at the end of the frame, so the discarded border is gone by
		// the next frame while borderHand keeps the survivor.
		if (this.Card.Giant)
		{
			borderHand = borderGiantHand;
			Destroy(borderAllHand);
		}
		else
		{
			borderHand = borderAllHand;
			Destroy(borderGiantHand);
		}

		// All play decorations start hidden, and the type branch below re-enables only the hat
		// that applies.
		borderBuildingPlay.gameObject.SetActive(false);
		borderCharacterPlay.gameObject.SetActive(false);
		buildingHat.gameObject.SetActive(false);
		ideaHat.gameObject.SetActive(false);

		string folder = "";

		// Example: a non-giant CHARACTER keeps borderCharacterPlay as borderPlay and destroys both
		// borderGiantPlay and borderBuildingPlay. An IDEA card destroys none and leaves borderPlay
		// null.
		if(card.CardType == CardType.CHARACTER)
        {
			folder = "Characters";
			borderPlay = this.Card.Giant ? borderGiantPlay : borderCharacterPlay;

			Destroy(this.Card.Giant ? borderCharacterPlay : borderGiantPlay);
			Destroy(borderBuildingPlay);
        } else if(card.CardType == CardType.BUILDING)
        {
			buildingHat.gameObject.SetActive(true);

			folder = "Buildings";
			borderPlay = borderBuildingPlay;

			Destroy(borderCharacterPlay);
        } else if(card.CardType == CardType.IDEA)
        {
			folder = "Ideas";
			ideaHat.gameObject.SetActive(true);
        }

		// Path is "Textures/<folder>/<Id>", for example "Textures/Buildings/" followed by the card
		// Id. A missing texture is logged but still assigned as null.
		var loadedTexture = Resources.Load<Texture>("Textures/" + folder + "/" + this.Card.Id);

		if(loadedTexture == null)
        {
			Debug.LogError("no texture at: " + "Textures/" + folder + "/" + Card.Id);
        }

		illustration.material.mainTexture = loadedTexture;

		// The Identity enum value is used as an index, so it must be within cardColors.
		borderHand.GetComponent<Renderer>().material.color = PR_Core.instance.cardColors[(int)this.Card.Identity];

		if(borderPlay != null)
        {
			borderPlay.GetComponent<Renderer>().material.color = PR_Core.instance.cardColors[(int)this.Card.Identity];
		}

		activeEffectThumbnail.gameObject.SetActive(false);

        // The back is shown first, and then the hand border is switched back on so it frames the
        // back.
        ShowBack();

		borderHand.SetActive(true);

		// PRESENTING keeps Update from moving the card while these tweens run. The 0.3s rotation
		// flips to the front when it ends, and the 0.8s scale returns the state to HAND, after
		// which Update eases the card into its slot.
		if (isMe)
		{
			currentState = PR_CardState.PRESENTING;
			LeanTween.rotateLocal(this.gameObject, PR_Core.instance.bottomDetailsTransform.transform.localRotation.eulerAngles, 0.3f)
				.setOnComplete(() =>
				{
					ShowFront();
				});
			LeanTween.move(this.gameObject, PR_Core.instance.bottomDetailsTransform, 0.8f).setEaseOutCubic();
			LeanTween.scale(this.gameObject, PR_Core.instance.bottomDetailsTransform.transform.localScale, 0.8f).setEaseOutCubic()
				.setOnComplete(() =>
				{
					currentState = PR_CardState.HAND;
				});
		}

		cardHandActionLegal.gameObject.SetActive(false);
		giantHandActionLegal.gameObject.SetActive(false);

		cardPlayActionLegal.gameObject.SetActive(false);
		giantPlayActionLegal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds a static preview: the state becomes DETAILS so Update leaves it alone, cost is always
	/// computed, keywords are listed and the front shows at once. No events are registered.
	/// </summary>
	public void InitializeDetails(Card card, Player player)
    {
		this.Card = card;

		cardName.text = this.Card.CardName;
		description.text = this.Card.Description;

		if (string.IsNullOrEmpty(this.Card.Description))
		{
			textBox.gameObject.SetActive(false);
		}


		currentState = PR_CardState.DETAILS;

		UpdateCardCost(player);

		if (this.Card.ResourceProduction != null)
		{
			resourceThumbnailHand.gameObject.SetActive(true);
			resourceThumbnailHand.sprite = PR_Core.instance.GetSpriteForResource(this.Card.ResourceProduction.resourceType);
			resourceThumbnailField.sprite = PR_Core.instance.GetSpriteForResource(this.Card.ResourceProduction.resourceType);
			resourceProductionHand.text = this.Card.ResourceProduction.currentValue.ToString();
			resourceProductionField.text = this.Card.ResourceProduction.currentValue.ToString();

			resourceProductionField.color = new Color(1, 1, 1, 0);
			resourceThumbnailField.color = new Color(1, 1, 1, 0);
		}
		else
		{
			resourcesContainer.SetActive(false);
		}

		if (this.Card.Giant)
		{
			borderHand = borderGiantHand;
			Destroy(borderAllHand);
		}
		else
		{
			borderHand = borderAllHand;
			Destroy(borderGiantHand);
		}

		activeEffectThumbnail.gameObject.SetActive(false);

		borderBuildingPlay.gameObject.SetActive(false);
		borderCharacterPlay.gameObject.SetActive(false);
		buildingHat.gameObject.SetActive(false);
		ideaHat.gameObject.SetActive(false);


		// Each attribute's int value indexes Cards.keywordDescription, and entries equal to ""
		// produce no row.
		if(card.Attributes != null)
        {
			keywordsContainer.gameObject.SetActive(true);
			for(int i = 0; i < card.Attributes.Count; i++)
            {
				var keyword = Cards.keywordDescription[(int)card.Attributes[i]];
				if(keyword != "")
                {
					var obj = Instantiate(keywordDescriptionPrefab, keywordsContainer.transform);
					obj.GetComponentInChildren<Text>().text = keyword;
                }
            }
        }

		string folder = "";

		if (card.CardType == CardType.CHARACTER)
		{
			folder = "Characters";
		}
		else if (card.CardType == CardType.BUILDING)
		{
			buildingHat.gameObject.SetActive(true);

			folder = "Buildings";
		}
		else if (card.CardType == CardType.IDEA)
		{
			folder = "Ideas";
			ideaHat.gameObject.SetActive(true);
		}

		illustration.material.mainTexture = Resources.Load<Texture>("Textures/" + folder + "/" + this.Card.Id);
		borderHand.GetComponent<Renderer>().material.color = PR_Core.instance.cardColors[(int)this.Card.Identity];

		ShowFront();

		cardHandActionLegal.gameObject.SetActive(false);
		giantHandActionLegal.gameObject.SetActive(false);

		cardPlayActionLegal.gameObject.SetActive(false);
		giantPlayActionLegal.gameObject.SetActive(false);
	}

    /// <summary>
    /// Handler for COST_MODIFIERS_CHANGED; it always recosts for match.myPlayer and returns an
    /// already completed wait.
    /// </summary>
    public PR_Wait OnCardCostModifiersChanged(GameMatch match, object args)
    {
		UpdateCardCost(match.myPlayer);

		return new PR_Wait().Done();
	}

	/// <summary>
	/// cost is stored before the null check, so it stays current even on a card whose cost
	/// containers are gone.
	/// </summary>
	public void UpdateCardCost(Player player)
    {
		cost = player.GetCost(this.Card);

		if(cultureCostContainer == null || laborCostContainer == null)
        {
			return;
        }

		cultureCostText.text = cost.Culture.ToString();
		laborCostText.text = cost.Labor.ToString();
		cultureCostContainer.SetActive(true);
		laborCostContainer.SetActive(true);

		// A zero cost hides its badge. For example, culture 0 and labor 3 shows only the labor
		// badge.
		if(cost.Culture == 0)
        {
			cultureCostContainer.SetActive(false);
		}

		if(cost.Labor == 0)
        {
			laborCostContainer.SetActive(false);
        }
	}

	/// <summary>
	/// Each branch moves a fraction rate×deltaTime of the remaining distance per frame. In HAND at
	/// 60 fps that is 9.5×0.0167 ≈ 0.16 of the gap, so movement slows as the card nears its target.
	/// </summary>
	private void Update()
	{
		if (currentState == PR_CardState.HAND_DRAGGING)
		{
			transform.position = Vector3.Lerp(transform.position, targetDragPosition, 13 * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 13 * Time.deltaTime);
		}

		if (currentState == PR_CardState.HAND)
		{
			transform.position = Vector3.Lerp(transform.position, targetHandPosition + targetHandPositionPadding, 9.5f * Time.deltaTime);
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, 9.5f * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 9.5f * Time.deltaTime);
		}

		if (currentState == PR_CardState.ENEMY_HAND)
		{
			// Enemy hand cards keep their canvas hidden and turn 180° about z, which shows the
			// back.
			canvas.SetActive(false);


			transform.position = Vector3.Lerp(transform.position, targetHandPosition, 12 * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 180), 12 * Time.deltaTime);
		}

		// The production readout is refreshed every frame on the field: green above the base
		// value, red below it, white when equal.
		if(currentState == PR_CardState.FIELD && this.Card.ResourceProduction != null)
        {
			resourceProductionField.text = this.Card.ResourceProduction.currentValue.ToString();

			if(this.Card.ResourceProduction.currentValue > this.Card.ResourceProduction.baseValue)
            {
				resourceProductionField.color = Color.green;
			} else if(this.Card.ResourceProduction.currentValue < this.Card.ResourceProduction.baseValue)
            {
				resourceProductionField.color = Color.red;
			} else
            {
				resourceProductionField.color = Color.white;

			}
        }
	}

	/// <summary>
	/// Picks one of four highlight objects from the state and Giant. States not listed, such as
	/// HAND_FOCUSED, PRESENTING or DISCARDED, leave every highlight untouched.
	/// </summary>
	public void SetActionLegal(bool legal)
    {
		if(currentState == PR_CardState.FIELD || currentState == PR_CardState.VALIDATING_ACTIVATED_ACTION)
        {
			if (Card.Giant)
			{
				giantPlayActionLegal.SetActive(legal);
			}
			else
			{
				cardPlayActionLegal.SetActive(legal);

			}
		} else if(currentState == PR_CardState.HAND || 
			currentState == PR_CardState.HAND_DRAGGING || 
			currentState == PR_CardState.DETAILS)
        {
			if (Card.Giant)
			{
				giantHandActionLegal.SetActive(legal);
			}
			else
			{
				cardHandActionLegal.SetActive(legal);

			}
		}
    }

	/// <summary>
	/// Cross-fades from hand visuals to field visuals: the hand border fades out over 0.2s, the
	/// play border fades in over 0.8s, and the hand and field resource icons swap alpha over 0.8s.
	/// </summary>
	public void FadeHandAssets()
    {
		LeanTween.alpha(borderHand, 0, 0.2f);
		LeanTween.alpha(borderPlay, 1, 0.8f);

		resourceProductionHand.gameObject.SetActive(false);
		detailsContainer.gameObject.SetActive(false);

		LeanTween.value(1, 0, 0.8f).setOnUpdate(x =>
		{
			resourceThumbnailHand.color = new Color(1, 1, 1, x);
		});

		LeanTween.value(0, 1, 0.8f).setOnUpdate(x =>
		{
			resourceThumbnailField.color = new Color(1, 1, 1, x);
		});

		LeanTween.value(0, 1, 0.8f).setOnUpdate(x =>
		{
			resourceProductionField.color = new Color(1, 1, 1, x);
		});
	}

	/// <summary>
	/// Updates the point Update follows while in HAND_DRAGGING.
	/// </summary>
	public void SetTargetDrag(Vector3 position)
	{
		targetDragPosition = position;
	}

	/// <summary>
	/// Records the slot position that the HAND and ENEMY_HAND branches of Update ease toward.
	/// </summary>
	public void SetTargetHand(Transform target)
	{
		targetHandPosition = target.position;
		targetHandRotation = target.rotation;
	}

	public void ShowFront()
	{
		if(CardBack != null)
		{
			CardBack.gameObject.SetActive(false);
		}
		borderHand.SetActive(true);

		canvas.gameObject.SetActive(true);
	}

	/// <summary>
	/// Needs CardBack and borderHand, so it only works after Initialize.
	/// </summary>
	public void ShowBack()
	{
		CardBack.gameObject.SetActive(true);
		borderHand.gameObject.SetActive(false);
	}

	/// <summary>
	/// Centres the details offset on the hand. With 5 cards, handPos = 4×(-0.08)/2 = -0.16, so
	/// index 0 gives -0.16 and index 4 gives 0.32-0.16 = 0.16.
	/// </summary>
	public void OnHandFocus(int handSize)
	{
		float handPos = ((handSize - 1) * handPadding / 2);
		float relativeHandPosition = (Card.HandIndex * -handPadding) + handPos;
		PR_Core.instance.ShowHandCardDetails(Card, PR_Core.instance.mePlayerPres.player, false, relativeHandPosition);

		if (currentState == PR_CardState.HAND)
		{
			currentState = PR_CardState.HAND_FOCUSED;
		} else if(currentState == PR_CardState.FIELD)
        {
			currentState = PR_CardState.FIELD_DRAGGING;
        }
		
		// The collider stays disabled until OnRemoveFocus re-enables it 0.2s after focus ends.
		collider.enabled = false;

		// Cancelling stops earlier tweens, such as the draw presentation, before the 1.5x pop. The
		// position then jumps one unit above the slot.
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.5f).setEaseOutBack();
		transform.position = targetHandPosition  + new Vector3(0,1,0) + targetHandPositionPadding;
	}

	/// <summary>
	/// HAND_DRAGGING makes Update follow SetTargetDrag; other states pass through unchanged, except
	/// FIELD.
	/// </summary>
	public void OnDragging()
	{
        if (currentState == PR_CardState.HAND_FOCUSED)
        {
			currentState = PR_CardState.HAND_DRAGGING;
        } else if(currentState == PR_CardState.FIELD)
        {
			currentState = PR_CardState.FIELD_DRAGGING;
		}
	}

	/// <summary>
	/// Returns a wait that completes only after the card has settled in its slot and its OnPlay
	/// effect has run.
	/// </summary>
	public PR_Wait OnPlay(PR_Field myField, PR_FieldSlot selector, FieldEvents fieldEvents, int absoluteIndex, int featIndex)
	{
		PR_Wait wait = new PR_Wait();

		
		SetActionLegal(false);
		currentState = PR_CardState.PRESENTING;

		costsContainer.SetActive(false);
		SetActionLegal(false);
		ShowFront();

		// FieldIndex is set before the handlers below are registered, because they match event
		// args against it.
		Card.FieldIndex = absoluteIndex;
		CardBack.gameObject.SetActive(false);

		if (Card.CardType == CardType.CHARACTER)
		{
			transform.SetParent(selector.characterContainer);
			selector.PlayCharacter(this);
			slot = selector;

			fieldEvents.RegisterEvent(GameEvent.CHARACTER_DESTROYED, OnCharacterDestroyed);
			fieldEvents.RegisterEvent(GameEvent.SLOT_TARGETED, OnSlotTargeted);
			fieldEvents.RegisterEvent(GameEvent.ABILITY_TRIGGERED, OnAbilityTriggered);

			if (Card.Giant)
            {
				PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLAY_GIANT);
            } else
            {
				PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLAY_CARD);
            }
			

			//First character for a feat, we reveal the feat and resource production icons
			if (Card.ResourceProduction != null && 
				Card.ResourceProduction.resourceType != ResourceType.CULTURE && 
				Card.ResourceProduction.resourceType != ResourceType.LABOR && 
				myField.featResourcesDisplayed[featIndex] == false)
			{
				myField.DisplayFeatMarkers(featIndex);
			}
		}
		else if (Card.CardType == CardType.BUILDING)
		{
			transform.SetParent(selector.buildingContainer);
			PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLAY_CARD);

			selector.PlayBuilding(this);


			if (Card.ResourceProduction != null && 
				Card.ResourceProduction.resourceType != ResourceType.CULTURE && 
				Card.ResourceProduction.resourceType != ResourceType.LABOR && 
				myField.featResourcesDisplayed[featIndex] == false)
            {
				myField.DisplayFeatMarkers(featIndex);
            }
		}

		slot = selector;

		// Enemy plays first fly to ideaPlayTransform at 4x scale, and the 1.8s delay below lets
		// that showcase finish before the card moves into its slot.
		if(!fieldEvents.isMe)
        {
			LeanTween.cancel(gameObject);
			LeanTween.move(gameObject, PR_Core.instance.ideaPlayTransform.position, 0.6f)
				.setEaseOutCubic();
			LeanTween.rotate(gameObject, PR_Core.instance.ideaPlayTransform.rotation.eulerAngles, 0.6f)
				.setEaseOutCubic();
			LeanTween.scale(gameObject, new Vector3(4, 4, 4), 0.6f)
				.setEaseOutCubic();

		}
		LeanTween.delayedCall(fieldEvents.isMe ? 0 : 1.8f, () =>
		{
			FadeHandAssets();
			borderPlay.SetActive(true);

			LeanTween.cancel(this.gameObject);
			// The card is already parented to the slot container, so moving to local zero places
			// it on the container's origin.
			LeanTween.moveLocal(this.gameObject, Vector3.zero, 0.5f).setEaseOutCubic();
			LeanTween.rotate(this.gameObject, Quaternion.identity.eulerAngles, 0.5f).setEaseOutCubic();
			LeanTween.scale(this.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setEaseOutCubic()
				.setOnComplete(() =>
				{
					// FIELD is entered only after settling, which is when Update's field readout
					// and SetActionLegal's field branch start to apply.
					currentState = PR_CardState.FIELD;
					

					fieldEvents.RegisterEvent(GameEvent.BEGIN_TURN, OnBeginTurn);
					fieldEvents.RegisterEvent(GameEvent.CHARACTER_BUFFED, OnBuffed);

					if(Card.OnPlay != null)
					{
						Card.OnPlay(fieldEvents);
					}

					if (Card.CardType == CardType.CHARACTER)
					{
						if(Card.Giant)
                        {
							PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLACE_GIANT);
                        } else
                        {
							PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLACE_CHARACTER);
                        }
					}
					else
					{
						PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLACE_BUILDING);
					}

					wait.Done();
				});
		});

		return wait;
	}

	/// <summary>
	/// DISCARDED keeps Update from pulling the card back. It flies to ideaPlayTransform at 3x, and
	/// after 0.95s DestroyCard runs; the returned wait completes with DestroyCard's.
	/// </summary>
	public PR_Wait OnIdeaPlay()
	{
		SetActionLegal(false);

		PR_Wait wait = new PR_Wait();

		CardBack.gameObject.SetActive(false);

		ShowFront();
		PR_Audio.Instance.PlaySFXOnce(PR_SFX.PLAY_CARD);

		currentState = PR_CardState.DISCARDED;

		LeanTween.cancel(this.gameObject);
		cardHandActionLegal.gameObject.SetActive(false);
		costsContainer.SetActive(false);

		LeanTween.move(this.gameObject, PR_Core.instance.ideaPlayTransform.position, 0.6f).setEaseOutCubic();
		LeanTween.rotate(this.gameObject, PR_Core.instance.ideaPlayTransform.rotation.eulerAngles, 0.6f).setEaseOutCubic();
		LeanTween.scale(this.gameObject, new Vector3(3, 3, 3), 0.6f).setEaseOutCubic();

		LeanTween.delayedCall(this.gameObject, 0.95f, () =>
		{
			DestroyCard().SetOnDone(() =>
			{
				wait.Done();
			});
		});

		return wait;
	}

	/// <summary>
	/// Returns false with no side effects when there is no activated effect, it is already used
	/// this turn, or its requirements fail. Otherwise it spawns a marker that rises by (0,1,1) and
	/// enters VALIDATING_ACTIVATED_ACTION.
	/// </summary>
	public bool ValidateActivatedAction(FieldEvents events)
    {
		if(Card.OnActivatedEffect == null)
        {
			return false;
        }

		if(Card.EffectUsed)
        {
			return false;
        }

		if(!Card.CheckAbilityRequirements(events))
        {
			return false;
        }

		activatedActionObject = Instantiate(PR_Core.instance.activatedActionPrefab, transform);
		activatedActionObject.transform.position = transform.position;

		LeanTween.move(activatedActionObject, transform.position + new Vector3(0, 1, 1), 0.5f).setEaseOutBack();

		currentState = PR_CardState.VALIDATING_ACTIVATED_ACTION;

		return true;
    }

	/// <summary>
	/// Undoes ValidateActivatedAction; the state always returns to FIELD.
	/// </summary>
	public void ClearValidateActivatedAction()
    {
        if (activatedActionObject != null)
        {
			Destroy(activatedActionObject);
        }

		currentState = PR_CardState.FIELD;
	}

	/// <summary>
	/// Undoes OnHandFocus: HAND_FOCUSED and HAND_DRAGGING return to HAND, FIELD_DRAGGING returns to
	/// FIELD, and cost text colours reset to white.
	/// </summary>
	public void OnRemoveFocus()
	{
		PR_Core.instance.ClearCardDetails();

		if (currentState == PR_CardState.HAND_DRAGGING || currentState == PR_CardState.HAND_FOCUSED)
        {
			currentState = PR_CardState.HAND;
        }
        else if(currentState == PR_CardState.FIELD_DRAGGING)
        {
			currentState = PR_CardState.FIELD;
		}
		LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEaseOutBack();

		LeanTween.delayedCall(0.2f, () =>
		{
			collider.enabled = true;
		});

		cultureCostText.color = Color.white;
		laborCostText.color = Color.white;
	}

	/// <summary>
	/// args must be a boxed int field index. Only the card at that index shows the target effect;
	/// every other card returns Instant.
	/// </summary>
	public PR_Wait OnSlotTargeted(GameMatch match, object args)
    {
		int target = (int)args;

		if (target == Card.FieldIndex)
        {
			return SpawnParticlesTarget();
        }

		return PR_Wait.Instant;
    }

	public PR_Wait OnAbilityTriggered(GameMatch match, object args)
    {
		int target = (int)args;

		if (target == Card.FieldIndex)
        {
			PR_Audio.Instance.PlaySFXOnce(PR_SFX.ACTIVATE_ABILITY);

			return SpawnParticlesAbility();
        }

		return PR_Wait.Instant;
    }

	/// <summary>
	/// Every subscribed card receives this event, but only the card whose FieldIndex equals args
	/// runs OnDestroyed, drops all six of its handlers and returns the DestroyCard wait.
	/// </summary>
	public PR_Wait OnCharacterDestroyed(GameMatch match, object args)
	{
		PR_Wait wait = new PR_Wait();

		int target = (int)args;

		if (target == Card.FieldIndex)
		{
			if(Card.OnDestroyed != null)
            {
				Card.OnDestroyed(match.events);
            }

			SetActionLegal(false);
			currentState = PR_CardState.DISCARDED;

			match.events.UnRegisterEvent(OnBeginTurn);
			match.events.UnRegisterEvent(OnBuffed);
			match.events.UnRegisterEvent(OnCharacterDestroyed);
			match.events.UnRegisterEvent(OnSlotTargeted);
			match.events.UnRegisterEvent(OnAbilityTriggered);
			match.events.UnRegisterEvent(OnCardCostModifiersChanged);

			SpawnParticlesDestroyed();
			PR_Audio.Instance.PlaySFXOnce(PR_SFX.CHARACTER_DESTROYED);

			return DestroyCard();
		}

		return PR_Wait.Instant;
	}

	/// <summary>
	/// Completion is chained to the play-border fade: after 0.8s, tweens on the card are cancelled,
	/// then after another 0.4s the GameObject is destroyed and the wait completes.
	/// </summary>
	public PR_Wait DestroyCard()
	{
		PR_Wait wait = new PR_Wait();

		SetActionLegal(false);
		canvas.SetActive(false);
		activeEffectThumbnail.gameObject.SetActive(false);

		LeanTween.alpha(illustration.gameObject, 0, 0.8f).setEaseInCubic();
		LeanTween.alpha(borderHand, 0, 0.8f).setEaseInCubic();
		if(ideaHat != null)
        {
			LeanTween.alpha(ideaHat, 0, 0.8f).setEaseInCubic();
        }
		if (buildingHat != null)
		{
			LeanTween.alpha(buildingHat, 0, 1.2f).setEaseInCubic();
		}

		LeanTween.alpha(Card.Giant ? borderGiantPlay : borderCharacterPlay, 0, 0.8f).setEaseInCubic()
			.setOnComplete(() =>
			{
				LeanTween.cancel(this.gameObject);
				LeanTween.delayedCall(0.4f, () =>
				{
					Destroy(this.gameObject);
					wait.Done();
				});

			});

		return wait;
	}

	/// <summary>
	/// FieldIndex changes immediately, before the 0.5s slide into the new container finishes, so
	/// events aimed at toIndex match right away.
	/// </summary>
	public PR_Wait MoveCharacter(PR_FieldSlot newSelector, int toIndex)
	{
		PR_Wait wait = new PR_Wait();

		transform.SetParent(newSelector.characterContainer);
		LeanTween.moveLocal(gameObject, Vector3.zero, 0.5f).setEaseOutCubic().setOnComplete(() =>
		{
			wait.Done();
		});
		Card.FieldIndex = toIndex;

		return wait;
	}

	/// <summary>
	/// OnBeginTurn clears this flag and regrows the thumbnail that is shrunk here.
	/// </summary>
	public void SetEffectUsed()
    {
		Card.EffectUsed = true;

		LeanTween.scale(activeEffectThumbnail.gameObject, Vector3.zero, 0.3f).setEaseOutBack();
		SetActionLegal(false);
	}

    #region Events

    /// <summary>
    /// Cards without an activated effect do nothing. The legal highlight is set only when
    /// match.myPlayer.isMe.
    /// </summary>
    public PR_Wait OnBeginTurn(GameMatch match, System.Object args)
    {
		if(Card.OnActivatedEffect != null)
        {
			activeEffectThumbnail.gameObject.SetActive(true);
			LeanTween.scale(activeEffectThumbnail.gameObject, Vector3.one, 0.8f).setEaseOutBack();
			Card.EffectUsed = false;

			if(match.myPlayer.isMe)
            {
				SetActionLegal(Card.CheckAbilityRequirements(match.events));
            }
        }
		return new PR_Wait().Done();
    }

	/// <summary>
	/// args must be a Card, and it is compared by reference with this card's Card.
	/// </summary>
	public PR_Wait OnBuffed(GameMatch match, System.Object args)
	{
		Card card = (Card)args;

		if (card == Card)
		{
			return AnimateResourceProduction();
		}

		return PR_Wait.Instant;
	}

	/// <summary>
	/// Pops the readout from zero to 1.5x in 0.3s and back to 1x in 0.3s, so the wait completes
	/// after about 0.6s.
	/// </summary>
	public PR_Wait AnimateResourceProduction()
	{
		PR_Wait wait = new PR_Wait();

		resourceProductionField.transform.localScale = Vector3.zero;
		
		LeanTween.scale(resourceProductionField.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.3f).setEaseOutSine()
			.setOnComplete(() =>
			{
				LeanTween.scale(resourceProductionField.gameObject, Vector3.one, 0.3f).setEaseInQuart()
				.setOnComplete(() =>
				{
					wait.Done();
				});

			});

		return wait;
	}

	/// <summary>
	/// Loads the prefab from Resources on each call, keeps it for 1s, then destroys it and
	/// completes the wait.
	/// </summary>
	public PR_Wait SpawnParticlesTarget()
    {
		GameObject vfx = Object.Instantiate(Resources.Load<GameObject>("VFX/TargetVFX"), VFXSpawnPoint.position, VFXSpawnPoint.rotation);

		PR_Wait wait = new PR_Wait();
		LeanTween.delayedCall(1, () =>
		{
			Destroy(vfx);
			wait.Done();
		});

		return wait;
	}

	public PR_Wait SpawnParticlesAbility()
	{
		GameObject vfx = Object.Instantiate(Resources.Load<GameObject>("VFX/AbilityActivatedVFX"), VFXSpawnPoint.position, VFXSpawnPoint.rotation);

		PR_Wait wait = new PR_Wait();
		LeanTween.delayedCall(1, () =>
		{
			Destroy(vfx);
			wait.Done();
		});

		return wait;
	}

	/// <summary>
	/// OnCharacterDestroyed ignores this wait, so the effect plays alongside the DestroyCard fade.
	/// </summary>
	public PR_Wait SpawnParticlesDestroyed()
	{
		GameObject vfx = Object.Instantiate(Resources.Load<GameObject>("VFX/CharacterDestroyed"), VFXSpawnPoint.position, VFXSpawnPoint.rotation);

		PR_Wait wait = new PR_Wait();
		LeanTween.delayedCall(1, () =>
		{
			Destroy(vfx);
			wait.Done();
		});

		return wait;
	}

#endregion	
}
