/*
 * Runs a single-player scenario in which the local player attacks a prebuilt enemy fort and is
 * timed until it falls. Start spawns a second, faction-1 Spawner on the server. Update then polls
 * every frame for both spawners and walks through one-shot stages, each latched by a boolean:
 * enemy base and troop setup, fort hardening and soldier stationing, a camera sweep, and an
 * 8-second game count with a truck attack. startTimeTick, captured in Start, is the clock every
 * stage measures against. The win and loss overrides end the match once, guarded by resultLogged,
 * and the menu button leaves through the loss handler.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SinglePlayerCrushTheFortScenario : SinglePlayerScenario
{
    /// <summary>
    /// enemySetUp, gameCounted and resultLogged are one-way latches: each starts false, is set true
    /// once, and from then on stops its block from running again.
    /// </summary>
    private bool enemySetUp, gameCounted, resultLogged;
    public float startTimeTick;//We use this instead of Time.time, because time.time doesn't sync across the network unless the scene loads after GameManager.
    private bool AIStarted;
    private bool positionsSet;
    private Text txt_Warning;
    private Text txt_Timer;
    /// <summary>
    /// Whole seconds elapsed since startTimeTick, refreshed every 30 frames and frozen once
    /// gameOver is set; the win text and the leaderboard score both read it.
    /// </summary>
    private float survivalTime;
    /// <summary>
    /// Set by either result handler so the timer display stops updating.
    /// </summary>
    private bool gameOver;


    // Use this for initialization
    void Start()
    {
        startTimeTick = Time.time;

        // Cached here because Update rewrites the timer text every 30 frames; the scene needs an
        // object named txt_Timer with a Text component, or this lookup throws.
        txt_Timer = GameObject.Find("txt_Timer").GetComponent<Text>();

        //Spawn the enemy player.
        GameObject player = GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
        // Spawned on the server before its Spawner is configured; faction 1 marks it as the enemy,
        // which is how Update tells the two spawners apart.
        NetworkServer.Spawn(player);
        player.GetComponent<Spawner>().Networkfaction = 1;
        player.GetComponent<Spawner>().AI = false;//The AI is switched on once setup is complete.
        player.GetComponent<Spawner>().Networkcredits = 3000;
        player.GetComponent<Spawner>().baseMaxSoldiers = 100;
        player.GetComponent<Spawner>().baseEnergyRegen = 3.0f;

        // startTime is inherited and is what calculateScore subtracts from DateTime.Now, kept
        // separately from the Time.time-based startTimeTick.
        startTime = System.DateTime.Now;
        Camera.main.transform.position = new Vector3(-10, Camera.main.transform.position.y, Camera.main.transform.position.z);//Point our gaze towards the map.
    }

    // Update is called once per frame
    void Update()
    {
        //Check to see if Spawners exist. If they do and the scenario hasn't been initiated, do it.
        Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

        //Spawn an AI.
        if (!enemySetUp)
        {
            // Setup waits until both spawners exist and the first one reports setupComplete. enemySetUp
            // then keeps it from running a second time.
            if (spawners.Length == 2 && spawners[0].setupComplete)
            {
                CameraControl cam = FindObjectOfType<CameraControl>();
                foreach (Spawner sp in spawners)
                {
                    if (sp.faction == 1)
                    {
                        //SetupJunk
                        placeFort1(sp);
                        placeSnowmen(sp);
                        sp.Networkcredits = 20000;

                        //Setup troopies.
                        sp.spawnSoldier(2);
                        // Nine soldiers are requested in the order 2, 0, 0, 0, 2, 0, 0, 0, 3; the
                        // stationing step below reads spawnedSoldiers by index 0 to 7.
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(2);
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(0);
                        sp.spawnSoldier(3);

                        // The AI flag and AI component are applied only here, and enemySetUp
                        // latches so this setup never repeats even though Update keeps finding the
                        // same spawners.
                        sp.AI = true;
                        sp.gameObject.AddComponent<EnemySpawnerCrushTheFortAI>();
                        enemySetUp = true;

                        //Set the instance to use the economy override.
                        sp.economyOverride = true;
                    }
                    else
                    {
                        //player
                        //Give the player 3k
                        sp.Networkcredits = 3000;
                        // The player's spawner gets 3000 credits and the normal economy, while the
                        // enemy above runs with the economy override.
                        sp.economyOverride = false;
                    }
                }
            }
        }


        // Waits until the enemy lists exactly two forts; positionsSet is set inside the fort loop,
        // so this whole block runs a single time.
        if (!positionsSet && spawners.Length == 2)
        {
            foreach (Spawner sp in spawners)
            {
                if (sp.faction == 1 && sp.spawnedSnowForts.Count == 2)
                {
                    foreach (SnowFort sf in sp.spawnedSnowForts)
                    {

                        //Set Position and health.
                        sp.Networkcredits = 20000;//We need some money to build this base up.
                        // x and z are kept and only the height moves to -0.5, written through the
                        // networked position.
                        sf.NetworkcurrentPosition = new Vector3(sf.currentPosition.x, -0.5f, sf.currentPosition.z);
                        positionsSet = true;
                        sf.Networklevel = (int)Level.ice;

                        // Every block is made active, placed, built and at full health before
                        // updateFortToLevel runs, so the fort starts finished at the ice level
                        // rather than under construction.
                        foreach (SnowBlock block in sf.blocks)
                        {
                            block.Networkactive = true;
                            block.Networkplaced = true;
                            block.Networkbuilt = true;
                            block.Networkhealth = block.maxHealth;
                        }

                        sf.updateFortToLevel();

                        foreach (SnowFortSlot slot in sf.slots)
                        {
                            slot.Networkactive = true;
                            slot.Networkclosed = false;
                        }
                    }

                    Soldier soldier;
                    SnowFort fort;
                    SnowFortSlot slot2;

                    //Station Soldiers
                    soldier = (Soldier)sp.spawnedSoldiers[0];
                    fort = (SnowFort)sp.spawnedSnowForts[1];
                    slot2 = fort.slots[0];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 1, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[1];
                    fort = (SnowFort)sp.spawnedSnowForts[1];
                    slot2 = fort.slots[1];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 2, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[2];
                    fort = (SnowFort)sp.spawnedSnowForts[1];
                    slot2 = fort.slots[2];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 2, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[3];
                    fort = (SnowFort)sp.spawnedSnowForts[1];
                    slot2 = fort.slots[3];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 2, 1, soldier.currentPosition.y);




                    soldier = (Soldier)sp.spawnedSoldiers[4];
                    fort = (SnowFort)sp.spawnedSnowForts[0];
                    slot2 = fort.slots[0];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 1.5f, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[5];
                    fort = (SnowFort)sp.spawnedSnowForts[0];
                    slot2 = fort.slots[0];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 1.5f, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[6];
                    fort = (SnowFort)sp.spawnedSnowForts[0];
                    slot2 = fort.slots[2];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 1.5f, 1, soldier.currentPosition.y);

                    soldier = (Soldier)sp.spawnedSoldiers[7];
                    fort = (SnowFort)sp.spawnedSnowForts[0];
                    slot2 = fort.slots[3];
                    soldier.transform.position = new Vector3(slot2.transform.position.x + 1.5f, 1, soldier.currentPosition.y);

                    //Force camera to that spot. Hopefully this gives us some breathing room.
                    Camera.main.GetComponent<CameraControl>().movetoXPosition(Camera.main.GetComponent<CameraControl>().maxX, Time.time, 0);

                    // Set here and cleared by the 8-second block further down.
                    GameObject.Find("txt_Warning").GetComponent<Text>().text = "Crush that fort!";
                }
            }
        }

        // After 60 seconds with both spawners present, AIStarted latches true once the faction-1
        // spawner is found, so this loop stops running.
        if (Time.time - startTimeTick > 60.0f && !AIStarted && spawners.Length == 2)
        {
            foreach (Spawner sp in spawners)
            {
                if (sp.faction == 1)
                {
                    AIStarted = true;
                }
            }
        }

        //Screen Animation.
        if (!gameCounted)
        {


            //Now that we've given the player some time to react, let's run the camera back to the other side.
            if (Camera.main.GetComponent<CameraControl>().transform.position.x > 20 && Time.time - startTimeTick > 4)
            {
                // Fires on any frame after 4 seconds where the camera is right of x = 20, until
                // gameCounted turns true at the 8-second mark or on an earlier result.
                Camera.main.GetComponent<CameraControl>().movetoXPosition(Camera.main.GetComponent<CameraControl>().minX, Time.time, 0);
            }

        }

        if (!gameCounted)
        {
            // Runs once at 8 seconds: the enemy gets a type-3 soldier and its credits reset to
            // 3000, the warning clears, and the game is counted; gameCounted is set even when
            // fewer than two spawners exist, in which case the attack is skipped for good.
            if (Time.time - startTimeTick > 8.0f)
            {
                //Top up the enemy's credits.
                if (spawners.Length == 2)
                {
                    foreach (Spawner sp in spawners)
                    {
                        if (sp.faction == 1)
                        {
                            //Spawn an enemy truck across the field to attack the fort!
                            sp.spawnSoldier(3);


                            sp.Networkcredits = 3000;
                        }

                        GameObject.Find("txt_Warning").GetComponent<Text>().text = "";
                    }
                }



                gameCounted = true;

                //Count games
                PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            }
        }



        // Each kill threshold is checked every frame; its sent flag is set in the completion
        // callback whatever success reports, and the 100-kill report does not depend on the
        // 50-kill one.
        if (!meatGrinder1AchievementSent && enemySoldiersKilled >= 50)
        {
            Social.ReportProgress(achievementID_meatGrinder1, 100.0f, (bool success) => {
                // handle success or failure
                meatGrinder1AchievementSent = true;
            });
        }
        if (!meatGrinder2AchievementSent && enemySoldiersKilled >= 100)
        {
            Social.ReportProgress(achievementID_meatGrinder2, 100.0f, (bool success) => {
                // handle success or failure
                meatGrinder2AchievementSent = true;
            });
        }


        //Update Timer.
        if (Time.frameCount % 30 == 0 && !gameOver)
        {
            // At 30 frames per second this refreshes about once a second; for example, 12.6 s
            // since startTimeTick is stored and shown as 13.
            survivalTime = Mathf.RoundToInt(Time.time - startTimeTick);
            txt_Timer.text = Mathf.RoundToInt(Time.time - startTimeTick) + " seconds";
        }

    }

    /// <summary>
    /// Creates the enemy fort at x 24, z -10, hands it to the spawner as the current selection in
    /// placing mode, then placeFort(true) commits it; the spawn and networked positions differ only
    /// in height (0.0 versus 0.5).
    /// </summary>
    void placeFort1(Spawner sp)
    {
        GameObject newObject = GameObject.Instantiate(sp.fortPrefab, new Vector3(24.0f, 0.0f, -10f), new Quaternion(0, 0, 0, 0));
        SnowFort snowFortScript = newObject.GetComponent<SnowFort>();
        snowFortScript.Networkfaction = sp.faction;
        sp.currentSelection = newObject;
        sp.placing = true;
        snowFortScript.NetworkcurrentPosition = new Vector3(24.0f, 0.5f, -10f);

        sp.placeFort(true);
    }

    /// <summary>
    /// Places four enemy snowmen at x 32, 36, 40 and 19 using the same select-then-commit sequence
    /// as placeFort1, with each placeSnowman(true) committing the object selected just before it.
    /// The first three take their networked height from the spawner's own y, and the last uses a
    /// fixed -0.40.
    /// </summary>
    void placeSnowmen(Spawner sp)
    {
        GameObject newObject = GameObject.Instantiate(sp.snowmanPrefab, new Vector3(32.0f, -0.5f, -10f), new Quaternion(0, 0, 0, 0));
        Snowman snowManScript = newObject.GetComponent<Snowman>();
        snowManScript.Networkfaction = sp.faction;
        sp.currentSelection = newObject;
        sp.placing = true;
        snowManScript.NetworkcurrentPosition = new Vector3(32.0f, sp.transform.position.y, -10f);
        sp.placeSnowman(true);

        newObject = GameObject.Instantiate(sp.snowmanPrefab, new Vector3(36.0f, -0.5f, -10f), new Quaternion(0, 0, 0, 0));
        snowManScript = newObject.GetComponent<Snowman>();
        snowManScript.Networkfaction = sp.faction;
        sp.currentSelection = newObject;
        sp.placing = true;
        snowManScript.NetworkcurrentPosition = new Vector3(36.0f, sp.transform.position.y, -10f);
        sp.placeSnowman(true);

        newObject = GameObject.Instantiate(sp.snowmanPrefab, new Vector3(40.0f, -0.5f, -10f), new Quaternion(0, 0, 0, 0));
        snowManScript = newObject.GetComponent<Snowman>();
        snowManScript.Networkfaction = sp.faction;
        sp.currentSelection = newObject;
        sp.placing = true;
        snowManScript.NetworkcurrentPosition = new Vector3(40.0f, sp.transform.position.y, -10f);
        sp.placeSnowman(true);

        newObject = GameObject.Instantiate(sp.snowmanPrefab, new Vector3(19.0f, -0.5f, -10f), new Quaternion(0, 0, 0, 0));
        snowManScript = newObject.GetComponent<Snowman>();
        snowManScript.Networkfaction = sp.faction;
        sp.currentSelection = newObject;
        sp.placing = true;
        snowManScript.NetworkcurrentPosition = new Vector3(19.0f, -0.40f, -10f);
        sp.placeSnowman(true);
    }

    /// <summary>
    /// Derives a score from elapsed wall-clock minutes, the player's remaining snowmen and forts,
    /// and the ratio of kills to losses.
    /// </summary>
    public float calculateScore()
    {

        float score = 0.0f;
        TimeSpan span = DateTime.Now.Subtract(startTime);

        //How long the player took to win.
        int minutes = (int)span.TotalMinutes;
        //Remaining credits
        int credits = 0;
        //Credits, thousands
        int thousands = 0;
        //Number of Snowmen and forts
        int snowmenAndForts = 0;
        //Snowment and forts, thousands
        int snowmenAndFortsScore = 0;


        //our "timeScore"
        int timeScore = 1;
        int result = 0;

        // At 15 minutes or less, the loop runs from 15 down to minutes, raising timeScore at each
        // multiple of 3 and summing it: 12 minutes gives timeScore 2, 2, 2, 3 and result 9. Above
        // 15 it runs upward and lowers timeScore: 20 minutes gives 0, 0, 0, -1, -1 and result -2.
        if (minutes > 15)
        {
            for (int i = 15; i < minutes; i++)
            {
                if (i % 3 == 0)
                {
                    timeScore--;
                }

                result += timeScore;
            }
        }
        else
        {
            for (int i = 15; i >= minutes; i--)
            {
                if (i % 3 == 0)
                {
                    timeScore++;
                }

                result += timeScore;
            }
        }




        // Only the faction-0 spawner, the player, is read; if none is found, the credits and the
        // structure count stay 0.
        Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner sp in spawners)
        {
            if (sp.faction == 0)
            {
                credits = sp.credits;
                snowmenAndForts = sp.spawnedSnowForts.Count + sp.spawnedSnowmen.Count;
            }
        }

        //How many snowmen, forts the player has.
        snowmenAndFortsScore = snowmenAndForts * 2;
        //Remaining credits, by thousand.
        thousands = Mathf.RoundToInt(credits / 1000);
        //Our Score.
        score = (result + snowmenAndFortsScore) * ((enemySoldiersKilled + 1f) / (soldiersKilled + enemySoldiersKilled + 1f));

        // The +1 terms keep the divisor at least 1, so with no kills at all the ratio is 1. For
        // example, result 9 plus three forts or snowmen gives 15, and 9 enemy kills against 10
        // losses give 15 * 10/20 = 7.5.
        return score;

    }

    /// <summary>
    /// Ends the match as a loss only once: adds this match's enemy kills to the stored running
    /// total, stops the timer, counts the game if the 8-second mark has not, and shows the result
    /// texts.
    /// </summary>
    public override void logSinglePlayerLoss()
    {

        //Update Death Counts.
        if (!resultLogged)
        {
            PlayerPrefs.SetInt("enemySoldiersKilled", PlayerPrefs.GetInt("enemySoldiersKilled") + enemySoldiersKilled);

            resultLogged = true;
            gameOver = true;

            //Count games, unless the 8 second mark has counted this one.
            if (!gameCounted)
            {
                gameCounted = true;
                PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            }

            GameObject txt_Victory = GameObject.Find("txt_Victory");
            txt_Victory.GetComponent<Text>().text = "Blue Victory";
            txt_Victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);

            Text txt_TT = GameObject.Find("txt_TT").GetComponent<Text>();
            txt_TT.text = "Wow... You, uh. Lost.";
        }
    }

    /// <summary>
    /// Win counterpart of the loss handler, with the same resultLogged guard, plus a best-time
    /// record and a leaderboard score.
    /// </summary>
    public override void logSinglePlayerWin()
    {
        //Update Death Counts.
        if (!resultLogged)
        {
            PlayerPrefs.SetInt("enemySoldiersKilled", PlayerPrefs.GetInt("enemySoldiersKilled") + enemySoldiersKilled);
            resultLogged = true;
            gameOver = true;

            //Count games, unless the 8 second mark has counted this one.
            if (!gameCounted)
            {
                gameCounted = true;
                PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            }

            GameObject txt_Victory = GameObject.Find("txt_Victory");
            txt_Victory.GetComponent<Text>().text = "Red Victory!";
            txt_Victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);

            Text txt_TT = GameObject.Find("txt_TT").GetComponent<Text>();
            txt_TT.text = "You crushed their fort in " + survivalTime + " seconds!";

            // A lower time is better: the stored value is replaced when missing or larger than the
            // elapsed time, so a stored 95 with 80.4 elapsed stores 80.
            if (!PlayerPrefs.HasKey("WideOpen_CrushTheFortTimer") || PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer") > (Time.time - startTimeTick))
            {
                PlayerPrefs.SetInt("WideOpen_CrushTheFortTimer", Mathf.RoundToInt(Time.time - startTimeTick));
            }

            // Reports the whole-second survivalTime from the last timer refresh, which can trail
            // the exact elapsed time stored above by up to 30 frames; the callback rewrites the
            // text whatever success reports.
            Social.ReportScore(Mathf.RoundToInt(survivalTime), leaderBoard, (bool success) =>
            {
                txt_TT.text = "You crushed their fort in " + survivalTime + " seconds!!!";

            });
        }
    }

    /// <summary>
    /// Hover handlers for the leave button: entering shows its label and turns its image to 180
    /// degrees, and leaving hides the label and turns it back to 90.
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
    /// Leaving through the menu is logged as a loss first, which does nothing if a result was
    /// already logged; then the client, host and transport are shut down and the transport
    /// reinitialised before the Main scene loads.
    /// </summary>
    public void MainMenu()
    {
        logSinglePlayerLoss();
        currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }
}
