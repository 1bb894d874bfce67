/*
 * Binds the menu and in-game UI buttons, found by name, to hosting, joining and leaving a
 * networked game. Start and each scene load rebind them: scene index 0 gets the host and join
 * buttons, and any other scene gets the leave button. The static singlePlayer flag, set by the
 * start methods, decides whether leaving reloads the Main scene or stops the host.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class NetworkManager_Custom : NetworkManager {
	public static bool singlePlayer = false;

	public NetworkManager_Custom ()
	{
	}

	public void Start(){
		
		SetupMenuSceneButtons();
	}

	public void StartupHost(){
		//set to Multiplayer mode
		singlePlayer = false;

		setPort();
		NetworkManager.singleton.StartHost();
	}
	public void JoinGame(){
		//set to Multiplayer mode
		singlePlayer = false;

		// Address and port are written to the singleton before StartClient so that the client
		// connects to them.
		setIPAddress();
		setPort();
		NetworkManager.singleton.StartClient();
	}

	void setIPAddress(){
		// Requires an active object named txt_IPAddress with a child named Text. Whatever the user
		// typed is used as the address as it stands.
		string ipAddress = GameObject.Find ("txt_IPAddress").transform.Find ("Text").GetComponent<Text>().text;
		NetworkManager.singleton.networkAddress = ipAddress;
	}
	void setPort(){
		NetworkManager.singleton.networkPort = 7777;
	}

	void OnLevelWasLoaded (int level){
		if (level == 0) {
			SetupMenuSceneButtons();
		} else {
			SetupLeaveGameButton();
		}
	}

	void SetupMenuSceneButtons(){
		// Listeners are cleared first so that returning to the menu scene does not stack a second
		// handler on the same button.
		GameObject.Find ("btn_StartHost").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find ("btn_StartHost").GetComponent<Button>().onClick.AddListener(StartupHost);

		GameObject.Find ("btn_JoinGame").GetComponent<Button>().onClick.RemoveAllListeners();
		GameObject.Find ("btn_JoinGame").GetComponent<Button>().onClick.AddListener(JoinGame);
	}

	void SetupLeaveGameButton(){
		if (singlePlayer) {
			GameObject.Find ("btn_LeaveGame").GetComponent<Button> ().onClick.RemoveAllListeners ();
			GameObject.Find ("btn_LeaveGame").GetComponent<Button> ().onClick.AddListener (LoadMenu);
		} else {
			GameObject.Find ("btn_LeaveGame").GetComponent<Button> ().onClick.RemoveAllListeners ();
			GameObject.Find ("btn_LeaveGame").GetComponent<Button> ().onClick.AddListener (NetworkManager.singleton.StopHost);
		}
	}
	public void LoadMenu(){
		Application.LoadLevel ("Main");
	}

	public void StartSinglePlayer(){
		//set to singlePlayer
		singlePlayer = true;

		Application.LoadLevel ("NetworkLobby");

		GameObject player = Instantiate (playerPrefab, transform.position, transform.rotation) as GameObject;
		NetworkServer.Spawn (player);
	}

}
