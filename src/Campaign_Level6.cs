/*
 * Runs a scripted defence scenario as a step machine: each frame Update calls the stepN method
 * that matches currentStep, and each step either waits on a condition or advances currentStep
 * itself. Start spawns a second Spawner for the enemy side, and Update later turns it into an
 * inactive wave AI and finds the player's Spawner. Steps 0–2 build and upgrade the player's forts
 * and lead soldier, and steps 3–7 run dialog and a two-minute countdown before the AI is switched
 * on. Step 8 tracks invasion time, shows timed messages and forces a win after fifteen minutes.
 * After step 3, Update stores stars and grants a prize once the enemy has no forts or winnerwinner
 * is set.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Campaign_Level6 : SinglePlayerScenario {
	/// <summary>
	/// aiInitialized stops the Spawner scan once the enemy AI component is attached, gameCounted
	/// limits the played-game counter to one increment, and winCounted does the same for the win
	/// counter.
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
	/// Drives the dispatch in Update. Steps 3 and 5 never advance it themselves, so
	/// continueCampaign is what moves past them.
	/// </summary>
	public int currentStep=0;

	public CameraControl camera_Main;

	/// <summary>
	/// Holds the player's tooltip preference, read in Start, so that OnDestroy can restore it after
	/// Update forces tooltips off every frame.
	/// </summary>
	int prevToolTipSetting;

	public float levelStartTime;

	NetworkInstanceId primaryBuilderInstanceID;
	NetworkInstanceId primaryFortInstanceID;

	/// <summary>
	/// Starts negative so step4 can tell that it has not yet stored its start time.
	/// </summary>
	public float currentStepStartTime = -1;
	
	public string achievementID = string.Empty;

	/// <summary>
	/// Three star objects; the first child of each carries the Image that marks the star as earned.
	/// </summary>
	public GameObject[] stars;

	public float secureStartTime = -1;
	/// <summary>
	/// Set to Time.time in step5, and reset when step7 starts the invasion, so it first times the
	/// countdown and then the invasion. Values of zero or below mean it has not been started.
	/// </summary>
	public float countdownStartTimer = -1;
	public float tempMessageStartTime = -1;

	public GameObject godRays;

	/// <summary>
	/// Network id of the player soldier that the timed step8 messages are attached to. It is not
	/// cleared between message windows, so a soldier picked earlier is reused if it still exists.
	/// </summary>
	public NetworkInstanceId tempMessageSoldierID;

	/// <summary>
	/// Seconds since the invasion began, recomputed at the end of every step8 call. It decides both
	/// the message windows and the star count, for example 500 s gives two stars.
	/// </summary>
	public float totalInvasionTime;

	/// <summary>
	/// Set by step8 when the forced-win condition is met, so the win block in Update fires even
	/// while enemy forts remain.
	/// </summary>
	public bool winnerwinner = false;
	
	/// <summary>
	/// Ensures the prize roll in the win block runs only once, even though that block is reached
	/// again every frame after a win.
	/// </summary>
	public bool prizeClaimed;

	// Use this for initialization
	void Start () {
		// Creates the enemy's Spawner from the same player prefab and spawns it on the network. It
		// starts with faction 1, 2000 credits and AI off, and Update switches AI on later.
		GameObject aiSpawnerObject = (GameObject)Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		NetworkServer.Spawn(aiSpawnerObject);
		
		
		aiSpawnerObject.GetComponent<Spawner>().Networkfaction=1;
		aiSpawnerObject.GetComponent<Spawner>().AI=false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits=2000;

		// Saved before Update starts overwriting the tooltip preference with 0 each frame.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();
	}

	void showContinueButton(){
	}

	void hideContinueButton(){
	}

	// Update is called once per frame
	void Update () {
		
		
		// Waits until exactly two Spawners exist, the player's and the one made in Start. It then
		// gives the faction 1 Spawner an endless-waves AI that stays inactive until step7, and
		// sets ignoreInitialCameraPosition on the other one.
		if(!aiInitialized){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawners.Length==2){
				foreach(Spawner current in spawners){
					if(current.faction==1){
						current.AI=true;
						current.gameObject.AddComponent<EnemySpawnerEndlessWavesAI>();
						aiInitialized=true;
						current.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI=false;
						current.GetComponent<EnemySpawnerEndlessWavesAI>().allowCatapults=true;
					}else{
						current.ignoreInitialCameraPosition=true;
					}
				}
			}
		}



		// Repeats the scan every frame until a faction 0 Spawner is found. If several match, the
		// last one in the returned array is used.
		if(playerSpawner==null){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner current in spawners){
				if(current.faction==0){
					playerSpawner=current;
				}
			}
		}

		// Counts the game as played once, after the level has run for 60 seconds, and sets
		// scenario_firstMinutePassed so that a loss does not count it a second time.
		if(!gameCounted && Time.timeSinceLevelLoad>60){
			gameCounted=true;
			PlayerPrefs.SetInt("SinglePlayerGameCount",PlayerPrefs.GetInt("SinglePlayerGameCount")+1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}

		// Tooltips are forced off on every frame; OnDestroy puts back the value saved in Start.
		PlayerPrefs.SetInt("showToolTips",0);

		// Nothing below runs until the enemy Spawner reports setupComplete, so the step machine
		// cannot start before the AI side exists.
		if(AISpawner.setupComplete){

			//Speed up tutorial disable buttons until they are unlocked normally
			if(currentStep<4){
				// Hides the build and ability buttons by moving them far off screen on every frame
				// before step 4. They stay there during steps 4 and 5 and come back only in step6.
				// Only btn_Barrier is null-checked, so every other button must exist in the scene.
				string buttonname = "btn_Hurler";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_Defender";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_Builder";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_Catapult";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_Snowfort";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_Barrier";
				if(GameObject.Find(buttonname)!=null){
					GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				}
				buttonname = "btn_Snowman";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_RequestMedic";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_RequestTransport";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_PiercingCold";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_FlashFreeze";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
				buttonname = "btn_EmergencyFieldPromotion";
				GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10000, -10000);
			}
			
			// These are separate ifs, not else-ifs, so a step that advances currentStep lets the
			// next step run in the same frame. For example, step6 raises it to 7 and step7 then
			// runs at once.
			if(currentStep==0){
				step0();
			}
			
			if(currentStep==1){
				step1();
			}
			
			if(currentStep==2){
				step2();
			}
			
			if(currentStep==3){
				step3();
			}
			
			if(currentStep==4){
				step4();
			}
			
			if(currentStep==5){
				step5();
			}
			
			if(currentStep==6){
				step6();
			}
			
			if(currentStep==7){
				step7();
			}
			
			if(currentStep==8){
				step8();
			}
			
			if(currentStep==9){
				step9();
			}
			
			if(currentStep==10){
				step10();
			}
			
			if(currentStep==11){
				step11();
			}
			
			if(currentStep==12){
				step12();
			}
			
			if(currentStep==13){
				step13();
			}
			
			if(currentStep==14){
				step14();
			}
			
			if(currentStep==15){
				step15();
			}
			
			if(currentStep==16){
				step16();
			}
			
			///WINNER
			
			if(currentStep>3){
				// The win test runs only after step 3. It fires when the enemy has no forts left
				// or step8 has set winnerwinner.
				if(AISpawner.spawnedSnowForts.Count==0 || winnerwinner){
					
					// Stores a star rating of 1–3 by invasion time: more than 900 s gives 3, more
					// than 420 s gives 2, otherwise 1. A stored 3 is never touched and a stored 2
					// is never lowered, so a stored 2 followed by a 300 s win stays 2.
					if(PlayerPrefs.GetInt("Campaign_Level6")!=3){
						if(totalInvasionTime>15*60){
							PlayerPrefs.SetInt("Campaign_Level6",3);
						}else if(totalInvasionTime>7*60){
							PlayerPrefs.SetInt("Campaign_Level6",2);
						}else if(PlayerPrefs.GetInt("Campaign_Level6")!=2){
							PlayerPrefs.SetInt("Campaign_Level6",1);
						}
					}
					
					if(!prizeClaimed){
						prizeClaimed = true;
						//Give Prize
						if(!PlayerPrefs.HasKey("InitialUltimateShield")){
							PlayerPrefs.SetInt("InitialUltimateShield",1);
						}
						
						// Runs only when UltimateShield is below 300. A roll above 0.98, about a
						// 2% chance, sets it to 300; any other roll sets it to 3.
						if(PlayerPrefs.GetInt("UltimateShield")<300){
							if(Random.Range(0.00f,1.00f)>0.98f){
								PlayerPrefs.SetInt("UltimateShield",300);
							}else{
								PlayerPrefs.SetInt("UltimateShield",3);
							}
						}
					}


					stars[0].SetActive(true);
					stars[1].SetActive(true);
					stars[2].SetActive(true);
					
					

					// Shows the earned star images using the same 900 s and 420 s thresholds as
					// the stored rating.
					if(totalInvasionTime>15*60){
						
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
					}else if(totalInvasionTime>7*60){
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}else{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = false;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Runs in a single frame. It hides the dialog, locks camera input, asks for one soldier with
	/// 100 energy, and places five player forts: four at ground height along x = -10, 5, 15 and 25,
	/// and one raised at (-5, 6.25). Each fort goes through the same sequence: set its faction,
	/// make it the spawner's current selection in placing mode, set its position, then call
	/// placeFort.
	/// </summary>
	public void step0(){
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled=false;
		
		playerSpawner.CallCmd_SpawnSoldier(1);
		playerSpawner.NetworkcurrentEnergy = 100;
		currentStep+=1;
		
		//Create the player's forts
		GameObject selection=(GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(-10, -0.5F,-10), new Quaternion(0, 0, 0, 0));
		SnowFort fort = selection.GetComponent<SnowFort>();
		
		fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
		playerSpawner.currentSelection = selection;
		playerSpawner.placing=true;
		fort.NetworkcurrentPosition= new Vector3(-10, -0.5F,-10);
		playerSpawner.placeFort(true);
		
		
		selection=(GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(5, -0.5F,-10), new Quaternion(0, 0, 0, 0));
		fort = selection.GetComponent<SnowFort>();
		
		fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
		playerSpawner.currentSelection = selection;
		playerSpawner.placing=true;
		fort.NetworkcurrentPosition= new Vector3(5, -0.5F,-10);
		playerSpawner.placeFort(true);
		
		
		
		selection=(GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(15, -0.5F,-10), new Quaternion(0, 0, 0, 0));
		fort = selection.GetComponent<SnowFort>();
		
		fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
		playerSpawner.currentSelection = selection;
		playerSpawner.placing=true;
		fort.NetworkcurrentPosition= new Vector3(15, -0.5F,-10);
		playerSpawner.placeFort(true);
		
		selection=(GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(25, -0.5F,-10), new Quaternion(0, 0, 0, 0));
		fort = selection.GetComponent<SnowFort>();
		
		fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
		playerSpawner.currentSelection = selection;
		playerSpawner.placing=true;
		fort.NetworkcurrentPosition= new Vector3(25, -0.5F,-10);
		playerSpawner.placeFort(true);


		selection=(GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(-5, (6.25f),-10), new Quaternion(0, 0, 0, 0));
		fort = selection.GetComponent<SnowFort>();
		
		fort.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
		playerSpawner.currentSelection = selection;
		playerSpawner.placing=true;
		fort.NetworkcurrentPosition= new Vector3(-5, (6.25f),-10);
		// The raised fort also gets an AI position one unit left of and one unit above its
		// transform.
		fort.setPositionAI(new Vector3(fort.transform.position.x-1.0f,fort.transform.position.y+1.00f,fort.transform.position.z), Mathf.RoundToInt(1.00f));
		playerSpawner.placeFort(true);
	}
	
	/// <summary>
	/// Waits until the requested soldier appears in spawnedSoldiers, because step0 only requests
	/// it. The first soldier becomes the primary builder and gets more walk force, level 4, a
	/// longer throw and 4 maximum health, healed to full.
	/// </summary>
	public void step1(){//STEP 1 -------------------------------------------------------------
		
		if(playerSpawner.spawnedSoldiers.Count>0){

			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = primaryBuilder.netId;
			
			primaryBuilder.NetworkwalkForce = 1.1f;
			primaryBuilder.Networklevel = 4;
			primaryBuilder.NetworkthrowingPower = 1.33f;//Increases the throwing distance
			primaryBuilder.NetworkmaxHealth = 4;//Increases maximum health. 
			primaryBuilder.Networkhealth = primaryBuilder.maxHealth;//Heals to full.

			// Mutes the enemy Spawner's audio until step7 raises it to 0.5 when the invasion
			// starts.
			AISpawner.GetComponent<AudioSource>().volume = 0.0f;
			
			// Upgrades every player fort to level 3, with all blocks active, placed, built and at
			// full health, and all slots active. The 20000 credits are reset inside the loop and
			// are later overwritten with 2500 in step2.
			foreach(SnowFort current in playerSpawner.spawnedSnowForts){
				playerSpawner.Networkcredits = 20000;
				current.Networklevel=3;
				foreach(SnowBlock j in current.blocks){
					
					j.Networkactive = true;
					j.Networkplaced = true;
					j.Networkbuilt = true;
					j.Networkhealth=j.maxHealth;
				}
				
				current.updateFortToLevel();
				foreach(SnowFortSlot j in current.slots){
					j.Networkactive = true;
				}
			}
			
			// Opens slot 1 on the first player fort.
			SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
			playerFort.slots[1].Networkclosed=false;
			
			//Move the camera to the soldier
			camera_Main.movetoXPosition(primaryBuilder.currentPosition.x+6,Time.time,0);
			currentStep+=1;
		}
	}
	
	/// <summary>
	/// Moves the enemy's first fort to x = 100, so the enemy must own at least one fort by now.
	/// Once the builder is past x = -60 it centres the camera 6 units ahead of him and shows the
	/// warning dialog.
	/// </summary>
	public void step2(){//STEP 2 -------------------------------
		
		if(playerSpawner.spawnedSoldiers.Count>0){
			playerSpawner.Networkcredits = 2500;
			SnowFort enemyFort = (SnowFort)AISpawner.spawnedSnowForts[0];
			enemyFort.NetworkcurrentPosition = new Vector3(100, enemyFort.currentPosition.y, enemyFort.currentPosition.z);
			
			Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
			if(primaryBuilder.currentPosition.x > -60){
				camera_Main.movetoXPosition(primaryBuilder.currentPosition.x+6,Time.time,0);
				
				txt_CampaignDialogRed.text = "Sir! Scouts are reporting a massive force closing in on us.";
				pnl_CampaignDialogRed.SetActive(true);
				currentStep+=1;
			}
		}
	}
	
	public void step3(){//STEP 3 -------------------------------
		// Keeps the enemy Spawner 8 units beyond the camera's maximum x on every frame.
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX+8,AISpawner.currentPosition.y,AISpawner.currentPosition.z);
		
		Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
		// Keeps the dialog 4 units above the builder and stops him past x = -25. This step never
		// advances currentStep, so the dialog stays up until continueCampaign is called.
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
		
		if(primaryBuilder.currentPosition.x > -25){
			primaryBuilder.Networkblocked=true;
		}
	}
	
	public void step4(){//STEP 4 -------------------------------
		Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
		
		if(primaryBuilder.currentPosition.x > -25){
			primaryBuilder.Networkblocked=true;
		}
		
		// Records the first frame of step 4 using the negative start value as a marker.
		if(currentStepStartTime<0){
			currentStepStartTime = Time.time;
		}
		
		// Vector3.Lerp clamps its factor to 1, and Time.time is past 1 by now, so the camera
		// simply moves 0.33 units right each frame until it reaches x = 48. It then pans back to 6
		// units ahead of the builder and advances.
		if(camera_Main.transform.position.x<48){
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position,new Vector3((camera_Main.transform.position.x+0.33f),camera_Main.transform.position.y,camera_Main.transform.position.z),Time.time);
			txt_CampaignDialogRed.text = "Set up the defenses as quickly as possible!";

		}else{
			//Pan back to the soldier
			camera_Main.movetoXPosition(primaryBuilder.currentPosition.x+6,Time.time,0);
			currentStep+=1;
		}
	}
	
	public void step5(){//STEP 5 -------------------------------
		Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
		
		// Starts the countdown here, so time spent reading step 5's dialog already counts toward
		// step7's 120 s.
		if(countdownStartTimer<=0){
			countdownStartTimer = Time.time;
		}
	}
	
	/// <summary>
	/// Runs for one frame only. It repeats the countdown start as a guard, hides the dialog, gives
	/// camera control back, moves every hidden button back to y = 10, z = 0, and advances. Step7
	/// then runs in the same frame.
	/// </summary>
	public void step6(){
		Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
		
		if(countdownStartTimer<=0){
			countdownStartTimer = Time.time;
		}
		
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled=true;
		
		
		string buttonname = "btn_Hurler";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_Defender";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_Builder";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_Catapult";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_Snowfort";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_Barrier";
		if(GameObject.Find(buttonname)!=null){
			GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		}
		buttonname = "btn_Snowman";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_RequestMedic";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_RequestTransport";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_PiercingCold";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_FlashFreeze";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);
		buttonname = "btn_EmergencyFieldPromotion";
		GameObject.Find(buttonname).transform.position = new Vector3(GameObject.Find(buttonname).transform.position.x, 10, 0);

		currentStep+=1;
	}

	public void step7(){
		if(countdownStartTimer<=0){
			countdownStartTimer = Time.time;
		}
		Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
		
		// The branches here are not exclusive. After 60 s the warning is shown every frame, and
		// between 80 and 120 s the next branch hides it again in the same frame, so the panel is
		// visible only from 60 to 80 s.
		if(Time.time - countdownStartTimer>60){
			pnl_CampaignDialogRed.SetActive(true);
			txt_CampaignDialogRed.text = "We've got about another minute!";
			btn_Continue.gameObject.SetActive(false);
		}
		
		if(Time.time - countdownStartTimer>80 && Time.time - countdownStartTimer<120){
			pnl_CampaignDialogRed.SetActive(false);
			
		}
		
		// At 120 s it gives the enemy credits, income, energy regeneration and a 15-soldier cap,
		// activates the wave AI, restarts countdownStartTimer as the invasion clock, jumps to step
		// 8 and unmutes the enemy audio.
		if(Time.time - countdownStartTimer>120){
			pnl_CampaignDialogRed.SetActive(true);
			txt_CampaignDialogRed.text = "They're here!";
			
			AISpawner.Networkcredits = 5000;
			AISpawner.baseIncome = 100;
			AISpawner.baseEnergyRegen = 50.0f;
			AISpawner.baseMaxSoldiers = 15;
			
			AISpawner.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI=true;
			countdownStartTimer = Time.time;
			currentStep=8;
			AISpawner.GetComponent<AudioSource>().volume = 0.5f;
		}
	}

	public void step8(){
		// Chooses a message window from totalInvasionTime. "They're here!" follows the builder for
		// 7 s and then hides. The other windows are 620–630 s, 800–820 s and 300–320 s, and
		// outside all of them the dialog is hidden and cleared.
		if(totalInvasionTime<20){
			if(Time.time - countdownStartTimer>7){
				pnl_CampaignDialogRed.SetActive(false);
			}else{
				Soldier primaryBuilder = (Soldier) playerSpawner.spawnedSoldiers[0];
				pnl_CampaignDialogRed.transform.localPosition = new Vector3(primaryBuilder.currentPosition.x,primaryBuilder.currentPosition.y+4,primaryBuilder.currentPosition.z);
			}
		}else if(totalInvasionTime>(10*60)+20 && totalInvasionTime<(10*60)+30){

			// The first frame of a window picks a full-health player soldier within 10 units of
			// the camera's x. Later frames pin the dialog 4 units above that soldier, and the
			// dialog hides if the soldier disappears.
			if(ClientScene.FindLocalObject(tempMessageSoldierID)==null){
				
				foreach(Soldier j in playerSpawner.spawnedSoldiers){
					if(Mathf.Abs(j.currentPosition.x - camera_Main.transform.position.x)<10 && j.health>=j.maxHealth){
						tempMessageSoldierID = j.netId;
						break;
					}
				}
			}else{
				GameObject theGameObject = ClientScene.FindLocalObject(tempMessageSoldierID);
				if(theGameObject!=null){
					pnl_CampaignDialogRed.transform.localPosition = new Vector3(theGameObject.transform.position.x,theGameObject.transform.position.y+4,theGameObject.transform.position.z);
					pnl_CampaignDialogRed.SetActive(true);
					txt_CampaignDialogRed.text = "They're starting to get desperate. They've equipped their defenders with some sort of special shields!";
				}else{
					pnl_CampaignDialogRed.SetActive(false);
					txt_CampaignDialogRed.text="";
				}
			}
			
		}else if(totalInvasionTime>(13*60)+20 && totalInvasionTime<(13*60)+40){
			if(ClientScene.FindLocalObject(tempMessageSoldierID)==null){
				
				foreach(Soldier j in playerSpawner.spawnedSoldiers){
					if(Mathf.Abs(j.currentPosition.x - camera_Main.transform.position.x)<10 && j.health>=j.maxHealth){
						tempMessageSoldierID = j.netId;
						break;
					}
				}
			}else{
				GameObject theGameObject = ClientScene.FindLocalObject(tempMessageSoldierID);
				if(theGameObject!=null){
					pnl_CampaignDialogRed.transform.localPosition = new Vector3(theGameObject.transform.position.x,theGameObject.transform.position.y+4,theGameObject.transform.position.z);
					pnl_CampaignDialogRed.SetActive(true);
					txt_CampaignDialogRed.text = "Scouts are reporting that they're almost out of soldiers! We just need to hold out another minute or two!";
				}else{
					pnl_CampaignDialogRed.SetActive(false);
					txt_CampaignDialogRed.text="";
				}
			}
			
		}else if(totalInvasionTime>(5*60) && totalInvasionTime<(5*60)+20){
			if(ClientScene.FindLocalObject(tempMessageSoldierID)==null){
				
				foreach(Soldier j in playerSpawner.spawnedSoldiers){
					if(Mathf.Abs(j.currentPosition.x - camera_Main.transform.position.x)<10 && j.health>=j.maxHealth){
						tempMessageSoldierID = j.netId;
						break;
					}
				}
			}else{
				GameObject theGameObject = ClientScene.FindLocalObject(tempMessageSoldierID);
				if(theGameObject!=null){
					pnl_CampaignDialogRed.transform.localPosition = new Vector3(theGameObject.transform.position.x,theGameObject.transform.position.y+4,theGameObject.transform.position.z);
					pnl_CampaignDialogRed.SetActive(true);
					txt_CampaignDialogRed.text = "I think we've made it almost half way!";
				}else{
					pnl_CampaignDialogRed.SetActive(false);
					txt_CampaignDialogRed.text="";
				}
			}
		}else{
			pnl_CampaignDialogRed.SetActive(false);
			txt_CampaignDialogRed.text="";
		}
		
		
		// After 900 s the enemy's soldier cap is set to -100. When none of its soldiers remain,
		// every enemy fort is handed to faction 0 and winnerwinner is set, which triggers the win
		// block in Update.
		if(Time.time - countdownStartTimer>(15*60)){
			AISpawner.baseMaxSoldiers = -100;
			
			
			//The enemies could take a long time to wipe out that last snow block. Therefore - win only happens when all soldiers are captured
			if(AISpawner.spawnedSoldiers.Count==0){
				foreach(SnowFort k in AISpawner.spawnedSnowForts){
					k.setFaction(0);
				}
				winnerwinner = true;
			}
			
		}else if(Time.time - countdownStartTimer>(10*60)){
			
			
			foreach(Soldier k in playerSpawner.spawnedSoldiers){
				if(k.health==k.maxHealth){
					break;
				}
			}
			
			// From 600 to 900 s, god rays follow the first enemy soldier whose runtime type name
			// is "Defender", and they are hidden when no such soldier exists.
			bool godRaysOff = true;
			foreach(Soldier j in AISpawner.spawnedSoldiers){
				if(j!=null && j.GetType().ToString() == "Defender"){
					godRays.SetActive(true);
					godRays.transform.position = new Vector3(j.transform.position.x, godRays.transform.position.y, godRays.transform.position.z);
					godRaysOff = false;
					break;
				}
			}
			
			if(godRaysOff){
				godRays.SetActive(false);
			}
			
		}

		// Updated after the checks above, so this frame's checks used the previous frame's value.
		totalInvasionTime = (Time.time - countdownStartTimer);
	}
	
	public void step9(){//STEP 9 -------------------------------
		
	}
	
	public void step10(){
		
	}
	
	public void step11(){
		
	}
	
	public void step12(){
		
	}
	
	public void step13(){
		
	}

	public void step14(){

	}
	
	public void step15(){

	}

	public void step16(){

	}
	
	/// <summary>
	/// Advances the step machine by one, which is the only shown way past steps 3 and 5.
	/// </summary>
	public void continueCampaign(){
		currentStep+=1;
	}
		
	/// <summary>
	/// Hides the dialog and counts the win in PlayerPrefs once per scenario instance, however many
	/// times it is called.
	/// </summary>
	public override void logSinglePlayerWin(){
		pnl_CampaignDialogRed.SetActive(false);
		
		// winCounted limits the win counter to a single increment.
		if(!winCounted){
			winCounted=true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins")+1);
		}
	}
	
	
	public void MainMenuOver()
	{
		// On hover, shows the leave button's label and turns its image to 180 degrees. MainMenuOut
		// hides the label and turns the image back to 90 degrees.
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,180);
	}
	
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0,0,90);
	}
	
	public void MainMenu(){
		// Stops both the client and the host, then shuts down and reinitialises the transport
		// layer before loading the "Main" scene.
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		
		Application.LoadLevel("Main");
	}

	void OnDestroy(){
		// Puts back the tooltip preference that Update kept forcing to 0.
		PlayerPrefs.SetInt("showToolTips",prevToolTipSetting);
	}
	
	//This function is here for version control across updates.
	void UNetVersion(){
		
	}
	
	/// <summary>
	/// Adds no synchronised state of its own; serialisation is passed straight to the base class,
	/// and OnDeserialize does the same.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		bool wroteSyncVar = base.OnSerialize(writer, forceAll);

		return wroteSyncVar;
	}
	
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		base.OnDeserialize (reader, initialState);
	}
}
