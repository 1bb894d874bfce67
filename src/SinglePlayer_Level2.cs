/*
 * Runs a scripted single-player tutorial level against one AI opponent as a step machine driven
 * from Update. Start spawns the opponent's Spawner on the network, and Update waits until both
 * Spawners exist, attaches a dormant EnemySpawnerAI and finds the player's Spawner. Once the
 * opponent's setup is complete, each frame runs the stage held in currentStep. Some stages advance
 * by themselves, some on a camera or game condition, and others only when continueTutorial is
 * called. The level also forces tooltips off while it lives, restores them in OnDestroy, and
 * counts played and won games in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class SinglePlayer_Level2 : SinglePlayerScenario {
	
	/// <summary>
	/// Set once the opponent has been given its EnemySpawnerAI, so the component is added only one
	/// time.
	/// </summary>
	private bool AISet;
	private bool gameCounterIncremented;
	private bool gameWinCounterIncremented;
	public Spawner AISpawner;
	public Spawner playerSpawner;
	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue;
	public GameObject exclamationMark;
	/// <summary>
	/// Tutorial stage. Update reads it to choose the stage's actions, and both Update and
	/// continueTutorial advance it.
	/// </summary>
	public int currentStep;
	public CameraControl camera_Main;
	public string achievementID = string.Empty;
	/// <summary>
	/// Tooltip preference read in Start, because Update overwrites it with 0 every frame.
	/// </summary>
	private int prevToolTipSetting;

	
	
	void Start(){
		
		// The spawned object becomes AISpawner, faction 1, the opponent. It starts as non-AI with
		// 2000 credits, and Update later turns it into the AI and pins its credits.
		GameObject spawnNew = Instantiate(currentNetworkManager.playerPrefab,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as GameObject;
		NetworkServer.Spawn(spawnNew);
		
		spawnNew.GetComponent<Spawner>().Networkfaction = 1;
		spawnNew.GetComponent<Spawner>().AI = false;
		spawnNew.GetComponent<Spawner>().Networkcredits = 2000;

		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		
		AISpawner = spawnNew.GetComponent<Spawner>();
	}

	// Leaving the level, by any way, gives the player's tooltip setting back.
	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}
	
	void showContinueButton(){
		// Shows the button by setting its local y to 20, while hideContinueButton moves its world
		// y to 20000, off screen.
		btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x,20,1);
	}
	
	void hideContinueButton(){
		btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x,20000,1);
	}
	
	// Update is called once per frame
	void Update () {
		// Waits until exactly two Spawners exist, the player's and the opponent's, before giving
		// the faction-1 one an inactive AI that step 14 switches on.
		if(!AISet){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if(spawners.Length == 2){
				foreach(Spawner spawner in spawners){
					if(spawner.faction == 1){
						spawner.AI = true;
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						AISet = true;
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
					}
				}
			}
		}
		// Looks again every frame until found. If several faction-0 Spawners exist, the last one
		// in the array wins.
		if(playerSpawner == null){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			foreach(Spawner spawner in spawners){
				if(spawner.faction == 0){
					playerSpawner = spawner;	
				}
			}	
		}
		
		// Counts the game as played only after 60 seconds in the level, and only once.
		if(!gameCounterIncremented && (Time.timeSinceLevelLoad > 60)){
			gameCounterIncremented = true;
			scenario_firstMinutePassed = true; // so a loss does not count it again
			PlayerPrefs.SetInt("SinglePlayerGameCount",PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
		}
		// Forced every frame so nothing else can turn tooltips back on during the level.
		PlayerPrefs.SetInt("showToolTips",0);
		
		// Every stage below relies on the opponent's Spawner having finished its setup, including
		// its list of snow forts.
		if(AISpawner.setupComplete){
		
			// Keeps the unit and ability buttons parked off screen through the opening camera
			// stages. btn_Barrier is the only one checked for null before use.
			if (currentStep < 5){
				GameObject.Find("btn_Hurler").transform.position = new Vector3(GameObject.Find("btn_Hurler").transform.position.x,10000,-10000);
				GameObject.Find("btn_Defender").transform.position = new Vector3(GameObject.Find("btn_Defender").transform.position.x,10000,-10000);
				GameObject.Find("btn_Builder").transform.position = new Vector3(GameObject.Find("btn_Builder").transform.position.x,10000,-10000);
				GameObject.Find("btn_Catapult").transform.position = new Vector3(GameObject.Find("btn_Catapult").transform.position.x,10000,-10000);
				GameObject.Find("btn_Snowfort").transform.position = new Vector3(GameObject.Find("btn_Snowfort").transform.position.x,10000,-10000);
				GameObject.Find("btn_Snowman").transform.position = new Vector3(GameObject.Find("btn_Snowman").transform.position.x,10000,-10000);
				if(GameObject.Find("btn_Barrier") != null){
					GameObject.Find("btn_Barrier").transform.position = new Vector3(GameObject.Find("btn_Barrier").transform.position.x,10000,-10000);
				}
				GameObject.Find("btn_RequestMedic").transform.position = new Vector3(GameObject.Find("btn_RequestMedic").transform.position.x,10000,-10000);
				GameObject.Find("btn_RequestTransport").transform.position = new Vector3(GameObject.Find("btn_RequestTransport").transform.position.x,10000,-10000);
				GameObject.Find("btn_PiercingCold").transform.position = new Vector3(GameObject.Find("btn_PiercingCold").transform.position.x,10000,-10000);
				GameObject.Find("btn_FlashFreeze").transform.position = new Vector3(GameObject.Find("btn_FlashFreeze").transform.position.x,10000,-10000);
				GameObject.Find("btn_EmergencyFieldPromotion").transform.position = new Vector3(GameObject.Find("btn_EmergencyFieldPromotion").transform.position.x,10000,-10000);
			}
			
			// Credits are reset every frame until step 7, so neither side can save or spend money
			// during the scripted opening.
			if(currentStep < 7){
				AISpawner.Networkcredits = 1500;
				playerSpawner.Networkcredits = 1200;	
			}
		
			// Leaves only slot 0 of each enemy fort open. Steps 0, 1 and 2 all run in the same
			// frame because these are separate ifs.
			if(currentStep == 0) {
				foreach(SnowFort fort in AISpawner.spawnedSnowForts){
					fort.slots[0].Networkclosed = false;
					fort.slots[1].Networkclosed = true;
					fort.slots[2].Networkclosed = true;
					fort.slots[3].Networkclosed = true;
				}
				currentStep = 1;
			}
			if(currentStep == 1) {
				AISpawner.GetComponent<AudioSource>().volume = 0;
				currentStep = 2;
			}
			if(currentStep == 2) {
				SnowFort enemyFort = (SnowFort)AISpawner.spawnedSnowForts[0];
				// Repeated every frame while step 2 waits for continueTutorial, so the enemy
				// fort's blocks stay at zero health.
				foreach(SnowBlock block in enemyFort.blocks){
					block.Networkhealth = 0;
				}
				pnl_Tutorial.gameObject.SetActive(true);
				txt_Tutorial.text = "Commander! Scouts are reporting that the enemy is approaching a snowfort we've recently captured!\n\nIt looks like they want it back!";
				showContinueButton();
			}
			if(currentStep == 3) {
				SnowFort ourFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				ourFort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(false);
				// Starts a pan to the right edge. Step 4 then waits until the camera is within 10
				// units of maxX, for example beyond 90 when maxX is 100.
				camera_Main.movetoXPosition(camera_Main.maxX,Time.time,0);
				currentStep++;			
			}
			if(currentStep == 4) {
				if(camera_Main.transform.position.x > camera_Main.maxX-10){
					SnowFort ourFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
					ourFort.hideInterface();
					pnl_Tutorial.gameObject.SetActive(true);
					txt_Tutorial.text = "They've already began constructing a base! We need to prepare our defenses!";
					showContinueButton();
				}
			}
			if(currentStep == 5) {
				pnl_Tutorial.gameObject.SetActive(false);
				// Pans back to the left edge. Step 6 waits for the camera to come within 10 units
				// of minX.
				camera_Main.movetoXPosition(camera_Main.minX,Time.time,0);
				currentStep++;			
			}
			if(currentStep == 6) {
				if(camera_Main.transform.position.x < camera_Main.minX+10){
					
					SnowFort ourFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
					ourFort.hideInterface();
					camera_Main.movetoXPosition(camera_Main.minX,Time.time,0);
					pnl_Tutorial.gameObject.SetActive(true);
					txt_Tutorial.text = "First, let's upgrade our snowfort. Increasing it's income, and defensive spots as well as increasing the the number of soldiers we can field.";
					showContinueButton();
				}		
			}
			if(currentStep == 7) {
				SnowFort ourFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				ourFort.showFortInterface();
				txt_Tutorial.text = "This upgrade button will increase the size of you snowfort. <b>Use it to upgrade your snowfort.</b> It's crucial to note that the fort doesn't count towards income or the number of soldiers you can field while it's in an unbuilt stage.";
				// Toggles the soldier-count outline every 30 frames, so it blinks about twice a
				// second at 60 frames per second.
				if(Time.frameCount % 30 == 0){
					GameObject txt_SoldierCount = GameObject.Find("txt_SoldierCount");
					Outline outline = txt_SoldierCount.GetComponent<Outline>();
					if(outline.enabled){
						outline.enabled = false;	
					}else{
						outline.enabled = true;	
					}	
				}
				
				// Keeps the exclamation mark one unit above the fort's upgrade button. The stage
				// moves on only when the fort reaches level 2, and the continue button is hidden
				// so it cannot be skipped.
				exclamationMark.transform.position = new Vector3(ourFort.btn_Upgrade.transform.position.x,ourFort.btn_Upgrade.transform.position.y+1,ourFort.btn_Upgrade.transform.position.z);
				
				hideContinueButton();
				if(ourFort.level == 2){
					currentStep++;	
				}
			}
			if(currentStep == 8) {
				
				exclamationMark.transform.position = new Vector3(10000,10000,10000);
				txt_Tutorial.text = "Next, <b>send a builder to make the changes.</b> Note that the maximum number of soldiers you can field has dropped from 5 down to 2.";
				// Reveals only the builder button, so a builder is the player's first soldier.
				// Step 9 waits for any player soldier to appear.
				GameObject.Find("btn_Builder").transform.position = new Vector3(GameObject.Find("btn_Builder").transform.position.x,10,-100);
				currentStep++;
			}
			if(currentStep == 9) {
				if(playerSpawner.spawnedSoldiers.Count > 0){
					currentStep++;
					// The opponent answers the player's first soldier with a soldier of type 1.
					// Step 12 counts this as its first spawned soldier.
					AISpawner.CallCmd_SpawnSoldier(1);
				}
				if(Time.frameCount % 30 == 0){
					GameObject txt_SoldierCount = GameObject.Find("txt_SoldierCount");
					Outline outline = txt_SoldierCount.GetComponent<Outline>();
					if(outline.enabled){
						outline.enabled = false;	
					}else{
						outline.enabled = true;	
					}	
				}
			}
			if(currentStep == 10) {
				exclamationMark.transform.position = new Vector3(10000,10000,10000);
				txt_Tutorial.text = "Great. Again... Note that while a SnowFort is being upgraded it doesn't generate revenue and it can't be populated. <b>It is crucual to get a builder to it ASAP.</b>";
				showContinueButton();
				
				if(Time.frameCount % 30 == 0){
					GameObject txt_SoldierCount = GameObject.Find("txt_SoldierCount");
					Outline outline = txt_SoldierCount.GetComponent<Outline>();
					if(outline.enabled){
						outline.enabled = false;	
					}else{
						outline.enabled = true;	
					}	
				}
			}
			if(currentStep == 11) {
				// Step 11 leaves the outline switched on, ending the blinking from steps 7 to 10.
				GameObject txt_SoldierCount = GameObject.Find("txt_SoldierCount");
				Outline outline = txt_SoldierCount.GetComponent<Outline>();
				outline.enabled = true;
				
				exclamationMark.transform.position = new Vector3(10000,10000,10000);
				txt_Tutorial.text = "It's probably a good idea to build some more snowmen and snowforts before the enemy soldiers get here.";
				GameObject.Find("btn_Snowman").transform.position = new Vector3(GameObject.Find("btn_Snowman").transform.position.x,10,-100);
				GameObject.Find("btn_Snowfort").transform.position = new Vector3(GameObject.Find("btn_Snowfort").transform.position.x,10,-100);
				showContinueButton();
			}
			if(currentStep == 12) {
				exclamationMark.transform.position = new Vector3(10000,10000,10000);
				
				txt_Tutorial.text = "Don't forget to keep an eye out for any approaching enemies while you build up your base.";
				
				
				// If the enemy has no soldier beside the builder of step 9, it spawns one of type 0.
				// Otherwise the soldier after the builder is strengthened.
				if(AISpawner.spawnedSoldiers.Count <= 1){
					AISpawner.CallCmd_SpawnSoldier(0);
				}else{
					// Index 1 is the second enemy soldier, the first one after the step 9 spawn,
					// and it is cast to Hurler. Its throwing power rises by a quarter, for example
					// from 8 to 10.
					Hurler spawnedHurler = (Hurler)AISpawner.spawnedSoldiers[1];
					spawnedHurler.Networkammo = 3;
					spawnedHurler.Networklevel = 2;
					spawnedHurler.NetworkthrowingPower = spawnedHurler.throwingPower*1.25f;
				}
				
				// Opens all four slots of every enemy fort, undoing the single open slot set in
				// step 0.
				foreach(SnowFort snowFort in AISpawner.spawnedSnowForts){
					snowFort.slots[0].Networkclosed = false;
					snowFort.slots[1].Networkclosed = false;
					snowFort.slots[2].Networkclosed = false;
					snowFort.slots[3].Networkclosed = false;
				}
				
				
				
				GameObject.Find("btn_Hurler").transform.position = new Vector3(GameObject.Find("btn_Hurler").transform.position.x,10,-100);
				GameObject.Find("btn_Defender").transform.position = new Vector3(GameObject.Find("btn_Defender").transform.position.x,10,-100);
				// Step 12 advances by itself, so its spawn and upgrade run only once.
				currentStep++;	
			}
			if(currentStep == 13){
				txt_Tutorial.text = "Defend your base and capture the enemy fort to win.\n\n Good Luck!";
				showContinueButton();
			}
			if(currentStep == 14) {
				
				pnl_Tutorial.gameObject.SetActive(false);
				GameObject.Find("btn_Hurler").transform.position = new Vector3(GameObject.Find("btn_Hurler").transform.position.x,10,-100);
				GameObject.Find("btn_Defender").transform.position = new Vector3(GameObject.Find("btn_Defender").transform.position.x,10,-100);
				GameObject.Find("btn_Builder").transform.position = new Vector3(GameObject.Find("btn_Builder").transform.position.x,10,-100);
				GameObject.Find("btn_Snowfort").transform.position = new Vector3(GameObject.Find("btn_Snowfort").transform.position.x,10,-100);
				GameObject.Find("btn_Snowman").transform.position = new Vector3(GameObject.Find("btn_Snowman").transform.position.x,10,-100);
				GameObject.Find("btn_RequestMedic").transform.position = new Vector3(GameObject.Find("btn_RequestMedic").transform.position.x,10,-100);
				GameObject.Find("btn_FlashFreeze").transform.position = new Vector3(GameObject.Find("btn_FlashFreeze").transform.position.x,10,-100);
				// Restores only the buttons listed here. Buttons not listed stay where earlier
				// stages left them.
				GameObject.Find("btn_EmergencyFieldPromotion").transform.position = new Vector3(GameObject.Find("btn_EmergencyFieldPromotion").transform.position.x,10,-100);
				currentStep++;
				
				
				Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
				foreach(Spawner spawner in spawners){
					// Turns on the AI attached during setup for the opponent, with catapults not
					// allowed.
					if(spawner.faction == 1){
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;	
						spawner.gameObject.GetComponent<EnemySpawnerAI>().allowCatapults = false;
					}
				}
				
				// Restores the opponent's sound, which was muted in step 1.
				AISpawner.GetComponent<AudioSource>().volume = .5f;
			}
			// The level counts as completed once the opponent has no snow forts left. This check
			// runs every frame after setup, whatever the tutorial step.
			if(AISpawner.spawnedSnowForts.Count == 0){
				PlayerPrefs.SetInt("SP_Level2Completed",1);
				UnityEngine.Social.ReportProgress(achievementID, 100.0, (bool success) => {
				});
			}
		}
	}
	
	/// <summary>
	/// Used by the stages that wait for the player, namely 2, 4, 6, 10, 11 and 13. At any other
	/// step it skips the stage.
	/// </summary>
	public void continueTutorial(){
		currentStep++;
	}
	
	public override void logSinglePlayerWin(){
		// Counts a win at most once for each level instance, however many times it is called.
		if(!gameWinCounterIncremented){
			gameWinCounterIncremented = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins",PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}
	
	public void MainMenuOver(){
		GameObject mainMenuButton = GameObject.Find("btn_LeaveGame");
		mainMenuButton.GetComponentInChildren<Text>().enabled = true;
		// Hovering shows the leave-game label and turns its arrow image to 180 degrees.
		// MainMenuOut hides the label and sets the image back to 90 degrees.
		mainMenuButton.transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);
	}
	public void MainMenuOut(){
		GameObject mainMenuButton = GameObject.Find("btn_LeaveGame");
		mainMenuButton.GetComponentInChildren<Text>().enabled = false;
		mainMenuButton.transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
	}
	public void MainMenu(){
		// Stops the client, then the host, then resets the transport layer before loading the
		// "Main" scene.
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}
}
