/*
 * Holds one wonder's data and callbacks as built by Feats.CreateFeat; every callback reports
 * FeatPlayedIndex in FEAT_TRIGGERED.
 */
using System;

public class Feat {
    public int FeatPlayedIndex = -1;
    public string FeatId;
    public int Cost;
    public string FeatName;
    public string Details;
    public int FeatSlotIndex;
    public Element identity;

    /// <summary>
    /// The Add methods in Field keep one unit of room free for each type listed here until that
    /// type has been paid.
    /// </summary>
    public ResourceType[] RequiredResourceTypes;
    public Action<FieldEvents> OnObtain;
    public Func<GameMatch, object, PR_Wait> OnBeginTurn;

    public Effect OwnedEffect;

    public int EffectCounter;

    public Func<FieldEvents, bool> CheckRequirements;
}
