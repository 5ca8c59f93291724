// The start: does Unity's part for a solo match. It builds what the match scene holds, leaves the prefs a visit to the
// menu leaves, presses Start, aims with the stick and presses the missile button as a player would, runs a few seconds
// of frames (delivering a collision when a projectile reaches a car), and prints the leaderboard and each car's health.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>The objects the match scene holds, built as the scene and its prefabs wire them.</summary>
public static class MatchScene
{
    public static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    static AudioClip[] Clips(int n) { return Enumerable.Range(0, n).Select(i => new AudioClip { name = "clip" + i }).ToArray(); }

    /// <summary>A car prefab: the parts TankHealth shows and hides, its health bar, its control and its name.</summary>
    public static GameObject Car(string name)
    {
        GameObject car = Host.Prefab(name);
        car.tag = "enemy";
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>();
        GameObject canvas = Child(car, "HealthCanvas");
        canvas.AddComponent<Canvas>();
        TankHealth health = car.AddComponent<TankHealth>();
        health.m_HealthCanvas = canvas;
        health.m_Slider = Child(canvas, "Slider").AddComponent<Slider>();
        health.m_FillImage = Child(canvas, "Fill").AddComponent<Image>();
        health.m_ExplosionParticles = Child(car, "Explosion").AddComponent<ParticleSystem>();
        health.m_explosion = Host.Prefab("ExplosionEffect");
        health.m_TankRenderers = Child(car, "Renderers");
        health.m_AimCanvas = Child(car, "AimCanvas");
        health.m_LeftDustTrail = Child(car, "LeftDust");
        health.m_RightDustTrail = Child(car, "RightDust");
        health.m_Manager = car.AddComponent<TankManager>();
        car.AddComponent<CarName>().pName = name;
        return car;
    }

    /// <summary>The player's car prefab: driving, gun audio, and a homing missile launcher on the button "Fire".</summary>
    public static GameObject PlayerCar()
    {
        GameObject car = Car("PlayerCar");
        car.AddComponent<MyPlayer>();
        TankMovement movement = car.AddComponent<TankMovement>();
        movement.m_MovementAudio = car.AddComponent<AudioSource>();
        movement.com = Child(car, "CenterOfMass").transform;
        movement.wheelCol = Enumerable.Range(0, 4).Select(i => Child(car, "Wheel" + i).AddComponent<WheelCollider>()).ToArray();
        movement.m_LeftDustTrail = Child(car, "LeftTrail").AddComponent<ParticleSystem>();
        movement.m_RightDustTrail = Child(car, "RightTrail").AddComponent<ParticleSystem>();
        car.AddComponent<TankShooting>().m_ShootingAudio = car.AddComponent<AudioSource>();
        GameObject missile = Host.Prefab("Missile");
        missile.AddComponent<Rigidbody>();
        MissilePrefab homing = missile.AddComponent<MissilePrefab>();
        homing.d = 50;
        homing.missileVelocity = 60;
        homing.Explosion = Host.Prefab("MissileExplosion").AddComponent<ParticleSystem>();
        homing.Explosion.gameObject.AddComponent<AudioSource>();
        MissileLancher launcher = car.AddComponent<MissileLancher>();
        launcher.hitNumber = 3;
        launcher.ButtonName = "Fire";
        launcher.shootPosi = Child(car, "ShootPosition").transform;
        launcher.missile = missile.GetComponent<Rigidbody>();
        return car;
    }

    /// <summary>A bot prefab: it roams the start positions and fires at its rivals.</summary>
    public static GameObject Bot()
    {
        GameObject bot = Car("Bot");
        IA1 brain = bot.AddComponent<IA1>();
        brain.index = 1;
        // Far, as the prefab holds them: a kind of rival not yet seen doesn't block the others.
        brain.fpsTargetDistance = brain.fpsTargetDistance1 = brain.fpsTargetDistance2 = brain.fpsTargetDistance3 = 1000;
        brain.playertargetdistance = 1000;
        brain.enemyLookDistance = 40;
        brain.attackDistance = 20;
        brain.enemyMovementSpeed = 3;
        brain.damping = 2;
        brain.RaduisShooting = 30;
        brain.ShootingPo = new[] { Child(bot, "Gun").transform };
        brain.BulletPrefab = Host.Prefab("Bullet");
        brain.BulletPrefab.AddComponent<Rigidbody>();
        brain.BulletPrefab.AddComponent<Damage>().d = 5;
        return bot;
    }

