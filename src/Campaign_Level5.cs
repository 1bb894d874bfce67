/*
 * Runs a scripted single-player campaign level as a numbered sequence of steps. Start spawns a
 * second Spawner for faction 1, and Update waits until two spawners exist, turns the faction-1 one
 * into an inactive AI and finds the faction-0 player spawner. Once the AI spawner reports
 * setupComplete, Update calls the step method that matches currentStep each frame. Steps 0 and 1
 * stage the battlefield, steps 2 to 4 move the camera and dialog around the player's soldier, and
 * step 6 hands control back. When the AI has no forts left, Update records a star rating in
 * PlayerPrefs and shows the stars.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class Campaign_Level5 : SinglePlayerScenario{
	/// <summary>
	/// Each flag makes a one-time action in Update or logSinglePlayerWin run only once, however
	/// many frames follow.
	/// </summary>
	private bool aiInitialized, gameCounted, singlePlayerWinLogged;
	//default is hurler, defender, builder, catapult, snowfort, barrier, snowman, medic, transport, cold, flash, field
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
	/// Selects which stepN method Update runs. Steps raise it themselves, or continueCampaign does.
	/// </summary>
	public int currentStep = 0;
	public CameraControl camera_Main;
	/// <summary>
	/// Holds the player's tooltip preference from Start, because Update forces it to 0 every frame.
	/// OnDestroy writes it back.
	/// </summary>
	int prevToolTipSetting;
	public float levelStartTime;
	/// <summary>
	/// A negative value means step4 has not yet recorded its start time.
	/// </summary>
	public float currentStepStartTime = -1f;
	public string achievementID = "";
	public float secureStartTime = -1f;
	NetworkInstanceId primaryBuilderInstanceID;
	NetworkInstanceId primaryFortInstanceID;
	public GameObject[] stars;

	// Use this for initialization
	void Start () {
		//spawn player AI credits
		GameObject spawner = (GameObject) GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0,0,0), new Quaternion(0,0,0,0));
		// The new spawner is faction 1 with AI off and 2000 credits. Update turns AI on once it
		// finds both spawners.
		NetworkServer.Spawn(spawner);
		spawner.GetComponent<Spawner>().Networkfaction = 1;
		spawner.GetComponent<Spawner>().AI = false;
		spawner.GetComponent<Spawner>().Networkcredits = 2000;
		// Saved before Update starts overwriting the setting with 0.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		AISpawner = spawner.GetComponent<Spawner>();
		// The star rating is timed from this point with Time.time, not from
		// Time.timeSinceLevelLoad.
		levelStartTime = Time.time;
	}

	void showContinueButton(){
	}
	
	void hideContinueButton(){
	}

	// Update is called once per frame
	void Update () {
		// This repeats every frame until exactly two Spawners exist, so it waits for the player's
		// spawner to appear.
		if(aiInitialized==false){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawners.Length==2){
				foreach(Spawner spwnr in spawners){
					if(spwnr.faction==1){
						spwnr.AI = true;
						// The EnemySpawnerAI is added but activeAI is set to false and catapults
						// are barred, so the step methods drive the enemy instead.
						spwnr.gameObject.AddComponent<EnemySpawnerAI>();
						aiInitialized = true;
						spwnr.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
						spwnr.GetComponent<EnemySpawnerAI>().allowCatapults = false;
					}else{
						// Any spawner that is not faction 1 gets ignoreInitialCameraPosition set.
						spwnr.ignoreInitialCameraPosition = true;	
					}
				}
			}
		}
		// This is searched again each frame while it is null. If several faction-0 spawners exist,
		// the last one found wins.
		if(playerSpawner==null){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
				foreach(Spawner spwnr in spawners){
					if(spwnr.faction==0){
						playerSpawner = spwnr;
					}
				}
		}

		// The game is counted once, 60 seconds into the level. scenario_firstMinutePassed is an
		// inherited field.
		if(gameCounted==false && Time.timeSinceLevelLoad>60f){
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount")+1);	
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}
		// Forced every frame, so any change the player makes during the level is overwritten until
		// OnDestroy restores it.
		PlayerPrefs.SetInt("showToolTips",0);
		// No step runs and no win is checked until the AI spawner finishes setup.
		if(AISpawner.setupComplete){
			// During steps 0 to 3 every action button is moved far off screen each frame. Steps 4
			// and 5 leave them where they are, and step6 brings them back.
			if(currentStep<4){
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_Catapult";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_Snowfort";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_Barrier";
				// btn_Barrier is the only button checked for null, so it may be absent from the
				// scene. The others must exist.
				if(GameObject.Find(btnName)!=null){
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				}
				btnName = "btn_Snowman";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_RequestMedic";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_RequestTransport";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_PiercingCold";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_FlashFreeze";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
				btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
			}
			// In steps 2 to 5 the interface of the AI's first fort is hidden each frame, so the AI
			// needs at least one fort here.
			if(currentStep>1 && currentStep<=5){
				SnowFort fort = (SnowFort) AISpawner.spawnedSnowForts[0];
				fort.hideInterface();
			}
			// These are separate ifs, not else-ifs. A step that raises currentStep lets the next
			// step run in the same frame, so step0 raising it to 1 means step1 also runs that
			// frame.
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
			//stars show
			if(AISpawner.spawnedSnowForts.Count==0){
				if(PlayerPrefs.GetInt("Campaign_Level5")!=3){
					if(Time.time - levelStartTime < 330f){
						PlayerPrefs.SetInt("Campaign_Level5", 3);
					}else if((Time.time - levelStartTime < 400f)){
						PlayerPrefs.SetInt("Campaign_Level5", 2);
					}else{
						PlayerPrefs.SetInt("Campaign_Level5", 2);
					}
				}
				// All three star objects are activated. The inner image of the third one is
				// enabled only when elapsed time is under 330 s.
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				if(Time.time - levelStartTime < 330f){
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
				}else{
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Hides the dialog, locks the camera and queues one type-1 soldier for the player. currentStep
	/// is raised before the forts are placed, so step1 runs this same frame.
	/// </summary>
	public void step0(){
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = false;
		//spawn soldier
		playerSpawner.CallCmd_SpawnSoldier(1);
		playerSpawner.NetworkcurrentEnergy = 100f;
		currentStep++;
		// Each fort is created for the AI faction and made the spawner's currentSelection with
		// placing on before placeFort(true). The first four sit in a row at x = -10, 5, 15 and 25.
		GameObject newObject = (GameObject) GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(-10,-0.5f,-10), new Quaternion(0,0,0,0));
		SnowFort fort = newObject.GetComponent<SnowFort>();
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = newObject;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(-10f,-0.5f,-10f);
		AISpawner.placeFort(true);
		
		newObject = (GameObject) GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(5,-0.5f,-10), new Quaternion(0,0,0,0));
		fort = newObject.GetComponent<SnowFort>();
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = newObject;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(5f,-0.5f,-10f);
		AISpawner.placeFort(true);
		
		newObject = (GameObject) GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(15,-0.5f,-10), new Quaternion(0,0,0,0));
		fort = newObject.GetComponent<SnowFort>();
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = newObject;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(15f,-0.5f,-10f);
		AISpawner.placeFort(true);
		
		newObject = (GameObject) GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(25,-0.5f,-10), new Quaternion(0,0,0,0));
		fort = newObject.GetComponent<SnowFort>();
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = newObject;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(25f,-0.5f,-10f);
		AISpawner.placeFort(true);
		
		// The fifth fort is raised to y 6.25. setPositionAI gets its transform position shifted by
		// (-1, +1), so (-5, 6.25, -10) becomes (-6, 7.25, -10) with the second argument 1.
		newObject = (GameObject) GameObject.Instantiate(AISpawner.fortPrefab, new Vector3(-5,6.25f,-10), new Quaternion(0,0,0,0));
		fort = newObject.GetComponent<SnowFort>();
		fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
		AISpawner.currentSelection = newObject;
		AISpawner.placing = true;
		fort.NetworkcurrentPosition = new Vector3(-5f,6.25f,-10f);
		fort.setPositionAI(	new Vector3(	fort.transform.position.x 	- 1, 
										fort.transform.position.y 	+ 1,
										fort.transform.position.z),Mathf.RoundToInt(1));
		AISpawner.placeFort(true);
	}

	/// <summary>
	/// Runs each frame until the enemy is staged. The player's first soldier is buffed and the AI
	/// is muted and given 20000 credits, and nothing further happens until the AI has six forts.
	/// </summary>
	public void step1(){
		if(playerSpawner.spawnedSoldiers.Count>0){
			Soldier firstSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = firstSoldier.netId;
			firstSoldier.NetworkwalkForce = 1.1f;
			firstSoldier.Networklevel = 4;
			firstSoldier.NetworkthrowingPower = 1.33f;
			firstSoldier.NetworkmaxHealth = 4;
			firstSoldier.Networkhealth = firstSoldier.maxHealth;
			AISpawner.GetComponent<AudioSource>().volume = 0f;
			Spawner spws = AISpawner;
			spws.Networkcredits = 20000;
			if(spws.faction==1 && spws.spawnedSnowForts.Count==6){
				Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
				primaryBuilderInstanceID = soldier.netId;
				SnowFort fort = (SnowFort)spws.spawnedSnowForts[0];
				primaryFortInstanceID = fort.netId;
				// The snowman is placed only while the AI has none, at x -15 and the spawner's own
				// height.
				if(spws.spawnedSnowmen.Count==0){
					GameObject newObject = (GameObject) GameObject.Instantiate(spws.snowmanPrefab, new Vector3(-15,-0.5f,-10), new Quaternion(0,0,0,0));
					Snowman snowman = newObject.GetComponent<Snowman>();
					snowman.Networkfaction = spws.faction;
					spws.currentSelection = newObject;
					spws.placing = true;
					snowman.NetworkcurrentPosition = new Vector3(-15f,spws.transform.position.y,-10f);
					spws.placeSnowman(true);
				}
				// The order matters. Indices 3 to 6 are cast to Catapult below, so the last four
				// spawnSoldier(3) calls must stay in that order. They wait for catapultReady, which the
				// spawner recomputes only every fourth frame, to count the top-up above.
				if(spws.spawnedSoldiers.Count==0 && spws.catapultReady){
					// Seven units are queued in one go, which is the count the >=7 check below
					// waits for.
					spws.spawnSoldier(2);
					spws.spawnSoldier(2);
					spws.spawnSoldier(0);
					spws.spawnSoldier(3);
					spws.spawnSoldier(3);
					spws.spawnSoldier(3);
					spws.spawnSoldier(3);
				}
				// Each pass sets every AI fort to level 3, marks all blocks active, placed and
				// built at full health, refreshes the fort, and opens every slot. This repeats
				// every frame until the units exist.
				foreach(SnowFort remoteFort in spws.spawnedSnowForts){
					spws.Networkcredits = 20000;
					remoteFort.Networklevel = 3;
					foreach(SnowBlock block in remoteFort.blocks){
						block.Networkactive = true;
						block.Networkplaced = true;
						block.Networkbuilt = true;
						block.Networkhealth = block.maxHealth;
					}
					remoteFort.updateFortToLevel();
					foreach(SnowFortSlot slot in remoteFort.slots){
						slot.Networkactive = true;
						slot.Networkclosed = false;
					}
				}
				// Soldier 0 and catapults 3 and 4 go near slot 2 of fort 5 at height 6 on lane 1.
				// Soldiers 1 and 2 and catapults 5 and 6 go near fort 1 at height 1. Each catapult
				// is set to hold position.
				if(spws.spawnedSoldiers.Count>=7){
					Soldier nSoldier = (Soldier)spws.spawnedSoldiers[0];
					SnowFort aFort = (SnowFort)spws.spawnedSnowForts[5];
					SnowFortSlot slot = aFort.slots[2];
					nSoldier.transform.position = new Vector3(slot.transform.position.x+1f,6f,nSoldier.currentPosition.y);
					nSoldier.CallRpc_SetLane(1f);
					nSoldier = (Soldier)spws.spawnedSoldiers[1];
					aFort = (SnowFort)spws.spawnedSnowForts[1];
					slot = aFort.slots[1];
					nSoldier.transform.position = new Vector3(slot.transform.position.x+2f,1f,nSoldier.currentPosition.y);
					nSoldier = (Soldier)spws.spawnedSoldiers[2];
					aFort = (SnowFort)spws.spawnedSnowForts[1];
					slot = aFort.slots[3];
					nSoldier.transform.position = new Vector3(slot.transform.position.x+3f,1f,nSoldier.currentPosition.y);
					Catapult newCatapult = (Catapult)spws.spawnedSoldiers[3];
					aFort = (SnowFort)spws.spawnedSnowForts[5];
					slot = aFort.slots[2];
					newCatapult.transform.position = new Vector3(slot.transform.position.x+6f,6f,nSoldier.currentPosition.y);
					newCatapult.CallRpc_SetLane(1f);
					newCatapult.NetworkholdingPosition = true;
					newCatapult = (Catapult)spws.spawnedSoldiers[4];
					aFort = (SnowFort)spws.spawnedSnowForts[5];
					slot = aFort.slots[2];
					newCatapult.transform.position = new Vector3(slot.transform.position.x+8f,6f,nSoldier.currentPosition.y);
					newCatapult.CallRpc_SetLane(1f);
					newCatapult.NetworkholdingPosition = true;
					newCatapult = (Catapult)spws.spawnedSoldiers[5];
					aFort = (SnowFort)spws.spawnedSnowForts[1];
					slot = aFort.slots[2];
					newCatapult.transform.position = new Vector3(slot.transform.position.x+5.5f,1f,nSoldier.currentPosition.y);
					newCatapult.NetworkholdingPosition = true;
					newCatapult = (Catapult)spws.spawnedSoldiers[6];
					aFort = (SnowFort)spws.spawnedSnowForts[1];
					slot = aFort.slots[2];
					newCatapult.transform.position = new Vector3(slot.transform.position.x+14f,1f,nSoldier.currentPosition.y);
					newCatapult.NetworkholdingPosition = true;
					// Slot 1 of the player's first fort is opened before the sequence moves on.
					SnowFort playerHomeFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
					playerHomeFort.slots[1].Networkclosed = false;
					currentStep++;
				}
			}
		}
	}

	/// <summary>
	/// The camera tracks 6 units ahead of the player's soldier, so a soldier at x -80 puts it at
	/// -74. Once the soldier passes x -76, the first dialog appears and the step advances.
	/// </summary>
	public void step2(){
		if(playerSpawner.spawnedSoldiers.Count>0){
			Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			camera_Main.movetoXPosition(soldier.currentPosition.x+7-1f,Time.time,0f);
			if(soldier.currentPosition.x>-76f){
				//turn on red panel
				txt_CampaignDialogRed.text = "These forts could be our first real foothold in the area.";
				pnl_CampaignDialogRed.SetActive(true);
				currentStep++;
			}
		}
	}

	/// <summary>
	/// The dialog floats 4 units above the soldier, and the soldier is blocked once it passes x
	/// -25. This step never raises currentStep, so leaving it relies on continueCampaign.
	/// </summary>
	public void step3(){
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x,soldier.currentPosition.y + 4, soldier.currentPosition.z);
		//stop soldier advance up until middle
		if(soldier.currentPosition.x>-25f){
			soldier.Networkblocked = true;
		}
	}

	public void step4(){
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x,soldier.currentPosition.y + 4, soldier.currentPosition.z);
		if(soldier.currentPosition.x>-25f){
			soldier.Networkblocked = true;
		}
		// On the first frame of this step, the start time is stamped and the camera is sent to its
		// maximum x.
		if(currentStepStartTime<0f){
			currentStepStartTime = Time.time;
			camera_Main.movetoXPosition(camera_Main.maxX,Time.time,0f);
		}
		// After 2 s the camera moves left 0.33 units per frame. Vector3.Lerp clamps t, and
		// Time.time is over 1 here, so it returns the target outright.
		if(Time.time - currentStepStartTime > 2f){
			camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position,new Vector3(camera_Main.transform.position.x - 0.33f,camera_Main.transform.position.y,camera_Main.transform.position.z),Time.time);
			txt_CampaignDialogRed.text = "Our scouts report a sizeable force inbound.  So we need to do this as quickly as possible.";
			// The pan stops when the camera is within 3 units of the soldier's x + 15. For a
			// soldier at -30, that means a camera between -18 and -12. The camera is then put back
			// on the soldier and the step advances.
			if(Mathf.Abs(camera_Main.transform.position.x - soldier.currentPosition.x - 15f) <3f){
				camera_Main.movetoXPosition(soldier.currentPosition.x+7-1f,Time.time,0f);
				currentStep++;
			}
		}
	}
	/// <summary>
	/// Empty, so the sequence waits at step 5 until continueCampaign raises currentStep.
	/// </summary>
	public void step5(){
	}

	/// <summary>
	/// Hides the dialog and gives camera control back to the player. The buttons return to y 10, z
	/// 0, except btn_Barrier, which stays off screen.
	/// </summary>
	public void step6(){
		//tutorials off
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = true;
		//bring the action buttons back on screen
		string btnName = "btn_Hurler";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_Defender";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_Builder";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_Catapult";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_Snowfort";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_Barrier";
		if(GameObject.Find(btnName)!=null){
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10000,-10000);
		}
		btnName = "btn_Snowman";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_RequestMedic";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_RequestTransport";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_PiercingCold";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_FlashFreeze";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		btnName = "btn_EmergencyFieldPromotion";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x,10,0);
		currentStep++;
	}
	/// <summary>
	/// Steps 7 to 16 have no body. After step6, currentStep only changes through continueCampaign.
	/// </summary>
	public void step7(){
	}

	public void step8(){
	}
	public void step9(){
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
	/// Moves the sequence on by one step. Steps 3 and 5 never raise currentStep themselves, so they
	/// depend on this.
	/// </summary>
	public void continueCampaign(){
		currentStep++;

	}
	
	/// <summary>
	/// Hides the dialog on a win and adds to SinglePlayerGameWins at most once per level instance.
	/// </summary>
	public override void logSinglePlayerWin(){
		this.pnl_CampaignDialogRed.SetActive(false);
		if(singlePlayerWinLogged==false){
			singlePlayerWinLogged = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins")+1);
		}
	}

	/// <summary>
	/// Shows the leave-game label and turns its arrow image to 180 degrees. MainMenuOut reverses
	/// this to a hidden label and 90 degrees.
	/// </summary>
	public void MainMenuOver(){
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f,0f,180f);
	}
	
	public void MainMenuOut(){
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f,0f,90f);
	}

	/// <summary>
	/// Stops both the client and the host, then shuts down and reinitialises the network transport
	/// before loading the "Main" scene.
	/// </summary>
	public void MainMenu(){
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	/// <summary>
	/// Puts back the tooltip setting saved in Start, undoing the per-frame override from Update.
	/// </summary>
	void OnDestroy(){
		PlayerPrefs.SetInt("showToolTips",prevToolTipSetting);
	}

}
