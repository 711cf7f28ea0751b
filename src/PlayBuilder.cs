/*
 * Scores the current player's possible card plays for the computer opponent through a chain of
 * steps over one shared list. GenerateAllPlays must run first, because it creates the list that
 * every other step reads. It adds one Play per hand card and target, starting from the card's own
 * AI bias. FilterByCost and EvaluateTarget remove plays, while the evaluate steps raise or lower
 * bias through ModifyBias, which also logs each reason for GetReport. GetTopPlay or
 * GetTopPlayRandom then picks among the highest-biased plays, and GetPlayableCards returns the
 * distinct cards and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayBuilder
{
    /// <summary>
    /// Recreated by GenerateAllPlays; every other step reads it and some remove from it.
    /// </summary>
    List<Play> currentPlayList;

    FieldEvents events;
    Field myField;
    Player myPlayer;

    /// <summary>
    /// Both the field and the player come from the match the events belong to, so plays are built
    /// for that side.
    /// </summary>
    public PlayBuilder(FieldEvents events)
    {
        this.events = events;
        this.myField = events.match.myField;
        this.myPlayer = events.match.myPlayer;
    }
    public PlayBuilder EvaluateGiantAndCustomBias()
    {
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];
            // A card's custom bias hook, when present, adds its result directly without a logged
            // reason, while Giant cards gain +1 with a reason.
            if(play.card.AI.GetBiasAdjustment != null)
            {
                play.bias += play.card.AI.GetBiasAdjustment(events, play);
            }
            if (play.card.Giant)
            {
                ModifyBias(play, 1, "Is Giant");
            }
        }
        return this;
    }
    public PlayBuilder GenerateAllPlays()
    {
        currentPlayList = new List<Play>();
        //Generate all blind plays.
        List<Card> hand = myPlayer.hand.cards;
        for (int i = 0; i < hand.Count; i++)
        {
            Card card = hand[i];
            if(card.CardType == CardType.BUILDING)
            {
                // Buildings and characters get one play per lane, targets 0 to 2.
                for (int j = 0; j < 3; j++)
                {
                    AddNewPlay(card, j, PlayType.PLAY_BUILDING);
                }
            }
            else if(card.CardType == CardType.CHARACTER)
            {
                for (int j = 0; j < 3; j++)
                {
                    AddNewPlay(card, j, PlayType.PLAY_CHARACTER);
                }
            }
            else if(card.CardType == CardType.IDEA)
            {
                // Global ideas get a single play with target -1. Slot-targeted ideas get targets 0
                // to 8, and lane-targeted ideas get targets 0 to 2.
                if(card.PlayMode == PlayMode.GLOBAL)
                {
                    AddNewPlay(card, -1, PlayType.PLAY_IDEA);
                }
                else if(card.PlayMode == PlayMode.TARGET_FIELD_SLOT)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        AddNewPlay(card, k, PlayType.PLAY_IDEA);
                    }
                }
                else if(card.PlayMode == PlayMode.TARGET_LANE)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        AddNewPlay(card, k, PlayType.PLAY_IDEA);
                    }
                }
            }
        }
        return this;
    }
    public PlayBuilder FilterByCost()
    {
        int culture = myPlayer.Culture.Value;
        int labor = myPlayer.Labor.Value;

        List<Play> playsToRemove = new List<Play>();

        for (int i = 0; i < currentPlayList.Count; i++)
        {
            var play = currentPlayList[i];
            // Removal is deferred to a second pass so the list isn't changed while it is being
            // indexed.
            if (!myPlayer.HasResources(play.card.CultureCost, play.card.LaborCost))
            {
                playsToRemove.Add(play);
            }
        }

        foreach (var play in playsToRemove)
        {
            currentPlayList.Remove(play);
        }

        return this;
    }
    public PlayBuilder EvaluateProduction()
    {
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];
            CardResource resource = play.card.ResourceProduction;
            if (resource != null)
            {
                if (resource.resourceType == ResourceType.CULTURE)
                {
                    // A culture producer gains +1 when culture production isn't ahead of labor,
                    // including when they're equal. The labor branch mirrors this.
                    if (myPlayer.CultureProduction <= myPlayer.LaborProduction)
                    {
                        ModifyBias(play, 1, "Culture producer.");
                    }
                }
                else if (resource.resourceType == ResourceType.LABOR)
                {
                    if (myPlayer.LaborProduction <= myPlayer.CultureProduction)
                    {
                        ModifyBias(play, 1, "Labor producer.");
                    }
                }
                else
                {
                    // Other resource types are scored against the feat in the target lane. For
                    // example, if the feat needs only science and one character in the lane
                    // already makes science, a science producer gets 3 + 1 - 1 = +3, and another
                    // -1 if that feat already holds science.
                    Feat feat = events.match.center.GetFeat(play.target, myPlayer.isMe);
                    int opponentLane = play.target;
                    if (!myPlayer.isMe)
                    {
                        // The lane index is mirrored for the non-local player before it indexes
                        // featResources.
                        opponentLane = 2 - opponentLane;
                    }
                    for (int x = 0; x < feat.RequiredResourceTypes.Length; x++)
                    {
                        if (feat.RequiredResourceTypes[x] == resource.resourceType)
                        {
                            FieldSlot[] laneSlots = myField.GetSlotsForLane(play.target);
                            ModifyBias(play, 3, "Produces feat resource.");
                            if (feat.RequiredResourceTypes.Length == 1)
                            {
                                ModifyBias(play, 1, "Feat is single colored.");
                            }
                            // The -1 applies once per slot in the lane, for each character or
                            // building there that makes the same resource, so a lane of three
                            // matching producers costs up to -6.
                            for (int j = 0; j < laneSlots.Length; j++)
                            {
                                var slot = laneSlots[j];
                                if (slot.character != null && slot.character.card.ResourceProduction != null && slot.character.card.ResourceProduction.resourceType == resource.resourceType)
                                {
                                    ModifyBias(play, -1, "Other character already produces resource.");
                                }
                                if (slot.structure != null && slot.structure.card != null && slot.structure.card.ResourceProduction != null && slot.structure.card.ResourceProduction.resourceType == resource.resourceType)
                                {
                                    ModifyBias(play, -1, "Other building already produces resource.");
                                }    
                            }
                            if (myField.featResources[opponentLane].HasResourceOfType(resource.resourceType)){
                                ModifyBias(play, -1, "Feat already has resources of this type.");
                            }
                        }
                    }
                }
            }
        }
        return this;
    }
    public PlayBuilder EvaluateCharactersOnBuildings()
    {
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];

            //Play Character on structure
            if(play.card.CardType == CardType.CHARACTER)
            {
                // The character lands in the lane's first free character index. When none is free,
                // the last slot of the lane, index target*3 + 2, is used instead, so the structure
                // under it is still judged.
                int firstAvailableCharacter = myField.GetAvailableCharacterIndex(play.target);

                if(firstAvailableCharacter == - 1)
                {
                    //There are not free spaces in this lange for characters so all characters would get sent to the opponent..
                    firstAvailableCharacter = play.target * 3 + 2; //So we end up on top of the last character.
                }

                Structure structure = myField.GetStructures()[firstAvailableCharacter];
                if(structure != null && structure.card != null)
                {
                    // Occupied or resident buildings reward any character. Match buildings reward
                    // only a character of the same Identity and give -1 otherwise.
                    if (structure.card.Attributes.Contains(CardAttribute.OCCUPIED) || structure.card.Attributes.Contains(CardAttribute.RESIDENT))
                    {
                        ModifyBias(play, 1, "On top of occupied or resident Building.");
                    }
                    else if (structure.card.Attributes.Contains(CardAttribute.MATCH))
                    {
                        if (play.card.Identity == structure.card.Identity)
                        {
                            ModifyBias(play, 1, "On top of matching Building.");
                        }
                        else
                        {
                            ModifyBias(play, -1, "On top of not matching building.");
                        }
                    }
                }
            }
            if(play.card.CardType == CardType.BUILDING)
            {
                // Mirrors the character case: it finds the structure slot, falling back to lane*3
                // + 2, and judges the character already standing there.
                int firstAvailableStructure = myField.GetAvailableStructureIndex(play.target);

                if (firstAvailableStructure == -1)
                {
                    //There are not free spaces in this lange for characters so all characters would get sent to the opponent..
                    firstAvailableStructure = play.target * 3 + 2; //So we end up on top of the last character.
                }

                Character character = myField.GetCharacters()[firstAvailableStructure];
                if (character != null)
                {
                    if (play.card.Attributes.Contains(CardAttribute.OCCUPIED) || play.card.Attributes.Contains(CardAttribute.RESIDENT))
                    {
                        ModifyBias(play, 1, "Building (resident or occupied) played under character.");
                    }
                    else if (play.card.Attributes.Contains(CardAttribute.MATCH))
                    {
                        if (character.card.Identity == play.card.Identity)
                        {
                            ModifyBias(play, 1, "Building played under matching character.");
                        }
                        else
                        {
                            ModifyBias(play, -1, "Building not under matching character.");
                        }
                    }
                }
            }
        }
        return this;
    }
    public PlayBuilder EvaluateTarget()
    {
        //We look for alignment on lanes or slots.
        List<Play> playsToRemove = new List<Play>();
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];
            if (play.playType == PlayType.PLAY_BUILDING)
            {
                // A building with no free structure slot in its lane is dropped outright, while a
                // character on a full lane is only penalised.
                if (myField.GetAvailableStructureIndex(play.target) == -1)
                {
                    playsToRemove.Add(play);
                }
            }
            else if (play.playType == PlayType.PLAY_CHARACTER)
            {
                if (myField.GetAvailableCharacterIndex(play.target) == -1)
                {
                    ModifyBias(play, -2, "Playing this character destroys a character (full lane)");
                }
            }
            else if (play.playType == PlayType.PLAY_IDEA)
            {
                if (play.card.PlayMode == PlayMode.TARGET_LANE)
                {
                    if (play.card.AI.IsHarmful)
                    {
                        // Harmful lane ideas need an opposing character in the mirrored lane (2 -
                        // target). Helpful ones need one of our own characters in the target lane.
                        bool hasOpponentCharacters = events.enemyEvents.match.myField.HasCharactersInLane(2 - play.target);
                        if (!hasOpponentCharacters)
                        {
                            playsToRemove.Add(play);
                        }
                    }
                    else
                    {
                        if (!events.match.myField.HasCharactersInLane(play.target))
                        {
                            playsToRemove.Add(play);
                        }
                    }
                }
                else if (play.card.PlayMode == PlayMode.TARGET_FIELD_SLOT)
                {
                    if (play.card.AI.IsHarmful)
                    {
                        // Slot-targeted ideas are checked against the same slot index on whichever
                        // field the effect lands on.
                        bool hasOpponentCharactersInSlot = events.enemyEvents.match.myField.HasCharacterInSlot(play.target);
                        if (!hasOpponentCharactersInSlot)
                        {
                            playsToRemove.Add(play);
                        }
                    }
                    else
                    {
                        if (!events.match.myField.HasCharacterInSlot(play.target))
                        {
                            playsToRemove.Add(play);
                        }
                    }
                }
            }
        }

        foreach (var play in playsToRemove)
        {
            currentPlayList.Remove(play);
        }
        return this;
    }
    public PlayBuilder AddEmptyPlay()
    {
        Play emptyPlay = new Play();
        // The stop play starts at -100 and can gain at most +5 from the checks below. For example,
        // with 2 resources and 2 cards in hand it reaches -100 + 1 + 1 + 1 + 2 = -95.
        emptyPlay.bias = -100;
        emptyPlay.playType = PlayType.STOP_PLAYING;
        emptyPlay.biasInformation = new System.Text.StringBuilder();

        if(myPlayer.Labor.Value+ myPlayer.Culture.Value < 5)
        {
            ModifyBias(emptyPlay, 1, "Less than 5 base resources");
        }
        if (myPlayer.Labor.Value + myPlayer.Culture.Value < 3)
        {
            ModifyBias(emptyPlay, 1, "Less than 3 base resources");
        }
        if (myPlayer.hand.cards.Count < 5)
        {
            ModifyBias(emptyPlay, 1, "Less than 5 cards in hand");
        }
        if (myPlayer.hand.cards.Count < 3)
        {
            ModifyBias(emptyPlay, 2, "Less than 3 cards in hand");
        }

        currentPlayList.Add(emptyPlay);
        return this;
    }
    public string GetReport()
    {
        System.Text.StringBuilder resultB = new System.Text.StringBuilder();
        resultB.AppendLine("<b>AI REPORT</b>");
        resultB.AppendLine("<b>Name</b>\t\t<b>Target</b>\t<b>Bias</b>");
        foreach (Play play in currentPlayList)
        {
            // The stop play has no card, so it is listed under its play type.
            resultB.AppendLine((play.card != null ? play.card.CardName : play.playType.ToString()) + "\t" + play.target + "\t" + play.bias);
            resultB.AppendLine(play.biasInformation.ToString());
        }
        return resultB.ToString();
    }
    public Play GetTopPlayRandom(int heuristic)
    {
        List<Play> possiblePlays = new List<Play>();
        // Each round takes the current top play out of the list, so up to heuristic distinct plays
        // are gathered, and one is chosen at random. The removals persist in currentPlayList.
        for (int i = 0; i < heuristic; i++)
        {
            Play play = GetTopPlay();
            if (play != null)
            {
                possiblePlays.Add(play);
                currentPlayList.Remove(play);
            }
        }
        if (possiblePlays.Count == 0)
        {
            return null;
        }
        else
        {
            int randomIndex = UnityEngine.Random.Range(0, possiblePlays.Count);
            return possiblePlays[randomIndex];
        }
    }
    public Play GetTopPlay()
    {
        // The threshold starts at 1, so a play needs bias of at least 1 to be picked. If every
        // bias is below 1, no play matches and null is returned.
        int max = 1;
        List<Play> topPlays = new List<Play>();
        
        Play selected = null;
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];
            if(play.bias > max)
            {
                max = play.bias;
            }
        }
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            Play play = currentPlayList[i];
            if (play.bias == max)
            {
                topPlays.Add(play);
            }
        }

        if (topPlays.Count >= 1)
        {
            // Ties at the top bias are broken with UnityEngine.Random, so a seeded run picks the
            // same play.
            int randomIndex = UnityEngine.Random.Range(0, topPlays.Count);
            selected = topPlays[randomIndex];
        }

        return selected;
    }

    public List<Card> GetPlayableCards()
    {
        List<Card> playableCards = new List<Card>();
        for (int i = 0; i < currentPlayList.Count; i++)
        {
            // Keeps each card once even when it has several target plays.
            if (!playableCards.Contains(currentPlayList[i].card))
            {
                playableCards.Add(currentPlayList[i].card);
            }
        }
        // Clearing the list ends the pass; another GenerateAllPlays is needed before any other
        // step.
        currentPlayList.Clear();
        return playableCards;
    }
    #region Helpful_functions
    private Play AddNewPlay(Card card, int target, PlayType type)
    {
        Play play = new Play
        {
            card = card,
            playType = type,
            target = target,
            bias = card.AI.Bias,
            biasInformation = new System.Text.StringBuilder()
        };
        currentPlayList.Add(play);
        return play;
    }
    public static void ModifyBias(Play play, int adjustment, string reason)
    {
        play.bias += adjustment;
        // Each adjustment is logged as a tab-indented "[n] reason" line, and GetReport prints
        // these under the play.
        play.biasInformation.AppendLine("\t[" + adjustment + "] " + reason);
    }
    #endregion
}

public class Play
{
    public Card card;
    public int handPosition;
    public int target;
    public PlayType playType;
    public System.Text.StringBuilder biasInformation;
    public int bias;
}
