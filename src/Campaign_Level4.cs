/*
 * Runs a scripted single-player level as a step sequence driven by currentStep. Start spawns a
 * second Spawner through the network manager, and each Update first sorts the scene's Spawners
 * into an AI side (faction 1) and a player side (faction 0). Once the AI spawner reports setup
 * complete, Update calls the method matching currentStep: step0 and step1 build the enemy camp and
 * prepare the player's soldier, steps 2 to 5 drive camera and dialog, and step6 brings back the
 * hidden buttons. A win check in Update grants a prize and records a star rating in PlayerPrefs.
 * Update forces the tooltip preference off every frame, and OnDestroy restores the value that
 * Start saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Campaign_Level4 : SinglePlayerScenario {
	/// <summary>
	/// aiInitialized turns true once the faction 1 Spawner has its EnemySpawnerAI, which ends the
	/// search in Update; gameCounted and winCounted each guard a PlayerPrefs increment so it
	/// happens once.
	/// </summary>
	private bool aiInitialized, gameCounted, winCounted;

	public Spawner AISpawner;
	public Spawner playerSpawner;

	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue;

	public GameObject pnl_CampaignDialogRed;
	public Text txt_CampaignDialogRed;

	public Button btn_ContinueBlue;
	public GameObject pnl_CampaignDialogBlue;
	public Text txt_CampaignDialogBlue;

	public GameObject exclamationMark;

	/// <summary>
	/// Selects which stepN method Update calls. It also gates three other parts of Update: button
	/// hiding (below 4), fort interface hiding (2 to 5) and the win check (above 3).
	/// </summary>
	public int currentStep = 0;

	public CameraControl camera_Main;
	/// <summary>
	/// Holds the player's showToolTips value from Start, because Update overwrites the preference
	/// with 0 on every frame.
	/// </summary>
	int prevToolTipSetting;

	public float levelStartTime;
	/// <summary>
	/// netIds of the player's first soldier and the enemy's first fort, both recorded in step1.
	/// </summary>
	NetworkInstanceId primaryBuilderInstanceID;
	NetworkInstanceId primaryFortInstanceID;

	/// <summary>
	/// A value of -1 means step4 has not started its timer; step4's first call sets it to
	/// Time.time.
	/// </summary>
	public float currentStepStartTime = -1;
	public string achievementID = string.Empty;

	/// <summary>
	/// The win check indexes 0 to 2 and reads an Image on each entry's first child, so at least
	/// three entries with such a child are needed.
	/// </summary>
	public GameObject[] stars;
	public float secureStartTime = -1;

	public GameObject godRays;
	public GameObject perfectShovel;

	/// <summary>
	/// The win condition stays true on every frame after it is first met, so this flag keeps the
	/// prize roll to a single run.
	/// </summary>
	public bool prizeClaimed = false;
	// Use this for initialization
	void Start () {
		// The network manager's player prefab is spawned on the server and then set to faction 1
		// with 2000 credits. Update later picks it out by that faction and sets AI to true there.
		GameObject aiSpawnerObject = Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
		NetworkServer.Spawn(aiSpawnerObject);
		aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
		aiSpawnerObject.GetComponent<Spawner>().AI = false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;

		// Read here, before Update starts forcing the preference to 0.
		prevToolTipSetting = PlayerPrefs.GetInt ("showToolTips");
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();
		// Starting point for the win timing: a win less than 360 seconds after this moment rates
		// 3, a later one rates 2.
		levelStartTime = Time.time;

		// Setting both the minimum and the current size to 4 opens the level on a close view;
		// step1 widens the camera to size 9.
		camera_Main.orthographicSizeMin = 4;
		camera_Main.GetComponent<Camera>().orthographicSize = 4;
	}


	void showContinueButton() {
	}
	void hideContinueButton() {
	}



	// Update is called once per frame
	void Update () {
		// Retries each frame until exactly two Spawners exist. The faction 1 one gets
		// EnemySpawnerAI with activeAI and allowCatapults set to false. The other one gets
		// ignoreInitialCameraPosition set.
		if(!aiInitialized) { //establish which spawner is player and which is AI
			Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(allSpawners.Length == 2) {
				foreach(Spawner spawn in allSpawners) {
					if(spawn.faction == 1) {
						spawn.AI= true;
						spawn.gameObject.AddComponent<EnemySpawnerAI>();
						aiInitialized = true;
						spawn.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
						spawn.GetComponent<EnemySpawnerAI>().allowCatapults = false;

					}
					
					else {
						spawn.ignoreInitialCameraPosition = true;
					}
				}
			}
		}
		// If several faction 0 Spawners exist, the last one in the search result is kept. The
		// field stays null, and the search runs again, while none exists.
		if(playerSpawner == null) {
			Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner spawn in allSpawners) {
				if(spawn.faction == 0) {
					playerSpawner = spawn;
				}
			}
		}
		//Time Played condition
		if (!gameCounted && Time.timeSinceLevelLoad > 60) {
			gameCounted = true;
			// Counts one played game after 60 seconds since level load, once per level.
			PlayerPrefs.SetInt("SinglePlayerGameCount",PlayerPrefs.GetInt("SinglePlayerGameCount")+1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}
		// Written every frame, so the preference stays 0 for the whole level until OnDestroy
		// restores it.
		PlayerPrefs.SetInt ("showToolTips", 0);

		// No step runs until the AI spawner is set up, so step0 can read its first fort.
		if(AISpawner.setupComplete) {
			// During steps 0 to 3 the build and ability buttons are pushed to y 10000, z -10000
			// every frame. At steps 4 and 5 they stay where they were left, and step6 moves them
			// back to y 10, z 0.
			if(currentStep < 4) {
				

				// Only btn_Barrier is null-checked here, so every other named button must exist in
				// the scene when this runs.
				string target = "btn_Hurler";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
				target = "btn_Defender";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
				target = "btn_Builder";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
				target = "btn_Catapult";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
				target = "btn_Snowfort";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_Barrier";
				if(GameObject.Find(target) != null) {
					GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
				}

				target = "btn_Snowman";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_RequestMedic";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_RequestTransport";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_PiercingCold";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_FlashFreeze";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

				target = "btn_EmergencyFieldPromotion";
				GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);


			}

			if(currentStep > 1 && currentStep <= 5) {
				//hide snow fort controls
				SnowFort currentFort = (SnowFort)AISpawner.spawnedSnowForts[0];
				currentFort.hideInterface();

			}

			// These are separate ifs, not else-ifs. A step that increments currentStep therefore
			// has the next step called in the same frame: step0 leads straight into step1, and a
			// successful step1 leads into step2.
			if(currentStep == 0) {
				step0();
			}
			if(currentStep == 1) {
				step1();
			}
			if(currentStep == 2) {
				step2();
			}
			if(currentStep == 3) {
				step3();
			}
			if(currentStep == 4) {
				step4();
			}
			if(currentStep == 5) {
				step5();
			}
			if(currentStep == 6) {
				step6();
			}
			if(currentStep == 7) {
				step7();
			}
			if(currentStep == 8) {
				step8();
			}
			if(currentStep == 9) {
				step9();
			}
			if(currentStep == 10) {
				step10();
			}
			if(currentStep == 11) {
				step11();
			}
			if(currentStep == 12) {
				step12();
			}
			if(currentStep == 13) {
				step13();
			}
			if(currentStep == 14) {
				step14();
			}
			if(currentStep == 15) {
				step15();
			}
			if(currentStep == 16) {
				step16();
			}
			//check for scenario win
			if(currentStep > 3 && AISpawner.spawnedSnowForts.Count <= 1) {
				// The win is reached after step 3 once the AI spawner has at most one fort left.
				// Any remaining fort is handed to faction 0, and this block repeats on every later
				// frame.
				foreach(SnowFort sf in AISpawner.spawnedSnowForts) {
					sf.setFaction(0);
					
				}

				if(!prizeClaimed) {
					prizeClaimed = true;

					// The InitialUltimateShovel key is written only when it is absent.
					if(!PlayerPrefs.HasKey("InitialUltimateShovel")) {
						PlayerPrefs.SetInt("InitialUltimateShovel",1);
					}


					// A stored value of 200 or more is left unchanged. Below 200, a roll above
					// 0.98 (roughly a 2% chance) sets it to 200, and any other roll sets it to 2.
					if(PlayerPrefs.GetInt("UltimateShovel") < 200) {
						if(UnityEngine.Random.Range(0.0f, 1.0f) > 0.98f) {
							PlayerPrefs.SetInt("UltimateShovel", 200);
						}
						else {
							PlayerPrefs.SetInt("UltimateShovel",2);
						}
					}
				}

				// A stored rating of 3 is never lowered. For example, a stored 2 and a win at 300
				// seconds give 3, while a win at 400 seconds writes 2.
				if(PlayerPrefs.GetInt("Campaign_Level4") != 3) {
					if(Time.time - levelStartTime < 360) {
						PlayerPrefs.SetInt("Campaign_Level4",3);
					}
					else {
						PlayerPrefs.SetInt("Campaign_Level4",2);
					}
				}
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);

				// The displayed stars reflect only this run's time, not the stored rating: the
				// third star's image is enabled only for a win under 360 seconds.
				if(Time.time - levelStartTime < 360) {
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
				}
				else {
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	public SnowFort primarySnowfort;

	/// <summary>
	/// Runs once, as it increments currentStep. It moves the enemy's first fort 50 units right of
	/// the AI spawner and puts the player spawner at x -42 and its fort at -35 with the first slot
	/// open. It then locks camera input, requests one soldier of type 1 and sets energy to 100.
	/// Finally it places four more enemy forts at x -10, 5, 15 and 25.
	/// </summary>
	public void step0() {

		SnowFort enemyFort = (SnowFort)AISpawner.spawnedSnowForts[0];
		enemyFort.NetworkcurrentPosition = new Vector3(AISpawner.transform.position.x + 50, AISpawner.transform.position.y, AISpawner.transform.position.z);
		
		playerSpawner.NetworkcurrentPosition = new Vector3(-42.0f, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
		SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
		playerFort.NetworkcurrentPosition = new Vector3(-35.0f, playerFort.transform.position.y, playerFort.transform.position.z);
		playerFort.slots[0].Networkclosed = false;
	
		pnl_CampaignDialogRed.SetActive(false);
		
		camera_Main.inputEnabled = false;

		playerSpawner.NetworkcurrentPosition = new Vector3(-42.0f, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
		playerSpawner.CallCmd_SpawnSoldier(1);

		camera_Main.movetoXPosition (-35, Time.time, 0.0f);

		playerSpawner.NetworkcurrentEnergy = 100;


		// Placed before fort creation, so step1 is called in this same frame. step1 waits until
		// the AI spawner lists all five forts.
		currentStep++;

		GameObject tempFort = Instantiate(AISpawner.fortPrefab, new Vector3(-10.0f, -0.5f, -10.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;

		SnowFort fort = tempFort.GetComponent<SnowFort>();
		// Each of the four forts follows the same order: instantiate from fortPrefab, take the AI
		// faction, become currentSelection with placing set, get its position, then
		// placeFort(true).
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = tempFort;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(-10.0f, -0.5f, -10.0f);

		AISpawner.placeFort(true);

		GameObject tempFort2 = Instantiate(AISpawner.fortPrefab, new Vector3(5.0f, -0.5f, -10.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
			
		SnowFort fort2 = tempFort2.GetComponent<SnowFort>();
		fort2.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = tempFort2;
		AISpawner.placing = true;
		fort2.NetworkcurrentPosition = new Vector3(5.0f, -0.5f, -10.0f);

		AISpawner.placeFort(true);


		GameObject tempFort3 = Instantiate(AISpawner.fortPrefab, new Vector3(15.0f, -0.5f, -10.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
		SnowFort fort3 = tempFort3.GetComponent<SnowFort>();
		fort3.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = tempFort3;
		AISpawner.placing = true;
		fort3.NetworkcurrentPosition = new Vector3(15.0f, -0.5f, -10.0f);

		AISpawner.placeFort(true);

		GameObject tempFort4 = Instantiate(AISpawner.fortPrefab, new Vector3(25.0f, -0.5f, -10.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
		SnowFort fort4 = tempFort4.GetComponent<SnowFort>();
		fort4.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = tempFort4;
		AISpawner.placing = true;
		fort4.NetworkcurrentPosition = new Vector3(25.0f, -0.5f, -10.0f);

		AISpawner.placeFort(true);

	}

	/// <summary>
	/// Each frame, once the player's soldier from step0 exists, the soldier's stats are set: walk
	/// force 1.2, level 4, throwing power 1.33, max health 4 and full health. The AI spawner's
	/// audio is also muted. These settings repeat every frame until the army setup below runs and
	/// advances the step.
	/// </summary>
	public void step1() {
		if(playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier sol = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = sol.netId;
			sol.transform.position = new Vector3(-40, sol.currentPosition.y, sol.currentPosition.z);

			sol.NetworkwalkForce = (1.0f * 1.2f);
			sol.Networklevel = 4;
			sol.NetworkthrowingPower = 1.33f;
			sol.NetworkmaxHealth = 4;
			sol.Networkhealth = sol.maxHealth;

			AISpawner.GetComponent<AudioSource>().volume = 0;
		
			//bring the AI army to life
			Spawner sp = AISpawner;
			sp.Networkcredits = 20000;
			// Needs the faction 1 spawner to hold exactly five forts, its first plus the four from
			// step0; otherwise the whole step runs again next frame.
			if(sp.faction == 1 && sp.spawnedSnowForts.Count == 5) {
				Soldier sol2 = (Soldier)playerSpawner.spawnedSoldiers[0];
				primaryBuilderInstanceID = sol2.netId;

				SnowFort sf = (SnowFort)sp.spawnedSnowForts[0];
				primaryFortInstanceID = sf.netId;

				// The snowman is created at x -10 but given x -20 and the spawner's y before
				// placeSnowman(true) places it, using the same selection setup as the forts.
				GameObject tempSnowman = Instantiate(sp.snowmanPrefab, new Vector3(-10f, -0.5f, -10.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
				Snowman snowman = tempSnowman.GetComponent<Snowman>();
				snowman.Networkfaction = sp.faction;
				sp.currentSelection = tempSnowman;
				sp.placing = true;

				snowman.NetworkcurrentPosition = new Vector3(-20, sp.transform.position.y, -10.0f);

				sp.placeSnowman(true);

				// Twenty soldiers alternate between types 2 and 0. The placement below reads
				// spawnedSoldiers 0 to 19 and slots 0 to 3 of all five forts, so the list needs at
				// least twenty entries and each fort four slots.
				sp.spawnSoldier(2);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				sp.spawnSoldier(2);
				sp.spawnSoldier(0);
				bool foundFort = false;
				// Every enemy fort is raised to level 3, and its blocks are set active, placed,
				// built and at full health. updateFortToLevel is called after the block changes,
				// and then all slots are opened.
				foreach(SnowFort sFort in sp.spawnedSnowForts) {
					sp.Networkcredits = 20000;
					foundFort = true;
					sFort.Networklevel = 3;
					foreach(SnowBlock snowBlock in sFort.blocks) {
						snowBlock.Networkactive = true;
						snowBlock.Networkplaced = true;
						snowBlock.Networkbuilt = true;
						snowBlock.Networkhealth = snowBlock.maxHealth;
					}
					sFort.updateFortToLevel();
					foreach(SnowFortSlot sfs in sFort.slots) {
						sfs.Networkactive = true;
						sfs.Networkclosed = false;
					}

				}
				// Soldiers 0 to 3 go to fort 1 and soldiers 4 to 19 go four per fort to forts 0,
				// 2, 3 and 4. Each one is offset 1 to 2 units right of its slot.
				Soldier sol1 = (Soldier)sp.spawnedSoldiers[0];
				SnowFort sFort1 = (SnowFort)sp.spawnedSnowForts[1];
				SnowFortSlot theSlot1 = sFort1.slots[0];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.0f, 1.0f, sol1.currentPosition.y);
					

				sol1 = (Soldier)sp.spawnedSoldiers[1];
				sFort1 = (SnowFort)sp.spawnedSnowForts[1];
				theSlot1 = sFort1.slots[1];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 2.0f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[2];
				sFort1 = (SnowFort)sp.spawnedSnowForts[1];
				theSlot1 = sFort1.slots[2];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 2.0f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[3];
				sFort1 = (SnowFort)sp.spawnedSnowForts[1];
				theSlot1 = sFort1.slots[3];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 2.0f, 1.0f, sol1.currentPosition.y);
		
				sol1 = (Soldier)sp.spawnedSoldiers[4];
				sFort1 = (SnowFort)sp.spawnedSnowForts[0];
				theSlot1 = sFort1.slots[0];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[5];
				sFort1 = (SnowFort)sp.spawnedSnowForts[0];
				theSlot1 = sFort1.slots[1];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[6];
				sFort1 = (SnowFort)sp.spawnedSnowForts[0];
				theSlot1 = sFort1.slots[2];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[7];
				sFort1 = (SnowFort)sp.spawnedSnowForts[0];
				theSlot1 = sFort1.slots[3];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[8];
				sFort1 = (SnowFort)sp.spawnedSnowForts[2];
				theSlot1 = sFort1.slots[0];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[9];
				sFort1 = (SnowFort)sp.spawnedSnowForts[2];
				theSlot1 = sFort1.slots[1];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[10];
				sFort1 = (SnowFort)sp.spawnedSnowForts[2];
				theSlot1 = sFort1.slots[2];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[11];
				sFort1 = (SnowFort)sp.spawnedSnowForts[2];
				theSlot1 = sFort1.slots[3];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[12];
				sFort1 = (SnowFort)sp.spawnedSnowForts[3];
				theSlot1 = sFort1.slots[0];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[13];
				sFort1 = (SnowFort)sp.spawnedSnowForts[3];
				theSlot1 = sFort1.slots[1];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[14];
				sFort1 = (SnowFort)sp.spawnedSnowForts[3];
				theSlot1 = sFort1.slots[2];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[15];
				sFort1 = (SnowFort)sp.spawnedSnowForts[3];
				theSlot1 = sFort1.slots[3];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[16];
				sFort1 = (SnowFort)sp.spawnedSnowForts[4];
				theSlot1 = sFort1.slots[0];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[17];
				sFort1 = (SnowFort)sp.spawnedSnowForts[4];
				theSlot1 = sFort1.slots[1];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[18];
				sFort1 = (SnowFort)sp.spawnedSnowForts[4];
				theSlot1 = sFort1.slots[2];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				sol1 = (Soldier)sp.spawnedSoldiers[19];
				sFort1 = (SnowFort)sp.spawnedSnowForts[4];
				theSlot1 = sFort1.slots[3];
				sol1.transform.position = new Vector3(theSlot1.transform.position.x + 1.5f, 1.0f, sol1.currentPosition.y);

				

				// Opens the player fort's second slot, adding to the first slot opened in step0.
				SnowFort available_fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				available_fort.slots[1].Networkclosed = false;
		
		
				// After the increment, step2 also runs this frame. The camera widens to size 9 and
				// moves to its current minX.
				currentStep++;
				Builder b= ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
				camera_Main.GetComponent<Camera>().orthographicSize = 9;
				camera_Main.movetoXPosition(camera_Main.minX, Time.time, 0.0f);		
			}
		}
	}

	/// <summary>
	/// The camera follows 6 units ahead of the player's soldier. Once the soldier passes x -39, the
	/// camera's left limit becomes -35, the player spawner moves to -43 and the first red dialog
	/// appears. The step then advances, so step3 runs in the same frame.
	/// </summary>
	public void step2() {

		if(playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier sol = (Soldier)playerSpawner.spawnedSoldiers[0];

			camera_Main.movetoXPosition (sol.currentPosition.x+6.0f, Time.time, 0.0f);

			if(sol.currentPosition.x > -39.0f) {//let the player get a bit closer than the first snowfort before showing the Relic
				camera_Main.minX = -35;

				playerSpawner.NetworkcurrentPosition = new Vector3(-43, playerSpawner.transform.position.y, playerSpawner.transform.position.z);

				txt_CampaignDialogRed.text = "We've closed in on another relic.  But this one is clearly in enemy hands.";
				pnl_CampaignDialogRed.SetActive(true);
				currentStep++;
			}
		}

	}

	/// <summary>
	/// Each frame this keeps the red dialog 4 units above the soldier and blocks the soldier once
	/// it passes x -25. It also pins the player spawner at x -35 and the camera's minX at -35. The
	/// step never advances currentStep itself; continueCampaign does.
	/// </summary>
	public void step3() {

		Soldier sol = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(sol.currentPosition.x, sol.currentPosition.y + 4.0f, sol.currentPosition.z);

		if(sol.currentPosition.x > -25.0f) {//player has cleared some SPACE

			sol.Networkblocked = true;

		}
		playerSpawner.transform.position = new Vector3(-35.0f, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
		camera_Main.minX = -35;
	}


	/// <summary>
	/// Same dialog tracking and blocking as step3. The first call starts the timer and pans the
	/// camera to x 0, and after 5 seconds the camera returns to 5 units ahead of the soldier with
	/// the second line of dialog. It moves on only through continueCampaign.
	/// </summary>
	public void step4() {

		Soldier sol = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(sol.currentPosition.x, sol.currentPosition.y + 4.0f, sol.currentPosition.z);

		if(sol.currentPosition.x > -25.0f) {//player has cleared some SPACE

			sol.Networkblocked = true;

		}

		if(currentStepStartTime < 0) {
			currentStepStartTime = Time.time;
			camera_Main.movetoXPosition(0, Time.time, 0.0f);
		}
		
		if(Time.time - currentStepStartTime > 5) {
			camera_Main.movetoXPosition(sol.currentPosition.x + 5, Time.time, 0.0f);
			txt_CampaignDialogRed.text = "It looks like they're worshipping some sort of shovel. We must have it!";
		}


	}

	/// <summary>
	/// Rewrites the third dialog line each frame; it moves on only through continueCampaign.
	/// </summary>
	public void step5() {
		txt_CampaignDialogRed.text = "Simply clear the area and claim it for our side!";
	}

	/// <summary>
	/// Hides the red dialog and gives camera input back. It moves every button to y 10, z 0,
	/// undoing the offscreen placement from Update, and repeats each frame while currentStep is 6.
	/// As elsewhere, only btn_Barrier is null-checked.
	/// </summary>
	public void step6() {

		pnl_CampaignDialogRed.SetActive (false);
		camera_Main.inputEnabled = true;

		string target = "btn_Hurler";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_Defender";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_Builder";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_Catapult";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_Snowfort";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		
		target = "btn_Barrier";
		if(GameObject.Find(target) != null) {
			GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		}

		target = "btn_Snowman";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_RequestMedic";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_RequestTransport";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_PiercingCold";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_FlashFreeze";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
		target = "btn_EmergencyFieldPromotion";
		GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10.0f, 0);
	}

	public void step7() {

	}

	public void step8() {

	}

	public void step9() {

	}

	public void step10() {

	}

	public void step11() {

	}


	public void step12() {

	}

	public void step13() {

	}

	public void step14() {

	}

	public void step15() {

	}

	public void step16() {

	}

	/// <summary>
	/// Advances one step per call. Steps 3, 4 and 5 do not advance on their own and depend on this
	/// method.
	/// </summary>
	public void continueCampaign () {
		currentStep ++;
	}



	public override void logSinglePlayerWin () {
		// Hides the red dialog on a win.
		pnl_CampaignDialogRed.SetActive(false);
		// The check on winCounted keeps the win count to one increment per level.
		if(!winCounted) {
			winCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins")+1);
		}
		
	}

	/// <summary>
	/// Needs a btn_LeaveGame object with a Text below it and a child named "Image". Over shows the
	/// label and turns the image to 180 degrees; Out hides the label and turns it back to 90.
	/// </summary>
	public void MainMenuOver () {
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,180);
	}
	public void MainMenuOut () {
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,90);
	}
	
	/// <summary>
	/// Stops the client and the host, then shuts down and reinitialises NetworkTransport before
	/// loading the "Main" scene, so that scene starts with a freshly initialised transport.
	/// </summary>
	public void MainMenu () {
		// shut down the server!
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	void OnDestroy () {
		// Gives back the tooltip preference that Update kept at 0.
		PlayerPrefs.SetInt ("showToolTips", prevToolTipSetting);
	}



    void UNetVersion() {}
	
	/// <summary>
	/// Both overrides only forward to the base class, so this class writes no extra data to the
	/// network stream.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        bool wrote = base.OnSerialize (writer, forceAll);
        return wrote;
    }

    public override void OnDeserialize (NetworkReader reader, bool initialState) {
        base.OnDeserialize (reader, initialState);
    }
}
