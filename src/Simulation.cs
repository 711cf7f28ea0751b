/*
 * Describes one simulated move: the command kind, plus indices for the card, feat and target it
 * acts on.
 */
using UnityEngine;
public struct SimulationCommand
{
    public SimulationCommandType type;
    public int CardIndex;
    public int FeatIndex;
    public int TargetIndex;

}

public enum SimulationCommandType
{
    PLAY_CARD,
    BUY_FEAT,
    PLAY_IDEA,
}
