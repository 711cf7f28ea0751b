/*
 * Holds one player's board: nine slots forming three lanes of three, plus the feat resources paid
 * in each of the three feat positions. Characters in a lane are kept packed toward the lane's
 * front slot: placement fills the first free slot, and DestroyCharacter shifts the survivors
 * forward while firing CHARACTER_MOVED for each shift. The AddArt, AddScience and AddWisdom
 * methods pay toward a feat's cost but cap each payment, so that a required resource type still
 * missing always has room left. The lookups return fresh arrays that match slot indexes, with null
 * where a slot is empty.
 */
using UnityEngine;

public class Field {
    public FeatResources[] featResources;
    public FieldSlot[] slots;

    public Field() {
        // Lane L owns slots 3L, 3L + 1 and 3L + 2, so lane 1 is slots 3 to 5. Every method here
        // assumes this layout and lanes 0 to 2.
        this.slots = new FieldSlot[9];
        for(var index = 0; index < this.slots.Length; index++) {
            this.slots[index] = new FieldSlot();
        }
        // Indexed by featIndex 0 to 2 in the Add methods. Each entry is a struct held in the
        // array, so callers change it through the array element.
        this.featResources = new FeatResources[3];
    }

    public int GetAvailableCharacterIndex(int lane) {
        // Returns the front-most empty character slot in the lane, or -1 when all three are taken.
        int index = lane * 3;
        if(this.slots[index].character == null) {
            return index;
        }
        if(this.slots[index + 1].character == null) {
            return index + 1;
        }
        if(this.slots[index + 2].character == null) {
            return index + 2;
        }
        return -1;
    }

    /// <summary>
    /// Works like the character search but checks structures, which are tracked separately in the
    /// same slots.
    /// </summary>
    public int GetAvailableStructureIndex(int lane) {
        int index = lane * 3;
        Structure[] structures = this.GetStructures();
        if(structures[index] == null) {
            return index;
        }
        if(structures[index + 1] == null) {
            return index + 1;
        }
        if(structures[index + 2] == null) {
            return index + 2;
        }
        return -1;
    }

    /// <summary>
    /// Returns the front-most occupied slot index, or -1 when the lane is empty, which
    /// HasCharactersInLane relies on.
    /// </summary>
    public int GetFirstCharacterInLane(int lane) {
        Character[] characters = this.GetCharacters();
        int index = lane * 3;
        if(characters[index] != null) {
            return index;
        }
        else if(characters[index + 1] != null) {
            return index + 1;
        }
        else if(characters[index + 2] != null) {
            return index + 2;
        }
        return -1;
    }

