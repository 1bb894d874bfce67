using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// The network lobby's manager, on the object named "LobbyManager" in the NetworkLobby scene,
    /// kept between scenes until the menu destroys it. It hosts and joins (NetworkManager_Custom's
    /// buttons start them through NetworkManager.singleton), shows what is going on in the info
    /// panel, counts down before the match, and hands each player's game object to the LobbyHook on
    /// its object.
    /// </summary>
    public class LobbyManager : NetworkLobbyManager
    {
        public LobbyInfoPanel infoPanel;
        public LobbyCountdownPanel countdownPanel;

        public float prematchCountdown = 5.0f;

        protected LobbyHook _lobbyHooks;

        // Set once the match scene is loading, so leaving the match goes back to the menu.
        private bool inGame = false;

        void Start()
        {
            _lobbyHooks = GetComponent<LobbyHook>();
            DontDestroyOnLoad(gameObject);
        }

        public override void OnStartHost()
        {
            base.OnStartHost();
            infoPanel.Display("Hosting on port " + networkPort + ".\nWaiting for a second player...", "Cancel", StopHost);
        }

        /// <summary>
        /// A client that is not also the host is connecting to the address typed in the lobby.
        /// </summary>
        public override void OnStartClient(NetworkClient lobbyClient)
        {
            base.OnStartClient(lobbyClient);
            if (!NetworkServer.active)
            {
                infoPanel.Display("Connecting to " + networkAddress + ":" + networkPort + "...", "Cancel", StopClient);
            }
        }

        /// <summary>
        /// The connection failed or was lost: the client stops (base) and the error is shown.
        /// </summary>
        public override void OnClientDisconnect(NetworkConnection conn)
        {
            base.OnClientDisconnect(conn);
            infoPanel.Display("Cannot connect to " + networkAddress + ":" + networkPort + " (error " + conn.lastError + ").", "Close", null);
        }

        public override void OnStopHost()
        {
            base.OnStopHost();
            infoPanel.gameObject.SetActive(false);
            if (inGame)
            {
                inGame = false;
                SceneManager.LoadScene("Main");
            }
        }

        /// <summary>
        /// Every lobby player is ready: count down, then load the match scene (playScene).
        /// </summary>
        public override void OnLobbyServerPlayersReady()
        {
            StartCoroutine(ServerCountdownCoroutine());
        }

        IEnumerator ServerCountdownCoroutine()
        {
            countdownPanel.gameObject.SetActive(true);
            for (int remaining = Mathf.RoundToInt(prematchCountdown); remaining > 0; remaining--)
            {
                countdownPanel.UIText.text = "Match Starting in " + remaining;
                yield return new WaitForSeconds(1.0f);
            }
            countdownPanel.gameObject.SetActive(false);
            inGame = true;
            ServerChangeScene(playScene);
        }

        public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            _lobbyHooks.OnLobbyServerSceneLoadedForPlayer(this, lobbyPlayer, gamePlayer);
            return true;
        }
    }
}
