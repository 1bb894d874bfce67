/*
 * Runs the fourth single-player level as a scripted tutorial on a host-run network session,
 * stepping through a numbered sequence each frame before handing control to the enemy AI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SinglePlayer_Level4 : SinglePlayerScenario {

	/// <summary>
	/// Becomes true once the faction 1 spawner has been marked as AI and given its EnemySpawnerAI,
	/// so that setup runs only once.
	/// </summary>
	bool AISet = false;
	bool gameCounterIncremented;
	bool gameWinCounterIncremented = false;
	public Spawner AISpawner;
	public Spawner playerSpawner;
	public RectTransform pnl_Tutorial;
	public Text txt_Tutorial;
	public Button btn_Continue;
	public GameObject exclamationMark;
	/// <summary>
	/// Tutorial stage from 0 to 16. Update reads it every frame. Some stages advance on their own,
	/// and others wait for continueTutorial, which the Continue button calls.
	/// </summary>
	public int currentStep = 0;
	public CameraControl camera_Main;
	/// <summary>
	/// Holds the player's tooltip preference read in Start, because Update overwrites it with 0
	/// every frame.
	/// </summary>
	int prevToolTipSetting;

	public string achievementID = string.Empty;

	void Start () {
		// Spawns a second player object from the network manager's player prefab to act as the
		// opponent. It is set to faction 1 with 2000 credits, and its AI flag stays off until
		// Update attaches the AI component.
		GameObject AIplayer = (GameObject)GameObject.Instantiate (currentNetworkManager.playerPrefab, new Vector3(0f, 0f, 0f), new Quaternion (0, 0, 0, 0));
		NetworkServer.Spawn (AIplayer);
		AIplayer.GetComponent<Spawner> ().Networkfaction = 1;
		AIplayer.GetComponent<Spawner> ().AI = false;
		AIplayer.GetComponent<Spawner> ().Networkcredits = 2000;

		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");

		AISpawner = AIplayer.GetComponent<Spawner> ();
	}

	// Leaving the level, by any way, gives the player's tooltip setting back.
	void OnDestroy()
	{
		PlayerPrefs.SetInt ("showToolTips", prevToolTipSetting);
	}

	/// <summary>
	/// Shows the button by moving it to local y 20. It is never disabled.
	/// </summary>
	void showContinueButton(){
		btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x, 20f, 1f);
	}

	/// <summary>
	/// Hides the button by moving it to world y 20000, well off screen.
	/// </summary>
	void hideContinueButton(){
		btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, 20000f, 1f);
	}

	void Update () {
		if(!AISet){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner))as Spawner[];
			// Waits until both spawners, the player's and the one spawned in Start, exist in the
			// scene. The AI component starts inactive so the enemy only sends what the script
			// orders until stage 14.
			if(spawners.Length == 2){
				foreach (Spawner spawn in spawners){
					if(spawn.faction == 1){
						spawn.AI = true;
						spawn.gameObject.AddComponent<EnemySpawnerAI>();
						AISet = true;
						spawn.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
					}
				}
			}
		}

		// If more than one faction 0 spawner is found, the last one in the search result is used.
		if (playerSpawner == null) {
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner))as Spawner[];
			foreach (Spawner spawn in spawners){
				if(spawn.faction == 0){
					playerSpawner = spawn;
				}
			}
		}
		if(!gameCounterIncremented && Time.timeSinceLevelLoad > 60f){
			gameCounterIncremented = true;
			scenario_firstMinutePassed = true; // so a loss does not count it again
			PlayerPrefs.SetInt ("SinglePlayerGameCount", PlayerPrefs.GetInt ("SinglePlayerGameCount") + 1);
		}

		// Tooltips are forced off on every frame while the level runs, and OnDestroy restores the
		// saved setting.
		PlayerPrefs.SetInt ("showToolTips", 0);

		// Nothing scripted runs until the opponent's spawner finishes its setup.
		if(AISpawner.setupComplete){
			// During the intro stages 0 to 4, every build and ability button is moved to y 10000
			// each frame so the player cannot act. The barrier button is looked up only if it
			// exists.
			if(currentStep < 5){
				string tempString = "btn_Hurler";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Defender";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Builder";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Catapult";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Snowfort";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Snowman";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_Barrier";
				if(GameObject.Find(tempString) != null){
					GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				}
				tempString = "btn_RequestMedic";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_RequestTransport";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_PiercingCold";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_FlashFreeze";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
				tempString = "btn_EmergencyFieldPromotion";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10000f, -10000f);
			}
			// Until stage 8, credits are reset every frame to 1500 for the AI and 1200 for the
			// player, so spending during the intro has no lasting effect.
			if(currentStep < 8){
				AISpawner.Networkcredits = 1500;
				playerSpawner.Networkcredits = 1200;
			}
			// In each enemy fort, slots 0 and 1 are opened and slots 2 and 3 are closed, so every
			// fort needs at least four slots. The stage then moves to 1 in the same frame.
			if(currentStep == 0){
				foreach(SnowFort fort in AISpawner.spawnedSnowForts){
					fort.slots[0].Networkclosed = false;
					fort.slots[1].Networkclosed = false;
					fort.slots[2].Networkclosed = true;
					fort.slots[3].Networkclosed = true;
				}
				currentStep = 1;
			}
			if(currentStep == 1){
				// Mutes the opponent's audio before it is ordered to spawn soldier type 0. The
				// stage then moves to 2.
				AISpawner.GetComponent<AudioSource>().volume = 0f;
				AISpawner.CallCmd_SpawnSoldier (0);
				currentStep = 2;
			}
			if(currentStep == 2){
				pnl_Tutorial.gameObject.SetActive(true);
				txt_Tutorial.text = "Commander! Scouts are reporting that the enemy has a base on higher ground.";
				showContinueButton();
			}
			// Runs once after the first Continue. It spawns a second enemy soldier and pans the
			// camera toward maxX. It reads the player's first fort, so the player must already own
			// one.
			if(currentStep == 3){
				AISpawner.CallCmd_SpawnSoldier (0);
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(false);
				camera_Main.movetoXPosition(camera_Main.maxX, Time.time, 0f);
				currentStep++;
			}
			if(currentStep == 4){
				// Waits for the pan to come within 10 units of the edge. For example, with maxX at
				// 100 the text appears once x is above 90. The move is reissued each frame so the
				// camera stays there.
				if(camera_Main.transform.position.x > camera_Main.maxX - 10){
					SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
					fort.hideInterface();
					pnl_Tutorial.gameObject.SetActive(true);
					camera_Main.movetoXPosition(camera_Main.maxX, Time.time, 0f);
					txt_Tutorial.text = "This gives them a bit of a defensive advantage.";
					showContinueButton();
				}
			}
			if(currentStep == 5){
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(true);
				camera_Main.movetoXPosition(camera_Main.maxX, Time.time, 0f);
				txt_Tutorial.text = "They'll have increased range and our troops will be slowed down while climbing the hill.";
				showContinueButton();
			}
			// Pans back toward minX, then moves at once to stage 7, whose text appears without
			// waiting for the camera.
			if(currentStep == 6){
				camera_Main.movetoXPosition(camera_Main.minX, Time.time, 0f);
				currentStep++;
			}
			if(currentStep == 7){
				SnowFort fort = (SnowFort)playerSpawner.spawnedSnowForts[0];
				fort.hideInterface();
				pnl_Tutorial.gameObject.SetActive(true);
				txt_Tutorial.text = "Fortunately we have a couple of solutions...";
				showContinueButton();
			}
			// Stage 8 passes straight to 9. From here on, credits are no longer pinned.
			if(currentStep == 8){
				currentStep++;
			}
			// Stages 9 to 12 show one featured button at a time, first the catapult and then the
			// transport. The ready flags are cleared each frame so neither can be used during the
			// explanation.
			if(currentStep == 9){
				string tempString2 = "btn_Catapult";
				GameObject.Find(tempString2).transform.position = new Vector3 (GameObject.Find(tempString2).transform.position.x, 10f, -100f);
				playerSpawner.NetworkcatapultReady = false;
				txt_Tutorial.text = "Introducing the catapult. Capable of long range and high damage, the catapult can easily reach that higher ground.";
				showContinueButton();
			}
			if(currentStep == 10){
				string tempString2 = "btn_Catapult";
				GameObject.Find(tempString2).transform.position = new Vector3 (GameObject.Find(tempString2).transform.position.x, 10000f, -100f);
				tempString2 = "btn_RequestTransport";
				GameObject.Find(tempString2).transform.position = new Vector3 (GameObject.Find(tempString2).transform.position.x, 10f, -100f);
				playerSpawner.NetworkcatapultReady = false;
				playerSpawner.NetworktransportReady = false;
				txt_Tutorial.text = "The second way to that base is the snow-rocket propelled sled. ";
				showContinueButton();
			}
			if(currentStep == 11){
				string tempString2 = "btn_RequestTransport";
				GameObject.Find(tempString2).transform.position = new Vector3 (GameObject.Find(tempString2).transform.position.x, 10f, -100f);
				playerSpawner.NetworkcatapultReady = false;
				playerSpawner.NetworktransportReady = false;
				txt_Tutorial.text = "The second way to that base is the snow-rocket propelled sled.\nA marvel of snow engineering. The sled can pick up and deliver up to 3 troops right to their doorstep.";
				showContinueButton();
			}
			if(currentStep == 12){
				string tempString2 = "btn_RequestTransport";
				GameObject.Find(tempString2).transform.position = new Vector3 (GameObject.Find(tempString2).transform.position.x, 10000f, -100f);
				playerSpawner.NetworkcatapultReady = false;
				playerSpawner.NetworktransportReady = false;
				txt_Tutorial.text = "Build an army and take that base!\n\nGood luck!";
				showContinueButton();
			}
			// Restores every button to y 10, then advances to 14 in the same frame. The barrier
			// button is not among them.
			if(currentStep == 13){
				pnl_Tutorial.gameObject.SetActive(false);
				string tempString = "btn_Hurler";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_Defender";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_Builder";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_Catapult";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_Snowfort";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_Snowman";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_RequestMedic";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_RequestTransport";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_PiercingCold";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_FlashFreeze";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				tempString = "btn_EmergencyFieldPromotion";
				GameObject.Find(tempString).transform.position = new Vector3 (GameObject.Find(tempString).transform.position.x, 10f, -100f);
				currentStep++;
			}
			// Holds at stage 14 until the player has at least one soldier. It then switches the
			// enemy AI on but forbids it from building catapults.
			if(currentStep == 14 && playerSpawner.spawnedSoldiers.Count > 0){
				AISpawner.GetComponent<EnemySpawnerAI>().activeAI = true;
				AISpawner.GetComponent<EnemySpawnerAI>().allowCatapults = false;
				pnl_Tutorial.gameObject.SetActive(false);
				currentStep++;
			}
			if (currentStep == 15) {
				// Whenever the player owns a soldier with a Catapult component, the camera returns
				// to minX and the hold-position hint is shown. The stage only advances to 16
				// through continueTutorial.
				foreach(Soldier tempSoldier in playerSpawner.spawnedSoldiers){
					if(tempSoldier.GetComponent<Catapult>()){
						camera_Main.movetoXPosition(camera_Main.minX, Time.time, 0f);
						pnl_Tutorial.gameObject.SetActive(true);
						showContinueButton();
						txt_Tutorial.text = "A little more about catapults: Catapults can be commanded to hold position. Catapults that are holding position double their range and will actively target enemy structures and soldiers.";
					}
				}
			}
			if (currentStep == 16) {
				pnl_Tutorial.gameObject.SetActive (false);
			}
			// Checked on every frame after setup. Once the opponent has no forts left, the level
			// is saved as completed and the achievement is reported at 100 percent.
			if(AISpawner.spawnedSnowForts.Count == 0){
				PlayerPrefs.SetInt ("SP_Level4Completed", 1);
				Social.ReportProgress(achievementID, 100f, success => {return;});
			}
		}
	}
	/// <summary>
	/// Called from the Continue button. Stages that advance on their own also increment
	/// currentStep, so a press only matters at stages that wait for it.
	/// </summary>
	public void continueTutorial(){
		currentStep ++;
	}
	/// <summary>
	/// The flag stops repeated calls on the same level instance from counting the win more than
	/// once.
	/// </summary>
	public override void logSinglePlayerWin(){
		if (!gameWinCounterIncremented) {
			gameWinCounterIncremented = true;
			PlayerPrefs.SetInt ("SinglePlayerGameWins", PlayerPrefs.GetInt ("SinglePlayerGameWins") + 1);
		}
	}

	/// <summary>
	/// Hover handler for the leave button. It shows the label and rotates the icon.
	/// </summary>
	public void MainMenuOver(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
		// The icon turns to 180 degrees here, and back to 90 in MainMenuOut.
		GameObject.Find ("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f,0f,180f);
	}
	
	public void MainMenuOut(){
		GameObject.Find ("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
		GameObject.Find ("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f,0f,90f);
	}
	
	/// <summary>
	/// Stops the client and host, shuts down and reinitialises the network transport layer so a
	/// later session starts fresh, then loads the "Main" scene.
	/// </summary>
	public void MainMenu(){
		currentNetworkManager.StopClient ();
		currentNetworkManager.StopHost ();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	// <UNET BOILERPLATE>
	static void fw(bool success) {
	} 
	
	void UNetVersion() {}
	/// <summary>
	/// Adds no fields of its own, so it returns whatever the base class reports as dirty.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		bool super = base.OnSerialize (writer, forceAll);
		return super || false;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
		base.OnDeserialize (reader, initialState);
	}
	// </UNET BOILERPLATE>
}
