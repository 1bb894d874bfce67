using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The NetworkLobby scene (build index 1): the lobby manager (kept between scenes, made only when
    /// none exists) with its info and countdown panels, the address field, the host and join buttons
    /// that NetworkManager_Custom wires, and a way back to the menu.
    /// </summary>
    public static class LobbyScene
    {
        /// <summary>The lobby's player entry (an asset, rebuilt on each Boot).</summary>
        public static GameObject LobbyPlayerPrefab;

        /// <summary>The multiplayer game scene the lobby loads once every player is ready.</summary>
        public const string PlayScene = "ASFTF_MP_WideOpen";

        public static void Register()
        {
            LobbyPlayerPrefab = Engine.Prefab("LobbyPlayer");
            LobbyPlayerPrefab.AddComponent<NetworkIdentity>();
            LobbyPlayerPrefab.AddComponent<LobbyPlayer>();
            Engine.RegisterScene("NetworkLobby", 1, BuildScene);
        }

        static void BuildScene()
        {
            GameObject cam = Build.Obj("Main Camera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 10;

            // Makes the EventSystem when the scene has none.
            Build.Obj("EventSystemChecker").AddComponent<EventSystemChecker>();

            // Made before NetworkManager_Custom so that it wakes first and is NetworkManager.singleton.
            if (Object.FindObjectOfType<LobbyManager>() == null)
                BuildLobbyManager();

            GameObject canvasGO = Build.Obj("Canvas");
            canvasGO.AddComponent<RectTransform>();
            canvasGO.AddComponent<Canvas>();
            Transform canvas = canvasGO.transform;

            // The address field: what is typed shows in its "Text" child.
            Image address = Build.Image("txt_IPAddress", canvas);
            Build.Text("Text", address.transform);

            // NetworkManager_Custom wires these two itself (StartupHost, JoinGame) in its Start.
            Build.Button("btn_StartHost", canvas);
            Build.Button("btn_JoinGame", canvas);

            GameObject netGO = Build.Obj("NetworkManager");
            NetworkManager_Custom net = netGO.AddComponent<NetworkManager_Custom>();
            net.playerPrefab = Prefabs.Player;

            // Back to the menu.
            Build.Button("btn_LoadMenu", canvas, () => net.LoadMenu());

            // Every scene but the menu holds btn_LeaveGame (NetworkManager_Custom); in multiplayer it stops
            // the host through the singleton, as SetupLeaveGameButton wires it on OnLevelWasLoaded, which
            // the stand-in sends only to kept objects.
            Build.Button("btn_LeaveGame", canvas, () => NetworkManager.singleton.StopHost());
        }

        /// <summary>
        /// The challenge prompt of a single-player game scene: the ChallengeManager (it polls for
        /// "Challenge" matches while the player plays, then stops that scene's host and goes through Main
        /// to the lobby) with its text and its Accept and Decline buttons, hidden until a match is found.
        /// </summary>
        public static void ChallengePrompt(Transform canvas)
        {
            System.Type type = typeof(MainMenu).Assembly.GetType("ChallengeManager");
            Component challenge = Build.Obj("ChallengeManager").AddComponent(type);
            Text text = Build.Text("txt_Challenge", canvas, "You have been challenged!");
            Button accept = Build.Button("btn_Accept", canvas, () => type.GetMethod("AcceptChallenge").Invoke(challenge, null), "Accept");
            Button decline = Build.Button("btn_Decline", canvas, () => type.GetMethod("DeclineChallenge").Invoke(challenge, null), "Decline");
            type.GetField("txt_Challenge").SetValue(challenge, text);
            type.GetField("btn_Accept").SetValue(challenge, accept);
            type.GetField("btn_Decline").SetValue(challenge, decline);
            foreach (Component c in new Component[] { text, accept, decline })
                c.gameObject.SetActive(false);
        }

        /// <summary>
        /// The LobbyManager object: the manager with its lobby and game player prefabs and scenes, the
        /// LobbyHook, and its own info and countdown panels (children, so they stay with it).
        /// </summary>
        static void BuildLobbyManager()
        {
            GameObject go = Build.Obj("LobbyManager");
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            LobbyManager manager = go.AddComponent<LobbyManager>();
            go.AddComponent<ASFTFLobbyHook>();
            manager.lobbyPlayerPrefab = LobbyPlayerPrefab.GetComponent<LobbyPlayer>();
            manager.gamePlayerPrefab = Prefabs.Player;
            manager.lobbyScene = "NetworkLobby";
            manager.playScene = PlayScene;
            manager.maxPlayers = 2;
            manager.minPlayers = 2;

            Image info = Build.Image("LobbyInfoPanel", go.transform);
            LobbyInfoPanel infoPanel = info.gameObject.AddComponent<LobbyInfoPanel>();
            infoPanel.infoText = Build.Text("txt_Info", info.transform);
            infoPanel.singleButton = Build.Button("btn_Info", info.transform);
            infoPanel.buttonText = infoPanel.singleButton.transform.Find("Text").GetComponent<Text>();
            info.gameObject.SetActive(false);
            manager.infoPanel = infoPanel;

            Image countdown = Build.Image("LobbyCountdownPanel", go.transform);
            LobbyCountdownPanel countdownPanel = countdown.gameObject.AddComponent<LobbyCountdownPanel>();
            countdownPanel.UIText = Build.Text("txt_Countdown", countdown.transform);
            countdown.gameObject.SetActive(false);
            manager.countdownPanel = countdownPanel;
        }
    }
}
