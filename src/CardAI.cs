/*
 * Per-card opponent hint: a harmful flag, a base bias, and a delegate computing a bias adjustment
 * from FieldEvents and a Play.
 */
using System;
public struct CardAI
{
    public bool IsHarmful;
    public int Bias;
    public Func<FieldEvents, Play, int> GetBiasAdjustment;
}
