/*
 * Drives a networked catapult unit that stands or walks along a lane, finds enemies or enemy
 * structures in front of it, and lobs a held snowball at them on a ballistic arc. The server runs
 * performBehaviours every frame, recomputing state flags only on even frames from
 * checkForEnemyInRange and, when holding position, checkForEnemyStructuresInRange, then feeds them
 * to the animator. attack picks a target with getNearestEnemyOrStructure, solves a launch angle
 * with FiringElevationAngle and sends the velocity to the snowball by RPC. ClientRpc methods
 * mirror snowball setup, faction and death on clients. The spawners array, throwingPower and the
 * synced holdingPosition flag are shared by range checks, targeting, attack and upgrades.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Catapult : Soldier {


    	public GameObject snowballPrefab;
    	/// <summary>
    	/// Spawned at obstacleDestroyingContact's position by Rpc_DamageBarrierSnowImpact.
    	/// </summary>
    	public GameObject snowImpactPrefab;
	/// <summary>
	/// Set in setFaction to the child named "bootContact"; it stays null if no such child exists.
	/// </summary>
	public GameObject obstacleDestroyingContact;
	/// <summary>
	/// When true the unit never walks, uses its full range instead of half, also targets structures
	/// in performBehaviours, and its shots deal 3 damage instead of 2.
	/// </summary>
	[SyncVar]
	public bool holdingPosition;

	// Use this for initialization
	void Start () {

		// Range per unit varies between 35 and 38; with 36 the range checks use 39.6 while holding
		// position and 19.8 otherwise.
		throwingPower = Random.Range(35.0f, 38.0f);
		walkForce = 0.75f;
		//check for relic effects
		if(spawners == null){
			spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		}
		foreach(Spawner spawner in spawners){
			if(spawner.faction == faction){
				// Break leaves only this spawner's relic list, so a later spawner of the same
				// faction can still overwrite walkForce.
				foreach(string relic in spawner.activeRelics.Split(',')){
					if(relic == "4"){//speed boost
						walkForce = 0.9f;
						break;
					}else if(relic == "400"){//speed boost
						walkForce = 1.0f;
						break;
					}
				}
			}
		}
		if(GameObject.Find("SinglePlayerGame") != null){
			// In a single-player scene the NetworkAnimator is switched off.
			GetComponent<NetworkAnimator>().enabled = false;
		}


	}

	void OnDestroy () {
		if(isServer){
		}
	}

	[ClientRpc]
	public override void Rpc_SetFaction(int faction){
		setFaction(faction);
	}

	[ClientRpc]
	public void Rpc_SetSnowball(NetworkInstanceId snowballID){
		// Makes the networked snowball this unit's held ammunition, made kinematic, without
		// collider and invisible until attack launches it.
		GameObject snowball = ClientScene.FindLocalObject(snowballID);
		ammunition = snowball.GetComponent<Snowball>();
		ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
		ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		ammunition.faction = faction;
		ammunition.size = 2;
		ammunition.damage = 2;
		ammunition.gameObject.transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
	}

	public void setFaction(int faction){
		base.setFaction(faction);
		// Besides recording the boot contact, flips each child named "breath" (any case) by 180
		// degrees about y for faction 1.
		Transform[] transforms = getChildren(transform);
		for (int i = 0; i < transforms.Length; ++i) {
			if(transforms[i].gameObject.name == "bootContact"){
				obstacleDestroyingContact = transforms[i].gameObject;
			}
			if (this.faction == 1) {
				if (transforms [i].gameObject.name.ToLower () == "breath") {
					transforms [i].gameObject.transform.eulerAngles = new Vector3 (transforms [i].gameObject.transform.eulerAngles.x, transforms [i].gameObject.transform.eulerAngles.y + 180, transforms [i].gameObject.transform.eulerAngles.z);
				}
			}
		}
	}

	public override void performBehaviours(){
		// State is decided only on the server; clients receive it through the animator and RPCs.
		if(isServer){
			// Experience and status are reset on every call, not only on even frames.
			experience = 0;

			currentStatus = 0;
			// Flags are recomputed every second frame, while the animator bools below are written
			// every frame from the latest values.
			if(Time.frameCount % 2 == 0){
				
				falling = false;
				
				if(dieing){
					falling = false;
					blocked = false;
				}

				bool globalRangeCheck = checkForEnemyInRange();
				// Structures count toward the attack decision only while holding position; a
				// walking catapult ignores forts and barriers here.
				if (holdingPosition && !globalRangeCheck) {
					globalRangeCheck = checkForEnemyStructuresInRange ();
				}

				if(health <= 0){//die!!!
					// Health at or below zero starts death on all clients, and no other flags are
					// updated this pass.
					Rpc_StartDeath();
				}else{
					if(falling){//falling
						walking = false;
						loading = false;
						attacking = false;
						inSlot = false;
						loadingStarted = false;
					}
					
					inSlot = false;
					
					if(blocked){//blocked
						walking = false;
						loadingStarted = false;
						
					}

					if(globalRangeCheck){
						attacking = true;
					}else{
						attacking = false;
					}

					if(attacking){//attacking
						walking = false;
						falling = false;
						blocked = false;
						loading = false;
					}

					if(!blocked && !falling && !attacking && !holdingPosition){//walking
						walking = true;
					}else{
						walking = false;
					}

					// Idling is true only when none of attacking, walking or falling is set.
					idling = !(attacking || walking || falling);
				}
				
				// Whenever the unit is not walking here its horizontal velocity is set to zero.
				if(walking){
					falling = false;
				}else if(falling == false || dieing == true){
					body2D.velocity = Vector2.right * 0;
				}
				
			}
			anim.SetBool("Walking", walking);
			anim.SetBool("Firing", attacking);
		}
	}

	/// <summary>
	/// Returns true for the first living enemy soldier that is within reach, in front of the unit,
	/// and either in its lane or, from lane 1, past a minimum-range marker.
	/// </summary>
	public override bool checkForEnemyInRange(){
		GameObject[] minRangeMarkers = GameObject.FindGameObjectsWithTag("highGroundTargetMinimumLimit_Faction" + faction);
		
		foreach(Spawner spawner in spawners){
			if(spawner.faction != faction){
				foreach(Soldier soldier in spawner.spawnedSoldiers){
					if(soldier != null && !soldier.dieing && soldier.dead == -1 && soldier.health > 0 && soldier != this && soldier.faction != faction){
						Vector3 relativeLocation = soldier.gameObject.transform.position - transform.position; 
						relativeLocation.y = 0;
						// Height difference shortens the distance for lower targets: 20 units away
						// and 5 units below gives 15; 5 above gives 25.
						float relativeDistance = relativeLocation.magnitude - (transform.position.y - soldier.transform.position.y);
						// Gives the sign of the x offset for the facing test below; only the sign
						// of x is read, so the offset is normalized rather than divided by the
						// height-adjusted distance, which can be zero or negative.
						Vector3 relativeNormal = relativeLocation.normalized;
						float usedThrowingPower = throwingPower * 1.1f;
						if(!holdingPosition){
							usedThrowingPower *= 0.5f;
						}
						if(relativeDistance < usedThrowingPower){
							// Faction 0 faces +x and faction 1 faces -x; only targets on the
							// facing side count.
							if(faction == 0 && relativeNormal.x > 0 || faction == 1 && relativeNormal.x < 0){
								if(Mathf.Abs(soldier.currentLane - currentLane) < 1){
									return true;
								}else{
									// Only from lane 1 can another lane be hit, and only if the
									// unit is on its own side of a marker and the soldier is
									// beyond it.
									if(currentLane == 1){
										if(faction == 0){
											foreach(GameObject minRange in minRangeMarkers){
												if(transform.position.x < minRange.transform.position.x){
													if(soldier.transform.position.x > minRange.transform.position.x){
														return true;
													}
												}
											}
										}else if(faction == 1){
											foreach(GameObject minRange in minRangeMarkers){
												if(transform.position.x > minRange.transform.position.x){
													if(soldier.transform.position.x < minRange.transform.position.x){
														return true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same reach and facing test as checkForEnemyInRange, but for built enemy snow forts
	/// and barriers in the same lane, with no marker rule.
	/// </summary>
	public bool checkForEnemyStructuresInRange(){
		foreach(Spawner spawner in spawners){
			if(spawner.faction != faction){
				foreach(SnowFort snowfort in spawner.spawnedSnowForts){
					if(snowfort != null && snowfort.built && snowfort.faction != faction && Mathf.Abs(snowfort.currentLane - currentLane) < 1){
						Vector3 relativeLocation = snowfort.gameObject.transform.position - transform.position; 
						relativeLocation.y = 0;
						float relativeDistance = relativeLocation.magnitude - (transform.position.y - snowfort.transform.position.y);
						Vector3 relativeNormal = relativeLocation.normalized;
						float usedThrowingPower = throwingPower * 1.1f;
						if(!holdingPosition){
							usedThrowingPower *= 0.5f;
						}
						if(relativeDistance < usedThrowingPower){
							if(faction == 0 && relativeNormal.x > 0 || faction == 1 && relativeNormal.x < 0){
								return true;
							}
						}
					}
				}
				foreach(Barrier barrier in spawner.spawnedBarriers){
					if(barrier != null){
						// A barrier counts while either its top or its bottom still has health.
						if(barrier.top.health > 0 || barrier.bottom.health > 0){
							if(barrier.faction != faction && Mathf.Abs(barrier.currentLane - currentLane) < 1){
								Vector3 relativeLocation = barrier.gameObject.transform.position - transform.position; 
								relativeLocation.y = 0;
								float relativeDistance = relativeLocation.magnitude - (transform.position.y - barrier.transform.position.y);
								Vector3 relativeNormal = relativeLocation.normalized;
								float usedThrowingPower = throwingPower * 1.1f;
								if(!holdingPosition){
									usedThrowingPower *= 0.5f;
								}
								if(relativeDistance < usedThrowingPower){
									if(faction == 0 && relativeNormal.x > 0 || faction == 1 && relativeNormal.x < 0){
										return true;
									}
								}
							}
						}
					}
				}
			}
		}		
		return false;
	}

	public void attack() {
		if (isServer) {
			// The flash-freeze flag is cleared once the held snowball no longer has it.
			if (flashFreeze == true) {
				if (ammunition != null) {
					if (ammunition.flashFreeze == false) {
						flashFreeze = false;
					}
				}
			} 
			GameObject target = getNearestEnemyOrStructure ();
			if (target != null) {
				// Attack reach is throwingPower times 1.25 horizontally, wider than the 1.1 used
				// by the range checks, so a target found there is rarely refused here.
				if (Mathf.Abs (target.transform.position.x - transform.position.x) < throwingPower * 1.25) {
					Vector3 startPosition = transform.position;
					if (faction == 1) {
						// For faction 1 the aiming start is moved 2 units to +x; only the aiming
						// direction uses it, while distance is measured from the "Ammo" child.
						startPosition = new Vector3 (transform.position.x + 2, transform.position.y, transform.position.z);
					}
					// Soldiers are aimed at 2 units above their position with up to 2 units of
					// horizontal scatter; structures get up to 2.5 units of scatter at their own
					// height.
					Vector3 targetLocation = new Vector3 ((target.transform.position.x + Random.Range (-2.0f, 2.0f)), (target.transform.position.y + 2), target.transform.position.z);
					if (target.GetComponent<Soldier> () == null) {
						targetLocation = new Vector3 ((target.transform.position.x + Random.Range (-2.5f, 2.5f)), (target.transform.position.y), target.transform.position.z);
					}
					ammunition.lane = currentLane;
					ammunition.startPosition = getDescendant (transform, "Ammo").transform.position;
					float usedThrowingPower = throwingPower * 1.1f;
					if (!holdingPosition) {
						usedThrowingPower *= 0.5f;
						ammunition.damage = 2;
					} else {
						ammunition.damage = 3;
					}
					Vector3 direction = (targetLocation - startPosition).normalized;
					float distance = Vector3.Distance (targetLocation, ammunition.startPosition);
					// As in the range checks, a target below the launch point shortens the
					// effective distance.
					distance -= ammunition .startPosition.y - targetLocation.y;
					float velocityMultiplier = 0.1f;
					float angle = FiringElevationAngle (Physics.gravity.magnitude, distance, usedThrowingPower * velocityMultiplier);
					if (float.IsNaN (angle)) {
						// Speed starts at a tenth of the range and grows in tenths until the angle
						// is solvable; with g 9.81, distance 20 and range 39.6, speed 3.96 gives
						// 12.5 inside asin, while multiplier 0.4 gives speed 15.84, ratio 0.782
						// and an angle of about 25.7 degrees. If no multiplier up to about 1
						// works, the angle stays NaN.
						while (float.IsNaN (angle) && velocityMultiplier <= 1.0f) {
							velocityMultiplier += 0.1f;
							angle = FiringElevationAngle (Physics.gravity.magnitude, distance, usedThrowingPower * velocityMultiplier);
						}
					}
					if (faction == 1) {
						// The rotation's z is a quaternion component, not degrees; at -0.2 the
						// angle grows by 72.
						if (transform.rotation.z < -0.1f) {
							angle += -transform.rotation.z * 360.0f;
						}
					}
					// Local up is tilted by the elevation plus the unit's z rotation, then turned
					// about local up toward the target direction and scaled by the chosen speed.
					Vector3 dirVector = Quaternion.AngleAxis (angle + transform.eulerAngles.z, transform.right) * transform.up;
					float rotationAngle = AngleBetweenAboutAxis (transform.TransformDirection (transform.forward), direction, transform.up);
					Vector3 initialVelocity = (Quaternion.AngleAxis (rotationAngle, transform.up) * dirVector) * (usedThrowingPower * velocityMultiplier);

					ammunition.lane = currentLane;
					ammunition.Rpc_PrecisionLaunch(initialVelocity, ammunition.startPosition);

				}

			}
		}
	}

	/// <summary>
	/// Decides whether a soldier may be targeted by lane: from lane 1 toward a lower lane it must
	/// lie beyond a marker the unit has not passed, otherwise the lanes must differ by less than 1.
	/// </summary>
	public bool checkAttackSiteLine(Soldier currentSoldier, GameObject[] minRangeMarkers){
		if (currentLane == 1f && currentSoldier.currentLane < 1) {
			if (faction == 0) {
				foreach (GameObject minRange in minRangeMarkers) {
					
					if (transform.position.x < minRange.transform.position.x) {
						if (currentSoldier.transform.position.x > minRange.transform.position.x) {
							return true;
						}
					}
				}
			} else if (faction == 1) {
				foreach (GameObject minRange in minRangeMarkers) {
					if (transform.position.x > minRange.transform.position.x) {
						if (currentSoldier.transform.position.x < minRange.transform.position.x) {
							return true;
						}
					}
				}
			}
		} else {
			if (Mathf.Abs (currentLane - currentSoldier.currentLane) < 1) {
				return true;
			}else if(currentLane == 0 && currentSoldier.currentLane == 0){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Goes through enemy spawners, keeping the nearest facing soldier, else the nearest facing
	/// built fort or standing barrier in the lane; the chosen target carries over from one spawner
	/// to the next.
	/// </summary>
	public GameObject getNearestEnemyOrStructure(){
		GameObject target = null;
		GameObject[] minRangeMarkers = GameObject.FindGameObjectsWithTag("highGroundTargetMinimumLimit_Faction" + faction);
		foreach(Spawner spawner in spawners){
			if(spawner.faction != faction){
				foreach(Soldier soldier in spawner.spawnedSoldiers){
					if (soldier != null && soldier != this && soldier.faction != faction && checkAttackSiteLine (soldier, minRangeMarkers)) {
						// The first facing soldier allowed by checkAttackSiteLine may be in
						// another lane, but only same-lane soldiers can replace it as nearer.
						if (!target && soldier != null && soldier.health > 0) {
							if (faction == 0 && soldier.transform.position.x > transform.position.x || faction == 1 && soldier.transform.position.x < transform.position.x) {
								target = soldier.gameObject;
							}
						}
						if (target != null && soldier != null && soldier.health > 0) {
							if (Mathf.Abs (soldier.currentLane - currentLane) < 1) {
								if ((faction == 0 && soldier.transform.position.x > transform.position.x) || (faction == 1 && soldier.transform.position.x < transform.position.x)) {
									if (Vector3.Distance (soldier.gameObject.transform.position, transform.position) < Vector3.Distance (target.transform.position, transform.position)) {
										target = soldier.gameObject;
									}
								}
							}
						}
					}
				}
				if (target == null) {
					target = null;
				} else if (Mathf.Abs (target.transform.position.x - transform.position.x) > throwingPower * 1.25) {
					target = null;
				}
				if (target == null) {
					List<GameObject> structures = new List<GameObject> ();
					foreach (SnowFort snowFort in spawner.spawnedSnowForts) {
						if (snowFort != null && snowFort.faction != faction && Mathf.Abs (snowFort.currentLane - currentLane) < 1 && snowFort.built) {
							structures.Add (snowFort.gameObject);
						}
					}
					foreach (Barrier barrier in spawner.spawnedBarriers) {
						// As in checkForEnemyStructuresInRange, a barrier is listed while either
						// its top or its bottom has health.
						if (barrier != null && barrier.faction != faction && Mathf.Abs (barrier.currentLane - currentLane) < 1 && (barrier.top.health > 0 || barrier.bottom.health > 0)) {
							structures.Add (barrier.gameObject);
						}
					}
					foreach (GameObject structure in structures) {
						if (structure != null) {
							if (target == null) {
								if (faction == 0 && structure.transform.position.x > transform.position.x || faction == 1 && structure.transform.position.x < transform.position.x) {
									target = structure;
								}
							} 
							if (target != null) {
								if ((faction == 0 && structure.transform.position.x > transform.position.x) || (faction == 1 && structure.transform.position.x < transform.position.x)) {
									if (Vector3.Distance (structure.transform.position, transform.position) < Vector3.Distance (target.transform.position, transform.position)) {
										target = structure;
									}
								}
							}
						}
					}
				}
			}
		}
		return target;
	}

	//Signed angle when viewed from normal to v1->v2
	public static float AngleBetweenAboutAxis (Vector3 v1, Vector3 v2, Vector3 n) {
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}

	private float FiringElevationAngle(float gravity, float distance, float initialVelocity){
		// Solves the range formula d = v² sin(2θ) / g for the lower angle, so results lie between
		// -45 and 45 degrees; when g·d exceeds v² the asin input leaves [-1, 1] and the result is
		// NaN.
		return 0.5f * Mathf.Asin (gravity * distance / (initialVelocity * initialVelocity)) * Mathf.Rad2Deg;
	}

	[ClientRpc]
	public void Rpc_LaunchSnowball(Vector3 startPosition, float angle, float power){
		ammunition.startPosition = startPosition;
		ammunition.angle = angle;
		ammunition.power = power;
		ammunition.faction = faction;
		ammunition.Rpc_SetInitialLaunch();
	}

	public override void damageBarrier(){
		if(isServer){
		}
	}

	[ClientRpc]
	public void Rpc_DamageBarrierSnowImpact(){
		// Needs obstacleDestroyingContact, which setFaction assigns.
		Instantiate (snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation);
	}

	[ClientRpc]
	public void Rpc_StartDeath(){
		if (!dieing) {
			// The death animation is triggered only on the first call; later calls just reapply
			// the stopped state.
			anim.SetBool ("Dieing", true);
		}
		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;
		body2D.velocity = Vector2.right * 0;
		// The body is stopped, made kinematic and has its child colliders disabled so it can no
		// longer be hit or pushed.
		body2D.isKinematic = true;
		// The transform argument converts to true through Unity's object-to-bool conversion, so
		// inactive children's colliders are included too.
		Collider2D[] childBodies = gameObject.GetComponentsInChildren<Collider2D>(transform);
		foreach(Collider2D body in childBodies){
			body.enabled = false;
		}
		if(interfaceActive){
			hideInterface(true);
		}
	}

	public void showControlInterface(){
		foreach(Spawner spawner in spawners){
			if(spawner.isLocalPlayer && spawner.faction == faction){
			}
		}
	}

	public override void showUpgradeInterface(){
		base.showUpgradeInterface();

		foreach(Spawner spawner in spawners){
			if(spawner.isLocalPlayer && spawner.faction == faction){
				// Each of these three buttons is usable only with credits of at least 100 per
				// level, such as 200 at level 2.
				spawner.btn_UpgradeHealth.GetComponent<Button>().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeSnowballs.GetComponent<Button>().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeRange.GetComponent<Button>().interactable = spawner.credits >= level * 100;
				// Speed, building speed and accuracy buttons are first placed at z -1000 above the
				// unit; the level then decides which three are placed at z -14 in an arc.
				spawner.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				spawner.btn_UpgradeAccuracy.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
				if(level == 1){
					spawner.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 5, -14);
					spawner.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6, -14);
					spawner.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 5, -14);
				}
				if(level == 2){
					// From level 2 on, the speed button takes the left slot that the health button
					// has at level 1.
					spawner.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 5, -14);
					spawner.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6, -14);
					spawner.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 5, -14);
				}
				if(level == 3){
					spawner.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x - 2, transform.position.y + 5, -14);
					spawner.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6, -14);
					spawner.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2, transform.position.y + 5, -14);
				}
			}
		}
	}

	/// <summary>
	/// Index 0 adds health, 1 and 5 scale range by 1.15 and 1.25 (36 becomes 41.4 or 45), 2 adds
	/// ammo, 3 scales walking force, 4 adds building bonus; any other index still promotes.
	/// </summary>
	public override void upgrade(int upgradeIndex){
		if(readyForPromotion()){
			if(upgradeIndex == 0){
				maxHealth = maxHealth + 1;
			}else if(upgradeIndex == 1){
				throwingPower = throwingPower * 1.15f;
			}else if(upgradeIndex == 2){
				maxAmmo ++;
			}else if(upgradeIndex == 3){
				walkForce = walkForce * 1.25f;
			}else if(upgradeIndex == 4){
				buildingBonus += 5;
			}else if(upgradeIndex == 5){
				throwingPower = throwingPower * 1.25f;
			}
			// Every promotion raises the level, clears experience, refills health to the new
			// maximum and hides the interface on clients.
			level = (level + 1);
			experience = 0;
			health = maxHealth;
			Rpc_HideInterface();
		}
	}
	/// <summary>
	/// Writing through this property stores the value with SetSyncVar so it is sent to clients.
	/// </summary>
	public bool NetworkholdingPosition { get { return holdingPosition; } set { SetSyncVar(value, ref holdingPosition, 1073741824u); } }
	public void CallRpc_SetSnowball(NetworkInstanceId snowballID) { Rpc_SetSnowball(snowballID); }
}
