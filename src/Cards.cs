/*
 * Builds each playable card from a hard-coded integer index and lets a data file override its
 * numbers. GenerateCard turns an index into a new Card: it sets costs, output, text and
 * attributes, and attaches effect delegates that capture that Card instance. OverrideCardData then
 * replaces the costs, output and description with values from the "cards" data file. Initialize
 * walks the indices from 0 until GenerateCard returns null and records each card Id against its
 * index, so GetCardById can build a fresh copy by Id. Initialize must run first, because
 * OverrideCardData reads the file that Initialize loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cards {
    private static int nextMock = 0;
    private static int nextEnemyMock = 0;
    private static int[] cardOrder = new int[] { 16, 17, 6, 0, 1, 8, 5, 11, 15, 7, 9, 10 };
    private static int[] enemyCardOrder = new int[] { 0, 1, 2, 4, 14, 13, 9, 10, 11 };

    /// <summary>
    /// Loaded once by Initialize and read by OverrideCardData for every generated card. Each card's
    /// group is looked up by the card's Id, so an Id and its group name must match exactly.
    /// </summary>
    private static WinoFile cardsConfigurationFile;

    /// <summary>
    /// Maps a card Id to the GenerateCard index that produces it. Initialize fills it with
    /// Dictionary.Add, which throws on a duplicate key, so every branch of GenerateCard must use a
    /// distinct Id.
    /// </summary>
    private static Dictionary<string, int> cards = new Dictionary<string, int>();

    /// <summary>
    /// Rich-text explanations of the keywords used in card descriptions; the &lt;b&gt; tags are
    /// Unity rich-text markup, matching the bold keywords in the Description strings below.
    /// </summary>
    public static string[] keywordDescription = {
        "<b>Fleeting:</b> Resource is lost at the end of the turn.",
        "<b>Match:</b> Get a bonus if both cards are the same color.",
        "<b>Occupied:</b> Building gets a bonus while occupied.",
        "<b>Play:</b> Does something when you play it.",
        "<b>Resident:</b> Characters get a bonus while in this building.",
        "<b>-X:</b> This character loses X value to cast.",
        "<b>X Resource:</b> Spend X of a resource to cast.",
        ""
    };
    private static int index = 0;
    /// <summary>
    /// Makes Initialize run only once. A second pass would reload the file and call cards.Add with
    /// Ids already present, which throws.
    /// </summary>
    private static bool initialized = false;
    /// <summary>
    /// Fills the Id table by building every card once. As a side effect, any card missing from the
    /// configuration file logs its warning or error at this point rather than later during play.
    /// </summary>
    public static void Initialize() {
        if (initialized) return;
        cardsConfigurationFile = VelmeDor.GetDataFile("cards");
        Card card;
        int i = 0;
        // Stops at the first index with no branch in GenerateCard, so indices must stay contiguous
        // from 0; a gap would hide every card after it. With branches 0 to 28 the loop records 29
        // entries.
        while ((card = GenerateCard(i)) != null) {
            cards.Add(card.Id, i);
            i++;
        }



        initialized = true;
    }

    /// <summary>
    /// Returns a new Card on every call, never a shared instance, so effect state and field
    /// position belong to that copy alone. An unknown Id logs an error and returns null, so callers
    /// must handle null.
    /// </summary>
    public static Card GetCardById(string id) {
        // This local shadows the static field of the same name.
        int index = -1;
        if (cards.TryGetValue(id, out index)) {
            return GenerateCard(index);
        } else {
            Debug.LogError("no card for id: " + id);
        }

        return null;
    }

    /// <summary>
    /// Each call allocates a new Card, and every delegate below closes over that local, so an
    /// effect reads the FieldIndex, OwnedEffect and production of its own copy at the time it runs.
    /// Field slots are numbered 0 to 8, and FieldIndex / 3 gives the lane, so slots 0–2 form lane
    /// 0, 3–5 lane 1 and 6–8 lane 2. An index with no branch returns null, which is how Initialize
    /// finds the end.
    /// </summary>
    public static Card GenerateCard(int cardIndex) {
        Card card = new Card();


        // Default AI bias for every card, set before the branch so a card-specific value can
        // replace it.
        card.AI.Bias = 1;
        if (cardIndex == 0) {
            card.Id = "curie-the-pioneer";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 2,
            };
            card.CardName = "Curie, the Pioneer";
            card.Description = "<b>-1:</b> Give +1 to adjacent characters.";
            card.Identity = Element.SCIENCE;
            card.Giant = true;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.MINUS_X
            };

            // A MINUS_X ability: each use spends 1 of this card's own current production, then
            // buffs the characters next to it. It returns false, and changes nothing, once that
            // production has reached 0.
            card.OnActivatedEffect = (FieldEvents events) => {
                if (card.ResourceProduction.currentValue == 0) {
                    PR_Core.instance.ShowMessage("Marie has no power left");
                    return false;
                }

                // The characters array is indexed by FieldIndex, so characters[target] is the
                // occupant of slot target, or null if the slot is empty.
                var characters = events.match.myField.GetCharacters();

                // The cost is paid before any buff, so it is spent even when every neighbouring
                // slot is empty.
                card.ResourceProduction.currentValue--;

                // Neighbours at ±3 are the same position in the previous or next lane, and
                // neighbours at ±1 sit in the same lane. For centre 4 the targets are 1, 7, 3 and
                // 5; for centre 0 only 3 and 1 pass the bounds checks.
                int centerIndex = card.FieldIndex;

                // left
                if (centerIndex - 3 >= 0) {
                    int target = centerIndex - 3;
                    if (characters[target] != null) {
                        // The target slot is announced before the buff is applied, so listeners
                        // react in slot order.
                        events.FireEventNow(GameEvent.SLOT_TARGETED, target);
                        var targetCard = characters[target].card;
                        var buff = new BuffEffect();
                        buff.value = 1;
                        // The buff is stored in the target's AppliedEffects and then applied,
                        // which links it to the target card.
                        targetCard.AppliedEffects.Add(buff);
                        buff.Apply(targetCard, events);
                    }
                }

                // right
                if (centerIndex + 3 < 9) {
                    int target = centerIndex + 3;
                    if (characters[target] != null) {
                        events.FireEventNow(GameEvent.SLOT_TARGETED, target);
                        var targetCard = characters[target].card;
                        var buff = new BuffEffect();
                        buff.value = 1;
                        targetCard.AppliedEffects.Add(buff);
                        buff.Apply(targetCard, events);
                    }
                }

                // top
                int row = centerIndex / 3;
                // col is the position within the lane (0 to 2). Its bounds checks stop ±1 from
                // reaching into the neighbouring lane: slot 2 has no +1 neighbour and slot 3 has
                // no −1 neighbour.
                int col = centerIndex % 3;

                if (col - 1 >= 0) {
                    int target = centerIndex - 1;
                    if (characters[target] != null) {
                        events.FireEventNow(GameEvent.SLOT_TARGETED, target);
                        var targetCard = characters[target].card;
                        var buff = new BuffEffect();
                        buff.value = 1;
                        targetCard.AppliedEffects.Add(buff);
                        buff.Apply(targetCard, events);
                    }

                }
                // bottom
                if (col + 1 <= 2) {

                    int target = centerIndex + 1;
                    if (characters[target] != null) {
                        events.FireEventNow(GameEvent.SLOT_TARGETED, target);
                        var targetCard = characters[target].card;
                        var buff = new BuffEffect();
                        buff.value = 1;
                        targetCard.AppliedEffects.Add(buff);
                        buff.Apply(targetCard, events);
                    }
                }


                return true;
            };

            // Always reports the ability as usable. The real check, production above 0, happens
            // inside OnActivatedEffect, which shows a message and returns false when it fails.
            card.CheckAbilityRequirements = (FieldEvents events) => {
                return true;
            };

            card.Initialize();

        } else if (cardIndex == 1) {
            card.Id = "vast-library";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 1;
            card.LaborCost = 1;
            card.CardName = "Vast Library";
            card.Description = "<b>Resident:</b> +1";
            card.ResourceProduction = new() {
                resourceType = ResourceType.CULTURE,
                baseValue = 1,
            };
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.RESIDENT
            };
            card.Identity = Element.CULTURE;

            // Resident building: the +1 goes to the character in the same slot, not to the
            // building. The same BuffEffect instance is reused as the occupant changes.
            card.OnPlay = (FieldEvents events) => {
                card.OwnedEffect = new BuffEffect() {
                    value = 1
                };

                // apply to card on field
                if (events.match.myField.GetCharacters()[card.FieldIndex] != null) {
                    var c = events.match.myField.GetCharacters()[card.FieldIndex];
                    card.OwnedEffect.Apply(c.card, events);
                }

                // Keeps the buff on whoever occupies the slot. A character leaving removes it, and
                // a character arriving receives it. When a move starts and ends on this slot,
                // Remove runs first and Apply follows.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    if (c.toFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Apply(c.movedCard, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // Covers a character played directly into this building's slot after the building is
            // already there.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    card.OwnedEffect.Apply(card_played_args.playedCard, match.events);
                }

                return PR_Wait.Instant;
            };
            card.Initialize();

        } else if (cardIndex == 2) {
            card.Id = "learned-librarian";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.Description = "";
            card.CardName = "Learned Librarian";
            card.ResourceProduction = new() {
                resourceType = ResourceType.CULTURE,
                baseValue = 1,
            };
            card.Identity = Element.CULTURE;
            card.Initialize();

        } else if (cardIndex == 3) {
            card.Id = "patient-pythia";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.Description = "<b>1 Wisdom:</b> 1 Culture.";
            card.CardName = "Patient Pythia";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 2,
            };
            card.Identity = Element.WISDOM;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.RESOURCE_X
            };
            // Converts 1 Wisdom from this card's lane pool into 1 Culture for the player. Lane
            // resources live in featResources, indexed by FieldIndex / 3.
            card.OnActivatedEffect = (FieldEvents events) => {

                int lane = card.FieldIndex / 3;
                if (events.match.myField.featResources[lane].wisdom.Value < 1) {
                    PR_Core.instance.ShowMessage("You're missing Wisdom!");

                    return false;
                }

                // The lane pool is reduced before the event fires, so listeners see the new
                // amount.
                events.match.myField.featResources[lane].wisdom -= 1;
                events.FireEvent(GameEvent.FEAT_RESOURCES_CHANGED, null);
                events.match.myPlayer.Culture += 1;

                return true;
            };

            // Mirrors the guard in OnActivatedEffect, so the ability is offered only when it would
            // succeed.
            card.CheckAbilityRequirements = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                return events.match.myField.featResources[lane].wisdom.Value >= 1;
            };
            card.Initialize();
        } else if (cardIndex == 4) {
            card.Id = "pristine-poetess";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.Description = "<b>1 Art:</b> 1 Culture.";
            card.CardName = "Pristine Poetess";
            card.ResourceProduction = new() {
                resourceType = ResourceType.ART,
                baseValue = 1,
            };
            card.Identity = Element.ART;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.RESOURCE_X
            };

            // Like Patient Pythia but spends Art. It fires BASE_RESOURCES_CHANGED as well, because
            // the player's Culture also changes.
            card.OnActivatedEffect = (FieldEvents events) => {

                int lane = card.FieldIndex / 3;
                if (events.match.myField.featResources[lane].art.Value < 1) {
                    PR_Core.instance.ShowMessage("You're missing Art!");

                    return false;
                }

                events.match.myField.featResources[lane].art -= 1;
                events.match.myPlayer.Culture += 1;
                events.FireEvent(GameEvent.FEAT_RESOURCES_CHANGED, null);
                events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null);

                return true;
            };
            card.CheckAbilityRequirements = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                return events.match.myField.featResources[lane].art.Value >= 1;
            };
            card.Initialize();

        } else if (cardIndex == 5) {
            card.Id = "shakespeare-the-prolific";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.Description = "<b>3 Art:</b> Draw 3 cards";
            card.CardName = "Shakespeare, The Prolific";
            card.ResourceProduction = new() {
                resourceType = ResourceType.ART,
                baseValue = 1,
            };
            card.Identity = Element.ART;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.RESOURCE_X
            };

            // Spends 3 Art from this card's lane and fires one DRAW_CARD event per card drawn,
            // three in all. It returns false with no cost when the lane holds fewer than 3.
            card.OnActivatedEffect = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                if (events.match.myField.featResources[lane].art.Value < 3) {
                    PR_Core.instance.ShowMessage("Your missing Art!");

                    return false;
                }

                events.match.myField.featResources[lane].art -= 3;
                events.FireEvent(GameEvent.FEAT_RESOURCES_CHANGED, null);
                events.FireEvent(GameEvent.DRAW_CARD, null);
                events.FireEvent(GameEvent.DRAW_CARD, null);
                events.FireEvent(GameEvent.DRAW_CARD, null);


                return true;
            };
            // Uses the same threshold of 3 as the activation, so the two checks agree.
            card.CheckAbilityRequirements = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                return events.match.myField.featResources[lane].art.Value >= 3;
            };

        } else if (cardIndex == 6) {
            card.Id = "green-haired-genius";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.Description = "<b>2 Science</b>: Give -1 to the first enemy character on this lane";
            card.CardName = "Green-Haired Genius";
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 1,
            };
            card.Identity = Element.SCIENCE;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.RESOURCE_X
            };

            // Spends 2 Science from this card's lane to put −1 on the first enemy character in the
            // facing lane. The enemy field is mirrored, so lane L faces enemy lane 2 − L: lane 0
            // faces 2, lane 1 faces 1, lane 2 faces 0.
            card.OnActivatedEffect = (FieldEvents fieldEvents) => {
                int lane = card.FieldIndex / 3;
                int targetEnemyLane = 2 - lane;
                // A result of −1 means the facing lane has no character; that case is rejected
                // below before any resource is spent.
                int enemyCharacterId = fieldEvents.enemyEvents.match.myField.GetFirstCharacterInLane(targetEnemyLane);
                if (fieldEvents.match.myField.featResources[lane].science.Value < 2) {

                    PR_Core.instance.ShowMessage("You're missing Science!");
                    return false;
                }

                if (enemyCharacterId == -1) {
                    PR_Core.instance.ShowMessage("No available character");
                    return false;
                }

                // The resources are only deducted after both checks pass, so a failed activation
                // costs nothing.
                fieldEvents.match.myField.featResources[lane].science -= 2;
                fieldEvents.FireEvent(GameEvent.FEAT_RESOURCES_CHANGED, null);
                var buff = new BuffEffect();
                buff.value = -1;
                // enemyCharacterId comes from GetFirstCharacterInLane and is used here as an index
                // into GetCharacters().
                var targetCard = fieldEvents.enemyEvents.match.myField.GetCharacters()[enemyCharacterId].card;
                targetCard.AppliedEffects.Add(buff);
                // The debuff is applied through the enemy's FieldEvents, so the events it raises
                // fire on the enemy's side.
                buff.Apply(targetCard, fieldEvents.enemyEvents);
                return true;
            };
            // Repeats both activation checks without messages, for availability checks.
            card.CheckAbilityRequirements = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                int targetEnemyLane = 2 - lane;
                int enemyCharacterId = events.enemyEvents.match.myField.GetFirstCharacterInLane(targetEnemyLane);
                if (events.match.myField.featResources[lane].science.Value < 2) {
                    return false;
                }

                if (enemyCharacterId == -1) {
                    return false;
                }

                return true;
            };

            // Here play.target is read as a lane, and the lane is mirrored the same way. It adds 1
            // bias when the facing enemy lane has a character, and 0 otherwise.
            card.AI.GetBiasAdjustment = (events, play) => {
                int lane = play.target;
                int targetEnemyLane = 2 - lane;
                int enemyCharacterId = events.enemyEvents.match.myField.GetFirstCharacterInLane(targetEnemyLane);
                if (enemyCharacterId != -1) {
                    play.biasInformation.AppendLine("\t[1] Has an enemy in front");
                    return 1;
                }
                return 0;
            };

        } else if (cardIndex == 7) {
            card.Id = "cute-sawmill";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 0;
            card.LaborCost = 1;
            card.CardName = "Cute Sawmill";
            card.Description = "<b>Occupied:</b> +1";
            card.ResourceProduction = new() {
                resourceType = ResourceType.LABOR,
                baseValue = 1,
            };
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.OCCUPIED
            };
            card.Identity = Element.LABOR;

            // Occupied building: the +1 is applied to the building itself whenever a character
            // stands in its slot, and removed when the slot empties.
            card.OnPlay = (FieldEvents events) => {
                card.OwnedEffect = new BuffEffect() {
                    value = 1
                };

                // apply to card on field
                if (events.match.myField.GetCharacters()[card.FieldIndex] != null) {
                    card.OwnedEffect.Apply(card, events);
                }

                // The destroyed event's argument is the destroyed character's FieldIndex as a
                // boxed int, so it compares directly with this building's slot.
                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (match, args) => {
                    if ((int)args == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    return PR_Wait.Instant;
                });

                // A character leaving this slot removes the bonus, and a character entering
                // restores it. Either way the building is buffed, not the mover.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(events);
                    }
                    if (c.toFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Apply(card, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // Turns the bonus on when a character is played into this slot after the building.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    card.OwnedEffect.Apply(card, match.events);
                }

                return PR_Wait.Instant;
            };

        } else if (cardIndex == 8) {
            card.Id = "loony-lab";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 1;
            card.LaborCost = 1;
            card.CardName = "Loony Lab";
            card.Description = "<b>Match:</b> +1";
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 1,
            };
            card.Identity = Element.SCIENCE;
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.MATCH
            };
            // Match building: when the resident's Identity equals the building's, one BuffEffect
            // instance gives +1 to both the building and the character. A non-matching resident
            // gives neither.
            card.OnPlay = (FieldEvents events) => {
                var buff = new BuffEffect() {
                    value = 1,
                };
                card.OwnedEffect = buff;


                var characters = events.match.myField.GetCharacters();
                // apply to card on field
                if (characters[card.FieldIndex] != null && characters[card.FieldIndex].card.Identity == card.Identity) {

                    buff.Apply(card, events);
                    buff.Apply(characters[card.FieldIndex].card, events);
                }

                // A destroyed resident removes the shared buff through the building's OwnedEffect.
                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (match, args) => {
                    if ((int)args == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    return PR_Wait.Instant;
                });

                // A move out of this slot removes the bonus. A move in gives it again only when
                // the mover's Identity matches.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    if (c.toFieldIndex == card.FieldIndex && c.movedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, events);
                        card.OwnedEffect.Apply(c.movedCard, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // A matching character played into this slot after the building turns the bonus on for
            // both cards.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    if (card_played_args.playedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, match.events);
                        card.OwnedEffect.Apply(card_played_args.playedCard, match.events);
                    }
                }

                return PR_Wait.Instant;
            };
            card.Initialize();

        } else if (cardIndex == 9) {
            card.Id = "arrow-storm";
            card.CardType = CardType.IDEA;
            card.CultureCost = 0;
            card.LaborCost = 3;
            card.CardName = "Arrow Storm";
            card.Description = "All characters on a lane get -1";
            card.PlayMode = PlayMode.TARGET_LANE;
            card.Identity = Element.LABOR;
            card.AI.IsHarmful = true;

            // Lane-targeted idea: target is the player's own lane. One BuffEffect of −1 is applied
            // to every character in that lane and in the mirrored enemy lane 2 − target, so allies
            // in the lane are hit too. The same buff instance is added to each affected card's
            // AppliedEffects.
            card.OnIdeaPlay = (FieldEvents events, int target) => {
                PR_Audio.Instance.PlaySFXOnce(PR_SFX.FIRE_SFX);
                var buff = new BuffEffect {
                    value = -1
                };
                var enemyTarget = target;

                // debuff the enemy
                foreach (var enemy in events.enemyEvents.match.myField.GetCharacters()) {
                    if (enemy != null) {
                        int lane = (2 - enemyTarget);
                        var enemyCardLane = enemy.card.FieldIndex / 3;
                        if (enemyCardLane == lane) {
                            // The slot highlight is raised on the enemy's events, while the debuff
                            // itself is applied through the caster's events.
                            events.enemyEvents.FireEventNow(GameEvent.SLOT_TARGETED, enemy.card.FieldIndex);
                            buff.Apply(enemy.card, events);
                            enemy.card.AppliedEffects.Add(buff);
                        }
                    }
                }

                // debuff my characters
                foreach (var character in events.match.myField.GetCharacters()) {
                    if (character != null) {
                        if (character.card.FieldIndex / 3 == target) {
                            events.FireEventNow(GameEvent.SLOT_TARGETED, character.card.FieldIndex);
                            buff.Apply(character.card, events);


                            character.card.AppliedEffects.Add(buff);
                        }
                    }
                }
            };

            // Scores the lane choice as +1 for each enemy and −1 for each ally hit. For example, 2
            // enemies and 1 ally in the chosen lane give a bias of 1.
            card.AI.GetBiasAdjustment = (events, play) => {
                int bias = 0;
                var enemyTarget = play.target;

                // debuff the enemy
                foreach (var enemy in events.enemyEvents.match.myField.GetCharacters()) {
                    if (enemy != null) {
                        int lane = (2 - enemyTarget);
                        var enemyCardLane = enemy.card.FieldIndex / 3;
                        if (enemyCardLane == lane) {
                            bias += 1;
                            play.biasInformation.AppendLine("\t[1] Enemy on lane.");
                        }
                    }
                }

                // debuff my characters
                foreach (var character in events.match.myField.GetCharacters()) {
                    if (character != null) {
                        if (character.card.FieldIndex / 3 == play.target) {
                            bias += -1;
                            play.biasInformation.AppendLine("\t[-1] Ally on lane.");
                        }
                    }
                }
                return bias;
            };

        } else if (cardIndex == 10) {
            card.Id = "a-new-hypothesis";
            card.CardType = CardType.IDEA;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.CardName = "A New Hypotesis";
            card.Description = "Draw 2 cards.";
            card.PlayMode = PlayMode.GLOBAL;
            card.Identity = Element.CULTURE;

            // Fires two DRAW_CARD events; target is ignored because the card plays globally.
            card.OnIdeaPlay = (FieldEvents match, int target) => {
                match.FireEvent(GameEvent.DRAW_CARD, null);
                match.FireEvent(GameEvent.DRAW_CARD, null);
            };

            // Worth +2 to the AI when the hand holds fewer than 3 cards (0, 1 or 2), and nothing
            // otherwise.
            card.AI.GetBiasAdjustment = (events, play) => {
                if (events.match.myPlayer.hand.cards.Count < 3) {
                    play.biasInformation.AppendLine("\t[2] Less than 3 cards in hand");

                    return 2;
                }
                return 0;
            };
        } else if (cardIndex == 11) {
            card.Id = "eureka";
            card.CardType = CardType.IDEA;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.CardName = "Eureka!";
            card.Description = "Double a character's value until end of turn.";
            card.PlayMode = PlayMode.TARGET_FIELD_SLOT;
            card.Identity = Element.CULTURE;
            card.AI.IsHarmful = false;

            // Doubles a character by adding a buff equal to its current production. A character
            // producing 3 gets +3, giving 6. An END_TURN handler then removes every such buff and
            // unsubscribes itself.
            card.OnIdeaPlay = (FieldEvents events, int target) => {
                var subTarget = target;
                var cards = events.match.myField.GetCharacters();

                var buffs = new List<BuffEffect>();
                // Declared as null first so the lambda can refer to itself when it unsubscribes.
                Func<GameMatch, object, PR_Wait> endTurn = null;
                // The handler reads the buffs list when END_TURN fires, not when it is created.
                // Buffs added by the loop below are therefore still removed, even though the
                // handler was registered before them.
                endTurn = (match, args) => {
                    foreach (var buff in buffs) {
                        buff.Remove(match.events);
                    }
                    events.UnRegisterEvent(endTurn);

                    return match.events.FireEventNow(GameEvent.PRODUCTION_CHANGED, null);
                };
                // Registered even if the target slot turns out to be empty; in that case the list
                // is empty and the handler only unsubscribes and fires PRODUCTION_CHANGED.
                events.RegisterEvent(GameEvent.END_TURN, endTurn);

                // Scans every character for the one whose FieldIndex equals the chosen slot rather
                // than indexing directly; an empty slot gets no buff.
                for (int i = 0; i < cards.Length; i++) {
                    var character = cards[i];
                    if (character != null && character.card.FieldIndex == subTarget) {
                        events.FireEventNow(GameEvent.SLOT_TARGETED, character.card.FieldIndex);

                        var buff = new BuffEffect() {
                            value = character.card.ResourceProduction.currentValue,
                        };

                        buffs.Add(buff);
                        buff.Apply(character.card, events);
                    }
                }
                events.FireEvent(GameEvent.PRODUCTION_CHANGED, null);
            };
            // Worth +1 to the AI when the hand holds 2 cards or fewer.
            card.AI.GetBiasAdjustment = (events, play) => {
                if (events.match.myPlayer.hand.cards.Count <= 2) {
                    play.biasInformation.AppendLine("\t[1] 2 or less cards in hand");

                    return 1;
                }
                return 0;
            };
        } else if (cardIndex == 12) {
            card.Id = "execute";
            card.CardType = CardType.IDEA;
            card.CultureCost = 0;
            card.LaborCost = 3;
            card.CardName = "Execute";
            card.Description = "Destroy a character";
            card.PlayMode = PlayMode.TARGET_FIELD_SLOT;
            card.Identity = Element.LABOR;
            card.AI.IsHarmful = true;
            card.Attributes = new() {
                CardAttribute.TARGETS_ENEMY
            };

            // Looks up target in the slots of the FieldEvents it is given and destroys that
            // character. An empty slot only logs a warning.
            card.OnIdeaPlay = (events, target) => {
                var character = events.match.myField.slots[target].character;
                if (character == null) {
                    Debug.LogWarning("Invalida Target Picked. Validation Failed");
                } else {
                    PR_Core.instance.DestroyCharacter(character.card, events);
                }

            };

            // Worth +1 to the AI when the character in the targeted enemy slot is a Giant.
            card.AI.GetBiasAdjustment = (events, play) => {
                if (events.enemyEvents.match.myField.slots[play.target].character.card.Giant) {
                    play.biasInformation.AppendLine("\t[1] target is Giant");

                    return 1;
                }
                return 0;
            };

            // Allows the play only on a slot that holds a character, which matches the check in
            // OnIdeaPlay.
            card.CheckPlayConditions = (match, target) => {
                var character = match.myField.slots[target].character;
                if (character == null) {
                    return false;
                }
                return true;
            };
        } else if (cardIndex == 13) {
            card.Id = "einstein-universal";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 1;
            card.Description = "<b>Play:</b> Add 2 Culture.";
            card.CardName = "Einstein, the Universal";
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 2,
            };
            card.Identity = Element.SCIENCE;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.PLAY
            };

            // Adds 2 Science to the lane pool of the lane the card lands in.
            card.OnPlay = (FieldEvents events) => {
                var myLane = card.FieldIndex / 3;
                // featResources is indexed from the local player's view, so for the other player
                // the lane is mirrored as 2 − lane.
                if (!events.match.myPlayer.isMe) {
                    myLane = 2 - myLane;
                }
                events.match.myField.featResources[myLane].science += 2;
                events.FireEvent(GameEvent.FEAT_RESOURCES_CHANGED, null);
            };
            card.Initialize();

        } else if (cardIndex == 14) {
            card.Id = "plato-the-ideal";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 0;
            card.Description = "Whenever you play an idea, draw a card.";
            card.CardName = "Plato, the Ideal";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 2,
            };
            card.Identity = Element.WISDOM;

            // Draws a card each time an idea is played while this card is on the field.
            card.OnPlay = (FieldEvents events) => {
                // Kept in a local so the same delegate instance can be unsubscribed when the card
                // is destroyed.
                Func<GameMatch, object, PR_Wait> effect = (match, args) => {
                    events.FireEventNow(GameEvent.ABILITY_TRIGGERED, card.FieldIndex);
                    return events.FireEventNow(GameEvent.DRAW_CARD, null);
                };

                events.RegisterEvent(GameEvent.IDEA_PLAYED, effect);

                // Unsubscribes the exact delegate registered above, so a destroyed Plato stops
                // drawing cards.
                card.OnDestroyed = innerEvents => {
                    innerEvents.UnRegisterEvent(effect);
                };
            };
            card.Initialize();

        } else if (cardIndex == 15) {
            card.Id = "the-globe";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 1;
            card.LaborCost = 1;
            card.CardName = "The Globe";
            card.Description = "<b>Match:</b> +1";
            card.ResourceProduction = new() {
                resourceType = ResourceType.ART,
                baseValue = 1,
            };
            card.Identity = Element.ART;
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.MATCH
            };
            // Same match rule as Loony Lab: a resident of the same Identity and the building each
            // get +1 from one shared BuffEffect.
            card.OnPlay = (FieldEvents events) => {
                var buff = new BuffEffect() {
                    value = 1,
                };
                card.OwnedEffect = buff;


                var characters = events.match.myField.GetCharacters();
                // apply to card on field
                if (characters[card.FieldIndex] != null && characters[card.FieldIndex].card.Identity == card.Identity) {

                    buff.Apply(card, events);
                    buff.Apply(characters[card.FieldIndex].card, events);
                }

                // The destroyed event's argument is the slot index, compared with this building's
                // slot.
                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (match, args) => {
                    if ((int)args == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    return PR_Wait.Instant;
                });

                // Leaving removes the bonus, and a matching arrival gives it back.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(events);
                    }
                    if (c.toFieldIndex == card.FieldIndex && c.movedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, events);
                        card.OwnedEffect.Apply(c.movedCard, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // A matching character played into this slot turns the bonus on.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    if (card_played_args.playedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, match.events);
                        card.OwnedEffect.Apply(card_played_args.playedCard, match.events);
                    }
                }

                return PR_Wait.Instant;
            };
            card.Initialize();

        } else if (cardIndex == 16) {
            card.Id = "culture-plosion";
            card.CardType = CardType.IDEA;
            card.CultureCost = 0;
            card.LaborCost = 2;
            card.CardName = "Culture-Plosion";
            card.Description = "Double your Culture. It becomes <b>Fleeting</b>.";
            card.PlayMode = PlayMode.GLOBAL;
            card.Identity = Element.CULTURE;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.FLEETING
            };

            // The current Culture is read first, then the stable part is cleared. After the
            // resource event completes, the fleeting part is set to twice the saved value, clamped
            // to the range 0 to PR_Player.maxResources. With 4 Culture and a cap of at least 8 the
            // player ends with 8 fleeting Culture.
            card.OnIdeaPlay = (events, target) => {
                int currentValue = events.match.myPlayer.Culture.Value;
                events.match.myPlayer.Culture.stable = 0;
                // SetOnDone defers the second step until the first BASE_RESOURCES_CHANGED has
                // finished, so listeners see the drop to zero before the doubled value appears.
                events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null).SetOnDone(() => {
                    events.match.myPlayer.Culture.fleeting = Mathf.Clamp(currentValue * 2, 0, PR_Player.maxResources);
                    events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null);
                });
            };
        } else if (cardIndex == 17) {
            card.Id = "bragging-bard";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.Description = "<b>Fleeting</b>";
            card.CardName = "Bragging Bard";
            card.ResourceProduction = new() {
                resourceType = ResourceType.ART,
                baseValue = 3,
            };
            card.Identity = Element.ART;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.FLEETING
            };
        } else if (cardIndex == 18) {
            card.Id = "eager-hand";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.Description = "<b>Fleeting</b>";
            card.CardName = "Eager Hand";
            card.ResourceProduction = new() {
                resourceType = ResourceType.LABOR,
                baseValue = 1,
            };
            card.Identity = Element.LABOR;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.FLEETING
            };
        } else if (cardIndex == 19) {
            card.Id = "hypatia-the-fore";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 3;
            card.LaborCost = 2;
            card.Description = "Whenever you draw a card, gain +1.";
            card.CardName = "Hypatia, the Forerunner";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 1,
            };
            card.Identity = Element.WISDOM;

            // Each CARD_DRAWN event applies a new +1 buff to this card. These buffs are not added
            // to AppliedEffects, and nothing here removes them.
            card.OnPlay = (FieldEvents events) => {
                Func<GameMatch, object, PR_Wait> effect = (match, args) => {
                    events.FireEventNow(GameEvent.ABILITY_TRIGGERED, card.FieldIndex);
                    var buff = new BuffEffect();
                    buff.value = 1;
                    buff.Apply(card, match.events);
                    return PR_Wait.Instant;
                };

                // The handler stays subscribed until OnDestroyed below removes the same delegate.
                events.RegisterEvent(GameEvent.CARD_DRAWN, effect);

                card.OnDestroyed = innerEvents => {
                    innerEvents.UnRegisterEvent(effect);
                };
            };
        } else if (cardIndex == 20) {
            card.Id = "welcoming-temple";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 1;
            card.LaborCost = 1;
            card.CardName = "Welcoming Temple";
            card.Description = "<b>Match:</b> +1/+1";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 1,
            };
            card.Identity = Element.WISDOM;
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.MATCH
            };
            // Same match rule as the other match buildings: one shared +1 buff for the building
            // and a resident of the same Identity.
            card.OnPlay = (FieldEvents events) => {
                var buff = new BuffEffect() {
                    value = 1,
                };
                card.OwnedEffect = buff;


                var characters = events.match.myField.GetCharacters();
                // apply to card on field
                if (characters[card.FieldIndex] != null && characters[card.FieldIndex].card.Identity == card.Identity) {

                    buff.Apply(card, events);
                    buff.Apply(characters[card.FieldIndex].card, events);
                }

                // The destroyed event's argument is the slot index, compared with this building's
                // slot.
                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (match, args) => {
                    if ((int)args == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    return PR_Wait.Instant;
                });

                // Leaving removes the bonus, and a matching arrival applies it again.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    if (c.toFieldIndex == card.FieldIndex && c.movedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, events);
                        card.OwnedEffect.Apply(c.movedCard, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // A matching character played into this slot turns the bonus on.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    if (card_played_args.playedCard.Identity == card.Identity) {
                        card.OwnedEffect.Apply(card, match.events);
                        card.OwnedEffect.Apply(card_played_args.playedCard, match.events);
                    }

                }

                return PR_Wait.Instant;
            };
        } else if (cardIndex == 21) {
            card.Id = "excited-explorer";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 0;
            card.LaborCost = 1;
            card.Description = "<b>1 Culture:</b> Draw a card.";
            card.CardName = "Excited Explorer";
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 1,
            };
            card.Identity = Element.SCIENCE;
            card.AI.Bias = 1;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.RESOURCE_X
            };

            // Spends 1 Culture from the player's own pool, not a lane pool, and draws one card.
            // The HasResources(1, 0) guard makes it return false with no cost when that Culture is
            // missing.
            card.OnActivatedEffect = (FieldEvents events) => {

                int lane = card.FieldIndex / 3;
                if (!events.match.myPlayer.HasResources(1, 0)) {
                    PR_Core.instance.ShowMessage("You're missing Culture!");

                    return false;
                }

                events.match.myPlayer.RemoveResources(1, 0);
                events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null);
                events.FireEvent(GameEvent.DRAW_CARD, null);


                return true;
            };

            // Uses the same HasResources(1, 0) test as the activation.
            card.CheckAbilityRequirements = (FieldEvents events) => {
                int lane = card.FieldIndex / 3;
                if (!events.match.myPlayer.HasResources(1, 0)) {

                    return false;
                }
                return true;
            };

        } else if (cardIndex == 22) {
            card.Id = "senile-storyteller";
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 0;
            card.LaborCost = 1;
            card.Description = "<b>Fleeting</b>";
            card.CardName = "Senile Storyteller";
            card.ResourceProduction = new() {
                resourceType = ResourceType.CULTURE,
                baseValue = 1,
            };
            card.Identity = Element.CULTURE;
            card.Attributes = new List<CardAttribute>() {
                CardAttribute.FLEETING
            };
        } else if (cardIndex == 23) {
            card.Id = "cozy-farmhouse";
            card.CardType = CardType.BUILDING;
            card.CultureCost = 0;
            card.LaborCost = 1;
            card.CardName = "Cozy Farmhouse";
            card.Description = "<b>Occupied:</b> Your characters cost -1 Culture.";
            card.ResourceProduction = new() {
                resourceType = ResourceType.LABOR,
                baseValue = 1,
            };
            card.Identity = Element.LABOR;
            card.Attributes = new List<CardAttribute> {
                 CardAttribute.OCCUPIED
            };

            // While a character occupies this building's slot, a cost modifier is active. Its
            // condition matches only CHARACTER cards and gives them −1 Culture cost. The effect is
            // applied with the building as its target and follows the same occupy, leave and
            // destroy tracking as the other occupied buildings.
            card.OnPlay = (FieldEvents events) => {
                card.OwnedEffect = new CardCostModifierEffect() {
                    Modifier = new CardCostModifier() {
                        Condition = (conditionCard) => conditionCard.CardType == CardType.CHARACTER,
                        Modifier = new CardCost() {
                            Culture = -1
                        }
                    }
                };

                // apply to card on field
                if (events.match.myField.GetCharacters()[card.FieldIndex] != null) {
                    card.OwnedEffect.Apply(card, events);
                }

                // The destroyed event's argument is the slot index; when it matches, the cost
                // reduction is removed.
                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (match, args) => {
                    if ((int)args == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    return PR_Wait.Instant;
                });

                // Leaving removes the reduction, and any arrival restores it, whatever the
                // arriving card's Identity.
                events.RegisterEvent(GameEvent.CHARACTER_MOVED, (match, args) => {
                    var c = (CharacterMovedArgs)args;
                    if (c.fromFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Remove(match.events);
                    }
                    if (c.toFieldIndex == card.FieldIndex) {
                        card.OwnedEffect.Apply(card, events);
                    }

                    return PR_Wait.Instant;
                });
            };
            // A character played into this slot turns the reduction on.
            card.OnCharacterPlayed = (GameMatch match, object args) => {
                var card_played_args = (CardPlayedArgs)args;
                if (card.FieldIndex == card_played_args.fieldIndex) {
                    card.OwnedEffect.Apply(card, match.events);
                }

                return PR_Wait.Instant;
            };
        } else if (cardIndex == 24) {
            card.Id = "aristotle-logic";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 3;
            card.LaborCost = 0;
            card.Description = "<b>Play:</b> If you have more cards in hand than your opponent, gain Culture equal\n to the difference.";
            card.CardName = "Aristotle, the Logic";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 3,
            };
            card.Identity = Element.WISDOM;

            card.Attributes = new List<CardAttribute> {
                 CardAttribute.PLAY
            };

            // Compares hand sizes at play time; only a positive difference grants Culture. With 5
            // cards against 2 the player gains 3; a tie or a smaller hand does nothing.
            card.OnPlay = (FieldEvents events) => {

                int cardDiff = events.match.myPlayer.hand.cards.Count - events.enemyEvents.match.myPlayer.hand.cards.Count;
                if (cardDiff > 0) {
                    events.FireEvent(GameEvent.ABILITY_TRIGGERED, card.FieldIndex);
                    events.match.myPlayer.Culture += cardDiff;
                    events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null);
                }
            };
        } else if (cardIndex == 25) {
            card.Id = "sun-tzu-warrior";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 1;
            card.LaborCost = 0;
            card.Description = "Whenever a character is destroyed, I add 3 Art.";
            card.CardName = "Sun Tzu, Warrior";
            card.ResourceProduction = new() {
                resourceType = ResourceType.LABOR,
                baseValue = 1,
            };
            card.Identity = Element.LABOR;

            // Every time a character is destroyed, this card's lane gains 3 Art. One delegate
            // listens to both the friendly and the enemy destruction events.
            card.OnPlay = (FieldEvents events) => {
                int laneIndex = card.FieldIndex / 3;
                // Mirrored for the non-local player so it indexes the same lane as featResources
                // and PR_Core.instance.featSlots.
                if (!events.match.myPlayer.isMe) {
                    laneIndex = 2 - laneIndex;
                }
                // NOTE: using same function for all agro registration.
                // If making similar card,registration function needs to differentiate between us and enemy
                Func<GameMatch, object, PR_Wait> effect = (match, args) => {
                    // The lane marker and the ability flash are shown before the Art is added.
                    events.FireEventNow(GameEvent.DISPLAY_MARKER, laneIndex);
                    events.FireEventNow(GameEvent.ABILITY_TRIGGERED, card.FieldIndex);
                    match.myField.AddArt(3, laneIndex, PR_Core.instance.featSlots[laneIndex].prFeat.feat);
                    return events.FireEventNow(GameEvent.FEAT_RESOURCES_CHANGED, null);
                };

                // Unsubscribes the stored delegate when this card is destroyed.
                card.OnDestroyed = innerEvents => {
                    innerEvents.UnRegisterEvent(effect);
                };

                events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, effect);
                events.RegisterEvent(GameEvent.ENEMY_CHARACTER_DESTROYED, effect);
                // Shows the lane marker once when the card is played, before any destruction has
                // happened.
                events.FireEventNow(GameEvent.DISPLAY_MARKER, laneIndex);

            };
        } else if (cardIndex == 26) {
            card.Id = "fu-hao-general";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 0;
            card.LaborCost = 1;
            card.Description = "<b>Play:</b> I give -1 to all enemy characters on this lane.";
            card.CardName = "Fu Hao, General";
            card.ResourceProduction = new() {
                resourceType = ResourceType.WISDOM,
                baseValue = 1,
            };
            card.Identity = Element.WISDOM;

            card.Attributes = new List<CardAttribute> {
                 CardAttribute.PLAY
            };
            // On play, one −1 BuffEffect goes to every enemy character in the mirrored lane 2 −
            // lane, and that buff is kept as OwnedEffect. Empty slots are skipped.
            card.OnPlay = (FieldEvents events) => {
                var buff = new BuffEffect() {
                    value = -1,
                };
                card.OwnedEffect = buff;

                int lane = card.FieldIndex / 3;
                lane = 2 - lane;

                var slots = events.enemyEvents.match.myField.GetSlotsForLane(lane);
                for (int i = 0; i < slots.Length; i++) {
                    var slot = slots[i];
                    if (slot.character != null) {
                        // The highlight is raised on the enemy's events, while the buff is applied
                        // through the caster's events.
                        events.enemyEvents.FireEventNow(GameEvent.SLOT_TARGETED, slot.character.card.FieldIndex);
                        buff.Apply(slot.character.card, events);
                    }
                }

            };

            // Adds +1 to the AI score for each occupied slot in the enemy lane facing the target
            // lane. For example, 2 enemies there give a bias of 2.
            card.AI.GetBiasAdjustment = (events, play) => {
                int lane = play.target;
                lane = 2 - lane;
                var slots = events.enemyEvents.match.myField.GetSlotsForLane(lane);
                int bias = 0;
                for (int i = 0; i < slots.Length; i++) {
                    var slot = slots[i];
                    if (slot.character != null) {
                        bias += 1;
                        play.biasInformation.AppendLine("\t[1] enemy character in front");
                    }
                }

                return bias;
            };
        } else if (cardIndex == 27) {
            card.Id = "newton-brilliant";
            card.Giant = true;
            card.CardType = CardType.CHARACTER;
            card.CultureCost = 2;
            card.LaborCost = 1;
            card.Description = "<b>Play:</b> I gain +1 for each other card you've played this turn.";
            card.CardName = "Newton, the Brilliant";
            card.ResourceProduction = new() {
                resourceType = ResourceType.SCIENCE,
                baseValue = 1,
            };
            card.Identity = Element.SCIENCE;

            card.Attributes = new List<CardAttribute> {
                 CardAttribute.PLAY
            };
            // Reads cardPlayedThisTurnCounter once at play time and adds it to this card's value
            // as a single buff. A counter of 3 gives +3.
            card.OnPlay = (FieldEvents events) => {
                events.FireEventNow(GameEvent.ABILITY_TRIGGERED, card.FieldIndex);
                var buff = new BuffEffect() {
                    value = events.match.myPlayer.cardPlayedThisTurnCounter,
                };
                buff.Apply(card, events);

            };

            // The bias is one less than the counter, so a counter of 3 gives 2, and a counter of 0
            // gives −1.
            card.AI.GetBiasAdjustment = (events, play) => {
                int bias = events.match.myPlayer.cardPlayedThisTurnCounter - 1;
                play.biasInformation.AppendLine($"\t[{bias}] for cards played this turn: {events.match.myPlayer.cardPlayedThisTurnCounter}");
                return bias;
            };
        } else if (cardIndex == 28) {
            card.Id = "hackerman";
            card.CardType = CardType.IDEA;
            card.CultureCost = 0;
            card.LaborCost = 0;
            card.Description = "Draw 3 cards, gives 5 culture and 5 labor";
            card.CardName = "Hackerman";
            card.PlayMode = PlayMode.GLOBAL;
            card.Identity = Element.SCIENCE;

            // Adds 5 to the stable parts of Culture and Labor. After the resource event completes,
            // SetOnDone fires three DRAW_CARD events.
            card.OnIdeaPlay = (events, target) => {
                events.match.myPlayer.Culture.stable += 5;
                events.match.myPlayer.Labor.stable += 5;
                events.FireEvent(GameEvent.BASE_RESOURCES_CHANGED, null).SetOnDone(() => {
                    events.FireEvent(GameEvent.DRAW_CARD, null);
                    events.FireEvent(GameEvent.DRAW_CARD, null);
                    events.FireEvent(GameEvent.DRAW_CARD, null);
                });

            };
        } else {
            // Returning null marks the end of the card list for the Initialize loop.
            return null;
        }


        // Runs after the branch so values from the file replace the hard-coded costs, output and
        // description before the final Initialize.
        OverrideCardData(card);
        card.Initialize();


        return card;
    }

    /// <summary>
    /// Overwrites fields in a fixed order: labor-cost, culture-cost, output (for non-IDEA cards
    /// only) and then description. A missing group keeps every hard-coded value. A missing line
    /// logs an error and returns at once, so fields read before it stay overwritten and those after
    /// it keep their hard-coded values. int.Parse throws on a value that is not an integer.
    /// </summary>
    private static void OverrideCardData(Card card) {
        WinoGroup cardGroup;
        if (!cardsConfigurationFile.FindGroup(card.Id, out cardGroup)) {
            Debug.LogWarning("No config for card: " + card.Id + ". Loading defaults");
            return;
        }

        WinoLine line;
        if (!cardGroup.FindLine("labor-cost", out line)) {
            Debug.LogError("No labor-cost for card: " + card.Id);
            return;
        }
        card.LaborCost = int.Parse(line.value);

        if (!cardGroup.FindLine("culture-cost", out line)) {
            Debug.LogError("No culture-cost for card: " + card.Id);
            return;
        }
        card.CultureCost = int.Parse(line.value);

        // Only non-IDEA cards read output. No IDEA branch above sets ResourceProduction, so there
        // is nothing to overwrite.
        if (card.CardType != CardType.IDEA) {
            if (!cardGroup.FindLine("output", out line)) {
                Debug.LogError("No output for card: " + card.Id);
                return;
            }
            card.ResourceProduction.baseValue = int.Parse(line.value);
        }
        if (!cardGroup.FindLine("description", out line)) {
            Debug.LogError("No description for card: " + card.Id);
            return;
        }
        card.Description = line.value;
    }
}
