/*
 * Checks the player's car and its weapons in a solo match that Match builds and starts as host,
 * returning the player's car found by its CarName. A test can change the car prefab before the
 * match spawns it, and adds the components and prefabs a weapon needs; each effect made with Fx
 * has a ParticleSystem and an AudioSource. Buttons and sticks are driven through
 * CrossPlatformInputManager, and collisions are faked by sending OnCollisionEnter. Weapon charges
 * and upgrades live in EncryptedPlayerPrefs under keys that start with the car's numero, for
 * example "0MissileLancherCount" for numero 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

public class CarTests : GameTest
{
    /// <summary>HostedMatch with the player's car prefab armed by arm first; returns the player's car once the bots started.</summary>
    static GameObject Match(Action<GameObject> arm, params GameObject[] bots)
    {
        // Marks the match as a solo game before the level and the manager are built.
        EncryptedPlayerPrefs.SetString("Scenes", "Solo");
        // The player's car takes this name, which is how Car("Player") finds it.
        PlayerPrefs.SetString("Name", "Player");
        MatchScene.Level();
        GameObject prefab = MatchScene.PlayerCar();
        // The prefab is changed before the manager receives it, so the car the match spawns
        // carries the changes.
        arm?.Invoke(prefab);
        CustomeNetworkManager manager = MatchScene.Manager(new[] { prefab }, bots);
        Host.Frame();
        manager.StartupHostWifi();
        // 0.1 s of play lets the host spawn the player's car and the bots before the car is looked
        // up.
        Host.Run(0.1f);
        return Car("Player");
    }

    static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    static GameObject Car(string name) { return Find<CarName>(c => c.pName == name).gameObject; }

    static ParticleSystem Fx(string name)
    {
        ParticleSystem fx = Host.Prefab(name).AddComponent<ParticleSystem>();
        fx.gameObject.AddComponent<AudioSource>();
        return fx;
    }

    static GameObject[] Named(string name) { return All<GameObject>().Where(g => g.name == name).ToArray(); }

    static void Press(string button)
    {
        // Down and up are set before a single frame, so the press lasts exactly one frame.
        CrossPlatformInputManager.SetButtonDown(button);
        CrossPlatformInputManager.SetButtonUp(button);
        Host.Frame();
    }

    /// <summary>
    /// The collision goes to the projectile's own GameObject, as if it had struck target.
    /// </summary>
    static void Hit(Component projectile, GameObject target) { projectile.SendMessage("OnCollisionEnter", new Collision(target)); }

    static int Pref(string key) { return EncryptedPlayerPrefs.GetInt(key); }

    static Vector3[] Starts() { return All<NetworkStartPosition>().Select(s => s.transform.position).ToArray(); }

    [Fact]
    public void StickSteersTheCarToTheAimDrivesAllWheelsBelowTopSpeedsShowsSphereAndSwapsEngineClips()
    {
        const RigidbodyConstraints upright = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        GameObject car = Match(p => p.GetComponent<Rigidbody>().constraints = upright);
        Assert.Equal(upright, car.GetComponent<Rigidbody>().constraints);
        // The car turns to the stick's direction: (0.6, 0.8) gives atan2(0.6, 0.8) = 36.9 degrees,
        // (-0.8, -0.6) gives -126.9 + 360 = 233.1, and a centred stick leaves the heading
        // unchanged.
        foreach (var (x, z, seconds, heading) in new[] { (0.6f, 0.8f, 1f, 36.9f), (-0.8f, -0.6f, 2f, 233.1f), (0f, 0f, 0.04f, 233.1f) })
        {
            CrossPlatformInputManager.SetAxis("Horizontal", x);
            CrossPlatformInputManager.SetAxis("Vertical", z);
            Host.Run(seconds);
            Assert.InRange(car.transform.eulerAngles.y, heading - 0.1f, heading + 0.1f);
        }
        TankMovement m = car.GetComponent<TankMovement>();
        AudioSource audio = m.m_MovementAudio;
        // The idling clip is made the playing clip, so the swap to the driving clip can be seen.
        m.m_EngineIdling = audio.clip = new AudioClip();
        m.m_EngineDriving = new AudioClip();
        SpriteRenderer sphere = GameObject.FindGameObjectWithTag("sphere").GetComponent<SpriteRenderer>();
        Action<float, float> wheels = (motor, brake) => Assert.All(m.wheelCol, w => Assert.Equal((motor, brake), (w.motorTorque, w.brakeTorque)));
        // Standing still, the wheels get no motor torque and a 12000 brake.
        wheels(0, 12000);
        // The car is moved off the origin, to be compared later with the object tagged "rotate".
        car.transform.position = new Vector3(3, 0, 4);
        CrossPlatformInputManager.SetAxis("Vertical", -0.3f);
        Host.Run(0.04f);
        // Even -0.3 on the stick drives every wheel with torque 120 and no brake.
        wheels(120, 0);
        Assert.True(sphere.enabled);
        Assert.Same(m.m_EngineDriving, audio.clip);
        Assert.Equal(car.transform.position, GameObject.FindGameObjectWithTag("rotate").transform.position);
        // Wheel 3's rpm acts as the speed gauge: 250 still drives and 253 brakes, -166 drives and
        // -170 brakes, so the limits lie between 250 and 253 forward and between 166 and 170 in
        // reverse.
        foreach (var (rpm, drive) in new[] { (250f, true), (253f, false), (-166f, true), (-170f, false) })
        {
            m.wheelCol[3].rpm = rpm;
            Host.Frame();
            wheels(drive ? 120 : 0, drive ? 0 : 12000);
        }
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        Host.Run(0.04f);
        // A centred stick brings back the brake, hides the sphere and plays the idling clip again.
        wheels(0, 12000);
        Assert.False(sphere.enabled);
        Assert.Same(m.m_EngineIdling, audio.clip);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CountDownRoundTripsThroughSerialization()
    {
        TankMovement m = Match(null).GetComponent<TankMovement>();
        // The Network property sets the value and marks it for sending.
        m.NetworkcountDown = 4;
        foreach (bool all in new[] { true, false })
        {
            var writer = new NetworkWriter();
            // OnSerialize must report that it wrote something in both the full and the incremental
            // form.
            Assert.True(m.OnSerialize(writer, all));
            // Clearing the field first proves that the 4 after OnDeserialize came from the stream.
            m.countDown = 0;
            m.OnDeserialize(new NetworkReader(writer), all);
            Assert.Equal(4f, m.countDown);
        }
    }

    [Fact]
    public void DamageRedrawsBarAndAKillCreditsTheShooterThenRespawnsTheCar()
    {
        GameObject car = Match(null, MatchScene.Car("Bot"));
        TankHealth h = car.GetComponent<TankHealth>();
        // After 1 second the bar is green at full health.
        Host.Run(1);
        Assert.Equal(Color.green, h.m_FillImage.color);
        h.Damage(150, "Bot");
        // 200 - 150 leaves 50; the fill colour is red lerped to green by 50 / 200 = 0.25.
        Assert.Equal(50f, h.m_Slider.value);
        Assert.Equal(Color.Lerp(Color.red, Color.green, 0.25f), h.m_FillImage.color);
        // The car is moved away from every start, so finding it at a start afterwards proves the
        // respawn.
        car.transform.position = new Vector3(50, 1, 50);
        // 60 more damage goes past the 50 left, and the kill is credited to the car named "Bot".
        h.Damage(60, "Bot");
        Assert.Equal(1, Car("Bot").GetComponent<CarName>().kills);
        Assert.True(h.m_ExplosionParticles.isPlaying);
        Assert.Single(Named("ExplosionEffect(Clone)"));
        Assert.Contains(car.transform.position, Starts());
        // After the respawn, health and the slider are back at 200.
        Assert.Equal((200f, 200f), (h.m_CurrentHealth, h.m_Slider.value));
        h.Damage(200, "Player");
        // A kill credited to the car's own name "Player" leaves its kills at 0.
        Assert.Equal(0, car.GetComponent<CarName>().kills);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FallingIsADeathAndSwitchedKillsACarHighUpOnce()
    {
        Transform car = Match(null).transform;
        // Falling to y = -4 counts as a death, and within 2 s the car is back on a start.
        car.position = new Vector3(0, -4, 0);
        Host.Run(2);
        Assert.Contains(car.position, Starts());
        // With Switched set, a car at y = 6 dies the first time only; the pref is 0 afterwards.
        EncryptedPlayerPrefs.SetInt("Switched", 1);
        foreach (bool dies in new[] { true, false })
        {
            car.position = new Vector3(0, 6, 0);
            Host.Run(2);
            Assert.Equal(dies, Starts().Contains(car.position));
        }
        Assert.Equal(0, Pref("Switched"));
    }

    [Fact]
    public void SetDefaultsRestoresHealthPartsAndControl()
    {
        GameObject car = Match(null);
        TankHealth h = car.GetComponent<TankHealth>();
        // Control, the car's parts and 80 health are taken away first, so each of them is seen to
        // come back.
        h.m_Manager.DisableControl();
        h.m_TankRenderers.SetActive(false);
        h.Damage(80, "Bot");
        // The body is frozen on every axis before SetDefaults runs.
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.GetComponent<Rigidbody>().constraints);
        h.SetDefaults();
        Assert.Equal(200f, h.m_CurrentHealth);
        Assert.True(car.GetComponent<TankMovement>().enabled && car.GetComponent<TankShooting>().enabled && h.m_TankRenderers.activeSelf);
        // SetDefaults gives back full health, both control components, the parts and free
        // movement.
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void HealthValuesRoundTripThroughSerialization()
    {
        TankHealth a = Match(null, MatchScene.Car("Bot")).GetComponent<TankHealth>(), b = Car("Bot").GetComponent<TankHealth>();
        a.Networkm_CurrentHealth = 120;
        a.NetworkcurrentHealth = 80;
        a.Networkm_ZeroHealthHappened = true;
        // A full snapshot of a, the state b must end up matching.
        var sent = new NetworkWriter();
        a.OnSerialize(sent, true);
        foreach (bool all in new[] { true, false })
        {
            // b is reset in every round, so each comparison rests on that round's stream alone.
            b.m_CurrentHealth = b.currentHealth = 200;
            b.Networkm_ZeroHealthHappened = false;
            var writer = new NetworkWriter();
            Assert.True(a.OnSerialize(writer, all));
            b.OnDeserialize(new NetworkReader(writer), all);
            var back = new NetworkWriter();
            b.OnSerialize(back, true);
            // Writing b back out in full must give exactly a's bytes, so every value arrived.
            Assert.Equal(sent.ToArray(), back.ToArray());
            // The slider reads 200 after the full form and 120 after the incremental one.
            Assert.Equal(all ? 200f : 120f, b.m_Slider.value);
        }
    }

    [Fact]
    public void FireLaunchesMissilesNamedAfterTheCarWhileTheCountLastsThenFadesTheButton()
    {
        Transform shootPosi = Match(null, MatchScene.Car("Bot")).GetComponent<MissileLancher>().shootPosi;
        // The firing point is offset from the car, so the missile's spawn position can be checked
        // against it.
        shootPosi.localPosition = new Vector3(0, 1, 2);
        for (int left = 2; left >= 0; left--)
        {
            Press("Fire");
            MissilePrefab missile = All<MissilePrefab>().Last();
            // Each missile takes the shooter's name and appears at the firing point; the count
            // goes 2, 1, 0.
            Assert.Equal(("Player", shootPosi.position), (missile.name, missile.transform.position));
            Assert.Equal(left, Pref("0MissileLancherCount"));
        }
        // With the count at 0, a fourth press adds no missile.
        Press("Fire");
        Assert.Equal(3, All<MissilePrefab>().Length);
        Host.Run(1);
        // After 1 s the button's alpha is 150 of 255.
        Assert.Equal(150, ((Color32)Find<Image>(i => i.name == "FireButton").color).a);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UpgradeMissileChoosesWhichPrefTheMissileHitDeals()
    {
        foreach (int level in new[] { 2, 0 })
        {
            // Each round starts from a clean host, so the upgrade from the first round does not
            // leak into the second.
            Host.Reset();
            if (level > 0) EncryptedPlayerPrefs.SetInt("4UpgradeMissile", level);
            Match(p =>
            {
                MissileLancher launcher = p.GetComponent<MissileLancher>();
                // numero 4 makes the launcher read the upgrade from "4UpgradeMissile".
                launcher.numero = 4;
                launcher.missile.gameObject.AddComponent<UpgradeMissile>();
                Missile3 straight = launcher.missile.gameObject.AddComponent<Missile3>();
                // d 30 is the damage the missile deals at upgrade level 1.
                straight.d = 30;
                straight.Explosion = Fx("Missile3Explosion");
            }, MatchScene.Car("Bot"));
            // Without a stored upgrade, the pref reads 1 after the match starts.
            Assert.Equal(level == 2 ? 2 : 1, Pref("4UpgradeMissile"));
            Press("Fire");
            MissilePrefab missile = Find<MissilePrefab>(m => true);
            TankHealth bot = Car("Bot").GetComponent<TankHealth>();
            Hit(missile, bot.gameObject);
            Host.Frame();
            // Level 2 leaves 150 of 200, a hit of 50; level 1 leaves 170, a hit of 30, the d set
            // on Missile3.
            Assert.Equal(level == 2 ? 150f : 170f, bot.m_CurrentHealth);
            // The missile is gone one frame after its hit.
            Assert.True(missile == null);
            Assert.Empty(Host.Exceptions);
        }
    }

    [Fact]
    public void HomingMissileTurnsToTheNearestRivalAndExplodesWhenItIsGone()
    {
        Match(null, MatchScene.Car("Near"), MatchScene.Car("Far"));
        Transform near = Car("Near").transform;
        Press("Fire");
        Transform missile = Find<MissilePrefab>(m => true).transform;
        // Near is 10 units to the missile's right, Far 30 units to its left.
        near.position = missile.position + (missile.rotation * Vector3.right) * 10;
        Car("Far").transform.position = missile.position - (missile.rotation * Vector3.right) * 30;
        // The angle between the missile's heading and the direction to the near car.
        Func<float> off = () => Quaternion.Angle(missile.rotation, Quaternion.LookRotation(near.position - missile.position));
        float angle = off();
        Host.Run(0.4f);
        Assert.Same(near, missile.GetComponent<MissilePrefab>().target);
        // After 0.4 s the missile has chosen Near and its heading has come closer to it.
        Assert.True(off() < angle);
        Object.Destroy(near.gameObject);
        Host.Run(0.04f);
        // With its target destroyed, the missile explodes within 0.04 s.
        Assert.True(missile == null);
        Assert.Single(Named("MissileExplosion(Clone)"));
    }

    [Fact]
    public void ClusterShellSplitsAfterHalfASecondIntoOneHomingMissilePerPosition()
    {
        Match(p =>
        {
            GameObject shell = Host.Prefab("Shell");
            shell.AddComponent<Rigidbody>();
            Missile2Prefab cluster = shell.AddComponent<Missile2Prefab>();
            cluster.Missile = p.GetComponent<MissileLancher>().missile.gameObject;
            // The shell's three child points, one for each missile it will release.
            cluster.positions = Enumerable.Range(0, 3).Select(i => MatchScene.Child(shell, "P" + i).transform).ToArray();
            cluster.Explosion = Fx("ShellExplosion");
            Missile2Lancher launcher = p.AddComponent<Missile2Lancher>();
            launcher.hitNumber = 1;
            launcher.ButtonName = "Cluster";
            launcher.shootPosi = p.transform;
            // The launcher fires the shell from the car's own position.
            launcher.missile = shell.GetComponent<Rigidbody>();
        }, MatchScene.Car("Bot"));
        Press("Cluster");
        // The shell takes the shooter's name, as missiles do.
        Assert.Equal("Player", Find<Missile2Prefab>(m => true).name);
        Host.Run(0.4f);
        // At 0.4 s the shell has not split yet.
        Assert.Empty(All<MissilePrefab>());
        Host.Run(0.2f);
        MissilePrefab[] missiles = All<MissilePrefab>();
        // By 0.6 s the shell has split into three missiles named "Player", all homing on the bot's
        // car, and the shell is gone.
        Assert.Equal(3, missiles.Count(m => m.name == "Player" && m.target == Car("Bot").transform));
        Assert.Empty(All<Missile2Prefab>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AntiMissileSendsMissilesInFlightBackAtTheirShooter()
    {
        Action<GameObject> arm = p =>
        {
            AntiMissilePrefab anti = p.AddComponent<AntiMissilePrefab>();
            anti.hitNumber = 2;
            anti.ButtonName = "Anti";
            anti.Position = p.transform;
            anti.Explosion = Fx("Shield");
        };
        GameObject botCar = MatchScene.Car("Bot");
        // The bot's car gets an anti-missile shield of its own, with the same settings as the
        // player's.
        arm(botCar);
        GameObject car = Match(arm, botCar);
        Press("Anti");
        // The first press, with no missile in flight, leaves the count at 2.
        Assert.Equal(2, Pref("0AntiMissilePrefabCount"));
        Transform bot = Car("Bot").transform;
        Rigidbody shot = Object.Instantiate(car.GetComponent<MissileLancher>().missile, bot.position, bot.rotation);
        // The copy is named "Bot", so the bot counts as its shooter.
        shot.name = "Bot";
        Host.Frame();
        MissilePrefab missile = shot.GetComponent<MissilePrefab>();
        // One frame later the missile homes on the player's car.
        Assert.Same(car.transform, missile.target);
        Press("Anti");
        // The shield turns the missile back on its shooter and lowers the count to 1.
        Assert.Same(bot, missile.target);
        Assert.Equal(1, Pref("0AntiMissilePrefabCount"));
        Assert.Single(Named("Shield(Clone)"));
        // The bot, on the same car, uses its own: the player keeps his charge.
        Car("Bot").GetComponent<AntiMissilePrefab>().CmdSetFire();
        Assert.Equal(1, Pref("0AntiMissilePrefabCount"));
    }

    [Fact]
    public void InvisibleHidesThePartsForItsUpgradedTimeEachTimeThenShowsThemWithOneParticle()
    {
        // In the garage, invisibility of 1 s is upgraded once.
        EncryptedPlayerPrefs.SetInt("0InvisibleValidation", 1);
        // The upgrade costs the full 100 coins.
        EncryptedPlayerPrefs.SetInt("0InvisibleCount", 2);
        EncryptedPlayerPrefs.SetFloat("0InvisibleTime", 1);
        EncryptedPlayerPrefs.SetFloat("0InvisibleSaveTime", 1);
        EncryptedPlayerPrefs.SetInt("coins", 100);
        GameObject garage = new GameObject("Garage car");
        garage.AddComponent<GrabGround>();
        // A switched-off Invisible on a car with GrabGround stands in the garage scene the upgrade
        // panel works on.
        garage.AddComponent<Invisible>().enabled = false;
        UpgradeWeonds panel = new GameObject("Upgrades").AddComponent<UpgradeWeonds>();
        panel.prices = new[] { 100 };
        panel.text = panel.gameObject.AddComponent<Text>();
        panel.priceText = panel.text;
        panel.UpgradeMissileButton = new GameObject("UpgradeMissile");
        Host.Frame();
        // Buys the one upgrade for invisibility.
        panel.UpgradeNumberClick();
        // The garage car and panel are destroyed before the match starts.
        Object.Destroy(garage);
        Object.Destroy(panel.gameObject);

        GameObject parts = Match(p =>
        {
            Invisible invisible = p.AddComponent<Invisible>();
            invisible.hitNumber = 2;
            // count 1 is the invisibility time before the upgrade bought above.
            invisible.count = 1;
            invisible.ButtonName = "Hide";
            invisible.Explosion = Fx("Smoke");
            invisible.composant = new[] { p.GetComponent<TankHealth>().m_TankRenderers };
            invisible.Hiden = new GameObject[0];
        }).GetComponent<TankHealth>().m_TankRenderers;
        for (int left = 1; left >= 0; left--)
        {
            Press("Hide");
            Host.Run(1.9f);
            // At 1.9 s the parts are still hidden and by 2.1 s they show again, so each use now
            // lasts about 2 seconds instead of 1.
            Assert.False(parts.activeSelf);
            Host.Run(0.2f);
            Assert.True(parts.activeSelf);
            // The count starts at 2 and falls to 1, then 0.
            Assert.Equal(left, Pref("0InvisibleCount"));
        }
        // Only one smoke effect exists after both uses.
        Assert.Single(Named("Smoke(Clone)"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BackInTimeRewindsThroughRecordedPointsInRedWhileHeld()
    {
        GameObject car = Match(p =>
        {
            BackInTime back = p.AddComponent<BackInTime>();
            back.hitNumber = 2;
            back.ButtonName = "Back";
            back.recordTime = 1;
            back.Body = MatchScene.Child(p, "Body").transform;
            // Blue is the body's colour when the car is not rewinding.
            back.Body.gameObject.AddComponent<Renderer>().sharedMaterial = new Material { color = Color.blue };
        });
        Transform t = car.transform;
        TankHealth h = car.GetComponent<TankHealth>();
        // The renderer's material, whose colour turns red while rewinding.
        Material body = car.GetComponent<BackInTime>().Body.GetComponent<Renderer>().material;
        // A point each physics step, kept for the 1 s record time: the rewind goes back 1 s at play speed.
        t.position = new Vector3(7, 0, 7);
        Host.Run(2);
        t.position = new Vector3(1, 0, 1);
        Host.Run(1);
        t.position = new Vector3(-2, 0, 1);
        // Health drops from 200 to 150 at (-2, 0, 1) and to 100 at (0, 0, -3).
        h.Damage(50, "Bot");
        Host.Run(0.3f);
        // The rotation at this point, which the rewind must give back.
        Quaternion second = t.rotation;
        t.position = new Vector3(0, 0, -3);
        h.Damage(50, "Bot");
        CrossPlatformInputManager.SetButtonDown("Back");
        Host.Frame();
        // Holding the button turns the body red from its first frame.
        Assert.Equal(Color.red, body.color);
        Host.Run(0.2f);
        // 0.2 s back the car is at (-2, 0, 1) again with 150 health, as it was then.
        Assert.Equal((new Vector3(-2, 0, 1), 150f), (t.position, h.m_CurrentHealth));
        Assert.Equal(second, t.rotation);
        Host.Run(1);
        // After 1 s more it is at (1, 0, 1) with 200 health and goes no further: (7, 0, 7) lies
        // beyond the 1 s record time.
        Assert.Equal((new Vector3(1, 0, 1), 200f), (t.position, h.m_CurrentHealth));
        CrossPlatformInputManager.SetButtonUp("Back");
        Host.Frame();
        Assert.Equal(Color.blue, body.color);

        // The last charge: released before the recorded points run out, the rewind stops there.
        t.position = new Vector3(4, 0, 4);
        Host.Run(0.7f);
        t.position = new Vector3(5, 0, 5);
        Host.Run(0.7f);
        t.position = Vector3.zero;
        CrossPlatformInputManager.SetButtonDown("Back");
        Host.Frame();
        CrossPlatformInputManager.SetButtonUp("Back");
        Host.Frame();
        Host.Run(0.1f);
        // Released after one frame, the rewind stops at (5, 0, 5), the body is blue again and no
        // charge is left.
        Assert.Equal((new Vector3(5, 0, 5), Color.blue, 0), (t.position, body.color, Pref("0BackInTimeCount")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FlameThrowsTheEffectNamedAfterTheCarWhileTheCountLasts()
    {
        Match(p =>
        {
            Flame flame = p.AddComponent<Flame>();
            flame.hitNumber = 2;
            flame.Name = "Flame";
            flame.shootPosi = p.transform;
            flame.bombe = Fx("FlameEffect");
        });
        // Three presses with two charges: the third press spawns nothing.
        for (int i = 0; i < 3; i++) Press("Flame");
        // Two flame effects named "Player" are playing, and the count is 0.
        Assert.Equal(2, Named("Player").Count(g => g.GetComponent<ParticleSystem>().isPlaying));
        Assert.Equal(0, Pref("0FlameCount"));
    }

    [Fact]
    public void ProjectilesDealTheirPrefCreditedToTheShooterAndDamageBreaksBombs()
    {
        GameObject car = Match(null, MatchScene.Car("Bot"));
        // "0Damage" is 150, more than the bullet's own d of 5, and the first hit below leaves 200
        // - 150 = 50.
        EncryptedPlayerPrefs.SetFloat("0Damage", 150);
        GameObject bullet = Host.Prefab("Bullet");
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<Damage>().d = 5;
        GameObject ball = Host.Prefab("Ball");
        ball.AddComponent<Rigidbody>();
        BHit bhit = ball.AddComponent<BHit>();
        bhit.numero = 3;
        bhit.d = 60;
        bhit.sparks = Fx("Sparks");
        bhit.Explosion = Fx("BallExplosion");
        // Each shot is named "Bot" so the bot gets the credit. It gets one frame to start, then
        // the fake collision, then one frame for it to be destroyed; a destroyed shot compares
        // equal to null.
        Func<GameObject, GameObject, GameObject> shoot = (prefab, target) =>
        {
            GameObject shot = Object.Instantiate(prefab);
            shot.name = "Bot";
            Host.Frame();
            Hit(shot.transform, target);
            Host.Frame();
            return shot;
        };
        Assert.True(shoot(bullet, car) == null);
        Assert.Equal(50f, car.GetComponent<TankHealth>().m_CurrentHealth);
        Assert.True(shoot(ball, car) == null);
        shoot(bullet, car);
        shoot(bullet, car);
        // Two kills fit the numbers: 60 from the ball ends the 50 left, and after the respawn at
        // 200 two hits of 150 end it again.
        Assert.Equal((60f, 2), (EncryptedPlayerPrefs.GetFloat("3BHit"), Car("Bot").GetComponent<CarName>().kills));
        GameObject bomb = new GameObject("Bomb");
        bomb.AddComponent<BombeDamage>();
        GameObject missed = shoot(bullet, bomb);
        // The bullet breaks the bomb but stays in the scene.
        Assert.True(bomb == null && missed != null);
        Host.Run(2);
        // Within 2 s the bullet that hit the bomb is gone too.
        Assert.True(missed == null);
        // Hitting things never changes the stored "0Damage".
        Assert.Equal(150f, EncryptedPlayerPrefs.GetFloat("0Damage"));
        Assert.Empty(Host.Exceptions);
    }
}
