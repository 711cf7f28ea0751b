/*
 * A card's production value: effects raise or lower currentValue while baseValue stays fixed.
 */
using UnityEngine;

public class CardResource {
    public int baseValue;
    public int currentValue;
    public ResourceType resourceType;
}
