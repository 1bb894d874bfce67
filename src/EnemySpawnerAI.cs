/*
 * A computer opponent that plays through the Spawner on the same object. Every third frame, once
 * the Spawner reports setup complete and eight seconds have passed, it upgrades soldiers, spawns
 * units, builds structures, pushes builders out of fort slots and cycles controllable lanes. Two
 * scale values, aggression and expansion, are drawn in Awake and scale most waits and dice rolls.
 * Each action has its own timestamp, but several of them stamp lastSoldierTime, so an upgrade or
 * builder spawn also delays regular spawning. New structures are placed by stepping them left from
 * the first fort until a valid spot is found.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class EnemySpawnerAI : NetworkBehaviour {

    /// <summary>
    /// Clearing this stops all decisions, because Update checks it before calling any action.
    /// </summary>
    public bool activeAI = true;

    /// <summary>
    /// When set, soldierSpawnActions alternates between rush phases and normal spawning.
    /// </summary>
    public bool rusher;
    /// <summary>
    /// True during a rush; while it is true the regular spawn branch is skipped.
    /// </summary>
    public bool rushing;

    /// <summary>
    /// Higher aggression shortens the regular spawn wait and raises spawn chances; higher expansion
    /// shortens build waits but lengthens the regular spawn wait.
    /// </summary>
    public float aggression = 1f;
    public float expansion = 1f;

    public float lastBuildTime;
    public float lastBuilderTime;
    public float lastRushTimeStart;
    public float lastRushTimeEnd;
    /// <summary>
    /// Starting at -60 lets the first regular spawn pass its timer at once, since even the longest
    /// possible wait (about 6.75 seconds) is shorter than the gap.
    /// </summary>
    public float lastSoldierTime = -60;
    public float lastSoldierUpgradeTime;
    public float startTime;

    /// <summary>
    /// -1 means lanes have not been counted yet; controlLanes then sets it to 1 plus one for each
    /// qualifying marker.
    /// </summary>
    public int availableLaneCount = -1;
    /// <summary>
    /// A random value from 0 to 1, drawn once lanes are counted; above .5 it shortens the wait
    /// before leaving lane 0.
    /// </summary>
    public float lanePreference;
    /// <summary>
    /// The lane index is kept as a float and rounded with Mathf.RoundToInt before it is sent or
    /// used for placement.
    /// </summary>
    public float currentLane;
    public float lastLaneChangeTime;

    public float lastMedicTime;
    public float lastTransportTime;
    public float lastFlashFreeze;

    public Spawner currentSpawner;
    /// <summary>
    /// Holds the start markers of this faction that have more than one direction, filled once by
    /// controlLanes.
    /// </summary>
    ArrayList controllablePaths = new ArrayList();

    public bool allowCatapults = true;
    public bool allowNewStructures = true;

    void Awake() {
        // Both values fall in the range .95 to 1, so all waits and chances stay near their
        // aggression-1 and expansion-1 values.
        aggression = Random.Range(.95f, 1f);
        expansion = Random.Range(.95f, 1f);
        startTime = Time.time;

        if (aggression > .95f && expansion < .95f) {
            rusher = true;
        }

        // The object needs a Spawner, because every other method uses currentSpawner directly.
        currentSpawner = GetComponent<Spawner>();
        currentSpawner.Networkcredits = currentSpawner.credits;

        // Medic and transport timers start now, so neither can fire until its cooldown has run
        // from creation.
        lastTransportTime = Time.time;
        lastMedicTime = Time.time;
    }

    void Update() {
        // Decisions run only on every third frame; the waits use Time.time, so their length in
        // seconds does not depend on frame rate.
        if (Time.frameCount % 3 == 0) {
            if (activeAI && currentSpawner.setupComplete) {

                if (expansion == .999f && Time.time - startTime > 90f) {
                    expansion = Random.Range(.9f, 1f);
                }

                // Time.time counts from application start, so each action also checks startTime
                // for its own delay from creation.
                if (Time.time > 8f) {

                    // The order matters: upgrades run first and stamp lastSoldierTime, which can
                    // then block soldierSpawnActions and the extra builder spawn in buildActions
                    // on the same pass.
                    soldierUpgradeActions();
                    soldierSpawnActions();
                    buildActions();
                    evictBuilders();
                    controlLanes();
                }
            }
        }
    }

    public void controlLanes() {
        // Discovery runs once, five seconds after creation; setting the count to 1 before the scan
        // stops it from repeating even when no marker qualifies.
        if (availableLaneCount == -1 && Time.time - startTime > 5f && currentSpawner != null) {
            availableLaneCount = 1;
            GameObject[] paths = GameObject.FindGameObjectsWithTag("PathControlMarker");
            foreach (GameObject go in paths) {
                PathControlBoundaryMarker marker = go.GetComponent<PathControlBoundaryMarker>();
                // Only start markers of this faction with two or more directions are kept, and
                // each adds one to the lane count.
                if (marker.startMarker && marker.faction == currentSpawner.faction && marker.numberOfDirections > 1) {
                    controllablePaths.Add(marker);
                    availableLaneCount++;
                }
            }

            if (availableLaneCount > 1) {
                lanePreference = Random.Range(0f, 1f);
            }
        }

        if (availableLaneCount > 1) {
            // Example: a lanePreference of .8 while in lane 0 gives 20 * (1 - .8) = 4 seconds
            // between lane changes; in every other case the wait stays 20 seconds.
            float adjLaneChangeTime = 20f;
            if (lanePreference > .5f && currentLane == 0) {
                adjLaneChangeTime = adjLaneChangeTime * (1f - lanePreference);
            }

            float newLane = currentLane;
            if (Time.time - lastLaneChangeTime > adjLaneChangeTime) {

                // Every marker is sent the same next lane, currentLane + 1, wrapped to 0 at that
                // marker's direction count; with 3 directions, lane 2 becomes 0. newLane restarts
                // from currentLane for each marker.
                foreach (PathControlBoundaryMarker controllablePath in controllablePaths) {
                    newLane = currentLane;
                    if (controllablePath != null) {
                        newLane += 1;
                        if (newLane >= controllablePath.numberOfDirections) {
                            newLane = 0;
                        }
                        // The marker is identified by its GameObject name, so marker names must
                        // match what the command looks up.
                        currentSpawner.CallCmd_SetDirectionBoundaryPath(controllablePath.gameObject.name, Mathf.RoundToInt(newLane));
                    }
                }
                lastLaneChangeTime = Time.time;
            }
            // currentLane takes the lane worked out for the last non-null marker; outside a change
            // newLane equals currentLane, so nothing changes.
            currentLane = newLane;
        }
    }

    /// <summary>
    /// On every evaluated frame, each active slot in a built fort whose occupant's runtime type
    /// name is exactly Builder is passed to cycleSlot; subclasses have other type names and are not
    /// matched.
    /// </summary>
    private void evictBuilders() {
        foreach(SnowFort sf in currentSpawner.spawnedSnowForts) {
            if (sf.built) {
                foreach (SnowFortSlot sfs in sf.slots) {
                    if (sfs != null && sfs.active && sfs.occupant != null && sfs.occupant.GetType().ToString() == "Builder") {
                        currentSpawner.cycleSlot(sfs.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each living spawned soldier this may upgrade it, request a medic or transport, or cast
    /// flash freeze; the shared timers let at most one upgrade happen every five seconds across all
    /// soldiers.
    /// </summary>
    private void soldierUpgradeActions() {
        foreach (Soldier s in currentSpawner.spawnedSoldiers) {
            if (s != null) {
                // An upgrade needs credits above 100 per current level (a level 2 soldier needs
                // more than 200), a level below 4, health above 0 but below maximum, no dying flag
                // and readyForPromotion.
                if (Time.time - lastSoldierUpgradeTime > 5f && currentSpawner.credits > s.level * 100 && s.level < 4 && s.health < s.maxHealth && s.health > 0 && !s.dieing && s.readyForPromotion() && Random.Range(1f, 2f) > .95f) {
                    // Types other than Hurler, Defender and Builder keep path 0.
                    int promotionPath = 0;
                    float pRand = Random.Range(0f, 1f);
                    // Hurler at level 1: 50% path 2, 30% path 1, 20% path 0; at higher levels 66%
                    // path 2, 24% path 1, 10% path 3.
                    if (s.GetType().ToString() == "Hurler") {
                        if (s.level == 1) {
                            if (pRand < .5f) {
                                promotionPath = 2;
                            } else if (pRand < .8f) {
                                promotionPath = 1;
                            } else {
                                promotionPath = 0;
                            }
                        } else if (s.level == 2) {
                            if (pRand < .66f) {
                                promotionPath = 2;
                            } else if (pRand < .9) {
                                promotionPath = 1;
                            } else {
                                promotionPath = 3;
                            }
                        } else {
                            if (pRand < .66f) {
                                promotionPath = 2;
                            } else if (pRand < .9) {
                                promotionPath = 1;
                            } else {
                                promotionPath = 3;
                            }
                        }
                    }

                    // Defender at level 1: 50% path 2, 40% path 0, 10% path 3; at higher levels
                    // 60% path 2 and 40% path 0.
                    if (s.GetType().ToString() == "Defender") {
                        if (s.level == 1) {
                            if (pRand < .5f) {
                                promotionPath = 2;
                            } else if (pRand < .9) {
                                promotionPath = 0;
                            } else {
                                promotionPath = 3;
                            }
                        } else if (s.level == 2) {
                            if (pRand < .6f) {
                                promotionPath = 2;
                            } else {
                                promotionPath = 0;
                            }
                        } else {
                            if (pRand < .6f) {
                                promotionPath = 2;
                            } else {
                                promotionPath = 0;
                            }
                        }
                    }

                    // Builder uses the same split at every level: 40% path 0, 40% path 3, 20% path
                    // 4.
                    if (s.GetType().ToString() == "Builder") {
                        if (s.level == 1) {
                            if (pRand < .4f) {
                                promotionPath = 0;
                            } else if (pRand < .8f) {
                                promotionPath = 3;
                            } else {
                                promotionPath = 4;
                            }
                        } else if (s.level == 2) {
                            if (pRand < .4f) {
                                promotionPath = 0;
                            } else if (pRand < .8f) {
                                promotionPath = 3;
                            } else {
                                promotionPath = 4;
                            }
                        } else {
                            if (pRand < .4f) {
                                promotionPath = 0;
                            } else if (pRand < .8f) {
                                promotionPath = 3;
                            } else {
                                promotionPath = 4;
                            }
                        }
                    }

                    lastSoldierTime = Time.time;
                    lastSoldierUpgradeTime = Time.time;
                    currentSpawner.upgradeSoldier(s.gameObject, promotionPath);
                }
                // This check runs inside the soldier loop, so it can be tried once per soldier on
                // the same frame. A failed 10% roll moves lastMedicTime back 45 seconds, which is
                // already past the 10-second wait, so the next soldier rolls again.
                if (currentSpawner.spawnedSoldiers.Count > 0 && currentSpawner.currentEnergy > currentSpawner.medicEnergyCost && Time.time - lastMedicTime > 10f) {
                    if (Random.Range(0f, 1f) > .9) {
                        currentSpawner.CallCmd_RequestMedic();
                        lastMedicTime = Time.time;
                    } else {
                        lastMedicTime = Time.time - 45f;
                    }
                }

                // A transport needs more than six soldiers, over 1500 credits and 60 seconds since
                // the last one; a failed 10% roll puts the timer 45 seconds back, leaving 15
                // seconds before the next roll.
                if (currentSpawner.spawnedSoldiers.Count > 6 && currentSpawner.credits > 1500 && Time.time - lastTransportTime > 60f) {
                    if (Random.Range(0f, 1f) > .9) {
                        currentSpawner.CallCmd_RequestTransport();
                        lastTransportTime = Time.time;
                    } else {
                        lastTransportTime = Time.time - 45f;
                    }
                }

                // Any non-builder that is loading or attacking has a 1% chance per check to be
                // frozen, if energy is above the cost; it is made the current selection before the
                // command is sent.
                if (s.GetType().ToString() != "Builder") {
                    if (s.loading || s.attacking) {
                        if (Random.Range(0f, 1f) > .99 && currentSpawner.currentEnergy > currentSpawner.flashFreezeEnergyCost) {
                            currentSpawner.currentSelection = s.gameObject;
                            currentSpawner.CallCmd_FlashFreeze(s.netId);
                        }
                    }
                }
            }
        }
    }

    public void soldierSpawnActions() {
        
        // While not rushing, lastRushTimeEnd follows the current time. A rush starts 45 *
        // aggression seconds after lastRushTimeStart was last reset. It ends once lastRushTimeEnd
        // is 60 seconds old and credits exceed 1000, which resets lastRushTimeStart to now.
        if (Time.time - startTime > 5f && rusher) {
            if (Time.time - lastRushTimeEnd > 60f && currentSpawner.credits > 1000) {
                lastRushTimeStart = Time.time;
            }

            if (Time.time - lastRushTimeStart > 45f * aggression) {
                rushing = true;
                rush();
            } else {
                lastRushTimeEnd = Time.time;
                rushing = false;
            }
        }

        if (rushing == false) {
            // Regular spawning leaves spare room: the soldier count must be at most
            // calculateMaxSoldiers minus 2.
            if (currentSpawner.calculateMaxSoldiers() - 1 > currentSpawner.spawnedSoldiers.Count) {
                // Example: expansion 1 and aggression 1 give a wait of 15 * 1.5 * .25 = 5.625
                // seconds; aggression .95 raises it to 15 * 1.5 * .3 = 6.75 seconds.
                if (Time.time - lastSoldierTime > 15f * (.5f + expansion) * (1.25f - aggression)) {
                    // The two rolls succeed together with chance aggression * aggression / 1.5,
                    // about .6 at .95. The timer below resets even when they fail.
                    if (aggression > UnityEngine.Random.Range(0f, 1f) && UnityEngine.Random.Range(0f, 1.5f) < aggression) {
                        // Unit split: 30% type 2, 45% type 0, 15% type 1, and 10% type 3 if
                        // allowCatapults is set; otherwise that last 10% spawns nothing.
                        float randomNum = Random.Range(0f, 1f);
                        if (currentSpawner.spawnedSoldiers.Count == currentSpawner.calculateMaxSoldiers() - 1) {
                            currentSpawner.spawnSoldier(2);
                        } else if (randomNum < .3f) {
                            currentSpawner.spawnSoldier(2);
                        } else if (randomNum < .75f) {
                            currentSpawner.spawnSoldier(0);
                        } else if (randomNum < .9f) {
                            currentSpawner.spawnSoldier(1);
                        } else if (allowCatapults == true) {
                            currentSpawner.spawnSoldier(3);
                        }
                    }
                    lastSoldierTime = Time.time;
                }
            }
        }
    }

    private void buildActions() {
        // Building starts after 10 seconds, needs more than 500 credits, and waits 15 + 60 * (1 -
        // expansion) seconds since the last build; expansion .95 gives 18 seconds.
        if (Time.time - startTime > 10f && currentSpawner.credits > 500 && Time.time - lastBuildTime > 15f + 60f * (1 - expansion)) {
            // The chance to act is expansion / 1.25, 76 to 80%; a failed roll restarts the build
            // wait.
            bool selfExpand = Random.Range(0f, 1.25f) < expansion;
            if (!selfExpand) {
                lastBuildTime = Time.time;
            } else {
                foreach (SnowFort sf in currentSpawner.spawnedSnowForts) {
                    // A fort is upgraded only while exactly one fort exists, it is built and it is
                    // below level 3. Each upgrade also spawns a type 1 unit and reopens all of
                    // that fort's slots through Networkclosed.
                    if (sf.built && sf.level < 3 && currentSpawner.spawnedSnowForts.Count == 1 && Time.time - lastBuildTime > 45f * (1f - expansion)) {
                        currentSpawner.spawnSoldier(1);
                        currentSpawner.upgradeSnowFort(sf.gameObject);
                        foreach (SnowFortSlot sfs in sf.slots) {
                            sfs.Networkclosed = false;
                        }
                        lastBuildTime = Time.time;
                    }
                }

                // Counts forts and snowmen still being built; lastSpawnedPos ends on the last
                // unbuilt one, snowmen after forts, or on this object's position if none exist.
                int buildingCount = 0;
                Vector3 lastSpawnedPos = this.transform.position;

                foreach (SnowFort sf in currentSpawner.spawnedSnowForts) {
                    if (!sf.built) {
                        buildingCount++;
                        lastSpawnedPos = sf.transform.position;
                    }
                }

                foreach (Snowman sm in currentSpawner.spawnedSnowmen) {
                    if (!sm.built) {
                        buildingCount++;
                        lastSpawnedPos = sm.transform.position;
                    }
                }

                // New structures need fewer than five unfinished buildings, nothing being placed,
                // and the expansion-scaled wait; at expansion .95 that is 2.25 seconds, plus 3
                // seconds for the tower roll.
                if (buildingCount < 5 && allowNewStructures == true && Time.time - lastBuildTime > 45f * (1f - expansion) && !currentSpawner.placing) {
                    bool spawnTower = false;
                    if (Random.Range(0f, 1f) < expansion && Time.time - lastBuildTime > 60f * (1f - expansion)) {
                        spawnTower = true;
                    }

                    if (spawnTower == true) {
                        // Two thirds of new builds are snowmen and one third forts. The new object
                        // is taken from currentSelection, and if no spot is found the pending
                        // spawn is cancelled.
                        if (Random.Range(0f, 1f) > .33f) {
                            currentSpawner.spawnSnowman();
                            if (!placeSnowmanAtBestBuildPosition(currentSpawner.currentSelection)) {
                                currentSpawner.cancelSpawn();
                            }
                        } else {
                            currentSpawner.spawnFort();
                            if (!placeSnowFortAtBestBuildPosition(currentSpawner.currentSelection)) {
                                currentSpawner.cancelSpawn();
                            }
                        }
                        lastBuildTime = Time.time;
                    }
                }

                // With more than one unfinished building, a type 1 unit is spawned unless a
                // Builder already stands at a greater x than the last unfinished building;
                // NetworkbuilderReady is set before the spawn.
                if (buildingCount > 1) {
                    bool builderToTheRight = false;
                    foreach (Soldier s in currentSpawner.spawnedSoldiers) {
                        if (s.GetComponent<Builder>() != null) {
                            if (s.transform.position.x > lastSpawnedPos.x) {
                                builderToTheRight = true;
                            }
                        }
                    }
                    if (!builderToTheRight) {
                        currentSpawner.NetworkbuilderReady = true;
                        currentSpawner.spawnSoldier(1);
                        lastSoldierTime = Time.time;
                    }
                }

                // An extra type 1 spawn happens with chance expansion / 8, about 12%, once the
                // expansion-scaled build wait and aggression-scaled soldier wait have passed.
                if (Time.time - lastBuildTime > 45f * (1f - expansion) && Random.Range(0f, 8f) < expansion && Time.time - lastSoldierTime > 15f * (1f - aggression)) {
                    currentSpawner.spawnSoldier(1);
                    lastSoldierTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Moves the object to the first fort's x minus 1 and 5 units up, aligns it to that fort in the
    /// current lane, then steps it 1 left and 1 up until checkIfValidBuildPosition passes, it
    /// reports placed, or an opponent lies to its right in its lane.
    /// </summary>
    private bool placeSnowmanAtBestBuildPosition(GameObject snowmanGO) {
        bool placed = false;
        // With no fort left to start from, nothing is placed and the caller cancels the spawn.
        if (snowmanGO != null && currentSpawner.spawnedSnowForts.Count > 0) {
            SnowFort sfToCloneFrom = (SnowFort)currentSpawner.spawnedSnowForts[0];

            Vector3 buildStartPoint = new Vector3(sfToCloneFrom.transform.position.x - 1f, snowmanGO.transform.position.y + 5, snowmanGO.transform.position.z);

            Snowman snowman = snowmanGO.GetComponent<Snowman>();
            snowman.transform.position = buildStartPoint;
            snowman.setPositionAI(sfToCloneFrom.transform.position, Mathf.RoundToInt(currentLane));

            while (placed == false && snowman.placed == false && snowman != null && !checkIfBehindEnemyLines(snowman.transform.position, snowman.currentLane)) {
                snowman.setPositionAI(new Vector3(snowman.transform.position.x - 1f, snowman.transform.position.y + 1, snowman.transform.position.z), Mathf.RoundToInt(currentLane));
                if (snowman.checkIfValidBuildPosition()) {
                    currentSpawner.placeSnowman(false);
                    placed = true;
                }
            }
        }
        return placed;
    }

    /// <summary>
    /// Uses the same search as the snowman placer, applied to a SnowFort and committed through
    /// placeFort.
    /// </summary>
    private bool placeSnowFortAtBestBuildPosition(GameObject snowfortGO) {
        bool placed = false;
        if (snowfortGO != null && currentSpawner.spawnedSnowForts.Count > 0) {
            SnowFort sfToCloneFrom = (SnowFort)currentSpawner.spawnedSnowForts[0];

            Vector3 buildStartPoint = new Vector3(sfToCloneFrom.transform.position.x - 1f, snowfortGO.transform.position.y + 5, snowfortGO.transform.position.z);

            SnowFort snowfort = snowfortGO.GetComponent<SnowFort>();
            snowfort.transform.position = buildStartPoint;
            snowfort.setPositionAI(sfToCloneFrom.transform.position, Mathf.RoundToInt(currentLane));

            while (placed == false && snowfort.placed == false && snowfort != null && !checkIfBehindEnemyLines(snowfort.transform.position, snowfort.currentLane)) {
                snowfort.setPositionAI(new Vector3(snowfort.transform.position.x - 1f, snowfort.transform.position.y + 1, snowfort.transform.position.z), Mathf.RoundToInt(currentLane));
                if (snowfort.checkIfValidBuildPosition()) {
                    currentSpawner.placeFort(false);
                    placed = true;
                }
            }
        }
        return placed;
    }

    /// <summary>
    /// Returns true when any other Spawner has a soldier, or a built fort or snowman, in the same
    /// lane with a larger local x than position. The scene-wide FindObjectsOfType search is
    /// repeated on every call, including each step of the placement loops.
    /// </summary>
    private bool checkIfBehindEnemyLines(Vector3 position, float lane) {
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners) {
            if (spawner != currentSpawner) {
                foreach (Soldier s in spawner.spawnedSoldiers) {
                    if (s.gameObject.transform.localPosition.x > position.x && s.currentLane == lane) {
                        return true;
                    }
                }
                foreach (SnowFort sf in spawner.spawnedSnowForts) {
                    if (sf.built) {
                        if (sf.gameObject.transform.localPosition.x > position.x && sf.currentLane == lane) {
                            return true;
                        }
                    }
                }
                foreach (Snowman sm in spawner.spawnedSnowmen) {
                    if (sm.built) {
                        if (sm.gameObject.transform.localPosition.x > position.x && sm.currentLane == lane) {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Acts with chance aggression / 2. It spawns type 2 when one place below the maximum remains;
    /// otherwise 40% type 2, 50% type 0, 10% type 1. Then every occupied active slot in each built
    /// fort is passed to cycleSlot.
    /// </summary>
    private void rush() {
        if (Random.Range(0f, 2f) < aggression) {
            lastSoldierTime = Time.time;
            float randomNum = Random.Range(0f, 1f);
            if (currentSpawner.spawnedSoldiers.Count == currentSpawner.calculateMaxSoldiers() - 1) {
                currentSpawner.spawnSoldier(2);
            } else if (randomNum < .4f) {
                currentSpawner.spawnSoldier(2);
            } else if (randomNum < .9f) {
                currentSpawner.spawnSoldier(0);
            } else {
                currentSpawner.spawnSoldier(1);
            }

            foreach (SnowFort sf in currentSpawner.spawnedSnowForts) {
                if (sf.built) {
                    foreach (SnowFortSlot sfs in sf.slots) {
                        if (sfs != null && sfs.active && sfs.occupant != null) {
                            currentSpawner.cycleSlot(sfs.gameObject);
                        }
                    }
                }
            }
        }
    }
}
