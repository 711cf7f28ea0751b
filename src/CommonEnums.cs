/// <summary>
/// Declares the shared enumerations that game logic, input handling and rendering switch on. None
/// of the members have explicit values, so each member's number is its position counting from zero.
/// The first member is each type's default, for example PRESENTATION for GamePhase. Reordering or
/// inserting members changes the stored numbers in any code or serialized Unity data that keeps
/// them as integers.
/// </summary>
public enum GamePhase
{
    PRESENTATION,
    MY_TURN,
    ENEMY_TURN,
    TUTORIAL,
    GAME_START
}

// Card enums
public enum CardType
{
    CHARACTER,
    BUILDING,
    IDEA,
}

public enum CardAttribute
{
    FLEETING,
    MATCH,
    OCCUPIED,
    PLAY,
    RESIDENT,
    MINUS_X,
    RESOURCE_X,
    TARGETS_ENEMY,
}

// Element identifier
// See also ResourceType
public enum Element
{
    SCIENCE,
    WISDOM,
    ART,
    CULTURE,
    LABOR
}

/// <summary>
/// Shares names with Element, but LABOR and CULTURE are in swapped order, so a cast by number
/// mismatches them: Element.CULTURE is 3, while ResourceType 3 is LABOR. NONE, value 5, has no
/// Element counterpart.
/// </summary>
public enum ResourceType
{
    SCIENCE,
    WISDOM,
    ART,
    LABOR,
    CULTURE,
    NONE
}

/// <summary>
/// A three-member set used by Event, separate from GameEvent; same-named members of the two types
/// are not interchangeable.
/// </summary>
public enum EventType
{
    CHARACTER_PLAYED,
    BUILDING_PLAYED,
    FEAT_OBTAINED,
}

public enum GameEvent
{
    CHARACTER_PLAYED,
    BUILDING_PLAYED,
    IDEA_PLAYED,
    BEGIN_TURN,
    END_TURN,
    CHARACTER_DESTROYED,
    ENEMY_CHARACTER_DESTROYED,
    CHARACTER_BUFFED,
    CHARACTER_MOVED,
    COST_MODIFIERS_CHANGED,
    DRAW_CARD,
    CARD_DRAWN,
    FEAT_RESOURCES_CHANGED,
    PRODUCTION_CHANGED,
    BASE_RESOURCES_CHANGED,
    SLOT_TARGETED,
    ABILITY_TRIGGERED,
    FEAT_TRIGGERED,
    DISPLAY_MARKER,
    ABILITY_PLAYED,
}

// Auxiliary enums
public enum StructureType
{
    FEAT,
    BUILDING
}

public enum PlayType
{
    PLAY_CHARACTER,
    PLAY_BUILDING,
    PLAY_IDEA,
    STOP_PLAYING
}

public enum PlayMode
{
    FIELD,
    TARGET_LANE,
    TARGET_FIELD_SLOT,
    GLOBAL
}

public enum LeanProp
{
    position,
    localPosition,
    x, y, z,
    localX, localY, localZ,
    scale,
    color,
}

// SOUND EFFECTS
public enum PR_SFX
{
    DRAW_CARD,
    ADD_CARD,
    ADD_ALL,
    YOUR_TURN,
    PLACE_CHARACTER,
    PLACE_GIANT,
    PLACE_BUILDING,
    DRAG_GIANT,
    DRAG_COMMON,
    PLAY_GIANT,
    PLAY_CARD,
    FEAT_ACHIEVED_0,
    FEAT_ACHIEVED_1,
    ADD_CULTURE,
    VICTORY_0,
    VICTORY_1,
    ADD_FEAT_RESOURCE,
    ACTIVATE_ABILITY,
    CHARACTER_DESTROYED,
    FIRE_SFX
}

/// <summary>
/// DISABLED is value 0, so an unassigned InputState reads as disabled.
/// </summary>
public enum InputState
{
    DISABLED,
    IDLE,
    BROWSING_HAND,
    DRAGGING_CARD,
    FOCUSING_FEAT,
    DRAGGING_FEAT,
    SHOWING_BUILDINGS,
    FOCUSING_FIELD_SELECTOR,
    VALIDATING_ACTIVATED_ACTION,
    TARGETTING_IDEA
}

// POPULIS RENDER: CARDS
public enum PR_CardState
{
    PRESENTING,
    HAND,
    ENEMY_HAND,
    HAND_FOCUSED,
    HAND_DRAGGING,
    FIELD,
    FIELD_DRAGGING,
    VALIDATING_ACTIVATED_ACTION,
    DISCARDED,
    DETAILS
}

// POPULIS RENDER: FEATS
public enum PR_FeatState
{
    PRESENTING,
    IN_GAME,
    IN_FIELD,
    DRAGGING,
    FOCUSING,
}

public enum PR_GameAreaType
{
    MY_HAND,
    LANE_0,
    LANE_1,
    LANE_2,
    FEATS,
    ENEMY_FIELD
}

public enum PR_HandHintGesture
{
    HOLD,
    DRAG_UP,
    DRAG_DOWN,
    DRAG_UP_SHORT
}
