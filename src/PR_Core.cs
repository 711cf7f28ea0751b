/*
 * Runs one match between the local player and an AI opponent, and ties the game data (FieldEvents,
 * GameMatch, Field) to the scene views (PR_Player, PR_Field, PR_Card, PR_Feat). Awake builds both
 * sides and links them. Start wires the views and starts GamePresentation, which deals the opening
 * hands and hands control to EnemyTurn. Turns then alternate: EnemyTurn, EnemyPassTurn, the local
 * player's turn, and MePassTurn. Long actions run as coroutines and return a PR_Wait that callers
 * yield on. SetGamePhase gates player input throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PR_Core : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; other components reach the core through it, so they must not use it
    /// before this Awake has run.
    /// </summary>
    public static PR_Core instance;

    public Transform topDetailsTransform;
    public Transform bottomDetailsTransform;
    public Transform topLeftDetailsTransform;
    public Transform topRightDetailsTransform;
    public Transform topRightFeatDetailsTransform;
    public Transform featSpawnTransform;
    public Transform ideaPlayTransform;
    public Transform discardTransform;

    public GameObject cardPrefab;
    public GameObject activatedActionPrefab;
    public GameObject targetArrowPrefab;

    public PR_Player mePlayerPres;
    public PR_Field myField;

    public PR_Player enemyPlayer;
    public PR_Field enemyField;

    public PR_Card handCardDetails;
    /// <summary>
    /// Detail cards opened by ShowCardDetails; ClearCardDetails destroys them all and empties the
    /// list.
    /// </summary>
    public List<PR_Card> cardDetails = new List<PR_Card>();

    public PR_Feat featDetails;

    public PR_Card selectedCard;

    public PR_FeatSlot featSlot0;
    public PR_FeatSlot featSlot1;
    public PR_FeatSlot featSlot2;

    public Sprite wisdomSprite;
    public Sprite scienceSprite;
    public Sprite artSprite;
    public Sprite cultureSprite;
    public Sprite laborSprite;

    public GameObject FeatPrefab;

    /// <summary>
    /// Three feat slots indexed by FeatSlotIndex; BuyFeat and EnemyTurn both index it with 0 to 2.
    /// </summary>
    public PR_FeatSlot[] featSlots;

    public Text bigMessage;

    /// <summary>
    /// Default only; Awake replaces it with maximum_hand_cards from the vars data file when that
    /// line exists.
    /// </summary>
    public int MaximumHandCards = 7;
    public bool SummoningSickness = true;
    public Color[] cardColors;

    public FieldEvents myEvents;
    public FieldEvents enemyEvents;

    public Center center;

    private AI enemyAI;
    public AI myAI;
    private PlaySequence enemySequence;

    public GamePhase phase;
    public PR_Tutorial tutorial;

    private void Awake()
    {
        // Set before anything else so components that use PR_Core.instance in their own Start find
        // it ready.
        instance = this;

        GameObject.Find("Music").GetComponent<Music>().MusicaMaestro();

        Application.targetFrameRate = 30;

        // Both decks are loaded by name and shuffled before each is wrapped in its own GameMatch.
        Deck deck = DeckLoader.LoadDeck("my-deck");
        Deck enemyDeck = DeckLoader.LoadDeck("enemy-deck");

        deck = deck.ShuffleDeck();
        enemyDeck = enemyDeck.ShuffleDeck();

        WinoFile vars = VelmeDor.GetDataFile("vars");
        WinoLine line;

        // Optional overrides; a present but malformed value makes bool.Parse or int.Parse throw
        // and stops Awake.
        if (vars.FindLine("summoning_sickness", out line))
        {
            SummoningSickness = bool.Parse(line.value);
        }

        if (vars.FindLine("maximum_hand_cards", out line))
        {
            MaximumHandCards = int.Parse(line.value);
        }

        // Both FieldEvents components live on this GameObject; the first argument marks the local
        // side.
        myEvents = gameObject.AddComponent<FieldEvents>();
        myEvents.Initialize(true, new GameMatch(deck, true));

        enemyEvents = gameObject.AddComponent<FieldEvents>();
        enemyEvents.Initialize(false, new GameMatch(enemyDeck, false));
        // The enemy side reads lanes in reverse, matching the 2 - lane mirroring used in
        // PlayCardCoroutine and BuyFeatCoroutine.
        enemyEvents.invertLaneIndex = true;

        // Each side keeps a reference to the other so events and destruction can reach the
        // opposite field.
        myEvents.enemyEvents = enemyEvents;
        enemyEvents.enemyEvents = myEvents;

        // Any production change on either side triggers a sweep of both fields for characters at
        // zero production.
        myEvents.RegisterEvent(GameEvent.PRODUCTION_CHANGED, CheckCharactersAlive);
        enemyEvents.RegisterEvent(GameEvent.PRODUCTION_CHANGED, CheckCharactersAlive);

        featsBought = 0;

        Feats.Initialize();

        center = new Center();

        // Both matches share one Center, which BuyFeatCoroutine updates with newly dealt feats.
        myEvents.match.center = center;
        enemyEvents.match.center = center;

        bigMessage.gameObject.SetActive(false);

        enemyAI = new AI(enemyEvents);
        myAI = new AI(myEvents);
        enemySequence = new PlaySequence();
        enemySequence.Initialize();

        Cards.Initialize();
    }

    // Start is called before the first frame update
    void Start()
    {
        mePlayerPres.Initialize(myEvents.match.myPlayer, myEvents);
        enemyPlayer.Initialize(enemyEvents.match.myPlayer, enemyEvents);
        myField.Initialize(mePlayerPres, myEvents.match.myField, myEvents);
        enemyField.Initialize(enemyPlayer, enemyEvents.match.myField, enemyEvents);

        StartCoroutine(GamePresentation());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator GamePresentation()
    {
        // PRESENTATION disables input while the feat slots fill and the opening hands are dealt.
        SetGamePhase(GamePhase.PRESENTATION);
        // Each slot is filled in turn with feats-bought count 0, and each fill finishes before the
        // next starts.
        yield return featSlots[0].Fill(myEvents, 0);
        yield return featSlots[1].Fill(myEvents, 0);
        yield return featSlots[2].Fill(myEvents, 0);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Without a tutorial the game starts at once; with one, this loop waits until something
        // else sets the phase to GAME_START.
        if (tutorial == null) SetGamePhase(GamePhase.GAME_START);
        while (phase != GamePhase.GAME_START) yield return 0;
        
        // Three cards each, alternating; only the local draw is awaited, so each enemy draw
        // overlaps the local draw that follows it.
        enemyField.DrawCard();
        yield return myField.DrawCard();
        enemyField.DrawCard();
        yield return myField.DrawCard();
        enemyField.DrawCard();
        yield return myField.DrawCard();

        // The enemy always takes the first turn.
        StartCoroutine(EnemyTurn());
    }

    public void ShowHandCardDetails(Card card, Player player, bool isTop = true, float xPadding = 0)
    {
        // A hand card's details go to the top or bottom anchor, and xPadding shifts them sideways;
        // the result is kept in handCardDetails rather than in the cardDetails list.
        Transform parent = isTop ? topDetailsTransform : bottomDetailsTransform;
        

        GameObject cardDetails0 = Instantiate(cardPrefab, parent);
        cardDetails0.transform.localPosition = (Vector3.zero + new Vector3(xPadding, 0, 0));

        handCardDetails = cardDetails0.GetComponent<PR_Card>();

        handCardDetails.InitializeDetails(card, player);  
    }

    public void ShowCardDetails(Card card, Player player, Transform parent)
    {
        GameObject cardDetails0 = Instantiate(cardPrefab, parent);
        cardDetails0.transform.localPosition = Vector3.zero;

        PR_Card det = cardDetails0.GetComponent<PR_Card>();

        det.InitializeDetails(card, player);

        // Tracked so that ClearCardDetails can destroy it later.
        cardDetails.Add(det);
    }

    public void ShowFieldSlotDetails(FieldSlot slot, bool isMe)
    {
        Transform topParent;
        Transform bottomParent;
        Transform topFeatParent = topDetailsTransform;

        // When a slot holds both a character and a structure, the details split across the left
        // and right anchors and a feat uses its own anchor. Otherwise everything shares
        // topDetailsTransform.
        if (slot.character != null && slot.structure != null)
        {
            topParent = topLeftDetailsTransform;
            bottomParent = topRightDetailsTransform;
            topFeatParent = topRightFeatDetailsTransform;
        }
        else
        {
            topParent = topDetailsTransform;
            bottomParent = topDetailsTransform;
        }

        // Selects whose Player the cards are rendered for, based on which side the slot belongs
        // to.
        Player cardsAs = isMe ? instance.mePlayerPres.player : instance.enemyPlayer.player;

        if (slot.character != null)
        {
            ShowCardDetails(slot.character.card, cardsAs, topParent);
        }

        if (slot.structure != null)
        {
            // A structure made from a feat shows feat details instead of card details.
            if (slot.structure.feat != null)
            {
                ShowFeatDetails(slot.structure.feat, topFeatParent);
            }
            else
            {
                ShowCardDetails(slot.structure.card, cardsAs, bottomParent);
            }
            
        }
    }

    public void ShowFeatDetails(Feat feat, Transform parent)
    {
        GameObject featDetails0 = Instantiate(FeatPrefab, parent);
        featDetails0.transform.localPosition = Vector3.zero;

        // Only one feat detail is tracked; a second call replaces the reference, and
        // ClearFeatDetails destroys only the latest.
        featDetails = featDetails0.GetComponent<PR_Feat>();
        featDetails.InitializeDetails(feat);
    }

    public void ClearCardDetails()
    {
        if (handCardDetails != null)
        {
            Destroy(handCardDetails.gameObject);
        }

        foreach (PR_Card det in cardDetails)
        {
            Destroy(det.gameObject);
        }

        cardDetails.Clear();
    }

    public PR_Wait CheckCharactersAlive(GameMatch match, object args)
    {
        // Returned at once and marked Done after both fields have been swept.
        PR_Wait wait = new PR_Wait();
        StartCoroutine(CheckCharactersAliveCoroutine(match, wait));
        return wait;
    }

    private IEnumerator CheckCharactersAliveCoroutine(GameMatch match, PR_Wait wait)
    {
        FieldEvents events = match.events;
        // Visits slot 2 of each lane (8, 5, 2), then slot 1 (7, 4, 1), then slot 0 (6, 3, 0),
        // using the lane*3 + slot layout that PlayCard relies on.
        int[] slotIndexes = new int[9] { 8, 5, 2, 7, 4, 1, 6, 3, 0 };
        for (int i = 0; i < 9; i++)
        {
            int slotIndex = slotIndexes[i];
            Character c = match.myField.slots[slotIndex].character;
            if (c != null)
            {
                if (c.card.ResourceProduction.currentValue <= 0)
                {
                    // Each destruction fully finishes, including its events, before the next slot
                    // is checked.
                    yield return StartCoroutine(DestroyCharacterCoroutine(c.card, events, new PR_Wait()));
                }
            }
            
        }

        // The same sweep runs over the opposing field, which is reached through
        // events.enemyEvents.
        for (int i = 0; i < 9; i++)
        {
            int slotIndex = slotIndexes[i];
            Character c = events.enemyEvents.match.myField.slots[slotIndex].character;
            if (c != null)
            {
                if (c.card.ResourceProduction.currentValue <= 0)
                {
                    yield return StartCoroutine(DestroyCharacterCoroutine(c.card, events.enemyEvents, new PR_Wait()));
                }
            }
            
        }
        wait.Done();
    }

    public void ClearFeatDetails()
    {
        if (featDetails != null)
        {
            Destroy(featDetails.gameObject);
        }
    }

    public PR_Wait<bool> PlayCard(PR_Card card, PR_Player prPlayer, int lane, FieldEvents fieldEvents, PR_Field prField)
    {
        // The result is false when the play is refused at once. Otherwise SetReturn(true) is set,
        // and Done comes when PlayCardCoroutine finishes.
        PR_Wait<bool> wait = new PR_Wait<bool>();
        int absoluteIndex = -1;

        if (card.Card.OnCharacterPlayed != null)
        {
            // This handler is registered even when the play is refused below.
            fieldEvents.RegisterEvent(GameEvent.CHARACTER_PLAYED, card.Card.OnCharacterPlayed);
        }
        if (!prPlayer.HasResources(card.Card))
        {
            return wait.Done(false);
        }
        if (card.Card.CardType == CardType.BUILDING)
        {
            // A value of -1 means the lane has no free slot of the needed kind.
            absoluteIndex = prField.field.GetAvailableStructureIndex(lane);
        }
        else if (card.Card.CardType == CardType.CHARACTER)
        {
            absoluteIndex = prField.field.GetAvailableCharacterIndex(lane);

            // Registered before the placement is known, so a refused play still leaves the handler
            // registered.
            fieldEvents.RegisterEvent(GameEvent.CHARACTER_DESTROYED, card.OnCharacterDestroyed);

            if (absoluteIndex == -1)
            {
                // In a full lane the character at index lane*3 is destroyed, and the new card goes
                // to lane*3 + 2. For example, lane 1 destroys slot 3 and targets slot 5.
                int shiftingTarget = lane * 3;
                PR_Wait destroyWait = DestroyCharacter(prField.field.GetCharacters()[shiftingTarget].card, fieldEvents);
                absoluteIndex = shiftingTarget + 2;
                // The card is marked as presenting and not playable while it waits for the
                // destruction to finish.
                card.SetActionLegal(false);
                card.currentState = PR_CardState.PRESENTING;
                wait.SetReturn(true);

                // The play coroutine starts only after the destruction's wait is Done.
                destroyWait.SetOnDone(() =>
                {
                    StartCoroutine(PlayCardCoroutine(wait, card, prPlayer, lane, fieldEvents, prField, absoluteIndex));
                });

                return wait;
            }
        }

        if (absoluteIndex == -1)
        {
            // A building with no free structure slot, or any other card type, is refused here.
            return wait.Done(false);
        }

        wait.SetReturn(true);
        StartCoroutine(PlayCardCoroutine(wait, card, prPlayer, lane, fieldEvents, prField, absoluteIndex));
        return wait;
    }

    public IEnumerator PlayCardCoroutine(PR_Wait<bool> wait, PR_Card card, PR_Player prPlayer, int lane, FieldEvents fieldEvents, PR_Field prField, int absoluteIndex)
    {
        // Cost is paid before the card leaves the hand and before its play animation.
        prPlayer.PayForCost(card.Card);
        int prLane = lane;

        if (!prPlayer.player.isMe)
        {
            // The enemy's lane is mirrored for presentation, so lane 0 becomes 2 and 2 becomes 0.
            prLane = 2 - prLane;
        }

        prPlayer.hand.RemoveCard(card);
        yield return card.OnPlay(prField, prField.slots[absoluteIndex], fieldEvents, absoluteIndex, prLane);

        // The data model is updated only after the OnPlay animation finishes; the view then places
        // the card according to its type.
        fieldEvents.PlayCard(absoluteIndex, card.Card);

        if (card.Card.CardType == CardType.BUILDING)
        {
            prField.PlayBuilding(card, absoluteIndex);
        }
        else if (card.Card.CardType == CardType.CHARACTER)
        {
            prField.PlayCharacter(card, absoluteIndex);
        }

        // Fires the PRODUCTION_CHANGED event, whose registered CheckCharactersAlive handler can
        // destroy characters on either side.
        fieldEvents.FireEvent(GameEvent.PRODUCTION_CHANGED, null);

        prPlayer.player.cardPlayedThisTurnCounter++;

        wait.Done(true);
    }

    public PR_Wait<bool> PlayIdea(PR_Card card, PR_Player prPlayer, FieldEvents casterEvents, FieldEvents targetEvents, int target = -1)
    {
        PR_Wait<bool> wait = new PR_Wait<bool>();

        if (!prPlayer.HasResources(card.Card))
        {
            return wait.Done(false);
        }

        // The play conditions are checked against the target side's match, not the caster's.
        if (!card.Card.CheckPlayConditions(targetEvents.match, target))
        {
            return wait.Done(false);
        }

        wait.SetReturn(true);

        StartCoroutine(PlayIdeaCoroutine(wait, card, prPlayer, casterEvents, targetEvents, target));

        return wait;
    }

    public IEnumerator PlayIdeaCoroutine(PR_Wait<bool> wait, PR_Card card, PR_Player prPlayer, FieldEvents casterEvents, FieldEvents targetEvents, int target = -1)
    {
        prPlayer.hand.RemoveCard(card);
        // Unlike PlayCardCoroutine, the cost is paid after the idea's presentation.
        yield return card.OnIdeaPlay();
        prPlayer.PayForCost(card.Card);
        card.Card.OnIdeaPlay(targetEvents, target);

        // IDEA_PLAYED fires on the caster's side, and the coroutine waits for its handlers before
        // counting the play.
        PR_Wait ideaPlayed = casterEvents.FireEvent(GameEvent.IDEA_PLAYED, card);

        yield return ideaPlayed;

        prPlayer.player.cardPlayedThisTurnCounter++;

        wait.Done(true);
    }

    public PR_Wait DestroyCharacter(Card card, FieldEvents events)
    {
        PR_Wait wait = new PR_Wait();
        StartCoroutine(DestroyCharacterCoroutine(card, events, wait));
        return wait;
    }

    public IEnumerator DestroyCharacterCoroutine(Card card, FieldEvents events, PR_Wait wait)
    {
        // Order: the owner's CHARACTER_DESTROYED fires first, then the opponent's
        // ENEMY_CHARACTER_DESTROYED, and only then is the character removed from the field, so
        // handlers still see it in place.
        yield return events.FireEventNow(GameEvent.CHARACTER_DESTROYED, card.FieldIndex);
        yield return events.enemyEvents.FireEventNow(GameEvent.ENEMY_CHARACTER_DESTROYED, card.FieldIndex);
        yield return events.match.myField.DestroyCharacter(card.FieldIndex, events);
        wait.Done();
    }

    public PR_Wait BuyFeat(PR_Feat prFeat, PR_Field prField, PR_Field enemyField, FieldEvents events, int targetLane, bool payWithMirrorLane = false, bool showMessages = true)
    {
        PR_Wait wait = new PR_Wait();
        // Returns at once; the caller yields on the wait, which is Done on every exit of the
        // coroutine.
        StartCoroutine(BuyFeatCoroutine(wait, prFeat, prField, enemyField, events, targetLane, payWithMirrorLane, showMessages));
        return wait;
    }

    /// <summary>
    /// Effect prefab spawned at both anchors below when a feat is bought.
    /// </summary>
    public GameObject featAchievedSFX;
    public Transform feathAchieved0;
    public Transform feathAchieved1;

    public IEnumerator BuyFeatCoroutine(PR_Wait wait, PR_Feat prFeat, PR_Field prField, PR_Field prEnemyField, FieldEvents events, int targetLane, bool payWithMirrorLane, bool showMessages)
    {
        // Waits one frame before changing the phase.
        yield return new WaitForEndOfFrame();

        // The previous phase is restored on every exit except the three-feat end of the game.
        GamePhase lastPhase = phase;
        SetGamePhase(GamePhase.PRESENTATION);

        // With payWithMirrorLane the lane is mirrored (2 - targetLane) before a free structure
        // slot is looked up; the enemy buys this way.
        int absoluteIndex = prField.field.GetAvailableStructureIndex(payWithMirrorLane ? 2 - targetLane : targetLane);
        if (absoluteIndex == -1)
        {
            wait.Done();
            prFeat.OnRemoveFocus();
            SetGamePhase(lastPhase);
            yield break;
        }

        int featIndex = prFeat.feat.FeatSlotIndex;

        if (!prField.HasFeatResources(prFeat.feat.Cost, prFeat.feat.FeatSlotIndex, prFeat.feat.RequiredResourceTypes, prFeat.feat))
        {
            // Three exits follow, for no structure slot, too few resources and unmet requirements.
            // Each one drops the feat's focus and marks the wait Done.
            if (showMessages) yield return ShowMessage("Not enough resources!");
            prFeat.OnRemoveFocus();
            wait.Done();
            SetGamePhase(lastPhase);
            yield break;
        }

        if (prFeat.feat.CheckRequirements != null)
        {
            if (!CheckFeatRequirements(prFeat.feat, events))
            {
                // This message is started but not awaited.
                if (showMessages) ShowMessage("Feat requirements not met!");
                prFeat.OnRemoveFocus();
                wait.Done();
                SetGamePhase(lastPhase);
                yield break;
            }
        }

        string message = "Feat Achieved! " + prFeat.feat.FeatName;

        prFeat.featState = PR_FeatState.IN_FIELD;

        PR_Audio.Instance.PlaySFXOnce(PR_SFX.FEAT_ACHIEVED_1);

        if (events.isMe)
        {
            PR_Audio.Instance.PlaySFXOnce(PR_SFX.FEAT_ACHIEVED_0);
        }
        else
        {
            // The local player hears an extra sound, and the enemy's message gets an "Enemy "
            // prefix.
            message = "Enemy " + message;
        }

        GameObject featAchieved0 = Instantiate(featAchievedSFX, feathAchieved0);
        featAchieved0.transform.localPosition = Vector3.zero;

        // Each effect instance is destroyed 1.65 seconds after it spawns.
        Destroy(featAchieved0, 1.65f);

        GameObject featAchieved1 = Instantiate(featAchievedSFX, feathAchieved1);
        featAchieved1.transform.localPosition = Vector3.zero;

        Destroy(featAchieved1, 1.65f);

        // The feat is placed on the field, and the message is shown, before any resources are
        // cleared.
        yield return prFeat.OnPlay(prField.slots[absoluteIndex], events, absoluteIndex);

        yield return ShowMessage(message);

        // Feat resources for this slot index are cleared on both fields, and the enemy's marker
        // grid for it is cleared too.
        events.enemyEvents.match.myField.featResources[featIndex].Clear();
        prField.field.featResources[featIndex].Clear();

        prField.PlayFeat(prFeat, absoluteIndex, featIndex);
        prEnemyField.ClearFeatGrid(featIndex);

        if (prFeat.feat.OnBeginTurn != null)
        {
            // A feat with an OnBeginTurn handler keeps firing it at the start of each of the
            // owner's turns.
            events.RegisterEvent(GameEvent.BEGIN_TURN, prFeat.feat.OnBeginTurn);
        }

        if (prFeat.feat.OnObtain != null)
        {
            prFeat.feat.OnObtain.Invoke(events);
        }

        Player player = prField.prPlayer.player;

        player.FeatsBought++;

        // The third feat for a player ends the game with a victory or defeat screen. The phase is
        // left at PRESENTATION, so input stays disabled.
        if (player.FeatsBought == 3)
        {
            //Show full victory screen
            if (player.isMe)
            {
                PlayerVictory();
            }
            else
            {
                PlayerDefeat();
            }

            wait.Done();
            yield break;
        }
        
        // The count of feats bought across both players goes to Fill, which returns the feat dealt
        // into the emptied slot.
        featsBought++;

        PR_Wait<Feat> featFill = featSlots[prFeat.feat.FeatSlotIndex].Fill(myEvents, featsBought);
        
        yield return featFill;

        prEnemyField.featResourcesDisplayed[prFeat.feat.FeatSlotIndex] = false;
        prField.featResourcesDisplayed[prFeat.feat.FeatSlotIndex] = false;

        // Slot index maps to lane: the local player uses it directly and the enemy mirrors it. For
        // example, slot 0 is lane 0 for the player and lane 2 for the enemy.
        int myLaneIndex = player.isMe ? prFeat.feat.FeatSlotIndex : 2 - prFeat.feat.FeatSlotIndex;
        int enemyLaneIndex = player.isMe ? 2 - prFeat.feat.FeatSlotIndex : prFeat.feat.FeatSlotIndex;

        // Feat markers are shown again only on a side whose matching lane still has a producer of
        // a resource that counts toward feats.
        if (HasCharacterOrBuildingProducingFeatResource(prField.field, myLaneIndex))
        {
            yield return prField.DisplayFeatMarkers(prFeat.feat.FeatSlotIndex);
        }

        if (HasCharacterOrBuildingProducingFeatResource(prEnemyField.field, enemyLaneIndex))
        {
            yield return prEnemyField.DisplayFeatMarkers(prFeat.feat.FeatSlotIndex);
        }
        
        // Center receives the newly dealt feat only after the markers have been updated.
        center.SetFeat(prFeat.feat.FeatSlotIndex, featFill.GetReturn());

        SetGamePhase(lastPhase);
        wait.Done();
    }

    private bool HasCharacterOrBuildingProducingFeatResource(Field field, int laneIndex)
    {
        // Returns true when any character, or any card-backed structure, in the lane produces
        // something other than LABOR or CULTURE. Otherwise it returns false.
        foreach (FieldSlot slot in field.GetSlotsForLane(laneIndex))
        {
            if (slot.character != null)
            {
                if (slot.character.card.ResourceProduction.resourceType != ResourceType.LABOR && slot.character.card.ResourceProduction.resourceType != ResourceType.CULTURE)
                {
                    return true;
                }
            }
            
            // Structures without a card, such as feats, are skipped.
            if (slot.structure != null && slot.structure.card != null)
            {
                if (slot.structure.card.ResourceProduction.resourceType != ResourceType.LABOR && slot.structure.card.ResourceProduction.resourceType != ResourceType.CULTURE)
                {
                    return true;
                }                    
            }                
        }
        Debug.Log("Has not, dont display!");
        return false;
    }

    private bool CheckFeatRequirements(Feat feat, FieldEvents events)
    {
        return feat.CheckRequirements(events);
    }

    public PR_Wait ShowMessage(string message)
    {
        PR_Wait wait = new PR_Wait();
        // Cancels any tween still running on the message, so a new message replaces the old one
        // without being hidden early by the old timer.
        LeanTween.cancel(bigMessage.gameObject);
        bigMessage.color = Color.white;
        bigMessage.transform.localScale = Vector3.zero;
        bigMessage.text = message;
        bigMessage.gameObject.SetActive(true);
        LeanTween.scale(bigMessage.gameObject, Vector3.one, 0.5f).setEaseOutBack();
        // The wait is Done two seconds after the message appears, when it is hidden.
        LeanTween.delayedCall(bigMessage.gameObject, 2.0f, () =>
        {
            bigMessage.gameObject.SetActive(false);
            wait.Done();
        });
        return wait;
    }

    /// <summary>
    /// Shows the text in red for three seconds and returns nothing to wait on.
    /// </summary>
    public void ShowErrorMessage(string message)
    {
        bigMessage.transform.localScale = Vector3.zero;
        bigMessage.text = message;
        bigMessage.color = Color.red;
        bigMessage.gameObject.SetActive(true);
        LeanTween.scale(bigMessage.gameObject, Vector3.one, 0.5f).setEaseOutBack();
        LeanTween.delayedCall(bigMessage.gameObject, 3.0f, () =>
        {
            bigMessage.gameObject.SetActive(false);
        });
    }

    public IEnumerator MePassTurn()
    {
        // End-of-turn order for the local player: purge fleeting effects on the field, add card
        // feat resources, fire END_TURN, purge the player's fleeting effects, then fire the
        // enemy's BEGIN_TURN.
        SetGamePhase(GamePhase.PRESENTATION);
        yield return myField.PurgeFleeting();
        yield return myField.AddAllCardFeatResources(false);
        yield return myEvents.FireEvent(GameEvent.END_TURN, null);
        mePlayerPres.PurgeFleeting();
        yield return enemyEvents.FireEvent(GameEvent.BEGIN_TURN, null);
        StartCoroutine(EnemyTurn());
    }

    public IEnumerator EnemyPassTurn()
    {
        yield return enemyEvents.FireEvent(GameEvent.END_TURN, null);
        enemyPlayer.PurgeFleeting();

        Audio.PlaySFXOnce(PR_SFX.YOUR_TURN);
        
        yield return ShowMessage("Your Turn");
        yield return new WaitForEndOfFrame();
        while (this.phase == GamePhase.TUTORIAL) yield return 0;
        
        yield return StartCoroutine(mePlayerPres.IncrementTurnResources());
        // BEGIN_TURN is fired without waiting, then the turn is reset in the views. MY_TURN is set
        // last, which enables input.
        myEvents.FireEvent(GameEvent.BEGIN_TURN, null);
        myField.StartTurn();
        EndTurn.StartTurn();
        SetGamePhase(GamePhase.MY_TURN);
    }

    public PR_Audio Audio;
    public PR_EndTurn EndTurn;

    public IEnumerator EnemyTurn()
    {
        SetGamePhase(GamePhase.ENEMY_TURN);

        yield return StartCoroutine(enemyPlayer.IncrementTurnResources());

        yield return ShowMessage("Enemy Turn");

        enemyField.StartTurn();
        // Here the field resets before BEGIN_TURN fires, which is the reverse of the player's
        // order.
        enemyEvents.FireEvent(GameEvent.BEGIN_TURN, null);

        //N plays
        for (int i = 0; i < 3; i++)
        {
            // At most three plays are made. A null play uses up one of the three; STOP_PLAYING
            // ends the loop early.
            Play play = enemyAI.EnemyProcessPlay();

            if (play != null)
            {
                if (play.playType == PlayType.STOP_PLAYING)
                {
                    break;
                }

                yield return ExecutePlay(play, enemyEvents);
                yield return new WaitForSeconds(1.5f);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            // The enemy tries every feat slot with the mirrored lane and no messages. Failed
            // attempts return quietly.
            yield return BuyFeat(featSlots[i].prFeat, enemyField, myField, enemyEvents, i, true, false);
        }

        yield return enemyField.PurgeFleeting();
        // The argument true here contrasts with false in MePassTurn.
        yield return enemyField.AddAllCardFeatResources(true);

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(EnemyPassTurn());

    }

    public PR_Wait<bool> ExecutePlay(Play play, FieldEvents events)
    {
        // The acting side's views are chosen from the isMe flag of the events' own player.
        PR_Player prPlayer = events.match.myPlayer.isMe ? mePlayerPres : enemyPlayer;
        PR_Field prField = events.match.myPlayer.isMe ? myField : enemyField;
        
        if (play.card == null)
        {
            // When only a hand position is given, the card is resolved from the hand data. Its
            // HandIndex then selects the matching PR_Card view.
            play.card = prPlayer.hand.hand.cards[play.handPosition];
        }

        PR_Card card = prPlayer.hand.cardsInHand[play.card.HandIndex];

        if (play.playType == PlayType.PLAY_CHARACTER || play.playType == PlayType.PLAY_BUILDING)
        {
            return PlayCard(card, prPlayer, play.target, events, prField);
        }
        else if (play.playType == PlayType.PLAY_IDEA)
        {
            // Ideas with TARGETS_ENEMY are checked and resolved against the opposing events, and
            // all other ideas against the caster's own.
            FieldEvents targetEvents = play.card.Attributes.Contains(CardAttribute.TARGETS_ENEMY) ? events.enemyEvents : events;
            return PlayIdea(card, prPlayer, events, targetEvents, play.target);
        }

        // Any other play type returns a wait that is already Done with false.
        return new PR_Wait<bool>().Done(false);
    }

    public Sprite GetSpriteForResource(ResourceType resourceType)
    {
        switch (resourceType)
        {
            case ResourceType.ART:
                return artSprite;
            case ResourceType.SCIENCE:
                return scienceSprite;
            case ResourceType.WISDOM:
                return wisdomSprite;
            case ResourceType.LABOR:
                return laborSprite;
            case ResourceType.CULTURE:
                return cultureSprite;
        }

        // Returns null for a resource type that has no sprite assigned.
        return null;
    }

    public void PlayerVictory()
    {
        GameObject.Instantiate(Resources.Load("UI/VictoryScreen"));
    }

    public void PlayerDefeat()
    {
        GameObject.Instantiate(Resources.Load("UI/DefeatScreen"));
    }

    /// <summary>
    /// Increases only on feat purchases that do not end the game, and is passed to Fill when a slot
    /// is refilled.
    /// </summary>
    private int featsBought = 0;
    
    public void SetGamePhase(GamePhase phase)
    {
        this.phase = phase;

        // Input is enabled only in MY_TURN; every other phase disables it.
        if (phase != GamePhase.MY_TURN)
        {
            gameInput.CurrentInputState = InputState.DISABLED;
        }
        else
        {
            gameInput.CurrentInputState = InputState.IDLE;
        }
    }

    public GameInput gameInput;
}
