/*
 * Runs a computer-controlled opponent through a Spawner on the same object, acting on every third
 * frame once that spawner reports setup complete. After eight seconds of game time each tick
 * resets the spawner's credits and energy, then runs three passes in order: random promotions of
 * damaged soldiers with timed medic, transport and flash-freeze requests, cycleSlot calls on fort
 * slots held by a Builder, and timed random spawns. The passes share timers, so a promotion also
 * delays the next spawn.
 */
using System.Collections;
using UnityEngine.Networking;
using UnityEngine;

public class EnemySpawnerEndlessWavesAI : NetworkBehaviour {
    public bool rusher = false;
    public bool rushing = false;

	public bool activeAI = true;
	public float aggression = 1;
	public float expansion = 1;

	public float lastBuildTime = 0;
	public float lastBuilderTime = 0;
	public float lastSoldierTime = -60;
	public float lastRushTimeStart = 0;
	public float lastRushTimeEnd = 0;
	public float lastSoldierUpgradeTime = 0;

	public float startTime = 0;

	public int availableLaneCount = -1;
	public float lanePreference = 0; // Lane value  0 = no preference. < 0 prefers left, > 0 prefers right 
	public float currentLane = 0;    // Lane value  0 = middle lane   < 0 is left lane of 3, > 0 is right lane of 3 (Snow mode)
	public float lastLaneChangeTime = 0;
	private ArrayList controllablePaths = new ArrayList();

	public float lastMedicTime = 0;
	public float lastTransportTime = 0;
	public float lastFlashFreeze = 0;
	public bool allowCatapults = true;

	public Spawner currentSpawner = null;

	void Awake() {
		aggression = 1;
		expansion = 1;
		startTime = Time.time;
		// Update reads this reference on every tick, so the object needs a Spawner component.
		currentSpawner = GetComponent<Spawner>();

		lastTransportTime = Time.time;
		lastMedicTime = Time.time;
	}

	void Update() {
		if(Time.frameCount % 3 == 0) {
		  if(activeAI && currentSpawner.setupComplete) {
			  if(expansion == 0.999f && Time.time - startTime > 90) {
				expansion = Random.Range(0.9f, 1f);
			  }
			  if(Time.time > 8) {
				  // These are set to fixed values on each tick, so whatever was spent since the
				  // last tick is put back.
				  currentSpawner.Networkcredits = 2000;
				  currentSpawner.baseEnergy = 200;
				  currentSpawner.baseEnergyRegen = 5;
				  soldierUpgradeActions();
				  evictBuilders();
				  soldierSpawnActions();
			  }
		  }
	    }
    }


	void evictBuilders() {

		foreach (SnowFort fort in currentSpawner.spawnedSnowForts) {
			if(fort.built) {
			  foreach(SnowFortSlot slot in fort.slots) {
				// Matching is on the runtime type name, so a subclass with another name is not
				// treated as a Builder.
				if(slot != null && slot.active && slot.occupant != null && slot.occupant.GetType().ToString() == "Builder") {
				  currentSpawner.cycleSlot(slot.gameObject);
			    }
		      }
		    }
	    }	
	}
	
