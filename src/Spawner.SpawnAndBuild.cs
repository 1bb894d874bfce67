/*
 * Keeps a networked player's economy and construction in step between server and clients: it
 * derives energy cap, energy regeneration, soldier cap and income from the built snowmen and
 * forts, and draws the energy bars. Each action follows the same path: a local method makes a
 * preview or gathers values, a [Command] checks credits, readiness or faction on the server and
 * spawns the object, and a [ClientRpc] adds it to every client's spawnedSoldiers,
 * spawnedSnowForts, spawnedSnowmen or spawnedBarriers list. Those lists feed back into the
 * calculate methods, so the caps and income only count objects whose register RPC has arrived.
 * Detonation, upgrades, promotions and transport requests run on the server and change credits and
 * energy there.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


/// <summary>
/// Spawner Class responsible for Building, Invasion, Progression, and Energy.
/// </summary>
public partial class Spawner : NetworkBehaviour {

    //UPDATE ENERGY BAR (HUD)
    public void updateEnergyBars()
    {
        // The cap is recomputed on every HUD refresh, so building or losing a snowman changes the
        // bar without a separate update call.
        NetworkmaxEnergy = calculateMaxEnergy();

        // The HUD objects are looked up by name once and cached; a later call repeats the lookup
        // only for references that are still null, such as before the HUD exists.
        if (EnergyBar == null)
        {
            EnergyBar = GameObject.Find("HUDEnergyBar");
        }
        if (EnergyBarCurrent == null)
        {
            EnergyBarCurrent = GameObject.Find("CurrentEnergy");
        }
        if (EnergyBarProjected == null)
        {
            EnergyBarProjected = GameObject.Find("ProjectedEnergy");
        }
        if (EnergyBarWarning == null)
        {
            EnergyBarWarning = GameObject.Find("NotEnoughEnergyWarning");
        }
        if (EnergyBarCurrentCost == null)
        {
            EnergyBarCurrentCost = GameObject.Find("EnergyCost");
        }

        // Only EnergyBar is checked here, so the other five objects must exist whenever it does.
        // Every bar width is twice its energy value and 10 high; for example maxEnergy 120 gives a
        // 240-wide frame.
        if (EnergyBar != null && EnergyBar.GetComponent<RectTransform>() != null)
        {
            EnergyBar.GetComponent<RectTransform>().sizeDelta = new Vector2(maxEnergy * 2, 10);
            EnergyBarCurrent.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergy * 2, 10);
            EnergyBarProjected.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergy * 2, 10);
            // A negative cost has no cost marker to show, so the marker is pushed to z -10000 and
            // the warning is hidden.
            if (currentEnergyCost < 0)
            {
                EnergyBarWarning.GetComponent<Text>().enabled = false;
                EnergyBarCurrentCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentEnergyCost * 2,0);
                EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, -10000);
            } else if (currentEnergy * 2 - currentEnergyCost * 2 < 0)
            {
                EnergyBarWarning.GetComponent<Text>().enabled = true;
                EnergyBarProjected.GetComponent<RectTransform>().sizeDelta = new Vector2(currentEnergyCost * 2, 10);
                EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, -10000);

            } else
            {
                // Affordable case: the cost marker is anchored where energy would end after
                // paying; energy 50 and cost 20 put it at x = 100 - 40 = 60.
                EnergyBarWarning.GetComponent<Text>().enabled = false;
                EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition = new Vector3(EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.x, EnergyBarCurrentCost.GetComponent<RectTransform>().localPosition.y, 0);
                EnergyBarCurrentCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentEnergy * 2 - currentEnergyCost * 2, 0);


                Image[] costChildren = EnergyBarCurrentCost.GetComponentsInChildren<Image> ();
                foreach (Image costImage in costChildren)
                {
                    if (currentEnergyCost > currentEnergy)
                    {
                        costImage.color = new Color(0, 0, 0, 1);
                    } else
                    {
                        costImage.color = new Color(135, 255, 255, 255);
                    }
                }   
            }

        }

        //Equipped Item Energy Bars
        if (btn_EquippedItem0 != null && ItemEnergyBarGOs[0] != null) {
            // Each item bar fills as a percentage of its frame's width: a frame 80 wide with 25
            // charge gives a fill 80 / 100 * 25 = 20 wide.
            float maxWidth = ItemEnergyBarGOs[0].GetComponent<RectTransform>().sizeDelta.x;
            ItemEnergyBarCurrentGOs [0].GetComponent<RectTransform> ().sizeDelta = new Vector2 (maxWidth / 100 * ItemEnergyBarCharges [0], 10);
        }
        if (btn_EquippedItem1 != null && ItemEnergyBarGOs[1] != null) {
            float maxWidth = ItemEnergyBarGOs[1].GetComponent<RectTransform>().sizeDelta.x;
            ItemEnergyBarCurrentGOs [1].GetComponent<RectTransform> ().sizeDelta = new Vector2 (maxWidth / 100 * ItemEnergyBarCharges [1], 10);
        }
    }


    //CALCULATE THE MAXIMUM ENERGY YOU CAN POSSESS
    public float calculateMaxEnergy()
    {

        // Each built snowman adds 10 plus snowmanLevel, minus a penalty that rises by one after
        // indexes 0, 2, 4 and so on, up to 8.
        float maxEnergyCalc = baseEnergy;
        float maxEnergyAdd = 10f;

        // snowmanLevel stays -1 until calculateEnergyRegen resolves it from the relics, and in
        // that case no bonus is added.
        if (snowmanLevel > -1)
        {
            maxEnergyAdd += snowmanLevel;
        }

        float subtractCount = 0;
        // The penalty also rises for snowmen that are not built yet, so list order matters. With
        // snowmanLevel 0 and three built snowmen the additions are 10, 9 and 9, giving baseEnergy
        // + 28.
        for (int i = 0; i < spawnedSnowmen.Count; i++)
        {
            Snowman current = (Snowman)spawnedSnowmen[i];
            if (current.built)
            {
                maxEnergyCalc += (maxEnergyAdd - subtractCount);
            }
            if (i % 2 == 0 && subtractCount < 8)
            { //decrements every other snowman
                subtractCount+=1;
            }
        }

        // The 10% bonus is applied last, so it scales the base and the snowman totals together.
        if (snowmanSacrifice != null)
        {
            maxEnergyCalc *= 1.1f;
        }

        return maxEnergyCalc;
    }

    //CALC ENERGY REGEN
    public float calculateEnergyRegen()
    {
        // The relic lookup runs only while snowmanLevel is -1, and its result is kept for later
        // calls and for calculateMaxEnergy. The first "6" or "600" in the comma list decides the
        // level, and with neither it stays 0.
        if (snowmanLevel == -1) {
            snowmanLevel = 0;//default
            string[] items = activeRelics.Split (new char[]{ ',' });
            foreach (string item in items) {
                if (item == "6") {
                    snowmanLevel = 1f;
                    break;
                }
                if (item == "600") {
                    snowmanLevel = 2f;
                    break;
                }
            }
        }


        float energyCalc = baseEnergyRegen;
        float subtractCount = 0;
        float AddPerSnowman = 1;

        // Every sacrificed snowman raises the amount each built snowman gives, so the total must
        // be known before the second loop adds anything.
        foreach (Snowman s in spawnedSnowmen)
        {
            //have to determine AddPerSnowman beforehand.
            if (s.sacrificed)
            {
                AddPerSnowman += .175f*snowmanLevel;
            }
        }


        // The penalty grows by 0.15 for each snowman, built or not, while it is below 0.8, so it
        // stops at 0.9. With no sacrifices, three built snowmen add 1 + 0.85 + 0.7 = 2.55.
        foreach (Snowman s in spawnedSnowmen)
        {
            if (s.built)
            {
                energyCalc += (AddPerSnowman - subtractCount);
            }
            if (subtractCount < .8f)
            {
                subtractCount += 0.15f;
            }
        }

        // The result is 2 * energyCalc + 5; a regen of 2.55 becomes 10.1.
        if (snowmanSacrifice != null)
        {
            energyCalc += (energyCalc + 5);//double regen, add 5/s.
        }

        return energyCalc;
    }


    //CALCULATE MAX SOLDIERS YOUR ARMY CAN SUPPORT
    public int calculateMaxSoldiers()
    {
        // Each built fort supports level + 1 soldiers; forts at level 1 and 2 add 5 to the base.
        int armyCalc = baseMaxSoldiers;
        foreach(SnowFort s in spawnedSnowForts){
            if (s.built)
            {
                armyCalc += s.level+1;
            }
        }

        return armyCalc;
    }

    //CALCULATE INCOME
    public int calculateIncome()
    {
        int incomeCalc = baseIncome;

        int subtractCount = 0;
        // Each built fort adds level * 5, minus a penalty that rises by one per built fort up to
        // 4. Two level-1 forts add 5 + 4 = 9.
        foreach (SnowFort s in spawnedSnowForts)
        {
            if (s.built)
            {
                incomeCalc += (s.level*5) - subtractCount;
                if (subtractCount < 4)
                { //decrements once every other snowfort
                    subtractCount ++;
                }
                // AI spawners get a flat 5 extra for every built fort and, below, for every built
                // snowman.
                if (AI)
                {
                    incomeCalc += 5;
                }
            }
        }

        int subtractCountMan = 0;
        // Built snowmen add 15, 13, 11 and so on; the penalty rises by 2 while below 13, so it
        // stops at 14 and later snowmen add 1 each. Three built snowmen add 39.
        foreach (Snowman s in spawnedSnowmen)
        {
            if (s.built)
            {
                incomeCalc += (15) - subtractCountMan;
                if (subtractCountMan < 13)
                {
                    subtractCountMan += 2;
                }
                if (AI)
                {
                    incomeCalc += 5;
                }
            }
        }

        return incomeCalc;
    }


    //SOLDIER OPERATIONS
    [Command]
    public void Cmd_SpawnSoldier(int soldierType){

        // The Command body runs on the server, and spawnSoldier checks isServer again, so calling
        // it from a client does nothing.
        if(isServer){
            spawnSoldier(soldierType);
        }
    }
    /// <summary>
    /// Soldier types 0 to 3 are hurler, builder, defender and catapult; any other value never
    /// passes a readiness check, so nothing spawns.
    /// </summary>
    public void spawnSoldier(int soldierType)
    {
        
        bool allowSpawn = false;

        if (isServer)
        {
            //Cooldown/Readyness Checks
            if (soldierType == 0 && hurlerReady)
            {
                allowSpawn = true;
            }
            if (soldierType == 1 && builderReady)
            {
                allowSpawn = true;
            }
            if (soldierType == 2 && defenderReady)
            {
                allowSpawn = true;
            }
            if (soldierType == 3 && catapultReady)
            {
                allowSpawn = true;
            }

            
            Debug.Log("spawnSoldier ---------------" + soldierType);
            //Max Soldier Check
            if (spawnedSoldiers.Count >= calculateMaxSoldiers())
            {
                allowSpawn = false;
            }

            if (allowSpawn)
            {
                // The soldier and its snowball must be network-spawned before their netIds exist
                // and before RPCs can reach them on clients, so the position, faction and snowball
                // are set only after NetworkServer.Spawn.
                GameObject newSoldier = Instantiate(soldiers[soldierType], transform.position, transform.rotation);
                // Both the global cooldown and the per-type cooldown timestamps are set, and the
                // per-type cost is taken from credits on the server.
                cooldown_Global = Time.time;
                NetworkServer.Spawn(newSoldier);
                newSoldier.GetComponent<Soldier>().NetworkcurrentPosition = currentPosition;
                
                //server
                if (soldierType == 0)
                {
                    newSoldier.GetComponent<Hurler>().CallRpc_SetFaction(faction);
                    cooldown_Hurler = Time.time;
                    Networkcredits = credits - hurlerCost;
                }
                if (soldierType == 1)
                {
                    newSoldier.GetComponent<Builder>().CallRpc_SetFaction(faction);
                    cooldown_Builder = Time.time;
                    Networkcredits = credits - builderCost;
                }
                if (soldierType == 2)
                {
                    newSoldier.GetComponent<Defender>().CallRpc_SetFaction(faction);
                    cooldown_Defender = Time.time;
                    Networkcredits = credits - defenderCost;
                }
                if (soldierType == 3)
                {
                    newSoldier.GetComponent<Catapult>().CallRpc_SetFaction(faction);
                    cooldown_Catapult = Time.time;
                    Networkcredits = credits - catapultCost;
                }


                //Attach Snowballs
                if (soldierType == 0 || soldierType == 2)
                { //send Snowball for hurler and defender
                    // Hurlers and defenders each get their own snowball, spawned at the origin and
                    // linked to the soldier by netId through an RPC.
                    GameObject newSnowball = Instantiate(snowballPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
                    NetworkServer.Spawn(newSnowball);
                    if (soldierType == 0)
                    {
                        newSoldier.GetComponent<Hurler>().CallRpc_SetSnowball(newSnowball.GetComponent<Snowball>().netId);
                    }
                    if (soldierType == 2)
                    {
                        newSoldier.GetComponent<Defender>().CallRpc_SetSnowball(newSnowball.GetComponent<Snowball>().netId);
                    }
                }
                if (soldierType == 3)
                { //send a snowball for the catapult
                    GameObject newSnowballCata = Instantiate(snowballPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
                    NetworkServer.Spawn(newSnowballCata);
                    if (soldierType == 3)
                    {
                        newSoldier.GetComponent<Catapult>().CallRpc_SetSnowball(newSnowballCata.GetComponent<Snowball>().netId);
                    }
                }


                //register this soldier on all clients
                CallRpc_RegisterSoldier(newSoldier.GetComponent<Soldier>().netId);
            }
        }
    }



    [ClientRpc]
    public void Rpc_RegisterSoldier(NetworkInstanceId id)
    {
        // If the object has not reached this client yet, the lookup returns null and the soldier
        // is never added to this client's list.
        GameObject localSoldierObj = ClientScene.FindLocalObject(id);
        if (localSoldierObj != null)
        {
            spawnedSoldiers.Add(localSoldierObj.GetComponent<Soldier>());

            // Only hurler, builder and defender play a trumpet call; catapults are registered
            // without a sound.
            if (localSoldierObj.GetComponent<Hurler>() != null)
            {
                playSoundTrumpetCall(0);
            }
            if (localSoldierObj.GetComponent<Builder>() != null)
            {
                playSoundTrumpetCall(1);
            }
            if (localSoldierObj.GetComponent<Defender>() != null)
            {
                playSoundTrumpetCall(2);
            }

            // The credits text is scaled up only on the owning player's own instance.
            if (isLocalPlayer)
            {
                txt_Credits.transform.localScale = new Vector3(1.33f, 1.33f, 1.33f);
            }
            // The scenario counter counts only soldiers of faction 0.
            if (SPScenario != null && faction == 0)
            {
                SPScenario.soldiersSummoned++;
            }
            
        }
    }




    //FORT OPERATIONS
    public void cancelSpawn()
    {
        // Only a preview that has not been placed is destroyed, so a structure that already exists
        // is never removed by cancelling. placing is cleared only when there was a selection.
        placingTime = 0;
        if (currentSelection != null)
        {
            if (currentSelection.GetComponent<SnowFort>() != null)
            {
                if (!currentSelection.GetComponent<SnowFort>().placed)
                {
                    DestroyImmediate(currentSelection);
                }
            }
            else if (currentSelection.GetComponent<Snowman>() != null)
            {
                if (!currentSelection.GetComponent<Snowman>().placed)
                {
                    DestroyImmediate(currentSelection);
                }
            }
            else if (currentSelection.GetComponent<Barrier>() != null)
            {
                if (!currentSelection.GetComponent<Barrier>().placed)
                {
                    DestroyImmediate(currentSelection);
                }
            }

            
            currentSelection = null;
            placing = false;
        }
    }
    public void spawnFort()
    {
        // A second press while placing cancels the preview instead of making another one.
        if (!placing)
        {
            currentSelection = null;
            float distanceAway = 0;
            // The ground raycast always starts at x = 0 and is cast down on the Ground layer, so
            // the preview's height comes from the ground there, lifted 0.33.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(distanceAway, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
            GameObject newFort = Instantiate(fortPrefab, new Vector3(Input.mousePosition.x, hit.point.y + .33f, 0), new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            newFort.GetComponent<SnowFort>().Networkfaction = faction;
            // The preview builds only local blocks and is never network-spawned; the real fort
            // comes from Cmd_PlaceFort.
            newFort.GetComponent<SnowFort>().spawnLocalBlocksOnly();
            currentSelection = newFort;
            placing = true;
            placingTime = Time.frameCount;
        }
        else
        {
            cancelSpawn();
        }
    }
    // Set only while the server's own code places a structure built at once (a scripted level, or
    // the first fort in setup), so a client's place command cannot ask for an instant build.
    private bool serverInstantBuild;

    /// <summary>
    /// Needs currentSelection to hold a fort preview. Position, lane and level are copied first
    /// because cancelSpawn destroys the unplaced preview and clears currentSelection.
    /// </summary>
    public void placeFort(bool instantBuild = false)
    {


        Vector3 storePosition = new Vector3(currentSelection.transform.position.x, currentSelection.transform.position.y, currentSelection.transform.position.z);
        float storeLane = currentSelection.GetComponent<SnowFort>().currentLane;
        int storeLevel = currentSelection.GetComponent<SnowFort>().level;

        cancelSpawn();

        // The flag is true only while the place command runs, so the server-side check sees it
        // only when the command executes on the server inside this same call.
        serverInstantBuild = instantBuild;
        CallCmd_PlaceFort(storePosition, storeLane, instantBuild, storeLevel);
        serverInstantBuild = false;

        if (isLocalPlayer)
        {
            playSoundClick(1);
        }
    }

    [Command]
    public void Cmd_PlaceFort(Vector3 position, float lane, bool instantBuild, int level)
    {


        // A fort costs 250 credits. With fewer, nothing is spawned, and the local preview is
        // already gone.
        if (credits >= 250)
        { //server checks credits and subtracts if possible
            GameObject newFort = Instantiate(fortPrefab, position, new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            NetworkServer.Spawn(newFort);

            newFort.GetComponent<SnowFort>().NetworkcurrentPosition = position;
            newFort.GetComponent<SnowFort>().Networkplaced = true;
            newFort.GetComponent<SnowFort>().Networklevel = fortPrefab.GetComponent<SnowFort>().level;//a new fort starts at the prefab's level, whatever the client sends
            newFort.GetComponent<SnowFort>().NetworkcurrentLane = lane;//variable between 1-30, multiplied by level of the slots, affects innacuracy
            newFort.GetComponent<SnowFort>().Networkfaction = faction;


            // The register RPC is sent before any instant build, so the fort is in every client's
            // list even if the build below fails.
            CallRpc_RegisterSnowFort(newFort.GetComponent<SnowFort>().netId);
            Networkcredits = credits - 250;

            if (instantBuild && serverInstantBuild){
                // An instant build spawns the blocks, brings the fort up to its level, then gives
                // every active block full health and built state. Inactive blocks are marked
                // placed with zero health.
                newFort.GetComponent<SnowFort>().spawnBlocks();
                SnowFort sfort = newFort.GetComponent<SnowFort>();
                sfort.updateFortToLevel();
                foreach (SnowBlock sblock in sfort.blocks)
                {
                    if (sblock != null) {
                        sblock.Networkplaced = true;
                        if (sblock.active) {
                            sblock.Networkbuilt = true;
                            sblock.Networkhealth = sblock.maxHealth;
                        } else {
                            sblock.Networkhealth = 0;
                        }
                    }
                }
            }



        }
    }


    
    [ClientRpc]
    public void Rpc_RegisterSnowFort(NetworkInstanceId id)
    {
        GameObject localSnowFort = ClientScene.FindLocalObject(id);
        if (localSnowFort != null)
        {

            // The first fort this spawner registers becomes the primary fort.
            if (spawnedSnowForts.Count == 0) {
                primarySnowFortID = id;
            }

            spawnedSnowForts.Add(localSnowFort.GetComponent<SnowFort>());

            // The StructuresBuilt count in PlayerPrefs rises only on the owning player's machine,
            // and only for structures of its own faction.
            if (isLocalPlayer) {
                if (localSnowFort.GetComponent<SnowFort> ().faction == faction) {
                    PlayerPrefs.SetInt ("StructuresBuilt", PlayerPrefs.GetInt ("StructuresBuilt") + 1);
                }
            }
        }
    }



    //SNOWMAN OPERATIONS
    public void spawnSnowman()
    {
        if (!placing)
        {
            currentSelection = null;
            float distanceAway = 0;
            // Same preview path as spawnFort, but the snowman sits 0.5 above the ground hit.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(distanceAway, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
            GameObject newSnowman = Instantiate(snowmanPrefab, new Vector3(Input.mousePosition.x, hit.point.y + .5f, 0), new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            newSnowman.GetComponent<Snowman>().Networkfaction = faction;
            newSnowman.GetComponent<Snowman>().spawnLocalBlocksOnly();
            currentSelection = newSnowman;
            placing = true;
            placingTime = Time.frameCount;

        }
        else
        {
            cancelSpawn();
        }
    }

    public void placeSnowman(bool instantBuild = false)
    {


        // The values are copied for the same reason as in placeFort: cancelSpawn destroys the
        // preview they come from.
        Vector3 storePosition = currentSelection.transform.position;
        float storeLane = currentSelection.GetComponent<Snowman>().currentLane;


        cancelSpawn();
        
        serverInstantBuild = instantBuild;
        CallCmd_PlaceSnowman(storePosition, storeLane, instantBuild);
        serverInstantBuild = false;

        if (isLocalPlayer){
            playSoundClick (1);
        }
    }

    
    [Command]
    public void Cmd_PlaceSnowman(Vector3 position, float lane, bool instantBuild)
    {

        // A snowman also costs 250 credits, checked and taken only on the server.
        if (credits >= 250)
        { //server checks credits and subtracts if possible
            GameObject newSnowman = Instantiate(snowmanPrefab, position, new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            NetworkServer.Spawn(newSnowman);

            newSnowman.GetComponent<Snowman>().NetworkcurrentPosition = position;
            newSnowman.GetComponent<Snowman>().Networkplaced = true;
            newSnowman.GetComponent<Snowman>().Networkfaction = faction;
            newSnowman.GetComponent<Snowman>().NetworkcurrentLane = lane;//variable between 1-30, multiplied by level of the slots, affects innacuracy

            
            CallRpc_RegisterSnowman(newSnowman.GetComponent<Snowman>().netId);
            Networkcredits = credits - 250;

            if (instantBuild && serverInstantBuild){
                // An instant snowman has its top, middle and bottom blocks placed and built at
                // full health.
                newSnowman.GetComponent<Snowman>().spawnBlocks();
                Snowman smen = newSnowman.GetComponent<Snowman>();
                smen.top.Networkplaced = true;
                smen.top.Networkbuilt = true;
                smen.top.Networkhealth = smen.top.maxHealth;
                smen.middle.Networkplaced = true;
                smen.middle.Networkbuilt = true;
                smen.middle.Networkhealth = smen.middle.maxHealth;
                smen.bottom.Networkplaced = true;
                smen.bottom.Networkbuilt = true;
                smen.bottom.Networkhealth = smen.bottom.maxHealth;
            }
        }
    }

    [ClientRpc]
    public void Rpc_RegisterSnowman(NetworkInstanceId id)
    {
        GameObject localSnowman = ClientScene.FindLocalObject(id);
        if (localSnowman != null)
        {
            // Registered snowmen drive the energy cap, energy regen and income calculations.
            spawnedSnowmen.Add(localSnowman.GetComponent<Snowman>());

            if (isLocalPlayer) {
                if (localSnowman.GetComponent<Snowman> ().faction == faction) {
                    PlayerPrefs.SetInt ("StructuresBuilt", PlayerPrefs.GetInt ("StructuresBuilt") + 1);
                }
            }

        }
    }


    //BARRIER OPERATIONS
    public void spawnBarrier()
    {
        if (!placing)
        {
            currentSelection = null;
            float distanceAway = 0;
            // Barrier previews use the same ground raycast at x = 0 and the same 0.5 lift as
            // snowmen.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(distanceAway, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
            GameObject newBarrier = Instantiate(barrierPrefab, new Vector3(Input.mousePosition.x, hit.point.y + .5f, 0), new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            newBarrier.GetComponent<Barrier>().Networkfaction = faction;
            newBarrier.GetComponent<Barrier>().spawnLocalBlocksOnly();
            currentSelection = newBarrier;
            placing = true;
            placingTime = Time.frameCount;

        }
        else
        {
            cancelSpawn();
        }
    }

    public void placeBarrier(bool instantBuild = false)
    {


        Vector3 storePosition = currentSelection.transform.position;
        float storeLane = currentSelection.GetComponent<Barrier>().currentLane;


        cancelSpawn();

        serverInstantBuild = instantBuild;
        CallCmd_PlaceBarrier(storePosition, storeLane, instantBuild);
        serverInstantBuild = false;

        if (isLocalPlayer){
            playSoundClick(1);
        }
    }

    
    [Command]
    public void Cmd_PlaceBarrier(Vector3 position, float lane, bool instantBuild)
    {

        // A barrier costs 150 credits, less than forts and snowmen.
        if (credits >= 150)
        { //server checks credits and subtracts if possible
            GameObject newBarrier = Instantiate(barrierPrefab, position, new Quaternion(0, 0, 0, 0));//raycast to the spcecific X position
            NetworkServer.Spawn(newBarrier);

            newBarrier.GetComponent<Barrier>().NetworkcurrentPosition = position;
            newBarrier.GetComponent<Barrier>().Networkplaced = true;
            newBarrier.GetComponent<Barrier>().Networkfaction = faction;
            newBarrier.GetComponent<Barrier>().NetworkcurrentLane = lane;//variable between 1-30, multiplied by level of the slots, affects innacuracy


            CallRpc_RegisterBarrier(newBarrier.GetComponent<Barrier>().netId);
            Networkcredits = credits - 150;

            if (instantBuild && serverInstantBuild){
                // A barrier has only top and bottom blocks to complete.
                newBarrier.GetComponent<Barrier>().spawnBlocks();
                Barrier b = newBarrier.GetComponent<Barrier>();
                b.top.Networkplaced = true;
                b.top.Networkbuilt = true;
                b.top.Networkhealth = b.top.maxHealth;
                b.bottom.Networkplaced = true;
                b.bottom.Networkbuilt = true;
                b.bottom.Networkhealth = b.bottom.maxHealth;
            }
        }
    }

    [ClientRpc]
    public void Rpc_RegisterBarrier(NetworkInstanceId id)
    {
        GameObject localBarrier = ClientScene.FindLocalObject(id);
        if (localBarrier != null)
        {
            // Barriers are tracked in their own list and are not counted by any of the energy,
            // soldier or income calculations.
            spawnedBarriers.Add(localBarrier.GetComponent<Barrier>());


            if (isLocalPlayer) {
                if (localBarrier.GetComponent<Barrier> ().faction == faction) {
                    PlayerPrefs.SetInt ("StructuresBuilt", PlayerPrefs.GetInt ("StructuresBuilt") + 1);
                }
            }
        }
    }
    

    [Command]
    public void Cmd_CycleSlot(NetworkInstanceId id)
    {
        // The slot is resolved by netId on the server; an unknown id gives null, which cycleSlot
        // ignores.
        GameObject localSlot = ClientScene.FindLocalObject(id);
        cycleSlot(localSlot);

    }
    public void cycleSlot(GameObject slotGO)
    {
        if (slotGO != null)
        {
            // A slot under another faction's fort is refused. A slot with no owning fort is still
            // cycled.
            SnowFort owningFort = slotGO.GetComponentInParent<SnowFort>();
            if (owningFort != null && owningFort.faction != faction)
            {
                return;
            }
            SnowFortSlot slot = slotGO.GetComponent<SnowFortSlot>();
            slot.cycle();
        }
    }


    //UPGRADE BUILDINGS
    [Command]
    public void Cmd_UpgradeSnowFort(NetworkInstanceId id)
    {
        GameObject localSnowFortGO = ClientScene.FindLocalObject(id);
        upgradeSnowFort(localSnowFortGO);
    }
    public void upgradeSnowFort(GameObject snowFortGO)
    {

        if (snowFortGO != null)
        {
            SnowFort sFort = snowFortGO.GetComponent<SnowFort>();
            // An upgrade costs level * 100 credits and needs a finished fort of this faction:
            // level 2 pays 200 and becomes level 3.
            if (credits >= (sFort.level * 100) && sFort.built && sFort.faction == faction)
            {
                Networkcredits = credits - (sFort.level * 100);
                sFort.Networklevel = sFort.level + 1;
                sFort.CallRpc_HideInterface();

                // The RPC is sent the already-raised level, so clients rebuild the fort to the new
                // level.
                sFort.CallRpc_UpdateFortToLevel(sFort.level);
            }
        }
    }


    //DETONATE STRUCTURE
    [Command]
    public void Cmd_DetonateStructure(NetworkInstanceId id)
    {
        GameObject structureGO = ClientScene.FindLocalObject(id);

        // Only forts and snowmen can be detonated; any other structure falls through and nothing
        // happens.
        if (structureGO.GetComponent<SnowFort>() != null)
        { //Check if it is a fort
            detonateSnowFort(structureGO);
        }
        else if (structureGO.GetComponent<Snowman>() != null)
        { //Check if it is a snowman
            detonateSnowman(structureGO);
        }

    }
    public void detonateSnowFort(GameObject snowFortGO)
    {
        SnowFort sFort = snowFortGO.GetComponent<SnowFort>();
        //Check whos trying to detonate
        if (sFort.built && sFort.faction == faction)
        { //as long as it's complete
            // Detonating a fort costs level * 40 energy, taken from current energy.
            NetworkcurrentEnergy = (currentEnergy) - (sFort.level * 40);
            CallRpc_ShowDetonation(snowFortGO.transform.position, 1);

            //Clear Slots---
            snowFortGO.GetComponent<SnowFort>().clearSlots();

            //Destroy Soldiers first
            foreach (Soldier s in otherSpawner.spawnedSoldiers)
            {
                // Enemy soldiers die if their lane is within 1 and their x is within 6 + level *
                // 2; a level-2 fort reaches 10 units.
                if (Mathf.Abs(s.currentLane - sFort.currentLane) < 1)
                {
                    if (Mathf.Abs(s.transform.position.x - snowFortGO.transform.position.x) <= 6 + (sFort.level*2))
                    {
                        s.Networkhealth= 0;
                    }

                }
            }
            sFort.destroy();
        }
    }

    public void detonateSnowman(GameObject snowmanGO)
    {
        Snowman s = snowmanGO.GetComponent<Snowman>();
        //Check whos trying to detonate
        if (s.built && s.faction == faction)
        { //as long as it's complete
            // A snowman detonation costs a flat 100 energy and reaches a fixed 6 units, with the
            // same lane rule as forts.
            NetworkcurrentEnergy = currentEnergy-100;
            CallRpc_ShowDetonation(snowmanGO.transform.position, 1);
           

            //Destroy Soldiers first
            foreach (Soldier sold in otherSpawner.spawnedSoldiers)
            {
                if (Mathf.Abs(sold.currentLane - s.currentLane) < 1)
                {
                    if (Mathf.Abs(sold.transform.position.x - snowmanGO.transform.position.x) <= 6)
                    {
                        sold.Networkhealth = 0;
                    }

                }
            }
            s.destroy();

        }

    }

    [ClientRpc]
    public void Rpc_ShowDetonation(Vector3 position, int explosionLevel)
    {
        // explosionLevel indexes snowExplosionPrefab, and both detonations pass 1. The effect is
        // created locally on each client and is not network-spawned.
        GameObject e = Instantiate(snowExplosionPrefab[explosionLevel], position, transform.rotation);
    }




    //UPGRADE A SOLDIER
    [Command]
    public void Cmd_UpgradeSoldier(NetworkInstanceId id, int upgradeIndex)
    {
        GameObject localSoldierGO = ClientScene.FindLocalObject(id);
        upgradeSoldier(localSoldierGO, upgradeIndex);
    }
    public void upgradeSoldier(GameObject soldierGO, int upgradeIndex)
    {


        if (soldierGO != null)
        {
            Soldier sol = soldierGO.GetComponent<Soldier>();
            // The spawnedSoldiers check limits upgrades to soldiers this spawner registered. The
            // cost is level * 100 credits before the upgrade.
            if (sol != null && spawnedSoldiers.Contains(sol) && credits >= (sol.level * 100))
            {
                Networkcredits = credits - (sol.level * 100);
                sol.upgrade(upgradeIndex);
                sol.CallRpc_HideInterface();
                sol.CallRpc_ShowPromotion();

                // Every soldier's interface is hidden after an upgrade, not just the upgraded
                // one's.
                foreach(Soldier s in spawnedSoldiers){
                    s.CallRpc_HideInterface();
                }

            }
        }
    }
    public bool PointIsOverUI(float x, float y)  //summons results that hit the raycast
    {
        // A pointer event is built at the given screen point and cast against every UI raycaster.
        // The shared tempRaycastResults list is cleared first so hits from an earlier call are not
        // counted.
        PointerEventData tempData = new PointerEventData(EventSystem.current);//create fake mouseclick event
        tempData.position = new Vector2(x, y);//position = click coordinates
        tempRaycastResults.Clear();
        EventSystem.current.RaycastAll(tempData, tempRaycastResults);//any results are sent to this list named tempRaycastResults

        return tempRaycastResults.Count > 0;
    }

    public void playSoundClick(int Index)
    {
        // The 2D audio source is found by name the first time and cached.
        if (spawnerAudio2D == null)
        {
            spawnerAudio2D = GameObject.Find("AudioSource_2D").GetComponent<AudioSource>();
        }
		if(spawnerAudio2D){
        spawnerAudio2D.PlayOneShot(soundClicks[Index]);
		}
    }

    public void playSoundTrumpetCall(int Index)
    {
        if (spawnerAudio == null)
        {
            // Trumpet calls play from the spawner's own AudioSource, which is fetched once and
            // cached.
            spawnerAudio = gameObject.GetComponent<AudioSource>();
        }
		if(spawnerAudio){
        spawnerAudio.PlayOneShot(soundTrumpetCalls[Index]);
		}
    }


    [Command]
    public void Cmd_EmergencyFieldPromotion(NetworkInstanceId id)
    {
        GameObject localSoldierObj = ClientScene.FindLocalObject(id);
        if (localSoldierObj != null)
        {
            Soldier s = localSoldierObj.GetComponent<Soldier>();
            // Both costs scale with level: a level-3 soldier needs 3 * emergencyPromotionCost
            // credits and 3 * emergencyPromotionEnergyCost energy. The soldier must belong to this
            // spawner.
            if (s != null && spawnedSoldiers.Contains(s) && credits >= (s.level * emergencyPromotionCost) && currentEnergy >= (s.level * emergencyPromotionEnergyCost))
            {
                Networkcredits = credits - (s.level * emergencyPromotionCost);
                NetworkcurrentEnergy = currentEnergy - (s.level * emergencyPromotionEnergyCost);
                // Experience is set straight to 1000 rather than added to.
                s.Networkexperience = 1000;
                s.CallRpc_HideInterface();
                s.CallRpc_ShowPromotion();
            }
        }
    }




    [Command]
    public void Cmd_RequestTransport(){
        // transportReady is the only gate; when it holds, the global cooldown is reset, the sled
        // is spawned at the spawner, and transportCost and transportEnergyCost are taken.
        if (transportReady)
        {
            GameObject newSled = Instantiate(sledPrefab, transform.position, transform.rotation);
            cooldown_Global = Time.time;
            NetworkServer.Spawn(newSled);
            Networkcredits = credits - transportCost;
            NetworkcurrentEnergy = currentEnergy - transportEnergyCost;
            // The sled's netId is passed to clients only after NetworkServer.Spawn, so clients can
            // find the sled.
            CallRpc_SendRequestedTransport(newSled.GetComponent<Sled>().netId);
        }
        
    }
}
