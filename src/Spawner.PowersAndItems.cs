/*
 * Server commands and client RPCs for the player's paid powers, relic items, path control and lane
 * changes. Commands run on the server: they check a readiness flag, restart the shared cooldown,
 * spend credits and energy through the Network-prefixed properties, spawn objects with
 * NetworkServer.Spawn and then call the matching RPC. Each RPC finds the spawned object by its
 * network id on every client, gives it this Spawner's faction and launches it. Relics live in
 * activeRelics as a comma-separated string of ids. The position of an id in that string is the
 * item index used by the charge and start-time arrays, and the id itself picks the effect applied
 * by Cmd_ActivateItem and Rpc_ActivateItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public partial class Spawner : NetworkBehaviour
{
    #region Move Out Powers
    /// <summary>
    /// Only medicReady is checked here; credits and energy are then reduced by medicCost and
    /// medicEnergyCost without a further check.
    /// </summary>
    [Command]
    public void Cmd_RequestMedic()
    {
        if (medicReady)
        {
            GameObject medic = Instantiate(medicPrefab, transform.position, transform.rotation);
            // Stamping cooldown_Global with the current time restarts the cooldown shared by the
            // powers; flash freeze and piercing cold stamp it too.
            cooldown_Global = Time.time;
            // The medic is spawned before its level is set from the relics below.
            NetworkServer.Spawn(medic);
            Networkcredits = credits - medicCost;
            NetworkcurrentEnergy = currentEnergy - medicEnergyCost;
            List<int> itemsToActivate = new List<int>();
            // The scan stops at the first id that is 4 or 400. For "1,400" the medic gets level 3;
            // with neither id present it keeps its prefab level.
            foreach (string value in activeRelics.Split(','))
            {
                if (value == "4")
                {
                    medic.GetComponent<Medic>().medicLevel = 2;
                    break;
                }
                else if (value == "400")
                {
                    medic.GetComponent<Medic>().medicLevel = 3;
                    break;
                }
            }
            // The medic's network id lets every client find its own copy in
            // Rpc_SendRequestedMedic.
            CallRpc_SendRequestedMedic(medic.GetComponent<Medic>().netId);
        }
    }
    #endregion
    #region Hard Coded Item Powers

    [Command]
    public void Cmd_FlashFreeze(NetworkInstanceId id)
    {
        if (flashFreezeReady)
        {
            // The cooldown is stamped even when the target id is not found; credits and energy are
            // charged only when it is.
            cooldown_Global = Time.time;

            // Looks the soldier up by network id in the server's own object table.
            GameObject obj = ClientScene.FindLocalObject(id); //get the game object specified

            if (obj != null)
            {
                Soldier soldier = obj.GetComponent<Soldier>(); //get the soldier attached to that gameobject
                Networkcredits = credits - flashFreezeCost;
                NetworkcurrentEnergy = currentEnergy - flashFreezeEnergyCost;
                soldier.NetworkflashFreeze = true;
            }
        }
    }

    [Command]
    public void Cmd_PiercingCold()
    {
        if (piercingColdReady)
        {
            cooldown_Global = Time.time;
            // This stores the activation time, not a flag, so readers can measure how long the
            // effect has run.
            NetworkpiercingColdActive = Time.time;
            Networkcredits = credits - piercingColdCost;
            NetworkcurrentEnergy = currentEnergy - piercingColdEnergyCost;
            // Every spawned soldier shows the effect, and any ammunition it currently holds is
            // marked piercing too.
            foreach (Soldier soldier in spawnedSoldiers)
            {
                soldier.showPiercingCold();
                if (soldier.ammunition != null)
                {
                    soldier.ammunition.NetworkpiercingCold = true;
                }
            }
        }  
    }
    #endregion
    #region RPCs
    /// <summary>
    /// Runs on every client. Setting the faction from this Spawner makes the sled belong to the
    /// player who requested it.
    /// </summary>
    [ClientRpc]
    public void Rpc_SendRequestedTransport(NetworkInstanceId sledID)
    {
        //find the sled
        GameObject sled = ClientScene.FindLocalObject(sledID);

        // On a client that has not yet received the spawned object, FindLocalObject returns null
        // and nothing happens there.
        if (sled != null) //only propagate if you found it
        {
            //set the team in the sled
            sled.GetComponent<Sled>().Networkfaction = faction;

            //tell the sled it can move now
            sled.GetComponent<Sled>().Launch();

            //play sound for sleds
            playSoundTrumpetCall(4);
        }
    }
    [ClientRpc]
    public void Rpc_SendRequestedMedic(NetworkInstanceId medicID)
    {
        //find the medic
        GameObject medic = ClientScene.FindLocalObject(medicID);

        if (medic != null) //only propagate if you found it
        {
            //set the team in the medic
            medic.GetComponent<Medic>().Networkfaction = faction;

            //tell the medic it can move now
            medic.GetComponent<Medic>().Launch();

            //play sound for medics
            playSoundTrumpetCall(3);
        }
    }

    [ClientRpc]
    public void Rpc_SendRequestedMagicShovel(NetworkInstanceId MSID)
    {
        //find the MagicShovel
        GameObject magicShovel = ClientScene.FindLocalObject(MSID);

        if (magicShovel != null) //only propagate if you found it
        {
            //set the team in the magic shovel
            magicShovel.GetComponent<MagicShovel>().Networkfaction = faction;

            //tell the magic shovel it can move now
            magicShovel.GetComponent<MagicShovel>().Launch();
        }
    }
    #endregion

    #region Sieges
    [Command]
    public void Cmd_ToggleCatapultMovement(NetworkInstanceId catapultID){
        GameObject catapult = ClientScene.FindLocalObject(catapultID);
        if(catapult != null){
            Catapult catScript = catapult.GetComponent<Catapult>();
            // Each call flips the flag, so two calls restore the starting state.
            catScript.NetworkholdingPosition = !catScript.holdingPosition;
            playSoundTrumpetCall(1);
        }
    }
    #endregion
    #region Path Control Commands
    [Command]
    public void Cmd_SetDirectionBoundaryPath(string boundaryName, int path)
    {
        // The server only rebroadcasts, so every client applies the path change itself.
        CallRpc_SetDirectionBoundaryPath(boundaryName, path);
    }
    [ClientRpc]
    public void Rpc_SetDirectionBoundaryPath(string boundaryName, int path){
        // The marker is found by GameObject name, so marker names must be unique in the scene.
        GameObject boundary = GameObject.Find(boundaryName);
        if (boundary != null && boundary.GetComponent<PathControlBoundaryMarker>() != null)
        {
            // Every client sets the marker's direction whatever its faction; only the indicator
            // animator below is limited to this Spawner's faction.
            boundary.GetComponent<PathControlBoundaryMarker>().currentDirection = path;
            if (directionIndicatorMapIndex == 1)
            {
                if (directionIndicatorAnim != null && boundary.GetComponent<PathControlBoundaryMarker>().faction == faction){
                    // A marker name containing "(1)" drives the Lane2 parameter; any other name
                    // drives Lane.
                    if (boundaryName.IndexOf("(1)") > -1)
                    {
                        directionIndicatorAnim.SetInteger("Lane2", path);
                    }
                    else
                    {
                        directionIndicatorAnim.SetInteger("Lane", path);
                    }
                    // Map is set after the lane parameter, in both branches.
                    directionIndicatorAnim.SetInteger("Map", directionIndicatorMapIndex);
                }
            }
            else if(directionIndicatorAnim != null && boundary.GetComponent<PathControlBoundaryMarker>().faction == faction){
                if (boundaryName.IndexOf("(1)") > -1)
                {
                    directionIndicatorAnim.SetInteger("Lane2", path);
                }
                else
                {
                    directionIndicatorAnim.SetInteger("Lane", path);
                }
                directionIndicatorAnim.SetInteger("Map", directionIndicatorMapIndex);
            }
        }
    }
    #endregion
    #region Utility Commands
    //change the lane of a soldier
    [Command]
    public void Cmd_ChangeSoldierLane(NetworkInstanceId soldierID, float soldierLane){
        // The lookup runs on the server, and the lane change itself goes out through the soldier's
        // own RPC to all clients.
        GameObject soldier = ClientScene.FindLocalObject(soldierID);
        if(soldier != null && soldier.GetComponent<Soldier>() != null){
            soldier.GetComponent<Soldier>().CallRpc_SetLane(soldierLane);
        }
    }

    //change the lane of a sled
    [Command]
    public void Cmd_ChangeSledLane(NetworkInstanceId sledID, float sledLane){
        // Sleds use the same pattern as soldiers: a server lookup, then the object's own lane RPC.
        GameObject sled = ClientScene.FindLocalObject(sledID);
        if(sled != null && sled.GetComponent<Sled>() != null){
            sled.GetComponent<Sled>().CallRpc_SetLane(sledLane);
        }
    }

    [Command]
    public void Cmd_ChangeMedicLane(NetworkInstanceId medicID, float medicLane)
    {
        // Medics use the same pattern.
        GameObject medic = ClientScene.FindLocalObject(medicID);
        if (medic != null && medic.GetComponent<Medic>() != null)
        {
            medic.GetComponent<Medic>().CallRpc_SetLane(medicLane);
        }
    }
    [Command]
    public void Cmd_ChangeMagicShovelLane(NetworkInstanceId msID, float lane)
    {
        // Magic shovels use the same pattern.
        GameObject ms = ClientScene.FindLocalObject(msID);
        if (ms != null && ms.GetComponent<MagicShovel>() != null)
        {
            ms.GetComponent<MagicShovel>().CallRpc_SetLane(lane);
        }
    }
    [Command]
    public void Cmd_HealSoldiersInRange(NetworkInstanceId medicID, Vector3 center, float range, float lane)
    {
        // Records whether any soldier held the medic in place this call; if none did, the medic is
        // released after the loop.
        bool stopped = false;
        foreach (Soldier s in spawnedSoldiers)
        {
            if (s != null && !s.dieing)
            {
                Vector3 difference = s.gameObject.transform.position - center;
                float magnitude = difference.magnitude;

                // A soldier counts when it is alive, its lane is within 1 of the medic's and it is
                // closer than range. For example, lanes 1.0 and 1.8 differ by 0.8 and count, while
                // 1.0 and 2.0 do not.
                if (s.health > 0 && Mathf.Abs(s.currentLane - lane) < 1 && difference.magnitude < range)
                {
                    if (s.dogbone != null)
                    {
                        // Random.Range(0, 1) above 0.25 happens about 3 times in 4, so a soldier
                        // with its dog bone showing usually stops the medic.
                        if (s.dogbone.enabled && UnityEngine.Random.Range(0.0f, 1.0f) > 0.25)
                        {
                            ClientScene.FindLocalObject(medicID).GetComponent<Medic>().Networkstopped = true;
                            stopped = true;
                        }
                    }
                    // Heals by exactly 1 per call and only below maxHealth, so health never rises
                    // above the cap here.
                    if (s.health < s.maxHealth)
                    {
                        CallRpc_ShowHealIndicator(s.currentPosition);
                        s.Networkhealth = s.health + 1;
                    }
                    // A frozen value of -1 means not frozen; healing clears any freeze.
                    if (s.frozen != -1)
                    {
                        s.Networkfrozen = -1;
                    }
                }
            }
        }
        if (!stopped)
        {
            ClientScene.FindLocalObject(medicID).GetComponent<Medic>().Networkstopped = false;
        }
    }
    [ClientRpc]
    public void Rpc_ShowHealIndicator(Vector3 position)
    {
        // The indicator is created locally on each client, not spawned over the network.
        GameObject indicator = Instantiate(healIndicatorPrefab, position, transform.rotation);
    }
    #endregion
    #region Hard Coded Item Commands
    [Command]
    public void Cmd_ActivateRelic(string relicID)
    {
        // Appends with a comma between ids and none before the first. For example, "" then "3"
        // gives "3", and adding "5" then gives "3,5"; duplicates are not filtered.
        if(activeRelics == string.Empty)
        {
            NetworkactiveRelics = activeRelics + relicID;
        }
        else
        {
            NetworkactiveRelics = activeRelics + "," + relicID;
        }
    }
    /// <summary>
    /// Runs when activeRelics changes and writes the value back through the property so the local
    /// field matches.
    /// </summary>
    public void onActiveRelicsChanged(string value)
    {
        NetworkactiveRelics = value;
        List<int> itemsToActivate = new List<int>();
        // The barrier button is looked up by name only while the field is still empty.
        if (btn_Barrier == null && GameObject.Find("btn_Barrier") != null)
        {
            btn_Barrier = GameObject.Find("btn_Barrier").GetComponent<ButtonSpawn>();
        }
        // The barrier button is hidden first and shown again only if some id is 2 or 200, so
        // removing that relic hides it on the next change.
        if (btn_Hurler != null && btn_Barrier != null)
        {
            btn_Barrier.gameObject.SetActive(false);
            foreach (string relic in activeRelics.Split(','))
            {
                if (relic == "2" || relic == "200")
                {
                    btn_Barrier.gameObject.SetActive(true);
                }
            }
        }
        // Only the local player's screen shows equipped items.
        if (isLocalPlayer)
        {
            showEquippedItems();
        }
    }

    /// <summary>
    /// Rebuilds the two equipped-item slots from PlayerPrefs. The number of relic prefs above 0
    /// decides the layout: 1 shows slot 0 and hides slot 1's bar, 2 shows both, and any other count
    /// hides both bars. Each relic whose pref equals its id or that id times 100 (for example
    /// DogBoneActive of 4 or 400) then lights its icon. The first match goes in slot 0 and later
    /// ones in slot 1, checked in the order snowball, shovel, shield, bone, boots, toque.
    /// </summary>
    public void showEquippedItems()
    {
        GameObject itemContainer0 = GameObject.Find("btn_EquippedItem0");
        GameObject itemContainer1 = GameObject.Find("btn_EquippedItem1");
        if(itemContainer1 != null)
        {
            btn_EquippedItem1 = itemContainer1.GetComponent<UnityEngine.UI.Button>();
        }
        if (itemContainer0 != null)    //get the container
        {
            btn_EquippedItem0 = itemContainer0.GetComponent<UnityEngine.UI.Button>();
            bool item0 = false;
            int itemContainersToShow = 0;
            if(PlayerPrefs.GetInt("PerfectSnowBallActive") > 0)
            {
                itemContainersToShow++;
            }
            if (PlayerPrefs.GetInt("UltimateShovelActive") > 0)
            {
                itemContainersToShow++;
            }
            if (PlayerPrefs.GetInt("UltimateShieldActive") > 0)
            {
                itemContainersToShow++;
            }
            if (PlayerPrefs.GetInt("DogBoneActive") > 0)
            {
                itemContainersToShow++;
            }
            if (PlayerPrefs.GetInt("WingedBootsActive") > 0)
            {
                itemContainersToShow++;
            }
            if(PlayerPrefs.GetInt("SnowmanToqueActive") > 0)
            {
                itemContainersToShow++;
            }
            if (btn_EquippedItem0 != null)
            {
                ColorBlock cb = btn_EquippedItem0.colors;
                // Faction 0 colours the slot red; any other faction colours it blue.
                if (faction == 0)
                {
                    cb.normalColor = Color.red;
                }
                else
                {
                    cb.normalColor = Color.blue;
                }
                btn_EquippedItem0.colors = cb;
            }
            if (btn_EquippedItem1 != null)
            {
                ColorBlock cb = btn_EquippedItem1.colors;
                if (faction == 0)
                {
                    cb.normalColor = Color.red;
                }
                else
                {
                    cb.normalColor = Color.blue;
                }
                btn_EquippedItem1.colors = cb;
            }
            if (itemContainersToShow == 1)
            {
                
                itemContainer0.GetComponent<Image>().enabled = true;
                itemContainer0.transform.Find("Bevel").GetComponent<Image>().enabled = true; ;
                itemContainer0.transform.Find("EquippedItem0EnergyBar").gameObject.SetActive(true);
                itemContainer0.transform.Find("EquippedItem0EnergyBar").GetComponent<Image>().enabled = true; ;
                itemContainer0.transform.Find("EquippedItem0EnergyBar/Item0CurrentEnergy").GetComponent<Image>().enabled = true;

                itemContainer1.transform.Find("EquippedItem1EnergyBar").gameObject.SetActive(false);
            }
            else if (itemContainersToShow == 2)
            {
                itemContainer0.GetComponent<Image>().enabled = true;
                itemContainer0.transform.Find("Bevel").GetComponent<Image>().enabled = true; ;
                itemContainer0.transform.Find("EquippedItem0EnergyBar").gameObject.SetActive(true);
                itemContainer0.transform.Find("EquippedItem0EnergyBar").GetComponent<Image>().enabled = true; ;
                itemContainer0.transform.Find("EquippedItem0EnergyBar/Item0CurrentEnergy").GetComponent<Image>().enabled = true;

                itemContainer1.GetComponent<Image>().enabled = true;
                itemContainer1.transform.Find("Bevel").GetComponent<Image>().enabled = true;
                itemContainer1.transform.Find("EquippedItem1EnergyBar").gameObject.SetActive(true);
                itemContainer1.transform.Find("EquippedItem1EnergyBar").GetComponent<Image>().enabled = true;
                itemContainer1.transform.Find("EquippedItem1EnergyBar/Item1CurrentEnergy").GetComponent<Image>().enabled = true;
            }
            else
            {
                itemContainer0.transform.Find("EquippedItem0EnergyBar").gameObject.SetActive(false);

                itemContainer1.transform.Find("EquippedItem1EnergyBar").gameObject.SetActive(false);
            }
            if (PlayerPrefs.GetInt("PerfectSnowBallActive") == 1 || PlayerPrefs.GetInt("PerfectSnowBallActive") == 100)
            {
                if (!item0) {
                    item0 = true;
                    itemContainer0.transform.Find("snowball").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("snowball").GetComponent<Image>().enabled = true;
                }
            }
            if (PlayerPrefs.GetInt("UltimateShovelActive") == 2 || PlayerPrefs.GetInt("UltimateShovelActive") == 200)
            {
                if (!item0)
                {
                    item0 = true;
                    itemContainer0.transform.Find("shovel").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("shovel").GetComponent<Image>().enabled = true;
                }
            }
            if (PlayerPrefs.GetInt("UltimateShieldActive") == 3 || PlayerPrefs.GetInt("UltimateShieldActive") == 300)
            {
                if (!item0)
                {
                    item0 = true;
                    itemContainer0.transform.Find("shield").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("shield").GetComponent<Image>().enabled = true;
                }
            }
            if (PlayerPrefs.GetInt("DogBoneActive") == 4 || PlayerPrefs.GetInt("DogBoneActive") == 400)
            {
                if (!item0)
                {
                    item0 = true;
                    itemContainer0.transform.Find("bone").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("bone").GetComponent<Image>().enabled = true;
                }
            }
            if (PlayerPrefs.GetInt("WingedBootsActive") == 5 || PlayerPrefs.GetInt("WingedBootsActive") == 500)
            {
                if (!item0)
                {
                    item0 = true;
                    itemContainer0.transform.Find("snowboot").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("snowboot").GetComponent<Image>().enabled = true;
                }
            }
            if (PlayerPrefs.GetInt("SnowmanToqueActive") == 6 || PlayerPrefs.GetInt("SnowmanToqueActive") == 600)
            {
                if (!item0)
                {
                    item0 = true;
                    itemContainer0.transform.Find("toque").GetComponent<Image>().enabled = true;
                }
                else
                {
                    itemContainer1.transform.Find("toque").GetComponent<Image>().enabled = true;
                }
            }
            // The energy bar objects are cached by name only on the first call; later calls keep
            // the references found then.
            if (ItemEnergyBarGOs[0] == null)
            {
                ItemEnergyBarGOs[0] = GameObject.Find("EquippedItem0EnergyBar");
                ItemEnergyBarCurrentGOs[0] = GameObject.Find("Item0CurrentEnergy");
            }
            if (ItemEnergyBarGOs[1] == null)
            {
                ItemEnergyBarGOs[1] = GameObject.Find("EquippedItem1EnergyBar");
                ItemEnergyBarCurrentGOs[1] = GameObject.Find("Item1CurrentEnergy");
            }
        }
    }
    [Command]
    public void Cmd_ActivateItem(int itemIndex)
    {
        // The server's own charge decides: an item is used only when it is full and not in use.
        if (ItemEnergyBarCharges[itemIndex] < 100f || activateItemStartTimes[itemIndex] != -1)
        {
            return;
        }
        // Clients get the activation before the relic-specific checks below.
        CallRpc_ActivateItem(itemIndex);
        if (activeRelics.Split(',')[itemIndex] == "6" || activeRelics.Split(',')[itemIndex] == "600")
        {
            // The toque needs at least one snowman, and the current selection must be a built
            // snowman; otherwise no start time is stored and the item stays ready.
            if (spawnedSnowmen.Count > 0 && currentSelection != null && currentSelection.GetComponent<Snowman>() != null)
            {
                Snowman snowman = currentSelection.GetComponent<Snowman>();
                if (snowman.built)
                {
                    snowmanSacrifice = snowman;
                    snowman.Networksacrificed = true;
                    activateItemStartTimes[itemIndex] = Time.time;
                }
            }
        }
        else
        {
            // Every relic other than the toque is marked in use at once.
            activateItemStartTimes[itemIndex] = Time.time;
            if (activeRelics.Split(',')[itemIndex] == "2" || activeRelics.Split(',')[itemIndex] == "200")
            {
                GameObject magicShovel = Instantiate<GameObject>(magicShovelPrefab, transform.position, transform.rotation);
                NetworkServer.Spawn(magicShovel);
                CallRpc_SendRequestedMagicShovel(magicShovel.GetComponent<MagicShovel>().netId);
            }
            else if (activeRelics.Split(',')[itemIndex] == "5" || activeRelics.Split(',')[itemIndex] == "500")
            {
                // For example, activating at Time.time 100 stores 115 for id 5, or 125 for id 500.
                activateItemStartTimes[itemIndex] = Time.time + 15f; //store how long you should wait until you're allowed to activate the item again
                if (activeRelics.Split(',')[itemIndex] == "500")
                {
                    activateItemStartTimes[itemIndex] = Time.time + 25f;
                }
            }
        }
    }


    [ClientRpc]
    public void Rpc_UpdateItemCharges(float[] charges)
    {
        // Copies the charges by position, so the incoming array must be no longer than
        // ItemEnergyBarCharges.
        int index = 0;
        foreach (float charge in charges)
        {
            ItemEnergyBarCharges[index] = charge;
            index++;
        }
    }
    [ClientRpc]
    public void Rpc_ActivateItem(int itemIndex)
    {
        // Each client checks its own copy of the charge, which Rpc_UpdateItemCharges keeps
        // current.
        if (ItemEnergyBarCharges[itemIndex] >= 100f)
        {

            activateItemStartTimes[itemIndex] = Time.time;
            // The effect is created only when activeRelics has an entry at itemIndex; the start
            // time is stamped either way.
            if (activeRelics.Split(',').Length > itemIndex)
            {
                GameObject relicEffect = Instantiate<GameObject>(activatedRelicEffectPrefab, new Vector3(0, 5, 0), new Quaternion(0, 0, 0, 0));
                GameObject actionStreaks = relicEffect.transform.Find("ActionStreaks").gameObject;
                // Faction 0 tints the streaks red, any other faction blue.
                if (faction == 0)
                {
                    actionStreaks.GetComponent<SpriteRenderer>().color = Color.red;
                }
                else
                {
                    actionStreaks.GetComponent<SpriteRenderer>().color = Color.blue;
                }
                if (activeRelics.Split(',')[itemIndex] == "1" || activeRelics.Split(',')[itemIndex] == "100")
                {
                    relicEffect.gameObject.transform.Find("SnowBall").GetComponent<SpriteRenderer>().enabled = true;
                    foreach (Soldier soldier in spawnedSoldiers)
                    {
                        // The check compares exact runtime class names, so only Hurler and
                        // Defender, the types built with the glove path, are looked up here.
                        if (soldier.GetType().ToString() == "Hurler" || soldier.GetType().ToString() == "Defender")
                        {
                            ParticleSystem chargedParticle = soldier.transform.Find("torso/upperArmF/forearmF/gloveF/ChargedParticles").GetComponent<ParticleSystem>();
                            chargedParticle.emissionRate = 10;
                            // Setting ammo to 100 and turning the glove particles black marks the
                            // charged throw.
                            soldier.Networkammo = 100;
                            chargedParticle.startColor = Color.black;
                        }
                    }
                }
                else if (activeRelics.Split(',')[itemIndex] == "2" || activeRelics.Split(',')[itemIndex] == "200")
                {
                    relicEffect.gameObject.transform.Find("Shovel").GetComponent<SpriteRenderer>().enabled = true;
                }
                else if (activeRelics.Split(',')[itemIndex] == "3" || activeRelics.Split(',')[itemIndex] == "300")
                {
                    relicEffect.gameObject.transform.Find("Shield").GetComponent<SpriteRenderer>().enabled = true;
                    foreach (Soldier soldier in spawnedSoldiers)
                    {
                        // Every soldier becomes invulnerable, but only the listed types get the
                        // white particles. The catapult's torso is reached through Operator.
                        soldier.invulnerable = true;
                        if (soldier.GetType().ToString() == "Hurler" || soldier.GetType().ToString() == "Defender" || soldier.GetType().ToString() == "Builder")
                        {
                            ParticleSystem chargedParticle = soldier.transform.Find("torso/ChargedParticles").GetComponent<ParticleSystem>();
                            chargedParticle.emissionRate = 15;
                            chargedParticle.startColor = Color.white;
                        }
                        if (soldier.GetType().ToString() == "Catapult")
                        {
                            ParticleSystem chargedParticle = soldier.transform.Find("Operator/torso/ChargedParticles").GetComponent<ParticleSystem>();
                            chargedParticle.emissionRate = 15;
                            chargedParticle.startColor = Color.white;
                        }
                    }
                }
                else if (activeRelics.Split(',')[itemIndex] == "4" || activeRelics.Split(',')[itemIndex] == "400")
                {
                    relicEffect.gameObject.transform.Find("DogBone").GetComponent<SpriteRenderer>().enabled = true;
                    if (currentSelection != null && currentSelection.GetComponent<Soldier>() != null)
                    {
                        // The dog bone acts only on the current selection, and only when that
                        // selection is a soldier.
                        currentSelection.GetComponent<Soldier>().CallRpc_ToggleDogBone();
                    }
                }
                else if (activeRelics.Split(',')[itemIndex] == "5" || activeRelics.Split(',')[itemIndex] == "500")
                {
                    relicEffect.gameObject.transform.Find("SnowBoots").GetComponent<SpriteRenderer>().enabled = true;
                    foreach (Soldier soldier in spawnedSoldiers)
                    {
                        // Doubles the walk force from its current value on every soldier.
                        soldier.NetworkwalkForce = soldier.walkForce * 2;
                        soldier.speedBurst = true;
                        if (soldier.GetType().ToString() == "Hurler" || soldier.GetType().ToString() == "Defender" || soldier.GetType().ToString() == "Builder")
                        {
                            ParticleSystem chargedParticle = soldier.transform.Find("torso/ChargedParticles").GetComponent<ParticleSystem>();
                            chargedParticle.emissionRate = 15;
                            if (faction == 0)
                            {
                                chargedParticle.startColor = Color.red;
                            }
                            else
                            {
                                chargedParticle.startColor = Color.blue;
                            }
                        }
                        if (soldier.GetType().ToString() == "Catapult")
                        {
                            ParticleSystem chargedParticle = soldier.transform.Find("Operator/torso/ChargedParticles").GetComponent<ParticleSystem>();
                            chargedParticle.emissionRate = 15;
                            if (faction == 0)
                            {
                                chargedParticle.startColor = Color.red;
                            }
                            else
                            {
                                chargedParticle.startColor = Color.blue;
                            }
                        }
                        if (activeRelics.Split(',')[itemIndex] == "5" || activeRelics.Split(',')[itemIndex] == "500")
                        {
                            // For example, activating at Time.time 100 stores 115 for id 5, or 125
                            // for id 500, the same values the server stores.
                            activateItemStartTimes[itemIndex] = Time.time + 15f; //store how long you should wait until you're allowed to activate the item again
                            if (activeRelics.Split(',')[itemIndex] == "500")
                            {
                                activateItemStartTimes[itemIndex] = Time.time + 25f;
                            }
                        }
                    }
                }
                else if (activeRelics.Split(',')[itemIndex] == "6" || activeRelics.Split(',')[itemIndex] == "600")
                {
                    // The toque shows only its icon here; the sacrifice itself is made on the
                    // server.
                    relicEffect.gameObject.transform.Find("Toque").GetComponent<SpriteRenderer>().enabled = true;
                }
                // Parenting to the main camera and zeroing the local position centres the effect
                // in view and makes it move with the camera, replacing the (0, 5, 0) it was
                // created at.
                relicEffect.transform.parent = Camera.main.transform;
                relicEffect.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }
    #endregion
}
