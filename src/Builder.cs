/*
 * Runs a snow-shovel soldier unit. On the server, performBehaviours reads ground probes, enemy,
 * slot and repairable-block scans, turns them into mutually exclusive action flags and copies them
 * to the Animator. Relic codes in the owning spawner's activeRelics string raise walk force,
 * throwing power and building bonus, first in Start and then in setFaction. Shovel actions hurt
 * every enemy within throwingPower, chip enemy fort, snowman and barrier blocks, or heal friendly
 * ones, while ClientRpc methods replay the spray, impact and death visuals on each client.
 * setFaction finds the shovelContact child, whose position the damage, build, detection and spray
 * code all read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Shared fields such as spawners, faction, currentLane, health, ammo and the action flags come
/// from Soldier; this class fills them in and reacts to them.
/// </summary>
public class Builder : Soldier {
	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject snowImpactLargePrefab;
	public GameObject obstacleDestroyingContact;
	public ParticleSystem shovelSpray;

	/// <summary>
	/// Largest distance from the shovel contact at which a damaged friendly block counts as
	/// buildable; each instance draws its own value in Start.
	/// </summary>
	private float detectBlockRange;

	/// <summary>
	/// throwingPower also serves as attack reach, so units drawn here reach enemies between 4 and 5
	/// units away until relics or upgrades change it.
	/// </summary>
	void Start () {
		throwingPower = Random.Range (4.000f, 5.000f);
		walkForce = 0.9f;
		detectBlockRange=Random.Range(1.4f,1.8f);

		// When a scene object named SinglePlayerGame exists, this unit's NetworkAnimator component
		// is disabled.
		if (GameObject.Find("SinglePlayerGame") != null) {
			GetComponent<NetworkAnimator> ().enabled = false;
		}

		// spawners is filled lazily with every Spawner in the scene the first time either Start or
		// setFaction needs it.
		if (spawners == null) {
			spawners = FindObjectsOfType (typeof(Spawner)) as Spawner[];
		}
		
		foreach (Spawner spawner in spawners) {
			if (spawner.faction == faction) {
				
				List<int> upgrades = new List<int> ();
				// activeRelics is matched by exact string, so " 4" with a space does not count.
				// The loop stops at the first "4" or "400", so "400,4" gives 1.1 and "4,400" gives
				// 1.0.
				string[] activeRelicsArray = spawner.activeRelics.Split (',');
				foreach (string relic in activeRelicsArray) {
					if (relic == "4") {
						walkForce = 1.000f;
						break;
					} else {
						if (relic == "400") {
							walkForce=1.100f;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs setFaction on each client so relic stats, the shovel contact reference and the mirrored
	/// visuals are set up there as well.
	/// </summary>
	[ClientRpc]
	public override void Rpc_SetFaction(int faction){
		setFaction (faction);
	}

	/// <summary>
	/// base.setFaction runs first, so the faction comparisons below use the new value.
	/// </summary>
	public void setFaction(int faction){
		base.setFaction (faction);

		if (spawners == null) {
			spawners = FindObjectsOfType (typeof(Spawner)) as Spawner[];
		}
		
		foreach (Spawner spawner in spawners) {
			if (spawner.faction == this.faction) {

				List<int> upgrades = new List<int> ();
				string[] activeRelicsArray = spawner.activeRelics.Split (',');
				// Only the first "2" or "200" applies. buildingBonus is added to rather than set,
				// so each call to setFaction raises it again.
				foreach (string relic in activeRelicsArray) {
					if (relic == "2") {
						// Replaces the throwingPower drawn in Start and any earlier upgrade
						// multipliers with a fresh random value.
						throwingPower = Random.Range (5.000f, 6.000f);
						walkForce = 1.000f;
						buildingBonus += 1;
						break;
					}else if(relic == "200"){
						throwingPower = Random.Range (6.000f, 7.000f);
						walkForce=1.100f;
						buildingBonus+= 2;
						break;
					}
				}
			}
		}

		Transform[] childTransforms = getChildren (gameObject.transform);
		for (var i = 0; i < childTransforms.Length; i++) {
			// If several children are named shovelContact, the last one in getChildren order is
			// kept.
			if (childTransforms [i].gameObject.name == "shovelContact") {
				obstacleDestroyingContact = childTransforms [i].gameObject;
			}
			// Faction 1 attacks toward negative x, so each child named "breath" in any letter case
			// is turned 180 degrees about Y to face that way.
			if (faction==1 && childTransforms [i].gameObject.name.ToLower () == "breath") {
				Quaternion rotQuaternion = childTransforms[i].gameObject.transform.rotation;
				childTransforms [i].gameObject.transform.eulerAngles =	new Vector3 (
					childTransforms [i].gameObject.transform.eulerAngles.x,
					childTransforms [i].gameObject.transform.eulerAngles.y+180f,
					childTransforms [i].gameObject.transform.eulerAngles.z);
			}
		}
		// For faction 1 the shovel spray's shape rotation is reset to zero.
		if (faction == 1) {
			ParticleSystem.ShapeModule shape = shovelSpray.shape;
			shape.rotation = new Vector3 (0, 0, 0); 
		}
	}
		

	/// <summary>
	/// All state decisions happen only on the server. The animator bools at the end are written on
	/// every server call, including frames where no state was re-evaluated.
	/// </summary>
	public override void performBehaviours(){
		if (isServer) {
			// While riding a sled no state is evaluated; only the animator flags are refreshed.
			if(ridingSled){
				anim.SetBool("ridingSled",ridingSled);
			}else{
				string barrierLayerName = "Faction0Barriers";
				if(faction==1){
					barrierLayerName="Faction1Barriers";
				}
				currentStatus = 0;
				// The full evaluation runs on even frame numbers only, so the flags hold their
				// values across odd frames.
				if(Time.frameCount % 2 ==0){
					// In lane 0 the unit is falling only if neither the front nor the back probe
					// finds Ground within 0.4.
					if (currentLane == 0f) {
						falling = !(Physics2D.OverlapCircle (groundCheck_fg.position, 0.4f, 1 << LayerMask.NameToLayer ("Ground")));
						if (falling) {
							falling = !(Physics2D.OverlapCircle (groundCheck_bg.position, 0.4f, 1 << LayerMask.NameToLayer ("Ground")));
						}
					} else if (currentLane > 0f) {
						falling = !(Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer ("Ground_Level2")));
						if (falling) {
							falling = !(Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer ("Ground_Level2")));
						}
						//Transition Layer between Level2 and Level3
						if (falling) {
							falling = !(Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer ("Ground_Tran")));
						}
						if (falling) {
							falling = !(Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer ("Ground_Tran")));
						}
					}
					if (dieing) {
						falling = false;
					}

					// The three scans run before the health check, so they happen even on the
					// frame the unit dies.
					bool enemyInRange = checkForEnemyInRange ();
					SnowFortSlot slot = checkForSlotWithinRange ();
					SnowBlock[] blocksToBuildOnTheFly = checkForBuildableBlocksInRange ();


					// While health stays at or below zero, the death RPC is sent again on each
					// evaluated frame. Rpc_StartDeath picks the death animation only on the first
					// of these calls.
					if (health <= 0) {
						
						Rpc_StartDeath();
						hideInterface (true);

					} else {

						if (falling) {
							walking = false;
							building = false;
							loading = false;
							attacking = false;
							inSlot = false;
						} else {
							// Claiming a slot takes two passes. If another unit holds the slot,
							// the RPC sets this unit as occupant, and inSlot turns true on a later
							// pass once slot.occupant reads back as this unit.
							if (slot != null) {
								if (slot.occupant == this) {
									inSlot = true;
								} else {
									slot.Rpc_SetOccupant (this.netId);
								}
							} else {
								inSlot = false;
							}
						}
						if (blocked) {
							walking = false;
							loadingStarted = false;
						}

						if (ammo <= 0) {
							loaded = false;
						}

						// Reloading starts when an enemy is in reach, ammo is below maxAmmo and
						// the unit is not loaded.
						if (enemyInRange && ammo < maxAmmo && !loaded) {
							loading = true;
							attacking =  false;
							building = false;

						}


						if (readyToFire && enemyInRange && ammo > 0 && !loadingStarted) {
							attacking =  true;
							building = false;
						} else {
							attacking =  false;
						}

						// The order below gives the priority. Unfinished loading clears attacking,
						// and attacking clears loading. With loading true and loadingFinished
						// false, the unit reloads even if it was ready to fire. Once
						// loadingFinished is true, attacking wins.
						if (loading && !loadingFinished) {
							walking = false;
							falling = false;
							blocked = false;
							building = false;
							attacking = false;
						}

						if (attacking) {
							walking = false;
							falling = false;
							blocked = false;
							loading = false;
							building = false;
						}

						// Building needs at least one damaged friendly block in reach, and it
						// loses to attacking, loading and falling.
						if (!attacking && !loading && !falling && blocksToBuildOnTheFly.Length > 0) {
							building = true;
							walking = false;
							blocked = false;
						} else {
							building = false;
						}

						// Walking is the fallback when no other state, blocking or slot occupancy
						// holds.
						if (!blocked && !falling && !loading && !attacking && !loadingStarted && !building && !inSlot) {
							walking = true;
						} else {
							walking = false;
						}

						idling = !(attacking || walking || falling || loading || loadingStarted || building);

						if (destroyableBarrierDetected) {
							idling = false;
						}

						// Vector2.right * 0 is the zero vector, so both axes stop. A falling unit
						// keeps its velocity, so its fall continues.
						if (walking) {
							falling = false;
						} else if (!falling || dieing) {
							body2D.velocity = Vector2.right * 0;
						}

						pushing = false;
						// Pushing is set when a RollingSnowball lies within 5 units of a unit that
						// is alive, not falling and not attacking.
						if (!falling && !attacking && rollingSnowball != null && health > 0) {
							if ((rollingSnowball.gameObject.transform.position - transform.position).magnitude < 5f) {
								pushing = true;
							}
						}


					}
				}
			}
			anim.SetBool("ridingSled",ridingSled);
			anim.SetBool("falling",falling);
			anim.SetBool("walking",walking);
			anim.SetBool("loading",loading);
			anim.SetBool("attacking",attacking);
			anim.SetBool("idling",idling);
			anim.SetBool("destroying",destroyableBarrierDetected);
			anim.SetBool("building",building);
			anim.SetBool("pushing",pushing);
			anim.speed = 1;
		}
	}

	/// <summary>
	/// While rollingSnowballChecked is false, this looks up the scene's RollingSnowball again;
	/// performBehaviours uses that reference for pushing.
	/// </summary>
	public override bool checkForEnemyInRange(){
		if (!rollingSnowballChecked) {
			rollingSnowball = FindObjectOfType<RollingSnowball> ();
		}

		int oppositeFaction = 0;
		if (faction == 0) {
			oppositeFaction = 1;
		}
		ArrayList enemies = new ArrayList ();
		foreach (Spawner spawner in spawners) {
			if (spawner.faction != faction) {
				foreach (Soldier soldier in spawner.spawnedSoldiers) {
					if (soldier != null) {
						// A candidate must be alive, not dying, of the other faction, less than
						// one lane away and within 2 units vertically.
						if (!soldier.dieing && soldier.dead==-1 && soldier.health > 0 && soldier!=this && soldier.faction != faction && Mathf.Abs (soldier.currentLane - currentLane) < 1f) {
							if (Mathf.Abs (soldier.transform.position.y - transform.position.y) < 2f) {

								// Range is horizontal distance plus vertical gap. For dx = 3 and
								// dy = 1.5, targetDist is 4.5, which counts only if throwingPower
								// is above 4.5.
								Vector3 targetPos = soldier.gameObject.transform.position - transform.position;
								targetPos.y = 0f;
								float targetDist = targetPos.magnitude;
								Vector3 relativeDirection = targetPos / targetDist;
								targetDist = targetDist + Mathf.Abs (soldier.gameObject.transform.position.y - transform.position.y);

								float effectiveThrowingPower = throwingPower;
								if (targetDist < effectiveThrowingPower) {
									// Faction 0 targets only enemies to its right and faction 1
									// only enemies to its left; && binds tighter than ||, which
									// gives that grouping.
									if (faction == 0 && relativeDirection.x > 0 || faction == 1 && relativeDirection.x < 0) {
										// An enemy in a neighbouring lane counts only within 2
										// units horizontally.
										if (soldier.currentLane == currentLane || Mathf.Abs (soldier.transform.position.x - transform.position.x) <= 2f) {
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
		return (false);
	}

	/// <summary>
	/// On a non-server instance this does nothing. On the server, one ammo is spent for the whole
	/// swing and every enemy within throwingPower takes 10 damage.
	/// </summary>
	public void attack(){
		if(ammo > 0) {
			if (isServer) {
				ammo = ammo - 1;
				this.experience = experience + 100;
				Rpc_RefreshingSpray ();
			}
			if (isServer) {
				GameObject[] enemiesWithinRange = getEnemiesWithinRange (throwingPower);
				foreach (GameObject enemyGO in enemiesWithinRange) {
					Soldier enemy = enemyGO.GetComponent<Soldier> ();
					enemy.takeDamage (10);
				}
			}
		}
	}


	/// <summary>
	/// Places the spray 1 unit above the shovel contact at z 0 and emits a 100-particle burst.
	/// </summary>
	[ClientRpc]
	public void Rpc_RefreshingSpray(){
		Debug.Log ("Emitting refreshing Spray");
		shovelSpray.gameObject.transform.position =new Vector3(obstacleDestroyingContact.transform.position.x,
			obstacleDestroyingContact.transform.position.y+1f,0f);
		shovelSpray.Emit (100);
		shovelSpray.startSpeed = throwingPower * 1f;
	}

	/// <summary>
	/// Only enemy structures are hit. Random.Range with int arguments excludes the maximum, so fort
	/// blocks lose 1 to 9 health and snowman or barrier parts lose 1 to 5.
	/// </summary>
	public override void damageBarrier(){
		if (isServer) {
		Collider shovelCollider = obstacleDestroyingContact.GetComponent<Collider> ();
		bool snowImpact = false;
		foreach (Spawner spawner in spawners) {
			if (spawner.faction != faction) {
				foreach (SnowFort snowFort in spawner.spawnedSnowForts) {
					// Fort blocks need a fort within 10 units in x and in the same lane, and the
					// block itself within 3 units of the shovel.
					if (Mathf.Abs (snowFort.currentPosition.x - currentPosition.x) < 10 && Mathf.Abs (snowFort.currentLane - currentLane) < 1f) {
						foreach (SnowBlock block in snowFort.blocks) {
							if (Vector2.Distance (block.transform.position, obstacleDestroyingContact.transform.position) < 3) {
								block.health = block.health - Random.Range (1, 10);
								snowImpact = true;
							}
						}
					}
				}
				// Snowman parts use different reach by height: top 3.25, middle 3.10 and bottom
				// 2.25 from the shovel contact. There is no lane check here.
				foreach (Snowman snowman in spawner.spawnedSnowmen) {
					if (Mathf.Abs (snowman.currentPosition.x - currentPosition.x) < 4) {
						if (Vector2.Distance (snowman.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3.25f) {
							snowman.top.health = snowman.top.health - Random.Range (1, 6);
							snowImpact = true;
						}
						if (Vector2.Distance (snowman.middle.block.transform.position, obstacleDestroyingContact.transform.position) < 3.10f) {
							snowman.middle.health = snowman.middle.health - Random.Range (1, 6);
							snowImpact = true;
						}
						if (Vector2.Distance (snowman.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 2.250f) {
							snowman.bottom.health = snowman.bottom.health - Random.Range (1, 6);
							snowImpact = true;
						}
					}
				}
				foreach (Barrier barrier in spawner.spawnedBarriers) {
					if (Mathf.Abs (barrier.currentPosition.x - currentPosition.x) < 4) {
						if (Vector2.Distance (barrier.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3.25f) {
							barrier.top.health = barrier.top.health - Random.Range (1, 6);
							snowImpact = true;
						}
						if (Vector2.Distance (barrier.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 2.250f) {
							barrier.bottom.health = barrier.bottom.health - Random.Range (1, 6);
							snowImpact = true;
						}
					}
				}
			}
		}
		if (snowImpact) {
			this.experience = experience + 2;
		}
		// The impact effect is sent on every swing, whether or not anything was hit; only the
		// experience gain depends on a hit.
		Rpc_DamageBarrierSnowImpact();
		}
	}

	/// <summary>
	/// Spawns a snow impact effect at the shovel contact on each client; this method never destroys
	/// it.
	/// </summary>
	[ClientRpc]
	public void Rpc_DamageBarrierSnowImpact(){
		GameObject impactPrefab = snowImpactPrefab;
		GameObject snowImpact=Instantiate (impactPrefab, 
			obstacleDestroyingContact.transform.position,
			obstacleDestroyingContact.transform.rotation);
	}

	/// <summary>
	/// The death animation is chosen once. RoundToInt of a value from 1.0 to 2.4 gives 1 below 1.5
	/// and 2 from 1.5 up, so about 36% of deaths get animation 1.
	/// </summary>
	[ClientRpc]
	public void Rpc_StartDeath(){
		if (!dieing) {

			anim.SetInteger ("dieing", Mathf.RoundToInt(Random.Range (1.000f, 2.400f)));
		}
		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;

		body2D.velocity = Vector2.right * 0;
		body2D.isKinematic = true;
		// The transform argument turns into true through UnityEngine.Object's bool conversion, so
		// colliders on inactive children are also disabled.
		Collider2D[] destroyColliders = gameObject.GetComponentsInChildren<Collider2D> (transform);

		foreach (Collider2D destroyCollider in destroyColliders) {
			destroyCollider.enabled = false;
		}
		if (interfaceActive) {
			hideInterface (true);
		}
	}

	/// <summary>
	/// Heals friendly structure parts within 3 units of the shovel by 2 or 3 plus buildingBonus;
	/// with a bonus of 2 each part gains 4 or 5. Health is not capped here, and there is no lane
	/// check.
	/// </summary>
	public void buildSnowBlock(){
		if (isServer) {
			Collider shovelCollider = obstacleDestroyingContact.GetComponent<Collider> ();
			bool snowImpact = false;
			foreach (Spawner spawner in spawners) {
				if (spawner.faction == faction) {
					foreach (SnowFort snowFort in spawner.spawnedSnowForts) {
						if (Mathf.Abs (snowFort.currentPosition.x - currentPosition.x) < 10) {
							foreach (SnowBlock block in snowFort.blocks) {
								if (block != null && block.active && Vector2.Distance (block.transform.position, obstacleDestroyingContact.transform.position) < 3) {
									block.health = block.health + (Random.Range (2, 4) + buildingBonus);
									snowImpact = true;
								}
							}
						}
					}
					foreach (Snowman snowman in spawner.spawnedSnowmen) {
						if (Mathf.Abs (snowman.currentPosition.x - currentPosition.x) < 10) {
							// Snowman and barrier parts are null-checked but not checked for
							// active, unlike fort blocks.
							if (snowman.bottom != null && Vector2.Distance (snowman.bottom.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
								snowman.bottom.health = snowman.bottom.health + (Random.Range (2, 4) + buildingBonus);
								snowImpact = true;
							}
							if (snowman.middle != null && Vector2.Distance (snowman.middle.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
								snowman.middle.health = snowman.middle.health + (Random.Range (2, 4) + buildingBonus);
								snowImpact = true;
							}
							if (snowman.top != null && Vector2.Distance (snowman.top.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
								snowman.top.health = snowman.top.health + (Random.Range (2, 4) + buildingBonus);
								snowImpact = true;
							}
						}
					}
					foreach (Barrier barrier in spawner.spawnedBarriers) {
						if (Mathf.Abs (barrier.currentPosition.x - currentPosition.x) < 10) {
							if (barrier.bottom != null && Vector2.Distance (barrier.bottom.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
								barrier.bottom.health = barrier.bottom.health + (Random.Range (2, 4) + buildingBonus);
								snowImpact = true;
							}
							if (barrier.top != null && Vector2.Distance (barrier.top.transform.position, obstacleDestroyingContact.transform.position) < 3f) {
								barrier.top.health = barrier.top.health + (Random.Range (2, 4) + buildingBonus);
								snowImpact = true;
							}
						}
					}
				}
			}
			// Experience and the impact effect only come when at least one part was healed.
			if (snowImpact) {
				experience = experience + 5;
				if (isServer) {
					Rpc_DamageBarrierSnowImpact ();
				}
			}
		}
	}

	/// <summary>
	/// Lists active, placed, damaged friendly parts within detectBlockRange of the shovel;
	/// performBehaviours starts building when the list is non-empty. Healing in buildSnowBlock
	/// reaches 3 units, farther than this detection range.
	/// </summary>
	public SnowBlock[] checkForBuildableBlocksInRange(){

		ArrayList blocksInRange = new ArrayList ();
		foreach (Spawner spawner in spawners) {
			if (spawner.faction == faction) {
				foreach (SnowFort snowFort in spawner.spawnedSnowForts) {
					foreach (SnowBlock block in snowFort.blocks) {
						if (block != null) {
							// Fort blocks are matched on their own faction, while snowman and
							// barrier parts are matched on the owning structure's faction.
							if (block.active && block.placed && block.health < block.maxHealth && block.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, block.gameObject.transform.position) < detectBlockRange) {
								blocksInRange.Add (block);
							}
						}
					}
				}
				foreach (Snowman snowman in spawner.spawnedSnowmen) {
					if (snowman.bottom != null) {
						if (snowman.bottom.active && snowman.bottom.placed && snowman.bottom.health < snowman.bottom.maxHealth && snowman.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, snowman.bottom.gameObject.transform.position) < detectBlockRange) {
							blocksInRange.Add (snowman.bottom);
						}
					}

					if (snowman.middle != null) {
						if (snowman.middle.active && snowman.middle.placed && snowman.middle.health < snowman.middle.maxHealth && snowman.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, snowman.middle.gameObject.transform.position) < detectBlockRange) {
							blocksInRange.Add (snowman.middle);
						}
					}

					if (snowman.top != null) {
						if (snowman.top.active && snowman.top.placed && snowman.top.health < snowman.top.maxHealth && snowman.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, snowman.top.gameObject.transform.position) < detectBlockRange) {
							blocksInRange.Add (snowman.top);
						}
					}
				}
				foreach (Barrier barrier in spawner.spawnedBarriers) {
					if (barrier.bottom != null) {
						if (barrier.bottom.active && barrier.bottom.placed && barrier.bottom.health < barrier.bottom.maxHealth && barrier.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, barrier.bottom.gameObject.transform.position) < detectBlockRange) {
							blocksInRange.Add (barrier.bottom);
						}
					}
					if (barrier.top != null) {
						if (barrier.top.active && barrier.top.placed && barrier.top.health < barrier.top.maxHealth && barrier.faction == faction && Vector2.Distance (obstacleDestroyingContact.transform.position, barrier.top.gameObject.transform.position) < detectBlockRange) {
							blocksInRange.Add (barrier.top);
						}
					}
				}
			}
		}
		// Copies the list into a typed array, which is empty when nothing qualifies.
		SnowBlock[] newBlocks = new SnowBlock[blocksInRange.Count];
		blocksInRange.CopyTo (newBlocks);
		return newBlocks;
	}

	/// <summary>
	/// Acts only on the local player's spawner of this unit's faction. The three builder buttons
	/// are enabled when credits reach level * 100, for example 200 credits at level 2.
	/// </summary>
	public override void showUpgradeInterface(){
		base.showUpgradeInterface ();
		foreach (Spawner spawner in spawners) {
			if (spawner.isLocalPlayer && spawner.faction == faction) {
				spawner.btn_UpgradeHealth.GetComponent<Button> ().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeSpeed.GetComponent<Button> ().interactable = spawner.credits >= level * 100;
				spawner.btn_UpgradeBuildingSpeed.GetComponent<Button> ().interactable = spawner.credits >= level * 100;

				// The range, snowball and accuracy buttons are placed above the unit at z -1000.
				spawner.btn_UpgradeRange.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000f);
				spawner.btn_UpgradeSnowballs.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000f);
				spawner.btn_UpgradeAccuracy.transform.position = new Vector3 (transform.position.x, transform.position.y + 2, -1000f);

				// The builder buttons are laid out left, top and right above the unit. They are
				// placed at z -20 at level 1 and at -14 at levels 2 and 3, and are not moved at
				// any other level.
				if (level == 1) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x-2, transform.position.y + 4.5f, -20f);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -20f);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x+2, transform.position.y + 4.5f, -20f);
				}
				if (level == 2) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x-2, transform.position.y + 4.5f, -14f);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -14f);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x+2, transform.position.y + 4.5f, -14f);
				}
				if (level == 3) {
					spawner.btn_UpgradeHealth.transform.position = new Vector3 (transform.position.x-2, transform.position.y + 4.5f, -14f);
					spawner.btn_UpgradeSpeed.transform.position = new Vector3 (transform.position.x, transform.position.y + 5.5f, -14f);
					spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3 (transform.position.x+2, transform.position.y + 4.5f, -14f);
				}
			}
		}
	}

	/// <summary>
	/// Indexes 1 and 5 both multiply throwing power by 1.25, and any index other than 0 to 5 still
	/// promotes without a stat change. Index 3 turns a base walk force of 0.9 into about 1.197.
	/// </summary>
	public override void upgrade(int upgradeIndex){
		if (readyForPromotion ()) {
			if (upgradeIndex == 0) {
				maxHealth = maxHealth + 1;
			} else if (upgradeIndex == 1) {
				throwingPower = throwingPower * 1.25f;
			} else if (upgradeIndex == 2) {
				maxAmmo = maxAmmo + 1;
			} else if (upgradeIndex == 3) {
				walkForce = walkForce * 1.33f;
			} else if (upgradeIndex == 4) {
				buildingBonus = buildingBonus + 5;
				throwingPower = throwingPower + 1f;
			} else if (upgradeIndex == 5) {
				throwingPower = throwingPower * 1.25f;
			}
			// Every promotion raises the level, clears experience, restores full health and sends
			// Rpc_HideInterface.
			level = level + 1;
			experience = 0;
			health = maxHealth;
			Rpc_HideInterface ();
		}
	}

}
