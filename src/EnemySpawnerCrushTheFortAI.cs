/*
 * An opponent that drives the sibling Spawner with aggression and expansion fixed at 1, and does
 * no building or lane control. Ten seconds after creation, on every third frame, it sets base
 * energy regeneration to 2, runs upgrades and builder eviction, and spawns only while there are
 * fewer soldiers than fort slots and more than 100 credits. Spawn waits shrink with level time and
 * medic waits shrink with time since creation. Catapults switch their hold on upgrade and stop
 * near the left-most own soldier.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class EnemySpawnerCrushTheFortAI : NetworkBehaviour {

    public bool activeAI = true;

    public bool rusher;
    public bool rushing;

    public float aggression = 1f;
    public float expansion = 1f;

    public float lastBuildTime;
    public float lastBuilderTime;
    public float lastRushTimeStart;
    public float lastRushTimeEnd;
    public float lastSoldierTime = -60;
    public float lastSoldierUpgradeTime;
    public float startTime;

    public int availableLaneCount = -1;
    public float lanePreference;
    public float currentLane;
    public float lastLaneChangeTime;

    public float lastMedicTime;
    public float lastTransportTime;
    public float lastFlashFreeze;
    public float lastPiercingColdtime;

    public Spawner currentSpawner;
    ArrayList controllablePaths = new ArrayList();

    public bool allowCatapults = true;

    void Awake() {
        // Fixed at 1, so every roll below that compares against aggression or expansion uses its
        // highest value.
        aggression = 1f;
        expansion = 1f;
        startTime = Time.time;

        currentSpawner = GetComponent<Spawner>();

        lastTransportTime = Time.time;
        lastMedicTime = Time.time;
        lastPiercingColdtime = Time.time;
    }

    void Update() {
        // This delay counts from this object's Awake, unlike the Time.time > 8 check below, which
        // counts from application start.
        if (Time.time - startTime > 10f) {
            if (Time.frameCount % 3 == 0) {
                if (activeAI && currentSpawner.setupComplete) {

                    if (expansion == .999f && Time.time - startTime > 90f) {
                        expansion = Random.Range(.9f, 1f);
                    }

                    if (Time.time > 8f) {
                        // baseEnergyRegen is set to 2 on every evaluated frame, replacing any
                        // value set between passes.
                        currentSpawner.baseEnergyRegen = 2f;
                        soldierUpgradeActions();
                        evictBuilders();

                        // slotCount totals the entries in every fort's slots, built or not, null
                        // entries included. For example, two forts with 4 slots each allow
                        // spawning while fewer than 8 soldiers exist.
                        int slotCount = 0;
                        foreach (SnowFort sf in currentSpawner.spawnedSnowForts) {
                            foreach (SnowFortSlot sfs in sf.slots) {
                                slotCount++;
                            }
                        }

                        if (currentSpawner.spawnedSoldiers.Count < slotCount && currentSpawner.credits > 100) {
                            soldierSpawnActions();
                        }
                    }
                }
            }
        }
    }

    private void soldierUpgradeActions() {
        foreach (Soldier s in currentSpawner.spawnedSoldiers) {
            if (s != null) {
                // Unlike the main AI, an upgrade here needs no credits or readiness, only five
                // seconds since the last upgrade and a living, wounded soldier below level 4.
                if (Time.time - lastSoldierUpgradeTime > 5f && s.level < 4 && s.health < s.maxHealth && s.health > 0 && !s.dieing && Random.Range(1f, 10f) > .95f) {
                    int promotionPath = 0;
                    float pRand = Random.Range(0f, 1f);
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
                            } else if (pRand < .9f) {
                                promotionPath = 1;
                            } else {
                                promotionPath = 3;
                            }
                        } else {
                            if (pRand < .66f) {
                                promotionPath = 2;
                            } else if (pRand < .9f) {
                                promotionPath = 1;
                            } else {
                                promotionPath = 3;
                            }
                        }
                    }

                    if (s.GetType().ToString() == "Defender") {
                        if (s.level == 1) {
                            if (pRand < .5f) {
                                promotionPath = 2;
                            } else if (pRand < .9f) {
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

                    // A catapult picked for upgrade also flips holdingPosition through the
                    // networked setter, then upgrades with path 0.
                    if (s.GetType().ToString() == "Catapult") {
                        s.gameObject.GetComponent<Catapult>().NetworkholdingPosition = !s.gameObject.GetComponent<Catapult>().holdingPosition;
                    }

                    lastSoldierTime = Time.time;
                    lastSoldierUpgradeTime = Time.time;
                    currentSpawner.upgradeSoldier(s.gameObject, promotionPath);

                }

                // The medic wait starts at 40 seconds and drops by 1 for every 15 seconds since
                // creation; at 300 seconds it is 40 - 20 = 20. A failed 30% roll moves the timer
                // back 45 seconds, past the wait, so the next check rolls again.
                if (checkForInjuredSoldiers()) {
                    if (currentSpawner.spawnedSoldiers.Count > 2 && currentSpawner.currentEnergy > currentSpawner.medicEnergyCost && Time.time - lastMedicTime > (40f - Mathf.Round(Time.time - startTime) / 15)) {
                        if (Random.Range(0f, 1f) > .7) {
                            currentSpawner.CallCmd_RequestMedic();
                            lastMedicTime = Time.time;
                        } else {
                            lastMedicTime = Time.time - 45f;
                        }
                    }
                }

                if (s.GetType().ToString() != "Builder") {
                    if (s.loading || s.attacking) {
                        if (Random.Range(0f, 1f) > .99 && currentSpawner.currentEnergy > currentSpawner.flashFreezeEnergyCost) {
                            currentSpawner.currentSelection = s.gameObject;
                            currentSpawner.CallCmd_FlashFreeze(s.netId);
                        }
                    }
                }

                // A moving catapult starts holding once its x is below the left-most own soldier's
                // x plus a random 2 to 15 units.
                if (s.GetType().ToString() == "Catapult" && s.GetComponent<Catapult>().holdingPosition == false) {
                    if (s.transform.position.x < leftMostSoldierPosition() + Random.Range(2f, 15f)) {
                        s.GetComponent<Catapult>().NetworkholdingPosition = true;
                    }
                }
            }
        }
    }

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
    /// Returns true as soon as any spawned soldier is below maxHealth; it is called once per
    /// soldier from the upgrade loop.
    /// </summary>
    public bool checkForInjuredSoldiers() {
        foreach (Soldier s in currentSpawner.spawnedSoldiers) {
            if (s.health < s.maxHealth) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the smallest x among non-null soldiers, capped at 30, so an empty list or soldiers
    /// all to the right of 30 gives 30.
    /// </summary>
    public float leftMostSoldierPosition() {
        float result = 30f;
        foreach (Soldier s in currentSpawner.spawnedSoldiers) {
            if (s != null && s.transform.position.x < result) {
                result = s.transform.position.x;
            }
        }
        return result;
    }

    public void soldierSpawnActions() {
        // The wait is 15 - (timeSinceLevelLoad + 60) / 15: 11 seconds at load, 7 after 60 seconds
        // and none after 165. The spawn chance per call is aggression / 20, or 5%.
        if (Time.time - lastSoldierTime > (15f - (Time.timeSinceLevelLoad + 60) / 15) && Random.Range(0f, 20f) < aggression) {
            // Unit split: 20% type 2, 60% type 0, 17% type 1, and 3% type 3 if allowCatapults is
            // set.
            float randomNum = Random.Range(0f, 1f);
            if (randomNum < .2f) {
                currentSpawner.spawnSoldier(2);
            } else if (randomNum < .8f) {
                currentSpawner.spawnSoldier(0);
            } else if (randomNum < .97f) {
                currentSpawner.spawnSoldier(1);
                // After 75 seconds of level time, a type 1 spawn may also request a transport: 5%
                // before 90 seconds, 10% up to 150, and 25% after that.
                if (Time.timeSinceLevelLoad > 75f) {
                    if (Time.timeSinceLevelLoad < 90f && Random.Range(0f, 1f) > .95) {
                        currentSpawner.CallCmd_RequestTransport();
                    } else if (Time.timeSinceLevelLoad >= 90f && Time.timeSinceLevelLoad < 150f && Random.Range(0f, 1f) > .9) {
                        currentSpawner.CallCmd_RequestTransport();
                    } else if (Time.timeSinceLevelLoad >= 150f && Random.Range(0f, 1f) > .75) {
                        currentSpawner.CallCmd_RequestTransport();
                    }
                }
            } else if (allowCatapults == true) {
                currentSpawner.spawnSoldier(3);
            }
            // The timer resets even when the catapult branch spawns nothing.
            lastSoldierTime = Time.time;

        }
    }
}
