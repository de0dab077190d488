/*
 * Drives the preview shown before a building is placed. Each tile in sprites marks one grid cell
 * and is recolored green or red every frame by CheckTransforms. The preview moves in steps toward
 * newPos with MoveTowards, and isMoving blocks any new step until it arrives. Steps come from the
 * keyboard, from a single mouse click after a 0.45 s wait, or from a stationary touch. A double
 * click within 0.45 s, or Return, Space or E, confirms through PlaceBuilding, which broadcasts the
 * building name and rounded position and destroys the preview.
 */
using UnityEngine;
using System.Collections;

public class BuildingArea : MonoBehaviour 
{
    #region Fields
    public GameObject go_this;
    public Transform tr_trans = null;
    public tk2dSprite[] sprites = null;
    public World.Dimensions size = World.Dimensions._1x1_;
    public string willBeBuilding;
    public string greenArea = "Build area green";
    public string redArea = "Build area red";
    public float speed = 2;
    public bool isMoving = false;

    /// <summary>
    /// Step lengths in world units for keyboard moves.
    /// </summary>
    float xIncrement = 1, yIncrement = 1;
    bool isConcrete = false;
    bool isKeyboardControllEnabled = false;
    Vector3 clickedPosition;
    Transform[] spriteTransforms;
    Vector3 newPos;
    /// <summary>
    /// Last rounded touch point, so a held touch steps again only when it lands on a different
    /// rounded point.
    /// </summary>
    Vector3 prevRoundedPos;
    /// <summary>
    /// realtimeSinceStartup of the previous mouse click, used for double-click timing.
    /// </summary>
    float time;
	bool timeWaited;
	bool isNormalClick;

    enum UpDown
    {
        Up,
        Down,
        NoMove
    }

    enum RightLeft
    {
        Right,
        Left,
        NoMove
    }
    #endregion

    #region Methods
    // Use this for initialization
    void Start() 
    {
        // Tile transforms are cached once; CheckTransforms reads this array, so it must not run
        // before Start.
        spriteTransforms = new Transform[sprites.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            spriteTransforms[i] = sprites[i].GetComponent<Transform>();
        }

        CheckTransforms();
    }

    /// <summary>
    /// Always returns true, so placement rests on CheckTransforms.
    /// </summary>
    bool CheckLocations()
    {
        return true;
    }

    bool CheckTransforms()
    {
        // Concrete is detected by substring, so any name containing either concrete constant
        // counts as concrete.
        isConcrete = willBeBuilding.Contains(Buildings.CONCRETE1X1) || willBeBuilding.Contains(Buildings.CONCRETE2X2) ? true : false;

        bool anyCellFree = false;
        bool allCellsFree = false;

        for (int i = 0; i < spriteTransforms.Length; i++)
        {
            // Each tile's cell is row -round(y), column round(x). A cell is usable when it holds
            // no action object and IsRockAt is true.
            int row = -Mathf.RoundToInt(spriteTransforms[i].position.y);
            int column = Mathf.RoundToInt(spriteTransforms[i].position.x);

            //if concrete
            if (isConcrete)
            {
                // Concrete tiles are colored one by one, and one usable cell is enough for the
                // result to be true.
                if (World.world.IsActionObjectAt(row, column) || !World.world.IsRockAt(row, column))
                {

                    sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(redArea);
                }
                else
                {
                    sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(greenArea);
                    anyCellFree = true;
                }
            }

            //if not concrete
            else
            {
                // Other buildings stop at the first unusable cell; allCellsFree ends true only
                // when every cell passed, and it stays false when there are no tiles.
                if (World.world.IsActionObjectAt(row, column) || !World.world.IsRockAt(row, column))
                {
                    allCellsFree = false;
                    break;
                }
                allCellsFree = true;
            }
        }

        //if concrete and anyCellFree true
        if (isConcrete)
        {
            return anyCellFree;
        }

        //if not concrete and allCellsFree true
        for (int i = 0; i < sprites.Length; i++)
        {
            if (allCellsFree)
            {
                sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(greenArea);
            }
            else
            {
                sprites[i].spriteId = sprites[i].Collection.GetSpriteIdByName(redArea);
            }
        }

        return allCellsFree;
    }

    IEnumerator WaiteTime()
    {
        // timeWaited is false for 0.45 s after each restart and then stays true until the next
        // restart.
        timeWaited = false;
        yield return new WaitForSeconds(0.45f);
        timeWaited = true;
    }

