/*
 * Runs the first single-player level as a scripted tutorial driven by the integer currentStep.
 * Start spawns the player prefab on the server, sets its Spawner's faction, AI flag and credits,
 * and remembers the tooltip setting. Update then looks up the spawners each frame until it has
 * them, and runs a chain of step blocks that show text, move HUD buttons on or off screen, and
 * advance the step when a game condition is met. Other steps wait until continueTutorial adds one.
 * Win and game counters, the completion flag and an achievement are stored in PlayerPrefs, and
 * MainMenu tears the network down before loading the menu scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Tutorial controller; the base class supplies currentNetworkManager, scenario_firstMinutePassed
/// and the logSinglePlayerWin and serialization hooks overridden below.
/// </summary>
public class SinglePlayer_Level1 : SinglePlayerScenario
{
	/// <summary>
	/// Becomes true once the Ice spawner has been given its EnemySpawnerAI, so the setup in Update
	/// runs only once.
	/// </summary>
	bool AISet;
	/// <summary>
	/// Holds the Spawner created in Start; Update waits for its setupComplete before running any
	/// step, and reads its forts and soldier count.
	/// </summary>
	public Spawner AISpawner;
	/// <summary>
	/// Found in Update as the spawner whose faction is Snow; most steps read its first snowfort.
	/// </summary>
	public Spawner playerSpawner;
	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue;
	public GameObject exclamationMark;
	/// <summary>
	/// Tutorial position. Steps 0–35 are the main line, 100–112 are HUD explanation steps that lead
	/// back to 6, and 35 is the end state that closes the panel.
	/// </summary>
	public int currentStep;
	public string achievementID = "";
	public CameraControl camera_Main;
	/// <summary>
	/// Tooltip setting read in Start, so that it can be put back after Update forces it to 0 each
	/// frame.
	/// </summary>
	int prevToolTipSetting;
	/// <summary>
	/// Guard so the one-minute game count is added only once for this level instance.
	/// </summary>
	bool gameCounterIncremented = false;
	bool gameWinCounterIncremented = false;
	
	/// <summary>
	/// Runs once when the scene starts; everything is created on the server because
	/// NetworkServer.Spawn needs an active server.
	/// </summary>
	private void Start()
	{
		//Create Player
		GameObject player = Instantiate(currentNetworkManager.playerPrefab,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as GameObject;
		NetworkServer.Spawn(player);
		// The faction, AI flag and credits are set after Spawn, through the Network-prefixed
		// setters, so they go out as synced values.
		player.GetComponent<Spawner>().Networkfaction = 1;
		player.GetComponent<Spawner>().AI = false;
		player.GetComponent<Spawner>().Networkcredits = 2000;
		prevToolTipSetting = PlayerPrefs.GetInt ("showToolTips");
		// From here on, setupComplete on this Spawner gates the whole step machine in Update.
		AISpawner = player.GetComponent<Spawner>();
	}

	// Leaving the level, by any way, gives the player's tooltip setting back.
	void OnDestroy()
	{
		PlayerPrefs.SetInt ("showToolTips", prevToolTipSetting);
	}
	
	/// <summary>
	/// Shows the button by putting its local y at 20; hideContinueButton moves it with the world
	/// position instead, so the two use different spaces.
	/// </summary>
	void showContinueButton()
	{
		btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x,20, 1);
	}
	/// <summary>
	/// Sends the button to a world y of 20000, far outside the view, rather than disabling it, so
	/// it stays active and can be brought back.
	/// </summary>
	void hideContinueButton()
	{
		btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x,20000, 1);
	}
	/// <summary>
	/// Each frame: finish the spawner lookups, count the first minute, force tooltips off, and
	/// then, once AISpawner is set up, run every step block in order. The blocks are separate ifs,
	/// not else-ifs, so a step that advances is handled by later blocks in the same frame. For
	/// example, 0 becomes 1, then 2, in one frame, and 14 runs straight through 15 into 16.
	/// </summary>
	void Update()
    {
		// The AI is attached only when exactly two spawners exist. If no Ice spawner is among
		// them, AISet stays false and the search repeats next frame.
		if (!AISet)
		{
			Spawner[] spawnersArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if (spawnersArray.Length == 2)
			{
				foreach(Spawner spawner in spawnersArray)
				{
					// The Ice spawner becomes the computer side. Its new EnemySpawnerAI starts
					// with activeAI false, so it makes no moves of its own until something turns
					// it on.
					if (spawner.faction == (int)Faction.Ice)
					{
						spawner.AI = true;
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						AISet = true;
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
					}
				}
			}
		}
		// Retried every frame while null. If several Snow spawners exist, the last one found in
		// the array is kept.
		if (playerSpawner == null)
		{
			Spawner[] spawnersArray = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner spawner in spawnersArray)
			{
				if (spawner.faction == (int)Faction.Snow)
				{
					playerSpawner = spawner;
				}
			}
		}
		// timeSinceLevelLoad counts from the load of this scene, so the game count goes up once
		// the level has been played for more than 60 seconds.
		if (!gameCounterIncremented && Time.timeSinceLevelLoad > 60)
		{
			gameCounterIncremented = true;
			scenario_firstMinutePassed = true; // so a loss does not count it again
			PlayerPrefs.SetInt("SinglePlayerGameCount",PlayerPrefs.GetInt("SinglePlayerGameCount")+1);
		}
		// Tooltips are forced off every frame. The setting read in Start is kept in
		// prevToolTipSetting, and OnDestroy writes it back.
		PlayerPrefs.SetInt ("showToolTips", 0);
		// No step runs until the spawner from Start reports setup done, so the HUD objects looked
		// up below are expected to exist by then.
		if (AISpawner.setupComplete)
		{
			// Leaves the tutorial early. For example, at step 10 with AISpawner down to one
			// soldier, the step becomes 35 and only the panel-closing block runs.
			if (currentStep > 5 && AISpawner.spawnedSoldiers.Count <2)
			{
				currentStep = 35;
			}
			// Keeps the player's fort interface closed in the intro steps and the unit-training
			// steps, so clicks on the fort cannot open it there.
			if (currentStep <= 5 || (currentStep> 16 && currentStep < 32))
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
			}
			if (currentStep >= 100)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
			}
			// Before the main tutorial starts, every build and ability button is moved to y 10000,
			// off screen. Later steps bring single buttons back by setting y to 10. btn_Barrier is
			// the only one that is checked for null first.
			if (currentStep < 5)
			{
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Catapult";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Snowfort";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Snowman";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Barrier";
				if (GameObject.Find(btnName) != null)
				{
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				}
				btnName = "btn_RequestMedic";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_RequestTransport";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_PiercingCold";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_FlashFreeze";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
			}
			// First frame of the tutorial: camera input is locked, and all four slots of each of
			// AISpawner's forts are opened.
			if (currentStep == 0)
			{
				camera_Main.inputEnabled = false;
				
				foreach (SnowFort fort in AISpawner.spawnedSnowForts)
				{
					fort.slots[0].Networkclosed = false;
					fort.slots[1].Networkclosed = false;
					fort.slots[2].Networkclosed = false;
					fort.slots[3].Networkclosed = false;
				}
				currentStep = 1;
			}
			// Mutes the spawner's audio, so the two soldiers requested here spawn without sound.
			// The slots are opened again after the spawn calls.
			if (currentStep == 1)
			{
				AISpawner.GetComponent<AudioSource>().volume = 0;
				
				AISpawner.CallCmd_SpawnSoldier(0);
				AISpawner.CallCmd_SpawnSoldier(2);
				
				currentStep = 2;
				foreach (SnowFort fort in AISpawner.spawnedSnowForts)
				{
					fort.slots[0].Networkclosed = false;
					fort.slots[1].Networkclosed = false;
					fort.slots[2].Networkclosed = false;
					fort.slots[3].Networkclosed = false;
				}
			}
			// Waits until the camera is within 10 units of its left limit before showing the first
			// message. From then on the step only advances through continueTutorial.
			if (currentStep == 2)
			{
				if (camera_Main.transform.position.x < camera_Main.minX + 10)
				{
					pnl_Tutorial.gameObject.SetActive(true);
					showContinueButton();
					txt_Tutorial.text = "Commander! \nAn enemy snowfort has been left relatively unguarded!\nLet's take it before reinforcements arrive!";
					
				}
			}
			// Starts a camera pan to the right limit, timed from now, and moves straight on to
			// step 4 to wait for the pan to arrive.
			if (currentStep == 3)
			{
				pnl_Tutorial.gameObject.SetActive(false);
				camera_Main.movetoXPosition(camera_Main.maxX, Time.time, 0);
				currentStep = 4;
			}
			// Triggers on arriving within 10 units of maxX, mirroring the check in step 2 at the
			// other end.
			if (currentStep == 4)
			{
				if (camera_Main.transform.position.x > camera_Main.maxX - 10)
				{
					pnl_Tutorial.gameObject.SetActive(true);
					showContinueButton();
					txt_Tutorial.text = "There's only two defenders but they're entrenched and won't be so easy to remove. Let's send an overwhelming force to ensure minimal casualties.";
				}
			}
			if (currentStep == 5)
			{
				pnl_Tutorial.gameObject.SetActive(false);
				camera_Main.movetoXPosition(camera_Main.minX, Time.time, 0);
				currentStep = 6;
			}
			// The 100-series steps explain the HUD and are each left through continueTutorial.
			// Step 106 jumps to 109, and 112 returns to 6.
			if (currentStep == 100)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "First, a little about your view of the situation.\n\n";
			}
			if (currentStep == 101)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This is your credit indicator. Credits can be spent on creating or updating snowforts and snowmen or on enlisting and promoting soldiers.";
				
				// Blinks the credits outline by flipping it every 30th frame; at 60 frames a
				// second that is twice a second.
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("txt_Credits");
					Outline outline = hudElement.GetComponent<Outline>();
					if (outline.enabled)
					{
						outline.enabled = false;
					}
					else
					{
						outline.enabled = true;
					}
				}
			}
			if (currentStep == 102)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Credits go up over time based on how many snowforts and snowmen you have.";
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("txt_Credits");
					Outline outline = hudElement.GetComponent<Outline>();
					if (outline.enabled)
					{
						outline.enabled = false;
					}
					else
					{
						outline.enabled = true;
					}
				}
			}
			if (currentStep == 103)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This indicator shows the number of soldiers you have and the maximum number of soldiers you can currently field.";
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("txt_Credits");
					Outline outline = hudElement.GetComponent<Outline>();
					// The credits outline is switched back on for good before the soldier count
					// starts blinking, so it is not left off from step 102.
					outline.enabled = true;
					hudElement = GameObject.Find("txt_SoldierCount");
					outline = hudElement.GetComponent<Outline>();
					if (outline.enabled)
					{
						outline.enabled = false;
					}
					else
					{
						outline.enabled = true;
					}
					
				}
			}
			if (currentStep == 104)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "The number and size of snowforts determines the maximum number of soldiers that can be brought out at one time. So build and upgrade those snowforts!";
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("txt_SoldierCount");
					Outline outline = hudElement.GetComponent<Outline>();
					if (outline.enabled)
					{
						outline.enabled = false;
					}
					else
					{
						outline.enabled = true;
					}
				}
			}
			if (currentStep == 105)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "This is your energy bar. Energy goes up over time and is based on the number of snowmen you have made.";
				// The soldier count outline is fixed on. The energy bar background and fill then
				// swap between two colours each 30 frames.
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("txt_SoldierCount");
					Outline outline = hudElement.GetComponent<Outline>();
					outline.enabled = true;
					hudElement = GameObject.Find("HUDEnergyBar");
					Image img = hudElement.GetComponent<Image>();
					// The pulse toggles on exact colour equality, so the colour written in the
					// other branch must compare equal to be recognised on the next pass.
					if (img.color == (Color)new Color32(0,0,0,100))
					{
						img.color = new Color32(150,150,150,100);
					}
					else
					{
						img.color = new Color32(0,0,0,100);
					}
					hudElement = GameObject.Find("CurrentEnergy");
					img = hudElement.GetComponent<Image>();
					if (img.color == (Color)new Color32(135,225,255,255))
					{
						img.color = new Color32(255,255,255,255);
					}
					else
					{
						img.color = new Color32(135,225,255,255);
					}
				}
			}
			// Resets both energy images to their first colours, but only when the current frame is
			// a multiple of 30. The step moves to 109 in the same frame either way.
			if (currentStep == 106)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Energy can be used for a number of special abilities.";
				if (Time.frameCount % 30 == 0)
				{
					GameObject hudElement = GameObject.Find("HUDEnergyBar");
					Image img = hudElement.GetComponent<Image>();
					img.color = new Color32(0,0,0,100);
					hudElement = GameObject.Find("CurrentEnergy");
					img = hudElement.GetComponent<Image>();
					img.color = new Color32(135,225,255,255);
				}
				currentStep = 109;
			}
			if (currentStep == 107)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "For example: Summon medic brings out a Saint Bernard carrying a barrel of hot chocolate. Any nearby soldiers will be warmed and healed.";
				if (Time.frameCount % 30 == 0)
				{
					string btnName = "btn_RequestMedic";
					// Blinks the medic button by moving it between the shown y of 10 and the
					// hidden y of 10000 each 30 frames.
					if (GameObject.Find(btnName).transform.position.y != 10)
					{
						GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
					}
					else
					{
						GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
					}
				}
			}
			
			if (currentStep == 111)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				showContinueButton();
				txt_Tutorial.text = "Emergency Field Promotion: The <b>selected soldier</b> will be instantly be ready for a promotion. Promotions fully heal the soldier and grant the soldier an improvement.";
				// The Flash Freeze button is parked off screen every 30 frames, while the
				// promotion button blinks the same way as the medic button in step 107.
				if (Time.frameCount % 30 == 0)
				{
					string btnName = "btn_FlashFreeze";
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
					btnName = "btn_EmergencyFieldPromotion";
					if (GameObject.Find(btnName).transform.position.y != 10)
					{
						GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
					}
					else
					{
						GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
					}
				}
			}
			// Hides the promotion button and returns to the main line at step 6, whose block runs
			// later in this same frame.
			if (currentStep == 112)
			{
				string btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				currentStep = 6;
			}
			
			
			// As in step 2, this waits for the camera to reach the left edge, where the player's
			// fort is, before pointing at it.
			if (currentStep == 6)
			{
				if (camera_Main.transform.position.x < camera_Main.minX + 10)
				{
					pnl_Tutorial.gameObject.SetActive(true);
					SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
					// Puts the marker 5 units above the first player fort, with z set to 0.
					exclamationMark.transform.position = new Vector3(playerSnowFort.transform.position.x,playerSnowFort.transform.position.y + 5, 0);
					txt_Tutorial.text = "This is our fort. It generates income over time and it's size influences the number of soldiers we can field.";
					showContinueButton();
				}
			}
			// One-shot step: moves the marker off screen, opens the fort interface as if hovered,
			// asks for the slots to be opened and moves on to 8 without a continue button.
			if (currentStep == 7)
			{
				pnl_Tutorial.gameObject.SetActive(true);
				exclamationMark.transform.position = new Vector3(10000,10000,0);
				
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.OnMouseOver();
				playerSnowFort.showFortInterface();
				txt_Tutorial.text = "Currently it has enough room for two soldiers.\nThese two positions are currently closed (indicated by the X).\n<b>Open them by clicking on them.</b>";
				hideContinueButton();
				currentStep = 8;
			}
			// The interface is reopened every frame so it stays up while the player clicks. The
			// upgrade button is pushed away so only the slots can be used.
			if (currentStep == 8)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.OnMouseOver();
				playerSnowFort.showFortInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				// Advances only when both slot 0 and slot 1 are open; slots 2 and 3 are not
				// checked.
				if (!playerSnowFort.slots[0].closed && !playerSnowFort.slots[1].closed)
				{
					currentStep = 9;
				}
			}
			// Camera control comes back here, after the slots are open, and the step moves to 10
			// to wait for continue.
			if (currentStep == 9)
			{
				camera_Main.inputEnabled = true;
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "Excellent. The next two soldiers to reach those defensive positions will entrench themselves there.";
				showContinueButton();
				currentStep = 10;
			}
			if (currentStep == 10)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
			}
			if (currentStep == 11)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Soldiers don't know the meaning of retreat, and unless in a fort will always be advancing on the enemy. There are multiple types of Infantry:";
				showContinueButton();
			}
			// The hurler flag is cleared and the hurler button shown alone, so it can be seen but
			// not yet used to train a soldier.
			if (currentStep == 12)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "The first: Hurlers. A long range offensive focused unit, capable of throwing the most snow over the longest range.";
				playerSpawner.NetworkhurlerReady = false;
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				showContinueButton();
			}
			if (currentStep == 13)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "The second: Defenders. A mid range defensive unit. Armed with a shield, this soldier can soak up incoming damage... But is also capable of returning fire.";
				playerSpawner.NetworkdefenderReady = false;
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				showContinueButton();
			}
			// Hides the defender button and falls through to step 15 in the same frame.
			if (currentStep == 14)
			{
				string btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				currentStep++;
			}
			// Shows the hurler and defender buttons, keeps the builder hidden, and moves to 16
			// with no continue button, so the player has to train soldiers to go on.
			if (currentStep == 15)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				
				txt_Tutorial.text = "Let's get some soldiers into that snowfort.\n\n<b>Summon two soldiers.</b>";
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
				currentStep = 16;
				hideContinueButton();
			}
			// Waits for exactly two player soldiers; the count must be 2, not 2 or more, for the
			// step to advance.
			if(currentStep == 16)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				if (playerSpawner.spawnedSoldiers.Count == 2)
				{
					string btnName = "btn_Hurler";
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
					btnName = "btn_Defender";
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000,-10000);
					txt_Tutorial.text = "Now might be a good time to create a Snowman.\nSnowmen generate income and Energy.  Energy is used for special abilities.\nSnow for the snow god!";
					showContinueButton();
					currentStep = 17;
				}
			}
			// Step 17 shows nothing new and waits for continueTutorial.
			if (currentStep == 17)
			{
				
			}
			// Reveals only the snowman button and moves to 19.
			if (currentStep == 18)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				string btnName = "btn_Snowman";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				hideContinueButton();
				currentStep ++;
			}
			// Advances once the spawner's placing flag is on, meaning the snowman button has been
			// clicked.
			if(currentStep == 19)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "<b>Click the snowman button.</b> This will allow you to position your snowman for building.\nA gold snowman is a good position, a grey snowman is bad.";
				if (playerSpawner.placing )
				{
					
					currentStep ++;
				}
				hideContinueButton();
			}
			// Step 20 has no content and passes straight through to 21 in the same frame.
			if (currentStep == 20)
			{
				currentStep ++;
			}
			if (currentStep == 21)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Now place that snowman at a valid location.\n<b>Double click a location on the ground to place it.</b>";
				// Waits until the player has at least one snowman; the text asks for a double
				// click on the ground.
				if (playerSpawner.spawnedSnowmen.Count > 0)
				{
					currentStep ++;
				}
				hideContinueButton();
				
			}
			// Shows the builder button and clears builderReady while the builder is explained,
			// before step 23 sets it back to true.
			if (currentStep == 22)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				
				string btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				playerSnowFort.hideInterface();
				playerSnowFort.btn_Upgrade.transform.position = new Vector3(10000, 10000, 10000);
				txt_Tutorial.text = "Now we need the third type of infantry: Builders. Capable of building and upgrading Snowforts and Snowmen. Builders are deadly at close range.";
				playerSpawner.NetworkbuilderReady = false;
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				showContinueButton();
			}
			if (currentStep == 23)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				hideContinueButton();
				txt_Tutorial.text = "<b>Summon a builder to actually build the snowman</b>. Until it's built any enemy can destroy that snowman just by getting close to it.";
				playerSpawner.NetworkbuilderReady = true;
				currentStep++;
			}
			// Three soldiers means the two from step 16 plus the new builder; the count has to
			// equal 3 exactly.
			if (currentStep == 24)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				if (playerSpawner.spawnedSoldiers.Count == 3)
				{
					currentStep ++;
				}
			}
			if (currentStep == 25)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Excellent. Once that builder is done building the snowman, it'll continue advancing unless other projects are given to it.";
				showContinueButton();
			}
			if (currentStep == 26)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Soldiers can be promoted either through doing various actions, or you can use some energy for an Emergency Field Promotion.";
			}
			// Shows the promotion button, lifts energy to at least 60 so the ability can be used,
			// clears the selection and goes to 28.
			if (currentStep == 27)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				string btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,0);
				if (playerSpawner.currentEnergy < 60)
				{
					playerSpawner.NetworkcurrentEnergy = 60;
				}
				playerSpawner.currentSelection = null;
				currentStep = 28;
			}
			// Selection is cleared every frame here, so no soldier stays selected before the
			// player is asked to pick one in step 30.
			if (currentStep == 28)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				playerSpawner.currentSelection = null;
				txt_Tutorial.text = "Promoted soldiers can be upgraded.  This gives them special abilities, as well as healing any damage.";
			}
			// Shows the continue button and moves to 30 in the same frame, so the button stays up
			// only if step 30 leaves it there.
			if (currentStep == 29)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				showContinueButton();
				currentStep ++;
			}
			if (currentStep == 30)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Use some energy to promote one of your soldiers.\n\n<b>Select a soldier and click the Emergency Field Promotion Button</b>";
				// Advances once energy drops below 60, which the code takes as the promotion being
				// used. For example, 60 falls to a lower value after the ability, and the step
				// becomes 31.
				if (playerSpawner.currentEnergy < 60)
				{
					currentStep ++;
				}
				hideContinueButton();
			}
			// One-shot message step; it moves to 32 and waits there for continue.
			if (currentStep == 31)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
				txt_Tutorial.text = "Great!  It's up to you if you want to upgrade the soldier now.  It's often a good idea to wait until some damage is taken. But having a more powerful soldier can never be a bad thing.";
				showContinueButton();
				currentStep ++;
			}
			if (currentStep == 32)
			{
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				playerSnowFort.hideInterface();
			}
			if (currentStep == 33)
			{
				txt_Tutorial.text = "Time to take that fort!\n\nRequest some more soldiers and release the ones in your fort by clicking on the icons below them.";
				btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x,-10000, btn_Continue.transform.position.z);
				SnowFort playerSnowFort = (SnowFort) playerSpawner.spawnedSnowForts[0];
				// Waits until both fort slots have no occupant, meaning the entrenched soldiers
				// have been released. Every button used in the level is then shown again.
				if (playerSnowFort.slots[0].occupant == null && playerSnowFort.slots[1].occupant == null)
				{
					currentStep ++;
				}
				hideContinueButton();
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_Snowfort";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_Snowman";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_RequestMedic";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
				btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10,-100);
			}
			// Shown until the player presses continue, which leads to step 35.
			if (currentStep == 34)
			{
				txt_Tutorial.text = "Good luck!";
				showContinueButton();	
			}
			// Final state: the panel is closed and nothing else runs here.
			if (currentStep == 35)
			{
				pnl_Tutorial.gameObject.SetActive(false);
			}
			// When AISpawner has no snowforts left, the level is marked completed and the
			// achievement is reported at 100; this runs on every frame while that holds.
			if (AISpawner.spawnedSnowForts.Count == 0)
			{
				PlayerPrefs.SetInt("SP_Level1Completed",1);
				Social.ReportProgress(achievementID, 100, success => { });
			}
		}
    }
	
	/// <summary>
	/// Moves the tutorial on by one. Steps that advance by themselves go on from wherever this
	/// leaves them, and steps 3, 5 and 7 are reached only through this.
	/// </summary>
	public void continueTutorial()
	{
		currentStep++;
	}
	/// <summary>
	/// Adds one to the stored win count, at most once for this level instance even if it is called
	/// again.
	/// </summary>
	public override void logSinglePlayerWin()
	{
		if (!gameWinCounterIncremented)
		{
			gameWinCounterIncremented = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins")+1);
		}
	}
	
	/// <summary>
	/// Hover-in handler for the leave button: shows its label and turns the icon.
	/// </summary>
	public void MainMenuOver()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		// The icon turns to 180 degrees here, and back to 90 in MainMenuOut.
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);
	}
	
	public void MainMenuOut()
	{
		GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
	}
	/// <summary>
	/// Stops the client before the host, then shuts down and reinitialises the transport layer, so
	/// the menu scene starts with a fresh NetworkTransport.
	/// </summary>
	public void MainMenu()
	{
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		
		Application.LoadLevel("Main");
	}
	
	static void OnAuthenticated(bool success)
	{
	}
	
	void UNetVersion() {}
	
	/// <summary>
	/// This class adds no synced fields of its own, so both directions pass straight through to the
	/// base class.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool dirty = false;
		return base.OnSerialize(writer, forceAll) || dirty;
	}
	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		base.OnDeserialize(reader, initialState);
	}
}
