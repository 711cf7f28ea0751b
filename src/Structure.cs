/*
 * A placed building or a feat on the board; the constructor used decides which. A building shares
 * its card's CardResource object, so buffs on either one show on both.
 */
using System.Collections.Generic;
using UnityEngine;

public class Structure {
    /// <summary>
    /// Buildings always start sick, while feat structures take the global PR_Core setting.
    /// </summary>
    public bool SummoningSickness = true;
    StructureType structureType;
    public Card card;
    public Feat feat;
    public CardResource ResourceProduction;
    public List<Effect> AppliedEffects = new List<Effect>();

    public Effect OwnedEffect;
    public int FieldIndex = -1;

    public Structure(Card building) {
        ResourceProduction = building.ResourceProduction;
        structureType = StructureType.BUILDING;
        card = building;
    }

    public Structure(Feat feat) {
        structureType = StructureType.FEAT;
        this.feat = feat;
        SummoningSickness = PR_Core.instance.SummoningSickness;
    }
}
