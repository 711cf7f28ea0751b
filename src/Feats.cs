/*
 * Builds the wonder definitions by number and hands them out in an order that can be configured.
 * Initialize loads the "feats" data file and learns every feat id by calling CreateFeat with
 * rising indexes until it returns null. It then either shuffles FeatOrder or replaces it with a
 * configured sequence, and it may also read a cost increment. CreateNextFeat walks FeatOrder with
 * a static cursor. CreateFeat builds each feat, wires its callbacks to the event hubs, and applies
 * config overrides and the increment. Initialize must run before any CreateFeat call, because
 * CreateFeat reads featConfigFile, and all of this state is static and shared by every match.
 */
using System;
using System.Collections.Generic;
public class Feats {
    /// <summary>
    /// A cursor into FeatOrder that only Initialize resets to 0.
    /// </summary>
    private static int next = 0;
    /// <summary>
    /// These are indexes for CreateFeat. The default list leaves out index 1, so Medicine is only
    /// dealt when a configured sequence names it.
    /// </summary>
    public static List<int> FeatOrder = new List<int>() { 0, 2, 3, 4, 7, 6, 5 };
    /// <summary>
    /// Each step of incrementMultiplier adds this amount to a feat's cost.
    /// </summary>
    public static int FeatCostIncrement = 3;
    private static WinoFile featConfigFile;

    public static void Initialize() {
        next = 0;
        // Maps each FeatId to its index so that the configured sequence can name feats by id.
        Dictionary<string, int> FeatTranslator = new Dictionary<string, int>();
        featConfigFile = VelmeDor.GetDataFile("feats");
        int index = 0;
        // Every feat is built once here with multiplier 0 only to learn its id; the loop ends at
        // the first index CreateFeat does not know.
        Feat feat = CreateFeat(index, 0);
        while(feat != null) {
            FeatTranslator.Add(feat.FeatId, index);
            index++;
            feat = CreateFeat(index, 0);
        }
        if(featConfigFile.FindLine("feats-random", out WinoLine line)) {
            // bool.Parse throws on any text other than true or false. Shuffling works on the
            // static list itself, so a second Initialize reshuffles the order left by the first.
            if(bool.Parse(line.value)) {
                FeatOrder.Shuffle();
            }
            else {
                if(featConfigFile.FindLine("feats-sequence", out line)) {
                    // A configured sequence replaces the whole order. When feats-random is false
                    // and there is no sequence line, the order from any earlier run is kept.
                    FeatOrder.Clear();
                    for(int i = 0; i < line.parameters.Length; i++) {
                        // Unknown ids are logged and skipped, so the final order can be shorter
                        // than the configured line.
                        if(FeatTranslator.TryGetValue(line.parameters[i], out int id)) {
                            FeatOrder.Add(id);
                        }
                        else {
                            UnityEngine.Debug.LogWarning("No feat with id: " + line.parameters[i]);
                        }
                    }
                }
            }
        }
        if(featConfigFile.FindLine("feat-cost-increment", out line)) {
            FeatCostIncrement = int.Parse(line.value);
        }
    }

    public static Feat CreateNextFeat(int incrementMultiplier) {
        // Each call uses up one entry, so after Initialize there can be at most as many calls as
        // FeatOrder has entries.
        return CreateFeat(FeatOrder[next++], incrementMultiplier);
    }

