/*
 * Maps buildings onto the shared World.world grid and answers placement questions around them.
 * World positions use the world x as the map column and the negated world y as the map row.
 * GetLocationsOfSprites turns a center and a size into the covered cells, which Registrate,
 * UnRegistrate and GetHealthRelevantConcrete write to or read from the map. GetFreeLocations scans
 * a clamped rectangle around a footprint for cells where both IsPassableAt and
 * IsPassableForSoldierAt hold. GetNearestFreePosition widens that search through neighbouring
 * objects, found with GetNearestLocations, until a free cell turns up. GetRoundedPosition snaps a
 * placement to the grid for each footprint size.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class BuildingRegistrator
{
    /// <summary>
    /// Gets the relevant concrete count for health calculations.
    /// Relevent means how many concrete free spots there are.
    /// This method should be used when building is about to be created.
    /// </summary>
    /// <returns>The relevant concrete.</returns>
    /// <param name="size">Size.</param>
    public static int GetHealthRelevantConcrete(Vector2 buildingCenter, World.Dimensions size, IActionObject building)
    {
        // Vector2 is a value type, so Set changes only this local copy; absolute values turn a
        // negative world y into a positive row, matching the row = y, column = x indexing below.
        buildingCenter.Set(Mathf.Abs(buildingCenter.x), Mathf.Abs(buildingCenter.y));

        // Each location holds the column in x and the row in y, both non-negative.
        Vector2[] locations = GetLocationsOfSprites(buildingCenter, size);
        int concreteCellCount = 0;
        for (int i = 0; i < locations.Length; i++)
        {
            if (World.world.IsConcreteAt((int)locations[i].y, (int)locations[i].x))
            {
                concreteCellCount++;
            }
        }

        // Half of the full health is always granted; the other half is shared out across the
        // footprint's cells in proportion to how many of them already hold concrete.
        int maxHealth = ActionObjectInformation.GetHealth(TagParser.GetObjectName(building.GetTag()));
        int healthWithOutConcrete = maxHealth / 2;
        // Integer division truncates the per-cell share first: with a half of 500 and
        // GetConcretesInSize returning 3, each concrete cell is worth 166, so 2 cells give 332 and
        // all 3 would give only 498.
        int healthPerConcrete = (healthWithOutConcrete / ActionObjectInformation.GetConcretesInSize(size)) * concreteCellCount;
        // Because because of deviding building can loss some HP
        if (concreteCellCount == ActionObjectInformation.GetConcretesInSize(size))
        {
            // A fully covered footprint gets the whole half, so in that example the result is 500
            // + 500 = 1000 instead of 998.
            healthPerConcrete = healthWithOutConcrete;
        }
        return healthWithOutConcrete + healthPerConcrete;
    }

    /// <summary>
    /// Claims every footprint cell for ID. The previous occupant of each cell is looked up before
    /// the cell is overwritten, because after SetObjectIDToMap the old ID can no longer be reached
    /// from that cell.
    /// </summary>
    public static void Registrate(int ID, Vector2 buildingCenter, World.Dimensions size, IActionObject building)
    {
        buildingCenter.Set(Mathf.Abs(buildingCenter.x), Mathf.Abs(buildingCenter.y));

        Vector2[] locations = GetLocationsOfSprites(buildingCenter, size);
        for (int i = 0; i < locations.Length; i++)
        {
            if (World.world.IsActionObjectAt((int)locations[i].y, (int)locations[i].x))
            {
                int oldID = World.world.GetObjectIDOnMap((int)locations[i].y, (int)locations[i].x);
                IActionObject oldActionObject = World.world.GetActionObject(oldID);
                if (oldActionObject.GetUnit() != null)
                {
                    // Placing a 1x1 or 2x2 concrete slab leaves a unit standing there unharmed;
                    // any other object hits it with Buildings.DAMAGE.
                    if (!building.GetTag().Contains("Concrete1x1") && !building.GetTag().Contains("Concrete2x2"))
                    {
                        // damage unit as maximum as possible
                        oldActionObject.Damage(Buildings.DAMAGE, null);
                    }
                }
            }
            // The map keeps a concrete ID apart from the object ID, so concrete under the
            // footprint is damaged as well, whatever else stands on the cell.
            if (World.world.IsConcreteAt((int)locations[i].y, (int)locations[i].x))
            {
                int oldID = World.world.GetConcreteIDOnMap((int)locations[i].y, (int)locations[i].x);
                IActionObject oldActionObject = World.world.GetActionObject(oldID);
                /// element is still in world.actionObjects and in concretes array
                oldActionObject.Damage(Buildings.DAMAGE, null); // damage concrete as maximum as possible
            }
            // Written after the damage calls, so the cell ends up owned by ID whatever stood there
            // before.
            World.world.SetObjectIDToMap(ID, (int)locations[i].y, (int)locations[i].x, building);
        }
    }

    /// <summary>
    /// Writes -1 into every footprint cell; it must get the same center and size that Registrate
    /// got, or other cells are cleared and the claimed ones stay claimed.
    /// </summary>
    public static void UnRegistrate(int ID, Vector2 buildingCenter, World.Dimensions size, IActionObject building)
    {
        buildingCenter.Set(Mathf.Abs(buildingCenter.x), Mathf.Abs(buildingCenter.y));

        Vector2[] locations = GetLocationsOfSprites(buildingCenter, size);
        for (int i = 0; i < locations.Length; i++)
        {
            World.world.SetObjectIDToMap(-1, (int)locations[i].y, (int)locations[i].x, building);
        }
    }

    /// <summary>
    /// Turns a footprint center into the cells it covers, as (column, row) pairs with absolute
    /// values applied. The offsets follow the centers from GetRoundedPosition: 1x1 and 3x3 centers
    /// sit on a cell and use whole direction steps, while a 2x2 center sits on half-units, so its
    /// diagonals are halved.
    /// </summary>
    public static Vector2[] GetLocationsOfSprites(Vector2 buildingCenter, World.Dimensions size)
    {
        switch (size)
        {
            case World.Dimensions._1x1_:
                // A 1x1 footprint is just the center cell.
                return new Vector2[] { new Vector2(Mathf.Abs(buildingCenter.x), Mathf.Abs(buildingCenter.y)) };
            case World.Dimensions._2x2_:
                {
                    Vector2 upLeft = World.Directions2D.UP_LEFT / 2f;
                    Vector2 upRight = World.Directions2D.UP_RIGHT / 2f;
                    Vector2 downLeft = World.Directions2D.DOWN_LEFT / 2f;
                    Vector2 downRight = World.Directions2D.DOWN_RIGHT / 2f;
                    Vector2[] directions = new Vector2[] { upLeft, upRight, downLeft, downRight };
                    Vector2[] sprites = new Vector2[directions.Length];
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].x = Mathf.Abs(buildingCenter.x + directions[i].x);
                        sprites[i].y = Mathf.Abs(buildingCenter.y + directions[i].y);
                    }
                    return sprites;
                }
            case World.Dimensions._3x3_:
                {
                    // The eight directions plus STOP, which gives the center cell itself, cover
                    // the 3x3 block.
                    Vector2[] directions = new Vector2[]
                    { World.Directions2D.UP_LEFT, World.Directions2D.UP_RIGHT, World.Directions2D.DOWN_LEFT,
                    World.Directions2D.DOWN_RIGHT, World.Directions2D.UP, World.Directions2D.DOWN,
                    World.Directions2D.LEFT,  World.Directions2D.STOP, World.Directions2D.RIGHT};

                    Vector2[] sprites = new Vector2[directions.Length];
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].x = Mathf.Abs(buildingCenter.x + directions[i].x);
                        sprites[i].y = Mathf.Abs(buildingCenter.y + directions[i].y);
                    }
                    return sprites;
                }
            // Six cells: halved UP and DOWN, plus the four diagonals with full x and halved y,
            // matching GetRoundedPosition, which keeps a 3x2 x whole and puts y on a half-unit.
            case World.Dimensions._3x2_:
                {
                    // get direction and divide it by two to get free place sprite directions
                    Vector2 upSprite = World.Directions2D.UP / 2f;
                    Vector2 downSprite = World.Directions2D.DOWN / 2f;
                    // 3x2
                    // 1 * 2
                    // - - -     - - -     up
                    // - - -     up left   up right
                    // - x -  -> left      right
                    // v - -     down left downright
                    // - - -     down      down
                    // - - -
                    Vector2 upLeft = new Vector2(World.Directions2D.UP_LEFT.x, World.Directions2D.UP_LEFT.y / 2f);
                    Vector2 upRight = new Vector2(World.Directions2D.UP_RIGHT.x, World.Directions2D.UP_RIGHT.y / 2f);
                    Vector2 downLeft = new Vector2(World.Directions2D.DOWN_LEFT.x, World.Directions2D.DOWN_LEFT.y / 2f);
                    Vector2 downRight = new Vector2(World.Directions2D.DOWN_RIGHT.x, World.Directions2D.DOWN_RIGHT.y / 2f);
                    Vector2[] directions = new Vector2[]
                    { upLeft, upRight, downLeft, downRight, upSprite, downSprite };
                    Vector2[] sprites = new Vector2[directions.Length];
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i].x = Mathf.Abs(buildingCenter.x + directions[i].x);
                        sprites[i].y = Mathf.Abs(buildingCenter.y + directions[i].y);
                    }
                    return sprites;
                }
        }
        // A size not handled above logs a warning and yields null instead of an array.
        Debug.LogWarning("Unknown dimension: " + size);
        return null;
    }

    /// <summary>
    /// Wide-area locations are only used when the tight ring is empty. If both are empty, it
    /// returns Vector2.zero, which callers read as no free location.
    /// </summary>
    public static Vector2 GetRandomFreeLocation(Vector2 buildingCenter, World.Dimensions size)
    {
        // A false flag scans only the ring next to the footprint, so nearby cells are preferred
        // over the wide area.
        Vector2[] locations = GetFreeLocations(buildingCenter, size, false);
        if (locations.Length == 0)
        {
            locations = GetFreeLocations(buildingCenter, size, true);
        }
        // Random.Range with integer arguments excludes the upper bound, so any index from 0 to
        // Length - 1 can be picked.
        return locations.Length > 0 ? locations[UnityEngine.Random.Range(0, locations.Length)] : Vector2.zero;
    }

    /// <summary>
    /// Gets the free locations around building.
    /// </summary>
    /// <returns>The free locations.</returns>
    /// <param name="buildingCenter">Building center.</param>
    /// <param name="size">Size.</param>
    public static Vector2[] GetFreeLocations(Vector2 buildingCenter, World.Dimensions size, bool isCheckWideArea)
    {
        // Returns world positions (column, -row). For the larger sizes a whole rectangle is
        // scanned, so a cell under the building itself is included whenever the map reports it
        // passable; isCheckWideArea multiplies the rectangle's reach by four.
        switch (size)
        {
            case World.Dimensions._1x1_:
                {
                    Vector2[] directions = World.Directions2D.Array;
                    List<Vector2> freeLocations = new List<Vector2>();
                    for (int i = 0; i < directions.Length; i++)
                    {
                        // check free locations around building center
                        int coulomn = (int)Mathf.Abs(buildingCenter.x + directions[i].x);
                        int row = (int)Mathf.Abs(buildingCenter.y + directions[i].y);
                        // For 1x1 only the neighbours given by Directions2D.Array are probed,
                        // using absolute values as map indices.
                        if (World.world.IsPassableAt(row, coulomn) && World.world.IsPassableForSoldierAt(row, coulomn))
                        {
                            freeLocations.Add(new Vector2(coulomn, -row)); // world coordinates
                        }
                    }
                    // The wide flag still yields the tight result for 1x1; only a warning is
                    // logged.
                    if (isCheckWideArea)
                    {
                        Debug.LogWarning("Wide Area Checking is not supported for 1x1 dimetion");
                    }
                    return freeLocations.ToArray();
                }
            case World.Dimensions._2x2_:
                {
                    float factor = isCheckWideArea ? 4f : 1f;
                    // Find the rectangle which builing is located.
                    // Then find the free space around rectangle by using two points: selfUpLeft and seldDownRight
                    Vector2 origin = (World.Directions2D.UP_LEFT / 2f) * 3 * factor;
                    Vector2 oppositeP = (World.Directions2D.DOWN_RIGHT / 2f) * 3 * factor;
                    Vector2 selfUpLeft = buildingCenter + origin;
                    Vector2 selfDownRight = buildingCenter + oppositeP;
                    // Point takes the row first; negating y gives the row, and the int casts
                    // truncate toward zero.
                    Point selfUpLeftPoint = new Point((int)(-selfUpLeft.y), (int)selfUpLeft.x);
                    Point selfDownRightPoint = new Point((int)(-selfDownRight.y), (int)selfDownRight.x);
                    // to map coordinates
                    selfUpLeftPoint.row = Mathf.Clamp(selfUpLeftPoint.row, 0, World.world.Height - 1);
                    selfUpLeftPoint.column = Mathf.Clamp(selfUpLeftPoint.column, 0, World.world.Width - 1);
                    selfDownRightPoint.row = Mathf.Clamp(selfDownRightPoint.row, 0, World.world.Height - 1);
                    selfDownRightPoint.column = Mathf.Clamp(selfDownRightPoint.column, 0, World.world.Width - 1);

                    List<Vector2> freeLocations = new List<Vector2>();
                    // Both bounds are inclusive, so the corner rows and columns are scanned too.
                    for (int row = selfUpLeftPoint.row; row <= selfDownRightPoint.row; row++)
                    {
                        for (int column = selfUpLeftPoint.column; column <= selfDownRightPoint.column; column++)
                        {
                            if (World.world.IsPassableAt(row, column) && World.world.IsPassableForSoldierAt(row, column))
                            {
                                freeLocations.Add(new Vector2(column, -row)); // convert to world coordinates
                            }
                        }
                    }
                    return freeLocations.ToArray();
                }
            case World.Dimensions._3x3_:
                {
                    float factor = isCheckWideArea ? 4f : 1f;
                    // A 3x3 center sits on a cell, so corners two diagonal steps out frame a
                    // one-cell ring around the block; the wide flag moves them to eight steps.
                    Vector2 origin = World.Directions2D.UP_LEFT * 2 * factor;
                    Vector2 oppositeP = World.Directions2D.DOWN_RIGHT * 2 * factor;
                    Vector2 selfUpLeft = buildingCenter + origin;
                    Vector2 selfDownRight = buildingCenter + oppositeP;
                    Point selfUpLeftPoint = new Point((int)(-selfUpLeft.y), (int)selfUpLeft.x);
                    Point selfDownRightPoint = new Point((int)(-selfDownRight.y), (int)selfDownRight.x);
                    // to map coordinates
                    selfUpLeftPoint.row = Mathf.Clamp(selfUpLeftPoint.row, 0, World.world.Height - 1);
                    selfUpLeftPoint.column = Mathf.Clamp(selfUpLeftPoint.column, 0, World.world.Width - 1);
                    selfDownRightPoint.row = Mathf.Clamp(selfDownRightPoint.row, 0, World.world.Height - 1);
                    selfDownRightPoint.column = Mathf.Clamp(selfDownRightPoint.column, 0, World.world.Width - 1);
                    List<Vector2> freeLocations = new List<Vector2>();
                    for (int row = selfUpLeftPoint.row; row <= selfDownRightPoint.row; row++)
                    {
                        for (int column = selfUpLeftPoint.column; column <= selfDownRightPoint.column; column++)
                        {
                            if (World.world.IsPassableAt(row, column) && World.world.IsPassableForSoldierAt(row, column))
                            {
                                freeLocations.Add(new Vector2(column, -row)); // convert to world coordinates
                            }
                        }
                    }
                    return freeLocations.ToArray();
                }
            case World.Dimensions._3x2_:
                {
                    float factor = isCheckWideArea ? 4f : 1f;
                    // x reaches two steps as for 3x3 and y 1.5 steps as for 2x2, fitting a
                    // whole-number x and a half-unit y; the wide flag multiplies both by four,
                    // giving 8 and 6.
                    Vector2 origin = new Vector2(World.Directions2D.UP_LEFT.x * 2f * factor,
                                         World.Directions2D.UP_LEFT.y / 2f * 3 * factor);
                    Vector2 oppositeP = new Vector2(World.Directions2D.DOWN_RIGHT.x * 2f * factor,
                                            World.Directions2D.DOWN_RIGHT.y / 2f * 3 * factor);
                    Vector2 selfUpLeft = buildingCenter + origin;
                    Vector2 selfDownRight = buildingCenter + oppositeP;
                    Point selfUpLeftPoint = new Point((int)(-selfUpLeft.y), (int)selfUpLeft.x);
                    Point selfDownRightPoint = new Point((int)(-selfDownRight.y), (int)selfDownRight.x);
                    // to map coordinates
                    selfUpLeftPoint.row = Mathf.Clamp(selfUpLeftPoint.row, 0, World.world.Height - 1);
                    selfUpLeftPoint.column = Mathf.Clamp(selfUpLeftPoint.column, 0, World.world.Width - 1);
                    selfDownRightPoint.row = Mathf.Clamp(selfDownRightPoint.row, 0, World.world.Height - 1);
                    selfDownRightPoint.column = Mathf.Clamp(selfDownRightPoint.column, 0, World.world.Width - 1);

                    List<Vector2> freeLocations = new List<Vector2>();
                    for (int row = selfUpLeftPoint.row; row <= selfDownRightPoint.row; row++)
                    {
                        for (int column = selfUpLeftPoint.column; column <= selfDownRightPoint.column; column++)
                        {
                            if (World.world.IsPassableAt(row, column) && World.world.IsPassableForSoldierAt(row, column))
                            {
                                freeLocations.Add(new Vector2(column, -row)); // convert to world coordinates
                            }
                        }
                    }
                    return freeLocations.ToArray();
                }
        }
        // A size not handled above logs a warning and yields null.
        Debug.LogWarning("Unknown dimension: " + size);
        return null;
    }

    /// <summary>
    /// Collects every cell of a rectangle around the object that the map does not assign to the
    /// object's own ID, whether empty or held by something else; GetNearestFreePosition reads them
    /// to find neighbouring objects. The rectangle starts at a corner point and spans height + 2
    /// rows by width + 2 columns, so a width and height of 2 give 4 by 4 cells.
    /// </summary>
    public static Vector2[] GetNearestLocations(IActionObject building, World.Dimensions size)
    {
        Point freeSpace;
        // Objects without an IBuilding part start one row up and one column left of their
        // position; buildings start from their free-space transform converted to map indices.
        if (building.GetBuilding() == null)
        {
            // concrete can only be searched like that
            freeSpace = building.GetPosition() + new Point(-1, -1);
        }
        else
        {
            freeSpace = new Point(-(int)building.GetBuilding().GetFreeSpacePoint().position.y,
                                  (int)building.GetBuilding().GetFreeSpacePoint().position.x);
        }
        int buildingWidth = ActionObjectInformation.GetBuildingWidth(size);
        int buildingHeight = ActionObjectInformation.GetBuildingHeight(size);
        int buildingID = building.GetID();
        // walls are 1x1 in fact but sprites and health calculations are different
        // use building position not the center point
        if (building.GetTag().Contains("Wall"))
        {
            Vector2 upLeft = building.GetPositionVector2() + World.Directions2D.UP_LEFT;
            freeSpace = new Point(-(int)upLeft.y, (int)upLeft.x);
            Debug.Log("[GetNearestLocations] freeSpace: " + freeSpace);
        }
        List<Vector2> nearestLocations = new List<Vector2>();
        for (int row = freeSpace.row; row <= freeSpace.row + buildingHeight + 1; row++)
        {
            for (int column = freeSpace.column; column <= freeSpace.column + buildingWidth + 1; column++)
            {
                int ID = World.world.GetObjectIDOnMap(row, column);
                if (ID != buildingID)
                {
                    nearestLocations.Add(new Vector2(column, -row));
                }
            }
        }
        return nearestLocations.ToArray();
    }

    /// <summary>
    /// Gets the nearest free position from array of free locations
    /// </summary>
    /// <returns>The nearest free position.</returns>
    /// <param name="freeLocations">Free locations.</param>
    /// <param name="searchFrom">Search from.</param>
    static Vector2 GetNearestFreePosFromArray(Vector2[] freeLocations, Point searchFrom)
    {
        // Uses the Chebyshev distance, the larger of the row and column gaps, so a diagonal step
        // counts as one: from row 5, column 5, a cell at row 7, column 6 is 2 away. The array must
        // not be empty, and List.Sort is not stable, so among equally near cells any may win.
        List<BaseAI.DistIndex> distIndeces = new List<BaseAI.DistIndex>();
        for (int i = 0; i < freeLocations.Length; i++)
        {
            Point free = new Point((int)(-freeLocations[i].y), (int)freeLocations[i].x);
            int distanceToAttack = Mathf.Max(Mathf.Abs(free.row - searchFrom.row), Mathf.Abs(free.column - searchFrom.column));
            distIndeces.Add(new BaseAI.DistIndex(distanceToAttack, i));
        }
        distIndeces.Sort((x, y) => x.dist.CompareTo(y.dist));
        return freeLocations[distIndeces[0].index];
    }

    /// <summary>
    /// Gets the nearest free position around building.
    /// </summary>
    /// <returns>The nearest free position.</returns>
    /// <param name="searchFrom">Search from.</param>
    /// <param name="building">Building.</param>
    public static Vector2 GetNearestFreePosition(Point searchFrom, IActionObject building)
    {
        // Tries the cells around the building first. Otherwise it searches outward in rounds: each
        // round gathers free cells around the objects found in the previous round and marks them
        // checked, and if none turn up, the neighbours of all checked objects become the next
        // round. The gathered cell nearest to searchFrom is returned, or -Vector2.one after 4096
        // rounds.
        World.Dimensions size = ActionObjectInformation.GetItemSize(TagParser.GetObjectName(building.GetTag()));
        Vector2[] freeLocations = GetFreeLocations(building.GetPositionVector2(), size, false);
        if (freeLocations.Length != 0)
        {
            return GetNearestFreePosFromArray(freeLocations, searchFrom);
        }
        // 1) get building array nearest to free places array of nearest building
        List<int> checkedIDs = new List<int>();
        List<int> workingIDs = new List<int>();
        List<Vector2> freeLocationsAround = new List<Vector2>();
        workingIDs.Add(building.GetID());
        // Counts rounds, so a map with no reachable free cell cannot loop forever.
        int sanity = 0;
        while (true)
        {
            // 2) remove root building from buildingWorkingArray and add it to buildingCheckedArray
            //    find free nearest builing, step one index back and find free locations around of building.
            //    add free locations to free locationsAround array
            for (int i = 0; i < workingIDs.Count; i++)
            {
                IActionObject newObject = World.world.GetActionObject(workingIDs[i]);
                World.Dimensions newObjectSize = ActionObjectInformation.GetItemSize(TagParser.GetObjectName(newObject.GetTag()));
                Vector2[] newFreeLocations = GetFreeLocations(newObject.GetPositionVector2(), newObjectSize, false);
                freeLocationsAround.AddRange(newFreeLocations);
                checkedIDs.Add(workingIDs[i]);
            }
            // clear workingIDs
            workingIDs.Clear();

            // 3) if freeLocationsAround array isnt empty return nearest free location to search from
            //    if extra array is empty find all locations around all buildings, place in checkedIDs to
            //    workingIDs array end repeat iteration
            if (freeLocationsAround.Count != 0)
            {
                return GetNearestFreePosFromArray(freeLocationsAround.ToArray(), searchFrom);
            }
            else
            {
                // Every checked object is expanded again each round, not only the newest ones;
                // skipping IDs already checked makes the search grow by one layer of adjacent
                // objects per round.
                for (int i = 0; i < checkedIDs.Count; i++)
                {
                    IActionObject newObject = World.world.GetActionObject(checkedIDs[i]);
                    World.Dimensions newObjectSize = ActionObjectInformation.GetItemSize(TagParser.GetObjectName(newObject.GetTag()));
                    Vector2[] locations = GetNearestLocations(newObject, newObjectSize);
                    for (int j = 0; j < locations.Length; j++)
                    {
                        // The locations are world positions, so y is negated back to a row before
                        // the lookup; cells without an existing object are dropped.
                        int newID = World.world.GetObjectIDOnMap(-(int)locations[j].y, (int)locations[j].x);
                        if (World.world.IsActionObjectExists(newID))
                        {
                            if (!checkedIDs.Contains(newID))
                            {
                                workingIDs.Add(newID);
                            }
                        }
                    }
                    // step into next building in checkedBuildingsArray
                }
            }
            // Reaching the cap logs a warning and falls through to the -Vector2.one result.
            if (++sanity >= 4096)
            {
                Debug.LogWarning("Count in loop >= 4096");
                break;
            }
        }
        return -Vector2.one;
    }

    /// <summary>
    /// Steps from the nearest free cell toward the building by the vector MakeVector2OneOne builds
    /// from the unit direction between them; a -Vector2.one result from the search is used as the
    /// start as well.
    /// </summary>
    public static Vector2 GetNearestAttackPosition(Point searchFrom, IActionObject building)
    {
        Vector2 freePos = GetNearestFreePosition(searchFrom, building);
        Vector2 delta = (building.GetPositionVector2() - freePos).normalized;
        Vector2 attackPos = freePos + World.Directions2D.MakeVector2OneOne(delta);
        return attackPos;
    }

    /// <summary>
    /// Snaps a placement so its footprint lines up with the grid, keeping z: an axis spanning 1 or
    /// 3 cells gets a whole number, an axis spanning 2 cells gets a half-unit.
    /// </summary>
    public static Vector3 GetRoundedPosition(Vector3 position, World.Dimensions size)
    {
        switch (size)
        {
            case World.Dimensions._1x1_:
                // Mathf.Round sends exact halves to the even neighbour, so 2.5 becomes 2 and 3.5
                // becomes 4.
                position.Set(Mathf.Round(position.x), Mathf.Round(position.y), position.z);
                return position;

            case World.Dimensions._2x2_:
                // The int cast truncates toward zero and the sign puts the half on the far side:
                // 3.7 gives 3.5 and -3.2 gives -3.5; Mathf.Sign returns 1 for 0, so 0.2 gives 0.5.
                float x_s = (int)position.x + Mathf.Sign(position.x) * 0.5f;
                float y_s = (int)position.y + Mathf.Sign(position.y) * 0.5f;
                position.Set(x_s, y_s, position.z);
                return position;

            case World.Dimensions._3x2_:
                // round x to whole number and y to 2x2
                float x_32 = Mathf.Round(position.x);
                // y goes to a half-unit as for 2x2, while x rounds to a whole number.
                float y_32 = (int)position.y + Mathf.Sign(position.y) * 0.5f;
                position.Set(x_32, y_32, position.z);
                return position;
            case World.Dimensions._3x3_:
                position.Set(Mathf.Round(position.x), Mathf.Round(position.y), position.z);
                return position;
        }
        // A size not handled above logs a warning and returns Vector3.zero, losing the original z
        // as well.
        Debug.LogWarning("[BuildingRegistrator] Uncknown size: " + size);
        return Vector3.zero;
    }
}
