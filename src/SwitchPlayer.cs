using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// On the player's car: its button swaps the car for the one selected in the garage, in place.
/// </summary>
public class SwitchPlayer : NetworkBehaviour
{
    public string ButtonName;

    void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        if (CrossPlatformInputManager.GetButtonDown(ButtonName))
        {
            CmdSwitch(EncryptedPlayerPrefs.GetInt("SelectedCar"));
        }
    }

    [Command]
    void CmdSwitch(int cid)
    {
        FindObjectOfType<CustomeNetworkManager>().SwitchPlayer(this, cid);
        // TankHealth.isGroundedVerification consumes it: a new car left up in the air respawns.
        EncryptedPlayerPrefs.SetInt("Switched", 1);
    }
}
