/*
 * Runs a scripted single-player campaign level as a step machine. Start creates the enemy spawner
 * on the network. Each frame, Update finishes the AI setup once both spawners exist and finds the
 * player's spawner. After the enemy spawner reports setup complete, it calls the step method
 * matching currentStep. The steps set up and upgrade the player's base, show dialog over the lead
 * soldier, run a timed defence against an endless-waves AI, then swap in a more aggressive AI for
 * the counterattack. Some steps advance currentStep themselves and the rest wait for
 * continueCampaign. A win check rates the run with one to three stars by soldiersKilled.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// currentNetworkManager, scenario_firstMinutePassed and soldiersKilled are not declared here; they
/// come from SinglePlayerScenario.
/// </summary>
public class Campaign_Level13 : SinglePlayerScenario {
	/// <summary>
	/// aiInitialized ends the per-frame enemy setup search. gameCounted and winCounted keep the
	/// played-game count and the win count from being raised more than once.
	/// </summary>
	private bool aiInitialized, gameCounted, winCounted;
	public Spawner AISpawner, playerSpawner;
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
	/// Selects which stepN method Update calls. It is only ever incremented, either by the steps
	/// themselves or by continueCampaign.
	/// </summary>
	public int currentStep = 0;
	public CameraControl camera_Main;
	/// <summary>
	/// Set by step3 and again by step7. step8 measures its 420-second wait from the value step7
	/// sets.
	/// </summary>
	public float currentStepStartTime = -1;

	public string achievementID = string.Empty;

	/// <summary>
	/// Holds the tooltip preference read in Start, so OnDestroy can write it back after Update has
	/// overwritten it with 0 every frame.
	/// </summary>
	int prevToolTipSetting;
	public float levelStartTime;


	/// <summary>
	/// primaryBuilderInstanceID is recorded in step1 as the netId of the player's first soldier.
	/// </summary>
	private NetworkInstanceId primaryBuilderInstanceID, primaryFortInstanceID;
	public float secureStartTime = -1; //Entered when the enemy has gone a certain amount and can now count.

	public float countdownStartTimer = -1;

	/// <summary>
	/// Indexes 0 to 2 are used by the win check. The first child of each holds the Image that is
	/// lit for an earned star.
	/// </summary>
	public GameObject[] stars;
	public GameObject godRays;
	public float tempMessageStartTime = -1;
	public NetworkInstanceId tempMessageSoldierID;
	public int factionThatGotToItemFirst = -1;
	void Start()
	{
		// Creates the second spawner, which becomes the enemy: faction 1, not yet AI, with 2000
		// credits. Update later turns it into the AI once both spawners are found.
		GameObject p = Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
		NetworkServer.Spawn(p);
		p.GetComponent<Spawner>().Networkfaction = 1;
		p.GetComponent<Spawner>().AI = false;
		p.GetComponent<Spawner>().Networkcredits = 2000;
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		AISpawner = p.GetComponent<Spawner>();
	}
	void showContinueButton()

	{
	}
	void hideContinueButton()
	{
	}
	void Update()
	{

		//Stupid stuff to get around the fact that servers take a while to send data down to clients.
		if (aiInitialized == false) {
			// Setup runs only when exactly two spawners are found. aiInitialized is set only when
			// one of them is faction 1, so any other case repeats the search next frame.
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if (spawners.Length == 2) {
				foreach (Spawner s in spawners) {
					if (s.faction == 1) {
						s.transform.position = new Vector3(s.transform.position.x + 5, s.transform.position.y, s.transform.position.z);
						s.AI = true;
						// The endless-waves AI is attached switched off. step7 activates it and
						// step9 disables it in favour of an EnemySpawnerAI.
						s.gameObject.AddComponent<EnemySpawnerEndlessWavesAI>();
						aiInitialized = true;
						s.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = false;
						s.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().allowCatapults = true;
						s.NetworkactiveRelics = "600,100";
					}
					else {
						s.ignoreInitialCameraPosition = true;
					}
				}
			}
		}

		// If several faction-0 spawners exist, the last one found is kept.
		if (playerSpawner == null) {
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach (Spawner spawner in spawners) {
				if (spawner.faction == 0) {
					playerSpawner = spawner;
				}

			}
		}

		// Once 60 seconds have passed since the level loaded, this run is counted as a played
		// game, once only.
		if (gameCounted == false && Time.timeSinceLevelLoad > 60) {
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}

		// Forced off every frame. OnDestroy restores the saved value.
		PlayerPrefs.SetInt("showToolTips", 0);
		// No scripted step and no win check runs until the enemy spawner reports setup complete.
		if (AISpawner.setupComplete) {
			// Before step 4, the unit and ability buttons are pushed to y 10000, z -10000 every
			// frame so they can't be used. From step 4 on this stops, but the buttons stay there
			// until step7 and step10 move them back to y 10, z 0. Only btn_Barrier is moved on the
			// condition that it exists.
			if (currentStep < 4) {
				string btn = "btn_Hurler";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_Defender";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_Builder";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_Catapult";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_Snowfort";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_Barrier";
				if (GameObject.Find(btn) != null) {
					GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				}
				btn = "btn_Snowman";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_RequestMedic";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_RequestTransport";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_PiercingCold";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_FlashFreeze";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
				btn = "btn_EmergencyFieldPromotion";
				GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10000f, -10000f);
			}





			// These are separate ifs, not else-ifs, so a step that advances currentStep lets the
			// next step run in the same frame. step0 falls into step1, step3 into step4, step7
			// into step8, and step9 into step10.
			if (currentStep == 0) {
				step0();
			}

			if (currentStep == 1) {
				step1();
			}

			if (currentStep == 2) {
				step2();
			}

			if (currentStep == 3) {
				step3();
			}

			if (currentStep == 4) {
				step4();
			}

			if (currentStep == 5) {
				step5();
			}

			if (currentStep == 6) {
				step6();
			}

			if (currentStep == 7) {
				step7();
			}

			if (currentStep == 8) {
				step8();
			}

			if (currentStep == 9) {
				step9();
			}

			if (currentStep == 10) {
				step10();
			}

			if (currentStep == 11) {
				step11();
			}

			if (currentStep == 12) {
				step12();
			}

			if (currentStep == 13) {
				step13();
			}

			if (currentStep == 14) {
				step14();
			}

			if (currentStep == 15) {
				step15();
			}

			if (currentStep == 16) {
				step16();
			}



			// Checked only after step 3, when the enemy has no forts left or winnerwinner is set.
			// winnerwinner is a public flag that this class never sets.
			if (winMessageShown == false && currentStep > 3) { 
				if (AISpawner.spawnedSnowForts.Count == 0 || winnerwinner) {

					winMessageShown = true;

					// A stored 3 is kept, and a stored 2 is not lowered to 1. Any other stored value
					// is replaced by this run's rating.
					// Up to 2 soldiers killed gives 3 stars, up to 5 gives 2, and more gives 1.
					if (PlayerPrefs.GetInt("Campaign_Level13") != 3) {
						if (soldiersKilled <= 2) {
							PlayerPrefs.SetInt("Campaign_Level13", 3);
						}
						else if (soldiersKilled <= 5) {
							PlayerPrefs.SetInt("Campaign_Level13", 2);
						}
						else if (PlayerPrefs.GetInt("Campaign_Level13") != 2) {
							PlayerPrefs.SetInt("Campaign_Level13", 1);
						}
					}



					// The shown stars follow this run's soldiersKilled alone, whatever rating is
					// stored. For example, 4 lights stars 0 and 1 and leaves star 2 dark.
					stars[0].SetActive(true);
					stars[1].SetActive(true);
					stars[2].SetActive(true);

					if (soldiersKilled <= 2) {
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;

					}
					else if (soldiersKilled <= 5) {
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}
					else {
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = false;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}
				}
			}
		}
	}

	public Text txt_Timer;
	bool winMessageShown;


	/// <summary>
	/// Sets up the player's base. If the player owns fewer than three forts, it places two forts at
	/// x 25 and -26 and snowmen at x 31, 18 and -20. Each is placed by selecting the new object,
	/// turning placing on and calling placeFort or placeSnowman with true. It then hides the dialog
	/// and locks camera input. If the player has no soldiers, it spawns six, of types 2, 2, 1, 0, 0
	/// and 3. The step advances whether or not anything was spawned.
	/// </summary>
	public void step0() {
		if (playerSpawner.spawnedSnowForts.Count < 3) {
			GameObject fortObject = Instantiate(playerSpawner.fortPrefab, new Vector3(25, -0.5f, -10), new Quaternion(0,0,0,0));
			SnowFort fort = fortObject.GetComponent<SnowFort>();
			fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = fortObject;
			playerSpawner.placing = true;
			fort.NetworkcurrentPosition = new Vector3(25, -0.5f, -10);
			playerSpawner.placeFort(true);

			fortObject = Instantiate(playerSpawner.fortPrefab, new Vector3(-26, -0.5f, -10), new Quaternion(0,0,0,0));
			fort = fortObject.GetComponent<SnowFort>();
			fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = fortObject;
			playerSpawner.placing = true;
			fort.NetworkcurrentPosition = new Vector3(-26, -0.5f, -10);
			playerSpawner.placeFort(true);

			GameObject snowmanObject = Instantiate(playerSpawner.snowmanPrefab, new Vector3(31, -0.5f, -10), new Quaternion(0,0,0,0));
			Snowman snowman = snowmanObject.GetComponent<Snowman>();
			snowman.Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = snowmanObject;
			playerSpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3(31, playerSpawner.transform.position.y, -10);
			playerSpawner.placeSnowman(true);

			snowmanObject = Instantiate(playerSpawner.snowmanPrefab, new Vector3(18, -0.5f, -10), new Quaternion(0,0,0,0));
			snowman = snowmanObject.GetComponent<Snowman>();
			snowman.Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = snowmanObject;
			playerSpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3(18, playerSpawner.transform.position.y, -10);
			playerSpawner.placeSnowman(true);

			snowmanObject = Instantiate(playerSpawner.snowmanPrefab, new Vector3(-20, -0.5f, -10), new Quaternion(0,0,0,0));
			snowman = snowmanObject.GetComponent<Snowman>();
			snowman.Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = snowmanObject;
			playerSpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3(-20, playerSpawner.transform.position.y, -10);
			playerSpawner.placeSnowman(true);
		}

		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = false;
		playerSpawner.CallCmd_SpawnSoldier(1);

		if (playerSpawner.spawnedSoldiers.Count == 0) {
			playerSpawner.spawnSoldier(2);
			playerSpawner.spawnSoldier(2);
			playerSpawner.spawnSoldier(1);
			playerSpawner.spawnSoldier(0);
			playerSpawner.spawnSoldier(0);
			playerSpawner.spawnSoldier(3);
		}
		currentStep++;
	}


	/// <summary>
	/// Waits for at least one player soldier. It then upgrades every player and enemy fort to level
	/// 3, with all blocks active, placed, built and at full health and all slots open, and places
	/// soldiers near the forts. The indexing below needs at least three player forts and five
	/// player soldiers.
	/// </summary>
	public void step1() {
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = s.netId;

			AISpawner.GetComponent<AudioSource>().volume = 0;
			
			int idx = 0;

			foreach (SnowFort sf in playerSpawner.spawnedSnowForts) {
				// Reset to 2000 inside the loop, so the player's credits are set only if the
				// player owns a fort.
				playerSpawner.Networkcredits = 2000;

				sf.Networklevel = 3;
				sf.updateFortToLevel();


				foreach (SnowBlock sb in sf.blocks) {
					sb.Networkactive = true;
					sb.Networkplaced = true;
					sb.Networkbuilt = true;
					sb.Networkhealth = sb.maxHealth;
				}
				foreach (SnowFortSlot sfs in sf.slots) {
					sfs.Networkactive = true;
					sfs.Networkclosed = false;
				}
				
				idx++;
			}

			int fortIndex = 0;
			
			foreach (SnowFort sf in AISpawner.spawnedSnowForts) {
				// Only the first enemy fort is moved, to x 60.
				if (fortIndex == 0) {
					sf.NetworkcurrentPosition = new Vector3(60, sf.currentPosition.y, sf.currentPosition.z);
				}
				AISpawner.Networkcredits = 3000;
				sf.Networklevel = 3;

				foreach (SnowBlock sb in sf.blocks) {
					sb.Networkactive = true;
					sb.Networkplaced = true;
					sb.Networkbuilt = true;
					sb.Networkhealth = sb.maxHealth;
				}

				sf.updateFortToLevel();
				foreach (SnowFortSlot sfs in sf.slots) {
					sfs.Networkactive = true;
					sfs.Networkclosed = false;
				}
				
				fortIndex++;
			}


			
			
			SnowFort firstFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
			firstFort.slots[1].Networkclosed = false;

			// Points the camera 6 units right of the lead soldier.
			camera_Main.movetoXPosition(s.currentPosition.x + 6, Time.time, 0.0f);
			

			Spawner temp = playerSpawner;
			SnowFort fort = (SnowFort)temp.spawnedSnowForts[1];
			SnowFortSlot slot = fort.slots[3];
			Soldier soldier = (Soldier)temp.spawnedSoldiers[1];
			
			slot = fort.slots[3];
			soldier.transform.position = new Vector3(25, fort.transform.position.y, soldier.currentPosition.z);
			
			
			
			soldier = (Soldier)temp.spawnedSoldiers[4];
			slot = fort.slots[3];
			soldier.transform.position = new Vector3(22, fort.transform.position.y, soldier.currentPosition.z);
			
			fort = (SnowFort)temp.spawnedSnowForts[1];
			slot = fort.slots[3];


			// Soldier 2 is positioned three times in this step. Only the last placement stands: 3
			// units left of the third fort.
			soldier = (Soldier)temp.spawnedSoldiers[2];
			slot = fort.slots[1];
			soldier.transform.position = new Vector3(fort.transform.position.x - 2, fort.transform.position.y, soldier.currentPosition.z);
			
			fort = (SnowFort)temp.spawnedSnowForts[0];
			
			soldier = (Soldier)temp.spawnedSoldiers[2];
			slot = fort.slots[0];
			soldier.transform.position = new Vector3(fort.transform.position.x - 2, fort.transform.position.y, soldier.currentPosition.z);
			
			
			slot = fort.slots[3];
			
			
			
			temp = playerSpawner;
			fort = (SnowFort)temp.spawnedSnowForts[2];
			
			soldier = (Soldier)temp.spawnedSoldiers[2];
			slot = fort.slots[1];
			soldier.transform.position = new Vector3(fort.transform.position.x - 3, fort.transform.position.y, soldier.currentPosition.z);
			
			// Slots 1, 0 and 3 of the third player fort end up open.
			slot.Networkclosed = false;
			
			
			soldier = (Soldier)temp.spawnedSoldiers[3];
			slot = fort.slots[0];
			soldier.transform.position = new Vector3(fort.transform.position.x - 3, fort.transform.position.y, soldier.currentPosition.z);
			
			slot.Networkclosed = false;
			
			
			slot = fort.slots[3];
			slot.Networkclosed = false;
			

			currentStep++;
		}
	} 














	
	/// <summary>
	/// Repeats each frame until continueCampaign. It keeps the enemy spawner 8 units beyond the
	/// camera's maxX, holds player credits at 2500, and keeps the red dialog 4 units above the lead
	/// soldier. The camera follow and the dialog start only once that soldier passes x -70.
	/// </summary>
	public void step2() {
		if (playerSpawner.spawnedSoldiers.Count > 0) {

					AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);

			playerSpawner.Networkcredits = 2500;
			SnowFort enemyFort = (SnowFort)AISpawner.spawnedSnowForts[0];
			Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
			pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
			if (s.currentPosition.x > -70) {
				camera_Main.movetoXPosition(s.currentPosition.x + 6, Time.time, 0.0f);
				txt_CampaignDialogRed.text = "Our army has almost caught up.  But our scout has reported that there's a large enemy force inbound.";
				pnl_CampaignDialogRed.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Lasts a single frame. It stops the lead soldier if it is past x -65, stamps the step start
	/// time and falls through to step4.
	/// </summary>
	public void step3() {
		Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
		if (s.currentPosition.x > -65) {
			s.Networkblocked = true;
		}

		currentStepStartTime = Time.time;
		currentStep++;
	}

	/// <summary>
	/// Each frame keeps the dialog over the lead soldier, sets it blocked once it passes x -25, and
	/// sets the next line. It waits for continueCampaign.
	/// </summary>
	public void step4() {
		Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
		if (s.currentPosition.x > -25) {
			s.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "We've spent some time upgrading the base. But we still don't have a supply line.";
	}

	/// <summary>
	/// Same as step4, but with the next dialog line.
	/// </summary>
	public void step5() {
		Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
		if (s.currentPosition.x > -25) {
			s.Networkblocked = true;
		}
		
		txt_CampaignDialogRed.text = "We won't have any fresh recruits until our army arrives.";
	}


	
	/// <summary>
	/// Switches to soldier 1: the camera and dialog follow it each frame. The camera's maxX is set
	/// to 36 until step9 sets it to 55.
	/// </summary>
	public void step6() {
		Soldier s = (Soldier)playerSpawner.spawnedSoldiers[1];
		camera_Main.movetoXPosition(s.currentPosition.x, Time.time, 0.0f);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
		if (s.currentPosition.x > -25) {
			s.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "Here they come!";
		
		pnl_CampaignDialogRed.SetActive(true);
		
		camera_Main.maxX = 36;
		
	}
	
	/// <summary>
	/// Starts the wave phase in one frame. It hides the dialog, gives camera input back and
	/// activates the endless-waves AI. It returns the building and ability buttons; the four unit
	/// buttons stay hidden until step10. It gives the enemy 500 credits, income 10 and energy regen
	/// 1, unmutes its audio at half volume and starts the step clock.
	/// </summary>
	public void step7() {
		Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];

		pnl_CampaignDialogRed.SetActive(false);
		
		
		
		// countdownStartTimer is assigned again later in this method, so it ends up as this
		// frame's time either way.
		if (countdownStartTimer <= 0) {
			countdownStartTimer = Time.time;
		}
		
		

		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = true;
		AISpawner.AI = true;
		AISpawner.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = true;

		
		
		// btn_Hurler is replaced before use, so the moves start with btn_Snowfort.
		string btn = "btn_Hurler";
		btn = "btn_Snowfort";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);

		btn = "btn_Barrier";
		if (GameObject.Find(btn) != null) {
			GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		}
		btn = "btn_Snowman";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_RequestMedic";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_RequestTransport";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_PiercingCold";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_FlashFreeze";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_EmergencyFieldPromotion";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);

		AISpawner.Networkcredits = 500;
		AISpawner.baseIncome = 10;
		AISpawner.baseEnergyRegen = 1;
		countdownStartTimer = Time.time;
		AISpawner.GetComponent<AudioSource>().volume = 0.5f;

		currentStepStartTime = Time.time;
		
		currentStep++;
		
	}

	/// <summary>
	/// Advances 420 seconds after step7 began. Every tenth frame the label shows remaining =
	/// round(360 + start - now). At 100 s elapsed that is 260, giving "5 minutes to go!". From 300
	/// s elapsed on it is 60 or less, giving "Almost here!" until the step ends.
	/// </summary>
	public void step8() {
		if (Time.time - currentStepStartTime > 420) {
			currentStep++;
		}
		if (Time.frameCount % 10 == 0) {
			if (Mathf.RoundToInt(360 + currentStepStartTime - Time.time) > 300) {
				txt_Timer.text = "6 minutes to go!";
			}
			else if (Mathf.RoundToInt(360 + currentStepStartTime - Time.time) > 250) {
				txt_Timer.text = "5 minutes to go!";
			}
			else if (Mathf.RoundToInt(360 + currentStepStartTime - Time.time) > 120) {
				txt_Timer.text = "2 minutes to go!";
			}
			else if (Mathf.RoundToInt(360 + currentStepStartTime - Time.time) > 60) {
				txt_Timer.text = "1 minute to go!";
			}
			else {
				txt_Timer.text = "Almost here!";
			}
		}
	}
	
	/// <summary>
	/// Runs once, since it advances immediately. It replaces the endless-waves AI with an
	/// EnemySpawnerAI at aggression 0.99 and expansion 0.97 and raises enemy income to 25 and regen
	/// to 4. It also moves the enemy spawner to x 60 and widens camera maxX to 55.
	/// </summary>
	public void step9() { 
		AISpawner.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().enabled = false;

		AISpawner.gameObject.AddComponent<EnemySpawnerAI>();
		AISpawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;
		AISpawner.gameObject.GetComponent<EnemySpawnerAI>().allowCatapults = true;
		AISpawner.gameObject.GetComponent<EnemySpawnerAI>().aggression = 0.99f;
		AISpawner.gameObject.GetComponent<EnemySpawnerAI>().expansion = 0.97f;
		AISpawner.baseIncome = 25;
		AISpawner.baseEnergyRegen = 4;
		AISpawner.NetworkcurrentPosition = new Vector3(60, AISpawner.transform.position.y, AISpawner.transform.position.z);
		camera_Main.maxX = 55;
		currentStep++;
	}
	
	/// <summary>
	/// Repeats until continueCampaign. It clears the timer label, keeps the dialog over the lead
	/// soldier while any player soldier remains, and returns the Hurler, Defender, Builder and
	/// Catapult buttons.
	/// </summary>
	public void step10() {

		txt_Timer.text = string.Empty;
		
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier s = (Soldier)playerSpawner.spawnedSoldiers[0];
			pnl_CampaignDialogRed.transform.localPosition = new Vector3(s.currentPosition.x, s.currentPosition.y + 4, s.currentPosition.z);
			if (s.currentPosition.x > -25) {
				s.Networkblocked = true;
			}
		}
		
		txt_CampaignDialogRed.text = "Huzzah!  Now let's get rid of some unwanted guests.";
		pnl_CampaignDialogRed.SetActive(true);
		string btn;
		btn = "btn_Hurler";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_Defender";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);

		btn = "btn_Builder";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		btn = "btn_Catapult";
		GameObject.Find(btn).transform.position = new Vector3(GameObject.Find(btn).transform.position.x, 10f, 0);
		
		
	}
	/// <summary>
	/// Hides the dialog each frame. Steps 12 to 16 are empty, so further continueCampaign calls
	/// change nothing visible.
	/// </summary>
	public void step11() {
		pnl_CampaignDialogRed.SetActive(false);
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
	/// Advances steps 2, 4, 5, 6, 10 and 11, which never advance themselves. Each call adds exactly
	/// one.
	/// </summary>
	public void continueCampaign()

	{
		currentStep++;
	}





	/// <summary>
	/// Hides the dialog on every call, but winCounted lets the stored win count rise only once per
	/// level.
	/// </summary>
	public override void logSinglePlayerWin() {
		pnl_CampaignDialogRed.SetActive(false);
		// winCounted makes sure a win is counted only once.
		if (winCounted == false) {
			winCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	public float totalInvasionTime;

	public bool winnerwinner;
	
	public bool prizeClaimed;
	/// <summary>
	/// Shows the Leave Game label and turns its arrow image to 180 degrees. MainMenuOut hides the
	/// label and turns the arrow back to 90.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);
	}
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
	}
	/// <summary>
	/// Stops the client and the host, then shuts down and reinitializes NetworkTransport before
	/// loading the Main scene.
	/// </summary>
	public void MainMenu()
	{
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}
	/// <summary>
	/// Restores the tooltip preference that Update forced to 0 while the level ran.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}
	void UNetVersion()
	{

	}
	
	/// <summary>
	/// wroteSyncVar stays false, so the result is exactly the base result and this class writes
	/// nothing of its own.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool wroteSyncVar = false;
		bool result = base.OnSerialize(writer, forceAll);
		bool result2 = wroteSyncVar | result;
		return result2;
	}
	
	/// <summary>
	/// Reads only what the base class wrote, matching OnSerialize.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
