/*
 * Tracks a networked tank's health, drives its health bar, and handles death and respawn. Damage
 * lowers the replicated health. At zero it credits a kill to the matching CarName and calls
 * OnZeroHealth. OnZeroHealth plays explosion effects, asks the server through CmdRebirth to send
 * RpcRebirth, and restores full health at once. RpcRebirth moves only the local player's tank to a
 * random NetworkStartPosition. A two-second height check also calls OnZeroHealth, and the three
 * replicated fields travel as dirty bits 1, 2 and 4, in the same order in OnSerialize and
 * OnDeserialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
public class TankHealth : NetworkBehaviour
{
    public Slider m_Slider;                         // The slider to represent how much health the tank currently has.
    public Image m_FillImage;                       // The image component of the slider.
    public AudioClip m_TankExplosion;                 // Sound played when the tank is destroyed.
    public ParticleSystem m_ExplosionParticles;       // Particles played when the tank is destroyed.
    public GameObject m_TankRenderers;              // Children game objects that render the tank.
    public GameObject m_explosion;
    public GameObject m_HealthCanvas;
    public GameObject m_AimCanvas;
    public GameObject m_LeftDustTrail;
    public GameObject m_RightDustTrail;                                                          
    public bool Onzero = false;
    public TankManager m_Manager;                    // Used to disable things when the tank is dead.

    private unityads UnityAds;
    /// <summary>
    /// Filled once in Start, so start positions added later are not seen by RpcRebirth.
    /// </summary>
    private NetworkStartPosition[] ThePosition;
    /// <summary>
    /// Count of ThePosition; RpcRebirth picks an index from 0 up to but not including this value.
    /// </summary>
    private int LenghtP;
    private int Lenght;

    /// <summary>
    /// Replicated with dirty bit 1; on clients, incoming values go through OnCurrentHealthChanged
    /// so the health bar refreshes.
    /// </summary>
    [SyncVar(hook = "OnCurrentHealthChanged")]
    public float m_CurrentHealth;                    // How much health the tank currently has.
    /// <summary>
    /// Copied from m_CurrentHealth every Update and replicated with dirty bit 2.
    /// </summary>
    [SyncVar]
    public float currentHealth;
    /// <summary>
    /// Replicated with dirty bit 4; Damage handles zero health only while this is false.
    /// </summary>
    [SyncVar]
    private bool m_ZeroHealthHappened;               // Has the tank been reduced beyond zero health yet?
    public float m_StartingHealth = 200f;            // The amount of health each tank starts with.
    public Color m_FullHealthColor = Color.green;    // The color the health bar will be when on full health.
    public Color m_ZeroHealthColor = Color.red;      // The color the health bar will be when on no health.

    private BoxCollider m_Collider;

    private void Awake()
    {
        // Cached so SetTankActive can switch collisions off and on.
        m_Collider = GetComponent<BoxCollider>();
    }

    private void Start()
    {
        m_HealthCanvas.GetComponent<Canvas>().pixelPerfect = false;
        UnityAds = FindObjectOfType<unityads>();

        // Forces 200 whatever the Inspector holds, so the health bar colour fraction is always
        // relative to 200.
        m_StartingHealth = 200f;
        // Written through the Network setters so the values are marked dirty and sent to clients.
        Networkm_CurrentHealth = m_StartingHealth;
        NetworkcurrentHealth = m_CurrentHealth;

        ThePosition = FindObjectsOfType<NetworkStartPosition>();
        LenghtP = ThePosition.Length;

        // First health bar refresh comes one second after Start; later refreshes come from
        // OnCurrentHealthChanged.
        Invoke("SetHealthUI", 1.0f);
        // Runs at once, then every two seconds.
        InvokeRepeating("isGroundedVerification", 0f, 2f);
    }

    private void Update()
    {
        NetworkcurrentHealth = m_CurrentHealth;
    }

    void isGroundedVerification()
    {
        // The "Switched" flag is cleared after one check, so the above-5.5 test runs only once per
        // setting. Example: y = 6 with the flag at 1 calls OnZeroHealth; the next check at y = 6
        // finds the flag at 0 and does nothing.
        if (EncryptedPlayerPrefs.GetInt("Switched") == 1)
        {
            if (transform.position.y > 5.5)
            {
                OnZeroHealth();
            }
            EncryptedPlayerPrefs.SetInt("Switched", 0);
        }

        // Falling below -3.5 always counts as a death, whatever the flag.
        if (transform.position.y < -3.5)
        {
            OnZeroHealth();
        }
    }

    /// <summary>
    /// Example: health 30 and amount 50 leaves -20, so the zero-health branch runs; health 200 and
    /// amount 50 just leaves 150.
    /// </summary>
    public void Damage(float amount, string shooter)
    {
        // Reduce current health by the amount of damage done.
        Networkm_CurrentHealth = m_CurrentHealth - amount;

        // If the current health is at or below zero and it has not yet been registered, call OnZeroHealth.
        if (m_CurrentHealth <= 0f && !m_ZeroHealthHappened)
        {
            // Only the first CarName whose pName equals shooter and differs from this tank's own
            // pName gets a kill. A shooter name matching this tank, or matching no tank, credits
            // nobody.
            CarName[] theCars = FindObjectsOfType<CarName>();
            Lenght = theCars.Length;

            for (int i = 0; i < Lenght; i++)
            {
                CarName g = theCars[i];
                if (shooter == g.pName)
                {
                    if (g.pName != this.GetComponent<CarName>().pName) // don't count suicides!
                    {
                        // Written through Networkkills so the new total is replicated.
                        g.Networkkills = g.kills + 1;
                        break;
                    }
                }
            }

            // Runs whether or not a kill was credited.
            OnZeroHealth();
        }
    }


    private void SetHealthUI()
    {
        // Set the slider's value appropriately.
        m_Slider.value = m_CurrentHealth;

        // Color.Lerp clamps its fraction, so health 100 of 200 gives a colour halfway between red
        // and green, and negative health shows pure red.
        m_FillImage.color = Color.Lerp(m_ZeroHealthColor, m_FullHealthColor, m_CurrentHealth / m_StartingHealth);

    }

    /// <summary>
    /// Stores the value through the setter, then refreshes the slider and colour.
    /// </summary>
    private void OnCurrentHealthChanged(float value)
    {
        Networkm_CurrentHealth = value;
        SetHealthUI();
    }

    public void OnZeroHealth()
    { // play the particles
        // Onzero is set just before the test, so the effects block runs on every call.
        Onzero = true;
        if (Onzero == true)
        {
            m_ExplosionParticles.Play();
            GameObject explosion = Instantiate(m_explosion, transform.position, m_explosion.transform.rotation);
            // The spawned explosion object is removed after 1.5 seconds.
            Destroy(explosion, 1.5f);
            AudioSource.PlayClipAtPoint(m_TankExplosion, transform.position);
        }

        // On a server-side client this runs CmdRebirth directly; otherwise it sends the command to
        // the server.
        CallCmdRebirth();

        // Health returns to full right after the respawn request, without waiting for the move.
        // For example, -20 becomes 200.
        Networkm_CurrentHealth = m_StartingHealth;
    }

    /// <summary>
    /// StartCoroutine returns at the coroutine's first yield, so the lines after it run in the same
    /// frame rather than after the two-second wait.
    /// </summary>
    private void InternalOnZeroHealth()
    {
        // Turn the tank off.
        SetTankActive(false);

        StartCoroutine(RoundStarting());

        Networkm_ZeroHealthHappened = false;

        SetTankActive(true);
    }

    IEnumerator RoundStarting()
    { // wait 2 seconds

        yield return new WaitForSeconds(2f);
    }

    //Commands are special functions that are only run on the server
    [Command]
    public void CmdRebirth()
    {
        // The server forwards the respawn to every client as an RPC.
        CallRpcRebirth();
    }

    [ClientRpc]
    private void RpcRebirth()
    {
        // Every client receives the RPC, but only the owning client moves its own tank.
        if (isLocalPlayer)
        {
            // Fallback spawn point when the scene has no NetworkStartPosition.
            Vector3 spawnPoint = new Vector3(0f, 2f, 0f);

            if (ThePosition != null && LenghtP > 0)
            {
                // Integer Random.Range excludes the maximum, so with 3 start positions the index
                // is 0, 1 or 2.
                spawnPoint = ThePosition[UnityEngine.Random.Range(0, LenghtP)].transform.position;
            }

            transform.position = spawnPoint;
        }

    }


    //Remote Procedure Calls (RPC) are functions that are run on the clients.
    [ClientRpc]
    private void RpcOnZeroHealth()
    {
        m_ExplosionParticles.Play();
        AudioSource.PlayClipAtPoint(m_TankExplosion, transform.position);
        InternalOnZeroHealth();
    }

    /// <summary>
    /// Shows or hides the collider, renderers, canvases and dust trails together, then enables or
    /// disables control through m_Manager.
    /// </summary>
    private void SetTankActive(bool active)
    {
        m_Collider.enabled = active;
        m_TankRenderers.SetActive(active);
        m_HealthCanvas.SetActive(active);
        m_AimCanvas.SetActive(active);
        m_LeftDustTrail.SetActive(active);
        m_RightDustTrail.SetActive(active);

        if (active)
            m_Manager.EnableControl();

        if (!active)
            m_Manager.DisableControl();


    }

    /// <summary>
    /// Restores full health, clears the zero-health flag and turns the tank on, replicating the
    /// values through the Network setters.
    /// </summary>
    public void SetDefaults()
    {
        Networkm_CurrentHealth = m_StartingHealth;
        Networkm_ZeroHealthHappened = false;

        // And turn the tank on.
        SetTankActive(true);

    }

    /// <summary>
    /// Message ids set in the static constructor; outgoing command and RPC messages carry them so
    /// the receiver can find the matching Invoke method.
    /// </summary>
    private static int kCmdCmdRebirth;
    private static int kRpcRpcRebirth;
    private static int kRpcRpcOnZeroHealth;
    private void UNetVersion()
    {
    }
    public float Networkm_CurrentHealth
    {
        get
        {
            return m_CurrentHealth;
        }
        [param: In]
        set
        {
            // When a local client runs inside the server, the hook is called here directly. The
            // guard stops the hook's own write back through this setter from calling the hook
            // again.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.OnCurrentHealthChanged(value);
                base.syncVarHookGuard = false;
            }
            // Bit 1 marks m_CurrentHealth for the next OnSerialize.
            base.SetSyncVar<float>(value, ref m_CurrentHealth, 1u);
        }
    }

    public float NetworkcurrentHealth
    {
        get
        {
            return this.currentHealth;
        }
        [param: In]
        set
        {
            base.SetSyncVar<float>(value, ref this.currentHealth, 2u);
        }
    }

    public bool Networkm_ZeroHealthHappened
    {
        get
        {
            return this.m_ZeroHealthHappened;
        }
        [param: In]
        set
        {
            base.SetSyncVar<bool>(value, ref this.m_ZeroHealthHappened, 4u);
        }
    }

    /// <summary>
    /// Runs where the command arrives and refuses to act unless a server is active.
    /// </summary>
    protected static void InvokeCmdCmdRebirth(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdRebirth called on client.");
        }
        else
        {
            ((TankHealth)obj).CmdRebirth();
        }
    }

    /// <summary>
    /// A server-side client runs the command in place. A remote client writes two header shorts,
    /// the command id and this object's netId, and sends them on channel 0.
    /// </summary>
    public void CallCmdRebirth()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdRebirth called on server.");
        }
        else if (base.isServer)
        {
            this.CmdRebirth();
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdRebirth);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendCommandInternal(writer, 0, "CmdRebirth");
        }
    }

    /// <summary>
    /// Runs where the RPC arrives and calls RpcRebirth only if a client is active.
    /// </summary>
    protected static void InvokeRpcRpcRebirth(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcRebirth called on server.");
        }
        else
        {
            ((TankHealth)obj).RpcRebirth();
        }
    }

    protected static void InvokeRpcRpcOnZeroHealth(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcOnZeroHealth called on server.");
        }
        else
        {
            ((TankHealth)obj).RpcOnZeroHealth();
        }
    }

    /// <summary>
    /// Only an active server may send this RPC; the message layout matches CallCmdRebirth apart
    /// from the second short and the id.
    /// </summary>
    public void CallRpcRebirth()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcRebirth called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcRebirth);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcRebirth");
        }
    }

    public void CallRpcOnZeroHealth()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcOnZeroHealth called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcOnZeroHealth);
            writer.Write(base.GetComponent<NetworkIdentity>().netId);
            this.SendRPCInternal(writer, 0, "RpcOnZeroHealth");
        }
    }

    /// <summary>
    /// Registers each command and RPC id with its Invoke method so incoming messages reach this
    /// class.
    /// </summary>
    static TankHealth()
    {
        kCmdCmdRebirth = -57013178;
        NetworkBehaviour.RegisterCommandDelegate(typeof(TankHealth), kCmdCmdRebirth, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdRebirth));
        kRpcRpcRebirth = -1582691408;
        NetworkBehaviour.RegisterRpcDelegate(typeof(TankHealth), kRpcRpcRebirth, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRebirth));
        kRpcRpcOnZeroHealth = -1032545377;
        NetworkBehaviour.RegisterRpcDelegate(typeof(TankHealth), kRpcRpcOnZeroHealth, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcOnZeroHealth));
        NetworkCRC.RegisterBehaviour("TankHealth", 0);
    }

    /// <summary>
    /// A full write sends all three fields in order. An incremental write sends the dirty mask
    /// once, before the first dirty field. Example: mask 5 writes 5, m_CurrentHealth, then
    /// m_ZeroHealthHappened and returns true. With nothing dirty it writes the mask 0 and returns
    /// false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(this.m_CurrentHealth);
            writer.Write(this.currentHealth);
            writer.Write(this.m_ZeroHealthHappened);
            return true;
        }
        bool wroteDirtyBits = false;
        if ((base.syncVarDirtyBits & 1) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(this.m_CurrentHealth);
        }
        if ((base.syncVarDirtyBits & 2) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(this.currentHealth);
        }
        if ((base.syncVarDirtyBits & 4) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(this.m_ZeroHealthHappened);
        }
        if (wroteDirtyBits)
        {
            return true;
        }
        writer.WritePackedUInt32(base.syncVarDirtyBits);
        return false;
    }

    /// <summary>
    /// Reads fields in the order OnSerialize wrote them; only the health field goes through its
    /// hook on incremental updates, so the other two are assigned without side effects.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.m_CurrentHealth = reader.ReadSingle();
            this.currentHealth = reader.ReadSingle();
            this.m_ZeroHealthHappened = reader.ReadBoolean();
        }
        else
        {
            uint dirtyBits = reader.ReadPackedUInt32();
            if ((dirtyBits & 1) != 0)
            {
                this.OnCurrentHealthChanged(reader.ReadSingle());
            }
            if ((dirtyBits & 2) != 0)
            {
                this.currentHealth = reader.ReadSingle();
            }
            if ((dirtyBits & 4) != 0)
            {
                this.m_ZeroHealthHappened = reader.ReadBoolean();
            }
        }
    }
}