    public static Feat CreateFeat(int featIndex, int incrementMultiplier) {
        // For every known index this instance is replaced below. The lambdas capture the variable
        // feat rather than this object, so at call time they read the final Feat that is returned,
        // including a FeatPlayedIndex set after creation.
        Feat feat = new Feat();
        feat.FeatSlotIndex = -1;
        if(featIndex == 0) {
            feat = new Feat() {
                FeatId = "pyramids",
                Cost = 9,
                FeatName = "The Pyramids",
                Details = "Whenever a character is destroyed, get 1 fleeting Culture.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.ART, ResourceType.SCIENCE },
                identity = Element.ART,
                OnObtain = (FieldEvents events) => {
                    // The destroyed event's args are ignored. The trigger notice starts without
                    // being awaited, and the handler's wait is the one for the resource refresh.
                    events.RegisterEvent(GameEvent.CHARACTER_DESTROYED, (GameMatch match, object args) => {
                        events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                        match.myPlayer.Culture.fleeting++;
                        return events.FireEventNow(GameEvent.BASE_RESOURCES_CHANGED);
                    });
                    // A destroyed enemy character also pays the owner of Pyramids, not the enemy.
                    events.RegisterEvent(GameEvent.ENEMY_CHARACTER_DESTROYED, (GameMatch match, object args) => {
                        events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                        match.myPlayer.Culture.fleeting++;
                        return events.FireEventNow(GameEvent.BASE_RESOURCES_CHANGED);
                    });
                }
            };
        }
        else if(featIndex == 1) {
            feat = new Feat() {
                FeatId = "medicine",
                Cost = 7,
                FeatName = "Medicine",
                Details = "Your characters recover 1 each turn.",
                RequiredResourceTypes = new ResourceType[1],
                identity = Element.SCIENCE,
                OnBeginTurn = (GameMatch match, object args) => {
                    match.events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                    bool anyDirty = false;
                    // Only damaged characters heal, by 1 each call and never above their base. For
                    // example, base 3 at current 1 becomes 2, and a character at base stays as it
                    // is.
                    for(int i = 0; i < match.myField.GetCharacters().Length; i++) {
                        Character character = match.myField.GetCharacters()[i];
                        if(character != null && character.card.ResourceProduction != null && character.card.ResourceProduction.currentValue < character.card.ResourceProduction.baseValue) {
                            character.card.ResourceProduction.currentValue++;
                            anyDirty = true;
                        }
                    }
                    // PRODUCTION_CHANGED is queued only when some value changed; otherwise the
                    // feat finishes at once.
                    if(anyDirty) {
                        return match.events.FireEvent(GameEvent.PRODUCTION_CHANGED);
                    }
                    return PR_Wait.Instant;
                }
            };
        }
        else if(featIndex == 2) {
            feat = new Feat() {
                FeatId = "democracy",
                Cost = 8,
                FeatName = "Democracy",
                Details = "Your lowest characters get +1.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.WISDOM },
                identity = Element.WISDOM,
                OnObtain = (FieldEvents fieldEvents) => {
                    // The buff is created when the feat is obtained and reused by every later
                    // DemocracyEffect call, which removes it and then re-applies it.
                    feat.OwnedEffect = new BuffEffect() { value = 1, triggerEvents = false };
                    // The buff is applied once right away, so characters already on the field are
                    // covered before any event fires.
                    DemocracyEffect(fieldEvents.match, feat);
                    // Democracy re-evaluates after each character played and each production
                    // change. It can listen to PRODUCTION_CHANGED because its own buff is silent.
                    fieldEvents.RegisterEvent(GameEvent.CHARACTER_PLAYED, (GameMatch match, object args) => {
                        DemocracyEffect(match, feat);
                        return PR_Wait.Instant;
                    });
                    fieldEvents.RegisterEvent(GameEvent.PRODUCTION_CHANGED, (GameMatch match, object args) => {
                        DemocracyEffect(match, feat);
                        return PR_Wait.Instant;
                    });
                }
            };
        }
        else if(featIndex == 3) {
            feat = new Feat() {
                FeatId = "university",
                Cost = 13,
                FeatName = "The University",
                Details = "Get +1 culture each turn.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.ART, ResourceType.SCIENCE, ResourceType.WISDOM },
                identity = Element.CULTURE,
                OnBeginTurn = (GameMatch match, object args) => {
                    match.events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                    // The int plus operator adds to stable, so this culture persists, unlike
                    // Drama's fleeting culture.
                    match.myPlayer.Culture += 1;
                    match.events.FireEventNow(GameEvent.BASE_RESOURCES_CHANGED);
                    return PR_Wait.Instant;
                }
            };
        }
        else if(featIndex == 4) {
            feat = new Feat() {
                FeatId = "parthenon",
                Cost = 6,
                FeatName = "The Parthenon",
                Details = "Your ideas cost -1 Culture.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.SCIENCE, ResourceType.WISDOM },
                identity = Element.CULTURE,
                OnObtain = (FieldEvents events) => {
                    // This registers a permanent modifier on the owner. Player.GetCost floors
                    // culture at 0, so a 0-culture idea stays at 0.
                    events.match.myPlayer.RegisterCardCostModifier(new CardCostModifier() {
                        Condition = (Card card) => {
                            return card.CardType == CardType.IDEA;
                        },
                        Modifier = new CardCost() {
                            Culture = -1
                        }
                    }, events);
                }
            };
        }
        else if(featIndex == 5) {
            feat = new Feat() {
                FeatId = "drama",
                Cost = 6,
                FeatName = "Drama",
                Details = "At the start of your turn, get 1 Fleeting Culture.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.ART },
                identity = Element.ART,
                OnObtain = (FieldEvents events) => {
                    // Runs on the owner's BEGIN_TURN event. The culture is fleeting, so
                    // Player.PurgeFleeting wipes it.
                    events.RegisterEvent(GameEvent.BEGIN_TURN, (GameMatch match, object args) => {
                        events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                        match.myPlayer.Culture.fleeting++;
                        return match.events.FireEventNow(GameEvent.BASE_RESOURCES_CHANGED);
                    });
                }
            };
        }
        else if(featIndex == 6) {
            feat = new Feat() {
                FeatId = "great-wall",
                Cost = 9,
                FeatName = "The Great Wall",
                Details = "Enemy cards and abilities that affect you cost +1 Labor.",
                RequiredResourceTypes = new ResourceType[1],
                identity = Element.LABOR,
                OnObtain = (FieldEvents events) => {
                    // The modifier is registered on the enemy's player through the enemy's event
                    // hub. Only the opponent's cards marked TARGETS_ENEMY cost 1 more labor, and
                    // the enemy's hub receives COST_MODIFIERS_CHANGED.
                    events.enemyEvents.match.myPlayer.RegisterCardCostModifier( new CardCostModifier() {
                        Modifier = new CardCost() { Labor = 1 },
                        Condition = (Card Card) => {
                            return Card.Attributes.Contains(CardAttribute.TARGETS_ENEMY);
                        }
                    }, events.enemyEvents);
                }
            };
        }
        else if(featIndex == 7) {
            feat = new Feat() {
                FeatId = "tao-te-ching",
                Cost = 8,
                FeatName = "Tao Te Ching",
                Details = "At the end of your turn, if you didn't play any cards, draw 2 cards.",
                RequiredResourceTypes = new ResourceType[] { ResourceType.ART, ResourceType.WISDOM },
                identity = Element.WISDOM,
                OnObtain = (FieldEvents events) => {
                    events.RegisterEvent(GameEvent.END_TURN, (GameMatch match, object args) => {
                        PR_Wait wait = new PR_Wait();
                        if(events.match.myPlayer.cardPlayedThisTurnCounter == 0) {
                            events.FireEventNow(GameEvent.FEAT_TRIGGERED, feat.FeatPlayedIndex);
                            // The second draw starts only when the first has finished, and the
                            // returned wait completes after both, so END_TURN processing waits for
                            // the two draws.
                            events.FireEventNow(GameEvent.DRAW_CARD).SetOnDone(() => {
                                events.FireEventNow(GameEvent.DRAW_CARD).SetOnDone(() => {
                                    wait.Done();
                                });
                            });
                        }
                        else {
                            wait.Done();
                        }
                        return wait;
                    });
                }
            };
        }
        else {
            // Unknown indexes return before any config lookup, and Initialize relies on this null
            // to stop counting feats.
            return null;
        }
        // Config values override the cost and details coded above, looked up by FeatId. int.Parse
        // throws on a cost that is not a number.
        if(featConfigFile.FindGroup(feat.FeatId, out var featConfig)) {
            if(featConfig.FindLine("cost", out WinoLine costLine)) {
                feat.Cost = int.Parse(costLine.value);
            }

            if(featConfig.FindLine("description", out WinoLine descriptionLine)) {
                feat.Details = descriptionLine.value;
            }
        }
        // The increment stacks on top of the configured cost. For example, a base of 9 with an
        // increment of 3 and a multiplier of 2 gives 9 + 3 × 2 = 15.
        feat.Cost += FeatCostIncrement * incrementMultiplier;
        feat.FeatSlotIndex = -1;
        return feat;
    }

