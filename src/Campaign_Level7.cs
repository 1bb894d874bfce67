/*
 * Runs a scripted single-player campaign level as a step machine that Update advances once per
 * frame. Start spawns a faction-1 AI spawner on the network server. Update then attaches enemy AI,
 * finds the player's faction-0 spawner, and hides the build buttons while currentStep is below 4.
 * Once the AI spawner reports setupComplete, Update calls the step method matching currentStep.
 * Steps 0–7 build and garrison the enemy base, pan the camera and show dialogs, while
 * continueCampaign moves past the steps that wait on the player. From step 4 on, Update checks for
 * victory and records a star rating, and OnDestroy restores the tooltip preference that Update
 * overrides on every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class Campaign_Level7 : SinglePlayerScenario {
	/// <summary>
	/// aiInitialized stops the spawner search once the AI is set up; gameCounted and winCounted
	/// make sure the played and won counters in PlayerPrefs each rise at most once per level load.
	/// </summary>
	private bool aiInitialized, gameCounted, winCounted;


	/// <summary>
	/// Assigned in Start from the spawner it creates; Update and every step read it without a null
	/// check.
	/// </summary>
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
	/// Index of the step method Update calls. Only the steps themselves and continueCampaign raise
	/// it, and it never goes down.
	/// </summary>
	public int currentStep = 0;
	public float currentStepStartTime = -1;

	public string achievementID = string.Empty;

 	public CameraControl camera_Main;

 	private int prevToolTipSetting = 0;


 	public float levelStartTime = 0;

 	/// <summary>
 	/// Set in step1 from the first player soldier's netId.
 	/// </summary>
 	private NetworkInstanceId primaryBuilderInstanceID;
 	private NetworkInstanceId primaryFortInstanceID;

 	/// <summary>
 	/// Needs at least three entries, each with a first child that carries an Image; Update turns
 	/// those images on or off to show the rating.
 	/// </summary>
 	public GameObject[] stars;
	public GameObject godRays;

	public float secureStartTime = -1;
	/// <summary>
	/// Starts at -1; step7 treats any value of zero or less as not started and stores Time.time
	/// only once.
	/// </summary>
	public float countdownStartTimer = -1;

	void Start() 
	{
		// Runs on the server: the network manager's player prefab is instantiated and spawned,
		// then marked as an AI of faction 1 with 2000 credits.
		GameObject aiSpawnerObject = (GameObject) Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		NetworkServer.Spawn(aiSpawnerObject);

		aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
		aiSpawnerObject.GetComponent<Spawner>().AI = true;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;


		// Saved so OnDestroy can put back the player's choice after Update has forced tooltips
		// off.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");

		AISpawner = aiSpawnerObject.GetComponent<Spawner>();
	}
	
	void showContinueButton()
	{
	}


	void hideContinueButton()
	{
	}

	public float tempMessageStartTime = -1;

	void Update() 
	{
		if(!aiInitialized)
		{
			// Setup waits until exactly two spawners are present. Until then aiInitialized stays false and
			// the search repeats on every frame.
			Spawner[] spawners = GameObject.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawners.Length == 2)
			{
				foreach(Spawner spawner in spawners)
				{
					// Only the faction-1 spawner sets aiInitialized, so two spawners without
					// faction 1 keep the search running. Its EnemySpawnerAI may use catapults but
					// may not build new structures.
					if(spawner.faction == 1)
					{
						spawner.AI = true;
						aiInitialized = true;
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;
						spawner.GetComponent<EnemySpawnerAI>().allowCatapults = true;
						spawner.GetComponent<EnemySpawnerAI>().allowNewStructures = false;
					}
					else
					{
						// Every other spawner, normally the player's, skips its initial camera
						// placement so the scripted camera moves in the steps take over.
						spawner.ignoreInitialCameraPosition = true;
					}
				}
			}
		}

		// Repeats every frame until a faction-0 spawner exists. If there are several, the last one
		// in the array is kept.
		if(playerSpawner == null)
		{
			Spawner[] spawners = GameObject.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner spawner in spawners)
			{
				if(spawner.faction == 0)
				{
					playerSpawner = spawner;
				}	
			}
		}


		// Counts the game once, after 60 seconds of play.
		if(!gameCounted && Time.timeSinceLevelLoad > 60)
		{
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}


		// Written every frame, so tooltips stay off for the whole level. OnDestroy restores the
		// saved value.
		PlayerPrefs.SetInt("showToolTips", 0);

		// Nothing below runs until the AI spawner finishes setup, so step0 cannot place forts too
		// early.
		if(AISpawner.setupComplete)
		{


			//Hide unecessary buttons
			if(currentStep < 4)
			{
				string buttonName = "btn_Hurler";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_Defender";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_Builder";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_Catapult";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_Snowfort";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_Barrier";

				if(GameObject.Find(buttonName) != null)
				{
					GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);		
				}
				
				buttonName = "btn_Snowman";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_RequestMedic";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_RequestTransport";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_PiercingCold";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_FlashFreeze";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);	
				
				buttonName = "btn_EmergencyFieldPromotion";
				GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);										
			}

			// Each check reads currentStep again, so a step that increments it lets the next
			// step's method run in the same frame; step0 going to 1 calls step1 immediately.
			if(currentStep == 0)
			{
				step0();
			}

			if(currentStep == 1)
			{
				step1();
			}

			if(currentStep == 2)
			{
				step2();
			}

			if(currentStep == 3)
			{
				step3();
			}

			if(currentStep == 4)
			{
				step4();
			}


			if(currentStep == 5)
			{
				step5();
			}

			if(currentStep == 6)
			{
				step6();
			}

			if(currentStep == 7)
			{
				step7();
			}

			if(currentStep == 8)
			{
				step8();
			}


			if(currentStep == 9)
			{
				step9();
			}

			if(currentStep == 10)
			{
				step10();
			}

			if(currentStep == 11)
			{
				step11();
			}

			if(currentStep == 12)
			{
				step12();
			}


			if(currentStep == 13)
			{
				step13();
			}

			if(currentStep == 14)
			{
				step14();
			}

			if(currentStep == 15)
			{
				step15();
			}

			if(currentStep == 16)
			{
				step16();
			}



			// Victory counts when the AI has no forts left or the synced winnerwinner flag is set.
			// While either holds, this block runs again each frame, rewriting PlayerPrefs and the
			// star images.
			if(currentStep > 3)
			{
				if(AISpawner.spawnedSnowForts.Count == 0 || winnerwinner == true)
				{
					// A stored 3-star result is never changed, and a stored 2 is not lowered to
					// 1. Any other stored value is overwritten with this run's result. The rating is
					// 3 stars for 0–2 soldiers killed, 2 stars for 3–6, and 1 star for 7 or more. For
					// example, 5 killed gives 2 stars.
					if(PlayerPrefs.GetInt("Campaign_Level7") != 3)
					{
						if(soldiersKilled <= 2)
						{
							PlayerPrefs.SetInt("Campaign_Level7", 3);
						}

						else if(soldiersKilled <= 6)
						{
							PlayerPrefs.SetInt("Campaign_Level7", 2);
						}
						else if (PlayerPrefs.GetInt("Campaign_Level7") != 2)
						{
							PlayerPrefs.SetInt("Campaign_Level7", 1);
						}
					}

					stars[0].SetActive(true);
					stars[1].SetActive(true);
					stars[2].SetActive(true);

					// The star images always show this run's result with the same thresholds: 5
					// killed lights stars 0 and 1 and leaves star 2 off, even if a 3-star best is
					// saved.
					if(soldiersKilled <= 2)
					{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
					}
					else if(soldiersKilled <= 6)
					{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}
					else
					{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = false;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}
				}
			}
		}
	}



	/// <summary>
	/// Runs every frame until the AI spawner owns at least two forts. Each pass also locks camera
	/// input, gives the player one soldier if none exists and sets the player's energy to 100.
	/// </summary>
	public void step0()
	{
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = false;

		if(playerSpawner.spawnedSoldiers.Count == 0)
		{
			playerSpawner.CallCmd_SpawnSoldier(1);
		}

		playerSpawner.NetworkcurrentEnergy = 100;

		if(AISpawner.spawnedSnowForts.Count >= 2)
		{
			currentStep++;
		}
		else
		{
			// One pass places one fort at x 20 and three snowmen at x 12, 15 and 27 through the
			// spawner's own placement path. Each fort and snowman is set as currentSelection with
			// placing on before placeFort or placeSnowman is called. Passes repeat until the
			// spawner's fort count reaches 2.
			GameObject fortObject = (GameObject) Instantiate(AISpawner.fortPrefab, new Vector3(20, -0.5f, -10), new Quaternion(0, 0, 0, 0));
			SnowFort fort = fortObject.GetComponent<SnowFort>();
			fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;

			AISpawner.currentSelection = fortObject;
			AISpawner.placing = true;

			fort.NetworkcurrentPosition = new Vector3(20, -0.5f, -10);

			AISpawner.placeFort(true);	

			Spawner spawnControl = AISpawner;

			GameObject spawnedObject = (GameObject) Instantiate(spawnControl.snowmanPrefab, new Vector3(12, -0.5f, -10), new Quaternion(0, 0, 0, 0));
			Snowman snowmanGivenScript = spawnedObject.GetComponent<Snowman>();

			snowmanGivenScript.Networkfaction = spawnControl.faction;
			spawnControl.currentSelection = spawnedObject;
			spawnControl.placing = true;
			
			snowmanGivenScript.NetworkcurrentPosition = new Vector3(12, spawnControl.transform.position.y, -10);
			spawnControl.placeSnowman(true);	

			spawnedObject = (GameObject) Instantiate(spawnControl.snowmanPrefab, new Vector3(15, -0.5f, -10), new Quaternion(0, 0, 0, 0));
			snowmanGivenScript = spawnedObject.GetComponent<Snowman>();

			snowmanGivenScript.Networkfaction = spawnControl.faction;
			spawnControl.currentSelection = spawnedObject;
			spawnControl.placing = true;
			
			snowmanGivenScript.NetworkcurrentPosition = new Vector3(15, spawnControl.transform.position.y, -10);
			spawnControl.placeSnowman(true);	

			spawnedObject = (GameObject) Instantiate(spawnControl.snowmanPrefab, new Vector3(27, -0.5f, -10), new Quaternion(0, 0, 0, 0));
			snowmanGivenScript = spawnedObject.GetComponent<Snowman>();

			snowmanGivenScript.Networkfaction = spawnControl.faction;
			spawnControl.currentSelection = spawnedObject;
			spawnControl.placing = true;
			
			snowmanGivenScript.NetworkcurrentPosition = new Vector3(27, spawnControl.transform.position.y, -10);
			spawnControl.placeSnowman(true);	
		}
	}

	/// <summary>
	/// Waits for a player soldier, then upgrades the enemy base and advances. It needs the player
	/// to own at least one fort with at least two slots.
	/// </summary>
	public void step1()
	{


		if(playerSpawner.spawnedSoldiers.Count > 0)
		{
			Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = soldier.netId;
			AISpawner.GetComponent<AudioSource>().volume = 0;
			// Every AI fort is set to level 3 with all blocks active, placed, built and at full
			// health, and all of its slots active. The 20000 credits are reassigned on each pass
			// of the loop.
			foreach(SnowFort fort_ in AISpawner.spawnedSnowForts)
			{
				AISpawner.Networkcredits = 20000;

				fort_.Networklevel = 3;
				foreach(SnowBlock block_ in fort_.blocks)
				{
					block_.Networkactive = true;
					block_.Networkplaced = true;
					block_.Networkbuilt = true;
					block_.Networkhealth = block_.maxHealth;
				}
				fort_.updateFortToLevel();

				foreach(SnowFortSlot slot_ in fort_.slots)
				{
					slot_.Networkactive = true;
				}
			}

			SnowFort fort = (SnowFort) playerSpawner.spawnedSnowForts[0];
			fort.slots[1].Networkclosed = false;

			// Places the camera 6 units to the right of the player's soldier.
			camera_Main.movetoXPosition(soldier.currentPosition.x + 6, Time.time, 0);
			currentStep++;

		}
	}

	/// <summary>
	/// The player's credits are reset to 2500 every frame until the soldier crosses x -60. The
	/// dialog and enemy spawns then happen once, because currentStep has moved on.
	/// </summary>
	public void step2()
	{
		if(playerSpawner.spawnedSoldiers.Count > 0)
		{
			playerSpawner.Networkcredits = 2500;

			Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
			if(soldier.currentPosition.x > -60)
			{
				camera_Main.movetoXPosition(soldier.currentPosition.x + 6, Time.time, 0);
				txt_CampaignDialogRed.text = "Scouts are reporting some interesting activity beyond these bases.";

				pnl_CampaignDialogRed.SetActive(true);

				currentStep++;



				// step4 indexes spawnedSoldiers 0 to 12 in this order and casts indices 0–3 and
				// 8–10 to Catapult. Those are exactly the calls made with 3 here, so changing the
				// order or count breaks those casts.
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(2);
				AISpawner.spawnSoldier(0);
				AISpawner.spawnSoldier(2);
				AISpawner.spawnSoldier(0);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(3);
				AISpawner.spawnSoldier(0);
				AISpawner.spawnSoldier(0);


			}
		}
	}



	/// <summary>
	/// Keeps the AI spawner just past the camera's right limit, pins the dialog 4 units above the
	/// player's soldier, and sets blocked once the soldier passes x -25. This step never advances
	/// on its own; only continueCampaign moves past it.
	/// </summary>
	public void step3()
	{
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);

		Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);

		if(soldier.currentPosition.x > -25)
		{		
			soldier.Networkblocked = true;
		}

		// Sets closed to false on every slot of every AI fort, each frame.
		foreach(SnowFort fort_ in AISpawner.spawnedSnowForts)
		{
			foreach(SnowFortSlot slot_ in fort_.slots)
			{
				slot_.Networkclosed = false;
			}
		}
	}

	/// <summary>
	/// Runs once and positions the 13 enemy soldiers from step2. Indices 0–3 are placed 5 to 15
	/// units right of fort 1, and 4–5 at fort 1's slots 0 and 3. Indices 6–7 go to fort 0's slots 3
	/// and 0, 8–10 to 3 to 7 units right of fort 0, and 11–12 to slot 1 of forts 0 and 1. It needs
	/// two AI forts with at least four slots each.
	/// </summary>
	public void step4()
	{
		Spawner spawner = AISpawner;
		SnowFort fort = (SnowFort) spawner.spawnedSnowForts[1];
		SnowFortSlot slot = fort.slots[0];
		Soldier soldier = (Soldier) spawner.spawnedSoldiers[0];

		soldier.transform.position = new Vector3(fort.transform.position.x + 10, fort.transform.position.y, soldier.currentPosition.z);
		Catapult c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		// Random.Range with float arguments returns a value from 38 to 42, so each catapult's
		// throwing power differs a little.
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[1];
		soldier.transform.position = new Vector3(fort.transform.position.x + 8, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[2];
		soldier.transform.position = new Vector3(fort.transform.position.x + 15, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[3];
		soldier.transform.position = new Vector3(fort.transform.position.x + 5, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[4];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		soldier = (Soldier) spawner.spawnedSoldiers[5];
		slot = fort.slots[3];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		fort = (SnowFort) spawner.spawnedSnowForts[0];
		slot = fort.slots[3];
		soldier = (Soldier) spawner.spawnedSoldiers[6];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		slot = fort.slots[0];
		soldier = (Soldier) spawner.spawnedSoldiers[7];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		fort = (SnowFort) spawner.spawnedSnowForts[0];

		soldier = (Soldier) spawner.spawnedSoldiers[8];
		soldier.transform.position = new Vector3(fort.transform.position.x + 5, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[9];
		soldier.transform.position = new Vector3(fort.transform.position.x + 7, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		c.NetworkthrowingPower = UnityEngine.Random.Range(38f,42);

		soldier = (Soldier) spawner.spawnedSoldiers[10];
		soldier.transform.position = new Vector3(fort.transform.position.x + 3, fort.transform.position.y, soldier.currentPosition.z);
		c = (Catapult) soldier;
		c.NetworkholdingPosition = true;
		

		fort = (SnowFort) spawner.spawnedSnowForts[0];
		slot = fort.slots[1];
		soldier = (Soldier) spawner.spawnedSoldiers[11];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		fort = (SnowFort) spawner.spawnedSnowForts[1];
		slot = fort.slots[1];
		soldier = (Soldier) spawner.spawnedSoldiers[12];
		soldier.transform.position = new Vector3(slot.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

		currentStep++;
	}

	/// <summary>
	/// Same per-frame pinning and blocking as step3, now with the artillery dialog. It waits for
	/// continueCampaign.
	/// </summary>
	public void step5()
	{
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);

		Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);

		if(soldier.currentPosition.x > -25)
		{		
			soldier.Networkblocked = true;
		}

		txt_CampaignDialogRed.text = "This isn't a big base, but it's got a lot of artillery support.";
		pnl_CampaignDialogRed.SetActive(true);
	}

	/// <summary>
	/// Opens the camera limit to x 45 and pans right each frame. Vector3.Lerp clamps t to 1, so
	/// once Time.time passes 1 each call simply adds the step. The step is 0.33 below x 25, 0.1
	/// below 36, 0.04 below 38 and 0.025 below 40; from x 0, reaching 25 takes about 76 frames. At
	/// x 40 the camera moves back to the soldier and the step advances.
	/// </summary>
	public void step6()
	{
		camera_Main.maxX = 45;

		Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);

		if(soldier.currentPosition.x > -25)
		{		
			soldier.Networkblocked = true;
		}

		if(camera_Main.transform.position.x < 25)
		{
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position, new Vector3(camera_Main.transform.position.x + 0.33f, camera_Main.transform.position.y, camera_Main.transform.position.z), Time.time);
		}
		else if(camera_Main.transform.position.x < 36)
		{
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position, new Vector3(camera_Main.transform.position.x + 0.1f, camera_Main.transform.position.y, camera_Main.transform.position.z), Time.time);
		}
		else if(camera_Main.transform.position.x < 38)
		{
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position, new Vector3(camera_Main.transform.position.x + 0.04f, camera_Main.transform.position.y, camera_Main.transform.position.z), Time.time);
		}
		else if(camera_Main.transform.position.x < 40)
		{
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position, new Vector3(camera_Main.transform.position.x + 0.025f, camera_Main.transform.position.y, camera_Main.transform.position.z), Time.time);
		}
		else
		{
			camera_Main.movetoXPosition(soldier.currentPosition.x + 6, Time.time, 0);
			currentStep++;
		}
	}

	/// <summary>
	/// Records when the countdown began, once, and shows the final instruction every frame until
	/// continueCampaign advances.
	/// </summary>
	public void step7()
	{
		Soldier soldier = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);


		if(countdownStartTimer <= 0)
		{
			countdownStartTimer = Time.time;
		}

		txt_CampaignDialogRed.text = "Clear out this base. Try to do so without a lot of casualties.";
		pnl_CampaignDialogRed.SetActive(true);
	}

	/// <summary>
	/// Gives control back: camera input is re-enabled and each button returns to y 10, z 0. Since
	/// the hiding in Update stops once currentStep reaches 4, the buttons stay in place.
	/// </summary>
	public void step8()
	{
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = true;

		string buttonName = "btn_Hurler";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_Defender";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_Builder";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_Catapult";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_Snowfort";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_Barrier";

		if(GameObject.Find(buttonName) != null)
		{
			GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);		
		}
		
		buttonName = "btn_Snowman";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_RequestMedic";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_RequestTransport";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_PiercingCold";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_FlashFreeze";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		
		buttonName = "btn_EmergencyFieldPromotion";
		GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);	
		// The two increments leave currentStep at 10, so step9 is never called from here.
		currentStep++;

		currentStep++;
	}

	public void step9()
	{
	}

	public void step10()
	{

	}

	public void step11()
	{

	}
	public void step12()
	{

	}
	public void step13()
	{

	}

	public void step14()
	{

	}
	public void step15()
	{

	}
	public void step16()
	{
		
	}

	/// <summary>
	/// The only increment of currentStep outside the step methods; steps 3, 5 and 7 stay until it
	/// runs, and each call moves on exactly one step.
	/// </summary>
	public void continueCampaign()
	{
		currentStep++;	
	}

	/// <summary>
	/// Hides the dialog and counts the win once per level load, however often this is called.
	/// </summary>
	public override void logSinglePlayerWin()
	{
		pnl_CampaignDialogRed.SetActive(false);

		if(winCounted == false)
		{
			winCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	/// <summary>
	/// Shows the leave button's label and turns its image to 180 degrees; MainMenuOut hides the
	/// label and turns it back to 90.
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
	/// Stops the client and the host and restarts NetworkTransport before loading the Main scene.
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
	/// Puts back the tooltip setting saved in Start, which Update overwrote with 0 on every frame.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}

	void UNetVersion()
	{

	}

	// Sync Vars - DO NOT MODIFY BY HAND

	public NetworkInstanceId tempMessageSoldierID;
	public System.Single totalInvasionTime;
	/// <summary>
	/// Read in Update as a second way to trigger the victory and rating block.
	/// </summary>
	public System.Boolean winnerwinner;
	
	/// <summary>
	/// Adds no data of its own to the stream and returns whatever the base class reports.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		System.Boolean retVal = false;


		retVal = base.OnSerialize(writer, forceAll) || retVal;
		return retVal;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState) {
		base.OnDeserialize(reader, initialState);
	}

	// Networking done
}
