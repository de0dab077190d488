/*
 * A carrier unit component that registers itself with World by ID and map cell on Start, hands
 * sprite choice, initial facing and range checks to a CarryallBase helper, and leaves all motion
 * to a Mover. Go turns whatever stands on the destination cell into target and aggressor, raises
 * isPathRequested and asks the mover to go. SetPath later delivers the path to the mover and
 * lowers the flag. Damage lowers health and broadcasts "On IAction Object Destroyed" before the
 * game object is destroyed, and Update drives the mover once per frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Carryall :MonoBehaviour, IActionObject, IMoveable, IUnit {
    public int price = 100;
    public World.FractionsEnum fraction;
    public World.Directions2DEnum direction;
    public int damage = 10;
    public int health = 100;
    public float speed = 2;
    public float rotationSpeed = 100;
    public int fieldOfViwe = 3;
    public int fireDistation = 3;

    public Transform tr_trans;
    public tk2dSprite sprite;
    public Mover mover;
    public BaseAImono baseAImono;
    public UnitState state;
    public AIBehaviorMode aiBehaviorMode;
    public IActionObject target;
    public IActionObject aggressor;
    public AIBehaviorAbstract aiBehavior;
    private UnitAbstract carryallBase;

    public int fractionIndex = 1;
    public List<string> friends = new List<string>();
    private int ID;
    public List<Point> path = new List<Point>();
    public bool isPathRequested;
    public bool hasAggressor;

    private void Awake() {
        ID = this.GetHashCode();
    }
    
    private void Start() {

        aiBehavior = AIBehaviorAbstract.GetBehavior(aiBehaviorMode, this, fireDistation, fireDistation);

        carryallBase = new CarryallBase(this);
        sprite.spriteId = carryallBase.SetSprite(sprite, fraction);

        carryallBase.Rotate(tr_trans, direction);
        
        World.world.SetObject(ID, this);
        // Map cells are addressed as (row, column) with row = -y and column = x, so a transform at
        // (5, -3) registers at row 3, column 5; GetPosition uses the same conversion.
        World.world.SetObjectIDToMap(ID, -(int) tr_trans.position.y, (int) tr_trans.position.x, this);
        baseAImono.SetMoveable(this);
        mover.SetControlled(this);
    }

    public int GetID() {
        return ID;
    }
    
    //----------------------------------------------------------
    //	IActionObject
    //----------------------------------------------------------
    public int GetHealth() {
        return health;
    }

    public void SetHealth(int value) {
        this.health = value;
    }

    //----------------------------------------------------------
    //	IUnit
    //----------------------------------------------------------	
    public int GetFieldOfViwe() {
        return fieldOfViwe;
    }

    /// <summary>
    /// With fractionIndex 1 this gives "Carryall " plus the fraction string plus " 1"; Go searches
    /// this tag for the player name.
    /// </summary>
    public string GetTag() {
        return "Carryall " + World.Fractions.GetFractionStr(fraction) + " " + fractionIndex;
    }

    public Point GetPosition() {
        return new Point(-(int) tr_trans.position.y, (int) tr_trans.position.x);
    }

    public Vector2 GetPositionVector2() {
        return tr_trans.position;
    }

    public Transform GetTransform() {
        return tr_trans;
    }

    public IUnit GetUnit() {
        return this;
    }

    public IBuilding GetBuilding() {
        return null;
    }

    public IMoveable GetMoveable() {
        return this;
    }

    public IFireable GetFireable() {
        return null;
    }

    public IActionObject GetTarget() {
        return target;
    }

    public void SetData(World.FractionsEnum fraction, int fractionIndex, string[] friends) {
        this.fraction = fraction;
        this.fractionIndex = fractionIndex;
        // A null array leaves the list as it is; entries are appended, so earlier friends and
        // duplicates are kept.
        if (friends != null) this.friends.AddRange(friends);
    }

    //----------------------------------------------------------
    //	Actions
    //----------------------------------------------------------
    public void Damage(int damage, IActionObject aggressor) {

        // Health is lowered before any check, so it is already reduced when the removal branches
        // below return.
        health -= damage;
        this.aggressor = aggressor;
        
        // A hit equal to Buildings.DAMAGE or to int.MaxValue removes the unit at once, with the
        // broadcast but without the explosion sound and animation used when health runs out.
        if(damage == Buildings.DAMAGE) {
            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
            Destroy(this.gameObject);
            return;
        }
        
        if(damage == int.MaxValue) {
            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
            Destroy(this.gameObject);
            return;
        }

        if(health <= 0) {
            SoundController.instance.PlaySound(SoundsEnum.Explosion2);
            AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
            Messenger.Broadcast<IActionObject>("On IAction Object Destroyed", this);
            Destroy(this.gameObject);
            return;
        }

        this.hasAggressor = this.aggressor == null ? false : true;
    }

    public void Select() {
    }

    //----------------------------------------------------------
    //	Behavior
    //----------------------------------------------------------
    public bool IsStopAndFire() {
        return carryallBase.IsStopAndFire(target, fireDistation);
    }

    public void SetPath(List<Point> list) {
        // New points are appended to the existing path, and the same list object is handed to the
        // mover.
        path.AddRange(list);
        mover.SetPath(path);
        isPathRequested = false;
        
        if(AIPathDrawer.instance != null && AIPathDrawer.IS_PATH_DEBUG) {
            AIPathDrawer.instance.DebugPath(list);
        }
    }
    
    public void Go(Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
        
        // Vector2(column, -row) converts the map position back to world coordinates, so a move to
        // the unit's own cell returns with nothing changed.
        if(toPosition == new Vector2(GetPosition().column, -GetPosition().row)) {
            return;
        }
        
        int objID = World.world.GetObjectIDOnMap((int) -toPosition.y, (int) toPosition.x);
        target = World.world.GetActionObject(objID);
        
        // Any unit on the destination cell becomes the aggressor, and the move becomes a chase.
        if(target != null && target.GetUnit() != null) {
            isGoToAggressor = true;
            aggressor = target;
        }

        // While chasing, a known aggressor overrides whatever object was found on the cell.
        if(isGoToAggressor && aggressor != null) {
            target = aggressor;
        }

        if(GetTag().Contains("Harkonnen")) {
            Debug.Log("[Target]: " + target);
        }
        
        // A player-owned unit on a plain move drops its aggressor; other units keep theirs.
        if(World.world.IsTagContainsPlayerName(GetTag()) && !isGoToAggressor) {
            aggressor = null;
        }
        
        hasAggressor = aggressor == null ? false : true;

        // SetPath lowers this flag again once the path arrives.
        isPathRequested = true;
        mover.WaitIdleAndGo(toPosition, target);
    }

    public void Rotate(Vector3 rotateTo, bool isFire) {
        
        Vector2 heading = ((Vector2) rotateTo - (Vector2) tr_trans.position).normalized;
        heading = World.Directions2D.MakeVector2OneOne(heading);
        
        mover.SetTarget(aggressor);
        mover.RotateTo(heading, isFire);
    }

    public UnitState GetMoverState() {
        return mover.GetState();
    }

    private void Update() {       
        // hasAggressor is recomputed every frame, so it follows aggressor even when that field is
        // set directly.
        mover.UpdateMoving();

        hasAggressor = aggressor == null ? false : true;
    }
}