    /// <summary>
    /// Clears the slot, then packs the lane's remaining characters toward the front. Destroying the
    /// front character of a full lane moves 1 to 0 and then 2 to 1, and destroying the middle one
    /// moves only 2 to 1.
    /// </summary>
    public PR_Wait DestroyCharacter(int fieldIndex, FieldEvents fieldEvents) {
        this.slots[fieldIndex].character = null;
        int lane = fieldIndex / 3;
        int firstSlotIndex = lane * 3;
        int secondSlotIndex = lane * 3 + 1;
        int thirdSlotIndex = lane * 3 + 2;
        // Each CHARACTER_MOVED event starts at once, and its first handler runs before the slots
        // are reassigned. That is why the args carry the card and both indexes instead of relying
        // on the slots.
        if(this.slots[secondSlotIndex].character == null && this.slots[thirdSlotIndex].character != null) {
            fieldEvents.FireEventNow(GameEvent.CHARACTER_MOVED, new CharacterMovedArgs() { fromFieldIndex = thirdSlotIndex, toFieldIndex = secondSlotIndex, movedCard = this.slots[thirdSlotIndex].character.card });
            this.slots[secondSlotIndex].character = this.slots[thirdSlotIndex].character;
            this.slots[thirdSlotIndex].character = null;
        }

        // This second step runs after the first. If only the third slot was left behind a gap in
        // the front two, it moves from 2 to 1 and then from 1 to 0, and each step fires its own
        // event.
        if(this.slots[firstSlotIndex].character == null && this.slots[secondSlotIndex].character != null) {
            PR_Wait result = fieldEvents.FireEventNow(GameEvent.CHARACTER_MOVED, new CharacterMovedArgs() { fromFieldIndex = secondSlotIndex, toFieldIndex = firstSlotIndex, movedCard = this.slots[secondSlotIndex].character.card });
            this.slots[firstSlotIndex].character = this.slots[secondSlotIndex].character;
            this.slots[secondSlotIndex].character = null;

            // The third slot can only still be filled here if the first step did not move it, so
            // this third move runs only in that case.
            if(this.slots[thirdSlotIndex].character != null) {
                result = fieldEvents.FireEventNow(GameEvent.CHARACTER_MOVED, new CharacterMovedArgs() { fromFieldIndex = thirdSlotIndex, toFieldIndex = secondSlotIndex, movedCard = this.slots[thirdSlotIndex].character.card });
                this.slots[secondSlotIndex].character = this.slots[thirdSlotIndex].character;
                this.slots[thirdSlotIndex].character = null;
            }
            // The returned wait covers only the last event fired in this branch. When only the
            // first step ran, the method returns Instant, and nobody waits on that move's event.
            return result;
        }

        return PR_Wait.Instant;
    }

    /// <summary>
    /// Characters and buildings become able to act. Structures without a card, which are feat
    /// structures, keep their flag.
    /// </summary>
    public void ClearSummoningSickness() {
        Character[] characters = this.GetCharacters();
        for(var i = 0; i < characters.Length; i++) {
            if(characters[i] != null) {
                characters[i].SummoningSickness = false;
            }
        }
        Structure[] structures = this.GetStructures();
        for(var i = 0; i < structures.Length; i++) {
            if(structures[i] != null && structures[i].card != null) {
                structures[i].SummoningSickness = false;
            }
        }
    }

    public Character[] GetCharacters() {
        // A snapshot copy, so writing into the returned array does not change the field.
        Character[] characters = new Character[this.slots.Length];
        for(var i = 0; i < this.slots.Length; i++) {
            characters[i] = this.slots[i].character;
        }
        return characters;
    }

    public Structure[] GetStructures() {
        Structure[] structures = new Structure[this.slots.Length];
        for(var i = 0; i < this.slots.Length; i++) {
            structures[i] = this.slots[i].structure;
        }
        return structures;
    }

    public bool HasCharactersInLane(int lane) {
        if(this.GetFirstCharacterInLane(lane) == -1) {
            return false;
        }
        return true;
    }

