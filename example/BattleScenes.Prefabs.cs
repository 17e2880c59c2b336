using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

/// <summary>
/// The battle's prefabs: the tanks (TankManager), the AmmoManager asset and the bullets each ammo fires, the
/// power-ups (shield, drone, air force), the sky objects (balloon, helicopter), the coin and the templates the
/// battle UI copies.
/// </summary>
public static partial class BattleScenes
{
    const int MaxUpgrade = 14;

    // ---------------------------------------------------------------- tanks

    static Object MakeTankManager()
    {
        GameObject go = Go("TankManager");
        TankManager manager = go.AddComponent<TankManager>();
        manager.tanks = new List<TankInfo>();
        foreach (int id in TankIds)
            manager.tanks.Add(new TankInfo { tankPerfab = TankPrefab(id).GetComponent<TankProperties>() });
        return go;
    }

    /// <summary>Tank id → its price in coins and gems and the level it unlocks at; tank 0 is owned from the start.</summary>
    static TankProperties TankPrefab(int id) => Prefab("Tank_" + id, () =>
    {
        GameObject go = Go("Tank_" + id);
        go.AddComponent<AudioSource>();
        // The body the bullets' line test meets (tag Tank); damage itself goes by the x distance.
        Box(go, "Tank", 3.2f, 2f, 0.6f);

        Transform rtl = Go("rtl", go.transform).transform;
        Transform view = Go("view", rtl).transform;
        Transform head = Go("head", view, 0f, 0.9f).transform;
        Transform gunSpine = Go("gunSpine", head, 0.2f, 0.3f).transform;
        Transform firePoint = Go("firePoint", gunSpine, 1.6f, 0f).transform;
        Shooting sim = Add<Shooting>("shootingSim", go.transform);

        Tank tank = go.AddComponent<Tank>();
        tank.circleSize = 1.5f;
        tank.rtlTransform = rtl;
        tank.viewTransform = view;
        tank.headSpin = head;
        tank.wheels = new Tank_Wheel[0];

        TankController controller = go.AddComponent<TankController>();
        controller.gunTube1 = new Gun_TubeSetting { gunSpine = gunSpine, firePoint = firePoint, minAngle = -6f, maxAngle = 120f };

        TankAi ai = go.AddComponent<TankAi>();
        ai.shootingSim = sim;
        ai.powerUp_shield = "Shield";
        ai.powerUp_airForce = "AirForce";
        ai.powerUp_drone = "Drone";
        ai.drillGun = "Drill";
        ai.freeGun = "Free";

        go.AddComponent<TankColor>();
        go.AddComponent<TankUpgrade>().levelSetup = new TankUpgradeLevel[0];
        go.AddComponent<TankDeath>().explositionAudioClips = Clips(1);

        TankProperties properties = go.AddComponent<TankProperties>();
        properties.tankId = id;
        properties.coinPrice = id == 0 ? 0 : id == 1 ? 2500 : 15000;
        properties.gemPrice = id == 0 ? 0 : id == 1 ? 50 : 250;
        properties.unlockLevel = id == 0 ? 0 : id == 1 ? 3 : 8;
        properties.defultUnlock = id == 0;
        // The paint jobs: theme 0 is the tank's own colours (always unlocked), 1..3 are bought in the garage.
        properties.themes = new List<TankTheme>
        {
            new TankTheme { id = 0, hue1 = 0f, hue2 = 0f }, new TankTheme { id = 1, hue1 = 0.3f, hue2 = 0.1f },
            new TankTheme { id = 2, hue1 = 0.55f, hue2 = 0.5f }, new TankTheme { id = 3, hue1 = 0.8f, hue2 = 0.95f },
        };
        // The trainer's tank wears theme 6 (Match.MakeTraining).
        if (id == 4) properties.themes.Add(new TankTheme { id = 6, hue1 = 0.6f, hue2 = 0.1f });
        return go;
    }).GetComponent<TankProperties>();

    // ---------------------------------------------------------------- ammo

    /// <summary>One ammo: its kind, level, the armour that unlocks it and its numbers by upgrade level 0..14.
    /// Damage is the shot's cost and full-hit damage in percent of the league coins; area is the blast radius.</summary>
    sealed class AmmoSpec
    {
        public string name;
        public AmmoType ammoType = AmmoType.Changable;
        public AmmoLevel level;
        public GunType gun = GunType.Bullet;
        public BulletType bullet = BulletType.classic;
        public int unlock;
        public bool active = true;
        public float dMin, dMax, aMin = 3f, aMax = 4f, mount = 0.1f, ground = 0.5f;
    }

