/*
 * Runs a scripted single-player level on top of the networked spawner system. Start spawns a
 * second spawner for faction 1, and Update turns it into a dormant AI, finds the faction 0 player
 * spawner, then calls the stepN method matching currentStep each frame once the AI spawner reports
 * setupComplete. Steps 0 and 1 place and max-upgrade forts and spawn and position soldiers, the
 * dialog steps pin the first player soldier until continueCampaign advances them, step8 hands
 * control to the player and the AI, and steps 9 and 10 record which faction first reaches x near
 * 0. Past step 3, losing every AI fort or setting winnerwinner writes a star rating and reward
 * values to PlayerPrefs once. The tooltip setting is forced to 0 every frame and restored in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using System;
using UnityEngine.SocialPlatforms;

public class Campaign_Level11 : SinglePlayerScenario
{
    /// <summary>
    /// aiInitialized guards the one-time AI conversion in Update, gameCounted the one-time game
    /// count, and winCounted the one-time win count in logSinglePlayerWin.
    /// </summary>
    private bool aiInitialized, gameCounted, winCounted;
    /// <summary>
    /// Set in Start to the spawner created there; Update reads its setupComplete every frame, so it
    /// must be assigned before the first Update.
    /// </summary>
    public Spawner AISpawner;
    /// <summary>
    /// Found in Update as the spawner whose faction is 0, and looked up again each frame while it
    /// is null.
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
    /// -1 means no step time is held; step3 sets it, step4 waits 3 seconds past it and step9 waits
    /// 20 seconds past it.
    /// </summary>
    public float currentStepStartTime = -1;

    /// <summary>
    /// Selects which stepN runs each frame; below 4 the unit buttons are hidden, and above 3 the
    /// win check is active.
    /// </summary>
    public int currentStep = 0;
    public CameraControl camera_Main;
    /// <summary>
    /// Holds the player's showToolTips value from Start so OnDestroy can restore it after Update
    /// forces it to 0.
    /// </summary>
    private int prevToolTipSetting = 0;

    public string achievementID = string.Empty;

    public float secureStartTime = -1;

    public float levelStartTime = 0;

    private NetworkInstanceId primaryBuilderInstanceID;
    private NetworkInstanceId primaryFortInstanceID;

	/// <summary>
	/// Three star objects; the Image on child 0 of each is enabled per earned star in the win block
	/// of Update.
	/// </summary>
	public GameObject[] stars;
	public GameObject godRays;


    public float countdownStartTimer = -1f;
    public float tempMessageStartTime = -1f;
    public NetworkInstanceId tempMessageSoldierID;


    public float totalInvasionTime = 0.0f;

    /// <summary>
    /// When true, this triggers the win block just as losing every AI fort does.
    /// </summary>
    public bool winnerwinner = false;
    public bool prizeClaimed = false;

	/// <summary>
	/// -1 while nobody has reached the item, 0 for the player faction, 1 for the AI faction; set by
	/// step9 and step10, read by step11.
	/// </summary>
	public int factionThatGotToItemFirst = -1;

    public Text txt_Timer;

    /// <summary>
    /// Makes the reward and star block in Update run once per level instance.
    /// </summary>
    private bool winMessageShown;

    //This only gets played once when we start the level
    private void Start()
    {
        // We run the Start method only once on a new client, so this will only appear once
        GameObject aiSpawnerObject = (GameObject)Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
        // Spawns the player prefab instance across the network as the second spawner, so Update
        // later finds exactly two spawners.
        NetworkServer.Spawn(aiSpawnerObject);

        // Faction 1 with AI off and 2000 credits; Update later sets AI on and adds an
        // EnemySpawnerAI with activeAI false, so the enemy stays idle until step8.
        aiSpawnerObject.GetComponent<Spawner>().Networkfaction = 1;
        aiSpawnerObject.GetComponent<Spawner>().AI = false;
        aiSpawnerObject.GetComponent<Spawner>().Networkcredits = 2000;
        // Saved before Update overwrites showToolTips with 0 every frame.
        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");

        AISpawner = aiSpawnerObject.GetComponent<Spawner>();
    }

    private void showContinueButton()
    {
    }

    private void hideContinueButton()
    {
    }

    // Update is called once per frame
    void Update()
    {
         // Retried every frame until exactly two spawners exist; aiInitialized is set only inside
         // the faction 1 branch, so two spawners with no faction 1 among them keep this retrying.
         if (!aiInitialized)
        {
            // Grab any spawners, hide our old ones
            var spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            if (spawners.Length == 2)
            {
                for (int i = 0; i < spawners.Length; ++i)
                {
                    if (spawners[i].faction == 1)
                    {
                        // Shifts the AI spawner 5 units right, e.g. from x 0 to x 5.
                        spawners[i].transform.position = new Vector3(spawners[i].transform.position.x + 5f, spawners[i].transform.position.y, spawners[i].transform.position.z);
                        spawners[i].AI = true;
                        spawners[i].gameObject.AddComponent<EnemySpawnerAI>();
                        aiInitialized = true;
                        // activeAI false keeps the added AI idle until step8 sets it true.
                        spawners[i].gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
                        spawners[i].GetComponent<EnemySpawnerAI>().allowCatapults = true;

                    }
                    else
                    {
                        // Only the non-AI spawner skips its initial camera placement.
                        spawners[i].ignoreInitialCameraPosition = true;
                    }
                }
            }
        }
        // Find the player's spawner
        if (playerSpawner == null)
        {
            // If several faction 0 spawners exist, the last one in the array is kept.
            var spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            foreach (Spawner spawner in spawners)
            {
                if (spawner.faction == 0)
                {
                    playerSpawner = spawner;
                }
            }
        }


        // Count the game once the level has run for a minute
        if (!gameCounted && Time.timeSinceLevelLoad > 60)
        {
            // Counted once per level load after 60 seconds of play.
            gameCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            scenario_firstMinutePassed = true; // so a loss does not count it again
        }
        // Written every frame, not once, so tooltips stay off for the whole level; OnDestroy puts
        // back the saved value.
        PlayerPrefs.SetInt("showToolTips", 0);

        // No scripted step runs, and buttons are not hidden, until the AI spawner finishes its
        // setup.
        if (AISpawner.setupComplete)
        {
            // Keep the buttons hidden while the level is controlling them
            if (currentStep < 4)
            {
                // Each button keeps its x but moves to y 10000 and z -10000, out of view; this
                // repeats every frame while currentStep is below 4, and step8 moves them back to y
                // 10, z 0.
                var hurler = "btn_Hurler";
                GameObject.Find(hurler).transform.position = new Vector3(GameObject.Find(hurler).transform.position.x, 10000, -10000);
                var defender = "btn_Defender";
                GameObject.Find(defender).transform.position = new Vector3(GameObject.Find(defender).transform.position.x, 10000, -10000);
                var builder = "btn_Builder";
                GameObject.Find(builder).transform.position = new Vector3(GameObject.Find(builder).transform.position.x, 10000, -10000);
                var catapult = "btn_Catapult";
                GameObject.Find(catapult).transform.position = new Vector3(GameObject.Find(catapult).transform.position.x, 10000, -10000);
                var fort = "btn_Snowfort";
                GameObject.Find(fort).transform.position = new Vector3(GameObject.Find(fort).transform.position.x, 10000, -10000);
                var barrier = "btn_Barrier";
                // Only the barrier button is null-checked, so the level also runs when it is
                // absent.
                if (GameObject.Find(barrier) != null)
                    GameObject.Find(barrier).transform.position = new Vector3(GameObject.Find(barrier).transform.position.x, 10000, -10000);
                var snowman = "btn_Snowman";
                GameObject.Find(snowman).transform.position = new Vector3(GameObject.Find(snowman).transform.position.x, 10000, -10000);

                var medic = "btn_RequestMedic";
                GameObject.Find(medic).transform.position = new Vector3(GameObject.Find(medic).transform.position.x, 10000, -10000);
                var needMore = "btn_RequestTransport";
                GameObject.Find(needMore).transform.position = new Vector3(GameObject.Find(needMore).transform.position.x, 10000, -10000);

                var piercingCold = "btn_PiercingCold";
                GameObject.Find(piercingCold).transform.position = new Vector3(GameObject.Find(piercingCold).transform.position.x, 10000, -10000);
                var flashFreeze = "btn_FlashFreeze";
                GameObject.Find(flashFreeze).transform.position = new Vector3(GameObject.Find(flashFreeze).transform.position.x, 10000, -10000);
                var promotion = "btn_EmergencyFieldPromotion";
                GameObject.Find(promotion).transform.position = new Vector3(GameObject.Find(promotion).transform.position.x, 10000, -10000);
            }

            // Replace the AI behaviour with our step by step logic
            if (currentStep == 0)
            {
                // These are separate ifs, not else-ifs, so a step that increments currentStep lets
                // the next step run in the same frame: step0 raises the step to 1 and step1 is
                // then checked immediately.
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

			// Skipped until the intro steps are past, so the win rewards cannot trigger during
			// setup.
			if(!winMessageShown && currentStep > 3)
			{
                if (AISpawner.spawnedSnowForts.Count == 0 || winnerwinner == true)
                {
					winMessageShown = true;

                    // Written only when the key is missing, so an existing value is kept.
                    if (!PlayerPrefs.HasKey("InitialWingedBoots"))
                        PlayerPrefs.SetInt("InitialWingedBoots", 1);

                    // Only when the stored value is below 500: about a 2% roll (above 0.98) stores
                    // 500, otherwise 5 is stored, replacing the old value rather than adding to
                    // it, e.g. a stored 3 becomes 5.
                    if (PlayerPrefs.GetInt("WingedBoots") < 500)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) > 0.98f)
                            PlayerPrefs.SetInt("WingedBoots", 500);
                        else
                        PlayerPrefs.SetInt("WingedBoots", 5);
                    }


					// A stored 3 is never overwritten, so a weaker replay cannot lower a
					// three-star record, and a stored 2 is not lowered to 1.
					if(PlayerPrefs.GetInt("Campaign_Level11") != 3)
					{
						// soldiersKilled comes from the base scenario; 0 to 3 stores 3, 4 to 10
						// stores 2, more stores 1, so 7 kills store 2.
						if(soldiersKilled <= 3)
						{
							PlayerPrefs.SetInt("Campaign_Level11",3);
						}
						else if(soldiersKilled <= 10)
						{
							PlayerPrefs.SetInt("Campaign_Level11",2);
						}
						else if (PlayerPrefs.GetInt("Campaign_Level11") != 2)
						{
							PlayerPrefs.SetInt("Campaign_Level11",1);
						}
					}

					// The displayed stars follow this run's kills, not the stored best: 3 kills
					// fill all three, 7 fill two, 11 fill one.
					stars[0].SetActive(true);
					stars[1].SetActive(true);
					stars[2].SetActive(true);

					if(soldiersKilled <= 3)
					{
						stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
						stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
					}
					else if(soldiersKilled <= 10)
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
    }

    /// <summary>
    /// Runs exactly once, since it increments currentStep unconditionally. It places one fort per
    /// side through each spawner's placement flow (selection, placing flag, position, placeFort),
    /// at mirrored x -12 for the AI and 12 for the player.
    /// </summary>
    public void step0()
    {
		// Spawn our forts to defend, enemy needs one that is next to their spawn so they don't immediately
		// kill another one of our builders
		GameObject setPiece3 = (GameObject)Instantiate(AISpawner.fortPrefab, new Vector3(-12f, -0.5f, -10f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
		SnowFort fort3 = setPiece3.GetComponent<SnowFort>();
		// The faction is set before placeFort so the fort belongs to the AI side.
		fort3.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;

		AISpawner.currentSelection = setPiece3;
		AISpawner.placing = true;
		fort3.NetworkcurrentPosition = new Vector3(-12f, -0.5f, -10f);
		AISpawner.placeFort(true);

		// Spawn our forts to defend
		GameObject setPiece2 = (GameObject)Instantiate(playerSpawner.fortPrefab, new Vector3(12f, -0.5f, -10f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
		SnowFort fort2 = setPiece2.GetComponent<SnowFort>();
		fort2.GetComponent<SnowFort>().Networkfaction = playerSpawner.faction;

		playerSpawner.currentSelection = setPiece2;
		playerSpawner.placing = true;
		fort2.NetworkcurrentPosition = new Vector3(12f, -0.5f, -10f);
		playerSpawner.placeFort(true);

        pnl_CampaignDialogRed.SetActive(false);
        // Camera input stays off until step8 turns it back on.
        camera_Main.inputEnabled = false;


        // Spawn our start event units
        playerSpawner.CallCmd_SpawnSoldier(1);

        // Incremented before the direct spawns below, so step1, which runs next in this same
        // frame, sees whatever spawnedSoldiers holds by then.
        currentStep++;

        // Direct spawns run only when the list is still empty: three calls for the player and six
        // for the AI.
        if (playerSpawner.spawnedSoldiers.Count == 0)
        {
            playerSpawner.spawnSoldier(2);
            playerSpawner.spawnSoldier(0);
            playerSpawner.spawnSoldier(0);
        }

        if (AISpawner.spawnedSoldiers.Count == 0)
        {
            AISpawner.spawnSoldier(2);
            AISpawner.spawnSoldier(0);
            AISpawner.spawnSoldier(0);

            AISpawner.spawnSoldier(1);
            AISpawner.spawnSoldier(2);
            AISpawner.spawnSoldier(0);
        }
    }



    /// <summary>
    /// Does nothing until the player has soldiers, so it retries every frame. Once it runs, it
    /// expects at least two forts on each side, four player soldiers and three AI soldiers, since
    /// it indexes those lists directly.
    /// </summary>
    public void step1()
    {
        if (playerSpawner.spawnedSoldiers.Count > 0)
        {

            Soldier builder1 = (Soldier)playerSpawner.spawnedSoldiers[0];
            primaryBuilderInstanceID = builder1.netId;

            // The AI's audio is muted until step8 sets the volume to 0.5.
            AISpawner.GetComponent<AudioSource>().volume = 0f;

            // Make sure the player has a max upgrade fort
            foreach (SnowFort snowFort in playerSpawner.spawnedSnowForts)
            {
                // Set once per fort, so the final value is 2000 whatever the fort count; with no
                // forts the credits are left unchanged.
                playerSpawner.Networkcredits = 2000;
                // Level 3 with every block active, placed, built and at full health, applied
                // before updateFortToLevel refreshes the fort.
                snowFort.Networklevel = 3;

                foreach (SnowBlock block in snowFort.blocks)
                {
                    block.Networkactive = true;
                    block.Networkplaced = true;
                    block.Networkbuilt = true;
                    block.Networkhealth = block.maxHealth;
                }
                snowFort.updateFortToLevel();
                foreach (SnowFortSlot slot in snowFort.slots)
                {
                    slot.Networkactive = true;
                }
            }

            // Make sure the AI has a max upgrade fort
            int j = 0;
            foreach (SnowFort snowFort in AISpawner.spawnedSnowForts)
            {
                // The AI fort should fall back 
                if(j==0)
                    snowFort.NetworkcurrentPosition = new Vector3(snowFort.currentPosition.x - 5f, snowFort.currentPosition.y, snowFort.currentPosition.z);

                // Same pattern as the player loop; the final value is 3000 if the AI has any fort.
                AISpawner.Networkcredits = 3000;
                snowFort.Networklevel = 3;
                
                foreach (SnowBlock block in snowFort.blocks)
                {
                    block.Networkactive = true;
                    block.Networkplaced = true;
                    block.Networkbuilt = true;
                    block.Networkhealth = block.maxHealth;
                }
                snowFort.updateFortToLevel();

                //Set the AI's slot upgrade fort to open by default since most AI forts will want soldiers first
                foreach (SnowFortSlot slot in snowFort.slots)
                {
                    slot.Networkactive = true;
                    slot.Networkclosed = false;
                }

                j++;
            }


            SnowFort playerFort1 = (SnowFort)playerSpawner.spawnedSnowForts[0];
            // Super human builders should not close slots or else they will fail to upgrade their forts
            // instead the player should manually select the slot for them.
            playerFort1.slots[1].Networkclosed = false;

            // Pans to 6 units right of the first player soldier.
            camera_Main.movetoXPosition(builder1.currentPosition.x + 6f, Time.time, 0);

            // AI will have soldiers in all slots
            // Currently this will create an entirely closed off fort but the player can create a 
            // slot and inject their hurlers in and it will open up.
            Spawner spawner = AISpawner;
            // AI soldiers 0, 1 and 2 are placed 1 unit right of the second AI fort at its height,
            // keeping their own z.
            var fort = (SnowFort)spawner.spawnedSnowForts[1];
            SnowFortSlot fortSlot = fort.slots[3];
            Soldier soldier = (Soldier)spawner.spawnedSoldiers[0];

            fortSlot = fort.slots[2];
            soldier.transform.position = new Vector3(fort.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

            soldier = (Soldier)spawner.spawnedSoldiers[1];
            fortSlot = fort.slots[1];
            soldier.transform.position = new Vector3(fort.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

            soldier = (Soldier)spawner.spawnedSoldiers[2];
            fortSlot = fort.slots[0];
            soldier.transform.position = new Vector3(fort.transform.position.x + 1, fort.transform.position.y, soldier.currentPosition.z);

            fortSlot = fort.slots[3];
            // Closes AI slot 3 after the loop above opened every slot.
            fortSlot.Networkclosed = true;

            //We redefine spawner so we should refefine and reset player

            spawner = playerSpawner;
            // Player soldiers 1 to 3 go 2 units left of the player's second fort; soldier 0, kept
            // in primaryBuilderInstanceID, is not moved.
            fort = (SnowFort)spawner.spawnedSnowForts[1];

            
            soldier = (Soldier)spawner.spawnedSoldiers[1];
            fortSlot = fort.slots[2];

          
            soldier.transform.position = new Vector3(fort.transform.position.x - 2, fort.transform.position.y, soldier.currentPosition.z);
            fortSlot.Networkclosed = false;

            soldier = (Soldier)spawner.spawnedSoldiers[2];
            fortSlot = fort.slots[1];
            soldier.transform.position = new Vector3(fort.transform.position.x - 2, fort.transform.position.y, soldier.currentPosition.z);
            fortSlot.Networkclosed = false;

            soldier = (Soldier)spawner.spawnedSoldiers[3];
            fortSlot = fort.slots[0];
            soldier.transform.position = new Vector3(fort.transform.position.x - 2, fort.transform.position.y, soldier.currentPosition.z);
            fortSlot.Networkclosed = false;

            //Set slot 3, the catapult, to open
            //Slot 2 will be closed
            fortSlot = fort.slots[3];
            fortSlot.Networkclosed = false;

            fortSlot = fort.slots[2];
            // Order matters: slot 2 was opened above and is closed here, leaving slots 0, 1 and 3
            // open and slot 2 closed.
            fortSlot.Networkclosed = true;



            // Reached only when setup ran, so the retry above ends here.
            currentStep++;
        }
    }

    /// <summary>
    /// Repeats every frame and never advances itself; continueCampaign moves past it. It keeps the
    /// dialog 4 units above the first player soldier and shows it once that soldier passes x -70.
    /// </summary>
    public void step2()
    {

        if (playerSpawner.spawnedSoldiers.Count > 0)
        {
            // Parks the AI spawner 8 units past the camera's right limit, e.g. maxX 50 puts it at
            // x 58.
            AISpawner.NetworkcurrentPosition = new Vector3((float)camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);

            playerSpawner.Networkcredits = 2500;

            SnowFort AIFort = (SnowFort)AISpawner.spawnedSnowForts[0] as SnowFort;
            Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
            pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

            if (player1.currentPosition.x > -70)
            {
                camera_Main.movetoXPosition(player1.currentPosition.x + 6f, Time.time, 0);

                txt_CampaignDialogRed.text = "It looks like the enemy has been looking for the same prize! The ice climbing boots of Mercury!";
                pnl_CampaignDialogRed.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs for a single frame: it pins the first soldier if it is past x -65, records the step
    /// start time and pans the camera to the centre.
    /// </summary>
    public void step3()
    {
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

        if (player1.currentPosition.x > -65f)
        {
            player1.Networkblocked = true;
        }


        currentStepStartTime = Time.time;

        camera_Main.movetoXPosition(0f, Time.time, 0);

        currentStep++;
    }

    /// <summary>
    /// Shows the exclamation mark at the centre while pinning the soldier past x -25; after 3
    /// seconds from step3's time it pans back to the soldier and advances.
    /// </summary>
    public void step4()
    {
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

        if (player1.currentPosition.x > -25f)
        {
            player1.Networkblocked = true;
        }

        exclamationMark.SetActive(true);
        exclamationMark.transform.position = new Vector3(0f,4f,0f);
        
        if (Time.time - currentStepStartTime > 3)
        {
            camera_Main.movetoXPosition(player1.transform.position.x + 5f, Time.time, 0);

            currentStep++;
        }
    }

    /// <summary>
    /// Keeps the soldier pinned and the dialog attached, and waits for continueCampaign.
    /// </summary>
    public void step5()
    {
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

        if (player1.currentPosition.x > -25f)
        {
            player1.Networkblocked = true;
        }

		txt_CampaignDialogRed.text = "The spiky boots can boost our soldier speeds as well as their destructive kicking power!";
    }

    /// <summary>
    /// Same holding pattern as step5, with the next dialog line.
    /// </summary>
    public void step6()
    {
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

        if (player1.currentPosition.x > -25f)
        {
            player1.Networkblocked = true;
        }

        txt_CampaignDialogRed.text = "Our primary objective is to clear the area losing as few soldiers as possible."; ;
        pnl_CampaignDialogRed.SetActive(true);
    }

    /// <summary>
    /// Same holding pattern; it also hides the exclamation mark shown since step4.
    /// </summary>
    public void step7()
    {
        if(currentStepStartTime == -1)
            currentStepStartTime = Time.time;

        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);

        if (player1.currentPosition.x > -25f)
        {
            player1.Networkblocked = true;
        }

        txt_CampaignDialogRed.text = "However... If we can beat the enemy to those boots, they'll be ours!"; ;
        pnl_CampaignDialogRed.SetActive(true);
		exclamationMark.SetActive(false);
    }


    /// <summary>
    /// Runs for a single frame and hands over control: camera input on, the AI active, buttons
    /// restored, the AI economy raised and its audio unmuted.
    /// </summary>
    public void step8()
    {
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.SetActive(false);

        if (countdownStartTimer <= 0)
        {
            countdownStartTimer = Time.time;
        }

        pnl_CampaignDialogRed.SetActive(false);

        camera_Main.inputEnabled = true;
        AISpawner.AI = true;
        AISpawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = true;


        // Reset the buttons to the player's selection
        var hurler = "btn_Hurler";
        // Moves each button back to y 10 and z 0; Update stopped hiding them once currentStep
        // reached 4.
        GameObject.Find(hurler).transform.position = new Vector3(GameObject.Find(hurler).transform.position.x, 10, 0);
        var defender = "btn_Defender";
        GameObject.Find(defender).transform.position = new Vector3(GameObject.Find(defender).transform.position.x, 10, 0);
        var builder = "btn_Builder";
        GameObject.Find(builder).transform.position = new Vector3(GameObject.Find(builder).transform.position.x, 10, 0);
        var catapult = "btn_Catapult";
        GameObject.Find(catapult).transform.position = new Vector3(GameObject.Find(catapult).transform.position.x, 10, 0);
        var fort = "btn_Snowfort";
        GameObject.Find(fort).transform.position = new Vector3(GameObject.Find(fort).transform.position.x, 10, 0);
        var barrier = "btn_Barrier";
        if (GameObject.Find(barrier) != null)
            GameObject.Find(barrier).transform.position = new Vector3(GameObject.Find(barrier).transform.position.x, 10, 0);
        var snowman = "btn_Snowman";
        GameObject.Find(snowman).transform.position = new Vector3(GameObject.Find(snowman).transform.position.x, 10, 0);

        var medic = "btn_RequestMedic";
        GameObject.Find(medic).transform.position = new Vector3(GameObject.Find(medic).transform.position.x, 10, 0);
        var needMore = "btn_RequestTransport";
        GameObject.Find(needMore).transform.position = new Vector3(GameObject.Find(needMore).transform.position.x, 10, 0);

        var piercingCold = "btn_PiercingCold";
        GameObject.Find(piercingCold).transform.position = new Vector3(GameObject.Find(piercingCold).transform.position.x, 10, 0);
        var flashFreeze = "btn_FlashFreeze";
        GameObject.Find(flashFreeze).transform.position = new Vector3(GameObject.Find(flashFreeze).transform.position.x, 10, 0);
        var promotion = "btn_EmergencyFieldPromotion";
        GameObject.Find(promotion).transform.position = new Vector3(GameObject.Find(promotion).transform.position.x, 10, 0);

        // AI economy for the open phase: 5000 credits, base income 50, energy regen 3.
        AISpawner.Networkcredits = 5000;
        AISpawner.baseIncome = 50;
        AISpawner.baseEnergyRegen = 3;

        countdownStartTimer = Time.time;
        AISpawner.GetComponent<AudioSource>().volume = 0.5f;
        currentStep++;
    }

    /// <summary>
    /// Checks whether any soldier is within 2 units of x 0. The player loop runs second and
    /// overwrites the result, so a tie goes to the player: with an AI soldier at x 1.5 and a player
    /// soldier at x -0.5, the value ends at 0.
    /// </summary>
    public void step9()
    {
		// check if the AI grabs it first
		foreach (Soldier soldier in AISpawner.spawnedSoldiers)
		{
			if(Mathf.Abs(soldier.currentPosition.x) < 2f)
			{
				factionThatGotToItemFirst = 1;
				break;
			}
		}                
		foreach (Soldier soldierp in playerSpawner.spawnedSoldiers)
		{
			if(Mathf.Abs(soldierp.currentPosition.x) < 2f)
			{
				factionThatGotToItemFirst = 0;
				break;
			}
		}
		if(factionThatGotToItemFirst != -1)
		{
			godRays.SetActive(false);
			GameObject.Find("WingedBoots").SetActive(false);
			currentStep++;
		}

        // Independent of the check above: with enough energy, more than 20 seconds past the step
        // time and a roughly 2% roll each frame, the AI requests a transport and the step
        // advances. If both branches fire, the step goes from 9 to 11 in one frame.
        if (AISpawner.currentEnergy > AISpawner.transportEnergyCost && Time.time - currentStepStartTime > 20 && UnityEngine.Random.Range(0f, 1f) > 0.98)            
        {
            AISpawner.CallCmd_RequestTransport();
            currentStep++;
        }
    }

    /// <summary>
    /// Repeats step9's check without the transport branch, for when step9 advanced through the
    /// transport request.
    /// </summary>
    public void step10()
    {
		// check if the AI grabs it first
		foreach (Soldier soldier in AISpawner.spawnedSoldiers)
		{
			if(Mathf.Abs(soldier.currentPosition.x) < 2f)
			{
				factionThatGotToItemFirst = 1;
				break;
			}
		}                
		foreach (Soldier soldierp in playerSpawner.spawnedSoldiers)
		{
			if(Mathf.Abs(soldierp.currentPosition.x) < 2f)
			{
				factionThatGotToItemFirst = 0;
				break;
			}
		}
		if(factionThatGotToItemFirst != -1)
		{
			godRays.SetActive(false);
			// Null-checked because GameObject.Find does not return inactive objects, and step9 may
			// already have deactivated the boots.
			if(GameObject.Find("WingedBoots") != null)
			{
				GameObject.Find("WingedBoots").SetActive(false);
			}
			currentStep++;
		}

    }

    public void step11()
    { 
        Soldier player1 = (Soldier)playerSpawner.spawnedSoldiers[0];

        pnl_CampaignDialogRed.transform.localPosition = new Vector3(player1.currentPosition.x, player1.currentPosition.y + 4, player1.currentPosition.z);
		// The success line is shown only for faction 0; any other value shows the other line.
		if(factionThatGotToItemFirst == 0)
		{
       		 txt_CampaignDialogRed.text = "Excellent! The boots are ours!";
		}
		else
		{
			txt_CampaignDialogRed.text = "Drat! They were to fast for us.";
		}
        pnl_CampaignDialogRed.SetActive(true);
    }

    /// <summary>
    /// Hides the dialog and stays on this step until continueCampaign is called.
    /// </summary>
    public void step12()
    {
        pnl_CampaignDialogRed.SetActive(false);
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








    /// <summary>
    /// The only way past the steps that never advance themselves (2, 5, 6, 7, 11, 12); it adds one
    /// whatever the current step is.
    /// </summary>
    public void continueCampaign()
    {
        currentStep++;
    }

    /// <summary>
    /// Hides the dialog and counts the win once per level instance, even if it is called
    /// repeatedly.
    /// </summary>
    public override void logSinglePlayerWin()
    {
		pnl_CampaignDialogRed.SetActive(false);
        // winCounted makes sure this win is counted only once.
        if (winCounted == false)
        {
            winCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
        }
    }

    /// <summary>
    /// Hover state: shows the leave button's label and turns its image to 180 degrees; MainMenuOut
    /// reverses both with 90 degrees.
    /// </summary>
    public void MainMenuOver()
    {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);

    }

    public void MainMenuOut()
    {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);

         
    }

    /// <summary>
    /// Stops the client and then the host, resets the network transport layer, and loads the "Main"
    /// scene.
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
    /// Restores the tooltip setting that Update forced to 0.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }



    void UNetVersion()
    {

    }
    
    // NETWORK SYNC
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool retVal = false;
        bool baseRet = base.OnSerialize(writer, forceAll);
        return retVal || baseRet;
    }

    /// <summary>
    /// Reads only what the base class wrote, matching OnSerialize.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
}