    public bool HasCharacterInSlot(int slot) {
        if(this.slots[slot].character == null) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike GetCharacters, this returns the live slot objects, so changing their contents changes
    /// the board.
    /// </summary>
    public FieldSlot[] GetSlotsForLane(int lane) {
        int startingIndex = lane * 3;
        return new[] { slots[startingIndex], slots[startingIndex + 1], slots[startingIndex + 2] };
    }

    /// <summary>
    /// Stable payments toward feats survive, and only this turn's fleeting part is dropped.
    /// </summary>
    public void PurgeFleetingResources() {
        for(var i = 0; i < this.featResources.Length; i++) {
            this.featResources[i].art.fleeting = 0;
            this.featResources[i].science.fleeting = 0;
            this.featResources[i].wisdom.fleeting = 0;
        }
    }

    /// <summary>
    /// Pays art toward the feat in featIndex, capped so that the total never passes feat.Cost while
    /// still leaving one unit of room for each required type not yet paid. A value below 0 is
    /// clamped to 0.
    /// </summary>
    public void AddArt(int value, int featIndex, Feat feat, bool isFleeting = false) {
        int totalCost = featResources[featIndex].GetTotalResources();
        // This is how much of the cost is still open, with fleeting resources counted.
        int toPayCost = (feat.Cost - totalCost);
        // Because FeatResources is a struct, this is a copy: adding the full value to it tests
        // which required types would be present without changing the field.
        FeatResources trialFeatResources = this.featResources[featIndex];
        // Starts at minus the number of required types and gains 1 for each one present after the
        // trial add, so it ends as minus the number of types still missing.
        int resourcesDelta = -feat.RequiredResourceTypes.Length;
        trialFeatResources.art += value;
        for(int i = 0; i < feat.RequiredResourceTypes.Length; i++) {
            switch(feat.RequiredResourceTypes[i]) {
                case ResourceType.ART:
                    if(trialFeatResources.art.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.SCIENCE:
                    if(trialFeatResources.science.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.WISDOM:
                    if(trialFeatResources.wisdom.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
            }
        }
        // For example, with a cost of 9, required types ART and SCIENCE and nothing paid:
        // toPayCost is 9, trial art is above 0 and science is 0, so the delta is -1 and adding 10
        // art pays 8, which leaves 1 for science.
        int valueToCap = Mathf.Clamp(value, 0, toPayCost + resourcesDelta);
        // The cap is the same either way, and only the part of the resource being filled differs.
        if(isFleeting) {
            this.featResources[featIndex].art.fleeting += valueToCap;
        }
        else {
            this.featResources[featIndex].art += valueToCap;
        }
    }

    /// <summary>
    /// Uses the same capping as AddArt, with science as the type being added to the trial copy.
    /// </summary>
    public void AddScience(int value, int featIndex, Feat feat, bool isFleeting = false) {
        int totalCost = featResources[featIndex].GetTotalResources();
        int toPayCost = (feat.Cost - totalCost);
        FeatResources trialFeatResources = this.featResources[featIndex];
        int resourcesDelta = -feat.RequiredResourceTypes.Length;
        trialFeatResources.science += value;
        for(int i = 0; i < feat.RequiredResourceTypes.Length; i++) {
            switch(feat.RequiredResourceTypes[i]) {
                case ResourceType.ART:
                    if(trialFeatResources.art.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.SCIENCE:
                    if(trialFeatResources.science.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.WISDOM:
                    if(trialFeatResources.wisdom.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
            }
        }
        int valueToCap = Mathf.Clamp(value, 0, toPayCost + resourcesDelta);
        if(isFleeting) {
            this.featResources[featIndex].science.fleeting += valueToCap;
        }
        else {
            this.featResources[featIndex].science += valueToCap;
        }
    }

    /// <summary>
    /// Uses the same capping as AddArt, with wisdom as the type being added to the trial copy.
    /// </summary>
    public void AddWisdom(int value, int featIndex, Feat feat, bool isFleeting = false) {
        int totalCost = featResources[featIndex].GetTotalResources();
        int toPayCost = (feat.Cost - totalCost);
        FeatResources trialFeatResources = this.featResources[featIndex];
        int resourcesDelta = -feat.RequiredResourceTypes.Length;
        trialFeatResources.wisdom += value;
        for(int i = 0; i < feat.RequiredResourceTypes.Length; i++) {
            switch(feat.RequiredResourceTypes[i]) {
                case ResourceType.ART:
                    if(trialFeatResources.art.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.SCIENCE:
                    if(trialFeatResources.science.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
                case ResourceType.WISDOM:
                    if(trialFeatResources.wisdom.Value > 0) {
                        resourcesDelta++;
                    }
                    break;
            }
        }
        int valueToCap = Mathf.Clamp(value, 0, toPayCost + resourcesDelta);
        if(isFleeting) {
            this.featResources[featIndex].wisdom.fleeting += valueToCap;
        }
        else {
            this.featResources[featIndex].wisdom += valueToCap;
        }
    }
}
