/*
 * Runs a networked snowball-throwing soldier. Start rolls its throwing power and sets its walk
 * force from its own faction's spawner relics. On the server, performBehaviours settles the
 * movement, loading, attack, fort-slot and idle flags and copies them to the animator.
 * checkForEnemyInRange and attack rely on the spawners list and on the held snowball that
 * Rpc_SetSnowball stores in ammunition. damageBarrier uses the boot contact found in setFaction to
 * wear down nearby enemy forts, snowmen and barriers. The client RPCs show impact effects, run
 * death and launch the held snowball, and the upgrade methods place buttons and raise stats.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Hurler : Soldier {


	public GameObject snowballPrefab;
	public GameObject snowImpactPrefab;
	public GameObject obstacleDestroyingContact;

	void Start() { 



		// Each soldier gets its own throwing power between 14 and 17, which sets both its search
		// radius and its launch power.
		throwingPower = Random.Range(14f, 17f);
		walkForce = 1.2f;

		// The spawner list is searched for only when it is not already set, and the later loops
		// use it.
		if (spawners == null) { 
			spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[]; 
		}
		foreach (Spawner s in spawners){

			if(s.faction == faction){
				
				// Relics are a comma-separated list, and the first "4" or "400" ends the inner
				// loop. For example, "400,4" gives 1.3 and "4,400" gives 1.25. Another spawner of
				// the same faction can still overwrite the value.
				string[] activeRelics = s.activeRelics.Split (',');

					foreach (string r in activeRelics){
						
					if(r == "4"){
						
						walkForce = 1.25f;
						break;
						
					}else if(r == "400"){
						
						walkForce = 1.3f;
						break;
						
					}
				}
			}
		}

		// When a SinglePlayerGame object exists, the NetworkAnimator is switched off.
		if (GameObject.Find("SinglePlayerGame") != null) {
			
			GetComponent<NetworkAnimator>().enabled = false;

		}
			
	}

	[ClientRpc]
	public override void Rpc_SetFaction(int faction) {
		
		setFaction(faction);
		
	}

	[ClientRpc]
	public void Rpc_SetSnowball(NetworkInstanceId snowballID) {
		

		// The held snowball is made kinematic, has no collider and is not drawn, so it stays inert
		// until it is launched.
		GameObject sBall = ClientScene.FindLocalObject(snowballID);
		this.ammunition = sBall.GetComponent<Snowball>();
		this.ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		this.ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
		this.ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		this.ammunition.faction = faction;
		
	}

	/// <summary>
	/// The boot contact found here is the point that damageBarrier and Rpc_DamageBarrierSnowImpact
	/// measure from. Those calls need it to be found first.
	/// </summary>
	public void setFaction(int faction){

		base.setFaction(faction);

		Transform[] children = getChildren(transform);

		for(int c = 0; c < children.Length; c++){

			if(children[c].gameObject.name == "bootContact"){

				obstacleDestroyingContact = children[c].gameObject;


			}

			// For faction 1, the breath child is turned 180 degrees about y so that it faces that
			// faction's direction.
			if(this.faction == 1 && children[c].gameObject.name.ToLower() == "breath"){


				children[c].gameObject.transform.eulerAngles = new Vector3(children[c].gameObject.transform.eulerAngles.x, children[c].gameObject.transform.eulerAngles.y + 180f, children[c].gameObject.transform.eulerAngles.z);

			}


		}

	}

	/// <summary>
	/// Only the server resolves state. Ground checks and state choices run only on even frames, but
	/// the animator flags are written on every server call from the last values computed.
	/// </summary>
	public override void performBehaviours(){
		
		if(isServer == true){

			if(ridingSled == true){
				anim.SetBool ("ridingSled", ridingSled);
			}else{

				// currentStatus is reset to 0 on each evaluated frame.
				currentStatus = 0;

				if(Time.frameCount % 2 == 0){	

					if(currentLane == 0){
						
						// The soldier counts as falling only when no ground check finds ground.
						// Lane 0 tests the Ground layer at the front point and then the back
						// point. Higher lanes test Ground_Level2 and then Ground_Tran at the back
						// point.
						falling = !Physics2D.OverlapCircle (groundCheck_fg.position, 0.4f, (1 << LayerMask.NameToLayer("Ground"))); 

						
						if(falling == true){
							
							falling = !Physics2D.OverlapCircle (groundCheck_bg.position, 0.4f, (1 << LayerMask.NameToLayer("Ground")));

						}
						
					}else if(currentLane > 0){
						
						falling = !Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, (1 << LayerMask.NameToLayer("Ground_Level2"))); 

						if(falling == true){
						falling = !Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, (1 << LayerMask.NameToLayer("Ground_Level2"))); 
						}

						if(falling == true){
						falling = !Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, (1 << LayerMask.NameToLayer("Ground_Tran"))); 
						}	
						
						if(falling == true){
						falling = !Physics2D.OverlapCircle (groundCheck_bg.position, 0.5f, (1 << LayerMask.NameToLayer("Ground_Tran"))); 
						}			

					}
						
					pushing = false;

					// Pushing needs a living, grounded soldier that is not attacking and is within
					// 5 units of the rolling snowball.
					if(falling == false && attacking == false && rollingSnowball != null && health > 0){

						if(((rollingSnowball.gameObject.transform.position - transform.position).magnitude < 5f)){

							pushing = true;

						}

					}

					// A dying soldier is treated as grounded so that the velocity is zeroed at the
					// end of this pass.
					if(dieing == true){
						
						falling = false;
						blocked = false;
						
					}
					
					
					
					bool enemyFound = checkForEnemyInRange();
					
					SnowFortSlot slot = checkForSlotWithinRange();
					
					
					
					if(health <= 0){
						
						CallRpc_StartDeath();
						
					}else{

						
						
						if(falling == true){

							walking = false;
							loading = false;
							attacking = false;
							inSlot = false;
							loadingStarted = false;
							
						}else if(slot != null){

							// When the slot holds a different occupant or none, the slot is asked
							// to take this soldier. inSlot turns true only when a later pass sees
							// this soldier as the occupant.
							if(slot.occupant == this){

								inSlot = true;
								
							}else{

								slot.CallRpc_SetOccupant(this.netId);
								
							}
							
							
						}else{
							
							inSlot = false;
							
						}

						if(blocked == true){

							walking = false;
							loadingStarted = false;

						}
						
						if(ammo <= 0){
							
							loaded = false;
							
						}
						
						// readyToFire is set again only when ammo remains and no load is in
						// progress.
						if(ammo > 0 && readyToFire == false && loadingStarted == false){ 
							
							readyToFire = true;
							
						}
						
						// Loading starts when an enemy is in range and the soldier is neither full
						// nor loaded. The attacking flag set here can be overridden just below.
						if(enemyFound == true && ammo < maxAmmo && loaded == false){

							loading = true; 
							attacking = false;

						}


						
						// Attacking needs every condition at once: readiness, a target, ammo and
						// no load in progress.
						if(readyToFire == true && enemyFound == true && ammo > 0 && loadingStarted == false){ 
							
							attacking = true;
							
						}else{
							
							attacking = false;
							
						}
						


						// Loading stops movement. Attacking then wins over loading, because the
						// next block clears loading.
						if(loading == true && loadingFinished == false){ 

							walking = false;
							falling = false;
							blocked = false;
							attacking = false;

						}
						
						if(attacking == true ){ 

							walking = false;
							falling = false;
							blocked = false;
							loading = false;

						}
						
						
						
						// Walking is the fallback and happens only when no other activity or
						// obstacle applies.
						if(blocked == false && falling == false && loading == false && attacking == false && loadingStarted == false && inSlot == false){ 

							walking = true;

						}else{
							
							walking = false;
							
						}


						

							if(attacking == true || walking == true || falling == true || loading == true || loadingStarted == true){

								idling = false;

							}else{

								idling = true;
								
							}

						
						// Facing a destroyable barrier keeps the soldier from idling.
						if(destroyableBarrierDetected == true){ 
							
							idling = false;
							
						}
						
						
					}

					// A walking soldier is never marked as falling. When it is grounded or dying,
					// both velocity components are set to zero.
					if(walking == true){ 

						falling = false;
					
					}else if(falling == false || dieing == true){

							body2D.velocity = Vector2.right * .0f;

					}
						
				}

			}
				
			anim.SetBool ("ridingSled", ridingSled);
			anim.SetBool ("falling", falling);
			anim.SetBool ("walking", walking);
			anim.SetBool ("loading", loading);
			anim.SetBool ("attacking", attacking);
			anim.SetBool ("idling", idling);
			anim.SetBool ("destroying", destroyableBarrierDetected);
			anim.SetBool ("pushing", pushing);
			
			
		}
		
	}

	/// <summary>
	/// The method returns true for the first enemy that is alive, in a lane less than 1 apart,
	/// close enough, in front of the soldier and not screened by the rolling snowball. The rolling
	/// snowball is looked up while rollingSnowballChecked is false.
	/// </summary>
	public override bool checkForEnemyInRange(){


		if(rollingSnowballChecked == false){ rollingSnowball = FindObjectOfType<RollingSnowball>(); }


		foreach (Spawner s in spawners){
			
			if(s.faction != faction){
				
				foreach(Soldier enemy in s.spawnedSoldiers){
					
					if(enemy != null && enemy.dieing != true && enemy.dead == -1f && enemy.health > 0 && enemy != this && enemy.faction != faction && Mathf.Abs (enemy.currentLane - currentLane) < 1) { 


						Vector3 difference = enemy.gameObject.transform.position - transform.position; difference.y = 0;
						// The height the soldier stands above the enemy is subtracted from the
						// horizontal distance. For example, an enemy 10 units away and 2 units
						// lower gives a distance of 8.
						float distance = difference.magnitude - (transform.position.y - enemy.transform.position.y);
						// Only the sign of x is used, so the horizontal offset is normalized, not
						// divided by the height-adjusted value, which can be zero or negative.
						Vector3 direction = difference.normalized; 
						
						// With a throwing power of 15, the radius is 16.5, or 18.75 while the
						// soldier is in a fort slot.
						float searchRadius = throwingPower * 1.1f;
						if(inSlot == true){ searchRadius = throwingPower * 1.25f; }
						
						if(distance < searchRadius){ //Target is close enoguh
							
							
							if(faction == 0 || faction == 1){   //Targer is the correct direction
								
								// Faction 0 aims at enemies to its right, and faction 1 aims at
								// enemies to its left.
								if((faction == 0 && direction.x > .0f) || (faction == 1 && direction.x < .0f)){ 
									
									if(rollingSnowball != null){ //Check whether the rolling snowball blocks the shot
										
										// A rolling snowball that lies horizontally between the
										// soldier and the enemy, and within 5 units vertically,
										// blocks this enemy. The loop then goes on to the next
										// enemy.
										if(rollingSnowball != null && faction == 0 && rollingSnowball.transform.position.x > transform.position.x && rollingSnowball.transform.position.x < enemy.gameObject.transform.position.x && Mathf.Abs((rollingSnowball.transform.position.y - transform.position.y)) < 5f){
											
										}else if(rollingSnowball != null && faction == 1 && rollingSnowball.transform.position.x < transform.position.x && rollingSnowball.transform.position.x > enemy.gameObject.transform.position.x && Mathf.Abs((rollingSnowball.transform.position.y - transform.position.y)) < 5f){
											
											
										}else{
											
											
											
											return true;
											
										}

										
									}else{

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

	/// <summary>
	/// Runs on the server with ammo above zero. It grants 4 experience even when no enemy is
	/// targeted. It needs ammunition to have been set earlier by Rpc_SetSnowball.
	/// </summary>
	public void attack(){


		if(isServer == true){ 

			if(ammo > 0){
				

			experience = experience + 4;

			GameObject targetedEnemy = getNearestEnemy();
				
				if(targetedEnemy != null){ 
			
		

				Vector3 startPosition = transform.position;
				Vector3 endPosition = new Vector3(targetedEnemy.transform.position.x, targetedEnemy.transform.position.y, targetedEnemy.transform.position.z);

				float distanceBetweenEnemy = Vector3.Distance(endPosition, startPosition);
				
				float trueThrowingPower = throwingPower * 1f;

				// From a fort slot, the throw is 1.33 times stronger.
				if(inSlot == true){trueThrowingPower *= 1.33f;}
				
				// The aim point is raised by a random amount that grows with the ratio of distance
				// to power after the height adjustment. For example, with power 15, an enemy 12
				// units away at the same height gives a ratio of 0.8, which raises the aim by 1.5
				// to 3.5. At a ratio of 0.33 or less, the aim is not changed.
				if((distanceBetweenEnemy / (trueThrowingPower - (startPosition.y - endPosition.y))) > 0.9){
					
					float random = Random.Range(1.5f,4f);
					
					Debug.Log(">.9       " + random + "     " + faction); 
					
					endPosition = endPosition + (Vector3.up * random);
					
				}else if((distanceBetweenEnemy / (trueThrowingPower - (startPosition.y - endPosition.y))) > 0.75){
					
					float random = Random.Range(1.5f,3.5f);
					
					Debug.Log(">.8       " + random + "     " + faction); 
					
					endPosition = endPosition + (Vector3.up * random);
					
				}else if((distanceBetweenEnemy / (trueThrowingPower - (startPosition.y - endPosition.y))) > 0.5){
					
					float random = Random.Range(0.5f,1.5f);
					
					Debug.Log(">.5       " + random + "     " + faction); 
					
					endPosition = endPosition + (Vector3.up * random);
					
				}else if((distanceBetweenEnemy / (trueThrowingPower - (startPosition.y - endPosition.y))) > 0.33){
					
					float random = Random.Range(- 0.25f, 1.25f);
					
					Debug.Log(">.33       " + random + "     " + faction); 
					
					endPosition = endPosition + (Vector3.up * random);
					
				}
				
				float equationPower = trueThrowingPower - (startPosition.y - endPosition.y) * .5f;
				float throwingMinPower = trueThrowingPower * .9f;
				float throwingMaxPower = trueThrowingPower * 1.1f;
				

				equationPower = Random.Range(throwingMinPower, throwingMaxPower);

				Vector3 delta = (endPosition - startPosition).normalized;

				// The throw starts at the gloveF descendant and heads along the unit vector toward
				// the raised aim point, using the power with the slot bonus applied.
				ammunition.startPosition = getDescendant(transform, "gloveF").transform.position;
				ammunition.direction =  delta;
				ammunition.power = trueThrowingPower;
				ammunition.faction = faction;
				ammunition.lane = currentLane;
				ammunition.CallRpc_SetInitialLaunch();

				// One ammo is spent for each launched snowball.
				ammo = ammo - 1;
	
					Debug.Log(faction + ": \tthis.ammunition.angle:" + ammunition.angle + ", this.ammunition.power:" + ammunition.power);
						
					
				}
				
				
				
			}
			
			
			
		}
		
		
	}

	/// <summary>
	/// Launches with an explicit angle and power instead of a direction.
	/// </summary>
	[ClientRpc]
	public void Rpc_LaunchSnowball(Vector3 startPosition, float angle, float power){

		ammunition.startPosition = startPosition;
		ammunition.angle = angle;
		ammunition.power = power;
		ammunition.faction = faction;
		ammunition.CallRpc_SetInitialLaunch();

	}

	/// <summary>
	/// Each damaged piece loses 0 or 1 (the integer Random.Range upper bound is excluded), plus
	/// wingedBoots. Every piece within reach is damaged on its own, so one swing can hit several
	/// pieces.
	/// </summary>
	public override void damageBarrier(){
		
		if(isServer == true){
			
			bool hit = false;

		
			foreach (Spawner s in spawners){
				
				if(s.faction != faction){
					
					foreach(SnowFort enemy in s.spawnedSnowForts){
						

						// Fort blocks are tested only for forts within 10 units horizontally, and
						// each block must be within 2.25 units of the boot.
						if(enemy != null && Mathf.Abs(enemy.currentPosition.x - currentPosition.x) < 10f){
							

							foreach(SnowBlock block in enemy.blocks){

								if(Vector2.Distance(block.transform.position, obstacleDestroyingContact.transform.position) < 2.25f){


									block.health = block.health - (Random.Range(0,2) + wingedBoots);
									hit = true;

								}


							}

						}


					}



					foreach(Snowman enemy in s.spawnedSnowmen){

						// Snowmen and barriers need to be within 4 units horizontally, and each of
						// their parts must be within 3 units of the boot.
						if(enemy != null && Mathf.Abs(enemy.currentPosition.x - currentPosition.x) < 4f){



							if(Vector2.Distance(enemy.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3f){

								enemy.top.health = enemy.top.health -  (Random.Range(0,2) + wingedBoots);
								hit = true;

							}
							
							if(Vector2.Distance(enemy.middle.block.transform.position, obstacleDestroyingContact.transform.position) < 3f){

								enemy.middle.health = enemy.middle.health -  (Random.Range(0,2) + wingedBoots);
								hit = true;

							}
							if(Vector2.Distance(enemy.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 3f){

								enemy.bottom.health = enemy.bottom.health -  (Random.Range(0,2) + wingedBoots);
								hit = true;

							}
							
							
						}
						
					}
					
					foreach(Barrier enemy in s.spawnedBarriers){



						if(enemy != null && Mathf.Abs(enemy.currentPosition.x - currentPosition.x) < 4f){
							
							
							
							if(Vector2.Distance(enemy.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3f){
								
								enemy.top.health = enemy.top.health - (Random.Range(0,2) + wingedBoots);
								hit = true;

							}
							
							if(Vector2.Distance(enemy.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 3f){
								
								enemy.bottom.health = enemy.bottom.health - (Random.Range(0,2) + wingedBoots);
								hit = true;

							}
							
						}
						
					}
					
					
					
				}
				
			}

			// A swing that hits anything earns 5 experience. The impact effect plays whether or
			// not anything was hit.
			if(hit == true){

				experience = experience + 5;

			}


			CallRpc_DamageBarrierSnowImpact();


		}
		
	}


	[ClientRpc]
	public void Rpc_DamageBarrierSnowImpact(){



		GameObject snowImpact = Instantiate(snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation);



	}

	[ClientRpc]
	public void Rpc_StartDeath(){
		
		
		// The death animation variant is chosen only on the first call. RoundToInt on a value from
		// 1 to 2.4 gives 1 or 2.
		if(dieing == false){	anim.SetInteger("dieing", Mathf.RoundToInt(Random.Range(1f,2.4f))); }




		dieing = true;
		walking = false;
		falling = false;
		blocked = false;
		loading = false;
		attacking = false;
		idling = false;




		
		body2D.velocity = Vector2.right * .0f;
		// Making the body kinematic and disabling every collider stops further physics contact
		// with the corpse.
		body2D.isKinematic = true;
		
		// The transform argument converts to true through Unity's object-to-bool conversion, so
		// inactive children are included.
		Collider2D[] DestroyObjectCol; DestroyObjectCol = gameObject.GetComponentsInChildren<Collider2D>(transform);
		foreach (Collider2D child in DestroyObjectCol) { child.enabled = false; }
		

		if(interfaceActive == true){
			
			hideInterface(true);
			
		}
		
	}

	public override void showUpgradeInterface(){
		
		base.showUpgradeInterface();
		
		foreach (Spawner s in spawners){ 
			
			// Only the local player's spawner of this soldier's faction updates its buttons.
			if(s.isLocalPlayer == true && s.faction == faction){
				
				
				// An upgrade costs level times 100 credits, so a level 2 soldier needs 200
				// credits.
				s.btn_UpgradeHealth.GetComponent<Button>().interactable = s.credits >= (level * 100);
				s.btn_UpgradeSnowballs.GetComponent<Button>().interactable = s.credits >= (level * 100);
				s.btn_UpgradeRange.GetComponent<Button>().interactable = s.credits >= (level * 100);
				
				// These three buttons are first parked at z -1000 above the soldier. The level
				// checks below then bring the chosen ones to z -14.
				s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000);
				s.btn_UpgradeBuildingSpeed.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000);
				s.btn_UpgradeAccuracy.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000);
				
				
				// Level 1 offers health, snowballs and range. Levels 2 and 3 offer speed in place
				// of health.
				if(level == 1){ 
					s.btn_UpgradeHealth.transform.position = new Vector3(transform.position.x - 2f, transform.position.y + 5f, -14); 
					s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6f, -14);
					s.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2f, transform.position.y + 5f, -14);
					
				}
				
				if(level == 2){ 
					s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x - 2f, transform.position.y + 5f, -14); 
					s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6f, -14);
					s.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2f, transform.position.y + 5f, -14);
					
				}
				
				if(level == 3){ 
					s.btn_UpgradeSpeed.transform.position = new Vector3(transform.position.x - 2f, transform.position.y + 5f, -14); 
					s.btn_UpgradeSnowballs.transform.position = new Vector3(transform.position.x, transform.position.y + 6f, -14);
					s.btn_UpgradeRange.transform.position = new Vector3(transform.position.x + 2f, transform.position.y + 5f, -14);
					
				}
				
			}
			
		}
		
	}

	/// <summary>
	/// The index picks the stat. Index 0 raises max health, 1 multiplies throwing power by 1.15 (15
	/// becomes 17.25), 2 raises max ammo, 3 increases walk force by a quarter, 4 adds 5 building
	/// bonus and 5 multiplies throwing power by 1.25. Any other index only raises the level.
	/// </summary>
	public override void upgrade(int upgradeIndex){

		if(readyForPromotion() == true){ 
			
			if(upgradeIndex == 0){
				maxHealth = maxHealth + 1;
			}else if(upgradeIndex == 1){
				throwingPower = throwingPower * 1.15f;
			}else if(upgradeIndex == 2){
				maxAmmo = maxAmmo + 1;
			}else if(upgradeIndex == 3){
				walkForce = walkForce * 1.25f;
			}else if(upgradeIndex == 4){
				buildingBonus = buildingBonus + 5;
			}else if(upgradeIndex == 5){
				throwingPower = throwingPower * 1.25f;
			}
			
			// Increase level
			level = level + 1;
			
			// Promotion resets experience, restores full health and closes the interface.
			experience = 0;		
			
			health = maxHealth;
			
			CallRpc_HideInterface();
			
			
		}
		
	}
	/// <summary>
	/// These wrappers call the RPC methods directly.
	/// </summary>
	public void CallRpc_SetSnowball(NetworkInstanceId snowballID) { Rpc_SetSnowball(snowballID); }
	public void CallRpc_DamageBarrierSnowImpact() { Rpc_DamageBarrierSnowImpact(); }
	public void CallRpc_StartDeath() { Rpc_StartDeath(); }
}
