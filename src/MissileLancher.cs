/*
 * Fires missiles over Unity networking for the local player, spending a per-slot ammo count stored
 * in EncryptedPlayerPrefs under keys prefixed by numero. Start hands numero to the missile
 * template's components so they seed their own prefs. On the local player it also finds the
 * on-screen button and re-tints it every second. A button press sends a Command to the server,
 * which calls a ClientRpc so each client spawns the missile itself and flags the shot sound for
 * its next Update.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MissileLancher : NetworkBehaviour
{
    public int numero;
    public int hitNumber;
    public Transform shootPosi;
    public Rigidbody missile;
    public string ButtonName;
    GameObject button;

    public AudioClip clip;
    AudioSource audios;
    bool shoot = false;
    void Awake()
    {
        // Prefs must be initialised in Awake because Start and the missile components read them
        // immediately.
        EncryptedPlayerPrefs.IntialisationStart();
    }
    // Use this for initialization
    void Start()
    {
        // On a client without an active server, prefab setup runs for every instance, including
        // remote players. A local player then repeats it below, which does no harm because each
        // seeding step only writes when its value is still zero.
        if (!NetworkServer.active)
        {
            test();
            ValidationPrefs();
        }
        // The TankShooting audio source is borrowed, so playing the missile clip replaces whatever
        // clip it held.
        audios = GetComponent<TankShooting>().m_ShootingAudio;

        if (!isLocalPlayer)
        {
            return;
        }
        Init();
        InvokeRepeating("RefreshImage", 0.0f, 1.0f);
        test();
        ValidationPrefs();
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
            if (EncryptedPlayerPrefs.GetInt(numero + "MissileLancherValidation") != 0)
            {
                if (EncryptedPlayerPrefs.GetInt(numero + "MissileLancherCount") > 0)
                {
                    CmdSetFire();
                    // Ammo is decremented on the firing client right after the Command is sent,
                    // with no confirmation from the server.
                    EncryptedPlayerPrefs.SetInt(numero + "MissileLancherCount", EncryptedPlayerPrefs.GetInt(numero + "MissileLancherCount") - 1);
                }
            }
        }
        // The RPC sets shoot on this player's object on every client, so each client hears the
        // launch once.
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
        shoot = true;
        Rigidbody shellInstance = Instantiate(missile, shootPosi.position, shootPosi.rotation);
        // The missile is named after the shooter's pName so the missile can skip its own launcher
        // when choosing a target and report the shooter to TankHealth.
        shellInstance.gameObject.name = GetComponent<CarName>().pName;
        
    }

    void ValidationPrefs()
    {
        // Validation flag zero means this slot was never seeded, so the count starts at hitNumber
        // once and then persists across sessions.
        if (EncryptedPlayerPrefs.GetInt(numero + "MissileLancherValidation") == 0)
        {
            EncryptedPlayerPrefs.SetInt(numero + "MissileLancherValidation", 1);
            EncryptedPlayerPrefs.SetInt(numero + "MissileLancherCount", hitNumber);
        }
    }
    /// <summary>
    /// Writes numero into components on the missile template that Instantiate later copies, and
    /// seeds their prefs. With UpgradeMissile present, only the enabled missile types are seeded
    /// after its Test call.
    /// </summary>
    void test()
    {
        UpgradeMissile upgrade = missile.gameObject.GetComponent<UpgradeMissile>();
        Missile3 missile3 = missile.gameObject.GetComponent<Missile3>();
        MissilePrefab missilePrefab = missile.gameObject.GetComponent<MissilePrefab>();
        if (upgrade != null)
        {
            upgrade.numero = numero;
            upgrade.Test();
            if (missile3.enabled)
            {
                missile3.numero = numero;
                missile3.ValidationPrefs();
            }
            if (missilePrefab.enabled)
            {
                missilePrefab.numero = numero;
                missilePrefab.ValidationPrefs();
            }
            return;
        }
        if (missile3 != null)
        {
            missile3.numero = numero;
            missile3.ValidationPrefs();
        }
        if (missilePrefab != null)
        {
            missilePrefab.numero = numero;
            missilePrefab.ValidationPrefs();
        }
        return;
    }
    void Init()
    {
        ButtonHandler[] buttons = FindObjectsOfType<ButtonHandler>();
        foreach (var item in buttons)
        {
            // If several handlers share the name, the last one found wins.
            if (item.Name == ButtonName)
            {
                button = item.gameObject;
            }
        }
    }
    void RefreshImage()
    {
        if (button == null || !isLocalPlayer)
        {
            return;
        }
        Color32 c = button.GetComponent<Image>().color;
        // Fully opaque (255) while ammo remains, otherwise alpha 150 to show the button as empty.
        if (EncryptedPlayerPrefs.GetInt(numero + "MissileLancherCount") > 0)
        {
            c.a = 255;
        }
        else
        {
            c.a = 150;
        }
        button.GetComponent<Image>().color = c;
    }
}
