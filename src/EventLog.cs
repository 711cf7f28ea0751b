/*
 * Holds event records: a serializable GameEvent tag, and an EventType tied to the causing card and
 * a field index.
 */
using UnityEngine;

[System.Serializable]
public struct EventLog
{
    public GameEvent eventFired;
}

public struct Event
{
    public Card causedBy;
    public int fieldIndex;
    public EventType eventType;
}
