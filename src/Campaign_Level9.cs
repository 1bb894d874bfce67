/*
 * Runs a scripted single-player campaign level in which the player holds a fort against endless
 * enemy waves and is rated by how long the forts survive. Start spawns the server's player object
 * as faction 1, and Update later fits that spawner with an inactive wave AI and finds the faction
 * 0 player spawner. Once the AI spawner's setup is complete, Update calls one stepN method per
 * frame according to currentStep. Steps 0–2 and 6 advance themselves; the others wait for
 * continueCampaign. After step 3 Update checks for defeat and writes a one-to-three star rating
 * from the time between the start of the waves and the loss of the last fort.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Campaign_Level9 : SinglePlayerScenario
{
    /// <summary>
    /// aiInitialized stops the AI setup search in Update once it has run. gameCounted and
    /// winCounted make the played and won counters go up at most once per level.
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

    public int currentStep = 0;

    /// <summary>
    /// A value of -1 means step4 has not yet recorded its first frame.
    /// </summary>
    public float currentStepStartTime=-1;

    public CameraControl camera_Main;
    /// <summary>
    /// Holds the player's tooltip preference from Start, so that OnDestroy can restore it after
    /// Update has forced tooltips off.
    /// </summary>
    private int prevToolTipSetting;

    public float levelStartTime = 0;


	NetworkInstanceId primaryBuilderInstanceID;
	NetworkInstanceId primaryFortInstanceID;

    public GameObject[] stars;
    public GameObject godRays;

    public NetworkInstanceId tempMessageSoldierID;
    public bool winnerwinner;
    public bool prizeClaimed;
    public string achievementID = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The server creates and spawns its own player object. Start sets it up as the enemy side.
        GameObject serverPlayer = (GameObject)Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0, 0, 0, 0));
        NetworkServer.Spawn(serverPlayer);

        // Faction 1 is the side that Update later turns into the wave AI. AI stays false here and
        // is switched on in Update and again in step6.
        serverPlayer.GetComponent<Spawner>().Networkfaction = 1;
        serverPlayer.GetComponent<Spawner>().AI = false;
        serverPlayer.GetComponent<Spawner>().Networkcredits = 2000;

        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips", 0);

		// Update reads AISpawner.setupComplete on every frame, so this assignment must happen
		// before the first Update. Unity runs Start before then.
		AISpawner = serverPlayer.GetComponent<Spawner>();
    }

    void showContinueButton()
    {
    }

    void hideContinueButton()
    {
    }



    // Update is called once per frame
	public float totalInvasionTime;
    void Update()
    {
        if (aiInitialized == false)
        {
            Spawner[] spawnerArray;
            spawnerArray = Object.FindObjectsOfType(typeof(Spawner)) as Spawner[];
            // The AI is set up only once exactly two spawners exist. With fewer or more, the
            // search runs again on the next frame.
            if (spawnerArray.Length == 2)
            {
                foreach (Spawner currentSpawner in spawnerArray)
                {
                    if (currentSpawner.faction == 1)
                    {
                        currentSpawner.AI = true;
                        currentSpawner.gameObject.AddComponent<EnemySpawnerEndlessWavesAI>();
                        // The flag is set only when one of the two spawners has faction 1. If
                        // neither does, the whole search repeats on the next frame.
                        aiInitialized = true;
                        // The wave AI is added switched off. step6 gives the AI its budget and
                        // then sets activeAI to true to start the waves.
                        currentSpawner.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = false;
                        currentSpawner.GetComponent<EnemySpawnerEndlessWavesAI>().allowCatapults = true;
                    }
                    else
                    {
                        currentSpawner.ignoreInitialCameraPosition = true;
                    }
                }
            }
        }

        // The search repeats every frame until a faction 0 spawner appears. If there are several,
        // the last one in the array is kept.
        if (playerSpawner == null)
        {
            Spawner[] spawnerArray;
            spawnerArray = Object.FindObjectsOfType(typeof(Spawner)) as Spawner[];
            foreach (Spawner tempSpawner in spawnerArray)
            {
                if (tempSpawner.faction == 0)
                {
                    playerSpawner = tempSpawner;
                }
            }
        }

        // A game counts as played only after 60 s in the level, and gameCounted makes sure it is counted
        // once.
        if (gameCounted == false && Time.timeSinceLevelLoad > 60)
        {
            gameCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            scenario_firstMinutePassed = true; // so a loss does not count it again
        }




        // Tooltips are forced off on every frame. The earlier setting is read into
        // prevToolTipSetting in Start and written back in OnDestroy.
        PlayerPrefs.SetInt("showToolTips", 0);

        // No scripted step and no defeat check runs until the AI spawner reports that its setup is
        // complete.
        if (AISpawner.setupComplete == true)
        {

            // During steps 0–3, every action button is pushed far off screen on each frame,
            // keeping its x. step6 brings them back to y 10, z 0. Only btn_Barrier is allowed to
            // be missing. Each other button must exist in the scene, because its Find result is
            // used without a null check.
            if (currentStep < 4)
            {
                string buttonName = "btn_Hurler";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_Defender";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_Builder";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_Catapult";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_Snowfort";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_Barrier";
                if (GameObject.Find(buttonName) != null)
                {
                    GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                }
                buttonName = "btn_Snowman";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_RequestMedic";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_RequestTransport";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_PiercingCold";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_FlashFreeze";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
                buttonName = "btn_EmergencyFieldPromotion";
                GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
            }

            // These are separate ifs, not else-ifs. A step that increments currentStep lets the
            // next step run in the same frame. For example, step6 sets it to 7, and step7 then
            // updates the timer text at once.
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
                
                                
                
            if (currentStep > 3)
            {

                // The check is guarded by currentStep > 3 because playerSpawner and its forts are
                // only set up by the earlier steps. It is evaluated on every frame once the fort
                // count reaches zero, so the rating and stars are rewritten each frame, from the
                // survival time taken on the first of them.
                if (playerSpawner.spawnedSnowForts.Count == 0 || winnerwinner == true)
                {
                    GameObject.Find("txt_Victory").GetComponent<Text>().text = "Victory will be ours!";
                    GameObject.Find("txt_Victory").GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);

                    // Zero means the time has not been captured yet. countdownStartTimer was last
                    // set in step6, so survival counts from when the waves began. For example,
                    // waves start at 100 s and the last fort falls at 820 s, giving 720 s.
                    if (totalInvasionTime == 0)
                    {
                        totalInvasionTime = Time.time - countdownStartTimer;
                    }

                    // A saved rating of 3 is never overwritten, and a saved 2 is not lowered to 1.
                    if (PlayerPrefs.GetInt("Campaign_Level9") != 3)
                    {
                        // Tracing 720 s: it is not above 900 but is above 600, so the saved rating
                        // becomes 2 unless a 3 is already stored. At 950 s it becomes 3. At 400 s
                        // it becomes 1, but only when no 2 is stored.
                        if (totalInvasionTime > 900)
                        {
                            PlayerPrefs.SetInt("Campaign_Level9", 3);
                        }
                        else if (totalInvasionTime > 600)
                        {
                            PlayerPrefs.SetInt("Campaign_Level9", 2);
                        }
                        else if (PlayerPrefs.GetInt("Campaign_Level9") != 2)
                        {
                            PlayerPrefs.SetInt("Campaign_Level9", 1);
                        }
                    }
					
                    // All three star frames are shown. The Image on each star's first child acts
                    // as its fill, switched on below for the stars that were earned.
                    stars[0].SetActive(true);
                    stars[1].SetActive(true);
                    stars[2].SetActive(true);

                    // The star display uses the same 900 s and 600 s thresholds as the saved rating.
                    if (totalInvasionTime > 900)
                    {
                        stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
                        stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
                        stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    }
                    else if (totalInvasionTime > 600)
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
    /// Runs for one frame only, since it always advances. It locks the camera, asks for soldier
    /// type 1 on the player's side, and moves each enemy fort 100 units further along x.
    /// </summary>
    public void step0()
    {
				pnl_CampaignDialogRed.SetActive(false);
				camera_Main.inputEnabled = false;
                playerSpawner.CallCmd_SpawnSoldier(1);
                foreach (SnowFort currentFort in AISpawner.spawnedSnowForts)
                {
            currentFort.NetworkcurrentPosition = new Vector3(currentFort.currentPosition.x + 100, currentFort.currentPosition.y, currentFort.currentPosition.z);
                }
				
                currentStep++;
    }

    /// <summary>
    /// Waits until the player has at least one soldier and treats soldier 0 as the builder. Steps 3
    /// to 7 cast soldier 0 again without checking the count, so this list must not be empty from
    /// then on.
    /// </summary>
    public void step1()
    {
        if (playerSpawner.spawnedSoldiers.Count > 0)
        {
            Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];
            primaryBuilderInstanceID = primaryBuilder.netId;


            // The AI's audio is muted during the scripted intro. step6 raises it to 0.5 when the
            // waves start.
            AISpawner.GetComponent<AudioSource>().volume = 0.0F;

            foreach (SnowFort currentSnowFort in playerSpawner.spawnedSnowForts)
            {
                // Each player fort is raised to level 3 with every block placed, built and at full
                // health, and every slot is active. Credits are reset inside the loop, so with no
                // forts they are not reset at all.
                playerSpawner.Networkcredits = 2000;
                currentSnowFort.Networklevel = 3;
                foreach (SnowBlock currentBlock in currentSnowFort.blocks)
                {
                    currentBlock.Networkactive = true;
                    currentBlock.Networkplaced = true;
                    currentBlock.Networkbuilt = true;
                    currentBlock.Networkhealth = currentBlock.maxHealth;
                }
                currentSnowFort.updateFortToLevel();
                foreach (SnowFortSlot currentSlot in currentSnowFort.slots)
                {
                    currentSlot.Networkactive = true;
                }
            }
            // This requires the player to have at least one fort. Of that first fort's slots, only
            // slot 1 is opened.
            SnowFort playerFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
            playerFort.slots[1].Networkclosed = false;
            camera_Main.movetoXPosition(primaryBuilder.currentPosition.x + 6, Time.time, 0);

            currentStep++;
        }
    }

    /// <summary>
    /// Repeats every frame until the builder walks past x = -60. Until then, the player's credits
    /// are held at 2500 and the first enemy fort is pinned at x = 100. The crossing shows the first
    /// dialog line and advances.
    /// </summary>
    public void step2()
    {
        if (playerSpawner.spawnedSoldiers.Count > 0)
        {
            playerSpawner.Networkcredits = 2500;
            SnowFort enemyFort = (SnowFort)AISpawner.spawnedSnowForts[0];
            enemyFort.NetworkcurrentPosition = new Vector3(100, enemyFort.currentPosition.y, enemyFort.currentPosition.z);


            Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];

            if (primaryBuilder.currentPosition.x > -60)
            {
                camera_Main.movetoXPosition(primaryBuilder.currentPosition.x + 6, Time.time, 0);
                txt_CampaignDialogRed.text = "Sir! We've been cut off from reinforcements and there's a large force closing on us!";
                pnl_CampaignDialogRed.SetActive(true);
                currentStep++;
            }
        }
    }

    /// <summary>
    /// Does not advance by itself; it waits for continueCampaign. Each frame it pins the AI spawner
    /// 8 units beyond the camera's maxX, keeps the dialog 4 units above the builder, and blocks the
    /// builder once it passes x = -25.
    /// </summary>
    public void step3()
    {
        AISpawner.NetworkcurrentPosition = new Vector3(camera_Main.maxX + 8, AISpawner.currentPosition.y, AISpawner.currentPosition.z);
        Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];

        pnl_CampaignDialogRed.transform.localPosition = new Vector3(
                                                          primaryBuilder.currentPosition.x,
                                                          primaryBuilder.currentPosition.y + 4,
                                                          primaryBuilder.currentPosition.z
                                                      );

        if (primaryBuilder.currentPosition.x > -25)
        {
            primaryBuilder.Networkblocked = true;
        }

    }

    public void step4()
    {
        Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(
                                                          primaryBuilder.currentPosition.x,
                                                          primaryBuilder.currentPosition.y + 4,
                                                          primaryBuilder.currentPosition.z
                                                      );

        if (primaryBuilder.currentPosition.x > -25)
        {
            primaryBuilder.Networkblocked = true;
        }

        // Records the first frame of step4 only, by using the -1 sentinel.
        if (currentStepStartTime < 0)
        {
            currentStepStartTime = Time.time;
        }
        txt_CampaignDialogRed.text = "We only have access to 8 soldiers.  There's no way to win this battle, but we can make hold them off for as long as possible.";

    }

    public void step5()
    {
        Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(
                                                          primaryBuilder.currentPosition.x,
                                                          primaryBuilder.currentPosition.y + 4,
                                                          primaryBuilder.currentPosition.z
                                                      );

        // countdownStartTimer starts at -1, so this records the first frame of step5. step6
        // overwrites it, so it does not affect the rating.
        if (countdownStartTimer <= 0)
        {
            countdownStartTimer = Time.time;
        }
        txt_CampaignDialogRed.text = "Make them pay for each step!";
    }

    /// <summary>
    /// Runs for one frame only. It widens the camera limit to 30, hides the dialog, gives camera
    /// control back, restores the buttons, sets the AI's economy, and starts the waves.
    /// </summary>
    public void step6()
    {
        camera_Main.maxX = 30;

        Soldier primaryBuilder = (Soldier)playerSpawner.spawnedSoldiers[0];
        pnl_CampaignDialogRed.transform.localPosition = new Vector3(
                                                          primaryBuilder.currentPosition.x,
                                                          primaryBuilder.currentPosition.y + 4,
                                                          primaryBuilder.currentPosition.z
                                                      );


        if (countdownStartTimer <= 0)
        {
            countdownStartTimer = Time.time;
        }

        pnl_CampaignDialogRed.SetActive(false);
        camera_Main.inputEnabled = true;

        AISpawner.AI = true;
        // The AI stays off while its budget is set below. It is switched on only after credits,
        // income, energy regen and soldier cap are in place.
        AISpawner.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = false;


        string buttonName = "btn_Hurler";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_Defender";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_Builder";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_Catapult";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_Snowfort";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_Barrier";
        if (GameObject.Find(buttonName) != null)
        {
            GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x,10, 0);
        }
        buttonName = "btn_Snowman";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_RequestMedic";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_RequestTransport";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_PiercingCold";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_FlashFreeze";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);
        buttonName = "btn_EmergencyFieldPromotion";
        GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10, 0);

        AISpawner.Networkcredits = 5000;
        AISpawner.baseIncome = 100;
        AISpawner.baseEnergyRegen = 50;
        AISpawner.baseMaxSoldiers = 10;


        AISpawner.gameObject.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = true;
        // This unconditional write makes the survival time used for the rating start on this
        // frame, replacing any earlier value.
        countdownStartTimer = Time.time;
        AISpawner.GetComponent<AudioSource>().volume = 0.5F;
        currentStep++;
    }

    public void step7()
    {
        // Counts down from nine. For example, with soldiersSummoned at 8 the text reads "1 soldier
        // remaining.", and at 9 it reads "0 soldiers remaining."
        txt_Timer.text = (9 - soldiersSummoned) + " soldier" + ((9 - soldiersSummoned) != 1 ? "s" : "") + " remaining.";


        // From nine summoned onward, the four buttons Hurler, Defender, Builder and Catapult are
        // moved off screen on every frame. The other buttons stay where step6 put them.
        if (soldiersSummoned > 8)
        {

            string buttonName = "btn_Hurler";
            GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
            buttonName = "btn_Defender";
            GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
            buttonName = "btn_Builder";
            GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
            buttonName = "btn_Catapult";
            GameObject.Find(buttonName).transform.position = new Vector3(GameObject.Find(buttonName).transform.position.x, 10000, -10000);
        }


    }

    /// <summary>
    /// Steps 8 to 16 do nothing. step7 never advances currentStep, so they are reached only through
    /// continueCampaign.
    /// </summary>
    public void step8()
    {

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



    /// <summary>
    /// This is the only way out of steps 3, 4, 5 and 7. It does not check which step is current, so
    /// calling it in any other step moves one step ahead.
    /// </summary>
    public void continueCampaign()
    {
        currentStep++;
    }

	public float secureStartTime=-1;
    /// <summary>
    /// A value of -1 means no countdown has started. step5 tests for a value of zero or below, and
    /// step6 sets it when the waves start.
    /// </summary>
    public float countdownStartTimer = -1;
    public float tempMessageStartTime = -1;
    public UnityEngine.UI.Text txt_Timer;

    /// <summary>
    /// Hides the dialog panel whenever a win is logged, and counts the win the first time only.
    /// </summary>
    public override void logSinglePlayerWin()
    {
        pnl_CampaignDialogRed.SetActive(false);


        // winCounted makes sure the win is counted only once, even if this method is called again.
        if (winCounted == false)
        {
            winCounted = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
        }

    }
    /// <summary>
    /// On hover, shows the leave-game label and turns its icon to 180 degrees. MainMenuOut turns it
    /// back to 90 degrees and hides the label again.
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

    /// <summary>
    /// Stops both client and host, then shuts down and restarts the network transport before
    /// loading the Main scene. This leaves the transport ready for a new session.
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
    /// Restores the tooltip preference saved in Start, undoing the per-frame override in Update.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }

    void UNetVersion()
    {

    }

    /// <summary>
    /// Adds no state of its own to the network stream. Both serialize overrides pass straight
    /// through to the base class.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
		base.OnDeserialize(reader, initialState);
    }

}
