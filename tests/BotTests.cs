/*
 * Checks the bot brains IA1, IA2, IA3 and SCars by stepping the game one frame or a stretch of
 * seconds at a time through Host and asserting where each bot stands, what it faces and what it
 * spawns. Rivals are parked, switched-off brains tagged "enemy", so only the bot under test acts.
 * Shots are counted by the names of spawned objects: "Bot" and "SCar" bullets take the shooter's
 * name, and IA3's bullets are "MG(Clone)". The shared helpers run in order at the end of each
 * test: fire volleys at a target, lose the target and roam, then die and respawn once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class BotTests : GameTest
{
    /// <summary>
    /// Sets the world position at ground height y = 0 and returns the same object, so a newly made
    /// object can be created and placed in one expression.
    /// </summary>
    static GameObject At(GameObject g, float x, float z)
    {
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    // A rival standing still: tagged "enemy", its brain there but switched off.
    static void Rival<T>(float x, float z, int index = 2) where T : Behaviour
    {
        // The object is named after the brain type, so Count and Find can tell the rivals apart.
        T brain = At(new GameObject(typeof(T).Name) { tag = "enemy" }, x, z).AddComponent<T>();
        // Switched off, the rival stands still and does not shoot, so only the bot under test
        // moves.
        brain.enabled = false;
        // T is only known to be a Behaviour, so index is set through reflection; a brain type
        // without a public field named index makes GetField return null, and SetValue then throws
        // a NullReferenceException.
        typeof(T).GetField("index").SetValue(brain, index);
    }

    static float Gap(Component a, GameObject b) { return Vector3.Distance(a.transform.position, b.transform.position); }

    static void Faces(Component a, GameObject b, float within = 0.1f)
    {
        // Compares the rotation of a with the rotation that would look straight from a to b, in
        // degrees; the default of 0.1 demands aiming that is all but exact.
        Assert.InRange(Quaternion.Angle(a.transform.rotation, Quaternion.LookRotation(b.transform.position - a.transform.position)), 0, within);
    }

    /// <summary>
    /// Matches the exact name, so clones named "MG(Clone)" and bullets renamed after their shooter
    /// ("Bot", "SCar") are counted apart from everything else.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<GameObject>().Count(g => g.name == name); }

    // Volleys of perVolley bullets, gapMin to gapMin + 2 frames apart; returns the first one's frame and distance to the target.
    static (int, float) Volleys(int frames, string bullet, int perVolley, int gapMin, Component bot, GameObject target)
    {
        var shots = new List<(int, float)>();
        // n starts as the count before the first frame, so bullets that already exist do not count
        // as a volley.
        for (int f = 0, n = Count(bullet); f < frames; f++)
        {
            Host.Frame();
            int c = Count(bullet);
            // Any rise in the count must be exactly one volley; a frame that spawns more or fewer
            // bullets fails here.
            if (c > n) { Assert.Equal(n + perVolley, c); shots.Add((f, Gap(bot, target))); }
            // The baseline follows the count down as well, so bullets destroyed on impact do not
            // hide the next volley.
            n = c;
        }
        // Zip pairs each shot with the next, which gives the frame gaps between volleys; with
        // gapMin 50 every gap must be 50 to 52 frames, and fewer than two volleys leaves nothing
        // to check.
        Assert.All(shots.Zip(shots.Skip(1), (a, b) => b.Item1 - a.Item1), gap => Assert.InRange(gap, gapMin, gapMin + 2));
        // Throws an ArgumentOutOfRangeException if no volley was seen in all the frames.
        return shots[0];
    }

    // With the player gone and no other rival chosen, the bot holds its fire and roams again.
    static void RoamsWhenTheTargetIsGone(Component bot, GameObject player, string bullet)
    {
        Object.Destroy(player);
        Vector3 at = bot.transform.position;
        // n is taken again after each frame, so every frame is compared with the one before it.
        for (int f = 0, n = Count(bullet); f < 100; f++, n = Count(bullet))
        {
            Host.Frame();
            // The count may fall as old bullets die, but any new bullet would raise it above n.
            Assert.InRange(Count(bullet), 0, n);
        }
        // After 100 frames the bot must have moved more than 1 unit from where it stood when the
        // player was destroyed.
        Assert.True(Vector3.Distance(at, bot.transform.position) > 1);
    }

    // Killed, the bot moves to a start position once and the flag clears.
    static void RespawnsOnce(Component bot)
    {
        TankHealth health = bot.GetComponent<TankHealth>();
        // 200 damage credited to "Player" is enough to kill the bot.
        health.Damage(200, "Player");
        Host.Frame();
        // One frame after the kill, the zero-health flag is already clear again.
        Assert.False(health.Onzero);
        // The bot must stand within 0.1 of one of the start positions.
        Assert.Contains(Object.FindObjectsOfType<NetworkStartPosition>(), s => Gap(s, bot.gameObject) < 0.1f);
        // The bot is moved far from every start, so a second respawn would show up as a jump back.
        At(bot.gameObject, 0, -300);
        Host.Frame();
        // It stays within 1 unit of z = -300 one frame later, so the kill moved it only once.
        Assert.InRange(bot.transform.position.z, -301, -299);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void IA1RoamsClosesOnThePlayerFiresEverySecondAndRespawnsOnce()
    {
        GameObject prefab = MatchScene.Bot();
        IA1 brain = prefab.GetComponent<IA1>();
        // The bot keeps its first barrel and gains Gun2 as a second one, which is why each volley
        // below has 2 bullets.
        brain.ShootingPo = new[] { brain.ShootingPo[0], MatchScene.Child(prefab, "Gun2").transform };
        Rival<IA1>(0, -5);
        Rival<IA2>(100, 0);
        Rival<IA>(-100, 0);
        Rival<IA3>(0, -100);
        HostedMatch(prefab);
        // The enabled IA1 is the spawned bot, since the rival IA1 was switched off.
        IA1 bot = Find<IA1>(b => b.enabled);
        GameObject player = At(Find<MyPlayer>(_ => true).gameObject, 0, 50);
        At(bot.gameObject, 0, 0);
        // One frame lets the bot choose its roaming goal, whose index p selects a start position.
        Host.Frame();
        Transform goal = Object.FindObjectsOfType<NetworkStartPosition>()[bot.p].transform;
        // The bot stands at the origin, so the goal's position is also the direction from the bot
        // to the goal.
        bot.transform.rotation = Quaternion.LookRotation(goal.position);
        Host.Run(1);
        // After 1 second of roaming the bot is about 9 units from the goal.
        Assert.InRange(Gap(goal, bot.gameObject), 8.95f, 9.05f);
        // No Damage object exists yet, so the bot fired nothing while roaming.
        Assert.Empty(Object.FindObjectsOfType<Damage>());

        // The player is set 25 units to the bot's side, out of reach, so the bot has to close in
        // before it fires.
        At(player, bot.transform.position.x + 25, bot.transform.position.z);
        var shot = Volleys(500, "Bot", 2, 50, bot, player);
        // The bot stops about 10 units from the player.
        Assert.InRange(Gap(bot, player), 9.9f, 10f);
        Faces(bot, player, 1);
        // The first volley left when the gap was just under 20, so firing starts within about 20
        // units.
        Assert.InRange(shot.Item2, 19.85f, 20f);
        RoamsWhenTheTargetIsGone(bot, player, "Bot");
        RespawnsOnce(bot);
    }

    [Fact]
    public void IA2ClosesOnAnIA1RivalNotATeammateOrIA2AndRespawnsOnce()
    {
        GameObject prefab = MatchScene.Car("Bot2");
        IA2 brain = prefab.AddComponent<IA2>();
        brain.index = 1;
        brain.enemyLookDistance = 40;
        brain.enemyMovementSpeed = 3;
        brain.damping = 2;
        brain.ShootingPo = new Transform[0];
        // The nearest rival is another IA2 5 units away; the closer IA1 at (0, -12) shares the
        // bot's index 1, and the player stands 35 units away.
        Rival<IA2>(0, 5);
        Rival<IA1>(20, 0);
        Rival<IA1>(0, -12, 1);
        Rival<IA>(-30, 0);
        Rival<IA3>(0, -30);
        HostedMatch(prefab);
        At(Find<MyPlayer>(_ => true).gameObject, 0, 35);
        IA2 bot = Find<IA2>(b => b.enabled);
        At(bot.gameObject, 0, 0);
        Host.Run(8);
        // The bot ends about 10 units from the IA1 with index 2, which started 20 units away, and
        // faces it.
        GameObject rival = Find<IA1>(r => r.index == 2).gameObject;
        Assert.InRange(Gap(bot, rival), 9.9f, 10f);
        Faces(bot, rival, 1);
        RespawnsOnce(bot);
    }

    [Fact]
    public void IA3RoamsThePathFiresAtThePlayerAndExplodesAtFiveHits()
    {
        // 16 path points on a circle of radius 12 around the origin, 22.5 degrees apart; point 4
        // is rotated 90 degrees and lands at (12, 0, 0).
        for (int i = 0; i < 16; i++)
            new GameObject("Path" + i) { tag = "path" }.transform.position = Quaternion.Euler(0, i * 22.5f, 0) * new Vector3(0, 0, 12);
        Rival<IA3>(0, -5);
        Rival<IA1>(100, 0);
        Rival<IA2>(-100, 0);
        Rival<IA>(0, -100);
        GameObject player = At(new GameObject("Player") { tag = "enemy" }, 0, 50);
        player.AddComponent<MyPlayer>();
        // The bot is built here directly, without HostedMatch, and starts at the origin.
        IA3 bot = new GameObject("IA3") { tag = "enemy" }.AddComponent<IA3>();
        bot.index = 1;
        bot.enemyLookDistance = 40;
        bot.attackDistance = 20;
        bot.enemyMovementSpeed = 3;
        bot.damping = 2;
        // A single firing point, so each volley below has 1 bullet.
        bot.ShootingPo = bot.transform;
        bot.machinegun = Host.Prefab("MG");
        // Every bullet carries a Rigidbody, so an empty list of Rigidbodies means nothing was
        // fired.
        bot.machinegun.AddComponent<Rigidbody>();
        bot.explosion = Host.Prefab("Boom");
        // One frame lets the bot collect the path and choose its point p.
        Host.Frame();
        GameObject goal = bot.path[bot.p];
        bot.transform.rotation = Quaternion.LookRotation(goal.transform.position);
        Host.Run(1);
        // The goal is 12 units from the origin, so about 9 units left after 1 second fits
        // enemyMovementSpeed 3: 12 - 3 = 9.
        Assert.InRange(Gap(bot, goal), 8.95f, 9.05f);
        Assert.Empty(Object.FindObjectsOfType<Rigidbody>());
        // A collision with the goal point makes the bot pick a different point.
        bot.SendMessage("OnCollisionEnter", new Collision(goal));
        Assert.NotSame(goal, bot.path[bot.p]);

        At(player, bot.transform.position.x + 25, bot.transform.position.z);
        var shot = Volleys(500, "MG(Clone)", 1, 50, bot, player);
        // IA3 stops about 8 units from the player.
        Assert.InRange(Gap(bot, player), 7.9f, 8f);
        Faces(bot, player, 1);
        // The first shot left at just under 20 units, the attackDistance set above.
        Assert.InRange(shot.Item2, 19.85f, 20f);
        RoamsWhenTheTargetIsGone(bot, player, "MG(Clone)");

        // Two hits tagged "damage" and four tagged "damageplayer", six collisions in all.
        foreach (string tag in new[] { "damage", "damageplayer", "damage", "damageplayer", "damageplayer", "damageplayer" })
        {
            // dead1 is still 0 before every one of the six collisions, so the hits themselves
            // never set it.
            Assert.Equal(0, PlayerPrefs.GetInt("dead1"));
            bot.SendMessage("OnCollisionEnter", new Collision(new GameObject("Hit") { tag = tag }));
        }
        Assert.Equal(2, PlayerPrefs.GetInt("killed"));
        // Only this frame removes the bot, and then dead1 turns 1 and a single "Boom(Clone)"
        // exists.
        Host.Frame();
        // A destroyed Unity object compares equal to null.
        Assert.True(bot == null);
        Assert.Equal(1, PlayerPrefs.GetInt("dead1"));
        Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "Boom(Clone)");
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// A parked car: CarName takes the object's name, for example "Car2", and the SCars brain is
    /// switched off with numero as its team.
    /// </summary>
    static GameObject Car(float x, float z, int numero)
    {
        GameObject car = At(new GameObject("Car" + numero), x, z);
        car.AddComponent<CarName>().pName = car.name;
        SCars brain = car.AddComponent<SCars>();
        brain.enabled = false;
        brain.numero = numero;
        return car;
    }

    [Fact]
    public void SCarsDrivesToStartsAttacksTheNearestRivalBacksOffAndRespawns()
    {
        GameObject prefab = MatchScene.Car("SCar");
        SCars brain = prefab.AddComponent<SCars>();
        brain.numero = 1;
        // speed 100 is the motor torque each wheel gets while the car drives.
        brain.speed = 100;
        brain.damping = 2;
        brain.Range = 30;
        brain.com = MatchScene.Child(prefab, "Com").transform;
        brain.turretTransform = MatchScene.Child(prefab, "Turret").transform;
        brain.ShootingPo = new[] { MatchScene.Child(prefab, "Gun1").transform, MatchScene.Child(prefab, "Gun2").transform };
        brain.wheels = Enumerable.Range(0, 4).Select(i => MatchScene.Child(prefab, "Wheel" + i).AddComponent<WheelCollider>()).ToArray();
        brain.BulletPrefab = Host.Prefab("Shell");
        brain.BulletPrefab.AddComponent<Rigidbody>();
        MatchScene.Level();
        NetworkStartPosition[] starts = Object.FindObjectsOfType<NetworkStartPosition>();
        // A teammate 5 units away (numero 1, as the bot), an enemy 70 units away, and the rival of
        // numero 2 at 60.
        Car(0, 5, 1);
        Car(0, -70, 3);
        GameObject rival = Car(0, 60, 2);
        SCars bot = Object.Instantiate(prefab).GetComponent<SCars>();
        Host.Run(0.3f);
        // Before any rival comes into Range 30, the turret aims at the chosen start.
        Faces(bot.turretTransform, starts[bot.p].gameObject);
        Assert.All(bot.wheels, w => Assert.Equal(100, w.motorTorque));
        // A single wheel turning at 200 rpm is enough to cut the motor and apply the brake on all
        // four wheels.
        bot.wheels[3].rpm = 200;
        Host.Run(0.3f);
        Assert.All(bot.wheels, w => Assert.Equal((0, 40000), (w.motorTorque, w.brakeTorque)));
        bot.wheels[3].rpm = 0;
        int p = bot.p;
        // No wheel moves the car here: it is stuck and picks another start.
        Host.Run(2);
        // p is read before the assignment, so the old goal is compared with the new one and p
        // keeps the new goal.
        Assert.NotEqual(p, p = bot.p);
        At(bot.gameObject, starts[p].transform.position.x, starts[p].transform.position.z);
        Host.Frame();
        // Placed on its goal, the bot picks another start within one frame.
        Assert.NotEqual(p, bot.p);
        At(bot.gameObject, 0, 0);

        At(rival, 0, 20);
        // The rival is 20 units away, inside Range 30: volleys of 2 "SCar" bullets come 7 to 9
        // frames apart.
        var shot = Volleys(75, "SCar", 2, 7, bot, rival);
        Faces(bot.turretTransform, rival);
        // The turret must aim within 0.1 degrees, but the car body only within 10 degrees.
        Faces(bot, rival, 10);
        // The first volley comes 50 to 60 frames after the rival appeared.
        Assert.InRange(shot.Item1, 50, 60);

        // A rival as close as 5 units makes the turret turn back to the start within 0.1 s.
        At(rival, 0, 5);
        Host.Run(0.1f);
        Faces(bot.turretTransform, starts[bot.p].gameObject);
        At(rival, 0, 20);
        Host.Run(1.8f);
        // 1.9 s after the close call the turret still aims at the start, even with the rival back
        // at 20 units.
        Faces(bot.turretTransform, starts[bot.p].gameObject);
        Host.Run(0.3f);
        // By 2.2 s after the close call the turret is back on the rival.
        Faces(bot.turretTransform, rival);

        // With only teammates left, FindNearest keeps the old target.
        foreach (SCars car in Object.FindObjectsOfType<SCars>()) car.numero = 1;
        At(rival, 0, 60);
        Host.Run(4);
        // The rival is moved close to the bot, yet the turret still follows it as the target kept
        // from before.
        At(rival, 20, 7);
        Host.Frame();
        Faces(bot.turretTransform, rival);
        RespawnsOnce(bot);
    }
}
