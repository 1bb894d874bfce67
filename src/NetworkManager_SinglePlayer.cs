/*
 * Starts a host as soon as the component wakes, so a solo game runs on a local server with no menu
 * step. When a player is requested, OnServerAddPlayer creates the player prefab at the origin and
 * registers it as that connection's player object. StartupHost, JoinGame and OnStartHost only log
 * or clear the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NetworkManager_SinglePlayer : NetworkManager
{
    public static bool singlePlayer = false;

    public void Awake(){
        NetworkTransport.Init ();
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
        // Binds the new object to the connection under the given controller id, so that client
        // owns and controls it.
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