    static readonly AmmoSpec[] AmmoSpecs =
    {
        new AmmoSpec { name = "Free", level = AmmoLevel.Base, dMin = 4, dMax = 7, aMin = 2.5f, aMax = 3f, mount = 0.06f, ground = 0.3f },
        new AmmoSpec { name = "Drill", level = AmmoLevel.Base, bullet = BulletType.Drill, dMin = 6, dMax = 10, aMin = 2.5f, aMax = 3.5f, mount = 0.08f, ground = 0.4f },
        new AmmoSpec { name = "BEP", level = AmmoLevel.Light, dMin = 8, dMax = 14 },
        new AmmoSpec { name = "Frozen", level = AmmoLevel.Light, unlock = 1, dMin = 9, dMax = 15, mount = 0.08f, ground = 0.4f },
        new AmmoSpec { name = "Syring", level = AmmoLevel.Medium, dMin = 14, dMax = 22, aMin = 3.5f, aMax = 4.5f, mount = 0.12f, ground = 0.6f },
        new AmmoSpec { name = "Fire", level = AmmoLevel.Medium, bullet = BulletType.gassBullet, unlock = 2, dMin = 15, dMax = 24 },
        new AmmoSpec { name = "Watermelon", level = AmmoLevel.Heavy, bullet = BulletType.khoshei, dMin = 20, dMax = 32, aMin = 4f, aMax = 5f, mount = 0.15f, ground = 0.8f },
        new AmmoSpec { name = "Electrical", level = AmmoLevel.Heavy, bullet = BulletType.sequenceBullet, unlock = 3, dMin = 22, dMax = 35, aMin = 3.5f, aMax = 5f, mount = 0.12f, ground = 0.6f },
        // The trainer's shell in the second tutorial: never in the garage, the bot's loadout or the armour steps.
        new AmmoSpec { name = "Hammer", level = AmmoLevel.Base, active = false, unlock = 99, dMin = 10, dMax = 15 },
        // Power-ups unlock by player level; their damage is the drone's burst and the air strike's missile.
        new AmmoSpec { name = "Shield", ammoType = AmmoType.SuperPower, level = AmmoLevel.Base, gun = GunType.Shield, unlock = 2 },
        new AmmoSpec { name = "Drone", ammoType = AmmoType.SuperPower, level = AmmoLevel.Base, gun = GunType.Drone, unlock = 3, dMin = 15, dMax = 30 },
        new AmmoSpec { name = "AirForce", ammoType = AmmoType.SuperPower, level = AmmoLevel.Base, gun = GunType.AirForce, unlock = 5, dMin = 18, dMax = 35 },
    };

    static Object MakeAmmoManager()
    {
        AmmoManager manager = ScriptableObject.CreateInstance<AmmoManager>();
        manager.name = "AmmoManager";
        manager.AllAmmo = new List<Ammo>();
        for (int i = 0; i < AmmoSpecs.Length; i++) manager.AllAmmo.Add(AmmoPrefab(AmmoSpecs[i], i));
        return manager;
    }

    static Ammo AmmoPrefab(AmmoSpec spec, int id) => Prefab("Ammo_" + spec.name, () =>
    {
        GameObject go = Go("Ammo_" + spec.name);
        Ammo ammo;
        if (spec.ammoType == AmmoType.SuperPower)
        {
            ammo = go.AddComponent<Powerup>();
        }
        else
        {
            BulletBase bullet = spec.bullet == BulletType.Drill ? go.AddComponent<DrillBullet>()
                : spec.bullet == BulletType.khoshei ? go.AddComponent<KhosheiBullet>()
                : spec.bullet == BulletType.sequenceBullet ? go.AddComponent<LaserBullet>()
                : (BulletBase)go.AddComponent<SimpleBullet>();
            SetupBullet(bullet, spec);
            ammo = bullet;
        }
        ammo.id = id;
        ammo.ammoType = spec.ammoType;
        ammo.ammoLevel = spec.level;
        ammo.gunType = spec.gun;
        ammo.active = spec.active;
        ammo.properties = Properties(spec.name, spec.unlock, spec.dMin, spec.dMax, spec.aMin, spec.aMax);
        if (spec.name == "Watermelon") ammo.properties.upgradeItems.Add(Item(UpgradableItem.Properties.Item.Type.Angle, 20f, 32f));
        return go;
    }).GetComponent<Ammo>();

