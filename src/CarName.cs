using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// The player's name and kill count on every car. Shots are named after pName, and TankHealth
/// credits kills to the car whose pName matches.
/// </summary>
public class CarName : NetworkBehaviour
{
    public Text NameText;                            // Label showing the name above the car.

    [SyncVar(hook = "OnChangeName")]
    public string pName;
    [SyncVar]
    public int kills;

    void Start()
    {
        // The local player's car takes this machine's name, through the server so its copy has it.
        if (isLocalPlayer)
        {
            CmdSetName(PlayerPrefs.GetString("Name"));
        }
    }

    [Command]
    void CmdSetName(string n)
    {
        NetworkpName = n;
    }

    public void OnChangeName(string n)
    {
        // Stored through the property, as in TankHealth's hook; the guard stops it looping.
        NetworkpName = n;
        if (NameText != null)
            NameText.text = n;
    }

    public string NetworkpName
    {
        get { return pName; }
        set
        {
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnChangeName(value);
                syncVarHookGuard = false;
            }
            SetSyncVar<string>(value, ref pName, 1u);
        }
    }

    public int Networkkills
    {
        get { return kills; }
        set { SetSyncVar<int>(value, ref kills, 2u); }
    }
}
