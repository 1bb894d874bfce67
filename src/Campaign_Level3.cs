/*
 * Runs the third campaign mission as a script driven frame by frame. Start spawns a second
 * networked Spawner for the enemy side, and Update makes it the AI once two spawners exist and
 * finds the player's faction-0 spawner. Once the AI spawner reports setupComplete, Update calls
 * the stepN method matching currentStep. Steps 0 and 1 build the enemy forts, snowmen and twenty
 * garrisoned soldiers; later steps show dialog beside the player's builder and move the camera,
 * advancing when continueCampaign increments currentStep or, in step 4, when the camera pan ends.
 * From step 2 on, Update checks the fort recorded in step 1 every frame; once it leaves faction 1,
 * the player is marked winner and a one-to-three star result is saved and shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Analytics;

/// <summary>
/// Summary of Level 3: 
/// You are placed in a dry, hillside field with no acccess to supply lines. 
/// You are armed with posts, boulders, and hurlers.
/// 
/// </summary>
public class Campaign_Level3 : SinglePlayerScenario {
	/// <summary>
	/// setupMissionAI stops Update re-running the AI wiring once the faction-1 spawner has its AI
	/// component; gameCounted and winCounted make the played-game and won-game counters rise at
	/// most once per instance of this scenario.
	/// </summary>
	private bool setupMissionAI, gameCounted, winCounted;
	/// <summary>
	/// The enemy spawner created in Start. Update runs no mission step until its setupComplete is
	/// true, and step0, step1 and the win check all read its forts and soldiers.
	/// </summary>
	public Spawner AISpawner;
	/// <summary>
	/// Looked up in Update as a spawner with faction 0; if more than one matches, the last one
	/// found is kept.
	/// </summary>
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
    /// Selects which stepN Update calls each frame: stepN runs on every frame while currentStep
    /// equals N. step0, step1 and step4 advance it themselves; every other step waits for
    /// continueCampaign.
    /// </summary>
    public int currentStep = 0;
	public CameraControl camera_Main;

    int prevToolTipSetting;
    /// <summary>
    /// Is set up in step one and is used as the primary builder and fort for the scenario
    /// </summary>
    NetworkInstanceId primaryBuilderInstanceID, primaryFortInstanceID;

    /// <summary>
    /// Three star objects for the result display. The Image on each one's first child is enabled
    /// for a won star and disabled for an unearned one.
    /// </summary>
    public GameObject[] stars;

    public string achievementID = "";
    public float secureStartTime = -1f;
    public float cameraAnimationStartTime = -1f;


    void Start () 
    {
        // Create a new Snow21Fort Network prefab and Spawn it. Serialized variables will be passed to all clients.
        GameObject aiSpawnerObject = (GameObject)GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
		// The object is spawned before its faction, AI flag and credits are set, so these values
		// reach clients through the Spawner's own network fields and not through the
		// instantiation.
		NetworkServer.Spawn(aiSpawnerObject);
        // Faction 1 marks this as the enemy side. AI stays false here; Update sets it to true and
        // adds the AI component once it finds this spawner reporting faction 1.
        aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
        aiSpawnerObject.GetComponent<Spawner>().AI = false;
		aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;

        // Read here, before the first Update overwrites the value with 0.
        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
		AISpawner = aiSpawnerObject.GetComponent<Spawner>();

	}


	void showContinueButton() 
    {

	}

	void hideContinueButton() 
    {
	}


    // Spawner does not seem to set network faction until late.
    void Update()
    {

        //Find the other spawn and set it's stuff (for now, but really to be the mission spawner)
        if (!setupMissionAI)
        {
			// Searched every frame until the AI is wired, because a spawner's faction may not yet
			// be set on the first frames.
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			// Waits for exactly two spawners, the player's and the one made in Start; with any
			// other count nothing is wired and the search repeats next frame.
			if(spawners.Length == 2)
			{
				foreach (var spawner in spawners)
				{
					if (spawner.faction == 1)
					{
						spawner.AI = true;
						// The AI component is added first, so the following lines can set activeAI
						// and allowCatapults on it through GetComponent. setupMissionAI is set
						// here, so the search stops after this frame.
						spawner.gameObject.AddComponent<EnemySpawnerCrushTheFortAI>();
                        setupMissionAI = true;
						spawner.gameObject.GetComponent<EnemySpawnerCrushTheFortAI>().activeAI = true;
                        spawner.GetComponent<EnemySpawnerCrushTheFortAI>().allowCatapults = false;
					}
					else
					{
                        // Spawners of any faction other than 1 are told to ignore the initial
                        // camera position.
                        spawner.ignoreInitialCameraPosition = true;
					}
				}
			}
        }

        if (playerSpawner == null)
        {
            // Repeated every frame while no faction-0 spawner has been found. The mission steps
            // and the win check use playerSpawner without a null check.
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            foreach (Spawner ss in spawners)
            {
                if (ss.faction == 0)
                {
                    playerSpawner = ss;
                }
            }
        }

        // timeSinceLevelLoad counts from when this scene loaded, so the game is counted only after
        // 60 seconds of play, and only once.
        if (!gameCounted && Time.timeSinceLevelLoad > 60)
        {
            gameCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            scenario_firstMinutePassed = true; // so a loss does not count it again
        }

        // This is set every frame. The earlier value is kept in prevToolTipSetting, and OnDestroy
        // restores it.
        PlayerPrefs.SetInt("showToolTips", 0);//never show tool tips on missions

        if (AISpawner.setupComplete)
        {
            if (currentStep < 4)
            {
                // While currentStep is below 4, the button is moved far off screen again on every
                // frame.
                string btnToSlide = "btn_Catapult"; //keep the catapult button out of view until later in the level
                GameObject.Find(btnToSlide).transform.position = new Vector3(GameObject.Find(btnToSlide).transform.position.x, 10000, -10000);
            }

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

            //log singleplayer wins
            if (currentStep > 1 && (ClientScene.FindLocalObject(primaryFortInstanceID).GetComponent<SnowFort>()).faction != 1)
            {
                // The win check needs currentStep above 1, because step1 sets
                // primaryFortInstanceID and step1 always moves on to step 2 when it finishes. The
                // block runs again on every later frame, repeating the same writes while the
                // condition holds.
                playerSpawner.Networkwinner = true;
                AISpawner.Networkwinner = false;

                // A stored 3 is never overwritten, and a stored 2 is not lowered to 1. Any other
                // stored rating is replaced by the current result.
                if(PlayerPrefs.GetInt("Campaign_Level3") != 3)
                {
                    // A rating of 3 needs both conditions: the AI has no forts left and the player
                    // lost fewer soldiers than the enemy. For example, 0 forts left with
                    // soldiersKilled 4 and enemySoldiersKilled 10 stores 3. With 1 fort left and
                    // the same kills it stores 2; with 4 against 10 reversed it stores 1.
                    if ((AISpawner.spawnedSnowForts.Count == 0) && (soldiersKilled < enemySoldiersKilled))
                    {
                        PlayerPrefs.SetInt("Campaign_Level3", 3);
                    }
                    else if (soldiersKilled < enemySoldiersKilled)
                    {
                        PlayerPrefs.SetInt("Campaign_Level3", 2);
                    }
                    else if (PlayerPrefs.GetInt("Campaign_Level3") != 2)
                    {
                        PlayerPrefs.SetInt("Campaign_Level3", 1);
                    }
                }

                // All three star frames are shown, and the blocks below choose how many are filled
                // in.
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                stars[2].SetActive(true);

                // Both conditions fill three stars, and one of the two fills two. For example,
                // with 0 forts left but soldiersKilled 10 against enemySoldiersKilled 4, two stars
                // are filled. Neither condition still fills one star.
                if ((AISpawner.spawnedSnowForts.Count == 0) && (soldiersKilled < enemySoldiersKilled))
                {
                    stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
                }
                else if ((AISpawner.spawnedSnowForts.Count == 0) || (soldiersKilled < enemySoldiersKilled))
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

	public void step0()
	{
        #region init_step0
        // The step number is raised before any placement, so this setup runs on one frame only.
        // Update does not call step1 until the next frame, because it calls step0 before checking
        // currentStep == 1.
        currentStep++;

        // Each of the four enemy forts is placed the same way. The new object is made the
        // spawner's currentSelection and placing is set to true before placeFort(true), so
        // placeFort acts on that object.
        GameObject temp = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(-10, -0.5f, -10), new Quaternion(0, 0, 0, 0));
        SnowFort tempFort = temp.GetComponent<SnowFort>();
        tempFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
        AISpawner.currentSelection = temp;
        AISpawner.placing = true;
        tempFort.NetworkcurrentPosition = new Vector3(-10, -0.5f, -10);
        AISpawner.placeFort(true);

        temp = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(5, -0.5f, -10), new Quaternion(0, 0, 0, 0));
        tempFort = temp.GetComponent<SnowFort>();
        tempFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
        AISpawner.currentSelection = temp;
        AISpawner.placing = true;
        tempFort.NetworkcurrentPosition = new Vector3(5, -0.5f, -10);
        AISpawner.placeFort(true);

        temp = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(10, 6.25f, -10), new Quaternion(0, 0, 0, 0));
        tempFort = temp.GetComponent<SnowFort>();
        tempFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
        AISpawner.currentSelection = temp;
        AISpawner.placing = true;
        tempFort.NetworkcurrentPosition = new Vector3(10, 6.25f, -10);
        // Only this raised fort at y 6.25 also gets setPositionAI, with a target one unit left of
        // and one unit above its own transform position.
        tempFort.setPositionAI(new Vector3(tempFort.transform.position.x - 1, tempFort.transform.position.y + 1, tempFort.transform.position.z), Mathf.RoundToInt(1));
        AISpawner.placeFort(true);


        temp = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(0f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
        tempFort = temp.GetComponent<SnowFort>();
        tempFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
        AISpawner.currentSelection = temp;
        AISpawner.placing = true;
        tempFort.NetworkcurrentPosition = new Vector3(0f, -0.5f, -10);
        AISpawner.placeFort(true);

       // step1 takes the player spawner's first spawned soldier as the primary builder, which
       // steps 2 to 7 read back as a Builder.
       playerSpawner.spawnSoldier(1);
        #endregion init_step0

    }

	public void step1()
	{
        #region init_step1
        Spawner spawner = AISpawner;

        // Runs on every frame that step1 is active, so the AI's credits are reset to 20000 until
        // the step completes.
        spawner.Networkcredits = 20000; //increase funds available to AI

        // The step does nothing until the AI spawner is faction 1 and reports exactly five forts.
        if (spawner.faction == 1 && spawner.spawnedSnowForts.Count == 5)
        {
            // The netIds are kept instead of object references; later steps and the win check look
            // the objects up each frame with ClientScene.FindLocalObject.
            Soldier soldier = (Soldier)playerSpawner.spawnedSoldiers[0];
            primaryBuilderInstanceID = soldier.netId;
            SnowFort fort = (SnowFort)spawner.spawnedSnowForts[0];
            primaryFortInstanceID = fort.netId;

            // step1 repeats every frame until soldiers exist, so the empty-snowmen check makes the
            // six snowmen and twenty soldiers spawn on one frame only.
            if (spawner.spawnedSnowmen.Count == 0)
            {
                GameObject temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(-5f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                Snowman tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(-10, spawner.transform.position.y, -10);
                spawner.placeSnowman(true);

                temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(16f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(16, spawner.transform.position.y, -10);
                spawner.placeSnowman(true);


                temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(-16f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(-16, spawner.transform.position.y, -10);
                spawner.placeSnowman(true);


                temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(-19f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(-19, -0.4f, -10);
                spawner.placeSnowman(true);


                temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(19f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(19, -0.4f, -10);
                spawner.placeSnowman(true);

                temp = (GameObject)Instantiate(spawner.snowmanPrefab, new Vector3(25f, -0.5f, -10), new Quaternion(0, 0, 0, 0));
                tempSnowMan = temp.GetComponent<Snowman>();
                tempSnowMan.Networkfaction = spawner.faction;
                spawner.currentSelection = temp;
                spawner.placing = true;
                tempSnowMan.NetworkcurrentPosition = new Vector3(25, -0.4f, -10);
                spawner.placeSnowman(true);


                // Twenty soldiers: two of type 2, two of type 0, then types 2 and 0 alternating
                // eight times. The placement code below indexes spawnedSoldiers 0 through 19, so
                // it depends on all twenty being in the list.
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);
                spawner.spawnSoldier(2);
                spawner.spawnSoldier(0);

            }

            // Waits until the spawned soldiers appear in the list before the forts are upgraded
            // and manned.
            if (spawner.spawnedSoldiers.Count > 0)
            {


                foreach (SnowFort ssf in spawner.spawnedSnowForts)
                {
					spawner.Networkcredits = 20000; //increase funds available to AI
                    // Each fort is set to level 3 with every block active, placed, built and at
                    // full health before updateFortToLevel runs. Then every slot is opened.
                    ssf.Networklevel = 3;
                    foreach (SnowBlock sb in ssf.blocks)
                    {
                        sb.Networkactive = true;
                        sb.Networkplaced = true;
                        sb.Networkbuilt = true;
                        sb.Networkhealth = sb.maxHealth;
                    }
                    ssf.updateFortToLevel();

                    foreach (SnowFortSlot slot in ssf.slots)
                    {
                        slot.Networkactive = true;
                        slot.Networkclosed = false;
                    }
                }

				// Soldiers are assigned four per fort in order: 0 to 3 at fort index 1, 4 to 7 at
				// index 0, 8 to 11 at index 2, 12 to 15 at index 3, and 16 to 19 at index 4. Slots
				// 0 to 3 are used in each fort, so every fort must have at least four slots.
				Soldier temp = (Soldier)spawner.spawnedSoldiers[0];
				SnowFort tempFort = (SnowFort)spawner.spawnedSnowForts[1];
				SnowFortSlot tempSlot = tempFort.slots[0];
				// x is the slot's x plus an offset (1 for soldier 0, 2 for soldiers 1 to 3, 1.5
				// for the rest), and the height is 1.
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[1];
				tempFort = (SnowFort)spawner.spawnedSnowForts[1];
				tempSlot = tempFort.slots[1];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 2, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[2];
				tempFort = (SnowFort)spawner.spawnedSnowForts[1];
				tempSlot = tempFort.slots[2];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 2, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[3];
				tempFort = (SnowFort)spawner.spawnedSnowForts[1];
				tempSlot = tempFort.slots[3];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 2, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[4];
				tempFort = (SnowFort)spawner.spawnedSnowForts[0];
				tempSlot = tempFort.slots[0];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[5];
				tempFort = (SnowFort)spawner.spawnedSnowForts[0];
				tempSlot = tempFort.slots[1];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[6];
				tempFort = (SnowFort)spawner.spawnedSnowForts[0];
				tempSlot = tempFort.slots[2];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[7];
				tempFort = (SnowFort)spawner.spawnedSnowForts[0];
				tempSlot = tempFort.slots[3];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[8];
				tempFort = (SnowFort)spawner.spawnedSnowForts[2];
				tempSlot = tempFort.slots[0];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[9];
				tempFort = (SnowFort)spawner.spawnedSnowForts[2];
				tempSlot = tempFort.slots[1];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[10];
				tempFort = (SnowFort)spawner.spawnedSnowForts[2];
				tempSlot = tempFort.slots[2];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[11];
				tempFort = (SnowFort)spawner.spawnedSnowForts[2];
				tempSlot = tempFort.slots[3];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

				temp = (Soldier)spawner.spawnedSoldiers[12];
				tempFort = (SnowFort)spawner.spawnedSnowForts[3];
				tempSlot = tempFort.slots[0];
				// Soldiers 12 to 15 are placed at height 6 instead of 1, and each is sent
				// CallRpc_SetLane(1).
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 6, temp.currentPosition.y);
				temp.CallRpc_SetLane(1);

				temp = (Soldier)spawner.spawnedSoldiers[13];
				tempFort = (SnowFort)spawner.spawnedSnowForts[3];
				tempSlot = tempFort.slots[1];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 6, temp.currentPosition.y);
				temp.CallRpc_SetLane(1);

				temp = (Soldier)spawner.spawnedSoldiers[14];
				tempFort = (SnowFort)spawner.spawnedSnowForts[3];
				tempSlot = tempFort.slots[2];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 6, temp.currentPosition.y);
				temp.CallRpc_SetLane(1);

				temp = (Soldier)spawner.spawnedSoldiers[15];
				tempFort = (SnowFort)spawner.spawnedSnowForts[3];
				tempSlot = tempFort.slots[3];
				temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 6, temp.currentPosition.y);
				temp.CallRpc_SetLane(1);

                temp = (Soldier)spawner.spawnedSoldiers[16];
                tempFort = (SnowFort)spawner.spawnedSnowForts[4];
                tempSlot = tempFort.slots[0];
                temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

                temp = (Soldier)spawner.spawnedSoldiers[17];
                tempFort = (SnowFort)spawner.spawnedSnowForts[4];
                tempSlot = tempFort.slots[1];
                temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

                temp = (Soldier)spawner.spawnedSoldiers[18];
                tempFort = (SnowFort)spawner.spawnedSnowForts[4];
                tempSlot = tempFort.slots[2];
                temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

                temp = (Soldier)spawner.spawnedSoldiers[19];
                tempFort = (SnowFort)spawner.spawnedSnowForts[4];
                tempSlot = tempFort.slots[3];
                temp.transform.position = new Vector3(tempSlot.transform.position.x + 1.5f, 1, temp.currentPosition.y);

                // Opens slot 1 of the player's first fort, so the player spawner must already have
                // a fort.
                SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                playerFort.slots[1].Networkclosed = false;

                // Raised inside the soldiers branch, so step2 starts only after the forts are
                // upgraded and the soldiers placed.
                currentStep++; //onto next step when AI has fort and field has been planted.

                Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
                // The camera moves to its left limit and player camera input is turned off; step6
                // and step7 turn it back on.
                camera_Main.movetoXPosition(camera_Main.minX, Time.time, 0);
                camera_Main.inputEnabled = false;
            }
        }
        #endregion init_step1
	}

	public void step2()
	{
        #region init_step2
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        // The builder is blocked once past x = -47. The dialog below appears from x = -55, so it
        // shows before the stop point is reached.
        if (initialBuilder.transform.position.x > -47f)
        {
            initialBuilder.Networkblocked = true;
        }
        if (initialBuilder.transform.position.x > -55f)
        {
            // The panel is placed four units above the builder and follows it each frame while
            // shown.
            pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);
            txt_CampaignDialogRed.text = "We've got word of another special item. It's already in enemy hands, but almost within our reach.";
            btn_Continue.gameObject.SetActive(true);
            pnl_CampaignDialogRed.SetActive(true);
        }
        #endregion init_step2
	}

    public void step3()
    {
        #region init_step3
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        // From this step on the block point is x = -46.
        if (initialBuilder.transform.position.x > -46f)
        {
            initialBuilder.Networkblocked = true;
        }
        // The panel follows the builder only once it is blocked; the text and panel are still set
        // and shown on every frame.
        if (initialBuilder.blocked)
        {
            pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);
        }
        txt_CampaignDialogRed.text = "Scouts report that it's just past these fairly formidable defenses. \nAt the least, we need to take out this fort.";
        btn_Continue.gameObject.SetActive(true);
        pnl_CampaignDialogRed.SetActive(true);
        #endregion init_step3
    }

	public void step4()
    {
        // -1 marks that the camera pan has not started. The first frame of step4 records the start
        // time and jumps the camera to its right limit.
        if (cameraAnimationStartTime == -1)
        {
            cameraAnimationStartTime = Time.time;
            camera_Main.transform.position = new Vector3(camera_Main.maxX, camera_Main.transform.position.y, camera_Main.transform.position.z);
        }
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        if (initialBuilder.transform.position.x > -46f)
        {
            initialBuilder.Networkblocked = true;
        }
        pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);

        btn_Continue.gameObject.SetActive(true);
        pnl_CampaignDialogRed.SetActive(true);
        SnowFort tempFort = (SnowFort)AISpawner.spawnedSnowForts[0];
        // The exclamation mark is placed three units above AI fort index 0, the fort whose netId
        // step1 stored for the win check.
        exclamationMark.transform.position = new Vector3(tempFort.transform.position.x, tempFort.transform.position.y + 3, tempFort.transform.position.z);
        exclamationMark.SetActive(true);
        

        txt_CampaignDialogRed.text = "That fort is the key to our progression.\nThe other forts are irrelevant... Of course, it would be ideal to clear the area.";

        // After four seconds the camera pans left. Time.time is above 1 by then, so Lerp clamps
        // and moves the camera exactly 0.33 units left per frame.
        if (Time.time - cameraAnimationStartTime > 4f) {
            camera_Main.transform.position = Vector3.Lerp(camera_Main.transform.position, new Vector3(camera_Main.transform.position.x-.33f, camera_Main.transform.position.y, camera_Main.transform.position.z), Time.time);
        }


        // Once the camera x is below -40, it is sent to five units right of the builder and the
        // step advances by itself, without waiting for continueCampaign.
        if (camera_Main.transform.position.x < -40f)
        {
            camera_Main.movetoXPosition(initialBuilder.transform.position.x + 5, Time.time, 0);
            currentStep++;
        }
	}

	public void step5()
	{
        // Repeats step4's block point and dialog, without the camera pan, and waits for
        // continueCampaign.
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        if (initialBuilder.transform.position.x > -46f)
        {
            initialBuilder.Networkblocked = true;
        }
        pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);
        txt_CampaignDialogRed.text = "That fort is the key to our progression.\nThe other forts are irrelevant... Of course, it would be ideal to clear the area.";

        btn_Continue.gameObject.SetActive(true);
        pnl_CampaignDialogRed.SetActive(true);
	}

	public void step6()
	{
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        if (initialBuilder.transform.position.x > -46f)
        {
            initialBuilder.Networkblocked = true;
        }
        pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);
        txt_CampaignDialogRed.text = "Once we get past this hill we'll be able to start bringing in artillery support. Then we can really show them what-for.";

        btn_Continue.gameObject.SetActive(true);
        pnl_CampaignDialogRed.SetActive(true);
        // Called on every frame of this step, so the camera target stays ten units right of the
        // builder's current x. Camera input is turned back on here.
        camera_Main.movetoXPosition(initialBuilder.transform.position.x + 10, Time.time, 0);
        camera_Main.inputEnabled = true;
	}

		
	public void step7()
	{
        Builder initialBuilder = ClientScene.FindLocalObject(primaryBuilderInstanceID).GetComponent<Builder>();
        if (initialBuilder.transform.position.x > -46f)
        {
            initialBuilder.Networkblocked = true;
        }
        pnl_CampaignDialogRed.transform.position = new Vector3(initialBuilder.transform.position.x, initialBuilder.transform.position.y + 4, initialBuilder.transform.position.z);
        txt_CampaignDialogRed.text = "Ready when you are sir.  Lead on!";

        btn_Continue.gameObject.SetActive(true);
        pnl_CampaignDialogRed.SetActive(true);

        camera_Main.inputEnabled = true;
    }

    public void step8()
    {
        camera_Main.inputEnabled = true;
        // Hides the dialog and leaves camera input on. Nothing here advances currentStep.
        pnl_CampaignDialogRed.SetActive(false);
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

    public void continueCampaign() 
    {
		// Update picks up the new value on its next frame and calls the matching stepN.
		currentStep++;
    }

    public override void logSinglePlayerWin()
    {
        // Hides any open mission dialog; the win counter rises once per instance because of
        // winCounted.
        pnl_CampaignDialogRed.SetActive(false);
        if (!winCounted)
        {
            winCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
        }
    }

    public void MainMenuOver()
    {
        // Shows the leave button's label and turns its image 180 degrees; MainMenuOut hides the
        // label and sets the rotation to 90 degrees.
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
        // Both the client and the host are stopped, and the transport layer is shut down and
        // started again before the "Main" scene loads.
        currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();

        //  Shutdown the global static NetworkTransport instance.
        NetworkTransport.Shutdown();
        // Reinitialize transport system.
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }

    void OnDestroy()
    {
        // Puts back the value read in Start.
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }
}
