/*
 * A networked projectile that grows as it flies and, on any collision, damages a TankHealth it
 * hits by an amount stored in EncryptedPlayerPrefs under numero. It then plays an explosion and is
 * destroyed through NetworkServer. Damage is reported with this object's name.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BHit : NetworkBehaviour
{
    public float d;
    public ParticleSystem sparks;
    public ParticleSystem Explosion;

    float max;

    public int numero;

    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }

    // Use this for initialization
    void Start()
    {
        ValidationPrefs();
        max = 0.1f;
        sparks.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Scale starts at 0.1 and grows by deltaTime until it reaches at least 0.5. It can
        // overshoot by one frame: at 0.49 with deltaTime 0.02 it ends at 0.51.
        if (max < 0.5f)
        {
            max += Time.deltaTime;
        }
        transform.localScale = new Vector3(max, max, max);
    }

    void OnCollisionEnter(Collision TheCollision)
    {

        GameObject Impact = TheCollision.gameObject;

        TankHealth CarCollision = Impact.GetComponent<TankHealth>();
        if (Impact != null)
        {
            if (CarCollision != null)
            {

                CarCollision.Damage(EncryptedPlayerPrefs.GetFloat(numero + "BHit"), gameObject.name);

            }
            InstantiationParticle();
            // Removal goes through the server so the projectile disappears on all clients.
            NetworkServer.Destroy(gameObject);
        }
    }

    void InstantiationParticle()
    {

        ParticleSystem particleTank = Instantiate(Explosion, transform.position, Explosion.transform.rotation);
        particleTank.GetComponent<AudioSource>().Play();
        particleTank.Play();
        Destroy(particleTank.gameObject, .5f);

    }

    public void ValidationPrefs()
    {
        // A stored 0 counts as unset and is replaced by d, so later changes to d in the inspector
        // have no effect once a value is stored.
        if (EncryptedPlayerPrefs.GetFloat(numero + "BHit") == 0)
        {
            EncryptedPlayerPrefs.SetFloat(numero + "BHit", d);
        }
    }
}