    static UpgradableItem.Properties Properties(string name, int unlock, float dMin, float dMax, float aMin, float aMax)
    {
        var p = new UpgradableItem.Properties { name = name, unlockArmor = unlock, maxUpgrade = MaxUpgrade, icon = AmmoIcon(name) };
        p.upgradeItems = new List<UpgradableItem.Properties.Item>
        {
            Item(UpgradableItem.Properties.Item.Type.Damage, dMin, dMax),
            Item(UpgradableItem.Properties.Item.Type.AreaDamage, aMin, aMax),
        };
        return p;
    }

    static UpgradableItem.Properties.Item Item(UpgradableItem.Properties.Item.Type type, float min, float max) =>
        new UpgradableItem.Properties.Item { type = type, minUpgradeValue = min, maxUpgradeValue = max };

    /// <summary>The icon an ammo (or the garage's defence bar) shows: one blank sprite for every upgrade level.</summary>
    public static UIAmmoIcon AmmoIcon(string name) => Prefab("Icon_" + name, () =>
    {
        GameObject go = Ui("Icon_" + name, null);
        UIAmmoIcon icon = go.AddComponent<UIAmmoIcon>();
        icon.graphic = go.AddComponent<Image>();
        icon.upgradeIcons = new List<UIAmmoIcon.UpgradeIcon>
        {
            new UIAmmoIcon.UpgradeIcon { icon = new Sprite { name = name }, upgradeRange = new Vector2(0, MaxUpgrade + 1) }
        };
        return go;
    }).GetComponent<UIAmmoIcon>();

    /// <summary>A shell: its view child "_" (the bullet moves its physics copy along the curve), crater and ground
    /// dent sizes, and what it leaves where it lands.</summary>
    static void SetupBullet(BulletBase bullet, AmmoSpec spec)
    {
        GameObject go = bullet.gameObject;
        go.AddComponent<AudioSource>();
        bullet.graphic = Add<SpriteRenderer>("_", go.transform);
        bullet.type = spec.bullet;
        bullet.isFree = spec.name == "Free";
        bullet.mountDamage = spec.mount;
        bullet.mountDamageCenter = 0.5f;
        bullet.groundDamage = spec.ground;
        bullet.makeCoins = 5;
        bullet.expositionAudioFx = Clips(1);
        if (spec.name == "Fire") bullet.makeAreaBulletPerfabWhenHit = FireArea();
        if (spec.name == "Frozen") bullet.makeObstaclePerfabWhenHit = IceBlock();
        if (bullet is DrillBullet drill)
        {
            drill.destroyDrillingTime = 0.5f;
            drill.speedReducer = 0.3f;
        }
        if (bullet is KhosheiBullet cluster)
        {
            cluster.childPerfab = WatermelonSeeds();
            cluster.childCount = 3;
        }
        if (bullet is LaserBullet laser)
        {
            LaserLine line = Add<LaserLine>("laserLine", go.transform);
            line.gameObject.AddComponent<LineRenderer>();
            line.vertextCount = 24;
            line.wCurve = Curve(0, 0f, 0.5f, 1f, 1, 0f);
            line.laserBullet = laser;
            laser.laserLine = new List<LaserLine> { line };
        }
    }

    /// <summary>The three seeds a watermelon splits into at the top of its arc (child shells: no cost of their own).</summary>
    static GameObject WatermelonSeeds() => Prefab("WatermelonSeeds", () =>
    {
        GameObject holder = Go("WatermelonSeeds");
        for (int i = 0; i < 3; i++)
        {
            SimpleBullet seed = Add<SimpleBullet>("seed" + i, holder.transform);
            var spec = new AmmoSpec { name = "WatermelonSeed", level = AmmoLevel.Heavy, mount = 0.08f, ground = 0.4f, aMin = 2.5f, aMax = 3f };
            SetupBullet(seed, spec);
            seed.isChild = true;
            seed.makeCoins = 2;
            seed.properties = Properties(spec.name, -1, 6f, 10f, spec.aMin, spec.aMax);
        }
        return holder;
    });

