/*
 * One board position that holds at most one structure and one character.
 */
using System;

[Serializable]
public class FieldSlot {
    public Structure structure;
    public Character character;
}
