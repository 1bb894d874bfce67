/*
 * Runs a scripted single-player campaign level as a step machine driven by the integer
 * currentStep. Start spawns a second Spawner on the network as faction 1. Update finds both
 * spawners, gives faction 1 an inactive EnemySpawnerAI, and once that spawner reports setup
 * complete it calls, every frame, the stepN method that matches currentStep. Each step either acts
 * once and advances, polls soldier positions until a condition advances it, or waits for
 * continueCampaign. When the enemy spawner's fort list becomes empty, the win block writes the
 * rating and reward values to PlayerPrefs once and lights the stars.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;

public class Campaign_Level2 : SinglePlayerScenario
{
	/// <summary>
	/// aiInitialized ends the per-frame spawner search once faction 1 has its AI component;
	/// gameCounted keeps the game-count increment to one per level load.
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
	/// Any value with no handler, such as 17 after step16 or the 999 set when the tracked soldier
	/// is lost, matches no branch in Update, so the scripted sequence stops there.
	/// </summary>
	public int currentStep = 0;

	public CameraControl camera_Main;

	/// <summary>
	/// Tooltip preference as read in Start; Update writes 0 every frame and OnDestroy writes this
	/// value back.
	/// </summary>
	int prevToolTipSetting;

	public string achievementID = string.Empty;

	void Start()
	{
		// Builds the second player object from the network manager's player prefab at the origin
		// and spawns it for all clients; its Spawner becomes AISpawner below.
		GameObject aiSpawnerObject = (GameObject)Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		NetworkServer.Spawn(aiSpawnerObject);
		// Faction 1 is the value Update searches for when attaching EnemySpawnerAI; AI starts
		// false here and Update sets it true there.
		aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
		aiSpawnerObject.GetComponent<Spawner>().AI = false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;

		prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();
	}

	public GameObject[] stars;
	public GameObject godRays;
	public GameObject perfectSnowball;
	void showContinueButton()
	{
	}

	void hideContinueButton()
	{
	}

	/// <summary>
	/// Time.time at which the builder first stood at x &gt;= -2 in step14; -1 means the countdown
	/// has not started, so it is stamped only once.
	/// </summary>
	public float secureStartTime = -1;
	/// <summary>
	/// Instance ID of playerSpawner's first soldier, recorded in step1; -1 until then, so no
	/// soldier matches it before that step runs.
	/// </summary>
	int mainBuilderInstanceID = -1;
	void Update()
	{
		if(!aiInitialized)
		{
			// Waits until exactly two Spawners exist, the player's and the one spawned in Start;
			// with any other count the search repeats next frame.
			Spawner[] spawners = (Spawner[])Object.FindObjectsOfType(typeof(Spawner));
			if(spawners.Length == 2)
			{
				foreach(Spawner spawner in spawners)
				{
					if (spawner.faction == 1)
					{
						spawner.AI = true;
						// The AI component is added switched off and without catapults; step14
						// turns activeAI on when the relic countdown begins.
						spawner.gameObject.AddComponent<EnemySpawnerAI>();
						aiInitialized = true;
						spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
						spawner.GetComponent<EnemySpawnerAI>().allowCatapults = false;
					}
				}
			}
		}
		// The player spawner is found lazily by faction 0; if several match, the last one returned
		// by the search is kept.
		if(playerSpawner == null)
		{
			Spawner[] spawners = (Spawner[])Object.FindObjectsOfType(typeof(Spawner));
			foreach(Spawner spawner in spawners)
			{
				if (spawner.faction == 0)
				{
					playerSpawner = spawner;
				}
			}
		}
		if(!gameCounted && Time.timeSinceLevelLoad > 60)
		{
			gameCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
		}
		// Forcing the preference to 0 every frame keeps tooltips off for the whole level, whatever
		// the player changes; OnDestroy restores the saved value.
		PlayerPrefs.SetInt("showToolTips", 0);
        // Steps, fort hiding and the win check all wait until the AI spawner reports its setup
        // complete.
        if (AISpawner.setupComplete)
		{
			// Before step 4, every build and ability button is moved far off screen each frame
			// instead of being disabled; later steps reveal chosen buttons by moving them back to
			// y 10, z 0. Only btn_Barrier is null-checked, so the other buttons must exist or the
			// transform access throws.
			if(currentStep < 4)
			{
				string btnName = "btn_Hurler";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_Defender";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_Barrier";
				if (GameObject.Find(btnName) != null)
				{
					GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				}
				btnName = "btn_Catapult";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_Snowfort";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_Snowman";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_RequestMedic";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_RequestTransport";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_PiercingCold";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_FlashFreeze";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
				btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10000, -10000);
			}

			// From step 2 through 13 the enemy's first fort interface is hidden every frame, which
			// requires AISpawner to hold at least one fort in that range.
			if(currentStep > 1 && currentStep <= 13)
			{
				SnowFort enemySnowFort = (SnowFort)AISpawner.spawnedSnowForts[0];
				enemySnowFort.hideInterface();
			}


			// The step checks are separate ifs in rising order, so a step that advances lets the
			// next one run in the same frame; for example step0 sets 1, and step1 then runs at
			// once.
			if (currentStep == 0)
			{
				step0();
			}
			if (currentStep == 1)
			{
				step1();
			}
			if (currentStep == 2)
			{
				step2();
			}
			if (currentStep == 3)
			{
				step3();
			}
			// hasBuilder holds only when playerSpawner's first soldier is the one recorded in
			// step1; an empty list or a different soldier at index 0 counts as lost.
			bool hasBuilder = false;
			Soldier s = null;
			if(playerSpawner.spawnedSoldiers.Count > 0)
			{
				s = (Soldier)playerSpawner.spawnedSoldiers[0];
				if(s.GetInstanceID() == mainBuilderInstanceID)
				{
					hasBuilder = true;
				}
			}
			// From step 4 on, losing that soldier clears the player's fort list, hides every
			// dialog panel and parks the sequence at 999, so steps 4 to 16 never run again.
			if(currentStep > 3 && hasBuilder == false)
			{
				playerSpawner.spawnedSnowForts = new System.Collections.ArrayList();
				pnl_CampaignDialogBlue.SetActive(false);
				pnl_CampaignDialogRed.SetActive(false);
				pnl_Tutorial.gameObject.SetActive(false);
				currentStep = 999;
				pnl_CampaignDialogRed.SetActive(false);
			}
			else
			{

				if (currentStep == 4)
				{
					step4();	
				}
				if (currentStep == 5)
				{
					step5();
				}
				if (currentStep == 6)
				{
					step6();
				}
				if (currentStep == 7)
				{
					step7();
				}
				if (currentStep == 8)
				{
					step8();
				}
				if (currentStep == 9)
				{
					step9();
				}
				if (currentStep == 10)
				{

					step10();
				}
				if (currentStep == 11)
				{
					step11();
				}
				if (currentStep == 12)
				{
					step12();
				}
				if (currentStep == 13)
				{
					step13();
				}
				if (currentStep == 14)
				{
					step14();
				}
				if (currentStep == 15)
				{
					step15();
				}
				if (currentStep == 16)
				{
					step16();
				}

			}
			// Runs once, guarded by winMessageShown, when the enemy fort list is empty; step16
			// produces that state by replacing the list once the builder is past x -35.
			if(AISpawner.spawnedSnowForts.Count == 0  && !winMessageShown)
			{
				winMessageShown = true;
				if(!PlayerPrefs.HasKey("InitialPerfectSnowBall"))
				{
					PlayerPrefs.SetInt("InitialPerfectSnowBall", 1);
				}
				// PerfectSnowBall is rewritten only while below 100: Random.Range above 0.98
				// (about a 2% chance) stores 100, otherwise 1; once 100 is stored it is never
				// changed here.
				if(PlayerPrefs.GetInt("PerfectSnowBall") < 100)
				{
					if(Random.Range(0f, 1f) > .98f)
					{
						PlayerPrefs.SetInt("PerfectSnowBall", 100);

					}
					else
					{
						PlayerPrefs.SetInt("PerfectSnowBall", 1);
					}
				}
				// A stored 3 is never lowered; any other stored value is overwritten with 3 when
				// more than 20 enemy soldiers were killed this run, or with 2 otherwise.
				if(PlayerPrefs.GetInt("Campaign_Level2") != 3)
				{
					if(enemySoldiersKilled > 20)
					{
						PlayerPrefs.SetInt("Campaign_Level2", 3);
					}
					else
					{
						PlayerPrefs.SetInt("Campaign_Level2", 2);
					}
				}
				// All three star objects show, but the third inner image lights only for this
				// run's kill count above 20; for example 21 kills lights three, 20 lights two.
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				if(enemySoldiersKilled > 20)
				{
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
				}
				else
				{
					stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
					stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	public void step0()
	{
		// One-shot setup: places the enemy fort 50 units right of AISpawner, the player spawner at
		// x -37 and the player fort at x -30, opens that fort's first slot, locks camera input,
		// requests soldier index 1, then advances. Both spawners must already hold a fort at index
		// 0.
		SnowFort snowFort = (SnowFort)AISpawner.spawnedSnowForts[0];
		snowFort.NetworkcurrentPosition = new Vector3(AISpawner.transform.position.x + 50, AISpawner.transform.position.y, AISpawner.transform.position.z);
		playerSpawner.NetworkcurrentPosition = new Vector3(-37, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
		SnowFort snowFort2 = (SnowFort)playerSpawner.spawnedSnowForts[0];
		snowFort2.NetworkcurrentPosition = new Vector3(-30, snowFort2.transform.position.y, snowFort2.transform.position.z);
		snowFort2.slots[0].Networkclosed = false;
		pnl_CampaignDialogRed.SetActive(false);
		camera_Main.inputEnabled = false;
		playerSpawner.NetworkcurrentPosition = new Vector3(-37, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
		playerSpawner.CallCmd_SpawnSoldier(1);
		currentStep = 1;
		camera_Main.movetoXPosition(-35, Time.time, 0);
		playerSpawner.NetworkcurrentEnergy = 100;
	}

	public void step1()
	{
		// The soldier requested in step0 can appear on a later frame, so this polls until the list
		// is non-empty, then records its instance ID for Update's loss check and raises its stats.
		if(playerSpawner.spawnedSoldiers.Count > 0)
		{
			Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			mainBuilderInstanceID = soldier.GetInstanceID();
			soldier.transform.position = new Vector3(-32, soldier.currentPosition.y, soldier.currentPosition.z);
			soldier.NetworkwalkForce = 1.2f;
			soldier.Networklevel = 4;
			soldier.NetworkthrowingPower = 1.33f;
			soldier.NetworkmaxHealth = 4;
			soldier.Networkhealth = soldier.maxHealth;
			// Silences the AI spawner's AudioSource for the rest of the level.
			AISpawner.GetComponent<AudioSource>().volume = 0f;
			currentStep = 2;
		}
	}

	public void step2()
	{
		if(playerSpawner.spawnedSoldiers.Count > 0)
		{
			Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			// The camera tracks 6 units ahead of the soldier; once it passes x -35, minX is
			// clamped to -30, the spawner moves to -39, the red dialog opens and the step
			// advances.
			camera_Main.movetoXPosition(soldier.currentPosition.x + 6, Time.time, 0);
			if(soldier.currentPosition.x > -35)
			{
				camera_Main.minX = -30;
				playerSpawner.NetworkcurrentPosition = new Vector3(-39, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
				txt_CampaignDialogRed.text = "Sir!  There it is!  This is the relic we've been searching for... And the enemy hasn't found it yet!";
				pnl_CampaignDialogRed.SetActive(true);
				currentStep++;
			}
		}
	}
	public void step3()
	{
		// step3 never advances on its own: it keeps the camera and red dialog on the soldier and
		// stops it past x -25 until continueCampaign moves to step 4.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		camera_Main.movetoXPosition(soldier.currentPosition.x + 6, Time.time, 0);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		// Writes the transform directly each frame, unlike the earlier steps, which set
		// NetworkcurrentPosition.
		playerSpawner.transform.position = new Vector3(-35, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
	}

	public void step4()
	{
		// One-shot: swaps the red dialog for the 450 by 150 tutorial panel, moves the camera to x
		// 0 with orthographic size 10, then advances to step5, which waits for continueCampaign.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		pnl_CampaignDialogRed.SetActive(false);
		pnl_Tutorial.gameObject.SetActive(true);
		txt_Tutorial.text = "They say it's the heart of a comet.  One of the most perfect snowballs in all the world!\nOnce we get hold of it, we can harness it's frozen energy.";
		camera_Main.movetoXPosition(0, Time.time, 0);
		pnl_Tutorial.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 150);
		camera_Main.currentCamera.orthographicSize = 10f;
		currentStep++;
	}

	public void step5()
	{
		// Keeps holding the soldier at the x -25 line; only continueCampaign advances past this
		// step.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
	}

	public void step6()
	{
		// Requests one enemy soldier of index 0 if none exist and advances only once it appears;
		// from here the player's soldier is stopped past x -25 and the enemy's once it is below x
		// 35.
		if(AISpawner.spawnedSoldiers.Count == 0)
		{
			AISpawner.spawnSoldier(0);
		}
		if(AISpawner.spawnedSoldiers.Count > 0)
		{
			Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
			if(soldier.currentPosition.x > -25)
			{
				soldier.Networkblocked = true;
			}
			Soldier soldier2 = (Soldier)AISpawner.spawnedSoldiers[0];
			if(soldier2.currentPosition.x < 35)
			{
				soldier2.Networkblocked = true;
			}
			txt_Tutorial.text = "Oh no!  We're too late!";
			currentStep++;
		}
	}

	public void step7()
	{
		// Holding step: repeats the -25 and 35 blocking lines and waits for continueCampaign.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		Soldier soldier2 = (Soldier)AISpawner.spawnedSoldiers[0];
		if(soldier2.currentPosition.x < 35)
		{
			soldier2.Networkblocked = true;
		}
	}

	public void step8()
	{
		// One-shot: hides the tutorial panel, moves the camera to its maxX and opens the blue
		// dialog above the enemy soldier.
		pnl_Tutorial.gameObject.SetActive(false);
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		Soldier soldier2 = (Soldier)AISpawner.spawnedSoldiers[0];
		if(soldier2.currentPosition.x < 35)
		{
			soldier2.Networkblocked = true;
		}
		camera_Main.movetoXPosition(camera_Main.maxX, Time.time, 0);
		pnl_CampaignDialogBlue.SetActive(true);
		pnl_CampaignDialogBlue.transform.localPosition = new Vector3(soldier2.currentPosition.x, soldier2.currentPosition.y + 4, soldier2.currentPosition.z);
		txt_CampaignDialogBlue.text = "We claim this snowball!!!";
		currentStep++;
	}

	public void step9()
	{
		// Waits for continueCampaign; the blue text changes once the enemy soldier is left of x
		// 39, and the dialog follows it each frame.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		Soldier soldier2 = (Soldier)AISpawner.spawnedSoldiers[0];
		if(soldier2.currentPosition.x < 35)
		{
			soldier2.Networkblocked = true;
		}
		if(soldier2.currentPosition.x < 39)
		{
			txt_CampaignDialogBlue.text = "A squad of my soldiers are just behind me. Back down or we'll crush you.";
		}
		pnl_CampaignDialogBlue.transform.localPosition = new Vector3(soldier2.currentPosition.x, soldier2.currentPosition.y + 4, soldier2.currentPosition.z);
	}

	public void step10()
	{
		// One-shot: swaps the blue dialog for the red one over the player's soldier and hides
		// btn_Continue. The defender button is moved back on screen, and it stays there because
		// the hiding block in Update only runs before step 4.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		Soldier soldier2 = (Soldier)AISpawner.spawnedSoldiers[0];
		if(soldier2.currentPosition.x < 35)
		{
			soldier2.Networkblocked = true;
		}
		pnl_CampaignDialogBlue.SetActive(false);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);
		txt_CampaignDialogRed.text = "Quickly! Send a defender to block that hurler! We need to buy time to set up defenses!";
		pnl_CampaignDialogRed.SetActive(true);
		btn_Continue.gameObject.SetActive(false);
		camera_Main.movetoXPosition(soldier.currentPosition.x + 10, Time.time, 0);
		string btnName = "btn_Defender";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
		currentStep++;
	}

	public void step11()
	{
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(soldier.currentPosition.x > -25)
		{
			soldier.Networkblocked = true;
		}
		// Camera input is switched back on once the camera is within 20 units of the soldier.
		if(Mathf.Abs(camera_Main.transform.position.x - soldier.currentPosition.x) < 20)
		{
			camera_Main.inputEnabled = true;
		}
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);
		// Index 1 is taken as the newly sent soldier. Its x thresholds are tested in rising order,
		// so the last one passed wins: at x -20 the -35 and -28 tests pass and the transport and
		// promotion text shows; passing -15 reveals the fort and builder buttons and advances.
		if(playerSpawner.spawnedSoldiers.Count > 1)
		{
			string btnName = string.Empty;
			txt_CampaignDialogRed.text = "Your defender should be able to make short work of that hurler.";
			Soldier soldier2 = (Soldier)playerSpawner.spawnedSoldiers[1];
			if(soldier2.currentPosition.x > -35)
			{
				txt_CampaignDialogRed.text = "Defenders are excellent at holding a position while still doing a fair bit of damage. They can be upgraded to be tougher or to deal more damage.";
			}
			if(soldier2.currentPosition.x > -28)
			{
				txt_CampaignDialogRed.text = "Uh-oh. That defender isn't going to make it in time.\nWe have two options: Summon a transport or use Emergency Field Promotion and increase walk speed.";
				btnName = "btn_EmergencyFieldPromotion";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
				btnName = "btn_RequestTransport";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
			}
			if(soldier2.currentPosition.x > -15)
			{
				txt_CampaignDialogRed.text = "While you keep an eye on that defender. We need to start building a fort to defend that snowball.\nPlace your snowfort and send a builder.";
				btnName = "btn_Snowfort";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
				btnName = "btn_Builder";
				GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
				currentStep++;
			}

		}
	}

	public void step12()
	{
		// Re-requests an enemy soldier whenever AISpawner has none, here and in the next two
		// steps.
		if(AISpawner.spawnedSoldiers.Count == 0)
		{
			AISpawner.spawnSoldier(0);
		}
		string btnName = string.Empty;
		// The cast requires the tracked first soldier to be a Builder; any other type throws an
		// InvalidCastException.
		Builder builder = (Builder)playerSpawner.spawnedSoldiers[0];
		pnl_CampaignDialogRed.SetActive(true);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4, builder.currentPosition.z);
		txt_CampaignDialogRed.text = "While you keep an eye on that defender. We need to start building a fort to defend that snowball.\nPlace your snowfort and send a builder.";
		btn_Continue.gameObject.SetActive(false);
		bool hasBuilder = false;
		// Counts only soldiers whose type name is exactly "Builder" and whose level is below 4;
		// the tracked soldier was set to level 4 in step1, so only a newly made builder qualifies.
		foreach(Soldier soldier in playerSpawner.spawnedSoldiers)
		{
			if(soldier.GetType().ToString() == "Builder" && soldier.level < 4)
			{
				hasBuilder = true;
			}
		}

		int builtSnowForts = 0;
		foreach(SnowFort snowFort in playerSpawner.spawnedSnowForts)
		{
			if(snowFort.built)
			{
				builtSnowForts++;
			}
		}
		if(builtSnowForts > 1 && !hasBuilder)
		{
			txt_CampaignDialogRed.text = "Excellent.  Now get a builder there to actually build it.  It might be a good idea to start making some snowmen as well.";
			btnName = "btn_Snowman";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
			btnName = "btn_Hurler";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
		}
		if(builtSnowForts == 1 && hasBuilder)
		{
			if(playerSpawner.spawnedSnowForts.Count == 2)
			{
				txt_CampaignDialogRed.text = "Once that fort is completed, I can start securing that relic.";
			}
			else
			{
				txt_CampaignDialogRed.text = "Excellent.  Now place a snowfort near that snowball so that we can defend it while we study it.";
			}
			btnName = "btn_Snowman";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
			btnName = "btn_Hurler";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
		}
		// The step advances only when more than one player fort is built and such a new builder
		// exists; the two earlier branches update the text and reveal the snowman and hurler
		// buttons without advancing.
		if(builtSnowForts > 1 && hasBuilder)
		{
			txt_CampaignDialogRed.text = "Excellent.  Now place a snowfort near that snowball so that we can defend it while we study it.";
			btnName = "btn_Snowman";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
			btnName = "btn_Hurler";
			GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
			currentStep++;
		}
	}

	public void step13()
	{
		// One-shot: closes the first four slots of the player's first fort, which must have at
		// least four, reveals the medic button and advances; the clamp to x -2 applies only in
		// this frame.
		Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
		if(AISpawner.spawnedSoldiers.Count <= 0)
		{
			AISpawner.spawnSoldier(0);
		}
		SnowFort snowFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
		snowFort.slots[0].Networkclosed = true;
		snowFort.slots[1].Networkclosed = true;
		snowFort.slots[2].Networkclosed = true;
		snowFort.slots[3].Networkclosed = true;
		pnl_CampaignDialogRed.SetActive(true);
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4, soldier.currentPosition.z);
		txt_CampaignDialogRed.text = "I'm going to go and try to examine that snowball. Protect me! If need be send medics to keep our defenses up!";
		string btnName = "btn_RequestMedic";
		GameObject.Find(btnName).transform.position = new Vector3(GameObject.Find(btnName).transform.position.x, 10, 0);
		currentStep++;
		if(soldier.currentPosition.x > -2)
		{
			soldier.Networkblocked = true;
			soldier.NetworkcurrentPosition = new Vector3(-2, soldier.currentPosition.y, soldier.currentPosition.z);
		}
	}

	public void step14()
	{
		if(AISpawner.spawnedSoldiers.Count <= 0)
		{
			AISpawner.spawnSoldier(0);
		}
		// The red dialog text follows the builder's x through rising thresholds; at x >= -2 the
		// builder is pinned there and a 300-second countdown runs from secureStartTime.
		Builder builder = (Builder)playerSpawner.spawnedSoldiers[0];
		if(builder.currentPosition.x > -17)
		{
			pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(29, 10);
			txt_CampaignDialogRed.text = "I can feel the cold from here!";
		}
		if(builder.currentPosition.x > -10)
		{
			pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(29, 10);
			txt_CampaignDialogRed.text = "It's so beautiful!";
		}
		if(builder.currentPosition.x > -3)
		{
			pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(29, 10);
			txt_CampaignDialogRed.text = "Securing relic...";
		}
		if(builder.currentPosition.x >= -2)
		{
			// The first frame at x >= -2 only stamps the start time; the countdown messages begin
			// on the next frame.
			if(secureStartTime < 0)
			{
				secureStartTime = Time.time;
			}
			else
			{
				pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(29, 10);
				txt_CampaignDialogRed.text = "Securing relic...";
				// For example, 30 s after the stamp timeLeft is 270. Above 280 (the first 20 s)
				// the enemy AI is switched on with income 30, energy 150 and at most 4 soldiers,
				// and credits reset to 2000 only above 290.
				float timeLeft = 300 - (Time.time - secureStartTime);
				if(timeLeft > 280)
				{
					AISpawner.AI = true;
					if(timeLeft > 290)
					{
						AISpawner.Networkcredits = 2000;
					}
					AISpawner.GetComponent<EnemySpawnerAI>().activeAI = true;
					AISpawner.baseEnergy = 150f;
					AISpawner.baseIncome = 30;
					AISpawner.baseMaxSoldiers = 4;
				}
				// Minutes are rounded: 130 s left gives 2.17, shown as "2 minutes", and 89 s gives
				// 1.48, shown as "1 minute". Income rises to 50 below 70 s and to 200 between 20
				// and 60 s, and the step advances between 2 and 10 s.
				if(timeLeft > 60)
				{
					if(Mathf.RoundToInt(timeLeft / 60f) == 1)
					{
						txt_CampaignDialogRed.text = "Securing relic... " + Mathf.RoundToInt(timeLeft / 60f) + " minute remaining";
					}
					else
					{
						txt_CampaignDialogRed.text = "Securing relic... " + Mathf.RoundToInt(timeLeft / 60f) + " minutes remaining";
					}
					if(timeLeft < 70)
					{
						AISpawner.baseIncome = 50;
					}
				}
				else if(timeLeft > 20)
				{
					AISpawner.baseIncome = 200;
					txt_CampaignDialogRed.text = "Securing relic... Almost ready!";
				}
				else if(timeLeft > 10)
				{
					txt_CampaignDialogRed.text = "I think I've got it!";
				}
				else if(timeLeft > 2)
				{
					currentStep++;
				}
			}
			// A builder on a sled is snapped to x -2 and the offboard RPC is called; otherwise it
			// is blocked and snapped to the same spot.
			if(builder.ridingSled)
			{
				builder.NetworkcurrentPosition = new Vector3(-2, builder.currentPosition.y, builder.currentPosition.z);
				builder.transform.position = new Vector3(-2, builder.currentPosition.y, builder.currentPosition.z);
				builder.CallRpc_Offboard();
			}
			else
			{
				builder.Networkblocked = true;
				builder.NetworkcurrentPosition = new Vector3(-2, builder.currentPosition.y, builder.currentPosition.z);
				builder.transform.position = new Vector3(-2, builder.currentPosition.y, builder.currentPosition.z);
			}
		}

		pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4, builder.currentPosition.z);
	}
	public void step15()
	{
		// One-shot: unblocks the builder, mirrors its sprite by negating localScale.x and sets
		// directionModifier to -1, so it heads toward the lower x values that step16 checks.
		Builder builder = (Builder)playerSpawner.spawnedSoldiers[0];
		builder.directionModifier = -1;
		builder.Networkblocked = false;
		txt_CampaignDialogRed.text = "Let's clear the area!";
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4, builder.currentPosition.z);
		Vector3 scaler = builder.transform.localScale;
		scaler.x *= -1;
		builder.transform.localScale = scaler;
		builder.directionModifier = -1;
		currentStep++;
	}

	public bool winMessageShown;
	public void step16()
	{
		// Each frame keeps the builder unblocked with direction -1, hides perfectSnowball and
		// moves godRays to the builder's x. Left of x -35 it replaces AISpawner's fort list with
		// an empty one, which lets the win check in Update fire, and advances to 17, which has no
		// handler.
		Builder builder = (Builder)playerSpawner.spawnedSoldiers[0];
		builder.directionModifier = -1;
		builder.Networkblocked = false;
		if(builder.transform.position.x < -15)
		{
			txt_CampaignDialogRed.text = "Almost clear!";
		}
		pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4, builder.currentPosition.z);
		if(builder.transform.position.x < -35)
		{
			AISpawner.spawnedSnowForts = new System.Collections.ArrayList();
			currentStep++;
		}
		perfectSnowball.SetActive(false);
		godRays.transform.position = new Vector3(builder.transform.position.x, godRays.transform.position.y, godRays.transform.position.z);
	}
	/// <summary>
	/// Unconditional advance, the only way past the holding steps 3, 5, 7 and 9.
	/// </summary>
	public void continueCampaign()
	{
		currentStep++;
	}

	public override void logSinglePlayerWin()
	{
		// Hides the red dialog before the win count is recorded.
		pnl_CampaignDialogRed.SetActive(false);
		// winCounted limits the win count to one increment per level load.
		if (!winCounted)
		{
			winCounted = true;
			PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
		}
	}

	/// <summary>
	/// MainMenuOver shows the leave button's label and turns its image to 180 degrees; MainMenuOut
	/// hides the label and turns it back to 90.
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
	public void MainMenu()
	{
		// Stops client and host, then shuts down and reinitialises the low-level NetworkTransport
		// before loading the "Main" scene.
		currentNetworkManager.StopClient();
		currentNetworkManager.StopHost();
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	/// <summary>
	/// Writes back the tooltip preference saved in Start, undoing the 0 that Update wrote every
	/// frame.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
	}
}
