using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static World;
	
public class SiegeTank : MonoBehaviour, IActionObject, IFireable, IMoveable, IUnit {
	public Transform tr_trans;
	public tk2dSprite spriteChasis;
	public tk2dSprite spriteTower;
	/** Стоимость. */
	public int price = 100;
	/** Урон. */
	public int damage = 10;
	/** Здоровье. */
	public int health = 100;
	/** Время перезарядки. */
	public float reloadingTime = 6f;
	/** Скорость. */
	public float speed = 2f;
	/** Скорость поворота. */
	public float rotationSpeed = 100f;
	/** Поле видимости.1 */
	public int fieldOfViwe = 3;
	/** Поле видимости2. */
	public int fieldOfViweLeftRight = 4;
	/** Поле видимости3. */
	public int fieldOfViweUpDown = 5;
	/** Поле видимости4. */
	public int fieldOfViweDiagonal = 3;
	/** Поле стрельбы.  */
	public int fireDistation = 4;
	/** Фракция юнита. */
	public FractionsEnum fraction;						// choose in editor
	public Directions2DEnum direction;
	/** Индекс юнита данной фракции. */
	public int fractionIndex = 1;
	/** Друзья для данного юнита. */
	public List<string> friends = new List<string>();
	/** Архитектура AI. */
	public MoverForTank mover;
	public BaseAImono baseAImono;
	public Bullet[] bullets;
	
	public UnitState state;
	/** Режим поведения AI. */
	public AIBehaviorMode aiBehaviorMode;
	/** Цель юнита. */
	public IActionObject target;
	/** Агрессор, атакующий юнита. */
	public IActionObject aggressor;
	/** Количество юнитов запрещающих проезд. place_under_lock */
	public int aggressorCount = 0;
	/** Доступ к функциям юнита. */
	private UnitAbstract siegeTankBase;
	/** Нужны ли Квадам рассчет пути и проезда? */
	public bool isPathRequested = false;
	/** Есть ли у нас агрессор?? */
	public bool hasAggressor = false;
	/** Поведение юнита. */
	public AIBehaviorAbstract aiBehavior;
	private Repair repair;
	/** ID юнита. */
	private int ID;
	/** Путь юнита. */
	public List<Point> path = new List<Point>();
	
	private Vector2 pos;
	private Vector2 prevGo = new Vector2 (-10,-10);
	
	void Awake () {
		ID = this.GetHashCode();
	}
	
	// Use this for initialization
	void Start () {
		// The fire distance is passed for both range arguments of the behaviour.
		aiBehavior = AIBehaviorAbstract.GetBehavior (aiBehaviorMode, this, fireDistation, fireDistation);
		siegeTankBase = new SiegeTankBase (this);
		siegeTankBase.SetSprites(new tk2dSprite[]{ spriteChasis, spriteTower}, fraction);
		siegeTankBase.Rotate(tr_trans, direction);
		World.world.SetObject(ID, this);
		World.world.SetObjectIDToMap(ID, -(int) (tr_trans.position.y), (int) tr_trans.position.x, this);
		baseAImono.SetMoveable (this);
		mover.SetControlled (this);
		for (int i = 0; i < bullets.Length; i++) {
			bullets[i].SetData(fraction, fractionIndex, damage, this, friends.ToArray());
		}
		//		FOG OF WAR...
		if (World.world.IsTagContainsPlayerName (GetTag ())) {
			World.world.DeleteFogArea (GetPosition (), fieldOfViwe);
		}
		// With the AI coroutine enabled, aggressors are checked every two seconds in UpdateAIEn;
		// otherwise Update checks them every frame. The two modes never run together.
		if (AIBehaviorAbstract.IsEnabledAICoroutine) {
			StartCoroutine("UpdateAIEn");
		}
	}
	/** Уникальный идентификатор юнита. */
	public int GetID () {
		return ID;
	}
	public string GetTag () {
		return "SiegeTank " + Fractions.GetFractionStr(fraction) + " " + fractionIndex;
	}
	
	public int GetHealth() {
		return health;
	}
	public void SetHealth(int value) {
		health = value;
	}
	public int GetFieldOfViwe() {
		return fieldOfViwe;
	}
	
