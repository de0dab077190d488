using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds spice fields and refineries for one harvester of the named player.
/// </summary>
public class HarversterBase : UnitAbstract {

    private Harverster harverster;

    /// <summary>
    /// Kept between trips so the harvester returns to the same refinery while it exists and is
    /// free.
    /// </summary>
    private Refinery refinery;
    private string playerName;

    public HarversterBase(Harverster harverster, string playerName) {

        this.harverster = harverster;
        this.playerName = playerName;
        actionUnit = harverster;
        health = harverster.health;
        aiBehavior = harverster.aiBehavior;
    }

    public void SetRefinery(Refinery refinery) {
        this.refinery = refinery;
    }

    // Sets the sprite of harvester
    public override int SetSprite(tk2dSprite sprite, World.FractionsEnum fraction) {

        switch (fraction) {
            case World.FractionsEnum.Atreides:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Harvester blue");
                break;
            case World.FractionsEnum.Harkonnen:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Harvester red");
                break;
            case World.FractionsEnum.Ordos:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Harvester green");
                break;
            case World.FractionsEnum.Emperor:
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Harvester emperor");
                break;
            default:
                Debug.LogWarning("Unknow fraction: " + fraction);
                sprite.spriteId = sprite.Collection.GetSpriteIdByName("Wall point");
                break;
        }

        return sprite.spriteId;
    }

    // harvester cant attack stuff
    public override void CheckAggressor(IActionObject aggressor) {
        Debug.Log("[HarversterBase] Other CheckAgressor");
    }

    // gets the nearest free spice of the given cost
    private Point GetSpiceByCost(Point searchFrom, int cost) {

        // gets a collection of spices
        GroundItem[] spices = new GroundItem[World.world.GetSpice().Count];
        World.world.GetSpice().Values.CopyTo(spices, 0);
        List<GroundItem> onlySpice = new List<GroundItem>();

        // Only 200 and 600 are known costs; any other cost is logged and still searched.
        if (cost != GroundItem.LOW_COST_SPICE && cost != GroundItem.HIGHT_COST_SPICE) {
            Debug.LogError("Unknown cost: " + cost);
        }

        for (int i = 0; i < spices.Length; i++) {
            if (spices[i].cost == cost)
                onlySpice.Add(spices[i]);
        }


        // sort them by distance from point
        List<BaseAI.DistIndex> list = new List<BaseAI.DistIndex>();
        for (int i = 0; i < onlySpice.Count; i++) {
            Point tested = onlySpice[i].GetPosition();
            // Distance is the larger of row and column gaps, so diagonal steps count as one; e.g.
            // (2,5) from (0,0) is 5.
            int dist = Mathf.Max(Mathf.Abs(tested.row - searchFrom.row), Mathf.Abs(tested.column - searchFrom.column));
            list.Add(new BaseAI.DistIndex(dist, i));
        }

        list.Sort((x, y) => x.dist.CompareTo(y.dist));

        if (list.Count > 0) {
            for (int i = 0; i < list.Count; i++) {
                // finds the first nearest not busy
                if (!World.world.IsActionObjectAt(onlySpice[list[i].index].GetPosition().row, onlySpice[list[i].index].GetPosition().column)) {
                    return new Point(onlySpice[list[i].index].GetPosition());
                }
            }
        } 

        // (-1,-1) means no free spice; callers compare against it.
        return new Point(-1, -1);
    }

    
    // gets the nearest cheap spice point
    private Point GetNearestCheapSpice(Point searchFrom) {
        return GetSpiceByCost(searchFrom, GroundItem.LOW_COST_SPICE);
    }

    // gets the nearest expensive spice point
    private Point GetNearestExpensiveSpice(Point searchFrom) {
        return GetSpiceByCost(searchFrom, GroundItem.HIGHT_COST_SPICE);
    }

    // gets the first nearest spice no matter cost
    private Point GetNearestCheapOrExpensiveSpice(Point searchFrom) {
        Point cheap = GetNearestCheapSpice(searchFrom);
        Point expensive = GetNearestExpensiveSpice(searchFrom);

        if (cheap == new Point(-1, -1) && expensive == new Point(-1, -1)) {
            return new Point(-1, -1);
        } 
        if (cheap == new Point(-1, -1)) {
            return expensive;
        }
        if (expensive == new Point(-1, -1)) {
            return cheap;
        }
        
        int cheapDist = Mathf.Max(Mathf.Abs(cheap.row - searchFrom.row), Mathf.Abs(cheap.column - searchFrom.column));
        int expensiveDist = Mathf.Max(Mathf.Abs(expensive.row - searchFrom.row), Mathf.Abs(expensive.column - searchFrom.column));
        // On equal distance the expensive spice wins.
        if (cheapDist < expensiveDist) {
            return cheap;
        } else {
            return expensive;
        }
    }

    // finds the nearest unbusy refinery near point
    public Refinery GetNearestUnbusyRefinery(Point searchFrom) {

        // sort them by distance from point
        List<IActionObject> refineries = World.world.GetPlayerBuildings(playerName, "Refinery");

        List<BaseAI.DistIndex> list = new List<BaseAI.DistIndex>();
        for (int i = 0; i < refineries.Count; i++) {

            // Distance is measured to each refinery's unload position, not its main position.
            Point tested = (refineries[i] as Refinery).unloadPosition;
            int dist = Mathf.Max(Mathf.Abs(tested.row - searchFrom.row), Mathf.Abs(tested.column -searchFrom.column));
            list.Add(new BaseAI.DistIndex(dist, i));
        }
        list.Sort((x, y) => x.dist.CompareTo(y.dist));

        if (list.Count > 0) {
            for (int i = 0; i < list.Count; i++) {
                // Returns the nearest refinery that is not busy, or null if none are free or none
                // exist.
                if (!(refineries[list[i].index] as Refinery).isBusy) {
                    return refineries[list[i].index] as Refinery;
                }
            }
        }
        return null;
    }


    // Start Harvest from the point
    public void Harvest(Point fromPosition) {
       
        // if not exists any spice here than go to nearest free spice. 
        // Used to find nearesct free spice if this spice was taken by other harverster
		// also used to find first spice after spawning
        if (!World.world.IsSpiceAt(fromPosition)) {
            Point spice = GetNearestCheapOrExpensiveSpice(fromPosition);
            if(spice == new Point(-1,-1)) {
                Debug.Log(harverster.GetTag() + " NO SPICE!");
                harverster.StopHarvest();
                harverster.Stop();
                return;
            }

            harverster.Go(new Vector2(spice.column, -spice.row), PathFindMode.Normal);
        } 
        else {
            harverster.StartHarverst();
        }
    }

    // finds a free refinery and goes to it
    public Refinery FindHomeAndGo(Point fromPosition) {
        
        // if no refinery or it is busy than go home
        refinery = !World.world.IsActionObjectExists(refinery) ? GetNearestUnbusyRefinery(fromPosition) : refinery;
        refinery = refinery != null && refinery.isBusy ? GetNearestUnbusyRefinery(fromPosition) : refinery;

        // if has refinery than go to it 
        if (refinery != null) {
            harverster.Go(new Vector2(refinery.GetPosition().column, -refinery.GetPosition().row), PathFindMode.Normal);
        }
        return refinery;
    }
}
