/*
 * Runs a scripted single-player campaign level as a step machine driven by currentStep. Start
 * creates a second, Blue-faction spawner through the network manager. Each Update finds both
 * spawners, attaches a dormant AI to the Blue one and hides the command buttons during the opening
 * steps. It then calls whichever stepN method matches currentStep. Steps 0 and 1 build and arrange
 * the enemy base, the middle steps pan the camera and show dialog, and step 13 hands control to
 * the player and wakes the AI. From step 4 on, Update checks for the end and stores a 1–3 star
 * rating based on elapsed time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

public class Campaign_Level10 : SinglePlayerScenario
{
	/// <summary>
	/// aiInitialized becomes true once the Blue spawner has its AI component. logGameCount and
	/// logWin limit the game-count and win-count PlayerPrefs increments to once per level instance.
	/// </summary>
	private bool aiInitialized, logGameCount, logWin;
	/// <summary>
	/// The Blue spawner created in Start. Update reads its setupComplete flag before running any
	/// step.
	/// </summary>
	public Spawner AISpawner;
	/// <summary>
	/// Found lazily in Update as the Red-faction spawner. If several spawners are Red, the last one
	/// returned by FindObjectsOfType is kept.
	/// </summary>
	public Spawner playerSpawner;
	public string achievementID=string.Empty;

	/// <summary>
	/// Instantiates the network manager's player prefab, spawns it on the network, then sets its
	/// faction to Blue, turns AI off and gives it 2000 credits. The AI flag is turned back on in
	/// Update, where the scripted AI component is attached in an inactive state.
	/// </summary>
	void Start()
	{
		GameObject aiSpawnerObject = (GameObject)GameObject.Instantiate(currentNetworkManager.playerPrefab,new Vector3(0,0,0),new Quaternion(0,0,0,0));
		
		NetworkServer.Spawn(aiSpawnerObject);
		aiSpawnerObject.GetComponent<Spawner>().Networkfaction=(int)Faction.Blue;
		aiSpawnerObject.GetComponent<Spawner>().AI=false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits=2000;
		// Saved before Update begins writing 0 to showToolTips every frame. OnDestroy writes this
		// value back.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();
	}

	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue; 

	void showContinueButton()
	{

	}

	void hideContinueButton()
	{

	}



	public GameObject pnl_CampaignDialogRed;
	public Text txt_CampaignDialogRed;
	public Button btn_ContinueBlue;

	public GameObject pnl_CampaignDialogBlue;
	public Text txt_CampaignDialogBlue;


	public GameObject exclamationMark;

	/// <summary>
	/// Index of the scripted step that Update dispatches to (0–16). It is advanced by the steps
	/// themselves or by continueCampaign.
	/// </summary>
	public int currentStep;
	public CameraControl camera_Main;
	int prevToolTipSetting;

	public float levelStartTime;


	/// <summary>
	/// Set in step1 from the netId of the player's first spawned soldier.
	/// </summary>
	NetworkInstanceId primaryBuilderInstanceID;
	NetworkInstanceId primaryFortInstanceID;

	/// <summary>
	/// Three star objects. On each one, the Image on its first child is enabled to mark a star as
	/// earned.
	/// </summary>
	public GameObject[] stars;
	public GameObject godRays;
	public bool prizeClaimed=false;

	public NetworkInstanceId tempMessageSoldierID;
	public float tempMessageStartTime = -1;
	/// <summary>
	/// Seconds from countdownStartTimer to the first frame the end condition holds. A value of zero
	/// means it has not been measured yet, which is what lets the end check compute it only once.
	/// </summary>
	public float totalInvasionTime;
	/// <summary>
	/// Stays at -1 until step13 records the time control passes to the player.
	/// </summary>
	public float countdownStartTimer = -1;
	public float secureStartTime = -1;
	public Text txt_Timer;

	/// <summary>
	/// When true, this ends the level through the same rating path as the player losing all snow
	/// forts.
	/// </summary>
	public bool winnerwinner=false;
	void Update()
	{
		if(!aiInitialized)
		{
			// Acts only once exactly two spawners exist: the player's and the one from Start.
			// aiInitialized is set only when a Blue spawner is found, so the search repeats every
			// frame until one is.
			Spawner[] spawns  = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if (spawns.Length==2){
				foreach(Spawner thisSpawn in spawns)
				{
					if (thisSpawn.faction==(int)Faction.Blue)
					{
						// Moves the Blue spawner 5 units right and sets AI to true. The added
						// EnemySpawnerCrushTheFortAI starts with activeAI false, so the enemy
						// stays passive until step13 turns it on.
						thisSpawn._transform.position = new Vector3(thisSpawn._transform.position.x+5, thisSpawn._transform.position.y, thisSpawn._transform.position.z);
						thisSpawn.AI = true;
						thisSpawn.gameObject.AddComponent<EnemySpawnerCrushTheFortAI>();
						aiInitialized = true;
						thisSpawn.gameObject.GetComponent<EnemySpawnerCrushTheFortAI>().activeAI = false;
						thisSpawn.GetComponent<EnemySpawnerCrushTheFortAI>().allowCatapults = true;
					}else{
						// Every spawner that is not Blue is flagged with
						// ignoreInitialCameraPosition.
						thisSpawn.ignoreInitialCameraPosition = true;
					}
				}

			}
			

		}	

		// Searches again every frame until a Red spawner is found. Later steps index playerSpawner
		// directly.
		if (playerSpawner==null)
		{
			Spawner[] spawns  = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner thisSpawn in spawns)
			{
				if (thisSpawn.faction==(int)Faction.Red)
				{
					playerSpawner = thisSpawn;
				}
			}
		}
		
		// Counts one single-player game, once, after the level has been loaded for more than 60
		// seconds.
		if(!logGameCount && Time.timeSinceLevelLoad>60)
		{
			logGameCount=true;
			PlayerPrefs.SetInt("SinglePlayerGameCount",PlayerPrefs.GetInt("SinglePlayerGameCount")+1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}


		// Written every frame, so tooltips stay off while this level runs. OnDestroy restores the
		// value saved in Start.
		PlayerPrefs.SetInt("showToolTips",0);



		// No step runs until the AI spawner reports setupComplete.
		if (AISpawner.setupComplete)
		{
			// During steps 0–3, every frame moves each command button to y=10000, z=-10000
			// (keeping its x) so it is off screen. step13 moves them back to y=10, z=0. Only
			// btn_Barrier is null-checked; a missing button of any other name throws here.
			if (currentStep<4)
			{
				GameObject GUIHelperButton = GameObject.Find("btn_Hurler");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				
				GUIHelperButton = GameObject.Find("btn_Defender");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				
				GUIHelperButton = GameObject.Find("btn_Builder");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				
				GUIHelperButton = GameObject.Find("btn_Catapult");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				
				GUIHelperButton = GameObject.Find("btn_Snowfort");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				
				GUIHelperButton = GameObject.Find("btn_Barrier");
				if (GameObject.Find("btn_Barrier")!=null)
				{
					GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
				}
				
				GUIHelperButton = GameObject.Find("btn_Snowman");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);

				GUIHelperButton = GameObject.Find("btn_RequestMedic");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);

				GUIHelperButton = GameObject.Find("btn_RequestTransport");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);

				GUIHelperButton = GameObject.Find("btn_PiercingCold");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);

				GUIHelperButton = GameObject.Find("btn_FlashFreeze");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);


				GUIHelperButton = GameObject.Find("btn_EmergencyFieldPromotion");
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10000,-10000);
			}else{

			}
		
			// Each check reads currentStep again, so a step that increments it lets the next step
			// run in the same frame. For example, when step4 reaches x≥60 it sets the step to 5.
			// step5 then advances to 6 and step6 advances to 7, all in one Update. step7 does not
			// advance itself, so the chain stops there.
			if (currentStep==0)
			{
				step0();
			}

			if (currentStep==1)
			{
				step1();
			}

			if (currentStep==2)
			{
				step2();
			}

			if (currentStep==3)
			{
				step3();
			}


			if (currentStep==4)
			{
				step4();
			}
			if (currentStep==5)
			{
				step5();
			}

			if (currentStep==6)
			{
				step6();
			}
			if (currentStep==7)
			{
				step7();
			}
			if (currentStep==8)
			{
				step8();
			}
			if (currentStep==9)
			{
				step9();
			}
			if (currentStep==10)
			{
				step10();
			}
			if (currentStep==11)
			{
				step11();
			}
			if (currentStep==12)
			{
				step12();
			}
			if (currentStep==13)
			{
				step13();
			}
			if (currentStep==14)
			{
				step14();
			}
			if (currentStep==15)
			{
				step15();
			}
			if (currentStep==16)
			{
				step16();
			}
			
			// The end check runs from step 4 on. It fires when the player spawner has no snow
			// forts left or winnerwinner is set, and it re-runs every frame while that holds, from
			// the time taken on the first of them.
			if (currentStep>3)
			{
				
				if(playerSpawner.spawnedSnowForts.Count==0 || winnerwinner)
				{
					// For example, if step13 started the countdown at Time.time=100 and the last
					// player fort falls at 850, totalInvasionTime is 750. That value scores 2
					// stars below.
					if (totalInvasionTime == 0)
					{
						totalInvasionTime = Time.time - countdownStartTimer;
					}
					// A saved rating of 3 is never overwritten, and a saved 2 is not lowered to 1.
					if (PlayerPrefs.GetInt("Campaign_Level10") !=3)
					{
						// The thresholds are: more than 900 s gives 3, more than 600 s gives 2,
						// otherwise 1. A longer hold earns more stars. For example, 400 s with a
						// saved 2 leaves the 2 in place.
						if (totalInvasionTime>900)
						{
							PlayerPrefs.SetInt("Campaign_Level10",3);
						}else if (totalInvasionTime>600)
						{
							PlayerPrefs.SetInt("Campaign_Level10",2);
						}else if(PlayerPrefs.GetInt("Campaign_Level10") != 2){
							PlayerPrefs.SetInt("Campaign_Level10",1);
						}
					}
					// All three star slots are shown. Only the child images chosen below mark
					// which stars were earned.
					stars[0].SetActive(true);
					stars[1].SetActive(true);
					stars[2].SetActive(true);
					// The displayed stars use the same thresholds as the saved rating.
					if (totalInvasionTime>900)
					{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled= true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled= true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled= true;
					}else if (totalInvasionTime>600){
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled= true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled= true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}else{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled= true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled= false;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled= false;
					}

				}
			}
			
		}
	}
	/// <summary>
	/// Builds the enemy layout in one call. It places two forts with placeFort(true) and four
	/// snowmen with placeSnowman(true), hides the dialog, locks camera input and requests a Builder
	/// for the player. It then advances to step 1 right away, so step1 runs in the same frame. If
	/// the AI has no soldiers yet, it also queues 15 units: 5 catapults, 6 hurlers and 4 guardians.
	/// </summary>
	public void step0()
	{
		
		GameObject currentSelectionObject = Instantiate(AISpawner.fortPrefab, new Vector3(-38,-.5f,-10), new Quaternion(0,0,0,0)) as GameObject;
		SnowFort thisFort = currentSelectionObject.GetComponent<SnowFort>();

		thisFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		// Each object goes through the same sequence: it becomes the spawner's currentSelection,
		// placing is set to true, its NetworkcurrentPosition is set, and then the place call runs.
		AISpawner.currentSelection = currentSelectionObject;
		AISpawner.placing = true;
		thisFort.NetworkcurrentPosition = new Vector3(-38,-.5f,-10);
		AISpawner.placeFort(true);
		
		
		currentSelectionObject = Instantiate(AISpawner.fortPrefab, new Vector3(45,-.5f,-10), new Quaternion(0,0,0,0)) as GameObject;
		thisFort = currentSelectionObject.GetComponent<SnowFort>();
		thisFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = currentSelectionObject;
		AISpawner.placing = true;
		thisFort.NetworkcurrentPosition = new Vector3(45,-.5f,-10);
		AISpawner.placeFort(true);
		
		Spawner thisSpawner = AISpawner;		
		GameObject currentSelection = (GameObject)Instantiate(thisSpawner.snowmanPrefab, new Vector3(-43,-.5f,-10), new Quaternion(0,0,0,0));
		Snowman thisCastle = currentSelection.GetComponent<Snowman>();
		thisCastle.Networkfaction = thisSpawner.faction;
		thisSpawner.currentSelection = currentSelection;
		thisSpawner.placing = true;
		thisCastle.NetworkcurrentPosition = new Vector3(-34,thisSpawner._transform.position.y,-10);
		
		thisSpawner.placeSnowman(true);
		currentSelection = (GameObject)Instantiate(thisSpawner.snowmanPrefab, new Vector3(40,-.5f,-10), new Quaternion(0,0,0,0));
		thisCastle = currentSelection.GetComponent<Snowman>();
		thisCastle.Networkfaction = thisSpawner.faction;
		thisSpawner.currentSelection = currentSelection;
		thisSpawner.placing = true;
		thisCastle.NetworkcurrentPosition = new Vector3(42,thisSpawner._transform.position.y,-10);
		
		thisSpawner.placeSnowman(true);
		currentSelection = (GameObject)Instantiate(thisSpawner.snowmanPrefab, new Vector3(10,-.5f,-10), new Quaternion(0,0,0,0));
		thisCastle = currentSelection.GetComponent<Snowman>();
		thisCastle.Networkfaction = thisSpawner.faction;
		thisSpawner.currentSelection = currentSelection;
		thisSpawner.placing = true;
		thisCastle.NetworkcurrentPosition = new Vector3(42,thisSpawner._transform.position.y,-10);
		
		thisSpawner.placeSnowman(true);


		currentSelection = (GameObject)Instantiate(thisSpawner.snowmanPrefab, new Vector3(15,-.5f,-10), new Quaternion(0,0,0,0));
		thisCastle = currentSelection.GetComponent<Snowman>();
		thisCastle.Networkfaction = thisSpawner.faction;
		thisSpawner.currentSelection = currentSelection;
		thisSpawner.placing = true;
		thisCastle.NetworkcurrentPosition = new Vector3(42,thisSpawner._transform.position.y,-10);
		
		thisSpawner.placeSnowman(true);

		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = false;
		// The soldier is requested through the player spawner's command call. step1 and step2 wait
		// until it shows up in spawnedSoldiers.
		playerSpawner.CallCmd_SpawnSoldier((int)Unit_Type.Builder);
		currentStep++;
		if (playerSpawner.spawnedSoldiers.Count==0)
		{
		}

		// This guard keeps step0 from adding a second wave on top of an army that already exists.
		if (AISpawner.spawnedSoldiers.Count==0)
		{
			AISpawner.spawnSoldier((int)Unit_Type.Catapult);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);
			AISpawner.spawnSoldier((int)Unit_Type.Catapult);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);
			AISpawner.spawnSoldier((int)Unit_Type.Guardian);
			AISpawner.spawnSoldier((int)Unit_Type.Guardian);
			AISpawner.spawnSoldier((int)Unit_Type.Guardian);
			AISpawner.spawnSoldier((int)Unit_Type.Guardian);
			AISpawner.spawnSoldier((int)Unit_Type.Catapult);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);
			AISpawner.spawnSoldier((int)Unit_Type.Catapult);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);
			AISpawner.spawnSoldier((int)Unit_Type.Catapult);
			AISpawner.spawnSoldier((int)Unit_Type.Hurler);

		}
	}
	/// <summary>
	/// A value of -1 means unset. step7 records the time on its first call. step8 overwrites it
	/// with the current time, and step9 measures its 5-second wait from that.
	/// </summary>
	public float currentStepStartTime = -1;
	/// <summary>
	/// Does nothing until the player's first soldier exists, then runs once and advances. It
	/// upgrades every fort on both sides to fully built ice, opens slots, centres the camera and
	/// moves eight enemy soldiers into position. It needs at least three enemy forts and eight
	/// enemy soldiers. Entries 4–7 of spawnedSoldiers must be Catapults, or the casts below throw.
	/// </summary>
	public void step1()
	{


		if (playerSpawner.spawnedSoldiers.Count>0)
		{
			Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = thisSoldier.netId;
			// The AI spawner's audio is muted here, and step13 restores it to 0.5.
			AISpawner.GetComponent<AudioSource>().volume = 0;

			foreach(SnowFort thisFort in playerSpawner.spawnedSnowForts)
			{
				// This is assigned inside the loop, so with one or more forts the final value is
				// 2000. With no forts, credits are left unchanged. Enemy credits behave the same
				// way with 3000.
				playerSpawner.Networkcredits = 2000;
				thisFort.Networklevel = (int)Level.ice;
				// Every block is forced to active, placed and built at full health before
				// updateFortToLevel applies the ice level.
				foreach(SnowBlock currentBlock in thisFort.blocks)
				{
					currentBlock.Networkactive = true;
					currentBlock.Networkplaced = true;
					currentBlock.Networkbuilt = true;
					currentBlock.Networkhealth = currentBlock.maxHealth;
				}
				thisFort.updateFortToLevel();
				
				foreach(SnowFortSlot slot in thisFort.slots)
				{
					slot.Networkactive = true;
				}
			}
			int count = 0;
			foreach(SnowFort thisFort in AISpawner.spawnedSnowForts)
			{
				// Only the first enemy fort in list order is moved 5 units left; for example, x=45
				// becomes 40.
				if (count == 0)
				{
					thisFort.NetworkcurrentPosition = new Vector3(thisFort.currentPosition.x -5,thisFort.currentPosition.y,thisFort.currentPosition.z);
				}
				AISpawner.Networkcredits = 3000;
				thisFort.Networklevel = (int)Level.ice;
				foreach(SnowBlock currentBlock in thisFort.blocks)
				{
					currentBlock.Networkactive = true;
					currentBlock.Networkplaced = true;
					currentBlock.Networkbuilt = true;
					currentBlock.Networkhealth = currentBlock.maxHealth;
				}
				thisFort.updateFortToLevel();
				
				foreach(SnowFortSlot slot in thisFort.slots)
				{
					slot.Networkactive = true;
					// Every enemy slot is opened. On the player's first fort, only slot 1 is
					// opened (below).
					slot.Networkclosed = false;
				}
				count++;
			}
				
			SnowFort thisPlayerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
			thisPlayerFort.slots[1].Networkclosed = false;
			
			camera_Main.movetoXPosition(thisSoldier.currentPosition.x+6,Time.time,0);
			
			
			Spawner thisAISpawner = AISpawner;
			SnowFort thisEnemyFort = (SnowFort)thisAISpawner.spawnedSnowForts[1];
			SnowFortSlot thisSlot = thisEnemyFort.slots[3];
			
			Soldier currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[0];
			thisSlot = thisEnemyFort.slots[2];
			// Soldiers 0 and 1 go one unit right of enemy fort 1. Soldiers 2 and 3 go one unit
			// right of fort 2. Each keeps its own z and takes the fort's y.
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +1, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[1];
			thisSlot = thisEnemyFort.slots[1];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +1, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);

			thisEnemyFort = (SnowFort)thisAISpawner.spawnedSnowForts[2];
			thisSlot = thisEnemyFort.slots[0];
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[2];
			thisSlot = thisEnemyFort.slots[2];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +1, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[3];
			thisSlot = thisEnemyFort.slots[1];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +1, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);			
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[4];
			// Soldiers 4 and 5 go 10 units right of fort 2, soldier 6 goes 14 right of it, and
			// soldier 7 goes 2 right of fort 0. Each is held in place with a throwing power picked
			// from 38 to 42.
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +10, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			((Catapult)currentSoldier).NetworkholdingPosition = true;
			((Catapult)currentSoldier).NetworkthrowingPower = Random.Range(38f,42f);
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[5];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +10, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			((Catapult)currentSoldier).NetworkholdingPosition = true;
			((Catapult)currentSoldier).NetworkthrowingPower = Random.Range(38f,42f);
			
			thisEnemyFort = (SnowFort)thisAISpawner.spawnedSnowForts[2];

			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[6];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +14, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			((Catapult)currentSoldier).NetworkholdingPosition = true;
			((Catapult)currentSoldier).NetworkthrowingPower = Random.Range(38f,42f);
			
			thisEnemyFort = (SnowFort)thisAISpawner.spawnedSnowForts[0];
			
			currentSoldier = (Soldier)thisAISpawner.spawnedSoldiers[7];
			currentSoldier._transform.position = new Vector3(thisEnemyFort._transform.position.x +2, thisEnemyFort._transform.position.y, currentSoldier.currentPosition.z);
			((Catapult)currentSoldier).NetworkholdingPosition = true;
			((Catapult)currentSoldier).NetworkthrowingPower = Random.Range(38f,42f);
			
			currentStep++;
			
		}
	}

	/// <summary>
	/// Repeats every frame, setting player credits to 2500 and keeping the dialog anchored. Once
	/// the soldier passes x=-70, it also tracks the camera and shows the supply-line dialog. It
	/// never advances itself and waits for continueCampaign.
	/// </summary>
	public void step2()
	{
		
		if (playerSpawner.spawnedSoldiers.Count>0)
		{
			playerSpawner.Networkcredits = 2500;
			SnowFort thisEnemyFort = (SnowFort)AISpawner.spawnedSnowForts[0]; 
			Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			// The dialog panel follows the soldier, 4 units above its current position. Most later
			// steps repeat this every frame.
			pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
			if (thisSoldier.currentPosition.x > -70)
			{
				camera_Main.movetoXPosition(thisSoldier.currentPosition.x+6,Time.time,0);
				txt_CampaignDialogRed.text = "Our supply lines have caught up with us. We can take back these forts we just lost.";
				pnl_CampaignDialogRed.SetActive(true);
			}


		}
	}
	public void step3()
	{
		// Parks the AI spawner 8 units past the camera's maxX; for example, maxX 60 puts it at 68.
		// This step waits for continueCampaign.
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX +8,AISpawner.currentPosition.y,AISpawner.currentPosition.z);
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		// In this step the soldier is stopped once it passes x=-65. From step4 on, the limit is
		// -25. Networkblocked is set here but never cleared by this class.
		if (thisSoldier.currentPosition.x > -65)
		{
			thisSoldier.Networkblocked = true;
		}

		txt_CampaignDialogRed.text = "They've made good use of this time too and have heavy fortifications just past this hill.";

		pnl_CampaignDialogRed.SetActive(true);
	}

	/// <summary>
	/// Pans the camera right each frame by a step that shrinks as x grows: 0.33 below 0, 0.25 below
	/// 20, 0.2 below 40, 0.1 below 50 and 0.05 below 60. Lerp clamps Time.time to 1, so after the
	/// first second each call simply adds the step. The pan is per frame, so going from x=0 to 20
	/// takes 80 frames. At x≥60 it advances.
	/// </summary>
	public void step4()
	{
		
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}

		if (camera_Main._transform.position.x< 0)
		{
			camera_Main._transform.position = Vector3.Lerp(camera_Main._transform.position, new Vector3(camera_Main._transform.position.x+.33f, camera_Main._transform.position.y, camera_Main._transform.position.z),Time.time);
		}else if (camera_Main._transform.position.x< 20)
		{
			camera_Main._transform.position = Vector3.Lerp(camera_Main._transform.position, new Vector3(camera_Main._transform.position.x+.25f, camera_Main._transform.position.y, camera_Main._transform.position.z),Time.time);
		}else if (camera_Main._transform.position.x< 40)
		{
			camera_Main._transform.position = Vector3.Lerp(camera_Main._transform.position, new Vector3(camera_Main._transform.position.x+.2f, camera_Main._transform.position.y, camera_Main._transform.position.z),Time.time);
		}else if (camera_Main._transform.position.x< 50)
		{
			camera_Main._transform.position = Vector3.Lerp(camera_Main._transform.position, new Vector3(camera_Main._transform.position.x+.1f, camera_Main._transform.position.y, camera_Main._transform.position.z),Time.time);
		}else if (camera_Main._transform.position.x< 60)
		{
			camera_Main._transform.position = Vector3.Lerp(camera_Main._transform.position, new Vector3(camera_Main._transform.position.x+.05f, camera_Main._transform.position.y, camera_Main._transform.position.z),Time.time);
		}else{
			currentStep++;
		}
	}
	/// <summary>
	/// Moves the camera back to the soldier and advances at once, so step6 runs in the same frame.
	/// </summary>
	public void step5()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		camera_Main.movetoXPosition(thisSoldier._transform.position.x,Time.time, 0);
		currentStep++;


	}
	/// <summary>
	/// Shows the snowball dialog and puts the exclamation mark 3 units above the object named
	/// RollingSnowball, which must exist. It resets the step timer to -1 and advances, so step7
	/// starts in the same frame.
	/// </summary>
	public void step6()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "Our scouts are reporting a giant snowball on the top of the hill.  Apparently left by a group of teenagers.";
		pnl_CampaignDialogRed.SetActive(true);
		GameObject snowball = GameObject.Find("RollingSnowball");
		exclamationMark.transform.position = new Vector3(snowball.transform.position.x,snowball.transform.position.y+3,snowball.transform.position.z);
		exclamationMark.SetActive(true);
		currentStepStartTime=-1;
		currentStep++;
	}
	/// <summary>
	/// Repeats step6's dialog every frame and keeps the marker over the snowball while it moves. It
	/// waits for continueCampaign.
	/// </summary>
	public void step7()
	{
		if (currentStepStartTime==-1)
		{
			currentStepStartTime = Time.time;
		}
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "Our scouts are reporting a giant snowball on the top of the hill.  Apparently left by a group of teenagers.";
		pnl_CampaignDialogRed.SetActive(true);
		GameObject snowball = GameObject.Find("RollingSnowball");
		exclamationMark.transform.position = new Vector3(snowball.transform.position.x,snowball.transform.position.y+3,snowball.transform.position.z);
		exclamationMark.SetActive(true);

	}
	/// <summary>
	/// Points the camera at the snowball, advances and timestamps. step9 then runs in the same
	/// frame, sees almost no time elapsed, and waits.
	/// </summary>
	public void step8()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];

		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		GameObject snowball = GameObject.Find("RollingSnowball");
		camera_Main.movetoXPosition(snowball.transform.position.x,Time.time, 0);
		currentStep++;
		currentStepStartTime = Time.time;
	}
	/// <summary>
	/// Nothing happens, not even the block check, until more than 5 s have passed since step8. For
	/// example, if step8 ran at t=120, the dialog appears on the first frame after t=125 and the
	/// step advances.
	/// </summary>
	public void step9()
	{
		if (Time.time - currentStepStartTime > 5f)
		{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "Apparently the enemy isn't aware of the snowball... The path up the hill is obscured by trees.";
		pnl_CampaignDialogRed.SetActive(true);
		currentStep++;
		}

	}
	/// <summary>
	/// Returns the camera to the soldier and advances, so step11 runs in the same frame.
	/// </summary>
	public void step10()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		camera_Main.movetoXPosition(thisSoldier._transform.position.x,Time.time, 0);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		currentStep++;
		
	}
	/// <summary>
	/// Only keeps the dialog anchored and applies the block rule, until continueCampaign moves on
	/// to step12.
	/// </summary>
	public void step11()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
	}
	/// <summary>
	/// Shows the final briefing and hides the snowball marker. It waits for continueCampaign.
	/// </summary>
	public void step12()

	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(thisSoldier.currentPosition.x,thisSoldier.currentPosition.y+4,thisSoldier.currentPosition.z);
		if (thisSoldier.currentPosition.x > -25)
		{
			thisSoldier.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "Take this base with as few casualties as possible!";
		pnl_CampaignDialogRed.SetActive(true);
		exclamationMark.SetActive(false);
	}
	/// <summary>
	/// Hands over control. It hides the dialog, enables camera input, turns on the AI and its
	/// component, and puts the command buttons back at y=10, z=0. It gives the AI 5000 credits,
	/// income 100 and a soldier cap of 10, restores audio and starts the countdown. It then
	/// advances to step14, which is empty, so after this only Update's end check remains active.
	/// </summary>
	public void step13()
	{
		Soldier thisSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			pnl_CampaignDialogRed.SetActive(false);
			if (countdownStartTimer<=0)
			{
				countdownStartTimer = Time.time;
			}
			pnl_CampaignDialogRed.SetActive(false);
			camera_Main.inputEnabled = true;
			AISpawner.AI = true;
			AISpawner.gameObject.GetComponent<EnemySpawnerCrushTheFortAI>().activeAI = true;
			
			GameObject GUIHelperButton = GameObject.Find("btn_Hurler");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			GUIHelperButton = GameObject.Find("btn_Defender");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			GUIHelperButton = GameObject.Find("btn_Builder");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			GUIHelperButton = GameObject.Find("btn_Catapult");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			GUIHelperButton = GameObject.Find("btn_Snowfort");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			GUIHelperButton = GameObject.Find("btn_Barrier");
			if (GameObject.Find("btn_Barrier")!=null)
			{
				GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			}
			
			GUIHelperButton = GameObject.Find("btn_Snowman");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);

			GUIHelperButton = GameObject.Find("btn_RequestMedic");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);

			GUIHelperButton = GameObject.Find("btn_RequestTransport");
		GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);

			GUIHelperButton = GameObject.Find("btn_PiercingCold");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);

			GUIHelperButton = GameObject.Find("btn_FlashFreeze");
		GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);

			
			GUIHelperButton = GameObject.Find("btn_EmergencyFieldPromotion");
			GUIHelperButton.transform.position = new Vector3(GUIHelperButton.transform.position.x,10,0);
			
			AISpawner.Networkcredits=5000;
			AISpawner.baseIncome = 100;
			AISpawner.baseMaxSoldiers = 10;
			countdownStartTimer = Time.time;
				AISpawner.GetComponent<AudioSource>().volume = .5f;
			currentStep++;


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
	/// Moves the script on by one step. Steps 2, 3, 7, 11 and 12 stay put until this is called, and
	/// the next step runs on the following Update.
	/// </summary>
	public void continueCampaign()
	{
		currentStep++;
	}

	/// <summary>
	/// Hides the dialog on every call. The win count increases only on the first call for this
	/// level instance.
	/// </summary>
	public override void logSinglePlayerWin()
	{
		pnl_CampaignDialogRed.SetActive(false);
		if(!logWin)
		{
			logWin=true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins")+1);
		}
	}	
	
	/// <summary>
	/// Hover state for the leave button: shows its label and turns its Image child to 180°.
	/// MainMenuOut reverses this to 90°. Both require btn_LeaveGame to have a Text child and a
	/// child named Image.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,180);
	}
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,90);
	}
	/// <summary>
	/// Stops the client, then the host. It shuts down and re-initialises the network transport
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

	/// <summary>
	/// Writes back the tooltip setting saved in Start, undoing the per-frame override from Update.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips",prevToolTipSetting);
	}
	
	
	private void UNetVersion()
	{
		
	}
	
	/// <summary>
	/// Adds no sync data of its own. It returns whether the base class wrote any; OnDeserialize
	/// likewise defers fully to the base.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		bool wroteSyncVar = false;
		wroteSyncVar = base.OnSerialize (writer, forceAll);
		return wroteSyncVar;
	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		base.OnDeserialize (reader, initialState);
	}
}