	/** Позиция юнита в коор. */
	public Point GetPosition () {
		return new Point(-(int) (tr_trans.position.y), (int) tr_trans.position.x);
	}
	
	public Vector2 GetPositionVector2() {
		return new Vector2 (tr_trans.position.x, tr_trans.position.y);
	}
	/** x, y юнита. */
	public Transform GetTransform () {
		return tr_trans;
	}
	/** Возможно ссылаемся на себя. */
	public IUnit GetUnit () {
		return this;
	}
	public IBuilding GetBuilding () {
		return null;
	}
	/** Возможно ссылаемся на себя. */
	public IMoveable GetMoveable () {
		return this;
	}
	/** Возможно ссылаемся на себя. */
	public IFireable GetFireable () {
		return this;
	}
	public IActionObject GetTarget () {
		return target;
	}
	/** Выдавать данные из строителя. */
	public void SetData (FractionsEnum fraction, int fractionIndex, string[] friends) {
		this.fraction = fraction;
		this.fractionIndex = fractionIndex;
		if (friends != null) this.friends.AddRange (friends);
	}
	/** Кто конкретно тебе мешает двигаться. */
	public int GetAggressorCount () {
		return aggressorCount;
	}
	/** Кто конкретно тебе мешает двигаться. */
	public void SetAggressorCount (int count) {
		// Negative counts are stored as zero.
		aggressorCount = count < 0 ? 0 : count;
	}
	public void SetAggressor (IActionObject aggressor) {
		target = this.aggressor = aggressor;
		// Clearing the aggressor also resets the count of blocking units.
		aggressorCount = aggressor == null ? 0 : aggressorCount;
	}
	
