/*
 * Extends UNET's NetworkManager to run the game either as a dedicated host (imServer) or as a
 * player client, and drives the menu canvases around it. Player spawning uses a custom handshake:
 * the server's OnServerAddPlayer asks the client which prefab it wants, OnRequestPrefab answers
 * with playerPrefabIndex, and OnResponsePrefab spawns that entry of spawnPrefabs. The saved
 * strings "Scenes" and "Sscene" pick the canvas layout and port at startup. Repeating and
 * per-frame work refreshes car names and colors, ranks players by kills for the list text, and
 * times out a join that produces no car.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CustomeNetworkManager : NetworkManager
{
    /// <summary>
    /// Index into spawnPrefabs that this client asks for; it comes from "SelectedCar" on clients
    /// and is set to 19 on the dedicated host.
    /// </summary>
    public short playerPrefabIndex;
    public GameObject SelectionCanvas;
    public GameObject StartGameCanvas;
    public GameObject DeconnectCanvas;
    public GameObject PlayersListeCanvas;
    public GameObject JoysticCanvas;
    public GameObject ChatPanel;
    public GameObject HelpCanvas;
    public GameObject ErruerCanvas;
    public GameObject RoomsCanvas_City;
    public GameObject RoomsCanvas_Snow;
    public GameObject RoomsCanvas_Desert;
    public GameObject RoomsCanvas_Forest;
    public GameObject StartSoloGameCanvas;
    public GameObject DeconnectSoloCanvas;
    public Text ClassementText;

    /// <summary>
    /// When true, Start skips the menus and hosts ServerScene on ServerPort at once.
    /// </summary>
    public bool imServer;
    public int ServerPort;
    public string ServerScene;

    /// <summary>
    /// isWaiting and Wait form the join timeout: JoinGame sets isWaiting, and Update then counts
    /// Wait down from 15 seconds.
    /// </summary>
    bool isWaiting = false;
    private float Wait = 15;
    /// <summary>
    /// Shared count of CarName objects; each method that uses it sets it first.
    /// </summary>
    int Length = 0;
    int count;
    public SpawnPrefabs spawn;
    /// <summary>
    /// Starts at 0; ClassementListButtonVerification flips it, so successive calls alternate
    /// between hiding and showing the player list.
    /// </summary>
    int ClickClassement;
    MusicManager music;
    unityads ads;
    
    private void Start()
    {
        ads = FindObjectOfType<unityads>();
        music = FindObjectOfType<MusicManager>();
        
        // The client order matters: ChangePortScenes saves "PortGame" before any hosting reads it,
        // and SelectCar sets the prefab index before a connection asks for it.
        if (!imServer)
        {
            ChangePortScenes();
            SetupCanvas();
            SelectCar();
            PlayerPrefs.SetString("Played", "Yes");


            ClassementListButtonVerification();
        }
        else
        {
            EncryptedPlayerPrefs.SetString("Scenes", "Online");
            var cameraControl = FindObjectOfType<CustomCameraControl>();
            cameraControl.enabled = false;
            this.spawn.enabled = true;
            this.spawn.OnStartServerOn();
            // Set before StartupHost so the host's own client already holds its index when the
            // server requests a prefab.
            playerPrefabIndex = 19;
            DeconnectPanel();
            StartupHost(ServerPort);
            SetUpScene(ServerScene);
        }

        // Runs every 3.5 s after an initial 1.5 s, on both client and host.
        InvokeRepeating("RefreshNames", 1.5f, 3.5f);
    }
    void Update()
    {
        

        if (isWaiting)
        {
            WaitForJoinGame();
        }
    }

    void SetUpScene(string ServerScene)
    {
        PlayerPrefs.SetString("Sscene", ServerScene);
    }
    /// <summary>
    /// The handler is registered before base.OnStartServer, so replies are accepted as soon as the
    /// server runs.
    /// </summary>
    public override void OnStartServer()
    {
        NetworkServer.RegisterHandler(MsgTypes.PlayerPrefabSelect, OnResponsePrefab);
        base.OnStartServer();
    }
    public override void OnClientConnect(NetworkConnection conn)
    {
        // Registered before base.OnClientConnect, which may add the player and so trigger the
        // server's prefab request.
        client.RegisterHandler(MsgTypes.PlayerPrefabSelect, OnRequestPrefab);
        base.OnClientConnect(conn);
    }
    /// <summary>
    /// Client side of the handshake: echoes the controller id from the server's request and adds
    /// this client's playerPrefabIndex.
    /// </summary>
    void OnRequestPrefab(NetworkMessage netMsg)
    {
        var message = new MsgTypes.PlayerPrefabMsg();
        message.controllerID = netMsg.ReadMessage<MsgTypes.PlayerPrefabMsg>().controllerID;
        message.prefabIndex = playerPrefabIndex;
        client.Send(MsgTypes.PlayerPrefabSelect, message);
    }
    /// <summary>
    /// Server side: an index outside spawnPrefabs, or a null entry, is ignored, and no player is
    /// added for that connection. Otherwise playerPrefab is switched before base.OnServerAddPlayer
    /// spawns it. The field is shared, so it ends up holding the last prefab used.
    /// </summary>
    void OnResponsePrefab(NetworkMessage netMsg)
    {
        var message = netMsg.ReadMessage<MsgTypes.PlayerPrefabMsg>();
        if (message.prefabIndex < 0 || message.prefabIndex >= spawnPrefabs.Count || spawnPrefabs[message.prefabIndex] == null)
        {
            return;
        }
        playerPrefab = spawnPrefabs[message.prefabIndex];
        base.OnServerAddPlayer(netMsg.conn, message.controllerID);
    }

    /// <summary>
    /// Nothing is spawned here; the server only asks that connection for its prefab choice.
    /// </summary>
    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        var message = new MsgTypes.PlayerPrefabMsg();
        message.controllerID = playerControllerId;
        NetworkServer.SendToClient(conn.connectionId, MsgTypes.PlayerPrefabSelect, message);
    }


    /// <summary>
    /// Swaps a connected player's object for the prefab at cid, keeping position and rotation. The
    /// new CarName takes its name from this machine's "Name" pref. Unity's Destroy takes effect at
    /// the end of the frame, so player.connectionToClient is still readable for the replacement.
    /// </summary>
    public void SwitchPlayer(SwitchPlayer player, int cid)
    {
        if (cid < 0 || cid >= spawnPrefabs.Count || spawnPrefabs[cid] == null)
        {
            return;
        }
        GameObject newPlayer = Instantiate(spawnPrefabs[cid], player.transform.position, player.transform.rotation);
        playerPrefab = spawnPrefabs[cid];
        newPlayer.GetComponent<CarName>().NetworkpName = PlayerPrefs.GetString("Name");
        Destroy(player.gameObject);
        NetworkServer.ReplacePlayerForConnection(player.connectionToClient, newPlayer, 0);
    }

    /// <summary>
    /// StartupHost uses the given port, while StartupHostWifi uses "PortGame", which
    /// ChangePortScenes sets for offline scenes.
    /// </summary>
    public void StartupHost(int port)
    {
        music.MusicPlay(0);
        singleton.networkPort = port;
        singleton.StartHost();
    }
    public void StartupHostWifi()
    {
        music.MusicPlay(0);
        singleton.networkPort = PlayerPrefs.GetInt("PortGame");
        singleton.StartHost();
    }
    /// <summary>
    /// Starts the 15-second wait checked by WaitForJoinGame; the connection counts as made once any
    /// CarName exists.
    /// </summary>
    public void JoinGame(string url, int port)
    {
        music.MusicPlay(0);
        isWaiting = true;
        singleton.networkAddress = url;
        singleton.networkPort = port;
        singleton.StartClient();
    }
    /// <summary>
    /// Kills are saved before StopHost, while the local car still exists to be read.
    /// </summary>
    public void Deconnet()
    {
        music.MusicPlay(1);
        SaveKills();
        singleton.StopHost();
    }
    public void SelectionPanel(bool x)
    {
        music.MusicPlay(2);
        SelectionCanvas.SetActive(x);
    }
    /// <summary>
    /// Menu layout: only StartGameCanvas stays visible.
    /// </summary>
    public void StartGamePanel()
    {
        music.MusicPlay(2);
        SelectionCanvas.SetActive(false);
        StartGameCanvas.SetActive(true);
        DeconnectCanvas.SetActive(false);
        PlayersListeCanvas.SetActive(false);
        JoysticCanvas.SetActive(false);
        ChatPanel.SetActive(false);
        HelpCanvas.SetActive(false);
        RoomsCanvas_City.SetActive(false);
        RoomsCanvas_Snow.SetActive(false);
        RoomsCanvas_Desert.SetActive(false);
        RoomsCanvas_Forest.SetActive(false);
        StartSoloGameCanvas.SetActive(false);
        DeconnectSoloCanvas.SetActive(false);
    }
    /// <summary>
    /// Room layout: OnlineRoomsCanvasManager first picks the room canvas for "Sscene". The room
    /// canvases are not touched afterwards, so an unknown scene leaves them as they were.
    /// </summary>
    public void RoomsStartGamePanel()
    {
        music.MusicPlay(2);
        OnlineRoomsCanvasManager();

        SelectionCanvas.SetActive(false);
        StartGameCanvas.SetActive(false);
        DeconnectCanvas.SetActive(false);
        PlayersListeCanvas.SetActive(false);
        JoysticCanvas.SetActive(false);
        ChatPanel.SetActive(false);
        HelpCanvas.SetActive(false);
        StartSoloGameCanvas.SetActive(false);
        DeconnectSoloCanvas.SetActive(false);
    }
    /// <summary>
    /// In-game layout: the disconnect button, joystick and chat are shown, and everything else is
    /// hidden. The dedicated host also starts with it.
    /// </summary>
    public void DeconnectPanel()
    {
        music.MusicPlay(2);
        SelectionCanvas.SetActive(false);
        StartGameCanvas.SetActive(false);
        DeconnectCanvas.SetActive(true);
        PlayersListeCanvas.SetActive(false);
        JoysticCanvas.SetActive(true);
        ChatPanel.SetActive(false);
        HelpCanvas.SetActive(false);
        RoomsCanvas_City.SetActive(false);
        RoomsCanvas_Snow.SetActive(false);
        RoomsCanvas_Desert.SetActive(false);
        RoomsCanvas_Forest.SetActive(false);
        StartSoloGameCanvas.SetActive(false);
        DeconnectSoloCanvas.SetActive(false);
        ChatPanelActive(true);
    }
    public void ChatPanelActive(bool x)
    {
        ChatPanel.SetActive(x);
    }

    /// <summary>
    /// When x is true, the solo start screen shows with the joystick and solo disconnect hidden;
    /// when x is false, the solo in-game layout shows instead.
    /// </summary>
    public void SoloSelectGameSetActive(bool x)
    {
        music.MusicPlay(2);
        StartSoloGameCanvas.SetActive(x);

        DeconnectSoloCanvas.SetActive(!x);
        SelectionCanvas.SetActive(false);
        StartGameCanvas.SetActive(false);
        DeconnectCanvas.SetActive(false);
        PlayersListeCanvas.SetActive(false);
        JoysticCanvas.SetActive(!x);
        ChatPanel.SetActive(false);
        HelpCanvas.SetActive(false);
        RoomsCanvas_City.SetActive(false);
        RoomsCanvas_Snow.SetActive(false);
        RoomsCanvas_Desert.SetActive(false);
        RoomsCanvas_Forest.SetActive(false);
    }
    public void PlayersListePanel()
    {
        music.MusicPlay(2);
        PlayersClassement();
        PlayersListeCanvas.SetActive(true);
    }
    public void PlayersListePanelOff()
    {
        music.MusicPlay(2);
        PlayersListeCanvas.SetActive(false);
    }
    public void HelpPanelSetActive(bool x)
    {
        music.MusicPlay(2);
        HelpCanvas.SetActive(x);
    }
    /// <summary>
    /// Pushes each car's current pName, and for cars with a ColorApply its Xmat and pMat, back
    /// through their change handlers, so the displayed values match the stored ones.
    /// </summary>
    public void RefreshNames()
    {
        CarName[] Carz = FindObjectsOfType<CarName>();
        Length = Carz.Length;
        for (int n = 0; n < Length; n++)
        {
          
            Carz[n].OnChangeName(Carz[n].pName);
            if (Carz[n].GetComponent<ColorApply>() != null)
            {
                Carz[n].GetComponent<ColorApply>().OnChangeDefaultColor(Carz[n].GetComponent<ColorApply>().Xmat);
                Carz[n].GetComponent<ColorApply>().OnChangeColor(Carz[n].GetComponent<ColorApply>().pMat);
            }
        }
    }
    /// <summary>
    /// Builds the player list text: a header with the count, up to three cars with the most kills,
    /// then the local player's line, found by matching "Name". The bubble sort orders by kills,
    /// highest first, and keeps ties in place. Example: kills 2, 9, 4, 0, 7 sort to 9, 7, 4, 2, 0
    /// and list 9, 7 and 4 as [1] to [3]. With no cars, only the header is written.
    /// </summary>
    public void PlayersClassement()
    {
        string st = string.Empty;
        CarName[] Carz = FindObjectsOfType<CarName>();

        Length = Carz.Length;
        // The color tags are Unity rich text, shown by ClassementText.
        st = "<color=yellow>PLAYERS " + Length + " </color>\n";
        for (int j = Length; j > 0; --j)
        {
            for (int i = 1; i < j; ++i)
            {
                if (Carz[i - 1].kills < Carz[i].kills)
                {
                    CarName temp = Carz[i - 1];
                    Carz[i - 1] = Carz[i];
                    Carz[i] = temp;
                }
            }
        }
        if (Length != 0)
        {

            for (int n = 0; n < 3; n++)
            {

                if (n < Length)
                {
                    st += "[ " + (n + 1) + " ]" + Carz[n].pName + " <color=green> " + Carz[n].kills + "</color>\n";
                }
            } 
               
           
        }
        for (int n = 0; n < Length; n++)
        {
           

            // Only the first car with the local name is added, even if it already appears in the
            // top three.
            if (Carz[n].pName == PlayerPrefs.GetString("Name"))
            {
                st += "<color=yellow>" + Carz[n].pName + "</color>" + " <color=green> " + Carz[n].kills + "</color>\n";
                break;
            }
        }
        ClassementText.text = st;
    }

    public void SelectCar()
    {
        // The saved int is cast to short; it must be a valid spawnPrefabs index, or the server
        // drops the request.
        playerPrefabIndex = (short)EncryptedPlayerPrefs.GetInt("SelectedCar");
    }
    /// <summary>
    /// Calls SendMyMessage on every car whose name equals the local "Name", without stopping after
    /// the first.
    /// </summary>
    public void SendMessageFromCustomNetwork()
    {
        music.MusicPlay(2);
        CarName[] Carz = FindObjectsOfType<CarName>();

        Length = Carz.Length;
        for (int n = 0; n < Length; n++)
        {
            if (Carz[n].pName == PlayerPrefs.GetString("Name"))
            {

                Carz[n].GetComponent<ChatSystem>().SendMyMessage();
            }
        }
    }
    /// <summary>
    /// Stores the input text under "Message", then clears the field. A message containing
    /// "codealpha" (checked first) or "codebeta" grants 1 gem and 5 coins once, and every
    /// occurrence of that word is replaced, e.g. "hi codealpha" is saved as "hi # Code
    /// Activated...". Empty input is ignored.
    /// </summary>
    public void SetMyMessage(InputField MessageinputF)
    {
        if (MessageinputF.text == string.Empty)
            return;
        string st = string.Empty;
        PlayerPrefs.SetString("Message", MessageinputF.text);

        if (PlayerPrefs.GetString("Message").Contains("codealpha"))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 1);
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 5);
            st = PlayerPrefs.GetString("Message").Replace("codealpha", "# Code Activated...");
        }
        else if (PlayerPrefs.GetString("Message").Contains("codebeta"))
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 1);
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 5);
            st = PlayerPrefs.GetString("Message").Replace("codebeta", "# Code Activated...");
        }
        else
        {
            st = PlayerPrefs.GetString("Message");
        }
        PlayerPrefs.SetString("Message", st);
        MessageinputF.text = string.Empty;
    }

    /// <summary>
    /// The first call (ClickClassement 0) hides the list and sets 1; the next shows it and sets 0.
    /// </summary>
    public void ClassementListButtonVerification()
    {
        if (ClickClassement == 1)
        {
            PlayersListePanel();
            ClickClassement = 0;
        }
            else
        {
            PlayersListePanelOff();
            ClickClassement = 1;
        }
    }
    /// <summary>
    /// Runs each frame while isWaiting. Any CarName ends the wait and resets the timer. Otherwise
    /// Wait drops by the frame time, and once it reaches 0 the client disconnects, the in-game
    /// panels close and the error canvas opens; at 60 frames per second that is about 900 frames.
    /// </summary>
    public void WaitForJoinGame()
    {
        CarName[] Carz = FindObjectsOfType<CarName>();
        Length = Carz.Length;
        if (Wait > 0)
        {
            Wait -= Time.deltaTime;
            if (Length != 0)
            {
                Wait = 15;
                isWaiting = false;
            }
        }
        else
        {
            Wait = 15;
            isWaiting = false;
            Deconnet();
            DeconnectCanvas.SetActive(false);
            ChatPanel.SetActive(false);
            JoysticCanvas.SetActive(false);
            ErruerSetActive(true);
        }

    }

    public void ErruerSetActive(bool x)
    {
        music.MusicPlay(2);
        ErruerCanvas.SetActive(x);
    }
    /// <summary>
    /// Only "Offline", "Online" and "Solo" change panels, and spawning is enabled only for Solo;
    /// the ad and sound happen for any value.
    /// </summary>
    public void SetupCanvas()
    {
        if (EncryptedPlayerPrefs.GetString("Scenes") == "Offline")
        {
            spawn.enabled = false;
            StartGamePanel();
        }
        if (EncryptedPlayerPrefs.GetString("Scenes") == "Online")
        {
            spawn.enabled = false;
            RoomsStartGamePanel();

        }
        if (EncryptedPlayerPrefs.GetString("Scenes") == "Solo")
        {
            spawn.enabled = true;
            SoloSelectGameSetActive(true);

        }
        ads.showAd();
        music.MusicPlay(2);
    }

    /// <summary>
    /// Adds the first matching local car's kills to the stored total; with no match nothing is
    /// saved.
    /// </summary>
    public void SaveKills()
    {
        CarName[] Carz = FindObjectsOfType<CarName>();
        Length = Carz.Length;
        for (int n = 0; n < Length; n++)
        {
            CarName ca = Carz[n];
            if (ca.pName == PlayerPrefs.GetString("Name"))
            {
                EncryptedPlayerPrefs.SetInt("kills", EncryptedPlayerPrefs.GetInt("kills") + ca.kills);
                break;
            }
        }

    }
    /// <summary>
    /// Each known offline scene gets its own port. Online scenes, and an unknown "Sscene", keep the
    /// previous "PortGame".
    /// </summary>
    void ChangePortScenes()
    {
        if (EncryptedPlayerPrefs.GetString("Scenes") == "Offline")
        {
            switch (PlayerPrefs.GetString("Sscene"))
            {
                case "city":
                    PlayerPrefs.SetInt("PortGame", 7770);
                    break;
                case "snow":
                    PlayerPrefs.SetInt("PortGame", 7771);
                    break;
                case "desert":
                    PlayerPrefs.SetInt("PortGame", 7772);
                    break;
                case "forest":
                    PlayerPrefs.SetInt("PortGame", 7773);

                    break;
            }

        }
    }

    /// <summary>
    /// Shows exactly one room canvas for a known "Sscene"; unknown names change nothing.
    /// </summary>
    void OnlineRoomsCanvasManager()
    {
        switch (PlayerPrefs.GetString("Sscene"))
        {
            case "city":
                RoomsCanvas_City.SetActive(true);
                RoomsCanvas_Snow.SetActive(false);
                RoomsCanvas_Desert.SetActive(false);
                RoomsCanvas_Forest.SetActive(false);
                break;
            case "snow":
                RoomsCanvas_City.SetActive(false);
                RoomsCanvas_Snow.SetActive(true);
                RoomsCanvas_Desert.SetActive(false);
                RoomsCanvas_Forest.SetActive(false);
                break;
            case "desert":
                RoomsCanvas_City.SetActive(false);
                RoomsCanvas_Snow.SetActive(false);
                RoomsCanvas_Desert.SetActive(true);
                RoomsCanvas_Forest.SetActive(false);
                break;
            case "forest":
                RoomsCanvas_City.SetActive(false);
                RoomsCanvas_Snow.SetActive(false);
                RoomsCanvas_Desert.SetActive(false);
                RoomsCanvas_Forest.SetActive(true);
                break;
        }

    }

}

public class MsgTypes
{
    /// <summary>
    /// Placed just above MsgType.Highest, the last built-in id, so it does not reuse a system
    /// message id.
    /// </summary>
    public const short PlayerPrefabSelect = MsgType.Highest + 1;
    public class PlayerPrefabMsg : MessageBase
    {
        public short controllerID;
        public short prefabIndex;
    

        /// <summary>
        /// The fields are written as packed unsigned ints and must be read back in the same order.
        /// A negative short becomes a large uint, and the short cast on reading restores it, e.g.
        /// -1 goes out as 4294967295 and comes back as -1.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)controllerID);
            writer.WritePackedUInt32((uint)prefabIndex);
        
        }

        public override void Deserialize(NetworkReader reader)
        {
            controllerID = (short)reader.ReadPackedUInt32();
            prefabIndex = (short)reader.ReadPackedUInt32();
       
        }
    }
}