    /// <summary>Frozen's ice block: tanks cannot drive through it (aPoint..bPoint); it melts after two turns
    /// (the Hide clip ends in Event_Destroy).</summary>
    static Obstacle IceBlock() => Prefab("IceBlock", () =>
    {
        GameObject go = Go("IceBlock");
        Animator animator = go.AddComponent<Animator>();
        animator.AddState("Show", 0.5f);
        animator.AddState("Hide", 0.6f, "Event_Destroy");
        Obstacle obstacle = go.AddComponent<Obstacle>();
        obstacle.aPoint = Go("aPoint", go.transform, -1f, 0f).transform;
        obstacle.bPoint = Go("bPoint", go.transform, 1f, 0f).transform;
        obstacle.turnLife = 2;
        obstacle.hideAnimEffect = "Hide";
        return go;
    }).GetComponent<Obstacle>();

    /// <summary>Fire's burning ground: a tank standing in it loses coins as the fire shrinks; it dies out after two turns.</summary>
    static AreaBullet FireArea() => Prefab("FireArea", () =>
    {
        GameObject go = Go("FireArea");
        AreaBullet area = go.AddComponent<AreaBullet>();
        area.visualRoot = Go("visual", go.transform).transform;
        area.size = 3f;
        area.tankSpeedMul = 0.5f;
        area.turnLife = 2;
        area.shrinkable = true;
        area.shrinkSizeValue = 0.5f;
        area.minSizeValue = 1f;
        area.properties = Properties("FireArea", -1, 5f, 8f, 3f, 4f);
        return go;
    }).GetComponent<AreaBullet>();

    // ---------------------------------------------------------------- power-ups

    /// <summary>The shield prefabs by upgrade step (0..14 maps to 0..3): a sphere tagged Shield that bullets stop at.</summary>
    public static List<TankShield> ShieldPrefabs()
    {
        var list = new List<TankShield>();
        for (int i = 0; i < 4; i++)
        {
            int step = i;
            list.Add(Prefab("Shield_" + step, () =>
            {
                GameObject go = Go("Shield_" + step);
                go.tag = "Shield";
                go.AddComponent<SphereCollider>().radius = 2.6f;
                Animator animator = go.AddComponent<Animator>();
                animator.AddState("Idle", 1f);
                animator.AddState("Show", 0.5f);
                animator.AddState("Active", 0.5f);
                animator.AddState("Hide", 0.5f);
                TankShield shield = go.AddComponent<TankShield>();
                shield.offset = new Vector3(0f, 0.6f, 0f);
                shield.root = Go("root", go.transform);
                return go;
            }).GetComponent<TankShield>());
        }
        return list;
    }

    /// <summary>The drone prefabs by upgrade step: it flies over the hill and fires a burst of homing bullets.</summary>
    public static List<Drone> DronePrefabs()
    {
        var list = new List<Drone>();
        for (int i = 0; i < 4; i++)
        {
            int step = i;
            list.Add(Prefab("Drone_" + step, () =>
            {
                GameObject go = Go("Drone_" + step);
                Drone drone = go.AddComponent<Drone>();
                drone.rootBone = Go("rootBone", go.transform);
                drone.gunTransform = Go("gun", drone.rootBone.transform, 0f, -0.5f).transform;
                drone.fPoint = Go("fPoint", drone.gunTransform, 0.8f, 0f).transform;
                drone.droneFireCount = 8 + 2 * step;
                drone.bulletPerfab = DroneBulletPrefab();
                return go;
            }).GetComponent<Drone>());
        }
        return list;
    }

    static GameObject DroneBulletPrefab() => Prefab("DroneBullet", () =>
    {
        GameObject go = Go("DroneBullet");
        DroneBullet bullet = go.AddComponent<DroneBullet>();
        bullet.speedMin = 14f;
        bullet.speedMax = 18f;
        return go;
    });

