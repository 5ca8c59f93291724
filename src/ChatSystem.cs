using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// On the player's car: sends the message left by CustomeNetworkManager.SetMyMessage to every
/// client, each adding "name: message" to its chat panel. A message is sent once, then cleared, so
/// sending again with nothing new typed sends nothing.
/// </summary>
public class ChatSystem : NetworkBehaviour
{
    public void SendMyMessage()
    {
        string message = PlayerPrefs.GetString("Message");
        if (message == string.Empty)
            return;
        PlayerPrefs.SetString("Message", string.Empty);
        CmdSendMessage(message);
    }

    [Command]
    void CmdSendMessage(string message)
    {
        RpcMessage_To_Clients(message);
    }

    [ClientRpc]
    void RpcMessage_To_Clients(string message)
    {
        // Inactive objects included, so a hidden panel still keeps the message.
        Text chat = FindObjectOfType<CustomeNetworkManager>().ChatPanel.GetComponentInChildren<Text>(true);
        chat.text += GetComponent<CarName>().pName + ": " + message + "\n";
    }
}
