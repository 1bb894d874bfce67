/*
 * Drives one player's spawner every frame in a networked match, splitting the work by frame count
 * and by role: the server decides win or loss, refreshes readiness flags, pays income, regenerates
 * energy and item charge, and sends charges to clients, while every instance refreshes UI buttons
 * and text from those synced flags. Local input handles taps, placing forts, snowmen and barriers,
 * and selecting own-faction soldiers through currentSelection, which many steps share. Timed item
 * and piercing-cold effects are undone on the soldiers listed in spawnedSoldiers, and
 * destroyedEntry keeps the spawned lists free of destroyed objects so later aggregates and loops
 * over them work.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public partial class Spawner : NetworkBehaviour {

	void Update () {
		
		// Setup runs once both spawners exist, fewer than two forts are present and the level has
		// been loaded for over 3 seconds; once two or more forts exist, setup counts as complete
		// without calling setup here.
		if (!setupComplete && FindObjectsOfType (typeof(Spawner)).Length == 2 && FindObjectsOfType (typeof(SnowFort)).Length < 2 && Time.timeSinceLevelLoad >3) {

			setup();
		} else if(!setupComplete && FindObjectsOfType (typeof(SnowFort)).Length >= 2) {
			setupComplete = true;
		}

		// remove null game objects from the lists so sum aggrigates will not fail
		spawnedSoldiers.Remove (destroyedEntry (spawnedSoldiers));
		// Each Remove drops at most one destroyed entry per list per frame, so if several die at
		// once the lists are cleared over the next few frames.
		spawnedSnowForts.Remove (destroyedEntry (spawnedSnowForts));
		spawnedSnowmen.Remove (destroyedEntry (spawnedSnowmen));
		spawnedBarriers.Remove (destroyedEntry (spawnedBarriers));

		// Pins the spawner to currentPosition every frame, undoing any movement applied elsewhere.
		gameObject.transform.position = currentPosition;

		//run checks to see if we've won
		if (Time.frameCount % 10 == 0 && Time.timeSinceLevelLoad > 5 && setupComplete) {
			if (isServer) {
				// piercingColdActive holds the activation time or -1 when off; 15 seconds after
				// activation the server resets it and clears the effect from every soldier and its
				// ammunition.
				if (piercingColdActive > -1 && Time.time - piercingColdActive > 15) {
					NetworkpiercingColdActive = -1;
					foreach (Soldier s in spawnedSoldiers) {
						s.clearPiercingCold ();
						if (s.ammunition != null) {
							s.ammunition.NetworkpiercingCold = false;
						}
					}
				}

				// Only the first fort in this spawner's list decides ownership: if it belongs to
				// another faction, or the list is empty, this spawner is marked the loser and the
				// other one the winner.
				bool isMine = false;
				if (spawnedSnowForts.Count > 0) {
					SnowFort sf = (SnowFort)spawnedSnowForts [0];
					if (sf.faction == faction)
						isMine = true;
				}
				if (spawnedSnowForts.Count == 0 || isMine == false) {
					//if you have no forts but you own the fort list, someone else owns it - you lost, and the null check for other spawner will kick in
					Networkwinner = false;
					if (otherSpawner != null)
						otherSpawner.Networkwinner = true;
				}
				else if(otherSpawner != null && otherSpawner.spawnedSnowForts.Count == 0){
					// Reached only when this spawner owns its first fort and the other spawner has
					// no forts left.
					Networkwinner = true;
					otherSpawner.Networkwinner = false;
				}

				// With no other spawner present, this faction is shown the win message and the GUI
				// is hidden.
				if (otherSpawner == null) {
					//you win!
					Rpc_ShowWinLossMessage (faction, true);
					Rpc_HideGUI();
				}
				// Because this whole check repeats every tenth frame, these RPCs are sent again
				// each time while winner stays true.
				if (winner) {
					//you lose, other player already won!
					Rpc_ShowWinLossMessage (faction, false);
					Rpc_SetWinOrLoss (faction);
					Rpc_HideGUI();
				}
			}
		}

		//hide exposed soldier upgrade interfaces
		if (Time.frameCount % 30 == 0) {
			if (currentSelection == null || currentSelection != null && currentSelection.GetType() != typeof(Soldier)) {
				foreach (Soldier s in spawnedSoldiers) {
					s.hideUpgradeInterface ();
				}
			}
		} 

		// UI refresh runs every sixth frame on every instance, reading values the server computes
		// further down.
		if (Time.frameCount % 6 == 0) {

			updateEnergyBars ();

			//update credits UI
			if (isLocalPlayer && txt_Credits != null) {
				txt_Credits.text = credits.ToString () + " credits";
				// A scale above 1 shrinks by 5% per refresh until it drops to 1 or below; for
				// example 1.2 goes 1.14, 1.083, 1.029, 0.977 and then stops.
				if (txt_Credits.transform.localScale.x > 1) {
					txt_Credits.transform.localScale = new Vector3 (txt_Credits.transform.localScale.x * .95f, txt_Credits.transform.localScale.x * .95f, txt_Credits.transform.localScale.x * .95f);
				}
			}

			//update soldier count UI
			if (txt_SoldierCount != null) {
				txt_SoldierCount.text = spawnedSoldiers.Count + " / " + calculateMaxSoldiers () + " soldiers";
			}

			//enable and disable buttons
			if (btn_Builder != null && btn_Defender != null && btn_Hurler != null) {

				// While placing, all unit buttons are disabled, and of the three build buttons
				// only the one matching the object being placed is left alone; currentSelection
				// must be non-null here.
				if (placing) {
					//disable all buttons (un-disable place button, which is disabled by default anyway)
					btn_Builder.disableButton();
					btn_Catapult.disableButton();
					btn_Defender.disableButton();
					btn_Hurler.disableButton();

					if(currentSelection.GetComponent<SnowFort>()){
						btn_Snowman.disableButton();
						btn_Barrier.disableButton();
					}
					else if(currentSelection.GetComponent<Snowman>()){
						btn_Snowfort.disableButton();
						btn_Barrier.disableButton();
					}
					else if(currentSelection.GetComponent<Barrier>()){
						btn_Snowfort.disableButton();
						btn_Snowman.disableButton();
					}

				} else {

					// Each button needs both the one-second global cooldown and its own
					// server-computed readiness flag.
					if (btn_Hurler != null) btn_Hurler.GetComponent<Button> ().interactable = globalReady ? hurlerReady : false;
					if (btn_Defender != null) btn_Defender.GetComponent<Button> ().interactable = globalReady ? defenderReady : false;
					if (btn_Builder != null) btn_Builder.GetComponent<Button> ().interactable = globalReady ? builderReady : false;
					if (btn_Catapult != null) btn_Catapult.GetComponent<Button> ().interactable = globalReady ? catapultReady : false;


					// Build buttons use fixed credit thresholds here: 250 for a fort or snowman,
					// 150 for a barrier.
					if(btn_Snowfort != null) btn_Snowfort.GetComponent<Button>().interactable = globalReady ? credits >= 250 : false;
					if(btn_Snowman != null) btn_Snowman.GetComponent<Button>().interactable = globalReady ? credits >= 250 : false;
					if(btn_Barrier != null) btn_Barrier.GetComponent<Button>().interactable = globalReady ? credits >= 150 : false;
				}

				if (btn_RequestTransport != null) btn_RequestTransport.GetComponent<Button> ().interactable = globalReady ? transportReady : false;

				if (btn_RequestMedic != null) btn_RequestMedic.GetComponent<Button> ().interactable = globalReady ? medicReady : false;

				if (btn_PiercingCold != null) btn_PiercingCold.GetComponent<Button>().interactable = globalReady ? piercingColdReady : false;

				// Flash freeze also requires a selected soldier, since it acts on that soldier.
				if (btn_FlashFreeze != null) btn_FlashFreeze.GetComponent<Button> ().interactable = globalReady && currentSelection != null && currentSelection.GetComponent<Soldier> () != null ? flashFreezeReady : false;

				bool canEmergencyPromote = false;
				if (btn_EmergencyFieldPromotion != null && currentSelection != null) {
					if (currentSelection.GetComponent<Soldier> () != null) {
						Soldier s = currentSelection.GetComponent<Soldier> ();
						// Cost grows with level: with a level 2 soldier and an energy cost of 10,
						// at least 20 energy is needed; level 4 and above can never be promoted.
						if (s.level <= 3 && currentEnergy >= (s.level * emergencyPromotionEnergyCost))
							canEmergencyPromote = true;
					}
				}

				if (btn_EmergencyFieldPromotion != null) btn_EmergencyFieldPromotion.GetComponent<Button> ().interactable = globalReady && canEmergencyPromote ? emergencyPromotionReady : false;
			}
		}

		// Counts new single-finger touches; the timer below starts with the first tap and clears
		// both counters after 0.5 seconds, giving a half-second tap window.
		if (Input.touchCount == 1) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				tapCount += 1;
			}
		}
		if(tapCount > 0){
			doubleTapTimer += Time.deltaTime;
		}

		if (doubleTapTimer > 0.5f) {
			doubleTapTimer = 0;
			tapCount = 0;
		}

		// Placing input is ignored for 30 frames after placement starts, so the press that opened
		// placement does not also confirm it.
		if (placing && Time.frameCount - placingTime > 30) {

			if (Input.touchCount > 0) {
				Debug.Log ("PointIsOverUI (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y) :" + PointIsOverUI (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y));
				Debug.Log ("Input.GetTouch (0).tapCount" + Input.GetTouch (0).tapCount);
			}


			// Confirmation needs a tap that is not over UI: either no touch is active or the first
			// touch lies outside UI.
			if (tapCount >= 1 && (Input.touchCount == 0 || (Input.touchCount > 0 && !PointIsOverUI (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y)))) {

				// On touch devices a dragging finger does not confirm, which keeps panning from
				// placing the object.
				if (!Input.touchSupported || (Input.touchCount > 0 && Input.GetTouch (0).phase != TouchPhase.Moved)) {

					// The object is placed only if its own type reports a valid build position;
					// any invalid spot cancels the spawn instead.
					if ((currentSelection.GetComponent<SnowFort>() != null && currentSelection.GetComponent<SnowFort>().checkIfValidBuildPosition()) || (currentSelection.GetComponent<Snowman>() != null && currentSelection.GetComponent<Snowman>().checkIfValidBuildPosition()) || (currentSelection.GetComponent<Barrier>() != null && currentSelection.GetComponent<Barrier>().checkIfValidBuildPosition())) {

						if(currentSelection.GetComponent<SnowFort>() != null){
							placeFort(false);
						}
						else if(currentSelection.GetComponent<Snowman>() != null){
							placeSnowman(false);
						}
						else if(currentSelection.GetComponent<Barrier>() != null){
							placeBarrier(false);
						}

					} else {
						cancelSpawn ();
					}
				}

			}
			else if (!Input.touchSupported && Input.GetMouseButtonDown (0)) {
				// With a mouse, clicking on a UI element while placing cancels the placement.
				if (EventSystem.current.IsPointerOverGameObject ()) {
					cancelSpawn ();
				}
			} else if (Input.touchSupported && Input.touchCount > 0 && PointIsOverUI (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y)) {
				// On touch devices, touching a UI element while placing cancels the placement.
				cancelSpawn ();
			}
		}


		//select a soldier
		if (isLocalPlayer && !placing && Input.GetMouseButtonDown (0)) {

			// Soldiers can only be selected on this faction's own layer.
			string soldierLayer = "Faction0Soldiers";
			if (this.faction == 1)
				soldierLayer = "Faction1Soldiers";

			// A zero-direction raycast acts as a point test at the cursor's world position, masked
			// to that layer.
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0f)), Vector3.zero, 100f, 1 << LayerMask.NameToLayer (soldierLayer));

			if (hit != null && hit.transform != null && hit.transform.GetComponent<Soldier> () != null) {

				// Selecting a soldier drops any pending placement first.
				cancelSpawn ();
				currentSelection = hit.transform.gameObject;
			} else if (currentSelection != null && currentSelection.GetComponent<Soldier>() != null && !EventSystem.current.IsPointerOverGameObject() && Input.touchCount > 0 && !PointIsOverUI(Input.GetTouch (0).position.x, Input.GetTouch (0).position.y)) {
				// Deselection needs an active touch outside UI, so a plain mouse click on empty
				// ground keeps the current soldier selected.
				currentSelection.GetComponent<Soldier> ().hideInterface( true);
				currentSelection = null;
			}
		}


		// Readiness flags are computed only on the server every fourth frame and synced, so all
		// clients show the same button states.
		if (isServer && Time.frameCount % 4 == 0) {

			//calculate counts, readiness, etc. here so all clients can use those values in ui.
			bool canSpawn = spawnedSoldiers.Count < calculateMaxSoldiers ();

			NetworkglobalReady = Time.time - cooldown_Global > 1;
			// Unit cooldowns are 5, 8, 10 and 20 seconds, and each also needs enough credits and a
			// free soldier slot.
			NetworkhurlerReady = Time.time - cooldown_Hurler > 5 && credits >= hurlerCost && canSpawn;
			NetworkdefenderReady = Time.time - cooldown_Defender > 8 && credits >= defenderCost && canSpawn;
			NetworkbuilderReady = Time.time - cooldown_Builder > 10 && credits >= builderCost && canSpawn;
			NetworkcatapultReady = Time.time - cooldown_Catapult > 20 && credits >= catapultCost && canSpawn;

			NetworktransportReady = currentEnergy >= transportEnergyCost;
			NetworkmedicReady = currentEnergy >= medicEnergyCost;

			if (currentSelection != null && currentSelection.GetComponent<Soldier> ()) {

				// Updated only while a soldier is selected; otherwise the last value stays.
				NetworkemergencyPromotionReady = credits >= emergencyPromotionCost && currentEnergy >= (emergencyPromotionEnergyCost * currentSelection.GetComponent<Soldier> ().level) ;
			}
			NetworkflashFreezeReady = credits >= flashFreezeCost && currentEnergy >= flashFreezeEnergyCost ;
			NetworkpiercingColdReady = credits >= piercingColdCost && currentEnergy >= piercingColdEnergyCost ;
		}

		// Income arrives every 5 seconds unless economyOverride is set, and negative credits are
		// raised to 0 first.
		if (isServer && Time.time - lastIncomeTime > 5f && !economyOverride) {

			if (credits < 0) {
				Networkcredits = 0;
			}

			lastIncomeTime = Time.time;
			Networkcredits = credits + calculateIncome ();
		}

		if (isServer && Time.time - lastEnergyRegenTime > .5f) {
			// Regeneration is applied every half second at half the per-second rate, for example a
			// rate of 4 adds 2 per tick, then clamped to maxEnergy.
			NetworkcurrentEnergy = currentEnergy + (calculateEnergyRegen () * .5f);
			if (currentEnergy > maxEnergy)
				NetworkcurrentEnergy = maxEnergy;
			lastEnergyRegenTime = Time.time;

			// An item slot whose start time is not -1 is active and keeps its charge at 0;
			// otherwise it gains 0.5 per tick, capped at 100, so a full recharge from 0 takes 200
			// ticks or 100 seconds.
			if (activateItemStartTimes [0] != -1)
				ItemEnergyBarCharges [0] = 0;
			else {
				ItemEnergyBarCharges [0] += .5f;
				if (ItemEnergyBarCharges [0] > 100)
					ItemEnergyBarCharges [0] = 100;
			}
			if (activateItemStartTimes [1] != -1)
				ItemEnergyBarCharges [1] = 0;
			else {
				ItemEnergyBarCharges [1] += .5f;
				if (ItemEnergyBarCharges [1] > 100)
					ItemEnergyBarCharges [1] = 100;
			}
		}

		if (Time.frameCount % 120 == 0 && isServer) {

			// Charges change only on the server and are pushed to clients every 120 frames.
			Rpc_UpdateItemCharges (ItemEnergyBarCharges);
		}
		if (Time.frameCount % 30 == 0) {
			enableOrDisableItemButtons ();
		}

		// The selected soldier's interface is shown again every frame.
		if (currentSelection != null && currentSelection.GetComponent<Soldier> ()) {
			currentSelection.GetComponent<Soldier> ().showInterface ();
		}

		//CONSTRUCTION ZONES
		if (Time.frameCount % 20 == 0 && isLocalPlayer) {

			// No-construction zones are tinted darker while placing and returned to their normal
			// tint otherwise.
			if (placing) {
				foreach (GameObject g in noConstructionZoneGOs) {
					g.GetComponent<SpriteRenderer> ().color = new Color (.8f, .8f, .8f, 1f);
				}
			} else {
				foreach (GameObject g in noConstructionZoneGOs) {
					g.GetComponent<SpriteRenderer> ().color = new Color (.902f, .921f, .941f, 1f);
				}
			}
		}

		//EXPIRE ITEMS EFFECTS
		if (Time.frameCount % 30 == 0) {
			if (activateItemStartTimes [0] > -1 || activateItemStartTimes [1] > -1) {
				int changed = -1;
				// Each item slot expires 15 s after activation. If both are due in the same check,
				// slot 0 expires now and slot 1 at the next check, so each one's effects are reverted.
				if (activateItemStartTimes [0] > -1 && Time.time - activateItemStartTimes [0] > 15) {
					activateItemStartTimes [0] = -1;
					changed = 0;
				}
				else if (activateItemStartTimes [1] > -1 && Time.time - activateItemStartTimes [1] > 15) {
					activateItemStartTimes [1] = -1;
					changed = 1;
				}
				if (changed > -1) {
					ParticleSystem chargedParticles = null;
					foreach (Soldier s in spawnedSoldiers) {
						// activeRelics is a comma-separated list with one code per item slot; the
						// code in the slot that just expired picks which effect is undone, and it
						// applies to every soldier.
						if ((changed == 0 && (activeRelics.Split (',') [0] == "1" || activeRelics.Split (',') [0] == "100")) || (changed == 1 && (activeRelics.Split (',') [1] == "1" || activeRelics.Split (',') [1] == "100"))) { //expire extra ammo

							// Soldier kinds are matched by type name, so only these exact class
							// names get their particles stopped and ammo cleared.
							if (s.GetType () + "" == "Hurler" || s.GetType () + "" == "Defender") {
								chargedParticles = s.transform.Find ("torso/upperArmF/forearmF/gloveF/ChargedParticles").GetComponent<ParticleSystem> ();
								chargedParticles.emissionRate = 0;
								s.ammo = 0;
							}
						}
						else if ((changed == 0 && (activeRelics.Split (',') [0] == "2" || activeRelics.Split (',') [0] == "200")) || (changed == 1 && (activeRelics.Split (',') [1] == "2" || activeRelics.Split (',') [1] == "200"))) { //extra damage

						}
						else if ((changed == 0 && (activeRelics.Split (',') [0] == "3" || activeRelics.Split (',') [0] == "300")) || (changed == 1 && (activeRelics.Split (',') [1] == "3" || activeRelics.Split (',') [1] == "300"))) { //invulnerability
							if (s.GetType () + "" == "Hurler" || s.GetType () + "" == "Defender" || s.GetType () + "" == "Builder") {
								chargedParticles = s.transform.Find ("torso/ChargedParticles").GetComponent<ParticleSystem> ();
								chargedParticles.emissionRate = 0;
							} else if (s.GetType () + "" == "Catapult") {
								chargedParticles = s.transform.Find ("Operator/torso/ChargedParticles").GetComponent<ParticleSystem> ();
								chargedParticles.emissionRate = 0;
							}
							// Invulnerability is cleared for every soldier, while the particle
							// effect is stopped only for the named kinds.
							s.invulnerable = false;
						}
						else if ((changed == 0 && (activeRelics.Split (',') [0] == "5" || activeRelics.Split (',') [0] == "500")) || (changed == 1 && (activeRelics.Split (',') [1] == "5" || activeRelics.Split (',') [1] == "500"))) { //speed burst
							
							if (s.GetType () + "" == "Hurler" || s.GetType () + "" == "Defender" || s.GetType () + "" == "Builder") {
								chargedParticles = s.transform.Find ("torso/ChargedParticles").GetComponent<ParticleSystem> ();
								chargedParticles.emissionRate = 0;
							} else if (s.GetType () + "" == "Catapult") {
								chargedParticles = s.transform.Find ("Operator/torso/ChargedParticles").GetComponent<ParticleSystem> ();
								chargedParticles.emissionRate = 0;
							}
							// The flag guard makes the slowdown happen once per burst; for example
							// walkForce 100 returns to 60.
							if (s.speedBurst == true) {
								s.speedBurst = false;
								s.walkForce = s.walkForce * .6f;
							}
						}
					}
				}
			}
		}
	}

	// The first destroyed entry of a list (or null): Unity's runtime matched a destroyed object
	// to null in ArrayList.Remove(null); .NET compares references only, so callers pass it here.
	public static object destroyedEntry (System.Collections.ArrayList list) {
		// The comparison goes through UnityEngine.Object's equality, so destroyed objects count as
		// null, and so does any entry that is not a UnityEngine.Object at all.
		foreach (object entry in list) {
			if (entry as Object == null)
				return entry;
		}
		// Returning null makes the caller's Remove a no-op unless the list holds an actual null
		// reference.
		return null;
	}
}
