/*
 * Runs a scripted single-player campaign level as a step machine driven from Update. Start spawns
 * a second Spawner for faction 1 and saves the tooltip preference. Update finishes the AI setup
 * once two spawners exist, finds the faction 0 player spawner, and then, once the AI spawner
 * reports setup complete, calls the step method matching currentStep every frame. Some steps
 * advance themselves on a time, position or destruction condition; others wait for
 * continueCampaign. After step 3 a one-time win check stores a rating in PlayerPrefs and lights
 * the stars, and OnDestroy restores the tooltip setting that Update forces off.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Campaign_Level12 : SinglePlayerScenario {
	/// <summary>
	/// One-shot guards: aiInitialized for the AI spawner setup in Update, hasIncremented for the
	/// played-game counter, hasIncrementedWins for the win counter in logSinglePlayerWin.
	/// </summary>
	private bool aiInitialized, hasIncremented, hasIncrementedWins;

	public string achievementID = "";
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
	/// Selects which of step0 through step16 Update calls; any value above 16 calls no step.
	/// </summary>
	public int currentStep = 0;

	public CameraControl camera_Main;
		
	/// <summary>
	/// Read in Start before the first Update sets showToolTips to 0, and written back in OnDestroy.
	/// </summary>
	int prevToolTipSetting;
	public float levelStartTime;

	private NetworkInstanceId primaryBuilderInstanceID;
	private NetworkInstanceId primaryFortInstanceID;

	public GameObject[] stars;
	public GameObject godRays;
	public NetworkInstanceId tempMessageSoldierID;

	public float secureStartTime = -1f;
	public float currentStepStartTime = -1f;
	/// <summary>
	/// -1 means the countdown has not started; step8 sets it to the current time.
	/// </summary>
	public float countdownStartTimer = -1f;
	public float tempMessageStartTime = -1f;
	public float totalInvasionTime;
	public int factionThatGotToItemFirst = -1;
	/// <summary>
	/// Either this flag or the AI spawner having no forts left triggers the win block in Update.
	/// </summary>
	public bool winnerwinner;
	public bool prizeClaimed;
	public Text txt_Timer;
	/// <summary>
	/// Makes the win block in Update run at most once.
	/// </summary>
	bool winMessageShown = false;

	/// <summary>
	/// Set in step1 to the last entry of the AI spawner's snowman list; steps 10 to 12 advance once
	/// it compares equal to null, which under Unity's == also covers a destroyed object.
	/// </summary>
	Snowman sacrificalSnowMan;

	void Start () {
		// Spawns the network manager's player prefab as the faction 1 spawner with 2000 credits
		// and AI off; Update turns it into the AI later, after it and the player spawner both
		// exist.
		GameObject aiSpawnerObject = (GameObject)GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		NetworkServer.Spawn (aiSpawnerObject);
		aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
		aiSpawnerObject.GetComponent<Spawner>().AI = false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;
		// Must run before the first Update, which overwrites showToolTips with 0 every frame.
		prevToolTipSetting = PlayerPrefs.GetInt ("showToolTips");
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();

	}

	void showContinueButton()
	{
		
	}

	void hideContinueButton()
	{
	}

	// Update is called once per frame
	void Update () {
		// The AI setup waits until exactly two Spawner objects exist and retries every frame
		// otherwise. The faction 1 spawner is moved 5 units right and given an EnemySpawnerAI that
		// stays inactive until step8; the other spawner is told to ignore its initial camera
		// position.
		if (!aiInitialized) {
			Spawner[] spawners = (Spawner[])GameObject.FindObjectsOfType (typeof(Spawner));
			if(spawners.Length == 2){
				foreach(Spawner s in spawners){
					if(s.faction == 1){
						s.transform.position = new Vector3 (s.transform.position.x + 5, s.transform.position.y, s.transform.position.z);
						s.AI = true;
						s.gameObject.AddComponent<EnemySpawnerAI> ();
						aiInitialized = true;
						s.gameObject.GetComponent<EnemySpawnerAI> ().activeAI = false;
						s.GetComponent<EnemySpawnerAI> ().allowCatapults = true;
						s.NetworkactiveRelics = "600,100";
					}else{
						s.ignoreInitialCameraPosition = true;
					}
				}
			}
		}

		// Searched again every frame until found; if several faction 0 spawners exist, the last
		// one in the search result is kept.
		if (playerSpawner == null) {
			Spawner[] spawners = (Spawner[])GameObject.FindObjectsOfType (typeof(Spawner));
			foreach(Spawner s in spawners){
				if(s.faction == 0){
					playerSpawner = s;
				}
			}
		}
		if (!hasIncremented && Time.timeSinceLevelLoad > 60) {
			hasIncremented = true;
			PlayerPrefs.SetInt ("SinglePlayerGameCount", PlayerPrefs.GetInt ("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}
		// Forced off every frame, so the value saved in Start is the only record of the player's
		// choice.
		PlayerPrefs.SetInt ("showToolTips", 0);

		// Nothing scripted runs until the AI spawner has finished its own setup; AISpawner is
		// assigned in Start, so it is set by now.
		if (AISpawner.setupComplete) {
			// During steps 0 to 3, locked unit, upgrade and weapon buttons are moved to y 10000, z
			// -10000 every frame. step8 moves the upgrade and weapon buttons back to y 10, z 0,
			// but the four unit buttons are not moved back.
			if (currentStep < 4) {

				// turn off unavailable units
				string objectName = "btn_Hurler";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_Defender";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_Builder";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_Catapult";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);

				//turn off unavailable upgrades
				objectName = "btn_Snowfort";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_Barrier";
				// btn_Barrier is the only button here checked for null; every other name must
				// exist in the scene or GameObject.Find returns null and the line throws.
				if (GameObject.Find (objectName) != null) {
					GameObject.Find (objectName).transform.position = new Vector3 (GameObject.Find (objectName).transform.position.x, 10000, -10000);
				}
				objectName = "btn_Snowman";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_RequestMedic";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_RequestTransport";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);

				//turn off unavailable weapons
				objectName = "btn_PiercingCold";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_FlashFreeze";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
				objectName = "btn_EmergencyFieldPromotion";
				GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x,10000,-10000);
			} else {
				// After step 3, once the player has no soldiers, each player fort is switched to
				// faction 1 and the snowman list is replaced by an empty one; this repeats every
				// frame while the count stays 0.
				if (playerSpawner.spawnedSoldiers.Count == 0) {
					foreach (SnowFort nearBySnowfort in playerSpawner.spawnedSnowForts) {
						nearBySnowfort.setFaction (1);
					}
					playerSpawner.spawnedSnowmen = new ArrayList ();
				}
			}
			// These are separate ifs, not else-ifs, so a step that increments currentStep lets the
			// next one run in the same frame. Example: step0 sets currentStep to 1, and step1 then
			// runs at once if the player already has soldiers.
			if (currentStep == 0) {
				step0 ();
			}
			if (currentStep == 1) {
				step1 ();
			}
			if (currentStep == 2) {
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
			// Checked only after step 3, so the AI's forts being absent before step0 places them
			// cannot count as a win.
			if (!winMessageShown && currentStep > 3) {
				if (AISpawner.spawnedSnowForts.Count == 0 || winnerwinner) {
					
					winMessageShown = true;
					// Set to 1 only the first time; an existing value is left alone.
					if (!PlayerPrefs.HasKey ("InitialSnowmanToque")) {
						PlayerPrefs.SetInt ("InitialSnowmanToque", 1);
					}
					if (PlayerPrefs.GetInt ("SnowmanToque") < 600) {
						// Random.Range(0, 1f) with float bounds returns a value in [0, 1], so this
						// branch has roughly a 2% chance of setting SnowmanToque to 600. Otherwise
						// it is set to 6, and a stored value of 600 or more is never changed.
						if (Random.Range (0, 1f) > .98f) {
							PlayerPrefs.SetInt ("SnowmanToque", 600);
						} else {
							PlayerPrefs.SetInt ("SnowmanToque", 6);
						}
					}
					// A stored rating of 3 is never overwritten, and a stored 2 is not lowered to
					// 1. Otherwise this run's result is stored. Example: 1 or 2
					// soldiers killed stores 3, 4 stores 2, 6 stores 1.
					if (PlayerPrefs.GetInt ("Campaign_Level12") != 3) {
						if (soldiersKilled <= 2) {
							PlayerPrefs.SetInt ("Campaign_Level12", 3);
						}else if (soldiersKilled <= 5) {
							PlayerPrefs.SetInt ("Campaign_Level12", 2);
						}else if (PlayerPrefs.GetInt ("Campaign_Level12") != 2) {
							PlayerPrefs.SetInt ("Campaign_Level12", 1);
						}
					}

					// The filled star images follow the same thresholds as the stored rating: 4
					// soldiers killed lights two of the three, 6 lights one.
					stars [0].SetActive (true);
					stars [1].SetActive (true);
					stars [2].SetActive (true);
					if (soldiersKilled <= 2) {
						stars [0].transform.GetChild (0).GetComponent<Image> ().enabled = true;
						stars [1].transform.GetChild (0).GetComponent<Image> ().enabled = true;
						stars [2].transform.GetChild (0).GetComponent<Image> ().enabled = true;
					} else if(soldiersKilled <= 5) {
						stars [0].transform.GetChild (0).GetComponent<Image> ().enabled = true;
						stars [1].transform.GetChild (0).GetComponent<Image> ().enabled = true;
						stars [2].transform.GetChild (0).GetComponent<Image> ().enabled = false;
					}else{
						stars [0].transform.GetChild (0).GetComponent<Image> ().enabled = true;
						stars [1].transform.GetChild (0).GetComponent<Image> ().enabled = false;
						stars [2].transform.GetChild (0).GetComponent<Image> ().enabled = false;
					}

				}
			}

		}
	}

	/// <summary>
	/// Builds the opening board once: the player's starting soldiers are already in the scene, and
	/// this step adds the forts, snowmen and extra soldiers.
	/// </summary>
	public void step0()
	{

		//Instantiate AI Forts
		if (AISpawner.spawnedSnowForts.Count < 3) {

			GameObject currentObject = Instantiate(AISpawner.fortPrefab, new Vector3 (12, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			SnowFort sf = currentObject.GetComponent<SnowFort> ();
			sf.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = currentObject;
			AISpawner.placing = true;
			sf.NetworkcurrentPosition = new Vector3 (12, -.5f, -10);
			AISpawner.placeFort (true);

			GameObject currentObject2 = Instantiate(playerSpawner.fortPrefab, new Vector3 (-35, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			SnowFort sf2 = currentObject2.GetComponent<SnowFort> ();
			sf2.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;
			playerSpawner.currentSelection = currentObject2;
			playerSpawner.placing = true;
			sf2.NetworkcurrentPosition = new Vector3 (-35, -.5f, -10);
			playerSpawner.placeFort (true);


			GameObject currentObject3 = Instantiate(AISpawner.fortPrefab, new Vector3 (25, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			SnowFort sf3 = currentObject3.GetComponent<SnowFort> ();
			sf3.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = currentObject3;
			AISpawner.placing = true;
			sf3.NetworkcurrentPosition = new Vector3 (25, -.5f, -10);
			AISpawner.placeFort (true);

			GameObject currentObject4 = Instantiate(AISpawner.snowmanPrefab, new Vector3 (4, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			Snowman snowman = currentObject4.GetComponent<Snowman> ();
			snowman.Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = currentObject4;
			AISpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3 (4, AISpawner.transform.position.y, -10);
			AISpawner.placeSnowman (true);

			currentObject4 = Instantiate(AISpawner.snowmanPrefab, new Vector3 (20, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			snowman = currentObject4.GetComponent<Snowman> ();
			snowman.Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = currentObject4;
			AISpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3 (20, AISpawner.transform.position.y, -10);
			AISpawner.placeSnowman (true);

			currentObject4 = Instantiate(AISpawner.snowmanPrefab, new Vector3 (-10, -0.5f, -10), new Quaternion (0, 0, 0, 0));
			snowman = currentObject4.GetComponent<Snowman> ();
			snowman.Networkfaction = AISpawner.faction;
			AISpawner.currentSelection = currentObject4;
			AISpawner.placing = true;
			snowman.NetworkcurrentPosition = new Vector3 (-10, AISpawner.transform.position.y, -10);
			AISpawner.placeSnowman (true);
		}

		// Camera input stays off until step8 hands control to the player.
		pnl_CampaignDialogRed.SetActive (false);
		camera_Main.inputEnabled = false;
		//Instantiate Player Soldiers
		playerSpawner.CallCmd_SpawnSoldier(SnowManSoldierManager.roleType.Defender);
		if (playerSpawner.spawnedSoldiers.Count == 0) {
			playerSpawner.spawnSoldier (SnowManSoldierManager.roleType.Medic);
			playerSpawner.spawnSoldier (SnowManSoldierManager.roleType.Medic);

			playerSpawner.spawnSoldier(SnowManSoldierManager.roleType.Hurler);
			playerSpawner.spawnSoldier(SnowManSoldierManager.roleType.Hurler);

			playerSpawner.spawnSoldier(SnowManSoldierManager.roleType.Defender);
			playerSpawner.spawnSoldier(SnowManSoldierManager.roleType.Catapult);
		}

		//Instantiate AI Soldiers
		if (AISpawner.spawnedSoldiers.Count == 0) {
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Medic);
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Hurler);
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Hurler);
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Defender);
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Medic);
			AISpawner.spawnSoldier (SnowManSoldierManager.roleType.Hurler);
		}
		// step0 always advances, so it runs exactly once.
		currentStep += 1;
	}
	public void step1()
	{
		// Waits, frame after frame, until the player has at least one soldier, then arranges the
		// armies and advances.
		if (playerSpawner.spawnedSoldiers.Count > 0) {

			sacrificalSnowMan = (Snowman)AISpawner.spawnedSnowmen [AISpawner.spawnedSnowmen.Count - 1];
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
			primaryBuilderInstanceID = primaryBuilder.netId;
			// Muted here and set back to 0.5 in step8 when the AI becomes active.
			AISpawner.GetComponent<AudioSource> ().volume = 0;
			// Each player fort is raised to level 2, with every block placed, built and at full
			// health and every slot opened. Credits are reset to 2000 inside the loop, to the same
			// value each time.
			foreach (SnowFort sf in playerSpawner.spawnedSnowForts) {
				playerSpawner.Networkcredits = 2000;
				sf.Networklevel = 2;
				sf.updateFortToLevel ();
				foreach (SnowBlock sb in sf.blocks) {
					sb.Networkplaced = true;
					sb.Networkbuilt = true;
					sb.Networkhealth = sb.maxHealth;
				}
				foreach (SnowFortSlot sfs in sf.slots) {
					sfs.Networkactive = true;
					sfs.Networkclosed = false;
				}
			}
			// AI forts are raised to level 3 with full blocks and open slots, and only the first
			// fort in the list is shifted 5 units left. Blocks are set before updateFortToLevel
			// here, but after it for the player forts above.
			int fortIndex = 0;
			foreach (SnowFort sf in AISpawner.spawnedSnowForts) {
				if (fortIndex == 0) {
					sf.NetworkcurrentPosition = new Vector3 (sf.currentPosition.x - 5, sf.currentPosition.y, sf.currentPosition.z);
				}
				AISpawner.Networkcredits = 3000;
				sf.Networklevel = 3;
				foreach (SnowBlock sb in sf.blocks) {
					sb.Networkactive = true;
					sb.Networkplaced = true;
					sb.Networkbuilt = true;
					sb.Networkhealth = sb.maxHealth;
				}
				sf.updateFortToLevel ();
				foreach (SnowFortSlot sfs in sf.slots) {
					sfs.Networkactive = true;
					sfs.Networkclosed = false;
				}
				fortIndex++;
			}
			SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts [0];
			// Reopens slot 1 of the player's first fort.
			playerFort.slots [1].Networkclosed = false;

			camera_Main.movetoXPosition (primaryBuilder.currentPosition.x + 6, Time.time, 0);

			Spawner spawner = AISpawner;

	
			// Needs at least 2 AI forts and 3 AI soldiers; soldiers 0 to 2 are moved to 2 units
			// right of the second fort.
			SnowFort fort = (SnowFort)spawner.spawnedSnowForts [1];
			SnowFortSlot slot = fort.slots [3];

			Soldier soldier = (Soldier)spawner.spawnedSoldiers [0];
			slot = fort.slots [0];

			soldier.transform.position = new Vector3(fort.transform.position.x + 2, fort.transform.position.y, soldier.currentPosition.z);
			soldier = (Soldier)spawner.spawnedSoldiers [1];
			slot = fort.slots [1];
			soldier.transform.position = new Vector3(fort.transform.position.x + 2, fort.transform.position.y, soldier.currentPosition.z);
			soldier = (Soldier)spawner.spawnedSoldiers [2];
			slot = fort.slots [2];
			soldier.transform.position = new Vector3(fort.transform.position.x + 2, fort.transform.position.y, soldier.currentPosition.z);


			slot = fort.slots [3];
	
			spawner = playerSpawner;

			// Needs at least 2 player forts and 4 player soldiers. Soldiers 1 to 3 are moved 3
			// units left of the second fort, and its slots 0 to 3 are opened. Soldier 0, the
			// builder, is not moved.
			fort = (SnowFort)spawner.spawnedSnowForts [1];

			soldier = (Soldier)spawner.spawnedSoldiers [1];
			slot = fort.slots [0];
			soldier.transform.position = new Vector3 (fort.transform.position.x - 3, fort.transform.position.y, soldier.currentPosition.z);
			slot.Networkclosed = false;
			soldier = (Soldier)spawner.spawnedSoldiers [2];
			slot = fort.slots [1];
			soldier.transform.position = new Vector3 (fort.transform.position.x - 3, fort.transform.position.y, soldier.currentPosition.z);
			slot.Networkclosed = false;
			soldier = (Soldier)spawner.spawnedSoldiers [3];
			slot = fort.slots [2];
			soldier.transform.position = new Vector3 (fort.transform.position.x - 3, fort.transform.position.y, soldier.currentPosition.z);
			slot.Networkclosed = false;

			slot = fort.slots [3];

			slot.Networkclosed = false;

			currentStep += 1;
		}
	}

	public void step2()
	{
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			// Moves the AI spawner 8 units past the camera's right limit. This and the credit
			// reset repeat every frame while step2 waits.
			AISpawner.NetworkcurrentPosition = new Vector3 (camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);
			playerSpawner.Networkcredits = 2500;
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];

			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);

			// The first dialog is shown only once the builder is right of x -70. step2 never
			// advances on its own; continueCampaign moves past it.
			if (primaryBuilder.currentPosition.x > -70) {
				camera_Main.movetoXPosition (primaryBuilder.currentPosition.x + 6, Time.time, 0);
				txt_CampaignDialogRed.text ="We've been cut off from out main force! Help us commander!";
				pnl_CampaignDialogRed.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Runs for a single frame: it records the step start time, pans the camera to x 40, and
	/// advances.
	/// </summary>
	public void step3()
	{
		
		Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		if (primaryBuilder.currentPosition.x > -65) {
			primaryBuilder.Networkblocked = true;
		}

		currentStepStartTime = Time.time;

		camera_Main.movetoXPosition (40, Time.time, 0);

		currentStep++;
	}

	public void step4()
	{
		Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		if (primaryBuilder.currentPosition.x > -25) {
			primaryBuilder.Networkblocked = true;
		}
	
		// Holds the pan for 3 seconds. Example: step3 at time 10 means step4 advances on the first
		// frame after time 13, returning the camera to 5 units right of the builder.
		if (Time.time - currentStepStartTime > 3) {
			camera_Main.movetoXPosition (primaryBuilder.transform.position.x + 5, Time.time, 0);
			currentStep++;
		}
	}

	/// <summary>
	/// Steps 5 to 7 keep the builder blocked once it passes x -25 and change the dialog text. None
	/// of them advances on its own, so continueCampaign must move past each one.
	/// </summary>
	public void step5()
	{
		Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		if (primaryBuilder.currentPosition.x > -25) {
			primaryBuilder.Networkblocked = true;
		}

		// The dialog is not activated here; it stays visible from earlier steps.
		txt_CampaignDialogRed.text = "We're on our own in this.  There are no recruits available to us.";

	}

	public void step6()
	{
		Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		if (primaryBuilder.currentPosition.x > -25) {
			primaryBuilder.Networkblocked = true;
		}
		txt_CampaignDialogRed.text = "We need to take over those enemy bases before they overwhelm us.";

		pnl_CampaignDialogRed.SetActive (true);

	}

	public void step7()
	{
		if (currentStepStartTime == -1) {
			currentStepStartTime = Time.time;
		}
		Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		if (primaryBuilder.currentPosition.x > -25) {
			primaryBuilder.Networkblocked = true;
		}

		txt_CampaignDialogRed.text = "If we can clear out the area, we can dig in and wait for our main force to catch up.";
		pnl_CampaignDialogRed.SetActive (true);

	}

	/// <summary>
	/// Hands control to the player for one frame and advances. It enables camera input, activates
	/// the AI, restores the upgrade and weapon buttons, and sets the AI economy and behaviour
	/// values.
	/// </summary>
	public void step8()
	{
		pnl_CampaignDialogRed.SetActive (false);
		if (countdownStartTimer <= 0) {
			countdownStartTimer = Time.time;
		}
		pnl_CampaignDialogRed.SetActive (false);
		camera_Main.inputEnabled = true;
		AISpawner.AI = true;
		AISpawner.gameObject.GetComponent<EnemySpawnerAI> ().activeAI = true;
		string objectName = "btn_Snowfort";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_Barrier";
		if (GameObject.Find (objectName) != null) {
			GameObject.Find (objectName).transform.position = new Vector3 (GameObject.Find (objectName).transform.position.x, 10, 0);
		}
		objectName = "btn_Snowman";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_RequestMedic";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_RequestTransport";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_PiercingCold";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_FlashFreeze";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);
		objectName = "btn_EmergencyFieldPromotion";
		GameObject.Find (objectName).transform.position = new Vector3(GameObject.Find (objectName).transform.position.x, 10, 0);

		AISpawner.Networkcredits = 500;
		AISpawner.baseIncome = 10;
		AISpawner.baseEnergyRegen = 1;
		AISpawner.GetComponent<EnemySpawnerAI> ().aggression = .85f;
		AISpawner.GetComponent<EnemySpawnerAI> ().expansion = .8f;
		// Sets the countdown to the current time again, so it ends at this frame's time whether or
		// not the guarded assignment above ran.
		countdownStartTimer = Time.time;
		AISpawner.GetComponent<AudioSource> ().volume = .5f;
		currentStep++;

	}

	/// <summary>
	/// Advances as soon as any player soldier is right of x -20.
	/// </summary>
	public void step9()
	{
		foreach (Soldier s in playerSpawner.spawnedSoldiers) {
			if (s.transform.position.x > -20) {
				currentStep++;
				break;
			}
		}
	}

	public void step10()
	{
	
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
			// The dialog anchors on the first soldier past x -20, falling back to index 0 if none has
			// passed it; with no soldier left it stays where it was.
			foreach (Soldier s in playerSpawner.spawnedSoldiers) {
				if (s.transform.position.x > -20) {
					primaryBuilder = s;
					break;
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		}
		txt_CampaignDialogRed.text ="That snowman seems to be generating more energy than usual!";

		pnl_CampaignDialogRed.SetActive (true);
		// Steps 10 to 12 advance when the snowman chosen in step1 is gone, or earlier through
		// continueCampaign. If it is already gone, steps 10, 11 and 12 all run in one frame and
		// step13 shows its text at once.
		if (sacrificalSnowMan == null) {
			currentStep++;
		}
	}
	public void step11()
	{
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
			foreach (Soldier s in playerSpawner.spawnedSoldiers) {
				if (s.transform.position.x > -20) {
					primaryBuilder = s;
					break;
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		}
		txt_CampaignDialogRed.text ="If it has anything to do with that hat, we should try to get our hands on it!";

		pnl_CampaignDialogRed.SetActive (true);
		if (sacrificalSnowMan == null) {
			currentStep++;
		}
	}
	public void step12()
	{

		pnl_CampaignDialogRed.SetActive (false);
		if (sacrificalSnowMan == null) {
			currentStep++;
		}

	}
	/// <summary>
	/// Steps 13 and 14 only place and set the dialog; they wait for continueCampaign.
	/// </summary>
	public void step13()
	{
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
			foreach (Soldier s in playerSpawner.spawnedSoldiers) {
				if (s.transform.position.x > -20) {
					primaryBuilder = s;
					break;
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		}
		txt_CampaignDialogRed.text =  "This toque has strange properties that appear to greatly increase energy generation!";

		pnl_CampaignDialogRed.SetActive (true);

	}
	public void step14()
	{
		if (playerSpawner.spawnedSoldiers.Count > 0) {
			Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers [0];
			foreach (Soldier s in playerSpawner.spawnedSoldiers) {
				if (s.transform.position.x > -20) {
					primaryBuilder = s;
					break;
				}
			}
			pnl_CampaignDialogRed.transform.localPosition = new Vector3 (primaryBuilder.currentPosition.x, primaryBuilder.currentPosition.y + 4, primaryBuilder.currentPosition.z);
		}
		txt_CampaignDialogRed.text =  "The builders should be able to start replicating these soon.";

		pnl_CampaignDialogRed.SetActive (true);

	}
	/// <summary>
	/// Hides the dialog every frame until continueCampaign moves to step16.
	/// </summary>
	public void step15()
	{
		pnl_CampaignDialogRed.SetActive (false);
	}
	/// <summary>
	/// Final step with no body; the level stays here unless continueCampaign pushes currentStep
	/// past 16, after which no step runs.
	/// </summary>
	public void step16()
	{

	}

	/// <summary>
	/// Advances by one with no condition, so it also skips a step that is waiting on its own
	/// trigger.
	/// </summary>
	public void continueCampaign()
	{

		currentStep++;

	}
	/// <summary>
	/// Hides the dialog and adds to SinglePlayerGameWins at most once per level instance, even if
	/// called repeatedly.
	/// </summary>
	public override void logSinglePlayerWin(){

		pnl_CampaignDialogRed.SetActive (false);
		if (!hasIncrementedWins) {
			hasIncrementedWins = true;
			PlayerPrefs.SetInt ("SinglePlayerGameWins", PlayerPrefs.GetInt ("SinglePlayerGameWins") + 1);
		}
	}

	/// <summary>
	/// Shows the leave button's label and turns its image to 180 degrees; MainMenuOut below hides
	/// the label and turns it back to 90.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		GameObject.Find ("btn_LeaveGame").transform.Find ("Image").GetComponent<Image> ().rectTransform.localRotation = Quaternion.Euler (0, 0, 180);

	}
	public void MainMenuOut()
	{
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find ("btn_LeaveGame").transform.Find ("Image").GetComponent<Image> ().rectTransform.localRotation = Quaternion.Euler (0, 0, 90);
	}

	/// <summary>
	/// Stops the client and host, then shuts down and reinitialises the network transport before
	/// loading the Main scene, so the next scene starts with a fresh transport layer.
	/// </summary>
	public void MainMenu()
	{

		currentNetworkManager.StopClient ();
		currentNetworkManager.StopHost ();
		NetworkTransport.Shutdown ();

		NetworkTransport.Init ();

		Application.LoadLevel ("Main");
	}

	/// <summary>
	/// Puts back the tooltip preference saved in Start, undoing the per-frame override in Update.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt ("showToolTips", prevToolTipSetting);
	}

}
