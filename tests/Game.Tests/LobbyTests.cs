/*
 * Walks the network lobby from the main menu, and the challenge prompt of a skirmish, asserting on
 * the active scene, the networking singletons' active flags and the lobby's slots. ToLobby always
 * starts at the menu and presses its lobby button. SkirmishPolled loads the skirmish scene, can
 * list a 'Challenge' match on NetworkMatch.Listed, and lets 21 s pass. The challenge tests then
 * read the DecliningChallenges pref and whether the prompt's text and two buttons are shown, so
 * each must run SkirmishPolled before asserting.
 */
using GameHost;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 9: the network lobby (host, join, leave) and the challenge prompt of the single-player games.</summary>
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// Loaded by SkirmishPolled, and compared with Scene after a decline to show that declining
        /// leaves the player in the skirmish.
        /// </summary>
        const string SkirmishScene = "ASFTF_SP_WideOpen";

        /// <summary>
        /// Read from SceneManager on every use, so each assertion sees the scene active at that
        /// moment.
        /// </summary>
        static string Scene => SceneManager.GetActiveScene().name;


        static void ToLobby()
        {
            Start();
            Click("btn_Lobby");
        }

        /// <summary>A skirmish with a "Challenge" match listed on the matchmaking service (or none), run past the first poll at 20 s.</summary>
        static void SkirmishPolled(bool matchListed)
        {
            Start(SkirmishScene);
            // The match is listed before the wait, so it is already present when the first poll
            // runs.
            if (matchListed)
                NetworkMatch.Listed.Add(new MatchInfoSnapshot("Challenge"));
            Wait(21f);
        }

        [Fact]
        public void TheMenusLobbyButtonReachesTheLobby()
        {
            ToLobby();

            Assert.Equal("NetworkLobby", Scene);
            Assert.Contains("[btn_StartHost]", Look());
            Assert.Contains("[btn_JoinGame]", Look());
        }

        [Fact]
        public void HostingPutsTheHostInSlotZeroWaitingForASecondPlayer()
        {
            ToLobby();
            Click("btn_StartHost");
            // Ten seconds for the host to start and for its lobby player to take a slot before the
            // slots are read.
            Wait(10f);

            LobbyManager lobby = Object.FindObjectOfType<LobbyManager>();
            Assert.True(NetworkServer.active);
            // The host listens on 7777, the same port the join test expects for a typed address.
            Assert.Equal(7777, lobby.networkPort);
            LobbyPlayer host = Assert.IsType<LobbyPlayer>(lobby.lobbySlots[0]);
            Assert.Equal(0, host.slot);
            Assert.True(host.isLocalPlayer && host.readyToBegin);
            // Slot 1 stays empty; with no second player the lobby must neither count down nor
            // leave its scene.
            Assert.Null(lobby.lobbySlots[1]);
            Assert.Contains("Waiting for a second player", TextOf("txt_Info"));
            // Still waiting: no countdown, no match.
            Assert.False(Shown("LobbyCountdownPanel"));
            Assert.Equal("NetworkLobby", Scene);
        }

        [Fact]
        public void JoiningATypedAddressReportsThatItCannotBeReached()
        {
            ToLobby();
            // Commands.Run must answer with an empty string, which the tests take as the text
            // having been typed into the address field.
            Assert.Equal(string.Empty, Commands.Run("type txt_IPAddress 127.0.0.1"));
            Click("btn_JoinGame");

            Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
            Assert.Equal(7777, NetworkManager.singleton.networkPort);
            // The join fails and reports the address with port 7777, after which both client and
            // server must be off.
            Assert.Contains("Cannot connect to 127.0.0.1:7777", TextOf("txt_Info"));
            Assert.False(NetworkClient.active);
            Assert.False(NetworkServer.active);
            Assert.Equal("NetworkLobby", Scene);
        }

        [Fact]
        public void LeavingTheLobbyStopsTheHost()
        {
            ToLobby();
            Click("btn_StartHost");
            // Leaving straight after hosting, with no wait between, must still stop the server and
            // remove the host's LobbyPlayer.
            Click("btn_LeaveGame");

            Assert.False(NetworkServer.active);
            Assert.False(NetworkClient.active);
            Assert.Null(Object.FindObjectOfType<LobbyPlayer>());
            Assert.False(Shown("LobbyInfoPanel"));
            Assert.Equal("NetworkLobby", Scene);
        }

        [Fact]
        public void TheMenusStartTearsDownAHostLeftRunning()
        {
            ToLobby();
            Click("btn_StartHost");
            // Going back to the menu must also destroy LobbyManager and the NetworkManager, so no
            // network object carries over into Main.
            Click("btn_LoadMenu");

            Assert.Equal("Main", Scene);
            Assert.False(NetworkServer.active);
            Assert.Null(Object.FindObjectOfType<LobbyPlayer>());
            Assert.Null(GameObject.Find("LobbyManager"));
            Assert.Null(Object.FindObjectOfType<NetworkManager>());
        }

        [Fact]
        public void NoChallengeFoundHidesThePrompt_AndALaterOneIsStillOffered()
        {
            SkirmishPolled(false);

            Assert.Equal(0, PlayerPrefs.GetInt("DecliningChallenges"));
            // With nothing listed, no prompt element shows and DecliningChallenges stays 0, unlike
            // the unanswered case, where it becomes 1.
            Assert.False(Shown("txt_Challenge") || Shown("btn_Accept") || Shown("btn_Decline"));
            NetworkMatch.Listed.Add(new MatchInfoSnapshot("Challenge"));
            // A match listed after the first poll is still found within 60 s, so polling goes on
            // after an empty result.
            Wait(60f);
            Assert.True(Shown("txt_Challenge") && Shown("btn_Accept") && Shown("btn_Decline"));
        }

        [Fact]
        public void AcceptingAChallengeGoesThroughTheMenuToTheLobby()
        {
            SkirmishPolled(true);
            Assert.True(Shown("txt_Challenge") && Shown("btn_Accept") && Shown("btn_Decline"));

            Click("btn_Accept");
            // Accepting does not start hosting right away; the scene change comes within 0.5 s.
            Assert.False(NetworkServer.active);
            Wait(0.5f);

            Assert.Equal("NetworkLobby", Scene);
            // RouteToLobby reads 0 on arrival because the main menu clears it as it forwards the
            // player, as MainMenuTests' RouteToLobby test shows.
            Assert.Equal(0, PlayerPrefs.GetInt("RouteToLobby"));
        }

        [Fact]
        public void DecliningAChallengeHidesThePromptForGood()
        {
            SkirmishPolled(true);
            Click("btn_Decline");

            Assert.False(Shown("txt_Challenge") || Shown("btn_Accept") || Shown("btn_Decline"));
            // Sixty-one seconds is longer than the 60 s in which a later listing was found above,
            // yet the prompt does not come back.
            Wait(61f);
            Assert.False(Shown("btn_Accept"));
            Assert.Equal(SkirmishScene, Scene);
        }

        [Fact]
        public void AnUnansweredChallengeHidesItselfAfterTwelveSeconds()
        {
            SkirmishPolled(true);
            // Twelve more seconds with no answer hide the prompt and set DecliningChallenges to 1.
            Wait(12f);

            Assert.False(Shown("btn_Accept"));
            Assert.Equal(1, PlayerPrefs.GetInt("DecliningChallenges"));
        }

        [Fact]
        public void WithChallengeModeOffNoChallengeIsShown()
        {
            // Set before Start so the skirmish reads it on load; the listed match is then ignored,
            // and DecliningChallenges stays 0.
            PlayerPrefs.SetInt("ChallengeModeOn", 0);
            SkirmishPolled(true);

            Assert.False(Shown("btn_Accept"));
            Assert.Equal(0, PlayerPrefs.GetInt("DecliningChallenges"));
        }
    }
}
