/*
 * Runs a scripted tutorial level as a step machine driven by currentStep. Start spawns a second
 * networked spawner with faction 1 and 2000 credits. Update later gives that spawner an AI
 * component and records the faction 0 spawner as the player's. Once the enemy spawner reports
 * setup complete, each frame hides most action buttons during the early steps, jumps ahead when
 * enemy soldiers are gone, and calls the stepN method that matches currentStep. When the enemy has
 * no snow forts left, it saves and shows a star rating. The tooltip preference is forced to 0
 * while the level runs and restored in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

public class Campaign_Level1 : SinglePlayerScenario
{
    /// <summary>
    /// Set once the faction 1 spawner has received its EnemySpawnerAI, so Update adds that
    /// component only once.
    /// </summary>
    private bool AISet;
    private bool gameCounterIncremented;
    private bool gameWinCounterIncremented;
    public Spawner AISpawner;
    public Spawner playerSpawner;
    public RectTransform pnl_Tutorial;
    public Text txt_Tutorial;
    public Button btn_Continue;
    public GameObject pnl_CampaignDialogRed;
    public Text txt_CampaignDialogRed;
    public GameObject exclamationMark;
    /// <summary>
    /// Tutorial progress from 0 to 13; every value of 13 or more runs step13. It is advanced by the
    /// step methods, by the enemy-wiped shortcut in Update, or by continueCampaign.
    /// </summary>
    public int currentStep;
    public CameraControl camera_Main;
    /// <summary>
    /// Captured in Start before Update starts writing 0 to showToolTips, and written back in
    /// OnDestroy.
    /// </summary>
    private int prevToolTipSetting;
    public string achievementID = string.Empty;
    /// <summary>
    /// Update indexes elements 0 to 2 and reads an Image on child 0 of each, so at least three
    /// entries are needed.
    /// </summary>
    public GameObject[] stars;

    void Start()
    {
			// The player prefab becomes the enemy spawner. AI stays false here and is switched on
			// in Update once both spawners can be found. AISpawner is assigned here because Update
			// reads AISpawner.setupComplete on every frame.
			GameObject aiSpawnerObject = (GameObject)Instantiate(this.currentNetworkManager.playerPrefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
			NetworkServer.Spawn(aiSpawnerObject);
			aiSpawnerObject.GetComponent<Spawner>().Networkfaction= 1;
			aiSpawnerObject.GetComponent<Spawner>().AI=false;
			aiSpawnerObject.GetComponent<Spawner>().Networkcredits=2000;
			this.prevToolTipSetting = PlayerPrefs.GetInt("showToolTips");
			this.AISpawner = aiSpawnerObject.GetComponent<Spawner>();
    }

    void showContinueButton()
    {
    }

    void hideContinueButton()
    {
    }

    void Update()
    {
			if (!this.AISet)
			{
			// Waits for exactly two spawners, this one and the player's. With any other count
			// nothing happens and the search repeats on the next frame.
			Spawner[] spawners = UnityEngine.Object.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			if (spawners.Length == 2)
			{
			foreach (Spawner current in spawners)
			{
			if (current.faction == 1)
			{
			current.AI = true;
			// The AI component is added but activeAI is cleared. Enemy spawning in this level goes
			// through the CallCmd_SpawnSoldier calls in the step methods.
			current.gameObject.AddComponent<EnemySpawnerAI>();
			this.AISet = true;
			current.gameObject.GetComponent<EnemySpawnerAI>().activeAI = false;
			}
			else
			{
			current.ignoreInitialCameraPosition = true;
			}
			}
			}
			}
			// Repeats every frame until a spawner with faction 0 exists. If several exist, the
			// last one in the array is kept.
			if (this.playerSpawner == null)
			{
			Spawner[] spawners = UnityEngine.Object.FindObjectsOfType(typeof(Spawner)) as Spawner[];
			for (int j = 0; j < spawners.Length; j++)
			{
			Spawner spawner = spawners[j];
			if (spawner.faction == 0)
			{
			this.playerSpawner = spawner;
			}
			}
			}
			if (!this.gameCounterIncremented && Time.timeSinceLevelLoad > 60f)
			{
			this.gameCounterIncremented = true;
			PlayerPrefs.SetInt("SinglePlayerGameCount", PlayerPrefs.GetInt("SinglePlayerGameCount") + 1);
			scenario_firstMinutePassed = true; // so a loss does not count it again
			}
			// Written on every frame. The value saved in Start is put back in OnDestroy.
			PlayerPrefs.SetInt("showToolTips", 0);
			// Everything below waits until the enemy spawner reports setupComplete.
			if (this.AISpawner.setupComplete)
			{
			// Before step 4, each listed button is pushed to y 10000 and z -10000 on every frame.
			// Nothing here moves them back, except btn_Hurler, which step7 returns to y 10 and z
			// 0. btn_Barrier is the only button checked for null first.
			if (this.currentStep < 4)
			{
			string name = "btn_Hurler";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Defender";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Builder";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Catapult";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Snowfort";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Snowman";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_Barrier";
			if (GameObject.Find(name) != null)
			{
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			}
			name = "btn_RequestMedic";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_RequestTransport";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_PiercingCold";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_FlashFreeze";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			name = "btn_EmergencyFieldPromotion";
			GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10000f, -10000f);
			}
			// Shortcut: once past step 2 and before step 12, losing all enemy soldiers jumps
			// straight to step 12. For example, step 8 with the last enemy killed becomes 12, and
			// step12 runs later in this same frame.
			if (this.currentStep > 2 && this.currentStep < 12 && this.AISpawner.spawnedSoldiers.Count == 0)
			{
			this.currentStep = 12;
			}
			// These are separate ifs, not else-ifs, so a step that increments currentStep lets the
			// next step run in the same frame. For example, step0 sets 1 and step1 then runs at
			// once.
			if (this.currentStep == 0)
			{
			this.step0();
			}
			if (this.currentStep == 1)
			{
			this.step1();
			}
			if (this.currentStep == 2)
			{
			// Step 2 waits until the camera, which step1 pans to minX, is within 10 units of the
			// left edge, and until the player has at least one soldier.
			if (this.camera_Main.transform.position.x < this.camera_Main.minX + 10 && this.playerSpawner.spawnedSoldiers.Count > 0)
			{
			this.step2();
			}
			}
			if (this.currentStep == 3)
			{
			this.step3();
			}
			if (this.currentStep == 4)
			{
			this.step4();
			}
			if (this.currentStep == 5)
			{
			this.step5();
			}
			if (this.currentStep == 6)
			{
			this.step6();
			}
			if (this.currentStep == 7)
			{
			this.step7();
			}
			if (this.currentStep == 8)
			{
			this.step8();
			}
			if (this.currentStep == 9)
			{
			this.step9();
			}
			if (this.currentStep == 10)
			{
			this.step10();
			}
			if (this.currentStep == 11)
			{
			this.step11();
			}
			if (this.currentStep == 12)
			{
			this.step12();
			}
			if (this.currentStep >= 13)
			{
			this.step13();
			}
			// The level ends when the enemy has no snow forts left. The rating depends only on
			// soldiersSummoned: 3 or fewer gives 3 stars, 4 to 5 gives 2, and 6 or more gives 1.
			// The saved value is rewritten on every frame here unless it is already 3, and a saved 2
			// is not lowered to 1.
			if (this.AISpawner.spawnedSnowForts.Count == 0)
			{
			if (PlayerPrefs.GetInt("Campaign_Level1") != 3)
			{
			if (this.soldiersSummoned <= 3)
			{
			PlayerPrefs.SetInt("Campaign_Level1", 3);
			}
			else
			{
			if (this.soldiersSummoned <= 5)
			{
			PlayerPrefs.SetInt("Campaign_Level1", 2);
			}
			else if (PlayerPrefs.GetInt("Campaign_Level1") != 2)
			{
			PlayerPrefs.SetInt("Campaign_Level1", 1);
			}
			}
			}
			// The shown stars follow this run's soldiersSummoned (inherited from the base class),
			// whatever value is saved. For example, 4 summoned shows two filled stars. Each return
			// ends Update for the frame.
			this.stars[0].SetActive(true);
			this.stars[1].SetActive(true);
			this.stars[2].SetActive(true);
			if (this.soldiersSummoned <= 3)
			{
			this.stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
			this.stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
			this.stars[2].transform.GetChild(0).GetComponent<Image>().enabled = true;
			return;
			}
			if (this.soldiersSummoned <= 5)
			{
			this.stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
			this.stars[1].transform.GetChild(0).GetComponent<Image>().enabled = true;
			this.stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
			return;
			}
			this.stars[0].transform.GetChild(0).GetComponent<Image>().enabled = true;
			this.stars[1].transform.GetChild(0).GetComponent<Image>().enabled = false;
			this.stars[2].transform.GetChild(0).GetComponent<Image>().enabled = false;
			}
			}
    }

    public void step0()
    {
        // Needs at least one player snow fort. The fort is placed 50 units left of the player
        // spawner's x, camera input is turned off, and one spawn with argument 1 is requested.
        SnowFort snowFort = (SnowFort)this.playerSpawner.spawnedSnowForts[0];
        snowFort.NetworkcurrentPosition = new Vector3(this.playerSpawner.transform.position.x - 50f, this.playerSpawner.transform.position.y, this.playerSpawner.transform.position.z);
        this.pnl_CampaignDialogRed.SetActive(false);
        this.camera_Main.inputEnabled = false;
        this.playerSpawner.CallCmd_SpawnSoldier(1);
        this.currentStep = 1;
    }

    public void step1()
    {
        // The first player soldier gets fixed stats. The enemy spawner is muted and asked for two
        // soldiers, and slots 0 to 3 of every enemy fort are opened, so each fort needs at least
        // four slots.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        soldier.NetworkwalkForce = 1.2f;
        soldier.Networklevel = 4;
        soldier.NetworkthrowingPower = 1.33f;
        soldier.NetworkmaxHealth = 4;
        this.AISpawner.GetComponent<AudioSource>().volume = 0f;
        this.AISpawner.CallCmd_SpawnSoldier(0);
        this.AISpawner.CallCmd_SpawnSoldier(1);
        this.currentStep = 2;
        foreach (SnowFort current in this.AISpawner.spawnedSnowForts)
        {
            current.slots[0].Networkclosed = false;
            current.slots[1].Networkclosed = false;
            current.slots[2].Networkclosed = false;
            current.slots[3].Networkclosed = false;
        }
        this.camera_Main.movetoXPosition(this.camera_Main.minX, Time.time, 0f);
    }

    public void step2()
    {
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        // Shows the dialog once the first soldier passes x -25. Runs every frame until then.
        if (soldier.currentPosition.x > -25f)
        {
            this.pnl_CampaignDialogRed.SetActive(true);
            this.currentStep++;
        }
    }

    public void step3()
    {
        // Keeps the dialog 4 units above the soldier and stops the soldier past x -10. This step
        // never changes currentStep, so it waits for continueCampaign or the shortcut in Update.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4f, soldier.currentPosition.z);
        if (soldier.currentPosition.x > -10f)
        {
            soldier.Networkblocked = true;
        }
    }

    public void step4()
    {
        // Runs for a single frame: it swaps the red dialog for the tutorial panel, pans the camera
        // to maxX, and moves on to step 5 straight away.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4f, soldier.currentPosition.z);
        if (soldier.currentPosition.x > -10f)
        {
            soldier.Networkblocked = true;
        }
        this.pnl_CampaignDialogRed.SetActive(false);
        this.pnl_Tutorial.gameObject.SetActive(true);
        this.txt_Tutorial.text = "It's located just past this small outpost. And it looks like the enemy hasn't found it yet!";
        this.camera_Main.movetoXPosition(this.camera_Main.maxX, Time.time, 0f);
        this.currentStep++;
    }

    public void step5()
    {
        // Only holds the soldier past x -10 while waiting for continueCampaign.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        if (soldier.currentPosition.x > -10f)
        {
            soldier.Networkblocked = true;
        }
    }

    public void step6()
    {
        // Runs for a single frame: it restores the red dialog, hides the tutorial panel, centres
        // the camera on the soldier, and advances.
        this.pnl_CampaignDialogRed.SetActive(true);
        this.pnl_Tutorial.gameObject.SetActive(false);
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        if (soldier.currentPosition.x > -10f)
        {
            soldier.Networkblocked = true;
        }
        this.camera_Main.movetoXPosition(soldier.currentPosition.x, Time.time, 0f);
        this.currentStep++;
    }

    public void step7()
    {
        // Repeats every frame with the Continue button hidden until the player has more than one
        // soldier. Then the enemy gets one more soldier, camera input returns, and the step
        // advances.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4f, soldier.currentPosition.z);
        soldier.Networkblocked = true;
        this.txt_CampaignDialogRed.text = "Let's summon some soldiers to take care of that fort!\nSummon some hurlers to make short work of this outpost.";
        string name = "btn_Hurler";
        GameObject.Find(name).transform.position = new Vector3(GameObject.Find(name).transform.position.x, 10f, 0f);
        this.btn_Continue.gameObject.SetActive(false);
        if (this.playerSpawner.spawnedSoldiers.Count > 1)
        {
            this.AISpawner.CallCmd_SpawnSoldier(0);
            this.camera_Main.inputEnabled = true;
            this.currentStep++;
        }
    }

    public void step8()
    {
        // Starting at -100 means that, with no qualifying soldier ahead, the unblock threshold is
        // -110.
        float foremostX = -100f;
        // The first soldier is healed to full on every frame. Every non-Builder soldier is set to
        // experience 21 on every frame. GetType().ToString() gives the bare class name only for
        // types outside a namespace.
        Soldier soldier = (Soldier)this.playerSpawner.spawnedSoldiers[0];
        soldier.Networkhealth = soldier.maxHealth;
        foreach (Soldier soldier2 in this.playerSpawner.spawnedSoldiers)
        {
            if (soldier2.GetType().ToString() != "Builder")
            {
                soldier2.Networkexperience = 21;
                if (soldier2.currentPosition.x > foremostX)
                {
                    foremostX = soldier2.currentPosition.x;
                }
            }
        }
        // The first soldier moves only while it is more than 10 units behind the foremost counted
        // soldier, or once no enemy soldiers remain. For example, with the foremost at x 30, a
        // soldier at 15 is freed (15 < 20) and one at 25 is held. If the first soldier is itself
        // counted, it can only be freed by another soldier further ahead.
        if (soldier.currentPosition.x < foremostX - 10f || this.AISpawner.spawnedSoldiers.Count == 0)
        {
            soldier.Networkblocked = false;
        }
        else
        {
            soldier.Networkblocked = true;
        }
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(soldier.currentPosition.x, soldier.currentPosition.y + 4f, soldier.currentPosition.z);
        this.txt_CampaignDialogRed.text = "These are some of our elite soldiers and come ready for a promotion which is indicated by the bars above their heads.";
        this.btn_Continue.gameObject.SetActive(true);
    }

    public void step9()
    {
        // The cast throws InvalidCastException unless the first player soldier is a Builder.
        Builder builder = (Builder)this.playerSpawner.spawnedSoldiers[0];
        builder.Networkhealth = builder.maxHealth;
        float foremostX = -100f;
        foreach (Soldier soldier in this.playerSpawner.spawnedSoldiers)
        {
            // Only Hurlers count toward the escort position here. Experience is set only while a
            // Hurler is at level 1 or below, so promoted Hurlers keep their own value.
            if (soldier.GetType().ToString() == "Hurler")
            {
                Hurler hurler = (Hurler)soldier;
                if (hurler.level <= 1)
                {
                    hurler.Networkexperience = 21;
                }
                if (hurler.currentPosition.x > foremostX)
                {
                    foremostX = hurler.currentPosition.x;
                }
            }
        }
        if (builder.currentPosition.x < foremostX - 10f || this.AISpawner.spawnedSoldiers.Count == 0)
        {
            builder.Networkblocked = false;
        }
        else
        {
            builder.Networkblocked = true;
        }
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4f, builder.currentPosition.z);
        this.pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(35f, 20f);
        this.txt_CampaignDialogRed.text = "Promotions fully heal the soldier and gives additional abilities.\nThe hurler's upgrades are increased health, longer range or multiple snowballs.";
        this.btn_Continue.gameObject.SetActive(true);
    }

    public void step10()
    {
        // Runs for a single frame and hands over to step11 within the same frame.
        this.pnl_CampaignDialogRed.SetActive(false);
        this.currentStep++;
    }

    public void step11()
    {
        Builder builder = (Builder)this.playerSpawner.spawnedSoldiers[0];
        builder.Networkhealth = builder.maxHealth;
        float foremostX = -100f;
        foreach (Soldier soldier in this.playerSpawner.spawnedSoldiers)
        {
            if (soldier.GetType().ToString() == "Hurler")
            {
                Hurler hurler = (Hurler)soldier;
                if (hurler.level <= 1)
                {
                    hurler.Networkexperience = 21;
                }
                if (hurler.currentPosition.x > foremostX)
                {
                    foremostX = hurler.currentPosition.x;
                }
            }
        }
        this.pnl_CampaignDialogRed.GetComponent<RectTransform>().sizeDelta = new Vector2(29f, 21f);
        // The warning appears only when the builder is the player's last soldier and enemy
        // soldiers remain. Inside that case, losing every enemy fort advances the step.
        if (this.playerSpawner.spawnedSoldiers.Count == 1 && this.AISpawner.spawnedSoldiers.Count != 0)
        {
            this.txt_CampaignDialogRed.text = "Uh-oh... Looks like we'll need another Hurler to break through thier defenses!";
            this.pnl_CampaignDialogRed.SetActive(true);
            this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4f, builder.currentPosition.z);
            this.btn_Continue.gameObject.SetActive(false);
            if (this.AISpawner.spawnedSnowForts.Count == 0)
            {
                this.currentStep++;
            }
        }
        else
        {
            this.pnl_CampaignDialogRed.SetActive(false);
        }
        // Unlike steps 8 and 9, the enemy count plays no part here. With no Hurlers, foremostX
        // stays -100, so the builder is held unless it is below x -110.
        if (builder.currentPosition.x < foremostX - 10f)
        {
            builder.Networkblocked = false;
        }
        else
        {
            builder.Networkblocked = true;
        }
        // This branch and the fort branch above need opposite enemy soldier counts, so one call
        // advances at most one step.
        if (this.AISpawner.spawnedSoldiers.Count == 0)
        {
            this.currentStep++;
        }
    }

    public void step12()
    {
        // Shown on every frame until continueCampaign moves past 12.
        Builder builder = (Builder)this.playerSpawner.spawnedSoldiers[0];
        this.pnl_CampaignDialogRed.SetActive(true);
        this.pnl_CampaignDialogRed.transform.localPosition = new Vector3(builder.currentPosition.x, builder.currentPosition.y + 4f, builder.currentPosition.z);
        this.txt_CampaignDialogRed.text = "Excellent!\nI'll help them take that fort now. We can use this as a forward base.";
        this.btn_Continue.gameObject.SetActive(true);
    }

    public void step13()
    {
        this.pnl_CampaignDialogRed.SetActive(false);
    }

    /// <summary>
    /// Unbounded increment. It skips any wait condition of the current step, for example the camera
    /// check at step 2. Values above 13 keep running step13.
    /// </summary>
    public void continueCampaign()
    {
        this.currentStep++;
    }

		public override void logSinglePlayerWin()
    {
        this.pnl_CampaignDialogRed.SetActive(false);
        // The guard limits the SinglePlayerGameWins increment to once per level instance, even if
        // this override is called repeatedly.
        if (!this.gameWinCounterIncremented)
        {
            this.gameWinCounterIncremented = true;
            PlayerPrefs.SetInt("SinglePlayerGameWins", PlayerPrefs.GetInt("SinglePlayerGameWins") + 1);
        }
    }

    public void MainMenuOver()
    {
        // Hover pair with MainMenuOut: shows the leave label and turns the arrow image to 180
        // degrees. MainMenuOut hides the label and turns it back to 90.
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = true;
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f, 0f, 180f);
    }

    public void MainMenuOut()
    {
        GameObject.Find("btn_LeaveGame").GetComponentInChildren<Text>().enabled = false;
        GameObject.Find("btn_LeaveGame").transform.Find("Image").GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
    }

    public void MainMenu()
    {
        // Stops the client and host and restarts NetworkTransport before loading the "Main" scene.
        this.currentNetworkManager.StopClient();
        currentNetworkManager.StopHost();
        NetworkTransport.Shutdown();
        NetworkTransport.Init();
        Application.LoadLevel("Main");
    }

    void OnDestroy()
    {
        // Undoes the showToolTips value of 0 that Update writes on every frame.
        PlayerPrefs.SetInt("showToolTips", this.prevToolTipSetting);
    }

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // This class adds no synced state. result stays false, so the return value equals the base
        // class's result.
        bool result = default(bool);
        bool result2 = base.OnSerialize(writer, forceAll);
        return (result | result2);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
}
