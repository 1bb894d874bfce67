/*
 * Hosts a local game straight from Awake for the endless-waves mode. Each server request to add a
 * player instantiates the player prefab at the origin and attaches it to the requesting
 * connection. The other methods only log, clear the static flag or write address and port to the
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetworkManager_SinglePlayerEndlessWaves : NetworkManager
{
	public static bool singlePlayer = false;

	public void Awake(){
		NetworkTransport.Init ();
		// Transport is initialised first, in the same Awake, before the host starts.
		GetComponent<NetworkManager> ().StartHost ();
	}

	public void StartupHost(){
		NetworkManager manager = GetComponent<NetworkManager> ();
		//set to Multiplayer mode
		singlePlayer = false;

		JoinGame ();
	}

	public void JoinGame(){
		NetworkManager manager = GetComponent<NetworkManager> ();
		Debug.Log ("JoinGame");
	}

	void OnClientAddPlayer(NetworkMessage netMsg){
		Debug.Log ("Spawning player...");
	}

	public override void OnServerAddPlayer (NetworkConnection conn, short playerControllerId) {
		var player = (GameObject)GameObject.Instantiate (playerPrefab, Vector3.zero, Quaternion.identity);
		NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);

	}

	void setIPAddress(){
		string ipAddress = GameObject.Find ("txt_IPAddress").transform.Find ("Text").GetComponent<Text>().text;
		NetworkManager.singleton.networkAddress = ipAddress;
	}
	void setPort(){
		NetworkManager.singleton.networkPort = 7777;
	}


	public void OnStartHost()
	{
		Debug.Log ("onStartHost");
	}

}
