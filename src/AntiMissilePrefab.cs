/*
 * A networked limited-use ability that redirects missiles. When the local player presses the named
 * cross-platform button while charges remain, a Command reaches the server and a ClientRpc runs
 * ReverseMissile on every client. ReverseMissile points each missile at the car whose pName
 * matches the missile's object name and shows an explosion. Only the owning instance then spends a
 * charge and plays the sound. Charges are kept in EncryptedPlayerPrefs under keys prefixed with
 * numero, and RefreshImage dims the UI button once they reach zero.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class AntiMissilePrefab : NetworkBehaviour
{

    /// <summary>
    /// Prefix for the pref keys, so abilities with different numbers keep separate charge counts.
    /// </summary>
    public int numero;

    /// <summary>
    /// Starting charge count, written only the first time the validation flag is set.
    /// </summary>
    public int hitNumber;

    public ParticleSystem Explosion;

    public Transform Position;

    public string ButtonName;
    GameObject button;

    public AudioClip clip;
    AudioSource audios;

    /// <summary>
    /// Set by ReverseMissile and consumed in Update. Because Update returns early on non-local
    /// instances, the sound plays only on the owning client.
    /// </summary>
    bool shoot;


    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }

    // Use this for initialization
    void Start()
    {
        // Clients without an active server seed the prefs here. The local player calls
        // ValidationPrefs again below, but that second call does nothing once the flag is 1.
        if (!NetworkServer.active)
        {
            ValidationPrefs();
        }

        // Reuses the tank's shooting AudioSource, so this clip replaces whatever it was last
        // playing.
        audios = GetComponent<TankShooting>().m_ShootingAudio;

        if (!isLocalPlayer)
        {
            return;
        }

        ValidationPrefs();
        Init();
        InvokeRepeating("RefreshImage", 0, 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }

        if (CrossPlatformInputManager.GetButtonDown(ButtonName))
        {
            if (EncryptedPlayerPrefs.GetInt(numero + "AntiMissilePrefabValidation") != 0)
            {
                if (EncryptedPlayerPrefs.GetInt(numero + "AntiMissilePrefabCount") > 0)
                {
                    CmdSetFire();
                }
            }
        }

        if (shoot)
        {
            audios.volume = 0.7f;
            audios.clip = clip;
            audios.Play();
            shoot = false;
        }
    }

    [Command]
    public void CmdSetFire()
    {
        RpcSetFire_To_Clients();
    }

    [ClientRpc]
    void RpcSetFire_To_Clients()
    {
        ReverseMissile();
    }

    void ReverseMissile()
    {
        // If there are no missiles it returns before the effect, the sound and the charge
        // decrement, so pressing the button with no missiles around costs nothing.
        MissilePrefab[] missiles = FindObjectsOfType(typeof(MissilePrefab)) as MissilePrefab[];
        CarName[] cars = FindObjectsOfType(typeof(CarName)) as CarName[];
        int nbMissiles = missiles.Length;
        int nbCars = cars.Length;
        if (nbMissiles == 0)
        {
            return;
        }

        InstantiationParticle();

        for (int j = 0; j < nbCars; j++)
        {
            for (int i = 0; i < nbMissiles; i++)
            {
                // Every car is compared with every missile by name, so the cost grows with cars
                // times missiles.
                if (missiles[i].gameObject.name == cars[j].pName)
                {
                    missiles[i].target = cars[j].transform;
                }
            }
        }

        shoot = true;
        // Each client runs this RPC, but only the owner's instance changes its own stored count.
        if (isLocalPlayer)
            EncryptedPlayerPrefs.SetInt(numero + "AntiMissilePrefabCount", EncryptedPlayerPrefs.GetInt(numero + "AntiMissilePrefabCount") - 1);
    }

    void InstantiationParticle()
    {
        Vector3 pos = Position.position;
        // The effect is placed at the anchor's x and z with a fixed height of 0.6 and removed
        // after 1.5 s.
        pos.y = 0.6f;
        ParticleSystem particleTank = Instantiate(Explosion, pos, Explosion.transform.rotation);
        particleTank.Play();
        Destroy(particleTank.gameObject, 1.5f);
    }

    void ValidationPrefs()
    {
        // A flag of 0 means first use: set it and load hitNumber charges; later calls leave the
        // remaining count alone.
        if (EncryptedPlayerPrefs.GetInt(numero + "AntiMissilePrefabValidation") == 0)
        {
            EncryptedPlayerPrefs.SetInt(numero + "AntiMissilePrefabValidation", 1);
            EncryptedPlayerPrefs.SetInt(numero + "AntiMissilePrefabCount", hitNumber);
        }
    }

    void Init()
    {
        ButtonHandler[] buttons = FindObjectsOfType(typeof(ButtonHandler)) as ButtonHandler[];
        int numButtons = buttons.Length;

        for (int j = 0; j < numButtons; j++)
        {
            // If several handlers share the name, the last one found wins.
            if (buttons[j].Name == ButtonName)
            {
                button = buttons[j].gameObject;
            }
        }
    }

    void RefreshImage()
    {
        if (button == null || !isLocalPlayer)
        {
            return;
        }

        Color32 im = button.GetComponent<Image>().color;
        // Fully opaque while charges remain, otherwise alpha 150 to show the button is spent.
        if (EncryptedPlayerPrefs.GetInt(numero + "AntiMissilePrefabCount") > 0)
        {
            im.a = 255;
        }
        else
        {
            im.a = 150;
        }
        button.GetComponent<Image>().color = im;
    }
}