    void soldierUpgradeActions() {
	  
	  foreach (Soldier s in currentSpawner.spawnedSoldiers) {
	    if(s != null) {
		  // Promotion needs a living, damaged soldier below level 4, and lastSoldierUpgradeTime
		  // limits it to one soldier per five seconds across the whole loop.
		  if(Time.time - lastSoldierUpgradeTime > 5 && s.level < 4 && s.health < s.maxHealth && s.health > 0 && !s.dieing && Random.Range(1f,10f) > 0.95) {
		    int promotionPath = 0;
			// One roll picks the path from the type's bands; a Hurler at level 1 with pRand 0.6
			// falls in the 0.5 to 0.8 band and gets path 1, while types not listed keep path 0.
			float pRand = Random.Range(0f, 1f);
			if(s.GetType().ToString() == "Hurler") {
			  if(s.level == 1) {
			    if(pRand < 0.5) { promotionPath = 2; } else if(pRand < 0.8) { promotionPath = 1; } else { promotionPath = 0; }
			  } else if(s.level == 2) {
			    if(pRand < 0.66) { promotionPath = 2; } else if(pRand < 0.9) { promotionPath = 1; } else { promotionPath = 3; }
			  } else {  // Level 3
			    if(pRand < 0.66) { promotionPath = 2; } else if(pRand < 0.9) { promotionPath = 1; } else { promotionPath = 3; }
			  }
			}
			if(s.GetType().ToString() == "Defender") {
			  if(s.level == 1) {
			    if(pRand < 0.5) { promotionPath = 2; } else if(pRand < 0.9) { promotionPath = 0; } else { promotionPath = 3; }
			  } else if(s.level == 2) {
			    if(pRand < 0.6) { promotionPath = 2; } else { promotionPath = 0; }
			  } else {  // Level 3
			    if(pRand < 0.6) { promotionPath = 2; } else { promotionPath = 0; }
			  }
			}
			if(s.GetType().ToString() == "Builder") {
			  if(s.level == 1) {
			    if(pRand < 0.4) { promotionPath = 0; } else if(pRand < 0.8) { promotionPath = 3; } else { promotionPath = 4; }
			  } else if(s.level == 2) {
			    if(pRand < 0.4) { promotionPath = 0; } else if(pRand < 0.8) { promotionPath = 3; } else { promotionPath = 4; }
			  } else {  // Level 3
			    if(pRand < 0.4) { promotionPath = 0; } else if(pRand < 0.8) { promotionPath = 3; } else { promotionPath = 4; }
			  }
			}
			if(s.GetType().ToString() == "Catapult") {
			  s.gameObject.GetComponent<Catapult>().NetworkholdingPosition = !(s.gameObject.GetComponent<Catapult>().holdingPosition);
			}
		    // Setting lastSoldierTime here also holds back soldierSpawnActions.
		    lastSoldierTime = Time.time;
    		lastSoldierUpgradeTime = Time.time;
			currentSpawner.upgradeSoldier(s.gameObject, promotionPath);
		  }
		  if(currentSpawner.spawnedSoldiers.Count > 2 &&
		     currentSpawner.currentEnergy > currentSpawner.medicEnergyCost &&
			 Time.time - lastMedicTime > 60 - Mathf.Round(Time.time - startTime) / 15) {
			if(Random.Range(0f, 1f) > 0.9) {
			  currentSpawner.CallCmd_RequestMedic();
			  lastMedicTime = Time.time;
			} else {
			  // A failed roll backdates the timer by the interval less 15 seconds, so the next try
			  // comes 15 seconds later instead of a full interval.
			  lastMedicTime = Time.time - (45 - Mathf.Round(Time.time - startTime) / 15);
			}
		  }
		  if(currentSpawner.spawnedSoldiers.Count > 2 &&
			 Time.time - lastTransportTime > 60 - Mathf.Round(Time.time - startTime) / 15) {
			if(Random.Range(0f, 1f) > 0.66) {
			  currentSpawner.CallCmd_RequestTransport();
			  lastTransportTime = Time.time;
			} else {
			  // Same backdating as the medic timer, with a 34 percent success chance per try.
			  lastTransportTime = Time.time - (45 - Mathf.Round(Time.time - startTime) / 15);
			}
		  }
	      // Each loading or attacking non-Builder gets a one percent roll, and currentSelection is
	      // set before the command is sent.
	      if(s.GetType().ToString() != "Builder" && (s.loading || s.attacking)) {
		    if(Random.Range(0f, 1f) > 0.99 && currentSpawner.currentEnergy > currentSpawner.flashFreezeEnergyCost) {
		      currentSpawner.currentSelection = s.gameObject;
		      currentSpawner.CallCmd_FlashFreeze(s.netId);
		    }
		  }
	    }
      }
    }
	
    public void soldierSpawnActions() {
		
	  // The wait starts at 15 - 60/15 = 11 seconds and reaches zero at 165 seconds of level time;
	  // after that only the aggression roll gates spawning, which passes about 5 percent of ticks
	  // at aggression 1.
	  if(Time.time - lastSoldierTime > 15 - (Time.timeSinceLevelLoad + 60) / 15 && Random.Range(0f,20f) < aggression) { // 1f = easy, 20f=hard
	    float spawnChance = Random.Range(0f, 1f);
	    // Roughly 20 percent give type 2, 60 percent type 0, 17 percent type 1 and 3 percent type
	    // 3.
	    if(spawnChance < 0.2f) {
		  currentSpawner.spawnSoldier(2);
		} else if(spawnChance < 0.8f) {
		  currentSpawner.spawnSoldier(0);
		} else if(spawnChance < 0.97f) {
		  currentSpawner.spawnSoldier(1);
		  if(Time.timeSinceLevelLoad > 75) {
			// A failed roll drops to the next branch, so before 90 seconds up to three rolls can
			// each request a transport.
			if(Time.timeSinceLevelLoad < 90 && Random.Range(0f, 1f) > 0.95) {
			  currentSpawner.CallCmd_RequestTransport();
			} else if(Time.timeSinceLevelLoad < 150 && Random.Range(0f, 1f) > 0.9) {
			  currentSpawner.CallCmd_RequestTransport();
			} else if(Random.Range(0f, 1f) > 0.75) {
			  currentSpawner.CallCmd_RequestTransport();
			}
		  }
		} else {
		  if(allowCatapults) {
		    currentSpawner.spawnSoldier(3);
		  }
		}
	    // The timer resets even when catapults are barred and nothing spawned.
	    lastSoldierTime = Time.time;
      }
    }
}