    void PlaceBuilding(Vector2 mousePosition)
    {
        // A click must fall inside the footprint centered on the preview; keyboard confirm passes
        // the preview's own position, which is always inside.
        Bounds buildingBounds = new Bounds((Vector2)tr_trans.position, ActionObjectInformation.GetSizeToVector2(size));

        if (!isMoving &&
             buildingBounds.Contains(mousePosition) &&
             CheckTransforms() &&
             CheckLocations())
        {
            SoundController.instance.PlaySound(SoundsEnum.Placement);

            // Concrete and other buildings get different depths before BuildingRegistrator rounds
            // the position for the footprint size.
            Vector3 buildedBuildingPosition = isConcrete ?
                new Vector3(tr_trans.position.x, tr_trans.position.y, SpriteDepths.CONCRETE) :
                new Vector3(tr_trans.position.x, tr_trans.position.y, SpriteDepths.BUILDINGS);

            buildedBuildingPosition = BuildingRegistrator.GetRoundedPosition(buildedBuildingPosition, size);

            Messenger.Broadcast<string, Vector3>("On Building Placed String Vector3",
                                                 willBeBuilding,
                                                 buildedBuildingPosition);
            // The preview is destroyed only after a valid broadcast; a failed attempt plays the
            // invalid sound and keeps it.
            Destroy(go_this);
        }
        else
        {
            SoundController.instance.PlaySound(SoundsEnum.InvalidSelect);
        } 
    }


    // Update is called once per frame
    void Update() 
    {
        if (isKeyboardControllEnabled)
        {
            // up
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (!isMoving)
                {
                    isMoving = true;
                    newPos = tr_trans.position + Vector3.up * yIncrement;
                }
            }

            // down
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (!isMoving)
                {
                    isMoving = true;
                    newPos = tr_trans.position + Vector3.down * yIncrement;
                }
            }

            // right
            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (!isMoving)
                {
                    isMoving = true;
                    newPos = tr_trans.position + Vector3.right * xIncrement;
                }
            }

            // left
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (!isMoving)
                {
                    isMoving = true;
                    newPos = tr_trans.position + Vector3.left * xIncrement;
                }
            }

            // apply
            if (Input.GetKeyDown(KeyCode.Return) ||
                 Input.GetKeyDown(KeyCode.Space) ||
                 Input.GetKeyDown(KeyCode.E))
            {
                if (!isMoving)
                {
                    PlaceBuilding(tr_trans.position);
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A click within 0.45 s of the previous one is a double click: it tries to place at
            // the mouse point and cancels the pending single click.
            if ((Time.realtimeSinceStartup - time) <= 0.45f)
            {             
                PlaceBuilding(GameCamera.instance.cam_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition));

                isNormalClick = false;
            }
            else
            {                              
                isNormalClick = true;

                // The timer restarts so a single click is acted on only 0.45 s after the latest
                // click, once a second click can no longer make it a double click.
                StopCoroutine("WaiteTime"); 
                StartCoroutine("WaiteTime");
            }

            time = Time.realtimeSinceStartup;
        }

        // The pending single click acts once the timer has run and no move is under way, aiming at
        // the mouse's current position rather than where it was clicked.
        if (isNormalClick == true && timeWaited == true && isMoving == false)
        {        
            clickedPosition = GameCamera.instance.cam_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 roundedPos = new Vector3(Mathf.Round(clickedPosition.x), Mathf.Round(clickedPosition.y), tr_trans.position.z);
            // Direction toward the rounded point, turned by MakeVector2OneOne into the offset
            // added to the current position.
            Vector3 normalized = (roundedPos - tr_trans.position).normalized;
            Vector2 vector2OneOne = World.Directions2D.MakeVector2OneOne(normalized);
            newPos = tr_trans.position + (Vector3)vector2OneOne;

            isNormalClick = false;

			isMoving = true;
        }

        #region Touch control
		if (Input.touchCount > 0)
        {
			// check if player touch the field
			if (Input.GetTouch(0).phase == TouchPhase.Stationary && !isMoving) 
            {
				// The touch target is read from Input.mousePosition, not from the Touch itself.
				clickedPosition = GameCamera.instance.cam_camera.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);

				Vector3 rPos = new Vector3 (Mathf.Round(clickedPosition.x), Mathf.Round(clickedPosition.y), tr_trans.position.z);
				Vector3 normalized = (rPos - tr_trans.position).normalized;
				Vector2 vector2OneOne = World.Directions2D.MakeVector2OneOne (normalized);

                // hold position
                if (rPos != prevRoundedPos)
                {
                    newPos = tr_trans.position + (Vector3)vector2OneOne;

                    isNormalClick = false;
                    isMoving = true;
                }

                prevRoundedPos = rPos;

			} 
		}
		#endregion 

        if (isMoving)
        {
            // MoveTowards returns newPos exactly once it is within one frame's distance, so the
            // equality check ends the move.
            tr_trans.position = Vector3.MoveTowards(tr_trans.position, newPos, Time.deltaTime * speed);

            if (tr_trans.position == newPos)
            {
                isMoving = false;
            }
        }

        // Tiles are recolored every frame, mid-move included, so they match the cells currently
        // covered.
        CheckTransforms();
    }

//Debug
    void onGUI()
    {
        GUILayout.Label("isNormalClick: " + isNormalClick);
        GUILayout.Label("timeWaited: " + timeWaited);
        GUILayout.Label("isMoving: " + isMoving);
    }

	void onDrawGizmos()
    {
        Bounds buildingBounds = new Bounds(tr_trans.position, ActionObjectInformation.GetSizeToVector2(size));

        Gizmos.DrawCube(buildingBounds.center, buildingBounds.size);
    }
    #endregion
}
