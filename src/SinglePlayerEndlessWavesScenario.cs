/*
 * Runs a single-player survival scenario in which the player holds out against enemy waves for as
 * long as possible. Start spawns a faction-1 enemy Spawner on the server. For the first minute,
 * Update shows a countdown, configures both spawners once they exist and moves the enemy's forts
 * away; at 60 seconds it activates the attached wave AI. startTimeTick from Start is the clock for
 * the countdown, the game count and the survival timer. Only a loss ends the match here, through
 * logSinglePlayerLoss, which the menu handler also calls.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SinglePlayerEndlessWavesScenario : SinglePlayerScenario
{
    /// <summary>
    /// enemySetUp, gameCounted and loss are one-way latches; loss is set only from the leaderboard
    /// callback in logSinglePlayerLoss.
    /// </summary>
    private bool enemySetUp, gameCounted, loss;
    public float startTimeTick;//We use this instead of Time.time, because time.time doesn't sync across the network unless the scene loads after GameManager.
    private bool AIStarted;
    private bool positionsSet;
    private Text txt_Warning;
    private Text txt_Timer;
    /// <summary>
    /// Whole seconds survived, refreshed every 30 frames until gameOver; it is both the displayed
    /// time and the leaderboard score.
    /// </summary>
    private float survivalTime;
    private bool gameOver;


    // Use this for initialization
    void Start()
    {

        startTimeTick = Time.time;

        // Both texts are cached because Update writes them every frame or every 30 frames; if
        // either object is missing, the lookup throws here.
        txt_Warning = GameObject.Find("txt_Warning").GetComponent<Text>();
        txt_Timer = GameObject.Find("txt_Timer").GetComponent<Text>();

        //Spawn the player.
        GameObject player = GameObject.Instantiate(currentNetworkManager.playerPrefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
        NetworkServer.Spawn(player);
        player.GetComponent<Spawner>().Networkfaction = 1;

        player.GetComponent<Spawner>().AI = false;

        // The enemy starts with 2000 credits and AI off; Update attaches the wave AI but keeps it
        // inactive until 60 seconds.
        player.GetComponent<Spawner>().Networkcredits = 2000;
        player.GetComponent<Spawner>().baseMaxSoldiers = 100;
        player.GetComponent<Spawner>().baseEnergyRegen = 3.0f;

        startTime = System.DateTime.Now;
    }

    // Update is called once per frame
    void Update()
    {
        // Everything in this branch runs only during the first minute, before AIStarted latches;
        // after that, each frame only clears the warning.
        if (!AIStarted)
        {
            // The message steps by elapsed time at 5, 15, 30, 45, 51 and 70 seconds, so 40 s shows
            // the 15-seconds-to-go line; the last band only lasts until 60 s, when AIStarted ends
            // this branch.
            if (Time.time - startTimeTick < 5.0f)
            {
                txt_Warning.text = "Scouts are reporting \nenemy forces\nabout a minute out!";
            }
            else if (Time.time - startTimeTick < 15.0f)
            {
                txt_Warning.text = "They're getting closer.\nFortify!";
            }
            else if (Time.time - startTimeTick < 30.0f)
            {
                txt_Warning.text = "About 30 seconds left.";
            }
            else if (Time.time - startTimeTick < 45.0f)
            {
                txt_Warning.text = "15 seconds to go!\nPrepare!";
            }
            else if (Time.time - startTimeTick < 51.0f)
            {
                txt_Warning.text = "10 seconds! Dig in!";
            }
            else if (Time.time - startTimeTick < 70.0f)
            {
                txt_Warning.text = "They'e here!";
            }
            //Check to see if Spawners exist. If they do and the scenario hasn't been initiated, do it.
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];


            //Spawn an AI.
            if (!enemySetUp)
            {
                // Runs on the first frame both spawners exist; enemySetUp latches once the
                // faction-1 spawner gets its AI component, which is switched off straight away so
                // the enemy waits out the countdown.
                if (spawners.Length == 2)
                {
                    CameraControl cam = FindObjectOfType<CameraControl>();
                    foreach (Spawner sp in spawners)
                    {
                        if (sp.faction == 1)
                        {
                            sp.AI = true;
                            sp.gameObject.AddComponent<EnemySpawnerEndlessWavesAI>();
                            enemySetUp = true;
                            sp.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = false;
                        }
                        else
                        {
                            //Give the player some room to work with the building too.
                            sp.Networkcredits = 6250;
                            // Here it is the player, not the enemy, who gets the economy override,
                            // with 6250 credits, and the camera is limited to x between -20 and
                            // 20.
                            sp.economyOverride = true;

                            //Make it easier to fortify the fort at the middle got a a couple minutes into the scenario, post AI funding.
                            cam.minX = -20;
                            cam.maxX = 20;
                        }
                    }
                }
            }

            if (!positionsSet && spawners.Length == 2)
            {
                foreach (Spawner sp in spawners)
                {
                    // Any forts the enemy lists are moved to x = -10000; positionsSet latches on
                    // the first, but the loop still moves the rest of that list.
                    if (sp.faction == 1 && sp.spawnedSnowForts.Count > 0)
                    {
                        foreach (SnowFort sf in sp.spawnedSnowForts)
                        {
                            sf.NetworkcurrentPosition = new Vector3(-10000, sf.currentPosition.y, sf.currentPosition.z); //We do not do this locally because it will not be synced properly.
                            positionsSet = true;
                        }
                    }
                }
            }

            // At 60 seconds the wave AI is switched on and AIStarted latches, which also ends the
            // countdown branch on later frames.
            if (Time.time - startTimeTick > 60.0f && !AIStarted && spawners.Length == 2)
            {
                foreach (Spawner sp in spawners)
                {
                    if (sp.faction == 1)
                    {
                        sp.GetComponent<EnemySpawnerEndlessWavesAI>().activeAI = true;
                        AIStarted = true;
                    }
                }
            }
        }
        else
        {
            txt_Warning.text = "";
        }
        if (!gameCounted)
        {
            // A game is counted once a minute has passed, or by logSinglePlayerLoss if the match
            // ends before that.
            if (Time.time - startTimeTick > 60.0f)
            {
                gameCounted = true;

                //Count games
                PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
            }
        }



        // Each kill achievement is checked every frame; its sent flag is set in the callback
        // whatever success reports.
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
            survivalTime = Mathf.RoundToInt(Time.time - startTimeTick);
            txt_Timer.text = Mathf.RoundToInt(Time.time - startTimeTick) + " seconds";

            // A higher time is better here. A missing key reads as 0, so the first refresh stores
            // a time, and later refreshes raise it while the current run is longer: a stored 120
            // with 130.2 elapsed stores 130.
            if (PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer") < (Time.time - startTimeTick))
            {
                PlayerPrefs.SetInt("WideOpen_EndlessWavesTimer", Mathf.RoundToInt(Time.time - startTimeTick));
            }
        }


        // Every 200 frames, a level time past 600 or 1200 seconds reports the matching progress at
        // 100; these checks use timeSinceLevelLoad rather than startTimeTick and repeat on every
        // later check.
        if(Time.frameCount % 200 == 0 && !gameOver)
        {
            if (Time.timeSinceLevelLoad > 600)//10 minutes
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
                    // handle success or failure
                });
            }

            if (Time.timeSinceLevelLoad > 1200)//20 minutes
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
                    // handle success or failure
                });
            }
        }
    }

    /// <summary>
    /// Scores the run from elapsed wall-clock minutes, the player's snowmen and forts, and the kill
    /// ratio. For example, 15 minutes runs only i = 15, giving timeScore 2 and result 2, while 16
    /// minutes gives timeScore 0 at i = 15 and result 0.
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




        // Only the faction-0 spawner is read, and the +1 terms in the final formula keep the ratio
        // defined when there are no kills.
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

        return score;

    }

    /// <summary>
    /// Adds this run's enemy kills to the stored total straight away, but the result flags, the
    /// game count and the end text are applied only when the leaderboard report calls back.
    /// </summary>
    public override void logSinglePlayerLoss()
    {

        //Update Death Counts.
        if (!loss)
        {
            PlayerPrefs.SetInt("enemySoldiersKilled", PlayerPrefs.GetInt("enemySoldiersKilled") + enemySoldiersKilled);

            //Record the time.
            Social.ReportScore(Mathf.RoundToInt(survivalTime), leaderBoard, (bool success) =>
            {
                loss = true;
                gameOver = true;

                //Count games, unless the first minute has counted this one.
                if (!gameCounted)
                {
                    gameCounted = true;
                    PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
                }

                GameObject txt_Victory = GameObject.Find("txt_Victory");
                txt_Victory.GetComponent<Text>().text = "Blue Victory";
                txt_Victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);

                Text txt_TT = GameObject.Find("txt_TT").GetComponent<Text>();
                txt_TT.text = "You held your ground for\n" + survivalTime + " seconds";
            });
        }
    }

    /// <summary>
    /// Hover handlers for the leave button: entering shows its label and turns its image to 180
    /// degrees, and leaving hides it and turns it back to 90.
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
    /// Leaving through the menu logs a loss, then shuts down the client, host and transport and
    /// reinitialises the transport before the Main scene loads.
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
