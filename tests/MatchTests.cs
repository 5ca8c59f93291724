/*
 * Drives CustomeNetworkManager through the match scene. Each test builds the scene with MatchScene
 * helpers, lets Start run on the first frame, then hosts, joins, disconnects, switches cars or
 * toggles panels. The assertions cover active canvases, the spawned player car, and what ends up
 * in PlayerPrefs and EncryptedPlayerPrefs. Shown reduces canvas visibility to a string of the
 * active canvas field names without the word Canvas, in the order reflection returns them, so each
 * expected string lists exactly the canvases that are on. Menu, Hosted and the base HostedMatch
 * write the mode prefs before building, since the manager reads them in Start. Tests that loop
 * over settings call Host.Reset on each pass to get a fresh engine.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameWebServer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// Only public GameObject fields declared on the manager itself, not the ones inherited from
    /// NetworkManager, count as canvases.
    /// </summary>
    static readonly FieldInfo[] Canvases = typeof(CustomeNetworkManager).GetFields()
        .Where(f => f.FieldType == typeof(GameObject) && f.DeclaringType == typeof(CustomeNetworkManager)).ToArray();

    static string Shown(CustomeNetworkManager m)
    {
        // Replace removes Canvas wherever it occurs, so ErruerCanvas is listed as Erruer. Every
        // such field must be assigned, because GetValue's result is dereferenced.
        return string.Join(" ", Canvases.Where(f => ((GameObject)f.GetValue(m)).activeSelf).Select(f => f.Name.Replace("Canvas", "")));
    }

    /// <summary>The match scene with the given cars, after the manager's Start.</summary>
    static CustomeNetworkManager Menu(string scenes, params GameObject[] cars)
    {
        // The mode and name prefs must be written before Level and Manager, because the manager's
        // Start reads them; a later write would have no effect.
        EncryptedPlayerPrefs.SetString("Scenes", scenes);
        PlayerPrefs.SetString("Name", "Player");
        MatchScene.Level();
        CustomeNetworkManager m = MatchScene.Manager(cars, new GameObject[0]);
        // This frame runs the manager's Start, which picks canvases and port from the prefs.
        Host.Frame();
        return m;
    }

    static CustomeNetworkManager Hosted(params GameObject[] cars)
    {
        CustomeNetworkManager m = Menu("Solo", cars);
        // Hosting in Solo mode; the following frame lets the selected car spawn as the local
        // player.
        m.StartupHostWifi();
        Host.Frame();
        return m;
    }

    /// <summary>
    /// Single also proves that exactly one local player exists.
    /// </summary>
    static CarName Local() { return Find<CarName>(c => c.isLocalPlayer); }

    [Fact]
    public void StartShowsTheCanvasesOfTheSceneModeAndOfflineRoomsPickTheirPort()
    {
        string[] rooms = { "city", "snow", "desert", "forest" };
        // Each offline room gets its own port, 7770 plus its index in this list: city 7770, snow
        // 7771, desert 7772, forest 7773.
        for (int i = 0; i < 4; i++)
        {
            Host.Reset();
            PlayerPrefs.SetString("Sscene", rooms[i]);
            CustomeNetworkManager m = Menu("Offline");
            Assert.Equal(7770 + i, PlayerPrefs.GetInt("PortGame"));
            Assert.Equal("StartGame Erruer", Shown(m));
            Assert.False(m.spawn.enabled);
        }
        Host.Reset();
        PlayerPrefs.SetString("Sscene", "snow");
        CustomeNetworkManager online = Menu("Online");
        Assert.Equal("Erruer Rooms_Snow", Shown(online));
        Assert.False(online.spawn.enabled);
        // Online mode writes no port, so the fresh pref still reads 0.
        Assert.Equal(0, PlayerPrefs.GetInt("PortGame"));
        Host.Reset();
        CustomeNetworkManager solo = Menu("Solo");
        Assert.Equal("Erruer StartSoloGame", Shown(solo));
        Assert.True(solo.spawn.enabled);
    }

    [Fact]
    public void HostingSpawnsTheSelectedCarAsTheNamedLocalPlayerAndNothingForABadIndex()
    {
        // Index 1 picks the second prefab, B. Index 2 is one past the two prefabs and -1 is
        // negative, and both must spawn no car at all.
        foreach (int k in new[] { 1, 2, -1 })
        {
            Host.Reset();
            EncryptedPlayerPrefs.SetInt("SelectedCar", k);
            Hosted(MatchScene.Car("A"), MatchScene.Car("B"));
            if (k == 1)
            {
                Assert.Equal("B(Clone)", Local().name);
                Assert.Equal("Player", Local().pName);
                Assert.Equal(1, NetworkManager.singleton.numPlayers);
            }
            else
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<CarName>());
        }
        // A bad index must be refused quietly, with no exception recorded by Host.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void JoiningNoServerShowsTheErrorAfter15SecondsUnlessACarArrives()
    {
        GameObject car = MatchScene.Car("A");
        CustomeNetworkManager m = Menu("Online", car);
        // Start in Online mode shows the error canvas, so it is hidden first; the later check then
        // sees only the timeout.
        m.ErruerCanvas.SetActive(false);
        m.JoinGame("10.0.0.9", 7777);
        Host.Run(14.9f);
        Assert.False(m.ErruerCanvas.activeSelf);
        Assert.True(NetworkClient.active);
        // 14.9 + 0.2 = 15.1 s crosses the 15 s limit: the error canvas appears, the joystick is
        // hidden and the client stops.
        Host.Run(0.2f);
        Assert.True(m.ErruerCanvas.activeSelf);
        Assert.False(m.JoysticCanvas.activeSelf);
        Assert.False(NetworkClient.active);

        m.ErruerCanvas.SetActive(false);
        m.JoinGame("10.0.0.9", 7777);
        // A car appearing after the join counts as arriving, so even 15.2 s later no error is
        // shown and the client stays active.
        UnityEngine.Object.Instantiate(car);
        Host.Run(15.2f);
        Assert.False(m.ErruerCanvas.activeSelf);
        Assert.True(NetworkClient.active);
    }

    [Fact]
    public void DisconnectingSavesThePlayersKillsAndStopsTheHost()
    {
        CustomeNetworkManager m = Menu("Solo", MatchScene.Car("PlayerCar"));
        // The rival's 7 kills are set on a non-local car so the test can show they are left out of
        // the saved total.
        UnityEngine.Object.Instantiate(MatchScene.Car("Rival")).GetComponent<CarName>().kills = 7;
        m.StartupHostWifi();
        Host.Frame();
        CarName player = Local();
        player.kills = 3;
        EncryptedPlayerPrefs.SetInt("kills", 2);
        m.Deconnet();
        Host.Frame();
        // Only the local player's 3 kills are added to the stored 2, giving 5.
        Assert.Equal(5, EncryptedPlayerPrefs.GetInt("kills"));
        Assert.False(NetworkServer.active);
        // The local car is destroyed once the host stops.
        Assert.True(player == null);
    }

    [Fact]
    public void EachPanelMethodShowsAndHidesTheCanvasesItNames()
    {
        PlayerPrefs.SetString("Sscene", "desert");
        CustomeNetworkManager m = Menu("Solo");
        string all = "Selection StartGame Deconnect PlayersListe Joystic ChatPanel Help Erruer Rooms_City Rooms_Snow Rooms_Desert Rooms_Forest StartSoloGame DeconnectSolo";
        // after switches every canvas to the same state, makes one call and reports what is left
        // active, so each expected string is exactly what the call turned on or left on.
        Func<bool, Action, string> after = (from, call) =>
        {
            foreach (FieldInfo f in Canvases) ((GameObject)f.GetValue(m)).SetActive(from);
            call();
            return Shown(m);
        };
        // single checks a setter both ways: true from all-off shows only its canvas, and false
        // from all-on hides only that one.
        Action<string, Action<bool>> single = (name, call) =>
        {
            Assert.Equal(name, after(false, () => call(true)));
            Assert.Equal(string.Join(" ", all.Split(' ').Where(n => n != name)), after(true, () => call(false)));
        };
        single("Selection", m.SelectionPanel);
        single("Help", m.HelpPanelSetActive);
        single("Erruer", m.ErruerSetActive);
        single("ChatPanel", m.ChatPanelActive);
        Assert.Equal("PlayersListe", after(false, m.PlayersListePanel));
        Assert.Equal(all.Replace("PlayersListe ", ""), after(true, m.PlayersListePanelOff));
        Assert.Equal("StartGame", after(false, m.StartGamePanel));
        // From all-on, StartGamePanel keeps Erruer as well as its own canvas, so the error canvas
        // is left as it was.
        Assert.Equal("StartGame Erruer", after(true, m.StartGamePanel));
        // The rooms canvas is Rooms_Desert because Sscene was set to desert before Start.
        Assert.Equal("Rooms_Desert", after(false, m.RoomsStartGamePanel));
        Assert.Equal("Erruer Rooms_Desert", after(true, m.RoomsStartGamePanel));
        Assert.Equal("Deconnect Joystic ChatPanel", after(false, m.DeconnectPanel));
        Assert.Equal("Deconnect Joystic ChatPanel Erruer", after(true, m.DeconnectPanel));
        Assert.Equal("StartSoloGame", after(false, () => m.SoloSelectGameSetActive(true)));
        // SoloSelectGameSetActive(false) from all-on leaves the joystick, the error canvas and
        // DeconnectSolo on.
        Assert.Equal("Joystic Erruer DeconnectSolo", after(true, () => m.SoloSelectGameSetActive(false)));
    }

    [Fact]
    public void RankingListsTheTopThreeByKillsThenThePlayerAndItsButtonToggles()
    {
        CustomeNetworkManager m = HostedMatch();
        string[] names = { "A", "B", "C", "D" };
        int[] kills = { 2, 5, 1, 3 };
        for (int i = 0; i < 4; i++)
            UnityEngine.Object.Instantiate(MatchScene.Car(names[i])).GetComponent<CarName>().kills = kills[i];
        Assert.False(m.PlayersListeCanvas.activeSelf);
        m.ClassementListButtonVerification();
        Assert.True(m.PlayersListeCanvas.activeSelf);
        // The header counts five cars, the four rivals plus the hosted player. The player is
        // listed on its own line with 0 kills after the top three.
        Assert.Equal("<color=yellow>PLAYERS 5 </color>\n[ 1 ]B <color=green> 5</color>\n[ 2 ]D <color=green> 3</color>\n"
            + "[ 3 ]A <color=green> 2</color>\n<color=yellow>Player</color> <color=green> 0</color>\n", m.ClassementText.text);
        // The same button closes the list again, so the method toggles the canvas.
        m.ClassementListButtonVerification();
        Assert.False(m.PlayersListeCanvas.activeSelf);
    }

    [Fact]
    public void ChatMessagesSkipEmptyInputRewardCodesAndReachTheChatPanel()
    {
        GameObject car = MatchScene.PlayerCar();
        car.AddComponent<ChatSystem>();
        CustomeNetworkManager m = Hosted(car);
        Text chat = MatchScene.Child(m.ChatPanel, "Chat").AddComponent<Text>();
        InputField input = new GameObject("Input").AddComponent<InputField>();
        // Entering "hi" and then empty text must leave "hi" as the pending message, as the chat
        // text below shows.
        foreach (string typed in new[] { "hi", "" })
        {
            input.text = typed;
            m.SetMyMessage(input);
        }
        m.SendMessageFromCustomNetwork();
        // Sending clears the input field.
        Assert.Equal("", input.text);
        m.SetMyMessage(input);
        // Sending with nothing pending adds no chat line.
        m.SendMessageFromCustomNetwork();
        input.text = "codealpha!";
        m.SetMyMessage(input);
        m.SendMessageFromCustomNetwork();
        // codebeta is set but never sent; the final checks fix the chat and reward totals after
        // both codes are entered and only the first is sent.
        input.text = "codebeta";
        m.SetMyMessage(input);
        Assert.Equal("Player: hi\nPlayer: # Code Activated...!\n", chat.text);
        Assert.Equal("# Code Activated...", PlayerPrefs.GetString("Message"));
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("gems"));
        Assert.Equal(10, EncryptedPlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void SwitchButtonReplacesThePlayersCarInPlace()
    {
        GameObject first = MatchScene.Car("First");
        // The switch button is read on the player's car, which is the first prefab because
        // SelectedCar is unset.
        first.AddComponent<SwitchPlayer>().ButtonName = "Switch";
        CustomeNetworkManager m = Hosted(first, MatchScene.Car("Second"));
        CarName old = Local();
        old.transform.position = new Vector3(3, 1, 4);
        old.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The switch takes its target from SelectedCar at the moment of the press.
        EncryptedPlayerPrefs.SetInt("SelectedCar", 1);
        CrossPlatformInputManager.SetButtonDown("Switch");
        Host.Frame();
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("Switched"));
        Assert.True(old == null);
        CarName now = Local();
        Assert.Equal("Second(Clone)", now.name);
        Assert.Equal("Player", now.pName);
        // The new car takes over the old car's exact position and rotation.
        Assert.True(now.transform.position == new Vector3(3, 1, 4));
        Assert.True(now.transform.rotation == Quaternion.Euler(0, 90, 0));
        // playerPrefab is updated too, so a later respawn uses the switched car.
        Assert.Same(m.spawnPrefabs[1], m.playerPrefab);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NamesAndColoursAreRefreshedFrom1Point5SecondsEvery3Point5()
    {
        HostedMatch();
        GameObject prefab = MatchScene.Car("Rival");
        CarName rival = prefab.GetComponent<CarName>();
        // The prefab is wired before Instantiate so the clone carries its own label, materials and
        // renderer.
        rival.NameText = MatchScene.Child(prefab, "Label").AddComponent<Text>();
        ColorApply colour = prefab.AddComponent<ColorApply>();
        colour.Materials = new[] { new Material { name = "red" } };
        colour.Defaults = new[] { new Material { name = "grey" } };
        colour.Bodys = new[] { MatchScene.Child(prefab, "Body").AddComponent<Renderer>() };
        colour.pMat = colour.Xmat = 0;
        GameObject car = UnityEngine.Object.Instantiate(prefab);
        Text label = car.GetComponent<CarName>().NameText;
        Renderer body = car.GetComponent<ColorApply>().Bodys[0];
        // The first refresh is at 1.5 s: nothing at 1.4, the name and red material at 1.5.
        Host.Run(1.4f);
        Assert.Equal("", label.text);
        Host.Run(0.1f);
        Assert.Equal("Rival", label.text);
        Assert.Equal("red", body.sharedMaterial.name);
        label.text = "";
        // After clearing the label, 1.5 + 3.4 = 4.9 s is still before the next refresh; 5.0 = 1.5
        // + 3.5 is when it lands.
        Host.Run(3.4f);
        Assert.Equal("", label.text);
        Host.Run(0.1f);
        Assert.Equal("Rival", label.text);
    }

    [Fact]
    public void DedicatedServerHostsItsRoomAndPostsItsSlotAndPlayers()
    {
        var server = new GameServer();
        server.Start();
        // The game reads its web host from this variable, so it posts to the local test server.
        // The finally block removes the variable again.
        Environment.SetEnvironmentVariable("GAME_WEB_HOST", server.Url);
        try
        {
            MatchScene.Level();
            CustomCameraControl camera = new GameObject("Camera").AddComponent<CustomCameraControl>();
            new GameObject("Events").AddComponent<ServerEvent>();
            // Twenty car prefabs; the server's own player is expected to be the last one, Car19.
            CustomeNetworkManager m = MatchScene.Manager(Enumerable.Range(0, 20).Select(i => MatchScene.Car("Car" + i)).ToArray(), new GameObject[0]);
            m.imServer = true;
            m.ServerPort = 7799;
            m.ServerScene = "desert";
            // The post arrives asynchronously, so frames are pumped with a short sleep until the
            // server records one, giving up after 250 tries (about 5 s).
            for (int i = 0; i < 250 && server.Posts.Length == 0; i++)
            {
                Host.Frame();
                Thread.Sleep(20);
            }
            Assert.Equal(("desert", "port3", "0"), server.Posts.First());
            Assert.Equal(7799, m.networkPort);
            Assert.Equal("Car19(Clone)", Local().name);
            Assert.True(m.spawn.enabled);
            Assert.False(camera.enabled);
            // The server rewrites the mode and scene prefs to match its room.
            Assert.Equal("Online", EncryptedPlayerPrefs.GetString("Scenes"));
            Assert.Equal("desert", PlayerPrefs.GetString("Sscene"));
            Assert.Empty(Host.Exceptions);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_WEB_HOST", null);
            server.Stop();
        }
    }

    [Fact]
    public void SceneButtonStopsTheHostOnlyWithBothManagersAndLoadsTheScene()
    {
        CustomeNetworkManager m = HostedMatch();
        // The manager is given a NetworkMatch, but no MatchMaker object exists yet.
        m.matchMaker = m.gameObject.AddComponent<NetworkMatch>();
        netIp ip = new GameObject("Ip").AddComponent<netIp>();
        Host.Frame();
        // Without a MatchMaker object the scene still loads, but the host keeps running.
        ip.Scn("Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(NetworkServer.active);
        new GameObject("MatchMaker").AddComponent<MatchMaker>();
        Host.Frame();
        // With both managers present, the scene change also stops the host, clears matchMaker and
        // leaves no cars.
        ip.Scn("Garage");
        Host.Frame();
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.False(NetworkServer.active);
        Assert.Null(m.matchMaker);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CarName>());
    }
}
