/*
 * Drives a snowball-throwing soldier. performBehaviours is a per-tick state machine that derives
 * the falling, loading, attacking, walking and idling flags from ground checks, enemy range, ammo
 * and slot availability, then sets velocity and animator booleans from those flags. attack
 * launches a snowball whose angle and force depend on the distance to the nearest enemy.
 * damageBarrier hurts snow blocks near the boot contact that Start locates.
 */
using UnityEngine;

public class OldDefender : Soldier {
	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject obstacleDestroyingContact;

	// Use this for initialization
	void Start () {
		// Throwing power sets both the reach in checkForEnemyInRange and the base force in attack,
		// so each defender gets a slightly different range.
		throwingPower = Random.Range (10f, 12f);
		walkForce = 1f;
		// Takes the first child named bootContact. If there is none, the field keeps its inspector
		// value, and damageBarrier does nothing while that value is null.
		Transform[] children = this.getChildren (this.transform);
		for (int i = 0; i < children.Length; i++) {
			if (children [i].gameObject.name == "bootContact") {
				obstacleDestroyingContact = children [i].gameObject;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public override void performBehaviours(){
		string barriers_layer = "Faction0Barriers";
		if (faction == 1) {
			barriers_layer = "Faction1Barriers";
		}

		currentStatus = 0;

		// A circle of radius 0.4 at the front check point is tested against the Ground layer. Only
		// if it misses is the back point tried, so standing on either point counts as grounded.
		falling = !Physics2D.OverlapCircle(groundCheck_fg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));
		if (falling) {
			//middle ground check
			falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));
		}

		if (dieing) {
			falling = false;
		}

		bool enemy_in_range = checkForEnemyInRange ();
		SnowFortSlot available_slot = checkForSlotWithinRange ();


		//STATUS MACHINE
		//STATUS DEAD
		if (health <= 0) {
			CallRpc_StartDeath ();
		} else {
			if (falling) {
				//status falling
				walking = false;
				loading = false;
				attacking = false;
				inSlot = false;
			} else if (available_slot != null) {
				inSlot = true;
				// The slot is claimed every tick, telling it by network id which soldier occupies
				// it.
				available_slot.CallRpc_SetOccupant (netId);
			} else {
				inSlot = false;
			}

			if (blocked) {
				walking = false;
			}

			if (ammo <= 0){
				loaded = false;
			}
			//any time there is is loading / empty ammo, should switch to loading
			if (enemy_in_range && ammo < maxAmmo && loaded == false) { 
				loading = true;
				attacking = false;
			}

			//should attack
			if (readyToFire && enemy_in_range && ammo > 0 && loadingStarted == false) {
				attacking = true;
			} else {
				
				attacking = false;
			}

			// Order matters here: an unfinished load overrides attacking, and a remaining attack
			// then overrides loading and movement.
			if (loading && !loadingFinished) {
				//loading ammo masks every other action
				walking = false;
				falling = false;
				blocked = false;
				attacking = false;
			}
			if (attacking) {
				walking = false;
				falling = false;
				blocked = false;
				loading = false;
			}
			// Walking is only the fallback when nothing else holds, including sitting in a slot.
			if (!blocked && !falling && !loading && !attacking && !loadingStarted && !inSlot) {
				walking = true;
			} else {
				walking = false;
			}
			// A detected barrier forces idling off, so the animator shows destroying instead of
			// idling.
			idling = !(attacking || walking || falling || loading || loadingStarted);
			if (destroyableBarrierDetected) {
				idling = false;
			}

			if (walking) {
				// Sets y to 0 as well. directionModifier gives the sign of travel, and walkForce,
				// 1 from Start, gives the speed.
				body2D.velocity = Vector2.right * directionModifier * walkForce;
				falling = false;
			} else {
				// A falling soldier keeps its velocity so gravity still acts, unless it is dying.
				if ((!falling) || dieing) {
					body2D.velocity = Vector2.right * 0;
				}
			}
		}


		//ANIMATOR conditionals
		anim.SetBool ("falling", falling);
		anim.SetBool ("walking", walking);
		anim.SetBool ("loading", loading);
		anim.SetBool ("attacking", attacking);
		anim.SetBool ("idling", idling);
		anim.SetBool ("destroying", destroyableBarrierDetected);
	}


