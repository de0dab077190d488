using UnityEngine;

/// <summary>
/// Main and the most used script in the project.
/// Stores, subscribes and calles methods for all events in the project.
/// </summary>
public class EventHandler : MonoBehaviour 
{

    /// <summary>
    /// Static EventHandler singleton.
    /// </summary>
	public static EventHandler instance;

	void Awake()
	{
		// The last EventHandler to run Awake becomes the instance.
		instance = this;
	}

    /// <summary>
    /// Subscribes the object to all events from EventTypes
    /// </summary>
	void Start () 
	{
        // Subscriptions start in Start, so events sent before then are not handled here.
        Messenger.AddListener<Vector2>(EventTypes.ON_MAP_CLICK_AT_VECTOR2, OnMapClickAt);
        Messenger.AddListener<Vector2, int, IActionObject>(EventTypes.ON_FIRE_AT_VECTOR2_INT_IACTION_OBJECT,
            OnFireAt);
        Messenger.AddListener(EventTypes.ON_RIGHT_MOUSE_BUTTON_CLICK_VOID, OnRightMouseButtonCick);
        Messenger.AddListener<IActionObject>(EventTypes.ON_IACTION_OBJECT_DESTROYED, OnObjectDestroyed);
        Messenger.AddListener<IActionObject, Point>(EventTypes.ON_UNIT_MOVED_IACTION_OBJECT_POINT,
            OnUnitMoved);

        Messenger.AddListener(EventTypes.ON_OPTIONS_OPENED_VOID, OnOptionsOpened);
        Messenger.AddListener(EventTypes.ON_OPTIONS_CLOSED_VOID, OnOptionsClosed);
	}

    /// <summary>
    /// Clamps clicked Vector2 position in the map bounds.
    /// </summary>
    /// <param name="roundedPos"></param>
	public void OnMapClickAt(Vector2 roundedPos)
	{
		
		// x is clamped to the map columns. Map rows are stored as negative world y, so y is taken
		// as positive, clamped and negated again: y = -50 with Height 40 becomes -39.
		roundedPos.x = Mathf.Clamp (roundedPos.x, 0, World.world.Width - 1);
		roundedPos.y = - Mathf.Clamp (Mathf.Abs (roundedPos.y), 0, World.world.Height - 1);

        World.world.SelectMapItemAt (roundedPos);
	}

    /// <summary>
    /// Deselects previously selected units and structure from map.
    /// </summary>
	public void OnRightMouseButtonCick()
	{
        World.world.DeselectMapItems ();
	}

    /// <summary>
    /// Makes damage at the specific map position.
    /// </summary>
    /// <param name="roundedPos">Position at which a damage was done.</param>
    /// <param name="damage">Damage which was done</param>
    /// <param name="aggressor">IAction object - who made damage. Used to track a target if it exists.</param>
	public void OnFireAt(Vector2 roundedPos, int damage, IActionObject aggressor)
	{
		World.world.DamageObjectAt (roundedPos, damage, aggressor);
	}

    /// <summary>
    /// Removes the given IAction object from the world map.
    /// </summary>
    /// <param name="destroyedObject">The given IAction to remove from map.</param>
	public void OnObjectDestroyed(IActionObject destroyedObject)
	{
		World.world.DeleteActionObject (destroyedObject);
	}

    /// <summary>
    /// Handler for OnUnitMoved event.
    /// Called when unit is moved to the new position.
    /// </summary>
    /// <param name="unit">The moved unit</param>
    /// <param name="lastPosition">Last position of the moved unit</param>
	public void OnUnitMoved(IActionObject unit, Point lastPosition)
	{
		// The old cell is cleared before the new one is written; in the reverse order, a move that
		// stays in the same cell would erase the unit's own ID.
		World.world.SetObjectIDToMap(-1, lastPosition.row, lastPosition.column, unit);
		World.world.SetObjectIDToMap (unit.GetID (), unit.GetPosition().row, unit.GetPosition().column, unit);

		// Only the player's own ground units clear fog; Carryall and Thopter tags are excluded.
		if (World.world.IsTagContainsPlayerName (unit.GetTag()) 
			&& !unit.GetTag ().Contains("Carryall")  
			&& !unit.GetTag ().Contains ("Thopter")) 
		{
            World.world.DeleteFogArea (unit.GetPosition (), unit.GetFieldOfViwe ());
		}
	}

    /// <summary>
    /// Handler for OnOptionsOpened event.
    /// </summary>
    public void OnOptionsOpened()
    {
        // Setting timeScale to 0 also freezes WaitForSeconds in every coroutine, so the enemy AI
        // pauses with the options screen.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Handler for OnOptionsOnClosed event.
    /// </summary>
    public void OnOptionsClosed()
    {
        Time.timeScale = 1f;
    }

	void Update () 
	{
	}
}
