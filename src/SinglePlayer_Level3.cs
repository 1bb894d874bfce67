/*
 * Runs a scripted single-player tutorial level on top of the networking layer. Start spawns a
 * second player object to act as the enemy side. Update, every frame, finds both spawners, pins
 * both sides' credits, keeps most command buttons off screen, and steps a tutorial state machine
 * held in currentStep. A step moves on in one of three ways: it advances itself in the same frame,
 * it waits for continueTutorial from the Continue button, or it waits for a game condition such as
 * the path marker pointing up or the builder passing a set x. From step 11 on, Update also checks
 * each frame whether to finish the enemy off or tear down the player's forts. PlayerPrefs holds
 * the tooltip setting, the game and win counters and the completion flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;


/// <summary>
/// Derives from SinglePlayerScenario, which supplies currentNetworkManager and
/// scenario_firstMinutePassed used here; logSinglePlayerWin overrides a base method.
/// </summary>
public class SinglePlayer_Level3 : SinglePlayerScenario
{
    /// <summary>
    /// Passed to Social.ReportProgress both by the fort check in Update and by logSinglePlayerWin,
    /// always with progress 100.
    /// </summary>
    public string achievementID = "";
    /// <summary>
    /// Set once the faction 1 spawner has been given its EnemySpawnerAI, which stops the spawner
    /// search in Update.
    /// </summary>
    bool AISet;
    /// <summary>
    /// Spawner of the object created in Start; no tutorial step runs until its setupComplete is
    /// true.
    /// </summary>
    public Spawner AISpawner;
    
    /// <summary>
    /// Found in Update as the faction 0 spawner; its first spawned soldier is the builder the
    /// tutorial follows.
    /// </summary>
    public Spawner playerSpawner;
    /// <summary>
    /// These two flags keep each PlayerPrefs counter from being bumped more than once per level
    /// instance.
    /// </summary>
    bool gameCounterIncremented = false;
    bool gameWinCounterIncremented = false;


    public RectTransform pnl_Tutorial;
    public Text txt_Tutorial;
    public Button btn_Continue;
    public GameObject exclamationMark;
    /// <summary>
    /// Tutorial position from 0 to 20, moved by continueTutorial, by Update's own increments, or
    /// set directly to 15 and 16.
    /// </summary>
    public int currentStep;
    public Button btn_PathController;
    public CameraControl camera_Main;

    /// <summary>
    /// The tooltip preference as it stood before Update began forcing it to 0.
    /// </summary>
    int prevToolTipSetting;



    void Start()
    {

        // Builds the enemy side from the same prefab the network manager uses for players, then
        // spawns it on the server before its synced fields are set.
        GameObject AIplayer = Instantiate(currentNetworkManager.playerPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
        NetworkServer.Spawn(AIplayer);
        AIplayer.GetComponent<Spawner>().Networkfaction = 1;
        // AI stays false here; Update turns it on and adds EnemySpawnerAI once both spawners
        // exist.
        AIplayer.GetComponent<Spawner>().AI = false;
        AIplayer.GetComponent<Spawner>().Networkcredits = 2000;
        // Start runs before the first Update, so this reads the player's own setting before Update
        // starts writing 0 over it.
        prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
        AISpawner = AIplayer.GetComponent<Spawner>();

    }

    // Leaving the level, by any way, gives the player's tooltip setting back.
    void OnDestroy()
    {
        PlayerPrefs.SetInt("showToolTips", prevToolTipSetting);
    }
    void showContinueButton()
    {
        btn_Continue.transform.localPosition = new Vector3(btn_Continue.transform.localPosition.x, 20, 1);
    }
    void hideContinueButton()
    {
        // Moving the button far off screen hides it without deactivating it; showContinueButton
        // brings it back through its local position.
        btn_Continue.transform.position = new Vector3(btn_Continue.transform.position.x, 20000, 1);
    }
    // Update is called once per frame
    void Update()
    {


        // Waits until exactly two spawners exist, then marks the faction 1 one as the AI side.
        if (!AISet)
        {
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            if (spawners.Length == 2)
            {
                foreach (Spawner spawner in spawners)
                {
                    if (spawner.faction == 1)
                    {
                        spawner.AI = true;
                        spawner.gameObject.AddComponent<EnemySpawnerAI>();
                        AISet = true;


                        // The AI component is added inactive, and nothing in this class sets
                        // activeAI back to true.
                        spawner.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
                    }
                }
            }
        }

       

        // If several faction 0 spawners exist, the last one returned by the search is kept.
        if (playerSpawner == null)
        {
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            foreach (Spawner spawner in spawners)
            {
                if (spawner.faction == 0)
                {
                    playerSpawner = spawner;
                }
            }
        }
        // Time.timeSinceLevelLoad counts from this scene's load, so the game counter goes up once,
        // after 60 seconds of play.
        if (!gameCounterIncremented && Time.timeSinceLevelLoad > 60)
        {
            gameCounterIncremented = true;
            scenario_firstMinutePassed = true; // so a loss does not count it again
            PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
        }
        // Forced every frame so tooltips stay off for the whole tutorial; OnDestroy writes the
        // saved value back.
        PlayerPrefs.SetInt("showToolTips", 0);
        if (AISpawner.setupComplete)
        {
            

            // Until step 15, both spawners are muted, the builder walks with force 1.5 and is
            // blocked once its x is above -33, and the path button stays locked.
            if (currentStep < 15)
            {
                AISpawner.GetComponent<AudioSource>().volume = 0;
                playerSpawner.GetComponent<AudioSource>().volume = 0;



                if (playerSpawner.spawnedSoldiers.Count > 0)
                {
                    Soldier startingSoldier = (Soldier)playerSpawner.spawnedSoldiers[0];
                    startingSoldier.NetworkwalkForce = 1.5f;
                    if (startingSoldier.transform.position.x > -33)
                    {
                        startingSoldier.Networkblocked = true;
                    }

                }

                if (btn_PathController == null)
                {
                    btn_PathController = GameObject.Find("btn_PathControl0").GetComponent<Button>();
                }

                btn_PathController.interactable = false;
                string target = "btn_Hurler";
                // The build and ability buttons are moved off screen rather than disabled. The
                // presence of btn_Hurler gates the whole group, and only btn_Barrier is checked on
                // its own.
                if (GameObject.Find(target) != null)
                {
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_Defender";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_Builder";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_Catapult";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);

                    target = "btn_Snowfort";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_Snowman";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_Barrier";
                   if (GameObject.Find(target) != null)
                        {
                        GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    }
                    target = "btn_RequestMedic";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_RequestTransport";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_PiercingCold";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_FlashFreeze";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                    target = "btn_EmergencyFieldPromotion";
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                }
            }
            // Reset every frame, so neither side can build up credits beyond these amounts: enemy
            // 250, player 125.
            AISpawner.Networkcredits = 250;
            playerSpawner.Networkcredits = 125;
            
            // The step blocks are separate ifs in rising order, so a step that increments falls
            // into the next block in the same frame. For example, step 0 goes to 1, runs the step
            // 1 spawns, goes to 2 and sets the step 2 text, all in one frame.
            if (currentStep == 0)
            {
                camera_Main.minX = -30;
                playerSpawner.transform.position = new Vector3(-36, playerSpawner.transform.position.y, playerSpawner.transform.position.z);
                // On every enemy fort, slots 0 and 1 are left open and slots 2 and 3 are closed.
                foreach (SnowFort fort in AISpawner.spawnedSnowForts)
                {
                    fort.slots[0].Networkclosed = false;
                    fort.slots[1].Networkclosed = false;
                    fort.slots[2].Networkclosed = true;
                    fort.slots[3].Networkclosed = true;
                }

                SnowFort cFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                // Places a second enemy fort through the spawner's own placement path: the new
                // fort becomes currentSelection with placing set, then placeFort(true) is called.
                // Later steps read spawnedSnowForts[1] as this unmanned fort.
                GameObject fortObject = Instantiate(AISpawner.fortPrefab, new Vector3(0, 0, -10), new Quaternion(0, 0, 0, 0));
                SnowFort newFort = fortObject.GetComponent<SnowFort>();
                newFort.GetComponent<SnowFort>().Networkfaction = AISpawner.faction;
                AISpawner.currentSelection = fortObject;
                AISpawner.placing = true;
                newFort.NetworkcurrentPosition = new Vector3(0, AISpawner.transform.position.y, -10);
                AISpawner.placeFort(true);
                camera_Main.maxX = 25;
                currentStep++;
            }
            // Reapplied every frame through step 10, so any enemy fort in the list, including the
            // one placed in step 0, keeps the same slot layout.
            if (currentStep <= 10)
            {
                btn_PathController.interactable = false;
                foreach (SnowFort fort in AISpawner.spawnedSnowForts)
                {
                    fort.slots[0].Networkclosed = false;
                    fort.slots[1].Networkclosed = false;
                    fort.slots[2].Networkclosed = true;
                    fort.slots[3].Networkclosed = true;
                }
            }
            if (currentStep == 1)
            {
                AISpawner.transform.position = new Vector3(5, AISpawner.transform.position.y, AISpawner.transform.position.z);
                // Two enemy soldiers of type 0 and one player soldier of type 1; the player's one
                // is the soldier later read as spawnedSoldiers[0].
                AISpawner.CallCmd_SpawnSoldier(0);
                AISpawner.CallCmd_SpawnSoldier(0);
                playerSpawner.CallCmd_SpawnSoldier(1);
                currentStep++;
               
            }
            // Text steps like this one run again every frame and only move on when
            // continueTutorial is called.
            if (currentStep == 2)
            {
                
                pnl_Tutorial.gameObject.SetActive(true);
                txt_Tutorial.text = "One of our builders is stuck a short way behind enemy lines.";
                
                showContinueButton();
            }
            if (currentStep == 3)
            {
                camera_Main.movetoXPosition(-2, Time.time, 0);
                currentStep++;
            }

            if (currentStep == 4)
            {
                SnowFort cFort = (SnowFort)playerSpawner.spawnedSnowForts[0];
                cFort.hideInterface();
                txt_Tutorial.text = "Our scouts have reported two forts in our way. A manned one...";
                SnowFort aiFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                // The exclamation mark sits 3 units above the fort being pointed at; moving it to
                // 10000 on every axis hides it.
                exclamationMark.transform.position = new Vector3(aiFort.transform.position.x, aiFort.transform.position.y + 3, aiFort.transform.position.z);
                
                showContinueButton();
                // Moves the enemy spawner from x 5, set in step 1, to x 35.
                AISpawner.transform.position = new Vector3(35, AISpawner.transform.position.y, AISpawner.transform.position.z);
            }
            if (currentStep==5)
            {
                SnowFort aiFort = (SnowFort)AISpawner.spawnedSnowForts[1];
                camera_Main.movetoXPosition(aiFort.transform.position.x, Time.time, 0);
                currentStep++;
            }
            if (currentStep==6)
            {
                SnowFort aiFort = (SnowFort)AISpawner.spawnedSnowForts[1];
                exclamationMark.transform.position = new Vector3(aiFort.transform.position.x, aiFort.transform.position.y + 3, aiFort.transform.position.z);
                txt_Tutorial.text = "Our scouts have reported two forts in our way. A manned one... And this unmanned one.";
                showContinueButton();
            }
            if (currentStep == 7)
            {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                txt_Tutorial.text = "If we can get the builder to this unmanned one, the way is clear.";
                showContinueButton();
            }
            // This second step 7 block runs in the same frame as the one above and goes straight
            // to step 8, whose block then replaces the text.
            if (currentStep == 7)
            {
                camera_Main.movetoXPosition(-2, Time.time, 0);
                currentStep++;
            }
            if (currentStep == 8)
            {
                SnowFort aiFort = (SnowFort)AISpawner.spawnedSnowForts[0];
                exclamationMark.transform.position = new Vector3(aiFort.transform.position.x, aiFort.transform.position.y + 3, aiFort.transform.position.z);
                txt_Tutorial.text = "Unfortunately, those two hurlers will destroy our soldier if it gets into range.";
                showContinueButton();
            }
            if (currentStep == 9)
            {
                txt_Tutorial.text = "Fortunately, we can take a different route and get there safely.";
                showContinueButton();
            }
            if (currentStep == 10)
            {
                camera_Main.movetoXPosition(-27, Time.time, 0);
                currentStep++;
            }
            if (currentStep==11)
            {
                exclamationMark.transform.position = new Vector3(-26.63f, 0, 0);
                txt_Tutorial.text = "This is a path control point.";
                btn_PathController.interactable = false;
                exclamationMark.transform.position = new Vector3(-26.63f, .1f, 0);
                
                showContinueButton();
            }
            
            if (currentStep == 12)
            {
                camera_Main.movetoXPosition(-27, Time.time, 0);
                currentStep++;
            }
            if (currentStep == 13)
            {
                btn_PathController.interactable = false;
                txt_Tutorial.text = "This is a path control point. Clicking the control point determines what route your soldiers will take.";

                showContinueButton();

            }
            // Continue is hidden here, so the only way forward is to click the path control until
            // pathControlStartMarker0-0 reports Direction.UP. Steps 15 and 16 then run in that
            // same frame.
            if (currentStep == 14)
            {
                txt_Tutorial.text = "Click the control point so that the arrow points up the hill.";

                btn_PathController.interactable = true;
                hideContinueButton();

                GameObject marker = GameObject.Find("pathControlStartMarker0-0");
                if (marker != null)
                {
                    if (marker.GetComponent<PathControlBoundaryMarker>() != null &&
                   marker.GetComponent<PathControlBoundaryMarker>().currentDirection == PathControlBoundaryMarker.Direction.UP)
                    {

                        currentStep = 15;
                    }

                }
            }
            if (currentStep == 15)
            {
                pnl_Tutorial.gameObject.SetActive(false);
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                currentStep = 16;
            }
            // Waits until the builder's x passes -22, then reopens the panel. The text depends on
            // the builder's lane: any lane other than 0 gets the hopeful message.
            if (currentStep == 16)

            {

                Soldier builder = (Soldier)playerSpawner.spawnedSoldiers[0];
                if (builder.currentPosition.x > -22)
                {
                    pnl_Tutorial.gameObject.SetActive(true);
                    if (builder.currentLane != 0)
                    {
                        txt_Tutorial.text = "Looks like that builder will make it.  Let's speed things up, there's a rocket sled available. Send it and it'll quickly bring that builder forward.";
                    }
                    else
                    {
                        txt_Tutorial.text = "Looks like that builder isn't going to make it.  There's a chance though.  If we send a rocket sled, it might get that builder to the snowfort in time turn this around.";
                    }
                    showContinueButton();
                    string target = "btn_RequestTransport";
                    playerSpawner.NetworktransportReady = false;
                    // Every 30th frame the transport button swaps between y 10 and y 10000, so it
                    // blinks; at 60 frames per second that is one swap every half second. While it
                    // blinks, transportReady is held false and energy is held at 100.
                    if (Time.frameCount % 30 == 0)
                    {
                        if (GameObject.Find(target).transform.position.y == 10)
                            GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10000, -10000);
                        else
                            GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10, -100);
                    }
                    playerSpawner.NetworkcurrentEnergy = 100;
                }
            }
            // Continue from step 16 lands here: the button is put back on screen, the panel is
            // closed and the transport is made ready. Step 18 then waits for transportReady to
            // turn false.
            if (currentStep == 17)
            {
                string target = "btn_RequestTransport";

                GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10, -100);
                pnl_Tutorial.gameObject.SetActive(false);
                playerSpawner.NetworktransportReady = true;
                currentStep++;
            }
            if (currentStep == 18 && !playerSpawner.transportReady)
            {
                currentStep++;
            }
            // Holds transportReady false and waits for the next frame count divisible by 30, then
            // shows the button and moves to the final step 20.
            if (currentStep == 19)
            {
                string target = "btn_RequestTransport";
                playerSpawner.NetworktransportReady = false;
                if (Time.frameCount % 30 == 0)
                {
                    GameObject.Find(target).transform.position = new Vector3(GameObject.Find(target).transform.position.x, 10, -100);
                    currentStep++;
                }
            }
            if (currentStep == 20)
            {
                exclamationMark.transform.position = new Vector3(10000, 10000, 10000);
                pnl_Tutorial.gameObject.SetActive(false);
            }

            if (currentStep > 10)
            {
                // With at most one enemy fort left, the level is marked complete, the remaining
                // forts are destroyed, enemy soldiers have their health set to 0 and the
                // achievement is reported. This repeats on every frame the condition holds.
                if (AISpawner.spawnedSnowForts.Count <= 1)
                {
                    PlayerPrefs.SetInt("SP_Level3Completed", 1);
                    foreach (SnowFort fort in AISpawner.spawnedSnowForts)
                    {
                        fort.destroy();
                    }
                    foreach (Soldier soldier in AISpawner.spawnedSoldiers)
                    {
                        if(soldier!=null)
                         soldier.Networkhealth = 0;
                    }

                    Social.ReportProgress(achievementID, 100.0, (success) => { });
                }

                // Any player soldier count other than exactly one, including zero, destroys every
                // player fort.
                if (playerSpawner.spawnedSoldiers.Count != 1)
                {
                    foreach (SnowFort fort in playerSpawner.spawnedSnowForts)
                    {
                        fort.destroy();
                    }
                }
            }
        }

    }


    /// <summary>
    /// Called from the Continue button. It only adds one, so the steps that wait for it are those
    /// whose blocks in Update do not increment on their own.
    /// </summary>
    public void continueTutorial()
    {

        currentStep++;
    }
    /// <summary>
    /// Counts at most one win per level instance in PlayerPrefs, and reports the same achievement
    /// the fort check in Update may already have reported.
    /// </summary>
    public override void logSinglePlayerWin()
    {
        if (!gameWinCounterIncremented)
        {
            gameWinCounterIncremented = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
            Social.ReportProgress(achievementID, 100.0, (success) => { });
        }
    }
    public void MainMenuOver()
    {
        // Hover handler for btn_LeaveGame: shows its label while the pointer is over it, and
        // MainMenuOut hides it again.
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
        // The icon turns to 180 degrees here; MainMenuOut sets the other pose.
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 180);
    }
    public void MainMenuOut()
    {

        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, 90);
    }

    public void MainMenu()
    {
        // Stops the client, then the host, and restarts the low-level NetworkTransport before
        // loading the Main scene. Loading that scene destroys this level's objects, so OnDestroy
        // restores the tooltip setting.
        currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }
}
