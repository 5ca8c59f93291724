/*
 * Homing missile that, on Start, picks the nearest CarName whose pName differs from its own name
 * and steers toward it each physics step with a capped turn rate. Damage is read from
 * EncryptedPlayerPrefs under numero + "MissilePrefab" and seeded from d when still zero. A
 * collision damages any TankHealth hit, spawns an explosion and destroys the missile through
 * NetworkServer. A 3-second timer destroys it if nothing else does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MissilePrefab : NetworkBehaviour
{
    public int numero;
    public float Range = 100.0f;
    public float missileVelocity = .5f;
    public float turn = 2f;
    CarName[] cars;
    int Length;
    public ParticleSystem Explosion;
    public float d;
    public Transform target;
    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }
    // Use this for initialization
    void Start()
    {
        cars = FindObjectsOfType<CarName>();
        Length = cars.Length;
        ValidationPrefs();

        Shoot();

        Destroy(gameObject, 3f);
    }

    void FixedUpdate()
    {
        // No target means either no other car was found or the target was destroyed, so the
        // missile explodes at once.
        if (target == null)
        {
            InstantiationParticle();
            NetworkServer.Destroy(gameObject);
            return;
        }
        // Speed is missileVelocity divided by 4, e.g. the default 0.5 gives 0.125 units per second
        // along the nose.
        GetComponent<Rigidbody>().velocity = transform.forward * missileVelocity / 2 / 2;
        Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position);
        // turn is degrees per physics step; at a 0.02 s step the default 2 allows 100 degrees per
        // second.
        GetComponent<Rigidbody>().MoveRotation(Quaternion.RotateTowards(transform.rotation, targetRotation, turn));
    }
    public void Shoot()
    {
        CarName closestEnnemy = null;

        float ClosestDistance = float.PositiveInfinity;
        for (int i = 0; i < Length; i++)
        {

            CarName Ennemy = cars[i];

            // Instantiate appends "(Clone)" to the name MissileLancher assigned, so stripping it
            // recovers the shooter's pName.
            if (gameObject.name.Replace("(Clone)", string.Empty) == Ennemy.pName)
            {
                continue;
            }

            float EnnemyDistance = Vector3.Distance(transform.position, Ennemy.transform.position);
            // A strict comparison keeps the first of equally distant cars.
            if (closestEnnemy == null || EnnemyDistance < ClosestDistance)
            {
                closestEnnemy = Ennemy;
                ClosestDistance = EnnemyDistance;

                target = closestEnnemy.transform;

            }
        }

    }
    void InstantiationParticle()
    {
        ParticleSystem Expl = Instantiate(Explosion, transform.position, Explosion.transform.rotation);
        AudioSource audio = Expl.GetComponent<AudioSource>();
        AudioClip clip = Expl.GetComponent<AudioSource>().clip;
        audio.PlayOneShot(clip);
        Expl.Play();
        // The explosion object is removed after 0.25 s whether or not its sound has finished.
        Destroy(Expl.gameObject, 0.25f);
    }
    void OnCollisionEnter(Collision TheCollision)
    {
        GameObject hitObject = TheCollision.gameObject;

        TankHealth TH = hitObject.GetComponent<TankHealth>();
        
        if (TH != null)
        {
            TH.Damage(EncryptedPlayerPrefs.GetFloat(numero + "MissilePrefab"), gameObject.name);
        }

        InstantiationParticle();
        NetworkServer.Destroy(gameObject);
    }
    public void ValidationPrefs()
    {
        // Zero counts as unset, so if d itself is zero this seeding repeats on every call.
        if (EncryptedPlayerPrefs.GetFloat(numero + "MissilePrefab") == 0)
        {
            EncryptedPlayerPrefs.SetFloat(numero + "MissilePrefab", d);
        }
    }
}
