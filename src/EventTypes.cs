/*
 * Holds the string keys that Messenger broadcasters and listeners share to name game events. A
 * sender and its listeners must use the same constant. The suffix names the listener's argument
 * types; for example, EventHandler registers ON_FIRE_AT_VECTOR2_INT_IACTION_OBJECT with a Vector2,
 * int, IActionObject handler.
 */
using UnityEngine;

/// <summary>
/// This script does not contain any methods. It contains all const strings for every event in the game.
/// </summary>
public class EventTypes : MonoBehaviour
{
    public const string ON_MAP_CLICK_AT_VECTOR2 = "On Map Click At Vector2";

    public const string ON_RIGHT_MOUSE_BUTTON_CLICK_VOID = "On Right Mouse Button Cick";

    public const string ON_FIRE_AT_VECTOR2_INT_IACTION_OBJECT = "On Fire At Vector2 Int";

    public const string ON_UNIT_MOVED_IACTION_OBJECT_POINT = "On Unit Moved IAction Object";

    /// <summary>
    /// Enemy and EventHandler both listen here, so one destroyed object leaves the world map and
    /// its owner's building or unit records.
    /// </summary>
    public const string ON_IACTION_OBJECT_DESTROYED = "On IAction Object Destroyed";

    public const string ON_IACTION_OBJECT_CREATED = "On IAction Object Created";

    public const string ON_ITEM_ORDERED_STRING_INT = "On Item Ordered String Int";

    public const string ON_ITEM_CANCELED_STRING_INT = "On Item Canceled String Int";

    public const string ON_STORE_OPENED_VOID = "On Store Opened Void";

    public const string ON_STORE_CLOSED_VOID = "On Store Closed Void";

    public const string ON_OPTIONS_OPENED_VOID = "On Options Opened Void";

    public const string ON_OPTIONS_CLOSED_VOID = "On Options Closed Void";

    /// <summary>
    /// Enemy stops its UpdateEnemyAI and CheckBuildings coroutines on this event.
    /// </summary>
    public const string ON_END_GAME_VOID = "On End Game Void";

    public const string ON_BUILDING_CREATED_STRING = "On Building Created String";

    public const string ON_BUILDING_PLACED_STRING_VECTOR3 = "On Building Placed String Vector3";
} 
