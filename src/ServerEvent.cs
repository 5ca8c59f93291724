/*
 * On the server instance only, this component works out a slot label from the scene name and port,
 * stores it in PlayerPrefs, and then repeatedly posts the room, slot label and a player count to a
 * web endpoint as a form. PlayerPrefs is the shared state between the steps, under the keys
 * TheRoomName, ThePortName and TheNumberName. Start must write the room and slot label before the
 * first scheduled send reads them, and the 0.5 second delay of the repeating call leaves room for
 * that. Client instances never post anything.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class ServerEvent : MonoBehaviour
{
    private string SendURL = "https://game-server.example/Server.php";
    /// <summary>
    /// Found in Start; its imServer, ServerScene and ServerPort values decide whether reporting
    /// runs and what it reports.
    /// </summary>
    private CustomeNetworkManager custumeNetwok;
    // Use this for initialization
    void Start()
    {
        // A CustomeNetworkManager must exist in the scene, because its fields are read on the next
        // line with no null check.
        custumeNetwok = FindObjectOfType<CustomeNetworkManager>();
        if (custumeNetwok.imServer)
        {
            // The room is saved to PlayerPrefs and read straight back, so every later send reads
            // it from the same key.
            PlayerPrefs.SetString("TheRoomName", custumeNetwok.ServerScene);
            SetWichRoom_Is_it(PlayerPrefs.GetString("TheRoomName"), custumeNetwok.ServerPort);
            // The first send runs 0.5 seconds after Start and then every 1.2 seconds until the
            // component is disabled or destroyed.
            InvokeRepeating("SendToDataBasePlayersNumber", 0.5f, 1.2f);
        }
    }

    public void SendToDataBasePlayersNumber()
    {
        // The count is one less than the connected players, so 4 connections post "3", and 0
        // connections would post "-1".
        PlayerPrefs.SetString("TheNumberName", (NetworkManager.singleton.numPlayers - 1).ToString());
        // Each tick starts a separate coroutine, so a slow request can still be pending when the
        // next one begins.
        StartCoroutine(SendToDataBaseControl(PlayerPrefs.GetString("TheRoomName"), PlayerPrefs.GetString("ThePortName"), PlayerPrefs.GetString("TheNumberName")));
    }

    /// <summary>
    /// The three values arrive as strings and go into the POST form under the field names RoomPost,
    /// PortPost and PlayersPost.
    /// </summary>
    IEnumerator SendToDataBaseControl(string room, string ports, string numbers)
    {
        WWWForm form = new WWWForm();
        form.AddField("RoomPost", room);
        form.AddField("PortPost", ports);
        form.AddField("PlayersPost", numbers);
        WWW www = new WWW(SendURL, form);
        // The coroutine waits for the request to finish but never reads the response, so errors
        // are not seen here.
        yield return www;
    }

    /// <summary>
    /// Each room owns a block of ten consecutive ports, mapped in order to the labels port1 to
    /// port10, for example desert with port 7799 gives "port3". If the room or port matches
    /// nothing, ThePortName keeps whatever value PlayerPrefs already held.
    /// </summary>
    private void SetWichRoom_Is_it(string room, int port)
    {
        if (room == "desert")
        {
            if (port == 7797)
            {
                PlayerPrefs.SetString("ThePortName", "port1");
            }
            else if (port == 7798)
            {
                PlayerPrefs.SetString("ThePortName", "port2");
            }
            else if (port == 7799)
            {
                PlayerPrefs.SetString("ThePortName", "port3");
            }
            else if (port == 7800)
            {
                PlayerPrefs.SetString("ThePortName", "port4");
            }
            else if (port == 7801)
            {
                PlayerPrefs.SetString("ThePortName", "port5");
            }
            else if (port == 7802)
            {
                PlayerPrefs.SetString("ThePortName", "port6");
            }
            else if (port == 7803)
            {
                PlayerPrefs.SetString("ThePortName", "port7");
            }
            else if (port == 7804)
            {
                PlayerPrefs.SetString("ThePortName", "port8");
            }
            else if (port == 7805)
            {
                PlayerPrefs.SetString("ThePortName", "port9");
            }
            else if (port == 7806)
            {
                PlayerPrefs.SetString("ThePortName", "port10");
            }
        }

        else if (room == "city")
        {
            // The city block starts at 7777, snow at 7787, desert at 7797 and forest at 7807, so
            // the four ranges do not overlap.
            if (port == 7777)
            {
                PlayerPrefs.SetString("ThePortName", "port1");
            }
            else if (port == 7778)
            {
                PlayerPrefs.SetString("ThePortName", "port2");
            }
            else if (port == 7779)
            {
                PlayerPrefs.SetString("ThePortName", "port3");
            }
            else if (port == 7780)
            {
                PlayerPrefs.SetString("ThePortName", "port4");
            }
            else if (port == 7781)
            {
                PlayerPrefs.SetString("ThePortName", "port5");
            }
            else if (port == 7782)
            {
                PlayerPrefs.SetString("ThePortName", "port6");
            }
            else if (port == 7783)
            {
                PlayerPrefs.SetString("ThePortName", "port7");
            }
            else if (port == 7784)
            {
                PlayerPrefs.SetString("ThePortName", "port8");
            }
            else if (port == 7785)
            {
                PlayerPrefs.SetString("ThePortName", "port9");
            }
            else if (port == 7786)
            {
                PlayerPrefs.SetString("ThePortName", "port10");
            }
        }

        else if (room == "snow")
        {
            if (port == 7787)
            {
                PlayerPrefs.SetString("ThePortName", "port1");
            }
            else if (port == 7788)
            {
                PlayerPrefs.SetString("ThePortName", "port2");
            }
            else if (port == 7789)
            {
                PlayerPrefs.SetString("ThePortName", "port3");
            }
            else if (port == 7790)
            {
                PlayerPrefs.SetString("ThePortName", "port4");
            }
            else if (port == 7791)
            {
                PlayerPrefs.SetString("ThePortName", "port5");
            }
            else if (port == 7792)
            {
                PlayerPrefs.SetString("ThePortName", "port6");
            }
            else if (port == 7793)
            {
                PlayerPrefs.SetString("ThePortName", "port7");
            }
            else if (port == 7794)
            {
                PlayerPrefs.SetString("ThePortName", "port8");
            }
            else if (port == 7795)
            {
                PlayerPrefs.SetString("ThePortName", "port9");
            }
            else if (port == 7796)
            {
                PlayerPrefs.SetString("ThePortName", "port10");
            }
        }

        else if (room == "forest")
        {
            if (port == 7807)
            {
                PlayerPrefs.SetString("ThePortName", "port1");
            }
            else if (port == 7808)
            {
                PlayerPrefs.SetString("ThePortName", "port2");
            }
            else if (port == 7809)
            {
                PlayerPrefs.SetString("ThePortName", "port3");
            }
            else if (port == 7810)
            {
                PlayerPrefs.SetString("ThePortName", "port4");
            }
            else if (port == 7811)
            {
                PlayerPrefs.SetString("ThePortName", "port5");
            }
            else if (port == 7812)
            {
                PlayerPrefs.SetString("ThePortName", "port6");
            }
            else if (port == 7813)
            {
                PlayerPrefs.SetString("ThePortName", "port7");
            }
            else if (port == 7814)
            {
                PlayerPrefs.SetString("ThePortName", "port8");
            }
            else if (port == 7815)
            {
                PlayerPrefs.SetString("ThePortName", "port9");
            }
            else if (port == 7816)
            {
                PlayerPrefs.SetString("ThePortName", "port10");
            }
        }
    }
}
