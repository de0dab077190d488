// The nine level scenes "Atreides Level 1" ... "Atreides Level 9", built by one builder: one
// ground tile per map cell, the World with every prefab its scripts look up by name, both sides'
// bases, a worm, the camera with its HUD (credits, info panel, messages, pause, store, options,
// mission end) and the music and sounds. All levels share the same layout of bases and units.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    /// <summary>
    /// Each building prefab's name paired with the component type it gets. Place and the store look
    /// buildings up by these names, and "WallPoint" is the one whose name differs from its type.
    /// </summary>
    private static readonly (string name, Type type)[] BuildingPrefabs =
    {
        ("Center", typeof(Center)), ("Windtrap", typeof(Windtrap)), ("Refinery", typeof(Refinery)), ("Outpost", typeof(Outpost)),
        ("SpiceSilo", typeof(SpiceSilo)), ("Vehicle", typeof(Vehicle)), ("Barracks", typeof(Barracks)), ("WallPoint", typeof(Wall)),
        ("Turret", typeof(Turret)), ("R-Turret", typeof(RTurret)), ("Repair", typeof(Repair)), ("Hi-Tech", typeof(HiTech)),
        ("Starport", typeof(Starport)), ("Palace", typeof(Palace)), ("Concrete2x2", typeof(Concrete2x2))
    };

    /// <summary>Every unit a factory, a refinery or the enemy can make, with its sprite before Start picks the coloured one.</summary>
    private static readonly (string name, Type type, string sprite)[] UnitPrefabs =
    {
        ("Soldier", typeof(Soldier), "Soldier blue up 1"), ("Trooper", typeof(Soldier), "Soldier blue up 1"),
        ("Infantry", typeof(Infantry), "Soldier blue up 1"), ("Troopers", typeof(Infantry), "Soldier blue up 1"),
        ("Trike", typeof(Trike), "Trike blue 1"), ("Quad", typeof(Quad), "Quad blue 1"), ("Harverster", typeof(Harverster), "Harvester blue"),
        ("Tank", typeof(Tank), "Tank chasis blue"), ("SiegeTank", typeof(SiegeTank), "Heavy tank chasis blue"),
        ("Launcher", typeof(Launcher), "Launcher up blue"), ("SonicTank", typeof(SonicTank), "Sonic tank blue"), ("MCV", typeof(MCV), "MCV blue"),
        ("Devastator", typeof(Devastator), "Devastator blue 1"), ("Carryall", typeof(Carryall), "Carryall blue"),
        ("Thopter", typeof(Thopter), "Thopter 2a blue"), ("Worm", typeof(Worm), "Worm")
    };

    /// <summary>One store button per item a Center or a player's factory can offer, and the upgrade button.</summary>
    private static readonly string[] StoreItems = Buildings.strongOrder.Concat(new[]
    {
        "Trike", "Quad", "Harverster", "Tank", "SiegeTank", "Launcher", "SonicTank", "MCV", "Soldier", "Infantry", "Carryall", "Thopter", "Upgrade"
    }).ToArray();

    /// <summary>
    /// The two arrays run in parallel: Houses[h] is drawn with Colours[h]. SoldierClips relies on
    /// that pairing, and the sphere animations use Colours alone.
    /// </summary>
    private static readonly string[] Colours = { "Blue", "Red", "Green", "Emperor" };
    private static readonly string[] Houses = { "Atreides", "Harkonnen", "Ordos", "Emperor" };

    /// <summary>
    /// The level camera's centre. Every HUD piece below is placed at an offset from this point.
    /// </summary>
    private const float CameraX = 8, CameraY = -6;

    /// <summary>
    /// Every level is built here the same way; only the ground comes from the level data.
    /// allGameObjects has to be filled before any Place call, because Place finds prefabs there by
    /// name. The HUD, effects and audio come after the map and both sides.
    /// </summary>
    private static void LevelScene()
    {
        string scene = Engine.ActiveScene;
        // Every way into a level leaves the pref naming it (the end speech reads it), so a level
        // started by name does too.
        PlayerPrefs.SetString("Load Level", scene);
        // Supplies the map width and the ground bytes used for the tiles below.
        BaseLevel level = LevelFactory.GetLevelInformation(scene, true);

        tk2dCamera cam = Camera(CameraX, CameraY, 2);
        GameObject hud = cam.gameObject;
        GameCamera gameCamera = hud.AddComponent<GameCamera>();
        gameCamera.tr_trans = hud.transform;
        gameCamera.cam_camera = cam;
        gameCamera.go_3TouchesHint = HintPrefab();

        // Map holds four parents, for ground, fog, buildings and units, so each kind of object is
        // grouped under its own transform.
        World world = Obj("World").AddComponent<World>();
        world.go_world = Obj("Map");
        world.tr_groundParent = Obj("Ground", 0, 0, world.go_world).transform;
        world.tr_warFogParent = Obj("Fog", 0, 0, world.go_world).transform;
        world.tr_buildingParent = Obj("Buildings", 0, 0, world.go_world).transform;
        world.tr_unitParent = Obj("Units", 0, 0, world.go_world).transform;
        // The fog prefab gets a sprite and a WarFogSprite. That component is also what
        // GameHost.Show uses to leave fog out unless it is named in the filter.
        world.go_warFogSprite = Engine.Prefab("Fog");
        Sprite(world.go_warFogSprite, "Fog");
        world.go_warFogSprite.AddComponent<WarFogSprite>().go_this = world.go_warFogSprite;
        // Every building, unit and building-area prefab, in list order. A name passed to Place
        // that is missing here makes First throw.
        world.allGameObjects = BuildingPrefabs.Select(b => BuildingPrefab(b.name, b.type))
            .Concat(UnitPrefabs.Select(u => UnitPrefab(u.name, u.type, u.sprite)))
            .Concat(new[] { "1x1", "2x2", "3x2", "3x3" }.Select(AreaPrefab)).ToArray();

        DuneMapFormat format = new DuneMapFormat();
        byte[] ground = level.GetGroundItems();
        for (int i = 0; i < ground.Length; i++)
        {
            // Tile index to cell: the column is i % Width and the row grows downward as -(i /
            // Width). With a width of 64, tile 130 lands at (2, -2).
            GameObject tile = Obj("Ground", i % level.Width, -(i / level.Width), world.tr_groundParent.gameObject);
            GroundItem item = tile.AddComponent<GroundItem>();
            item.tr_trans = tile.transform;
            // GetMapItem turns each ground byte into the sprite name the tile shows.
            item.sprite = Sprite(tile, format.GetMapItem(ground[i]));
        }

        // Each side's friends list starts with just its own object name. Place later gives every
        // placed object a copy of that list.
        Player player = Obj("Player").AddComponent<Player>();
        player.fraction = World.FractionsEnum.Atreides;
        player.friends.Add(player.name);
        Enemy enemy = Obj("Enemy").AddComponent<Enemy>();
        enemy.fraction = World.FractionsEnum.Ordos;
        enemy.friends.Add(enemy.name);
        // The enemy starts with an empty unit array; its buildings are filled in below.
        enemy.go_units = new GameObject[0];

        // The cast holds because the "Center" prefab's action object is the Center component added
        // in BuildingPrefab.
        player.center = (Center)Place(world, "Center", 4.5f, -4.5f, World.FractionsEnum.Atreides, player.friends);
        (string unit, int x, int y)[] squad = { ("Trike", 2, -8), ("Quad", 3, -8), ("Tank", 4, -8), ("Quad", 5, -8), ("Soldier", 2, -9), ("Infantry", 3, -9) };
        // Player units sit on whole-cell coordinates, while buildings use the half-cell or
        // whole-cell centres of their footprints.
        foreach (var (unit, x, y) in squad) Place(world, unit, x, y, World.FractionsEnum.Atreides, player.friends);
        (string building, float x, float y)[] enemyBase = { ("Center", 22.5f, -22.5f), ("Windtrap", 26.5f, -22.5f), ("Refinery", 21, -25.5f), ("Barracks", 25.5f, -25.5f), ("Vehicle", 23, -28.5f) };
        // The enemy keeps the GameObjects of its placed buildings, not the components Place
        // returns.
        enemy.go_buildings = enemyBase.Select(b => Place(world, b.building, b.x, b.y, World.FractionsEnum.Ordos, enemy.friends).gameObject).ToArray();
        // The worm belongs to no side, so it gets no friends list; Place skips the friends field
        // when the list is null.
        Place(world, "Worm", 4, -27, World.FractionsEnum.Worm, null);

        Obj("Event Handler").AddComponent<EventHandler>();
        SelectorAndSelectionArea();
        HudCreditsInformationMessagePause(hud);
        MainStoreWindow(hud);
        Options options = OptionsWindow(cam);
        options.transform.parent = hud.transform;
        // The options window is moved under the HUD after it is built, at local depth 1.
        options.transform.localPosition = new Vector3(0, 0, 1);
        EndGameAndScore(hud, cam);

        GameObject pool = Obj("Animation Pool");
        // The pool's three effect prefabs each play their clip once; see EffectPrefab.
        AnimationPool animations = pool.AddComponent<AnimationPool>();
        animations.tr_parentAnimation = pool.transform;
        animations.go_explodeUnit = EffectPrefab("Explode Unit", "Unit explosion");
        animations.go_explodeBuilding = EffectPrefab("Explode Building", "Building explosion");
        animations.go_smoke = EffectPrefab("Smoke", "Smoke");

        GameObject music = Obj("Music", CameraX, CameraY, hud);
        MusicController musicController = music.AddComponent<MusicController>();
        musicController.audioSource = music.AddComponent<AudioSource>();
        musicController.music = Clips<MusicEnum>(20f);
        GameObject sound = Obj("Sound", CameraX, CameraY, hud);
        SoundController soundController = sound.AddComponent<SoundController>();
        soundController.audioSource = sound.AddComponent<AudioSource>();
        soundController.sounds = Clips<SoundsEnum>(1f);
        SoundMainMenu();
    }

    /// <summary>A scene instance of a prefab, owned by the given side, as the editor's scene holds it.</summary>
    private static Component Place(World world, string name, float x, float y, World.FractionsEnum fraction, System.Collections.Generic.List<string> friends)
    {
        // First throws if no prefab has this name.
        GameObject prefab = world.allGameObjects.First(p => p.name == name);
        bool building = Buildings.IsBuilding(name);
        // The copy is placed at the building or unit depth, depending on whether Buildings counts
        // the name as a building. It is then parented under the matching World group.
        GameObject go = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, building ? SpriteDepths.BUILDINGS : SpriteDepths.UNITS), Quaternion.identity);
        go.transform.parent = building ? world.tr_buildingParent : world.tr_unitParent;
        Component component = (Component)go.GetComponent<IActionObject>();
        // Overrides the Atreides owner that every prefab is built with. The friends list is copied
        // with ToList, so placed objects never share one list instance.
        Set(component, "fraction", fraction);
        if (friends != null && Has(component, "friends")) Set(component, "friends", friends.ToList());
        return component;
    }

    /// <summary>
    /// Fills the building prefab's public fields by name from ActionObjectInformation. Fields only
    /// some building classes declare are set only when Has finds them. Turrets also get a turning
    /// mover and bullets.
    /// </summary>
    private static GameObject BuildingPrefab(string name, Type type)
    {
        GameObject root = Engine.Prefab(name);
        Component building = root.AddComponent(type);
        Vector2 size = ActionObjectInformation.GetSizeToVector2(ActionObjectInformation.GetItemSize(name));
        Set(building, "tr_trans", root.transform);
        Set(building, "fraction", World.FractionsEnum.Atreides);
        Set(building, "fractionIndex", 1);
        Set(building, "price", ActionObjectInformation.GetPrice(name));
        Set(building, "energy", ActionObjectInformation.GetEnergy(name));
        Set(building, "health", ActionObjectInformation.GetHealth(name));
        // The free-space point sits half a cell outside the footprint's top-left corner. For a 2x2
        // size it is at (-1.5, 1.5).
        if (Has(building, "tr_freeSpace")) Set(building, "tr_freeSpace", Obj("Free Space", -(size.x / 2 + 0.5f), size.y / 2 + 0.5f, root).transform);
        if (Has(building, "creditsChanger")) Set(building, "creditsChanger", root.AddComponent<CreditsChanger>());
        if (Has(building, "sphereAnimation")) Set(building, "sphereAnimation", Sphere(root));
        if (building is Refinery refinery) refinery.tr_unload = Obj("Unload", 1, -0.5f, root).transform;
        if (building is Concrete2x2 concrete)
        {
            // A 2x2 slab has no sprite of its own. It returns early with four 1x1 quarters at
            // (±0.5, ±0.5), each a separate object.
            concrete.go_sprites = new[] { (-0.5f, 0.5f), (0.5f, 0.5f), (-0.5f, -0.5f), (0.5f, -0.5f) }.Select(q => ConcreteQuarter(root, q.Item1, q.Item2)).ToArray();
            concrete.tr_sprites = concrete.go_sprites.Select(q => q.transform).ToArray();
            return root;
        }
        // Most buildings use their own name as the sprite name. WallPoint, Turret and RTurret map
        // to the differently named sprites given here.
        tk2dSprite sprite = Sprite(root, name == "WallPoint" ? "Wall point" : building is Turret ? "Turel fire up" : building is RTurret ? "Turel rocket fire up" : name);
        if (building is Turret || building is RTurret)
        {
            MoverForTurret mover = root.AddComponent<MoverForTurret>();
            mover.tr_trans = root.transform;
            mover.sprite = sprite;
            // The fire point and the rocket point are both half a cell above the turret's centre.
            // Each turret weapon gets two bullets with that weapon's damage.
            mover.tr_startFire = Obj("Fire Point", 0, 0.5f, root).transform;
            mover.tr_rocketFire = Obj("Rocket Point", 0, 0.5f, root).transform;
            Set(building, "mover", mover);
            if (building is Turret turret) { turret.sprite = sprite; turret.bullets = Bullets(root, mover.tr_startFire, 2, turret.damage); }
            if (building is RTurret rTurret)
            {
                rTurret.cannonBullets = Bullets(root, mover.tr_startFire, 2, rTurret.damageCannon);
                rTurret.rocketBullets = Bullets(root, mover.tr_rocketFire, 2, rTurret.damageRocket);
            }
        }
        return root;
    }

    /// <summary>
    /// Each quarter is its own Concrete1x1, with the 1x1 health and price and the Atreides owner.
    /// </summary>
    private static GameObject ConcreteQuarter(GameObject slab, float x, float y)
    {
        GameObject go = Obj("Concrete", x, y, slab);
        Sprite(go, "Concrete");
        Concrete1x1 quarter = go.AddComponent<Concrete1x1>();
        quarter.tr_trans = go.transform;
        quarter.fraction = World.FractionsEnum.Atreides;
        quarter.health = ActionObjectInformation.GetHealth("Concrete1x1");
        quarter.price = ActionObjectInformation.GetPrice("Concrete1x1");
        return go;
    }

    private static SphereAnimation Sphere(GameObject building)
    {
        GameObject go = Obj("Sphere", 0, 0, building);
        Sprite(go, "Blue sphere 1");
        // One looping two-frame clip per colour, such as "Red Sphere" playing "Red sphere 1" and
        // "Red sphere 2". The sprite starts on the blue frame.
        tk2dSpriteAnimator animator = Animator(go, Colours.Select(c => Clip(c + " Sphere", true, c + " sphere 1", c + " sphere 2")).ToArray());
        SphereAnimation sphere = go.AddComponent<SphereAnimation>();
        sphere._animation = animator;
        return sphere;
    }

    /// <summary>
    /// Builds a unit prefab: shared fields first, then a mover and sprites chosen by unit class.
    /// Tanks, foot soldiers, the worm and all other units each take a different branch.
    /// </summary>
    private static GameObject UnitPrefab(string name, Type type, string spriteName)
    {
        GameObject root = Engine.Prefab(name);
        Component unit = root.AddComponent(type);
        BaseAImono ai = root.AddComponent<BaseAImono>();
        Set(unit, "tr_trans", root.transform);
        Set(unit, "baseAImono", ai);
        Set(unit, "fraction", name == "Worm" ? World.FractionsEnum.Worm : World.FractionsEnum.Atreides);
        Set(unit, "fractionIndex", 1);
        Set(unit, "price", ActionObjectInformation.GetPrice(name));
        Set(unit, "health", ActionObjectInformation.GetHealth(name));
        // A unit counts as armed when its class has a public bullets field. The bullet holder and
        // its fire point are created either way.
        bool armed = Has(unit, "bullets");
        Transform bulletHolder = Obj("Bullet Holder", 0, 0, root).transform;
        Transform fire = Obj("Fire Point", 0, 0.5f, bulletHolder.gameObject).transform;
        if (armed)
        {
            Set(unit, "damage", ActionObjectInformation.GetDamage(name));
            // Infantry and Troopers get three bullets; every other armed unit gets two.
            Set(unit, "bullets", Bullets(root, fire, name == "Infantry" || name == "Troopers" ? 3 : 2, ActionObjectInformation.GetDamage(name)));
        }
        if (unit is Tank || unit is SiegeTank)
        {
            MoverForTank mover = root.AddComponent<MoverForTank>();
            mover.tr_trans = root.transform;
            mover.tr_chasis = Obj("Chassis", 0, 0, root).transform;
            mover.tr_tower = Obj("Tower", 0, 0, root).transform;
            // The bullet holder is moved under the tower, so the fire point follows the turret
            // rather than the chassis.
            bulletHolder.parent = mover.tr_tower;
            mover.baseAImono = ai;
            mover.canFire = true;
            Set(unit, "mover", mover);
            Set(unit, "spriteChasis", Sprite(mover.tr_chasis.gameObject, spriteName));
            // The tower sprite name comes from the chassis name: "Tank chasis blue" becomes "Tank
            // tower blue".
            Set(unit, "spriteTower", Sprite(mover.tr_tower.gameObject, spriteName.Replace("chasis", "tower")));
        }
        else if (unit is Soldier || unit is Infantry)
        {
            // The "Trooper" prefix matches both "Trooper" and "Troopers", so these are the Soldier
            // and Infantry variants of the trooper kind.
            bool trooper = name.StartsWith("Trooper");
            ai.isSoldier = true;
            MoverForSoldier mover = root.AddComponent<MoverForSoldier>();
            mover.tr_trans = root.transform;
            mover.tr_bullets = bulletHolder;
            mover.baseAImono = ai;
            mover.canFire = true;
            mover.isTrooper = trooper;
            Set(unit, "mover", mover);
            // A Soldier is drawn on the root object itself, while Infantry gets three child men at
            // fixed offsets. Every man gets its own sprite and an animator holding all the soldier
            // walk clips.
            GameObject[] men = unit is Soldier ? new[] { root } : new[] { (-0.25f, 0.2f), (0.25f, 0.2f), (0f, -0.25f) }.Select(p => Obj("Soldier", p.Item1, p.Item2, root)).ToArray();
            tk2dSprite[] sprites = men.Select(m => Sprite(m, spriteName)).ToArray();
            mover.animations = men.Select(m => Animator(m, SoldierClips())).ToArray();
            if (unit is Soldier soldier) { soldier.sprite = sprites[0]; soldier.isTrooper = trooper; }
            if (unit is Infantry infantry) { infantry.sprites = sprites; infantry.isTroopers = trooper; }
        }
        else if (unit is Worm worm)
        {
            ai.isWorm = true;
            Sprite(root, spriteName);
            // The worm's only clip is a three-frame eat that plays once.
            worm.animation = Animator(root, new[] { Clip("Worm Eat", false, "Worm eat 1", "Worm eat 2", "Worm eat 3") });
            worm.fireDistation = 1;
            MoverForWorm mover = root.AddComponent<MoverForWorm>();
            mover.tr_trans = root.transform;
            mover.baseAImono = ai;
            worm.mover = mover;
        }
        else
        {
            Mover mover = root.AddComponent<Mover>();
            mover.tr_trans = root.transform;
            mover.baseAImono = ai;
            // Plain movers can fire only when the unit class carries bullets.
            mover.canFire = armed;
            Set(unit, "mover", mover);
            Set(unit, "sprite", Sprite(root, spriteName));
            if (unit is Harverster harverster)
            {
                TailAnimation tail = root.AddComponent<TailAnimation>();
                // The harvester's tail is a separate child half a cell below the unit, animated by
                // a looping two-frame clip.
                tail.go_animation = Obj("Harvest Tail", 0, -0.5f, root, false);
                Sprite(tail.go_animation, "Harvest tail 1");
                tail._animation = Animator(tail.go_animation, new[] { Clip("Harvest Tail", true, "Harvest tail 1", "Harvest tail 2") });
                harverster.tailAnimation = tail;
            }
        }
        return root;
    }

    /// <summary>The walk clips MoverForSoldier plays: "&lt;House&gt; Soldier|Trooper Up|Down|Right".</summary>
    private static tk2dSpriteAnimationClip[] SoldierClips()
    {
        // Builds 4 houses × 2 kinds × 3 directions = 24 looping clips. For h = 1 and a Trooper
        // going up, the clip is "Harkonnen Trooper Up" with frames "Trooper red up 1" and "Trooper
        // red up 2".
        return (from h in Enumerable.Range(0, Houses.Length)
                from kind in new[] { "Soldier", "Trooper" }
                from dir in new[] { "Up", "Down", "Right" }
                let frame = kind + " " + Colours[h].ToLower() + " " + dir.ToLower() + " "
                select Clip(Houses[h] + " " + kind + " " + dir, true, frame + 1, frame + 2)).ToArray();
    }

    private static Bullet[] Bullets(GameObject owner, Transform start, int count, int damage)
    {
        // Creates count bullets at the start point's current position. Each keeps the start
        // transform, uses the blue bullet sprite and carries the given damage.
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject go = Obj("Bullet", start.position.x, start.position.y, owner, false);
            Bullet bullet = go.AddComponent<Bullet>();
            bullet.go_self = go;
            bullet.tr_trans = go.transform;
            bullet.tr_start = start;
            bullet.sprite = Sprite(go, "Bullet blue");
            bullet.damage = damage;
            return bullet;
        }).ToArray();
    }

    /// <summary>"Building Area NxM": one cell sprite per footprint cell around the area's centre.</summary>
    private static GameObject AreaPrefab(string size)
    {
        GameObject root = Engine.Prefab("Building Area " + size);
        // Width and height are read from the digits around the "x": "3x2" gives width 3 and height
        // 2.
        int width = size[0] - '0', height = size[2] - '0';
        BuildingArea area = root.AddComponent<BuildingArea>();
        area.go_this = root;
        area.tr_trans = root.transform;
        // Any size other than the first three listed maps to 3x3.
        area.size = size == "1x1" ? World.Dimensions._1x1_ : size == "2x2" ? World.Dimensions._2x2_ : size == "3x2" ? World.Dimensions._3x2_ : World.Dimensions._3x3_;
        // Cells are laid out row by row from the top, centred on the area. For "3x2" the columns
        // are at -1, 0 and 1 and the rows at 0.5 and -0.5, giving six sprites named by
        // area.greenArea.
        area.sprites = (from r in Enumerable.Range(0, height) from c in Enumerable.Range(0, width)
                        select Sprite(Obj("Area Cell", c - (width - 1) / 2f, (height - 1) / 2f - r, root), area.greenArea)).ToArray();
        return root;
    }

    private static GameObject EffectPrefab(string name, string clipName)
    {
        GameObject root = Engine.Prefab(name);
        AnimationController controller = root.AddComponent<AnimationController>();
        controller.go_this = root;
        controller.tr_trans = root.transform;
        Sprite(root, clipName + " 1");
        // The effect shows frame 1 first and plays its three frames once.
        controller.animation = Animator(root, new[] { Clip(clipName, false, clipName + " 1", clipName + " 2", clipName + " 3") });
        return root;
    }

    private static GameObject HintPrefab()
    {
        GameObject root = Engine.Prefab("Three Touches Hint");
        ThreeTouchesHint hint = root.AddComponent<ThreeTouchesHint>();
        hint.go_this = root;
        hint.go_content = Obj("Hint Content", 0, 0, root, false);
        hint.tm_hint = Text(Obj("Hint Text", 0, 0, hint.go_content), "Touch with three fingers to deselect");
        hint.fingers = Sprite(Obj("Hint Fingers", 0, -1, hint.go_content), "Three fingers");
        return root;
    }

    private static void SelectorAndSelectionArea()
    {
        GameObject holder = Obj("Selector");
        // The selector is placed at depth -9. Its four building-corner sprites all start at the
        // selector's origin.
        holder.transform.position = new Vector3(0, 0, -9);
        Selector selector = holder.AddComponent<Selector>();
        selector.go_this = holder;
        selector.tr_trans = holder.transform;
        selector.go_unitSelection = Obj("Unit Selection", 0, 0, holder, false);
        selector.unitSelection = Sprite(selector.go_unitSelection, "Cursor unit");
        selector.go_buildingSelections = Obj("Building Selection", 0, 0, holder, false);
        selector.buildingSelections = Enumerable.Range(0, 4).Select(i => Sprite(Obj("Building Corner", 0, 0, selector.go_buildingSelections), "Build selector 1")).ToArray();

        GameObject areaHolder = Obj("Selection Area");
        SelectionArea area = areaHolder.AddComponent<SelectionArea>();
        area.tr_trans = areaHolder.transform;
        area.go_sprite = Obj("Selection Box", 0, 0, areaHolder, false);
        area.sprite = Sprite(area.go_sprite, "Selection area");
    }

    private static void HudCreditsInformationMessagePause(GameObject hud)
    {
        // The HUD is laid out as offsets from the camera centre: credits at (+6, +5.5), the info
        // panel at (+6, -4), the message at (0, +4) and pause at (-7, +5.5).
        GameObject creditsHolder = Obj("Credits", CameraX + 6, CameraY + 5.5f, hud);
        Credits credits = creditsHolder.AddComponent<Credits>();
        credits.go_credits = Obj("Credits Panel", CameraX + 6, CameraY + 5.5f, creditsHolder);
        credits.tm_credits = Text(Obj("Credits Count", CameraX + 6, CameraY + 5.5f, credits.go_credits), "0");

        GameObject infoHolder = Obj("Information", CameraX + 6, CameraY - 4, hud);
        Information information = infoHolder.AddComponent<Information>();
        information.go_information = Obj("Info Panel", CameraX + 6, CameraY - 4, infoHolder, false);
        information.sprite = Sprite(Obj("Info Icon", CameraX + 6, CameraY - 4, information.go_information), "Constraction yard icon");
        information.healthBar = Sprite(Obj("Health Bar", CameraX + 6, CameraY - 5, information.go_information), "Health bar");
        information.go_progress = Obj("Progress", CameraX + 6, CameraY - 5.5f, information.go_information, false);
        information.progressBar = Sprite(Obj("Progress Bar", CameraX + 6, CameraY - 5.5f, information.go_progress), "Progress bar");

        GameObject messageHolder = Obj("Game Message", CameraX, CameraY + 4, hud);
        GameMessage message = messageHolder.AddComponent<GameMessage>();
        message.go_this = Obj("Message", CameraX, CameraY + 4, messageHolder, false);
        message.go_text = Obj("Message Text", CameraX, CameraY + 4, message.go_this, false);
        message.tm_text = Text(message.go_text, "");
        message.go_sprite = Obj("Message Sprite", CameraX, CameraY + 4, message.go_this, false);
        message.spriteText = Sprite(message.go_sprite, "Credits low");

        GameObject pauseHolder = Obj("Pause Owner", CameraX - 7, CameraY + 5.5f, hud);
        PauseOwner pauseOwner = pauseHolder.AddComponent<PauseOwner>();
        pauseOwner.go_pause = Obj("Pause", CameraX - 7, CameraY + 5.5f, pauseHolder);
        Sprite(pauseOwner.go_pause, "Pause button");
        // The pause button sends "OnButtonCliked" to its own object, which is where
        // PauseButtonHandler sits.
        tk2dButton pause = pauseOwner.go_pause.AddComponent<tk2dButton>();
        pause.targetObject = pauseOwner.go_pause;
        pause.messageName = "OnButtonCliked";
        pauseOwner.go_pause.AddComponent<PauseButtonHandler>();
    }

    private static void MainStoreWindow(GameObject hud)
    {
        float x = CameraX, y = CameraY;
        GameObject holder = Obj("Main Store", x, y, hud);
        MainStore store = holder.AddComponent<MainStore>();
        GameObject window = store.go_store = Obj("Store Window", x, y, holder, false);
        store.backGround = Sprite(Obj("Store Background", x, y, window), "Store background");
        store.preView = Sprite(Obj("Store Preview", x - 3, y + 1, window), "const_yard");
        store.tm_credits = Text(Obj("Store Credits", x + 2, y + 2.5f, window), "");
        store.tm_text = Text(Obj("Store Item", x - 3, y - 0.5f, window), "");
        store.tm_price = Text(Obj("Store Price", x - 3, y - 1, window), "");
        store.tm_energyOrDamage = Text(Obj("Store Energy Or Damage", x - 3, y - 1.5f, window), "");
        store.tm_armor = Text(Obj("Store Armor", x - 3, y - 2, window), "");
        store.tr_startBuildingButtons = Obj("Store Buttons Start", x, y + 1.5f, window).transform;
        store.tr_cursorUpLeftClamp = Obj("Store Cursor Up Left", x, y + 1.5f, window).transform;
        // The cursor's lower-right limit is two cells right and four rows of 0.76 below the
        // buttons' start: y + 1.5 - 3.04.
        store.tr_cursorDownRightClamp = Obj("Store Cursor Down Right", x + 2, y + 1.5f - 0.76f * 4, window).transform;
        store.tr_cursor = Obj("Store Cursor", x, y + 1.5f, window).transform;
        Sprite(store.tr_cursor.gameObject, "Store cursor");
        // One button per StoreItems entry. Every button starts at the same spot, sends
        // "OnBuildingButton" to itself and carries a handler that knows the store and its item
        // name.
        store.go_itemButtons = StoreItems.Select(item =>
        {
            GameObject button = Button(item, x, y + 1.5f, window, null, "OnBuildingButton", false).gameObject;
            button.GetComponent<tk2dButton>().targetObject = button;
            BuildingButtonHandler handler = button.AddComponent<BuildingButtonHandler>();
            handler.store = store;
            handler.buildingName = item;
            return button;
        }).ToArray();

        GameObject buttons = Obj("Window Buttons", x, y - 2.5f, window);
        WindowButtons windowButtons = store.windowButtons = buttons.AddComponent<WindowButtons>();
        windowButtons.store = store;
        (windowButtons.exitBtn, windowButtons.exitSprite) = WindowButton("Exit", x + 2, y - 2.5f, buttons, "OnExitButton");
        (windowButtons.fixBtn, windowButtons.fixSprite) = WindowButton("Fix", x, y - 2.5f, buttons, "OnFixButton");
        (windowButtons.stopBtn, windowButtons.stopSprite) = WindowButton("Stop", x + 1, y - 2.5f, buttons, "OnStopButton");
    }

    /// <summary>
    /// The exit, fix and stop buttons all message the shared holder that carries WindowButtons,
    /// each with its own message name.
    /// </summary>
    private static (tk2dButton, tk2dSprite) WindowButton(string name, float x, float y, GameObject buttons, string message)
    {
        GameObject go = Obj(name, x, y, buttons);
        tk2dSprite sprite = Sprite(go, name);
        tk2dButton button = go.AddComponent<tk2dButton>();
        button.targetObject = buttons;
        button.messageName = message;
        return (button, sprite);
    }

    private static void EndGameAndScore(GameObject hud, tk2dCamera cam)
    {
        float x = CameraX, y = CameraY;
        GameObject holder = Obj("End Game", x, y, hud);
        EndGame endGame = holder.AddComponent<EndGame>();
        endGame.go_mentat = Obj("Mentat", x, y, holder, false);
        Mentat mentat = Mentat(endGame.go_mentat, cam, true);
        // The level's end screen builds its mentat from this level's camera.
        mentat.go_mentat.transform.position = new Vector3(x, y + 2, 0); // the face in the level camera's view, its text from the left edge
        mentat.tm_text.transform.position = new Vector3(x - 7.5f, y - 3, 0);
        endGame.go_flyingCarryalls = Obj("Flying Carryalls", x - 10, y, holder, false);
        endGame.tr_flyingCarryalls = endGame.go_flyingCarryalls.transform;
        Sprite(Obj("Flying Carryall", x - 10, y + 1, endGame.go_flyingCarryalls), "Carryall blue");
        Sprite(Obj("Flying Carryall", x - 10, y - 1, endGame.go_flyingCarryalls), "Carryall blue");
        // The two carryalls start 10 units left of the camera centre, one above and one below, and
        // fly to a point 10 units to its right.
        endGame.tr_flyTo = Obj("Carryalls Fly To", x + 10, y, holder).transform;

        endGame.go_score = Obj("Score", x, y, holder, false);
        Score score = endGame.go_score.AddComponent<Score>();
        score.go_text1 = Obj("Score Text 1", x, y + 2, endGame.go_score, false);
        Text(score.go_text1, "Score");
        score.go_text2 = Obj("Score Text 2", x, y - 6, endGame.go_score, false);
        score.tr_text2 = score.go_text2.transform;
        score.tm_missionNumber = Text(Obj("Mission Number", x, y - 6, score.go_text2), "");
        score.tm_password = Text(Obj("Password", x, y - 7, score.go_text2), "");
        // Score text 2 starts 6 below the centre; the point it moves toward is at the centre
        // itself.
        score.tr_textMoveTo = Obj("Score Text Move To", x, y, endGame.go_score).transform;
    }

    private static tk2dSpriteAnimator Animator(GameObject go, tk2dSpriteAnimationClip[] clips)
    {
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
        animator.clips = clips;
        return animator;
    }

    private static tk2dSpriteAnimationClip Clip(string name, bool loop, params string[] frames)
    {
        // Every clip plays at 6 frames per second. Looping clips wrap with Loop and the others
        // play once.
        return new tk2dSpriteAnimationClip
        {
            name = name, fps = 6, frames = frames,
            wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once
        };
    }

    /// <summary>Sets a public field by name, as the editor's inspector does; a name the class lacks is an error.</summary>
    private static void Set(object target, string field, object value)
    {
        // Only public instance fields are found, so a property or a non-public field also ends in
        // MissingFieldException. A value of the wrong type makes SetValue throw ArgumentException.
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance)
            ?? throw new MissingFieldException(target.GetType().Name, field);
        info.SetValue(target, value);
    }

    private static bool Has(object target, string field)
    {
        // Uses the same field lookup as Set but returns false instead of throwing, so optional
        // fields can be checked before Set is called.
        return target.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance) != null;
    }
}