	public override bool checkForEnemyInRange(){
		int enemyFaction = 0;
		if (faction == 0) {
			enemyFaction = 1;
		}

		// Scans every Soldier in the scene on each call. Only horizontal distance counts, since y
		// is zeroed.
		Soldier[] allSoldiers = FindObjectsOfType (typeof(Soldier)) as Soldier[];
		foreach(Soldier soldier in allSoldiers){
			if ((soldier != null) && (soldier != this) && (soldier.faction != this.faction)) {

				Vector3 direction = ((soldier.gameObject.transform.position) - this.transform.position);
				//cancell Y difference
				direction.y = 0;
				float distance = direction.magnitude;
				Vector3 unitVector = direction / distance;
				float throwing_distance = throwingPower;
				if (inSlot) {
					// Example: throwingPower 11 gives a reach of 11, or 15.4 from a slot. The
					// enemy must also lie on the side the faction faces: positive x for faction 0,
					// negative x for faction 1.
					throwing_distance = throwingPower * 1.4f;
				}
				if (distance < throwing_distance) {
					if ((this.faction == 0 && unitVector.x > 0) || (this.faction == 1 && unitVector.x < 0)) {
						return true;
					}
				}
			} 
		}
		return false;


	}

	public void attack(){
		if (ammo > 0) {
			experience = experience + 2;
			GameObject nearestEnemy = getNearestEnemy();
			if (nearestEnemy != null) {
				Transform glove = this.getDescendant (this.transform, "gloveF").transform;
				// Unlike the range check, this distance includes the vertical difference.
				float nearestEnemyDistance = Vector3.Distance (nearestEnemy.transform.position, this.transform.position);
				float angle_modifier = 1;
				float effective_throwing_power = this.throwingPower;
				if (this.inSlot) {
					effective_throwing_power *= 1.25f;
				}

				// The distance-to-power ratio picks the angle modifier. Example: power 10 in a
				// slot becomes 12.5, and an enemy 9 away gives 0.72, which is above 0.66, so the
				// modifier is 0.3 before the slot flattening.
				if (nearestEnemyDistance / effective_throwing_power > 0.9) {
					angle_modifier = 0.5f;
				} else if (nearestEnemyDistance / effective_throwing_power  > 0.8) {
					angle_modifier = 0.4f;
				} else if (nearestEnemyDistance / effective_throwing_power  > 0.66) {
					angle_modifier = 0.3f;
				} else if (nearestEnemyDistance / effective_throwing_power  > 0.25) {
					angle_modifier = 0.1f;
				} else if (nearestEnemyDistance / effective_throwing_power  > 0.1) {
					angle_modifier = -(0.1f);
				} else {
					angle_modifier = 0;
				}

				//in slot the throwing angle is flattened, random between 49-66%
				if (this.inSlot){
					angle_modifier *= Random.Range(0.49f, 0.66f) ;
				}

				// Facing left adds the offset to 270 instead of subtracting it from 90, which
				// mirrors the throw.
				float throwing_angle = 90 - 45 * angle_modifier;
				if (directionModifier == -1) {
					throwing_angle = 270 + 45 * angle_modifier;
				}
				Debug.Log ("faction: " + this.faction + ", throw angle: " + throwing_angle + " nearestEnemyDistance / this.throwingPower : " + (nearestEnemyDistance / effective_throwing_power) + "   angle modifier: " + angle_modifier);
				float snowball_throw_force = effective_throwing_power * 7;
				float min_snowball_throw_force = (effective_throwing_power * 7) * 0.25f * -1;
				float max_snowball_throw_force = (effective_throwing_power * 7) * 0.25f;
				// Force is 95% of power times 7, plus a random offset of up to 25% either way.
				// Example: power 10 gives a base of 70, so the force falls between 49 and 84.
				snowball_throw_force = Random.Range(min_snowball_throw_force, max_snowball_throw_force) + (effective_throwing_power * 7) * 0.95f;


				GameObject new_snow_ball = Instantiate (snowballPrefab, glove.position, new Quaternion(0,0,0,0)) as GameObject;
				Snowball script = new_snow_ball.GetComponent<Snowball>();
				script.angle = throwing_angle;
				script.power = snowball_throw_force;
				script.faction = this.faction;

				// Ammo is only spent when a nearest enemy exists.
				this.ammo = this.ammo - 1;
			}
		}
	}

	public override void damageBarrier(){
		SnowBlock[] all_blocks = FindObjectsOfType (typeof(SnowBlock)) as SnowBlock[];
		Debug.Log (Time.frameCount + " damage blocks");
		if (this.obstacleDestroyingContact != null) {
			foreach (SnowBlock currentBlock in all_blocks) {
				Debug.Log ("Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position)= + " + Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position));
				// Each block within 2.25 of the boot contact takes 0 or 1 damage, because the int
				// Random.Range excludes its upper bound, and gets an impact effect.
				if (Vector3.Distance (currentBlock.transform.position, this.obstacleDestroyingContact.transform.position) < 2.25f) {
					currentBlock.takeDamage (Random.Range (0, 2));
					GameObject snow_impact = Instantiate (snowImpactPrefab, this.obstacleDestroyingContact.transform.position, this.obstacleDestroyingContact.transform.rotation) as GameObject;
				}
			}
			// Experience rises by one on every call while the contact exists, even if no block was
			// in reach.
			this.experience = this.experience + 1;

		}
	}
}