    /// <summary>Sixteen start positions on a circle, the aim marker with its sphere ahead, the missile button, music and ads.</summary>
    public static void Level()
    {
        for (int i = 0; i < 16; i++)
        {
            new GameObject("Start" + i).AddComponent<NetworkStartPosition>().transform.position =
                Quaternion.Euler(0, i * 22.5f, 0) * new Vector3(0, 0, 12);
        }
        GameObject sphere = Child(new GameObject("Aim") { tag = "rotate" }, "Sphere");
        sphere.tag = "sphere";
        sphere.transform.localPosition = new Vector3(0, 0, 5);
        sphere.AddComponent<SpriteRenderer>();
        GameObject fire = new GameObject("FireButton");
        fire.AddComponent<ButtonHandler>().Name = "Fire";
        fire.AddComponent<Image>();
        MusicManager music = new GameObject("Music").AddComponent<MusicManager>();
        music.audio = music.gameObject.AddComponent<AudioSource>();
        music.audioGame = music.gameObject.AddComponent<AudioSource>();
        music.clips = Clips(5);
        music.Sceneclips = Clips(4);
        new GameObject("Ads").AddComponent<unityads>();
    }

    /// <summary>The network manager with its canvases and spawner; its Start runs on the next frame.</summary>
    public static CustomeNetworkManager Manager(GameObject[] cars, GameObject[] bots)
    {
        GameObject managerObject = new GameObject("NetworkManager");
        managerObject.SetActive(false);
        CustomeNetworkManager manager = managerObject.AddComponent<CustomeNetworkManager>();
        foreach (var field in typeof(CustomeNetworkManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(manager, Child(managerObject, field.Name));
        manager.ClassementText = Child(managerObject, "Classement").AddComponent<Text>();
        manager.spawn = new GameObject("Spawner").AddComponent<SpawnPrefabs>();
        manager.spawn.BotPrefabs = bots;
        manager.spawnPrefabs.AddRange(cars);
        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>Unity's collision detection, reduced to distance: a projectile within 1.5 of another car hits it.</summary>
    public static void DeliverHits()
    {
        foreach (Rigidbody projectile in UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(b => b.GetComponent<CarName>() == null))
            foreach (CarName car in UnityEngine.Object.FindObjectsOfType<CarName>())
                if (projectile != null && car.pName != projectile.name.Replace("(Clone)", "")
                    && Vector3.Distance(projectile.transform.position, car.transform.position) < 1.5f)
                    projectile.SendMessage("OnCollisionEnter", new Collision(car.gameObject));
    }
}

static class Program
{
    static Transform Car(string name) { return UnityEngine.Object.FindObjectsOfType<CarName>().First(c => c.pName == name).transform; }

    static void Play(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
            MatchScene.DeliverHits();
        }
    }

    static void Main()
    {
        Host.Reset();
        EncryptedPlayerPrefs.SetString("Scenes", "Solo");
        EncryptedPlayerPrefs.SetInt("SelectedCar", 0);
        PlayerPrefs.SetString("Name", "Player");
        PlayerPrefs.SetString("Sscene", "city");
        MatchScene.Level();
        CustomeNetworkManager manager = MatchScene.Manager(new[] { MatchScene.PlayerCar() }, new[] { MatchScene.Bot() });

        Host.Frame();
        manager.StartupHostWifi();
        Host.Run(1.5f);
        for (int shot = 0; shot < 3; shot++)
        {
            // Turns the car to the bot with the stick, lets go of it and fires.
            Vector3 toBot = (Car("Bot").position - Car("Player").position).normalized;
            CrossPlatformInputManager.SetAxis("Horizontal", toBot.x);
            CrossPlatformInputManager.SetAxis("Vertical", toBot.z);
            Play(25);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            CrossPlatformInputManager.SetButtonDown("Fire");
            CrossPlatformInputManager.SetButtonUp("Fire");
            Play(40);
        }
        Host.Run(1f);

        manager.PlayersClassement();
        Console.WriteLine(manager.ClassementText.text);
        foreach (TankHealth health in UnityEngine.Object.FindObjectsOfType<TankHealth>())
            Console.WriteLine(health.GetComponent<CarName>().pName + " health " + health.m_CurrentHealth);
        Console.WriteLine("player missiles left " + EncryptedPlayerPrefs.GetInt("0MissileLancherCount"));
    }
}