    /// <summary>The air force prefabs by upgrade step: the LeftToRight / RightToLeft clips fly the plane across the
    /// sky (FlyOverClip plays their motion) and end in the OnEndAnimation event; the missile drops once the plane
    /// is past the hill.</summary>
    public static List<AirForce> AirForcePrefabs()
    {
        var list = new List<AirForce>();
        for (int i = 0; i < 4; i++)
        {
            int step = i;
            list.Add(Prefab("AirForce_" + step, () =>
            {
                GameObject go = Go("AirForce_" + step);
                Animator animator = go.AddComponent<Animator>();
                animator.AddState("Idle", 1f);
                animator.AddState("LeftToRight", 0.02f, "FlyLeftToRight", "LeftToRight_Fly");
                animator.AddState("LeftToRight_Fly", FlyOverClip.Seconds, "OnEndAnimation");
                animator.AddState("RightToLeft", 0.02f, "FlyRightToLeft", "RightToLeft_Fly");
                animator.AddState("RightToLeft_Fly", FlyOverClip.Seconds, "OnEndAnimation");
                GameObject plane = Go("plane", go.transform, -FlyOverClip.HalfSpan, 40f);
                AirForce airForce = go.AddComponent<AirForce>();
                airForce.airForceAnimator = animator;
                airForce.firePoint = Go("firePoint", plane.transform, 0f, -0.5f).transform;
                airForce.bulletGraphic = plane.AddComponent<SpriteRenderer>();
                airForce.airPlanBullet = AirForceMissile();
                FlyOverClip clip = go.AddComponent<FlyOverClip>();
                clip.plane = plane.transform;
                clip.firePoint = airForce.firePoint;
                return go;
            }).GetComponent<AirForce>());
        }
        return list;
    }

    /// <summary>
    /// Stands in for the motion of the air force's fly-over clips (the animator stand-in plays no curves): the
    /// first frame of LeftToRight / RightToLeft starts the plane across the sky at a steady speed, the missile
    /// under it pointing down and ahead.
    /// </summary>
    sealed class FlyOverClip : MonoBehaviour
    {
        public const float Seconds = 7f, HalfSpan = 60f;
        public Transform plane;
        public Transform firePoint;
        float time = -1f, direction;

        void FlyLeftToRight() => Fly(1f);

        void FlyRightToLeft() => Fly(-1f);

        void Fly(float sign)
        {
            direction = sign;
            time = 0f;
            firePoint.localEulerAngles = new Vector3(0f, 0f, sign > 0f ? -68f : -112f);
        }

        void Update()
        {
            if (time < 0f) return;
            time += Time.deltaTime;
            Vector3 p = plane.localPosition;
            plane.localPosition = new Vector3(direction * Mathf.Lerp(-HalfSpan, HalfSpan, time / Seconds), p.y, p.z);
        }
    }

    /// <summary>The air strike's missile: it homes on the target tank and blows up by it. Its curve time barely
    /// moves (Speed), so the shell's own ground test stays on the missile and ends it only where a missed missile
    /// meets the ground.</summary>
    static GameObject AirForceMissile() => Prefab("AirForceMissile", () =>
    {
        GameObject go = Go("AirForceMissile");
        AirForceBullet missile = go.AddComponent<AirForceBullet>();
        missile.type = BulletType.airForceBullet;
        missile.graphic = Add<SpriteRenderer>("_", go.transform);
        missile.mountDamage = 0.1f;
        missile.groundDamage = 0.5f;
        missile.expositionAudioFx = Clips(1);
        missile.properties = Properties("AirForceMissile", -1, 18f, 35f, 3f, 4f);
        missile.properties.upgradeItems.Add(Item(UpgradableItem.Properties.Item.Type.Speed, 0.05f, 0.06f));
        return go;
    });

    // ---------------------------------------------------------------- sky objects and coins

    /// <summary>The balloons by the players' mean level (index 0..3): a target tagged Balloon that drops from the sky
    /// to its point and blocks shots for two turns.</summary>
    public static GameObject[] BalloonPrefabs()
    {
        var array = new GameObject[4];
        for (int i = 0; i < array.Length; i++)
        {
            int index = i;
            array[i] = Prefab("Balloon_" + index, () =>
            {
                GameObject go = Go("Balloon_" + index);
                go.tag = "Balloon";
                go.AddComponent<SphereCollider>().radius = 2f + 0.3f * index;
                Balloon balloon = go.AddComponent<Balloon>();
                balloon.viewTransform = Go("view", go.transform).transform;
                balloon.center = Go("center", go.transform).transform;
                balloon.makeOfBullet = false;
                return go;
            });
        }
        return array;
    }

