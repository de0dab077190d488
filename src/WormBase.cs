/*
 * Worm helper. UpdateData takes the current units and sorts their indexes by distance from the
 * worm. UpdateMoving then eats the nearest unit when the worm is on its cell, heads for it when it
 * is in reach and on desert, and otherwise wanders to a random nearby desert cell. Distances
 * change only when UpdateData runs, so UpdateMoving works from the last sorted list.
 */
using UnityEngine;
using System.Collections.Generic;

public class WormBase :UnitAbstract {

    private Worm worm;
    private List<IActionObject> unitsForWorm = new List<IActionObject>();
    private List<BaseAI.DistIndex> distIndexes = new List<BaseAI.DistIndex>();
    
    public WormBase(Worm worm) {
        this.worm = worm;
        this.actionUnit = worm;
        this.health = worm.health;
        this.aiBehavior = worm.aiBehavior;
    }
    
    /// <summary>
    /// Only logs; the worm never passes the aggressor on to its AI behaviour.
    /// </summary>
    public override void CheckAggressor(IActionObject aggressor) {
        Debug.Log("[WormBase] Other CheckAgressor");
    }

    public void UpdateData(List<IActionObject> units) {
        unitsForWorm.Clear();
        distIndexes.Clear();
        // The caller's list is stored by reference, and each distIndexes entry holds an index into
        // it.
        unitsForWorm = units;

        Point wormPos = worm.GetPosition();
        for(int i = 0; i < unitsForWorm.Count; i++) {

            Point unitPos = unitsForWorm[i].GetPosition();
            // Distance is the larger of the row and column gaps. With the worm at (5,5) and units
            // at (5,8) and (6,6), the distances are 3 and 1, so index 1 sorts first.
            int dist =  Mathf.Max(Mathf.Abs(unitPos.row - wormPos.row), Mathf.Abs(unitPos.column - wormPos.column));
            distIndexes.Add(new BaseAI.DistIndex(dist, i));
        }

        distIndexes.Sort((BaseAI.DistIndex x, BaseAI.DistIndex y) => x.dist.CompareTo(y.dist));
    }
    
    public Vector2 SimpleRandomDirection() {
        return World.Directions2D.Array[Random.Range(0, World.Directions2D.Array.Length)];
    }

    public void GoRandom() {

        Point pos = worm.GetPosition();
        Point stepPos;
        
        int loopCount = 0;
        do {
            // The row and column offsets come from two separate random draws and are then clamped
            // to the map.
            stepPos = pos + new Point((int) SimpleRandomDirection().y, (int) SimpleRandomDirection().x);
            stepPos.row = Mathf.Clamp(stepPos.row, 0, World.world.Height - 1);
            stepPos.column = Mathf.Clamp(stepPos.column, 0, World.world.Width - 1);
            
            // After 4096 tries the loop ends, and the last candidate is used even if it is not
            // desert or is the worm's own cell.
            if(++loopCount >= 4096) {
                Debug.LogWarning("[Worm. GoRandom] Long Loop. Exit");
                break;
            }
        } while(!World.world.IsDesertAt(stepPos) || stepPos == worm.GetPosition());
        
        worm.Go(new Vector2(stepPos.column, -stepPos.row), PathFindMode.Normal);
    }

    private bool IsNearestUnitClose() {

        if(unitsForWorm.Count == 0 || distIndexes.Count == 0) {
            return false;
        }

        // searchDistation is measured with the same row-and-column distance that UpdateData uses.
        return distIndexes[0].dist <= worm.searchDistation;
    }

    private bool IsWormUnderUnit() {

        if(unitsForWorm.Count == 0 || distIndexes.Count == 0) {
            return false;
        }

        Point nearestPos = unitsForWorm[distIndexes[0].index].GetPosition();
        Point wormPos = worm.GetPosition();

        return nearestPos == wormPos;
    }

    public void UpdateMoving() {

        if(IsNearestUnitClose()) {

            if(IsWormUnderUnit()) {
                // The prey under the worm is the one eaten, not the object that stood on the cell
                // the worm set out for (a moving prey has left it by now).
                worm.target = unitsForWorm[distIndexes[0].index];
                worm.Fire(new Vector2(worm.GetPosition().column, -worm.GetPosition().row));

                // Only the nearest entry is removed; the units list stays as it is, so the other
                // entries' indexes still point at their own units.
                distIndexes.RemoveAt(0);

            } else {

                Point nearestPos = unitsForWorm[distIndexes[0].index].GetPosition();
                // If the nearest unit is not on desert, the worm does not move on this call.
                if(World.world.IsUnitOnDesrt(unitsForWorm[distIndexes[0].index])) {
                    worm.Go(new Vector2(nearestPos.column, -nearestPos.row), PathFindMode.Normal);
                }
            }

        } else {
            // When no unit is in reach, including when there are none, the worm wanders one random
            // step.
            GoRandom();
        }
    }
}