    /// <summary>
    /// Gives +1 production to every character tied for the lowest base production. It compares
    /// baseValue, so its own buff, which changes only currentValue, never shifts the minimum
    /// between calls.
    /// </summary>
    public static void DemocracyEffect(GameMatch match, Feat feat) {
        Character[] characters = match.myField.GetCharacters();
        // With no character that has production, lowestCost stays 99999, nothing is buffed, and
        // the earlier buff has still been removed.
        int lowestCost = 99999;
        // Removing from all previous targets first keeps re-runs from stacking the buff and drops
        // characters that are no longer among the lowest.
        feat.OwnedEffect.Remove(match.events);
        for(var i = 0; i < characters.Length; i++) {
            if(characters[i] == null || characters[i].card.ResourceProduction == null) {
                continue;
            }
            if(characters[i].card.ResourceProduction.baseValue < lowestCost) {
                lowestCost = characters[i].card.ResourceProduction.baseValue;
            }
        }
        for(var i = 0; i < characters.Length; i++) {
            if(characters[i] == null || characters[i].card.ResourceProduction == null) {
                continue;
            }
            // All ties are buffed. With base values 2, 1 and 1, both characters at 1 get +1,
            // giving current values of 2, 2 and 2 if undamaged.
            if(characters[i].card.ResourceProduction.baseValue == lowestCost) {
                feat.OwnedEffect.Apply(characters[i].card, match.events);
            }
        }
    }
}