    /// <summary>The gift helicopters (index 0..3) flying along skyWay_1: a hit pays coins (dropped or straight) or
    /// drops a shell.</summary>
    public static GameObject[] HelicopterPrefabs()
    {
        var array = new GameObject[4];
        for (int i = 0; i < array.Length; i++)
        {
            int index = i;
            array[i] = Prefab("Helicopter_" + index, () =>
            {
                GameObject go = Go("Helicopter_" + index);
                go.tag = "Helicopter";
                go.AddComponent<SphereCollider>().radius = 1.8f;
                go.AddComponent<AudioSource>();
                Helicpter heli = go.AddComponent<Helicpter>();
                heli._root = Go("root", go.transform).transform;
                heli.fixPosTransform = Go("fixPos", go.transform).transform;
                heli.helicopterBody = Add<SpriteRenderer>("body", heli._root);
                heli.giftSpriteRenderer = Add<SpriteRenderer>("gift", heli._root, 0f, -1.5f);
                heli.fPoint = Go("fPoint", heli._root, 0f, -1.5f).transform;
                heli.firePoint = Go("firePoint", heli._root, 0f, -2f).transform;
                heli.firePoint.localEulerAngles = new Vector3(0f, 0f, -90f);
                heli.speed = 2f + 0.5f * index;
                heli.gifts = new[]
                {
                    new HeliGiftClass { type = HeliGiftType.Coin, makeGcoin = true, coinPersent = 10 + 5 * index, gCoinCount = 5, texture = new Sprite() },
                    new HeliGiftClass { type = HeliGiftType.Coin, makeGcoin = false, coinPersent = 8 + 4 * index, texture = new Sprite() },
                    new HeliGiftClass { type = HeliGiftType.Bullet, perfab = AmmoPrefab(AmmoSpecs[4], 4).gameObject, texture = new Sprite() },
                };
                return go;
            });
        }
        return array;
    }

    /// <summary>The coin banks and the helicopter drop: it falls, bounces on the ground and the hill, and the tank
    /// that drives over it takes its value.</summary>
    static GameObject CoinPrefab() => Prefab("GCoin", () =>
    {
        GameObject go = Go("GCoin");
        go.AddComponent<Animator>();
        PointPhysics physics = go.AddComponent<PointPhysics>();
        physics.radius = 0.3f;
        physics.bounce = 0.7f;
        physics.gravityEffect = 1f;
        physics.hitToGround = true;
        physics.hitToMount = true;
        go.AddComponent<GCoin>();
        return go;
    });

    // ---------------------------------------------------------------- templates the battle UI copies

    /// <summary>The aim curve: 16 dots along the shot's path (dotSample holds the dot's SpriteRenderer).</summary>
    static FireWayPreview CurveViewer() => Prefab("CurveViewer", () =>
    {
        GameObject go = Go("CurveViewer");
        FireWayPreview viewer = go.AddComponent<FireWayPreview>();
        viewer.dotSample = Go("dotSample", go.transform);
        viewer.dotSample.AddComponent<SpriteRenderer>();
        viewer.count = 16;
        viewer.progressIntensity = 1f;
        viewer.speed = 0.2f;
        viewer.alphaCurve = Curve(0, 1f, 1, 0f);
        viewer.scaleCurve = Curve(0, 1f, 1, 0.4f);
        return go;
    }).GetComponent<FireWayPreview>();

    static GameObject LocatorSample() => Prefab("HudLocator", () =>
    {
        GameObject go = Ui("HudLocator", null);
        go.AddComponent<Image>();
        go.AddComponent<HUD_LocatorItem>();
        return go;
    });

    static GameObject CoinMovementSample() => Prefab("UICoin", () =>
    {
        GameObject go = Ui("UICoin", null);
        UICoinMovement coin = go.AddComponent<UICoinMovement>();
        coin.coinSprite = go.AddComponent<Image>();
        coin.xCurve = Curve(0, 0f, 0.5f, 0.3f, 1, 0f);
        coin.xCurve2 = Curve(0, 0f, 0.5f, -0.2f, 1, 0f);
        coin.dirCurve = Curve(0, 0f, 1, 0f);
        coin.alphaCurve = Curve(0, 1f, 0.9f, 1f, 1, 0f);
        return go;
    });

    /// <summary>A flying coin of the matchmaking and result screens: its animator and the image "g".</summary>
    static GameObject UiCoinSample(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Animator>();
        Ui<Image>("g", go.transform);
        go.SetActive(false);
        return go;
    }
}