	/** Получить урон от юнита. */
	public void Damage(int damage, IActionObject aggressor) {
		health -= damage;
		this.aggressor = aggressor;
		// Test, for unknow...
		if (damage == Buildings.DAMAGE) {
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
			return;
		}
		if (damage == int.MaxValue) {
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
			return;
		}
		if (health <= 0) {
			SoundController.instance.PlaySound(SoundsEnum.Explosion2);
			AnimationPool.instance.ShowAnimation(Animations.ExplodeUnit, tr_trans.position);
			Messenger.Broadcast ("On IAction Object Destroyed", this as IActionObject);
			Destroy (this.gameObject);
			return;
		}
		if (World.world.IsTagContainsPlayerName (GetTag ())
		     && (path.Count != 0 || isPathRequested)) {
			this.aggressor = null;
		} else {
			target = this.aggressor;
		}
		hasAggressor = this.aggressor == null ? false : true;
		siegeTankBase.CheckAggressor (this.aggressor);
	}
	/** Остановить стрельбу. */
	public void StopFire () {
		state = UnitState.Idle;
		
		StopCoroutine ("FireEn");
		BulletController.Stop(bullets);
		prevGo = siegeTankBase.ClearPrevGo(prevGo);
	}
	/** Начать стрелять по цели или начать осаду? !Вызывается при одиночном приказе 'Atack'! */
	public void Fire (Vector2 position) {
		pos = position;
		if (state == UnitState.Idle) {
			StartCoroutine ("FireEn");
		}
	}
	/** Coroutine Fire. */
	IEnumerator FireEn () {
		state = UnitState.Fire;
		bool isStopFire = false;
		while (true) {
			for (int i = 0; i < bullets.Length; i++) {
				// The tank shoots at its aggressor, not at target, so Rotate and Go must have set
				// the aggressor before firing starts.
				if (aggressor == null || !World.world.IsActionObjectExists(aggressor)) {
					isStopFire = true;
					break;
				}
				if (aggressor != null && aggressor.GetPosition() != new Point(- (int) pos.y, (int) pos.x)) {
					isStopFire = true;
					break;
				}
				SoundController.instance.PlaySound(SoundsEnum.Cannon);
				bullets[i].Fly(pos);
				yield return new WaitForSeconds(0.5f);
			}
			if (isStopFire) {
				break;
			}
			// After each volley the tank waits reloadingTime, 6 seconds by default, on top of the
			// half second between shots.
			yield return new WaitForSeconds(reloadingTime);
		}
		if (isStopFire) {
			// A dead aggressor is cleared along with the blocking count, and StopFire returns the
			// tank to idle.
			if (!World.world.IsActionObjectExists(aggressor)) {
				SetAggressor(null);
				SetAggressorCount(0);
			}
			StopFire();
		}
	}
	/** Показать выделенность юнита. */
	public void Select () {
	}
	/** Рядом ли с целью? И навести на цель. */
	public bool IsStopAndFire () {
		return siegeTankBase.IsStopAndFire (target, fireDistation);
	}
	/** Даем задание для AI путь. */
	public void SetPath (List<Point> list) {
		path.AddRange(list);
		mover.SetPath (path);
		isPathRequested = false;
		if (AIPathDrawer.IS_PATH_DEBUG && AIPathDrawer.instance != null) {
			AIPathDrawer.instance.DebugPath (list);
		}
	}
	/** Движемся к точке. command: move, atack */
	public void Go (Vector2 toPosition, PathFindMode pathMode, bool isGoToAggressor = false) {
		if (toPosition == new Vector2 (GetPosition().column, -GetPosition().row)) {
			return;
		}
		prevGo = toPosition;
		// Если отдан команда 'go'.
		int id = World.world.GetObjectIDOnMap ((int) -toPosition.y, (int) toPosition.x);
		target = World.world.GetActionObject (id);
		//		Repair...
		repair = null;
		if (target as Repair != null && World.world.IsTagContainsPlayerName (target.GetTag())) {
			repair = target as Repair;
		}
		//		End
		if (target == null) {
			state = UnitState.Idle;
			StopCoroutine ("FireEn");
			BulletController.Stop(bullets);
		}
		// For atack...
		if (target != null && target.GetUnit() != null) {
			isGoToAggressor = true;
			aggressor = target;
		}
		// Кликнули на текущего агрессора.
		if (isGoToAggressor && aggressor != null) {
			target = aggressor;
		}
		if (GetTag ().Contains ("Harkonnen")) {
			Debug.Log ("[Target]: " + target);
		}
		// Игрок ходит, свои цели не запоминаем.
		if (World.world.IsTagContainsPlayerName (GetTag ()) && !isGoToAggressor) {
			aggressor = null;
		}
		hasAggressor = aggressor == null ? false : true;
		//		Test...
		isPathRequested = true;
		mover.WaitIdleAndGo (toPosition, target);
	}
	/** AI. */
	IEnumerator UpdateAIEn () {
		WaitForSeconds wait = new WaitForSeconds (AIBehaviorAbstract.UPDATE_AI_TIME);
		while (true) {
			// Если юнит ничего не делает...
			if (path.Count == 0 && !isPathRequested) {
				siegeTankBase.CheckAggressor (aggressor);
			}
			yield return wait;
		}
	}
	/** Повернуть юнита в сторону. isFire == last lay before fire. */
	public void Rotate (Vector3 rotateTo, bool isFire) {
		// Что бы клетки были через одну...
		Vector2 heading = ((Vector2)rotateTo - (Vector2)tr_trans.position).normalized;
		heading = Directions2D.MakeVector2OneOne (heading);
		// Стреляем...
		mover.SetTarget (aggressor);
		mover.RotateTower (heading, isFire);
	}
	public UnitState GetMoverState () {
		return mover.GetState ();
	}
	/** Обновление модели. (25 кадров/сек.). */
	// Update is called once per frame
	void Update () {
		mover.UpdateMoving ();
		hasAggressor = aggressor == null ? false : true;
		if (path.Count == 0 && !isPathRequested) {
			if (!AIBehaviorAbstract.IsEnabledAICoroutine) {
				siegeTankBase.CheckAggressor (aggressor);
			}
			// The repair runs only after the tank has arrived, with no path left and none pending,
			// and it runs once because the reference is then cleared.
			if (repair != null) {
				repair.TakeUnit(this);
				repair = null;
			}
		}
	}
}
