/*
 * Runs a scripted single-player level as a chain of numbered steps that Update dispatches each
 * frame from currentStep. Start spawns a second, AI-controlled spawner on the network with 20000
 * credits and saves the player's tooltip preference. Update finds the two spawners and attaches an
 * EnemySpawnerAI to the faction-1 one. Once that spawner reports setupComplete, Update runs the
 * step method matching currentStep; a step either advances itself or waits for continueCampaign.
 * Dying enemy soldiers that carry a dog bone are tallied in boneSoldierCount, and when the AI has
 * no forts left, rewards and a star rating are written to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Campaign_Level8 : SinglePlayerScenario {
	/// <summary>
	/// hasInit is set once the faction-1 spawner has its AI attached; gameCounted and hasWon make
	/// the game-count and win-count increments happen at most once per instance.
	/// </summary>
	private bool hasInit, gameCounted, hasWon;
	public float currentStepStartTime = -1;
	public string achievementID = string.Empty;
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
	/// Selects which stepN method Update calls; 0 to 16 have handlers, any larger value runs none,
	/// and any value above 3 enables the end-of-level check.
	/// </summary>
	public int currentStep = 0;
	public CameraControl camera_Main;
	/// <summary>
	/// Holds showToolTips as read in Start so OnDestroy can put it back after this level forced it
	/// to 0.
	/// </summary>
	int prevToolTipSetting = 0;
	public float secureStartTime = -1;
	public float levelStartTime = 0;
	void Start () {
		// The AI spawner is built from the network manager's player prefab and spawned on the
		// server; faction, AI flag and credits are set on it after the spawn call.
		GameObject new_Spawner = (GameObject) Instantiate(currentNetworkManager.playerPrefab, new Vector3(0f,0f,0f), new Quaternion(0f,0f,0f,0f));
		NetworkServer.Spawn (new_Spawner);
		new_Spawner.GetComponent<Spawner>().Networkfaction = 1;
		new_Spawner.GetComponent<Spawner>().AI = true;
		new_Spawner.GetComponent<Spawner>().Networkcredits = 20000;
		// Read before the overwrite on the next line, otherwise the player's own setting would be
		// lost.
		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		PlayerPrefs.SetInt("showToolTips", 0);
		AISpawner = new_Spawner.GetComponent<Spawner>();
		// step12 and step13 write the "n of 5 bones" progress into this text.
		txt_Timer = GameObject.Find ("txt_Timer").GetComponent<Text>();
		// Reference time for the elapsed-time thresholds used by the rating and star display.
		startTime = Time.time;
	}
	NetworkInstanceId primaryBuilderInstanceID = new NetworkInstanceId();
	NetworkInstanceId primaryFortInstanceID = new NetworkInstanceId();

	void showContinueButton(){

	}
	void hideContinueButton(){

	}
	public GameObject[] stars;
	public GameObject godRays;
	public NetworkInstanceId tempMessageSoldierID;
	public float tempMessageStartTime = -1;
	void Update () {
		// Runs every frame before the step dispatch: each AI soldier whose bone is shown and that
		// has health 0 or is dying adds one to boneSoldierCount and has its bone hidden, so this
		// loop counts each carrier once.
		foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
			if (tempSoldier.dogbone.enabled){
				if (tempSoldier.health == 0 || tempSoldier.dieing){
					boneSoldierCount++;
					tempSoldier.dogbone.enabled = false;
				}
			}
		}
		// Retries every frame until exactly two Spawner objects exist, since the player's spawner
		// may appear after Start; faction 1 gets an active EnemySpawnerAI that may use catapults
		// but not build new structures, and the other spawner skips its initial camera placement.
		if (!hasInit) {
			Spawner[] spawnerObjects = (Spawner[]) FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawnerObjects.Length == 2){
				foreach (Spawner spawnerObject in spawnerObjects){
					if(spawnerObject.faction == 1){
						spawnerObject.AI = true;
						hasInit = true;
						spawnerObject.gameObject.AddComponent<EnemySpawnerAI>();
						spawnerObject.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;
						spawnerObject.GetComponent<EnemySpawnerAI>().allowCatapults = true;
						spawnerObject.GetComponent<EnemySpawnerAI>().allowNewStructures = false;
					} else {
						spawnerObject.ignoreInitialCameraPosition = true;	
					}
				}
			}
		}

		// Searched each frame until found; if several faction-0 spawners existed, the last one in
		// the array would be kept.
		if (playerSpawner == null) {
			Spawner[] spawnerObjects = (Spawner[]) FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach (Spawner spawnerObject in spawnerObjects){
				if(spawnerObject.faction == 0){
					playerSpawner = spawnerObject;
				}
			}
		}

		// The game is counted once, after 60 seconds since level load.
		if (!gameCounted && Time.timeSinceLevelLoad > 60f) {
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}
		// Tooltips are forced off every frame, in case something else turns them back on. The
		// value saved in Start is restored in OnDestroy.
		PlayerPrefs.SetInt("showToolTips", 0);

		// Nothing below runs, neither steps nor the win check, until the AI spawner reports
		// setupComplete.
		if (AISpawner.setupComplete) {
			// During steps 0 to 3 the build and ability buttons are pushed to y 10000, z -10000,
			// keeping only their x; step6 puts them back at y 10, z 0. Only btn_Barrier is allowed
			// to be absent from the scene.
			if (currentStep < 4) {
				string btnpath = "btn_Hurler";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_Defender";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_Builder";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_Catapult";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_Snowfort";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_Barrier";
				if (GameObject.Find(btnpath) != null){
					GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);
				}
				btnpath = "btn_Snowman";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_RequestMedic";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_RequestTransport";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_PiercingCold";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_FlashFreeze";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);

				btnpath = "btn_EmergencyFieldPromotion";
				GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10000, -10000);
			}
			// These are separate ifs, not else-ifs, so a step that advances currentStep can let
			// the next step run in the same frame; for example step0 reaching 1 on a frame where
			// frameCount % 5 == 0 also runs step1 immediately. Steps 1 and 2 are checked only
			// every fifth frame.
			if (currentStep == 0) {
				step0 ();
			}
			if (Time.frameCount % 5 == 0 && currentStep == 1) {
				step1 ();
			}
			if (Time.frameCount % 5 == 0 && currentStep == 2) {
				step2 ();
			}
			if (currentStep == 3) {
				step3 ();
			}
			if (currentStep == 4) {
				step4 ();
			}
			if (currentStep == 5) {
				step5 ();
			}
			if (currentStep == 6) {
				step6 ();
			}
			if (currentStep == 7) {
				step7 ();
			}
			if (currentStep == 8) {
				step8 ();
			}
			if (currentStep == 9) {
				step9 ();
			}
			if (currentStep == 10) {
				step10 ();
			}
			if (currentStep == 11) {
				step11 ();
			}
			if (currentStep == 12) {
				step12 ();
			}
			if (currentStep == 13) {
				step13 ();
			}
			if (currentStep == 14) {
				step14 ();
			}
			if (currentStep == 15) {
				step15 ();
			}
			if (currentStep == 16) {
				step16 ();
			}
			// Checked every frame after step 3 while the AI has no forts or winnerwinner is set;
			// prizeClaimed limits the bone award to once, while the rating and stars are rewritten
			// each frame.
			if (currentStep > 3) {
				if (AISpawner.spawnedSnowForts.Count == 0 || winnerwinner) {
					if (!prizeClaimed) {
						prizeClaimed = true;
						// InitialDogBone is created with value 1 only if the key does not exist
						// yet.
						if (!PlayerPrefs.HasKey("InitialDogBone")) {
							PlayerPrefs.SetInt("InitialDogBone", 1);
						}
						// A stored DogBone below 200 is replaced, not added to: Random.Range above
						// .98 gives 400 (about a 2% chance), otherwise 4.
						if (PlayerPrefs.GetInt("DogBone") < 200) {
							if (UnityEngine.Random.Range (0f, 1f) > .98f) {
								PlayerPrefs.SetInt("DogBone", 400);
							} else {
								PlayerPrefs.SetInt("DogBone", 4);
							}
						}
					}
					// A stored 3 is never lowered. Under 300 seconds since startTime stores 3,
					// under 3000 stores 2, otherwise 1 unless 2 is already stored; for example a
					// stored 1 with a win at 450 seconds becomes 2.
					if (PlayerPrefs.GetInt("Campaign_Level8") != 3) {
						if (Time.time - startTime <= 300) {
							PlayerPrefs.SetInt("Campaign_Level8", 3);
						} else if (Time.time - startTime <= 3000) {
							PlayerPrefs.SetInt("Campaign_Level8", 2);
						} else if (PlayerPrefs.GetInt("Campaign_Level8") != 2) {
							PlayerPrefs.SetInt("Campaign_Level8", 1);
						}
					}
					// The visible fill of each star is decided by the 3000-second branch, which
					// runs after the 360-second one: at 200 or 2000 seconds all three child images
					// are on, at 3500 seconds the third is off.
					stars[0].SetActive (true);
					stars[1].SetActive (true);
					stars[2].SetActive (true);
					if (Time.time - startTime <= 360) {
						stars[0].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild (0).GetComponent<Image>().enabled = true;
					}
					if (Time.time - startTime <= 3000) {
						stars[0].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild (0).GetComponent<Image>().enabled = true;
					} else {
						stars[0].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild (0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild (0).GetComponent<Image>().enabled = false;
					}
				}
			}
		}
	}
	/// <summary>
	/// Hides the dialog, locks the camera, makes sure the player has one soldier (type 1) and full
	/// energy. Until the AI owns two forts it places a fort at x 20 and four snowmen at x 12, 15,
	/// 10 and 27 through the AI spawner; this repeats on each frame of step 0 until the fort count
	/// reaches two.
	/// </summary>
	public void step0(){
		pnl_CampaignDialogRed.SetActive (false);
		camera_Main.inputEnabled = false;
		if (playerSpawner.spawnedSoldiers.Count == 0) {
			playerSpawner.CallCmd_SpawnSoldier(1);
		}
		playerSpawner.NetworkcurrentEnergy = 100;
		if (AISpawner.spawnedSnowForts.Count >= 2) {
			currentStep += 1;
		} else {
			// Each object is instantiated, given the AI faction and position, set as the spawner's
			// currentSelection with placing true, and then passed to placeFort or placeSnowman;
			// the same sequence is used for all five objects.
			GameObject new_Fort = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(20, 0, -10), new Quaternion (0, 0, 0, 0));
			SnowFort new_Fort_Fort = new_Fort.GetComponent<SnowFort>();
			new_Fort_Fort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = new_Fort;
			AISpawner.placing = true;
			new_Fort_Fort.NetworkcurrentPosition = new Vector3(20, 0, -10);
			AISpawner.placeFort ();
			Spawner curSpawner = AISpawner;
			GameObject new_Snowman = (GameObject) Instantiate (curSpawner.snowmanPrefab, new Vector3(12, 0, -10), new Quaternion (0, 0, 0, 0));
			Snowman new_Snowman_Snowman = new_Snowman.GetComponent<Snowman> ();
			new_Snowman_Snowman.Networkfaction = curSpawner.faction;
			curSpawner.currentSelection = new_Snowman;
			curSpawner.placing = true;
			// The synced position uses the spawner's own y rather than the y given to Instantiate.
			new_Snowman_Snowman.NetworkcurrentPosition = new Vector3 (12, curSpawner.transform.position.y, -10);
			curSpawner.placeSnowman ();
			new_Snowman = (GameObject) Instantiate (curSpawner.snowmanPrefab, new Vector3(15, 0, -10), new Quaternion (0, 0, 0, 0));
			new_Snowman_Snowman = new_Snowman.GetComponent<Snowman> ();
			new_Snowman_Snowman.Networkfaction = curSpawner.faction;
			curSpawner.currentSelection = new_Snowman;
			curSpawner.placing = true;
			new_Snowman_Snowman.NetworkcurrentPosition = new Vector3 (15, curSpawner.transform.position.y, -10);
			curSpawner.placeSnowman ();
			new_Snowman = (GameObject) Instantiate (curSpawner.snowmanPrefab, new Vector3(10, -.5f, -10), new Quaternion (0, 0, 0, 0));
			new_Snowman_Snowman = new_Snowman.GetComponent<Snowman> ();
			new_Snowman_Snowman.Networkfaction = curSpawner.faction;
			curSpawner.currentSelection = new_Snowman;
			curSpawner.placing = true;
			new_Snowman_Snowman.NetworkcurrentPosition = new Vector3 (10, curSpawner.transform.position.y, -10);
			curSpawner.placeSnowman ();
			new_Snowman = (GameObject) Instantiate (curSpawner.snowmanPrefab, new Vector3(27, -.5f, -10), new Quaternion (0, 0, 0, 0));
			new_Snowman_Snowman = new_Snowman.GetComponent<Snowman> ();
			new_Snowman_Snowman.Networkfaction = curSpawner.faction;
			curSpawner.currentSelection = new_Snowman;
			curSpawner.placing = true;
			new_Snowman_Snowman.NetworkcurrentPosition = new Vector3 (27, curSpawner.transform.position.y, -10);
			curSpawner.placeSnowman ();

		}
	}
	/// <summary>
	/// Waits for the player's first soldier, records its netId and mutes the AI spawner's audio. It
	/// then raises every AI fort to level 3 with every block active, placed, built and at full
	/// health, and activates each fort slot. Requires the player to own at least one fort, whose
	/// slot 1 is reopened here.
	/// </summary>
	public void step1(){
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			primaryBuilderInstanceID = curSoldier.netId;
			AISpawner.GetComponent<AudioSource>().volume = 0f;
			foreach (SnowFort curFort in AISpawner.spawnedSnowForts){
				AISpawner.Networkcredits = 20000;
				curFort.Networklevel = 3;
				foreach (SnowBlock curBlock in curFort.blocks){
					curBlock.Networkactive = true;
					curBlock.Networkplaced = true;
					curBlock.Networkbuilt= true;
					curBlock.Networkhealth = curBlock.maxHealth;
				}
				curFort.updateFortToLevel();
				foreach (SnowFortSlot curSlot in curFort.slots){
					curSlot.Networkactive = true;
				}
			}
			SnowFort secondSnowFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
			secondSnowFort.slots[1].Networkclosed = false;
			// step4 reads AI soldiers by index 0, 1 and 2, which these three spawns supply when
			// the AI starts with none.
			if (AISpawner.spawnedSoldiers.Count == 0) {
				AISpawner.spawnSoldier(2);
				AISpawner.spawnSoldier(2);
				AISpawner.spawnSoldier(3);
			}
			currentStep += 1;
		}
	}
	/// <summary>
	/// Index 0 is read before the count check, so this step relies on step1 having already seen a
	/// player soldier.
	/// </summary>
	public void step2(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		// Keeps the red dialog 4 units above the player's first soldier; the later steps repeat
		// this so the panel follows the soldier.
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);

		if (playerSpawner.spawnedSoldiers.Count > 0) {
			playerSpawner.Networkcredits = 2500;
			currentStep = currentStep + 1;
			// Pans the camera to just right of the soldier and shows the first briefing line; the
			// player's credits are set to 2500.
			camera_Main.movetoXPosition (curSoldier.currentPosition.x + 1f, Time.time);

			txt_CampaignDialogRed.text = "Looks pretty straight forward.  Clear out the base and we can keep moving forward.";
			pnl_CampaignDialogRed.SetActive (true);
		}
	}
	/// <summary>
	/// Never advances itself; it only holds the scene each frame until continueCampaign. The AI
	/// spawner is parked 8 units past the camera's maxX, the player's soldier is blocked once its x
	/// passes -25, all AI fort slots are opened and AI energy is kept at 0.
	/// </summary>
	public void step3(){
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);

		if (curSoldier.currentPosition.x > -25f) {
			curSoldier.Networkblocked = true;
		}

		foreach (SnowFort curFort in AISpawner.spawnedSnowForts) {
			foreach (SnowFortSlot curSlot in curFort.slots){
				curSlot.Networkclosed = false;
			}
		}
		AISpawner.NetworkcurrentEnergy = 0;
	}
	/// <summary>
	/// Runs for one frame, then advances. AI soldier 0 goes one unit right of slot 0 in fort 0, and
	/// soldier 1 one unit right of slot 3 in fort 1. Needs at least three AI soldiers and two AI
	/// forts.
	/// </summary>
	public void step4(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		Spawner curSpawner = AISpawner;
		SnowFort curFort = (SnowFort)curSpawner.spawnedSnowForts[0];
		SnowFortSlot curSlot = (SnowFortSlot)curFort.slots[0];
		Soldier newSoldier = (Soldier)curSpawner.spawnedSoldiers[2];
		newSoldier = (Soldier)curSpawner.spawnedSoldiers[0];
		newSoldier.transform.position = new Vector3 (curSlot.transform.position.x + 1, curFort.transform.position.y, newSoldier.currentPosition.z);
		curFort = (SnowFort)curSpawner.spawnedSnowForts[1];
		curSlot = (SnowFortSlot)curFort.slots[3];
		newSoldier = (Soldier)curSpawner.spawnedSoldiers[1];
		newSoldier.transform.position = new Vector3 (curSlot.transform.position.x + 1, curFort.transform.position.y, newSoldier.currentPosition.z);
		// Only when there are exactly three soldiers and the third's runtime type name is
		// "Catapult" is it set 15 units right of fort 1, held in place, and given a throwing power
		// drawn from 38 to 41.
		if (curSpawner.spawnedSoldiers.Count == 3 && curSpawner.spawnedSoldiers[2].GetType().ToString() == "Catapult") {
			newSoldier = (Soldier)curSpawner.spawnedSoldiers[2];
			newSoldier.transform.position = new Vector3 (curFort.transform.position.x + 15, curFort.transform.position.y, newSoldier.currentPosition.z);
			Catapult curCatapult = (Catapult) newSoldier;
			curCatapult.NetworkholdingPosition = true;
			curCatapult.NetworkthrowingPower = UnityEngine.Random.Range (38f, 41f);
		}
		AISpawner.NetworkcurrentEnergy = 0;
		currentStep = currentStep + 1;
	}
	/// <summary>
	/// Repeats step3's holding actions with a new line of dialog and waits for continueCampaign.
	/// </summary>
	public void step5(){
		AISpawner.NetworkcurrentEnergy = 0;
		AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		if (curSoldier.currentPosition.x > -25f) {
			curSoldier.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "This isn't a a very well defended base. But we have word of reinforcements arriving.";
		pnl_CampaignDialogRed.SetActive (true);
	}
	/// <summary>
	/// Unlocks the camera, brings the hidden buttons back to y 10, z 0, and watches for a wounded
	/// AI soldier, paying the AI's energy so it can request a medic.
	/// </summary>
	public void step6(){
		camera_Main.inputEnabled = true;
		pnl_CampaignDialogRed.SetActive (false);
		AISpawner.NetworkcurrentEnergy = 0;

		camera_Main.inputEnabled = true;

		string btnpath = "btn_Hurler";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_Defender";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_Builder";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_Catapult";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_Snowfort";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);
		
		btnpath = "btn_Barrier";
		if (GameObject.Find(btnpath) != null){
			GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);
		}
		btnpath = "btn_Snowman";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_RequestMedic";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_RequestTransport";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_PiercingCold";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_FlashFreeze";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		btnpath = "btn_EmergencyFieldPromotion";
		GameObject.Find (btnpath).transform.position = new Vector3 (GameObject.Find (btnpath).transform.position.x, 10, 0);

		// The condition passes unless a soldier is both at or below 0 health and dying. Each
		// qualifying soldier adds one to currentStep, so two wounded soldiers in the same frame
		// move it from 6 to 8.
		foreach (Soldier curSoldier in AISpawner.spawnedSoldiers) {
			if (curSoldier.health < curSoldier.maxHealth) {
				if (curSoldier.health > 0 || !curSoldier.dieing) {
					AISpawner.NetworkcurrentEnergy = 100;
					AISpawner.CallCmd_RequestMedic();
					currentStep += 1;
				}	
			}
		}
	}
	public float countdownStartTimer = -1;
	/// <summary>
	/// countdownStartTimer starts at -1 and is stamped with the current time on the first frame
	/// this step runs. Every living, wounded, non-catapult AI soldier has CallRpc_ToggleDogBone
	/// called on each frame; progress waits for continueCampaign.
	/// </summary>
	public void step7(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		pnl_CampaignDialogRed.SetActive (true);

		if (countdownStartTimer <= 0) {
			countdownStartTimer = Time.time;
		}
		foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
			if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
				tempSoldier.CallRpc_ToggleDogBone();
			}
		}
		txt_CampaignDialogRed.text = "There's something strange about that medic... This might be worth taking a closer look!";
		pnl_CampaignDialogRed.SetActive (true);
	}
	/// <summary>
	/// Same soldier marking as step7 with the next line of dialog; advanced only by
	/// continueCampaign.
	/// </summary>
	public void step8(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		txt_CampaignDialogRed.text = "If we draw out the fight they'll send out more medics and we can figure out this secret.";
		pnl_CampaignDialogRed.SetActive (true);
		foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
			if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
				tempSoldier.CallRpc_ToggleDogBone();
			}
		}		
	}
	/// <summary>
	/// Same soldier marking as step7 with the next line of dialog; advanced only by
	/// continueCampaign.
	/// </summary>
	public void step9(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		txt_CampaignDialogRed.text = "But at the same time we need to take this base before we become overwhelmed!";
		pnl_CampaignDialogRed.SetActive (true);
		foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
			if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
				tempSoldier.CallRpc_ToggleDogBone();
			}
		}
	}
	/// <summary>
	/// Stamped by step10 on each frame it runs; step11 and step12 measure their timelines from it.
	/// </summary>
	float countdownTime = 0;
	/// <summary>
	/// countdownTime is set to the current time just before the 30-second test, so that test sees
	/// zero elapsed and the step is left through continueCampaign. boneSoldierCount is cleared on
	/// each frame here, so collecting starts from zero.
	/// </summary>
	public void step10(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		txt_CampaignDialogRed.text = "It's up to you commander: Draw out the fight or clear the area.";
		pnl_CampaignDialogRed.SetActive (true);
		countdownTime = Time.time;
		foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
			if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
				tempSoldier.CallRpc_ToggleDogBone();
			}
		}
		if (Time.time - countdownTime > 30){
			currentStep++;
		}
		boneSoldierCount = 0;
	}
	public Text txt_Timer;
	/// <summary>
	/// Timeline measured from countdownTime. From 120 to 140 seconds: mark soldiers, show the first
	/// message and hide the continue button. From 310 to 325: raise AI aggression to 0.99 and
	/// expansion to 0.98, set its credits to 2000 each frame, and show the second message. After
	/// 420 seconds: move on with the bone count cleared. At any other time the dialog is hidden.
	/// </summary>
	public void step11(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if (Time.time - countdownTime > 120 && Time.time - countdownTime < 140){
			foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
				if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
					tempSoldier.CallRpc_ToggleDogBone();
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
			txt_CampaignDialogRed.text = "They're doing it again! How are they training them?";
			btn_Continue.gameObject.SetActive(false);
			pnl_CampaignDialogRed.SetActive (true);
		} else if (Time.time - countdownTime > 310 && Time.time - countdownTime < 325){
			AISpawner.gameObject.GetComponent<EnemySpawnerAI>().aggression = 0.99f;
			AISpawner.gameObject.GetComponent<EnemySpawnerAI>().expansion = 0.98f;

			AISpawner.Networkcredits = 2000;
			foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
				if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
					tempSoldier.CallRpc_ToggleDogBone();
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
			txt_CampaignDialogRed.text = "And again! It seems like they've trained them with some sort of a bone!";
			btn_Continue.gameObject.SetActive(false);
			pnl_CampaignDialogRed.SetActive (true);
		} else if (Time.time - countdownTime > 420){
			currentStep++;
			boneSoldierCount = 0;
		} else {
			pnl_CampaignDialogRed.SetActive (false);
		}
	}
	/// <summary>
	/// Incremented by Update's top loop and by step12 and step13; cleared by step10 and at the end
	/// of step11.
	/// </summary>
	int boneSoldierCount = 0;
	/// <summary>
	/// Every fourth frame it checks for a soldier showing a bone and adds dying carriers to the
	/// count. Update's top loop has already hidden the bones of carriers found dying earlier in the
	/// same frame.
	/// </summary>
	public void step12(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		txt_CampaignDialogRed.text = "If we can take out 5 or so more soldiers with that bone we should be able to make our own.";
		btn_Continue.enabled = true;
		pnl_CampaignDialogRed.SetActive (true);
		btn_Continue.gameObject.SetActive(true);
		txt_Timer.text = boneSoldierCount + " of 5 bones";
		if (Time.frameCount % 4 == 0){
			bool soldierWithBoneFound = false;
			foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
				if (tempSoldier.dogbone.enabled){
					soldierWithBoneFound = true;
					if (tempSoldier.health == 0 || tempSoldier.dieing){
						boneSoldierCount++;
					}
				}
			}
			// When no soldier carries a bone, or on a roughly 0.5% roll, the first eligible
			// wounded, non-catapult soldier gets a bone; the break limits this to one soldier.
			if (!soldierWithBoneFound || UnityEngine.Random.Range (0f, 1) > .995){
				foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
					if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
						tempSoldier.CallRpc_ToggleDogBone();
						break;
					}
				}
			}
			// Five counted bones (count above 4) advance to step13's follow-up.
			if (boneSoldierCount > 4){
				currentStep++;
			}
			txt_Timer.text = boneSoldierCount + " of 5 bones";
		}
		// Also advances 440 seconds after countdownTime, whatever the count. Since step11 exits
		// after 420, this leaves roughly 20 seconds unless the count reaches five first.
		if (Time.time - countdownTime > 440){
			currentStep++;
		}
	}
	/// <summary>
	/// Same collecting as step12, but on every frame and with no time limit; advances once the
	/// count exceeds 4.
	/// </summary>
	public void step13(){
			pnl_CampaignDialogRed.SetActive (false);
		btn_Continue.gameObject.SetActive(true);
		bool soldierWithBoneFound = false;
			foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
				if (tempSoldier.dogbone.enabled){
				soldierWithBoneFound = true;
				if (tempSoldier.health == 0 || tempSoldier.dieing){
						boneSoldierCount++;
					}
				}
			}
			if (!soldierWithBoneFound || UnityEngine.Random.Range (0f, 1) > .995){
				foreach (Soldier tempSoldier in AISpawner.spawnedSoldiers){
					if (tempSoldier.health > 0 && tempSoldier.health < tempSoldier.maxHealth && tempSoldier.GetType().ToString() != "Catapult"){
						tempSoldier.CallRpc_ToggleDogBone();
						break;
					}
				}
			}
			if (boneSoldierCount > 4){
				currentStep++;
			}
			txt_Timer.text = boneSoldierCount + " of 5 bones";

	}
	/// <summary>
	/// Shows the closing message with the continue button visible; continueCampaign moves on.
	/// </summary>
	public void step14(){
		Soldier curSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (curSoldier.currentPosition.x, curSoldier.currentPosition.y + 4, curSoldier.currentPosition.z);
		txt_CampaignDialogRed.text = "Excellent! We'll send these to our builders to make more! Let's clear out the area.";
		btn_Continue.enabled = true;
		pnl_CampaignDialogRed.SetActive (true);
		btn_Continue.gameObject.SetActive(true);
	}
	/// <summary>
	/// Hides the dialog; like step16, it never advances currentStep.
	/// </summary>
	public void step15(){
		pnl_CampaignDialogRed.SetActive (false);
	}
	public void step16(){

	}

	/// <summary>
	/// The only way steps 3, 5, 7, 8, 9, 10, 14 and 15 move forward in this file; each call moves
	/// one step.
	/// </summary>
	public void continueCampaign(){
		currentStep++;
	}
	public float totalInvasionTime = 0;
	float startTime;
	/// <summary>
	/// Public flag that, like the AI having no forts, triggers the reward and rating block in
	/// Update.
	/// </summary>
	public bool winnerwinner;
	public bool prizeClaimed;
	/// <summary>
	/// Hides the dialog and increments SinglePlayerGameWins at most once per instance.
	/// </summary>
	public override void logSinglePlayerWin(){
		pnl_CampaignDialogRed.SetActive (false);
		if(!hasWon){
			hasWon = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}
	/// <summary>
	/// Shows the leave button's label and turns its child image to 180 degrees; MainMenuOut hides
	/// the label and sets 90 degrees.
	/// </summary>
	public void MainMenuOver(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text> ().enabled = true;
		GameObject.Find ("btn_LeaveGame").transform.Find ("Image").GetComponent<Image> ().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);
	}
	public void MainMenuOut(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text> ().enabled = false;	
		GameObject.Find ("btn_LeaveGame").transform.Find ("Image").GetComponent<Image> ().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
	}
	/// <summary>
	/// Stops client and host before shutting down and re-initialising NetworkTransport, then loads
	/// the "Main" scene.
	/// </summary>
	public void MainMenu(){
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown ();
		NetworkTransport.Init ();
		Application.LoadLevel ("Main");
	}
	/// <summary>
	/// Restores the tooltip preference saved in Start, undoing the per-frame override in Update.
	/// </summary>
	void OnDestroy(){
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}
	void UNetVersion(){}
	/// <summary>
	/// Adds no state of its own to the network stream; reports whatever the base class wrote.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		bool wroteSomething = false;
		bool isWriterDirty = base.OnSerialize(writer, forceAll);
		return wroteSomething || isWriterDirty;
	}
	
	/// <summary>
	/// Reads only the base class's state, matching OnSerialize.
	/// </summary>
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
