/*
 * Runs a single-player match. Start spawns the local player spawner with 2000 credits and records
 * the start time. Update polls each frame to hand the AI component to a spawner, to count the game
 * after its first minute, and to report kill achievements. The kill counters are public fields
 * that this class only reads, in Update, calculateScore and the end-of-match logs.
 * logSinglePlayerWin and logSinglePlayerLoss share one ended flag, so whichever runs first writes
 * the persisted stats and stops the enemy AI, while the remaining methods drive the leave button
 * and the return to the main menu.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class SinglePlayerScenario : NetworkBehaviour {

	/// <summary>
	/// Start instantiates its playerPrefab, and MainMenu stops its client and host.
	/// </summary>
	public NetworkManager_SinglePlayer currentNetworkManager;


	//////////////////////////////
	//		LEADERBOARD IDS		//
	//////////////////////////////
	public string achievementID_meatGrinder1 = "ACHIEVEMENT_ID_MEAT_GRINDER_1";
	public string achievementID_meatGrinder2 = "ACHIEVEMENT_ID_MEAT_GRINDER_2";
	public string achievmentID_rushMaster = "ACHIEVEMENT_ID_RUSH_MASTER";
	/// <summary>
	/// Leaderboard ID that logSinglePlayerWin passes to Social.ReportScore.
	/// </summary>
	public string leaderBoard = string.Empty;


	/// <summary>
	/// Set once Update has attached EnemySpawnerAI, so the AI setup runs only once.
	/// </summary>
	protected bool loaded_enemy;
	/// <summary>
	/// Guards the one-time increment of SinglePlayerGameCount, which Update and logSinglePlayerLoss
	/// share.
	/// </summary>
	protected bool scenario_firstMinutePassed;
	/// <summary>
	/// Set by whichever of logSinglePlayerWin or logSinglePlayerLoss runs first; later calls only
	/// hide the spawner GUIs.
	/// </summary>
	protected bool scenario_singlePlayerGameEnded;

	//High score stats
	public DateTime startTime;
	public int credits;
	public int soldiersSummoned;
	public int soldiersKilled;
	/// <summary>
	/// Drives the 50- and 100-kill achievements and the numerator of the score multiplier;
	/// soldiersKilled adds only to its denominator.
	/// </summary>
	public int enemySoldiersKilled;
	public int friendlyStructuresBuilt;

	/// <summary>
	/// Set inside the ReportProgress callbacks, whatever success they report.
	/// </summary>
	public bool meatGrinder1AchievementSent;
	public bool meatGrinder2AchievementSent;

	// Use this for initialization
	void Start () {
		//Initialize network factions
		GameObject newPlayerObject = (GameObject) Instantiate(currentNetworkManager.playerPrefab,new Vector3(0,0,0),new Quaternion(0,0,0,0));  
        // Spawned on the server so clients get the object; its Spawner fields are then set on this
        // instance.
        NetworkServer.Spawn(newPlayerObject);
		newPlayerObject.GetComponent<Spawner>().faction = 1;
		newPlayerObject.GetComponent<Spawner>().AI = false;
		newPlayerObject.GetComponent<Spawner>().credits = 2000;

		// Wall-clock base for the minutes in calculateScore and the 40-minute rush check, unlike
		// the level time that Update uses.
		startTime = DateTime.Now;
	}

	// Update is called once per frame
	void Update () {
	
		// Polled every frame until it succeeds: setup runs only when exactly two Spawner objects
		// exist, and each faction-1 spawner among them is switched to AI and given an
		// EnemySpawnerAI.
		if(!loaded_enemy)
		{
			//Setup AI
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawners.Length == 2)
			{
				foreach(Spawner spawner in spawners)
				{
					if(spawner.faction == 1)
					{
						spawner.AI = true;
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						loaded_enemy = true;
						
					}
				}
			}
		}
	
		if(!scenario_firstMinutePassed)
		{
			if(Time.timeSinceLevelLoad > 60)
			{
				//First minute has passed. Count this game
				scenario_firstMinutePassed = true;
				PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			}
		}

		// The flag is set in the callback whether or not the report succeeded, so a failed report
		// is not tried again once the callback has run.
		if(!meatGrinder1AchievementSent && enemySoldiersKilled >= 50){
			Social.ReportProgress(achievementID_meatGrinder1, 100.0f, delegate (bool success) {
				meatGrinder1AchievementSent = true;
			});
		}

		if(!meatGrinder2AchievementSent && enemySoldiersKilled >= 100){
			Social.ReportProgress(achievementID_meatGrinder2, 100.0f, delegate (bool success) {
				meatGrinder2AchievementSent = true;
			});
		}
	}


	/// <summary>
	/// Ends the match as a win; the shared scenario_singlePlayerGameEnded flag makes the stats, the
	/// score and the AI shutdown happen only once, whether win or loss is logged first.
	/// </summary>
	public virtual void logSinglePlayerWin()
	{

		//Hide gamemenus
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		// Every call hides each spawner's GUI, even after the match has already ended.
		foreach(Spawner _spawner in spawners)
		{
			_spawner.hideGUI();
		}


		if(!scenario_singlePlayerGameEnded)
		{
			//Game has ended. Log
			scenario_singlePlayerGameEnded = true;
			// The win count and the running total of enemy kills persist in PlayerPrefs across
			// sessions.
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
			PlayerPrefs.SetInt("enemySoldiersKilled", PlayerPrefs.GetInt("enemySoldiersKilled") + enemySoldiersKilled);


			//Score calculation
			Text txt_TT = GameObject.Find("txt_TT").GetComponent<Text>();
			
			// calculateScore goes negative when the match runs long; negatives are clamped to 0,
			// which takes the branch without the leaderboard below.
			float finalScore = calculateScore();
			if(finalScore < 0) finalScore = 0;

			if(finalScore > 0)
			{
				
				// High scores are keyed by level index and stored as the score times 1000; a score
				// of 10 stores 10000 if that beats the stored value.
				if(PlayerPrefs.GetInt("SPLevel" + Application.loadedLevel + "HighestScore") < Mathf.RoundToInt(finalScore * 1000))
				{
					PlayerPrefs.SetInt("SPLevel" + Application.loadedLevel + "HighestScore", Mathf.RoundToInt(finalScore * 1000));
				}

				// finalScore is already a whole number from calculateScore, so this shown value
				// matches the reported one.
				txt_TT.text = "Sending your score (" + finalScore*1000 + ") to the leaderboard.";

				// The callback captures txt_TT and finalScore from this call and sets the victory
				// and status texts according to success.
				Social.ReportScore(Mathf.RoundToInt(finalScore*1000), leaderBoard, (bool success) => {
					
					if(success)
					{
						GameObject txtFind =  GameObject.Find("txt_Victory");
						Text txt_Finish = txtFind.GetComponent<Text>();
						txt_Finish.text = "Red Victory!!!\nScore: " + Mathf.RoundToInt(finalScore * 1000)+ "!";
						
						txt_TT.text = "Sent to leaderboard.";


					} else {
						GameObject txtFind =  GameObject.Find("txt_Victory");
						Text txt_Finish = txtFind.GetComponent<Text>();
						txt_Finish.text = "Red Victory\nScore: " + Mathf.RoundToInt(finalScore * 1000) ;
						
						txt_TT.text = "Unable to send to leaderboard.";
					}


					//Was run quick enough for achievement?
					if(DateTime.Now.Subtract(startTime).TotalSeconds < 40*60)
					{
						Social.ReportProgress(achievmentID_rushMaster, 100.0f, delegate (bool achievementSuccess) {
						});
					}
					
				});



			} else {
				// A zero score shows a victory text without contacting the leaderboard.
				GameObject txtFind =  GameObject.Find("txt_Victory");
				Text txt_Finish = txtFind.GetComponent<Text>();
				txt_Finish.text = "Victory!\nScore: " + Mathf.RoundToInt(finalScore * 1000) +"?";
			}


			//Shutdown Enemy AI
			EnemySpawnerAI eAI = FindObjectOfType<EnemySpawnerAI>();
			if(eAI != null)
			{
				eAI.activeAI = false;
			}

			EnemySpawnerEndlessWavesAI eEWAI = FindObjectOfType<EnemySpawnerEndlessWavesAI>();
			if(eEWAI != null)
			{
				eEWAI.activeAI = false;
			}

		}
	}

	public virtual void logSinglePlayerLoss()
	{
		//Hide gamemenus
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner _spawner in spawners)
		{
			_spawner.hideGUI();
		}

		if(!scenario_singlePlayerGameEnded)
		{
			//Game has ended. Log
			scenario_singlePlayerGameEnded = true;

			// A loss persists only the kill total; no loss counter is written.
			PlayerPrefs.SetInt("enemySoldiersKilled", PlayerPrefs.GetInt("enemySoldiersKilled") + enemySoldiersKilled);

			// A game that its first minute has not counted yet is counted here, once.
			if(!scenario_firstMinutePassed)
			{
				scenario_firstMinutePassed = true;
				PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			}

			GameObject txtFind =  GameObject.Find("txt_Victory");
			Text txt_Finish = txtFind.GetComponent<Text>();
			txt_Finish.text = "Blue Victory";
			// Only the loss path recolours the text outline.
			txt_Finish.GetComponent<Outline>().effectColor = new Color(0,0,255,255);
	
			//Shutdown Enemy AI
			if(FindObjectOfType<EnemySpawnerAI>() != null)
			{
				EnemySpawnerAI eAI = FindObjectOfType<EnemySpawnerAI>();
				eAI.activeAI = false;
			}
			if(FindObjectOfType<EnemySpawnerEndlessWavesAI>() != null)
			{
				EnemySpawnerEndlessWavesAI eEWAI = FindObjectOfType<EnemySpawnerEndlessWavesAI>();
				eEWAI.activeAI = false;
			}
		}
	}

	public float calculateScore()
	{
		//Score = (time left + base health left) * percentage of units alive
		float thescore = 0;

		// Time points use whole minutes since startTime, so fractions of a minute are dropped.
		TimeSpan difference = DateTime.Now.Subtract(startTime);

		// All the minutes the game took, whole hours included.
		int minutes = (int)difference.TotalMinutes;
		int playerCredits = 0;
		int snowmenAndForts = 0;
		int creditThousands = 0;
		int basePoints = 0;


		// pointsPerMinute starts at 1 and steps by one whenever the loop reaches a multiple of 3.
		// A 12-minute game visits minutes 15, 14, 13 and 12, adding 2, 2, 2 and 3 for 9. A
		// 20-minute game visits 15 to 19, adding 0, 0, 0, -1 and -1 for -2.
		int pointsPerMinute = 1;
		int pointsForTime = 0;

		//Points for remaining base and time.
		if(minutes > 15)
		{
			//Negative points. -1 to this unit per three minutes of extended time
			for(int minute = 15; minute < minutes; minute++)
			{
				// The step already fires on minute 15 itself, so extra time begins at 0 points per
				// minute.
				if(minute % 3 ==0)
				{
					pointsPerMinute--;
				}

				pointsForTime += pointsPerMinute;
			}
		} else {

			//Bonus points. +1 to this unit per three minutes remaining
			for(int minute = 15; minutes <= minute; minute--)
			{
				// The loop includes both 15 and the played minute, so a 15-minute game still earns
				// 2 points and a 0-minute game runs 16 times.
				if(minute %3  == 0)
				{
					pointsPerMinute++;
				}
				
				pointsForTime += pointsPerMinute;
			}
		}
			
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach(Spawner _spawner in spawners)
		{
			// Base points come from the faction-0 spawner's current forts and snowmen; with
			// several such spawners the last one found counts, and with none the count stays 0.
			if(_spawner.faction == 0) 
			{
				playerCredits = _spawner.credits;
				snowmenAndForts = _spawner.spawnedSnowForts.Count + _spawner.spawnedSnowmen.Count;
			}
		}

		//Base Health Points		
		basePoints = snowmenAndForts*2; 
		
		creditThousands = Mathf.RoundToInt(playerCredits/1000);
		
		// The score is (time points + base points) scaled by (enemy kills + 1) / (all kills + 1);
		// for example 9 time points, 3 structures worth 6 points, 9 enemy kills and 5 own losses
		// give 15 × 10/15 = 10.
		thescore = (pointsForTime+basePoints) * ((enemySoldiersKilled+1f)/(soldiersKilled+enemySoldiersKilled+1f));

		// Returned as a whole number, which logSinglePlayerWin multiplies by 1000.
		float finalScore = Mathf.RoundToInt(thescore);
	

		return finalScore;
	}


	/// <summary>
	/// Shows the leave button's label and turns its icon.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject leaveBtn = GameObject.Find("btn_LeaveGame");
		Text txt_btn = leaveBtn.GetComponentInChildren<Text>();
		txt_btn.enabled = true;
		
		GameObject leaveBtnImage =  leaveBtn.transform.Find("Image").gameObject;
		// The icon turns to 180 degrees here, and back to 90 in MainMenuOut.
		leaveBtnImage.GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);

	}
	/// <summary>
	/// Hides the label again and turns the icon back.
	/// </summary>
	public void MainMenuOut()
	{
		GameObject leaveBtn = GameObject.Find("btn_LeaveGame");
		Text txt_btn = leaveBtn.GetComponentInChildren<Text>();
		txt_btn.enabled = false;
		
		GameObject leaveBtnImage =  leaveBtn.transform.Find("Image").gameObject;
		leaveBtnImage.GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
	}
	/// <summary>
	/// Stops the client and the host, then shuts down and reinitialises the low-level transport
	/// before loading the Main scene.
	/// </summary>
	public void MainMenu()
	{
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		
		Application.LoadLevel("Main");
		
	}

}
