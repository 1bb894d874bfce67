/*
 * Polls matchmaking for open matches named "Challenge" and shows an accept and decline prompt
 * while one exists. Start resets two PlayerPrefs flags and schedules CheckForGames 20 seconds
 * after start, then every 60 seconds. Declining, or letting the prompt time out after 12 seconds,
 * sets DecliningChallenges, and from then on each poll does nothing. Accepting lists matches
 * again, stops the client and host, restarts the network transport, and reloads the Main scene,
 * with PlayerPrefs flags carrying state across the load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using System;

class ChallengeManager : NetworkLobbyManager
{
    public Text txt_Challenge;
    public Button btn_Accept;
    public Button btn_Decline;

    // Awake is called when the script instance is loaded
    public void Awake()
    {
        NetworkTransport.Init();
    }

    // Start is called before the first frame update
    public void Start()
    {
        NetworkManager.singleton.StartMatchMaker();
        PlayerPrefs.SetInt("DecliningChallenges", 0);
        PlayerPrefs.SetInt("AcceptingAChallenge", 0);

        InvokeRepeating("CheckForGames", 20, 60);
    }

    // Update is called once per frame
    public void Update()
    {
        
    }


    public void CheckForGames()
    {

        // ChallengeModeOn counts as on when the key was never saved.
        if (PlayerPrefs.GetInt("ChallengeModeOn", 1) == 1 && PlayerPrefs.GetInt("DecliningChallenges", 0) == 0)
        {
            // Requests only the first page of up to two results, filtered by the name "Challenge",
            // with private matches excluded.
            NetworkManager.singleton.matchMaker.ListMatches(0, 2, "Challenge", true, 0, 0, OnMatchList);
        }

     

    }


    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        Debug.Log("@OnMatchList" + matches?.Count);
      
        if (success && matches.Count > 0)
        {


            txt_Challenge.gameObject.SetActive(true);
            btn_Accept.gameObject.SetActive(true);
            btn_Decline.gameObject.SetActive(true);

            // If the player has not started accepting by then, the timeout hides the prompt and
            // stops further polling.
            Invoke("HideChallenge", 12);
        }
        else
        {
            // No challenge open yet: the prompt is hidden, and the next poll looks again.
            txt_Challenge.gameObject.SetActive(false);
            btn_Accept.gameObject.SetActive(false);
            btn_Decline.gameObject.SetActive(false);
        }

    }

    public void AcceptChallenge()
    {
        NetworkManager.singleton.matchMaker.ListMatches(0, 4, "Challenge", true, 0, 0, OnGameFound);
    }

    public void OnGameFound(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        Debug.Log("@OnGameFound" + matches?.Count);
   
        if (success && matches.Count > 0)
        {


            // Client, host and transport are all torn down before the new scene loads, and the 0.2
            // second Invoke delay moves the load out of this callback.
            StopClient();
            StopHost();
            NetworkTransport.Shutdown();
            NetworkTransport.Init();

            PlayerPrefs.SetInt("AcceptingAChallenge", 1);
            Invoke("GoToLobby", 0.2f);
        }


    }

    public void GoToLobby()
    {


        PlayerPrefs.SetInt("RouteToLobby", 1);
        SceneManager.LoadScene("Main");
    }


    public void DeclineChallenge()
    {
        // CheckForGames checks this flag, so after a decline no further listing happens until
        // Start resets it to 0.
        PlayerPrefs.SetInt("DecliningChallenges", 1);
        txt_Challenge.gameObject.SetActive(false);
        btn_Accept.gameObject.SetActive(false);
        btn_Decline.gameObject.SetActive(false);
    }

    public void HideChallenge()
    {

        // Once accepting has begun, the timeout leaves the prompt and polling untouched.
        if (PlayerPrefs.GetInt("AcceptingAChallenge") != 1)
        {
            PlayerPrefs.SetInt("DecliningChallenges", 1);
            txt_Challenge.gameObject.SetActive(false);
            btn_Accept.gameObject.SetActive(false);
            btn_Decline.gameObject.SetActive(false);
        }
        
    }



}
