/*
 * Drives one networked snowball-fight unit: state lives in SyncVar fields that the server writes
 * and clients read, while ClientRpc methods push faction, lane, death and sled changes to every
 * copy. Update is the main loop; it lazily finds all Spawner objects, then on the server it
 * detects blocking barriers, captures or wrecks enemy structures and publishes the position, while
 * clients ease toward that position and manage the health, rank and upgrade overlay. Subclasses
 * plug in through performBehaviours, upgrade, checkForEnemyInRange and damageBarrier, and use the
 * targeting, slot and sound helpers. Death runs in order: Rpc_StartDeath, then finalizeDeath, then
 * Update destroys the object two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class Soldier : NetworkBehaviour
{
    /// <summary>
    /// Owning side, 0 or 1; -1 until setFaction assigns it. It indexes spawners and picks layers,
    /// colours and the walking direction.
    /// </summary>
    [SyncVar]
    public int faction = -1;
    /// <summary>
    /// +1 for faction 0 and -1 for faction 1, set in setFaction; multiplies the walking velocity
    /// and the x scale so both sides advance toward each other.
    /// </summary>
    public int directionModifier = 1;
    public Transform _transform { get { return transform; } }
    [SyncVar]
	public int health = 3;
    [SyncVar]
    public int maxHealth = 3;
    [SyncVar]
    public int experience = 0;
    [SyncVar]
    public int level = 1;
    [SyncVar]
    public int ammo = 0;
    public int maxAmmo = 1;
    [SyncVar]
    public bool loaded = false;
    [SyncVar]
    public float throwingPower = 10;
    [SyncVar]
    public int currentStatus = 1;
    [SyncVar]
    public float walkForce = 1;
    public int buildingBonus = 0;
    [SyncVar]
    public bool falling = false;
    [SyncVar]
    public bool walking = false;
    [SyncVar]
    public bool readyToWalk = true;
    [SyncVar]
    public bool blocked = false;
    [SyncVar]
    public bool loading = false;
    [SyncVar]
    public bool dieing = false;
    [SyncVar]
    public bool loadingStarted = false;
    [SyncVar]
    public bool loadingFinished = false;
    [SyncVar]
    public bool readyToFire = false;
    [SyncVar]
    public bool attacking = false;
    [SyncVar]
    public bool idling = false;
    [SyncVar]
    public bool building = false;
    [SyncVar]
    public bool destroyableBarrierDetected = false;
    [SyncVar]
    public bool inSlot = false;
    [SyncVar]
    public bool ridingSled = false;
    /// <summary>
    /// Not frozen at -1; otherwise the whole-second Time.time at which freezing began. Update
    /// clears it ten seconds later, and the hook swaps the ice effect on or off.
    /// </summary>
    [SyncVar(hook = "onFrozenChanged")]
    public int frozen = -1;
    [SyncVar]
    public bool pushing = false;
    public bool testfreeze = false;
    /// <summary>
    /// Mirrored onto the ammunition by the hook; the server drops it once the ammunition's own flag
    /// turns false.
    /// </summary>
    [SyncVar(hook = "onFlashFreezeChanged")]
    public bool flashFreeze = false;
    /// <summary>
    /// True while this unit's health and rank overlay is showing to its local owner; hideInterface
    /// does nothing while it is false.
    /// </summary>
    protected bool interfaceActive = false;
    /// <summary>
    /// Set while the pointer hovers the unit, so the periodic overlay check in Update does not hide
    /// it under the cursor.
    /// </summary>
    private bool mouseActive = false;

    public GameObject rankGO;
    public Sprite sprite_rank1;
    public Sprite sprite_rank2;
    public Sprite sprite_rank3;
    public GameObject healthGO;
    /// <summary>
    /// Starts empty and is filled from healthGO's children on the first fifth frame of Update; one
    /// renderer per health point.
    /// </summary>
    private SpriteRenderer[] healthSprites = new SpriteRenderer[0];
    protected Animator anim;
    protected Rigidbody2D body2D;
	protected Transform groundCheck_fg;
    protected Transform groundCheck_bg;
    protected Transform blockCheck1;
    protected Transform blockCheck2;
    public Snowball ammunition;
    private float attackRange = 0;
    /// <summary>
    /// Every Spawner in the scene, found lazily in Update or setFaction; most methods loop over it
    /// to reach both sides' lists and buttons.
    /// </summary>
    protected Spawner[] spawners;
    private GameObject hotspotGO;

    private bool piercingColdActive = false;
    [SyncVar]
    public Vector3 currentPosition;
    [SyncVar]
    public float currentLane = 0;
    
    public bool invulnerable = false;
    public RollingSnowball rollingSnowball;
    public bool rollingSnowballChecked = false;
    public SpriteRenderer dogbone;
    /// <summary>
    /// 0 without the relic, 1 for relic "5", 2 for relic "500", set while setFaction scans the
    /// Wings child.
    /// </summary>
    public int wingedBoots = 0;
    public bool speedBurst = false;
    /// <summary>
    /// -1 while alive; finalizeDeath stores Time.time here and the server destroys the object once
    /// two seconds have passed.
    /// </summary>
    public float dead = -1;

    //These objects have: AudioSources
    public AudioClip[] soundFootSteps;
    public AudioSource soldierAudio;
    public AudioClip[] soundClicks;
    public AudioClip[] soundLoading;
    public AudioClip[] soundShovel;
    public AudioClip[] soundSnowImpacts;

	/// <summary>
	/// Caches components and named descendants before any other callback. A descendant named
	/// Hotspot must exist, because its gameObject is read straight away.
	/// </summary>
	void Awake () {
		anim = GetComponent<Animator>();
		body2D = GetComponent<Rigidbody2D>();
        groundCheck_fg = getDescendant(transform, "groundCheck_fg");
        groundCheck_bg = getDescendant(transform, "groundCheck_bg");
        hotspotGO = getDescendant(transform, "Hotspot").gameObject;
		body2D.gravityScale = 1;
        blockCheck1 = transform.Find("blockCheck1");
        blockCheck2 = transform.Find("blockCheck2");
    }
    [ClientRpc]
    public virtual void Rpc_ShowPromotion()
    {
        // Spawns the promotion marker from this faction's spawner prefab at the unit's position.
        // spawners must already be filled and faction must be 0 or 1.
        GameObject promotionGO = Instantiate(spawners[faction].promotionIndicatorPrefab, this.transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
    }
    [ClientRpc]
    public virtual void Rpc_SetFaction(int faction)
    {
        this.setFaction(faction);
    }
    /// <summary>
    /// Applies the faction locally and to every client through Rpc_SetFaction: facing, layers,
    /// colours, sort order, winged boots, and a reset of both freeze effects. The flip multiplies
    /// the current x scale, so it expects an unflipped starting scale.
    /// </summary>
    public void setFaction(int faction)
    {
        this.anim = this.GetComponent<Animator>();
        this.faction = faction;

        // Depth-first list of every descendant, so nested sprites are recoloured too.
        Transform[] trans = getChildren(this.transform);
        if (this.faction == 0)
        {
            Vector3 s = this.transform.localScale;
            s.x *= 1;
            this.transform.localScale = s;
            this.directionModifier = 1;
            this.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
            if (this.dogbone != null)
            {
                this.dogbone.gameObject.GetComponent<Animator>().SetInteger("faction", 0);
            }
        } else
        {
            Vector3 s = this.transform.localScale;
            s.x *= -1;
            this.transform.localScale = s;
            this.directionModifier = -1;
            this.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
            if (this.dogbone != null)
            {
                this.dogbone.gameObject.GetComponent<Animator>().SetInteger("faction", 1);
            }
        }
        for (int i = 0; i < trans.Length; i++)
        {
            Transform t = trans[i];
            // FactionColour parts turn red for faction 0 and blue for faction 1; FactionColour2
            // parts turn the same green on both sides.
            if (t.tag == "FactionColour")
            {
                SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
                if (this.faction == 0)
                {
                    renderer.color = new Color(1,0,0,1);
                } else
                {
                    renderer.color = new Color(0,0,1, 1);
                }
            } else if (t.tag == "FactionColour2")
            {
                SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
                if (this.faction == 0)
                {
                    renderer.color = new Color(0, 1, 0, 1);
                  
                }
                else
                {
                    renderer.color = new Color(0,1,0, 1);
                    
                }
            }
        }
        // Second pass over the same descendants: each one moves onto the faction soldier layer,
        // and every sprite is shifted in sort order by one shared random offset on the
        // Midforeground sorting layer.
        Transform[] children = getChildren(this.transform);
        int bonus = Random.Range(-1000, -2000);
        foreach (Transform child in children)
        {
            SpriteRenderer sprit = child.GetComponent<SpriteRenderer>();
            if (this.faction == 0)
            {
                child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
            } else if (this.faction == 1)
            {
                child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
            }
            if (sprit != null)
            {
                sprit.sortingOrder += bonus;
                sprit.sortingLayerName = "Midforeground";
            }
            // The Wings sprite is shown only when this side's spawner lists relic 5 or 500 among
            // its comma-separated activeRelics; the first match decides the level and ends the
            // scan. For example, "2,500" gives wingedBoots 2.
            if (child.gameObject.name == "Wings")
            {
                if (this.spawners == null)
                {
                    this.spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
                }
                foreach (Spawner s in this.spawners)
                {
                    if (s.faction == this.faction)
                    {
                        List<int> relics = new List<int>();
                        foreach(string rel in s.activeRelics.Split(new char[] { ',' }))
                        {
                            if (rel == "5")
                            {
                                sprit.enabled = true;
                                this.wingedBoots = 1;
                                break;
                            } else if (rel == "500")
                            {
                                sprit.enabled = true;
                                this.wingedBoots = 2;
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Both hooks are called with "off", which strips leftover ice components and sets frozen
        // back to -1.
        onFrozenChanged(-1);
        onFlashFreezeChanged(false);
    }
	void Start () {
		anim = GetComponent<Animator>();
	}//Start

	void FixedUpdate () {

	}//FixedUpdate

    public void OnMouseUp()
    {
        this.playSoundClick(0);
    }
    public void OnMouseOver()
    {
        mouseActive = true;
        this.showInterface();
    }

    /// <summary>
    /// Leaving the unit hides the overlay unless the local player currently has it selected.
    /// </summary>
    public void OnMouseExit()
    {
        mouseActive = false;
        if (this.spawners != null)
        {
            foreach (Spawner spawner in this.spawners)
            {
                if (spawner.isLocalPlayer && spawner.currentSelection != this.gameObject)
                {
                    this.hideInterface();
                }
            }
        }
    }
    /// <summary>
    /// Shows the overlay only to the local player who owns this faction and only while health is
    /// above 0: health pips, the rank badge and, when promotion is due and the unit is selected,
    /// the upgrade buttons.
    /// </summary>
    public void showInterface()
    {
        if (this.spawners != null && this.health > 0)
        {
            foreach (Spawner spawner in this.spawners)
            {
                if (this.faction == spawner.faction && spawner.isLocalPlayer)
                {
                    this.interfaceActive = true;
                    if (this.healthGO != null && this.healthSprites != null)
                    {
                        for (int i=0; i<this.healthSprites.Length; i++)
                        {
                            // Lights one pip per health point; with health 2, pips 0 and 1 show
                            // and the rest hide.
                            this.healthSprites[i].enabled = i < this.health;
                        }
                    }
                    // Moves the pip row left by 0.125 per remaining point, so health 3 sits at x
                    // -0.375.
                    this.healthGO.transform.localPosition = new Vector3(this.health * -0.125f, this.healthGO.transform.localPosition.y, this.healthGO.transform.localPosition.z);
                    if (this.rankGO != null)
                    {
                        SpriteRenderer renderer = this.rankGO.GetComponent<SpriteRenderer>();
                        // When promotion is due, the badge shows the rank about to be earned,
                        // darkened; otherwise it shows the rank already held (level 2 shows
                        // rank1), and level 1 shows no badge.
                        if (this.readyForPromotion())
                        {
                            renderer.enabled = true;
                            renderer.color = new Color(0, 0, 0, 200);
                            if(this.level == 1)
                            {
                                renderer.sprite = this.sprite_rank1;
                            } else if (this.level == 2)
                            {
                                renderer.sprite = this.sprite_rank2;
                            } else if (this.level == 3)
                            {
                                renderer.sprite = this.sprite_rank3;
                            }
                            if (spawner.currentSelection == this.gameObject)
                            {
                                this.showUpgradeInterface();
                            }
                        } else
                        {
                            this.hideUpgradeInterface();
                            renderer.color = new Color(255, 255, 255, 255);
                            if(this.level == 2)
                            {
                                renderer.sprite = this.sprite_rank1;
                            } else if ( this.level ==3)
                            {
                                renderer.sprite = this.sprite_rank2;
                            } else if ( this.level == 4)
                            {
                                renderer.sprite = this.sprite_rank3;
                            }
                            if (this.level > 1)
                            {
                                renderer.enabled = true;
                            } else
                            {
                                renderer.enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds all six upgrade buttons of the local spawner for this faction to this soldier's netId
    /// and faction, so a press targets this unit.
    /// </summary>
    public virtual void showUpgradeInterface()
    {
        foreach (Spawner spawner in this.spawners)
        {
            if (spawner.isLocalPlayer && spawner.faction==faction)
            {

                spawner.btn_UpgradeHealth.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeHealth.faction = this.faction;
                spawner.btn_UpgradeRange.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeRange.faction = this.faction;
                spawner.btn_UpgradeSnowballs.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeSnowballs.faction = this.faction;
                spawner.btn_UpgradeSpeed.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeSpeed.faction = this.faction;
                spawner.btn_UpgradeBuildingSpeed.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeBuildingSpeed.faction = this.faction;
                spawner.btn_UpgradeAccuracy.currentSoldierNetID = this.netId;
                spawner.btn_UpgradeAccuracy.faction = this.faction;
            }
        }
    }

    /// <summary>
    /// Subclass hook for applying an upgrade chosen by index; it does nothing here.
    /// </summary>
    public virtual void upgrade(int upgradeIndex)
    {
        
    }

    /// <summary>
    /// Lets the server close the overlay on every client, including the upgrade buttons.
    /// </summary>
    [ClientRpc]
    public void Rpc_HideInterface()
    {
        Debug.Log("Rpc_HideInterface");
        hideInterface(true);
    }
    /// <summary>
    /// Hides the pips and rank badge, and the upgrade buttons only when asked. It does nothing when
    /// the overlay is not active, so repeated calls are harmless.
    /// </summary>
    public void hideInterface(bool hideUpgradeInterface=false)
    {
        if (this.interfaceActive)
        {
            this.interfaceActive = false;
            if (this.healthGO != null)
            {
                foreach (SpriteRenderer renderer in this.healthSprites)
                {
                    renderer.enabled = false;
                }
            }
            if (this.rankGO != null)
            {
                SpriteRenderer renderer = this.rankGO.GetComponent<SpriteRenderer>();
                renderer.enabled = false;
            }
            if (hideUpgradeInterface == true)
            {
                this.hideUpgradeInterface();
            }
        }
    }

    public void hideUpgradeInterface()
    {
        // Moves each of the local player's six upgrade buttons to two units above this soldier at
        // z -1000.
        foreach (Spawner spawner in this.spawners)
        {
            if (spawner.isLocalPlayer)
            {
                spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
                spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
                spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
                spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
                spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
                spawner.btn_UpgradeAccuracy.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2f, -1000);
            }
        }
    }

    /// <summary>
    /// Promotion thresholds per level: more than 20 experience at level 1, more than 40 at level 2,
    /// more than 100 at level 3. For example, 21 at level 1 is ready but 20 is not. Level 4 and
    /// above never qualify.
    /// </summary>
    public bool readyForPromotion()
    {
        if (this.level == 1 && this.experience > 20)
        {
            return true;
        } else if (this.level == 2 && this.experience > 40)
        {
            return true;
        } else if (this.level == 3 && this.experience > 100)
        {
            return true;
        }
        return false;
    }
	/// <summary>
	/// Per-frame loop shared by server and clients. Many checks run only every 5th, 8th or 10th
	/// frame to spread the cost.
	/// </summary>
	void Update () {
        if (this.testfreeze)
        {
            this.onFrozenChanged(Time.frameCount);
        } else
        {
            if (this.testfreeze)
            {
                this.onFrozenChanged(-1);
            }
        }
		if(this.spawners==null){
			this.spawners=FindObjectsOfType(typeof(Spawner)) as Spawner[];
		}
        
        // A frozen unit's animator is stopped and any load in progress is cancelled; thawing
        // restores normal speed.
        if (this.anim != null)
        {
            if (this.frozen > -1)
            {
                this.loadingStarted = false;
                this.anim.speed = 0;
            } else
            {
                this.anim.speed = 1;
            }
        }
        // Clients smooth toward the synced position, covering 15×deltaTime of the remaining gap
        // each frame, about a quarter at 60 fps. The server instead publishes its own transform.
        if(!isServer){
			transform.position = Vector3.Lerp(gameObject.transform.position, currentPosition, Time.deltaTime * 15f);
			// Every 10 frames, a unit due for promotion gets a raised, taller click hotspot.
			if(Time.frameCount%10==0){
				if(readyForPromotion()){
					hotspotGO.transform.localPosition = new Vector3(0, 1f, -14);
                    hotspotGO.transform.localScale = new Vector3(1, 1.5f, 1);
				} else{
					hotspotGO.transform.localPosition = new Vector3(0, 0.33f, -12);
				}
            }
            if (this.health == 0 && this.interfaceActive)
            {
                this.hideInterface(true);
            }
        }else{
			currentPosition = this.transform.position;
            // A unit riding a sled is kept loaded and ready to fire on the server.
            if (this.ridingSled)
            {
                this.loadingStarted = false;
                this.loadingFinished = true;
                this.loaded = true;
                this.readyToFire = true;
            }
		}
		// Everything up to the matching else runs only while the unit is not frozen; a frozen unit
		// only waits to thaw.
		if(this.frozen == -1){
			if(this.isServer && this.dieing){
				this.health = 0;
			}
			// By operator precedence this reads as (server, dead, and more than 2 s since death)
			// OR fallen below y -10, so either condition removes the unit.
			if(this.isServer && dead>-1 && (Time.time-dead)>2|| transform.position.y < -10){
				NetworkServer.Destroy(this.gameObject);
			}
			if(Time.frameCount%5==0){
				this.performBehaviours();
			}

			// A unit that walks past the opposing spawner's x position (rightward for faction 0,
			// leftward for faction 1) is removed.
			if(Time.frameCount%8==0){
				foreach(Spawner spawner in this.spawners){
					if(spawner.faction != this.faction){
						if(this.faction == 0 && this.transform.position.x > spawner.currentPosition.x){
							NetworkServer.Destroy(this.gameObject);
						} else if(this.faction == 1 && this.transform.position.x < spawner.currentPosition.x){
							NetworkServer.Destroy(this.gameObject);
						}
					}
				}
			}
			// Walking applies only in frames the animation marks as ready to walk, but pushing
			// always applies. The velocity is set directly, not added as a force.
			if((this.walking && this.readyToWalk) ||this.pushing){
				this.body2D.velocity = Vector2.right*this.directionModifier*this.walkForce;
			}
			if(this.isServer && Time.frameCount%5==0){
                // Clears flashFreeze once the carried snowball has lost its own flag, so the two
                // stay in step.
                if (this.flashFreeze && this.ammunition != null && !ammunition.flashFreeze)
                {
                    this.flashFreeze = false;
                }
				// Three line casts from the unit's x at blockCheck1 height: to blockCheck1, to
				// blockCheck2, and to a point 1.5 units above blockCheck1. They test the enemy's
				// barrier layer first, then this faction's "ButNotSnowballs" blocking layer, and
				// stop at the first hit.
				Vector2 fromPosition = new Vector2 (this.transform.position.x, blockCheck1.position.y);
				Vector2 toPosition = new Vector2 (this.transform.position.x, blockCheck2.position.y);
				string baseLayerName = "Faction0Barriers";
				// Faction 0 is stopped by Faction1Barriers and faction 1 by Faction0Barriers.
				if(this.faction==0){
					baseLayerName = "Faction1Barriers";
				}
				bool didBlock = false;
				if (!didBlock) {
					didBlock = Physics2D.Linecast (fromPosition, blockCheck1.position, 1 << LayerMask.NameToLayer (baseLayerName));
				}
				if (!didBlock) {
					didBlock = Physics2D.Linecast (fromPosition, blockCheck2.position, 1 << LayerMask.NameToLayer (baseLayerName));
				}
                if (!didBlock)
                {
                    didBlock = Physics2D.Linecast(fromPosition, new Vector3(blockCheck1.position.x, blockCheck1.position.y + 1.5f, blockCheck1.position.z), 1 << LayerMask.NameToLayer(baseLayerName));
                }

                baseLayerName = "BlockFaction1ButNotSnowballs";
                if (this.faction == 0)
                {
                    baseLayerName = "BlockFaction0ButNotSnowballs";
                }
                if (!didBlock)
                {
                    didBlock = Physics2D.Linecast(fromPosition, blockCheck1.position, 1 << LayerMask.NameToLayer(baseLayerName));
                }
                if (!didBlock)
                {
                    didBlock = Physics2D.Linecast(fromPosition, blockCheck2.position, 1 << LayerMask.NameToLayer(baseLayerName));
                }
                if (!didBlock)
                {
                    didBlock = Physics2D.Linecast(fromPosition, new Vector3(blockCheck1.position.x, blockCheck1.position.y + 1.5f, blockCheck1.position.z), 1 << LayerMask.NameToLayer(baseLayerName));
                }
				if(didBlock){
					Debug.Log ("blocked!!!");
				}
				// Any hit counts both as blocked and as a destroyable barrier ahead.
				this.blocked = didBlock;
				this.destroyableBarrierDetected = this.blocked;
				if(!dieing){
					foreach(Spawner spawner in this.spawners){
						// Before scanning, each spawner's fort list drops the entry picked by
						// Spawner.destroyedEntry.
						spawner.spawnedSnowForts.Remove(Spawner.destroyedEntry(spawner.spawnedSnowForts));
						if(spawner.faction != this.faction){
							foreach( SnowFort snowFort in spawner.spawnedSnowForts){
								// An enemy fort counts when it is placed, in exactly the same
								// lane, and within 2 units along x.
								if( snowFort!=null && Mathf.Abs(snowFort.currentLane-this.currentLane)<1 &&  
									(Mathf.Abs(snowFort.gameObject.transform.position.x-transform.position.x)<=2 && 
									snowFort!=null && snowFort.placed && snowFort.faction!=this.faction && snowFort.currentLane==this.currentLane)){
									// A built fort is captured: its slots are emptied, it switches
									// to this faction and it moves from the enemy list into every
									// other spawner's list. An unfinished fort is destroyed
									// instead.
									if(snowFort.built){
										snowFort.clearSlots();
										snowFort.setFaction(this.faction);
										spawner.spawnedSnowForts.Remove(snowFort);
										foreach(Spawner s in this.spawners){
											if(spawner!=s){
												s.spawnedSnowForts.Add(snowFort);
											}
										}
									} else{
										snowFort.destroy ();
									}
									// Stopping after the first fort matters: the list being
									// enumerated was just changed, so the loop must not continue
									// over it.
									break;
								}
							}
							// Enemy snowmen and barriers that are placed but not yet built, within
							// 1 unit along x in a lane less than 1 apart, are destroyed, one of
							// each per spawner per pass.
							foreach( Snowman snowMan in spawner.spawnedSnowmen){
								if(snowMan!=null && Mathf.Abs(snowMan.currentLane-this.currentLane)<1 && 
									(Mathf.Abs(snowMan.gameObject.transform.position.x-transform.position.x)<=1 && 
									snowMan.placed && !snowMan.built && snowMan.faction!=this.faction)){
									snowMan.destroy ();
									break;
								}
							}
							foreach( Barrier barrier in spawner.spawnedBarriers){
								if(barrier!=null && Mathf.Abs(barrier.currentLane-this.currentLane)<1 && 
									(Mathf.Abs(barrier.gameObject.transform.position.x-transform.position.x)<=1 && 
									barrier.placed && !barrier.built && barrier.faction!=this.faction)){
									barrier.destroy ();
									break;
								}
							}
						} else{
						}
					}
				}
			}
		} else{
            // frozen holds the whole second when freezing began; ten seconds later it is reset,
            // which ends the pause above.
            if (Time.time - frozen > 10f)
            {
                this.frozen = -1;
            }
		}


		//Rank and Health UI
		if(Time.frameCount%5==0){
            // First run builds the pip cache from healthGO and starts with everything hidden.
            if (this.healthSprites.Length == 0)
            {
                SpriteRenderer[] sprites = healthGO.GetComponentsInChildren<SpriteRenderer>();
                this.healthSprites = new SpriteRenderer[sprites.Length];
                for (int i = 0; i < sprites.Length; i++)
                {
                    this.healthSprites[i] = sprites[i];
                }
                hideInterface(true);
            }
            if (spawners!=null)
            {
                foreach (Spawner spawner in this.spawners)
                {
                    if (spawner.faction == this.faction && spawner.isLocalPlayer)
                    {
                        if (this.interfaceActive)
                        {
                            // When another object is selected and the pointer is not on this unit,
                            // the overlay closes; the upgrade buttons close too only if the new
                            // selection is not a soldier, because a soldier selection rebinds the
                            // buttons itself.
                            if(spawner.currentSelection!=this.gameObject)
                            {
                                bool hideUpgradeInterface = false;
                                if (spawner.currentSelection != null && spawner.currentSelection.GetComponent<Soldier>() == null)
                                {
                                    hideUpgradeInterface = true;
                                }
                                if (this.mouseActive == false)
                                {
                                    this.hideInterface(hideUpgradeInterface);
                                }
                            }
                        }
                        // A unit due for promotion keeps its darkened next-rank badge shown to its
                        // owner even while the rest of the overlay is hidden. Level 1 uses rank1,
                        // level 2 uses rank2, and anything else uses rank3.
                        if (this.readyForPromotion() && this.rankGO != null)
                        {
                            SpriteRenderer renderer = this.rankGO.GetComponent<SpriteRenderer>();
                            renderer.enabled = true;
                            if (this.level == 1)
                            {
                                renderer.sprite = this.sprite_rank1;
                            }
                            else if (this.level == 2)
                            {
                                renderer.sprite = this.sprite_rank2;
                            }
                            else
                            {
                                renderer.sprite = this.sprite_rank3;
                            }
                            this.rankGO.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 200 / 255f);
                        }
                    }
                }
            }
		}
	}


	/// <summary>
	/// Subclass hook run every 5th frame while not frozen, where unit-specific targeting and
	/// actions go.
	/// </summary>
	public virtual void performBehaviours(){

	}//performBehaviours
    [ClientRpc]
	public void Rpc_StartDeath(){
		if(!this.dieing){
			// RoundToInt of a value in [1, 2.4] gives 1 below 1.5 and 2 from 1.5 on, so animation
			// 2 is picked about 64% of the time.
			this.anim.SetInteger ("dieing", Mathf.RoundToInt(Random.Range (1f, 2.4f)));
		}
        if (this.interfaceActive)
        {
            this.hideInterface(true);
        }
        // The Rank and Health children must exist; only the first sprite found under Health is
        // hidden here.
        this.gameObject.transform.Find("Rank").GetComponent<SpriteRenderer>().enabled = false;
        this.gameObject.transform.Find("Health").GetComponentInChildren<SpriteRenderer>().enabled = false;
        this.dieing = true;
		this.walking = false;
		this.falling = false;
		this.blocked = false;
		this.loading = false;
		this.attacking = false;
		this.idling = false;
		// Movement stops, and every collider on the unit and its children is turned off, so the
		// dying body no longer blocks or gets hit.
		this.body2D.velocity = Vector2.right*0;
		Collider2D[] colliders = this.gameObject.GetComponentsInChildren<Collider2D>(this.transform);
		foreach(Collider2D c in colliders){
			c.enabled = false;
		}
	}//startDeath

	/// <summary>
	/// Adds one round per call until maxAmmo; the next call after that ends loading. With maxAmmo
	/// 1, the first call gives ammo 1 and the second clears loading.
	/// </summary>
	public void loadAmmo(){
		if(this.ammo<this.maxAmmo){
			this.ammo = this.ammo + 1;
		} else{
			this.loading = false;
		}
	}

	/// <summary>
	/// Called at the start of a load: all ready flags drop. The animator ends at 1.9–2.1 speed when
	/// loading inside a slot and 0.9–1.1 otherwise.
	/// </summary>
	public void setLoadingStarted(){
		this.loadingStarted = true;
        this.loadingFinished = false;
        this.loaded = false;
        this.readyToFire = false;
		if(this.GetType().ToString()=="Defender"){
			this.anim.speed =Random.Range (0.75f, 1);
		}
		if(this.inSlot && this.loading){
			this.anim.speed = Random.Range (-0.1f, 0.1f)+2;
		} else{
			this.anim.speed = Random.Range (-0.1f, 0.1f)+1;
		}
	}//setLoadingStarted

	/// <summary>
	/// Marks the unit loaded and ready to fire. A Builder, matched by type name, is also refilled
	/// to maxAmmo and stops loading; other types get normal animator speed back.
	/// </summary>
	public virtual void setLoadingFinished(){
		if(this.GetType().ToString()=="Builder"){
			this.loadingStarted = false;
			this.loadingFinished = true;
			this.loaded = true;
			this.readyToFire = true;
			this.ammo = this.maxAmmo;
			this.loading = false;
		} else{
			this.loadingStarted = false;
			this.loadingFinished = true;
			this.loaded = true;
			this.readyToFire = true;
			this.anim.speed = 1;
		}
	}

	/// <summary>
	/// Health is not clamped, so it can go below zero; invulnerable units ignore damage entirely.
	/// </summary>
	public void takeDamage(int damage){
        if (!this.invulnerable)
        {
            this.health = this.health - damage;
        }
	}//takeDamage

	/// <summary>
	/// Runs once on the server: it removes the carried snowball, counts the kill on this side's
	/// scenario, frees any fort slot this unit occupied and stamps dead. Update then destroys the
	/// object two seconds later. On a client, or on a second call, the object is simply
	/// deactivated.
	/// </summary>
	public void finalizeDeath(){
		if(this.isServer && this.dead==-1){
			if(this.ammunition!=null && this.ammunition.gameObject!=null){
				NetworkServer.Destroy (this.ammunition.gameObject);
			}
            bool deathHandled = false;
			foreach(Spawner spawner in this.spawners){
				if(spawner.faction==this.faction){
					if(spawner.SPScenario!=null){
						// Faction 0 losses go to soldiersKilled and faction 1 losses to
						// enemySoldiersKilled.
						if(this.faction==0){
							spawner.SPScenario.soldiersKilled++;
						} else if(this.faction==1){
							spawner.SPScenario.enemySoldiersKilled++;
						}
					}
					foreach(SnowFort snowFort in spawner.spawnedSnowForts){
						if(snowFort!=null && snowFort.faction==this.faction){
							foreach(SnowFortSlot slot in snowFort.slots){
								if(slot!=null && slot.occupant==this){
								    slot.occupant = null;
                                    deathHandled = true;
                                    break;
								}
							}
						}
					}
				}
			}
           
            this.dead = Time.time;
            
           
        } else
        {
            this.gameObject.SetActive(false);
        }
	}//finalizeDeath

	/// <summary>
	/// Subclass hook; the base version always reports an enemy in range.
	/// </summary>
	public virtual bool checkForEnemyInRange(){
		return true;
	}

	/// <summary>
	/// Routes to damageBarrier, which subclasses override; the base version does nothing.
	/// </summary>
	public void destroySnowBlocks(){
		this.damageBarrier();
	}
	public virtual void damageBarrier(){

	}

	//Gets all children on this gameObject (recursively)
	public Transform[] getChildren(Transform t) {
		// Depth-first pre-order: each child is followed by all of its descendants before the next
		// sibling.
		ArrayList tmp = new ArrayList();
		foreach (Transform T in t) {
			tmp.Add(T);
			tmp.AddRange(getChildren(T));
		}
		Transform[] ret = new Transform[tmp.Count];
		tmp.CopyTo(ret);
		return ret;
	}//getChildren
	//Helper function for calling getChildren
	public Transform getDescendant(Transform t, string name){
		ArrayList tmp = new ArrayList();
		foreach (Transform T in t) {
			tmp.Add(T);
			tmp.AddRange(getChildren(T));
		}
		Transform[] children = new Transform[tmp.Count];
		tmp.CopyTo(children);
		foreach (Transform child in children)
		{
			if (child.name == name)
			{
				return child;
			}
		}
		return null;
	}//getDescendant


	//Gets the closest enemy object (if active and alive)
	public GameObject getNearestEnemy(){
		int enemyIndex = 0;
		if(this.faction==0){
			enemyIndex = 1;
		}
		GameObject nearestEnemy = null;
		foreach(Spawner spawner in this.spawners){
			if(spawner.faction != this.faction){
				foreach(Soldier soldier in spawner.spawnedSoldiers){
                    if (soldier!=null && soldier != this && soldier.faction != this.faction && Mathf.Abs(soldier.currentLane - this.currentLane) < 1)
                    {
                        if (nearestEnemy == null && soldier != null && soldier.health > 0)
                        {
                            if ((this.faction == 0 && soldier.transform.position.x > this.transform.position.x) ||
                              (this.faction == 1 && soldier.transform.position.x < this.transform.position.x))
                            {
                                if (this.rollingSnowball == null || (
                                   this.rollingSnowball != null && !(
                                         this.faction == 0 && (
                                            (this.rollingSnowball.transform.position.x > this.transform.position.x) && (this.rollingSnowball.transform.position.x < soldier.gameObject.transform.position.x) &&
                                            Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 4
                                         ) ||
                                         (
                                            this.faction == 1 && ((this.rollingSnowball.transform.position.x < this.transform.position.x) && (this.rollingSnowball.transform.position.x > soldier.gameObject.transform.position.x)) &&
                                            Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 4
                                         )
                                   )
                                  ))
                                {
                                    nearestEnemy = soldier.gameObject;
                                }
                            }
                        }
                        // This runs for the same soldier that may just have been chosen above;
                        // equal distance is not strictly closer, so that choice stands.
                        if (nearestEnemy != null && soldier != null && soldier.health > 0 && Mathf.Abs(soldier.currentLane - this.currentLane) < 1)
                        {
                            if ((this.faction == 0 && soldier.transform.position.x > this.transform.position.x) ||
                              (this.faction == 1 && soldier.transform.position.x < this.transform.position.x))
                            {
                                if (Vector3.Distance(soldier.gameObject.transform.position, this.transform.position) < Vector3.Distance(nearestEnemy.transform.position, this.transform.position))
                                {
                                    if (this.rollingSnowball != null && this.faction == 0 &&
                                        (this.rollingSnowball.transform.position.x > this.transform.position.x) && (this.rollingSnowball.transform.position.x < soldier.gameObject.transform.position.x) &&
                                        Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 5)
                                    {

                                    }
                                    else if (this.rollingSnowball != null && this.faction == 1 &&
                                              (this.rollingSnowball.transform.position.x < this.transform.position.x) && (this.rollingSnowball.transform.position.x > soldier.gameObject.transform.position.x) &&
                                              Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 5)
                                    {

                                    }
                                    else
                                    {
                                        nearestEnemy = soldier.gameObject;
                                    }
                                }
                            }
                        }
                    }
				}
			}
		}
		return nearestEnemy;
	}//getNearestEnemy

	/// <summary>
	/// Lists living enemies ahead of the unit. The distance cap comes from throwingPower: 10 allows
	/// anything under 11 units, and distance 0 is excluded.
	/// </summary>
	public GameObject[] getEnemiesWithinRange(float maxRange){
		int enemyIndex = 0;
		if(this.faction==0){
			enemyIndex = 1;
		}
		ArrayList list = new ArrayList();
		foreach(Spawner spawner in this.spawners){
			if(spawner.faction != this.faction){
				foreach(Soldier soldier in spawner.spawnedSoldiers){
					float distance = soldier != null ? Vector3.Distance(soldier.transform.position, this.transform.position) : 0;
                    if (soldier != null && soldier.health > 0 && soldier != this && soldier.faction != this.faction && Mathf.Abs(soldier.currentLane - this.currentLane) < 1 && distance > 0 && distance < throwingPower*1.1f)
                    {
                        if ((this.faction == 0 && soldier.transform.position.x > this.transform.position.x) ||
                           (this.faction == 1 && soldier.transform.position.x < this.transform.position.x))
                        {
                            // An enemy in a different lane that is still less than 1 apart, such
                            // as lane 0.5 against lane 0, counts only within 2 units along x.
                            if (soldier.currentLane != this.currentLane)
                            {
                                if (Mathf.Abs(soldier.transform.position.x - this.transform.position.x) > 2)
                                {
                                    continue;
                                }
                            }
                            list.Add(soldier.gameObject);
                        }
                    }
				}
			}
		}
		GameObject[] enemies = new GameObject[list.Count];
		list.CopyTo(enemies);
		return enemies;
	}

	//Gets the closest slot within specified range
	public SnowFortSlot checkForSlotWithinRange(){
		foreach(Spawner spawner in this.spawners){
			if(spawner.faction == this.faction){
				foreach(SnowFort snowFort in spawner.spawnedSnowForts){
					if(snowFort!=null && snowFort.currentLane ==this.currentLane && Mathf.Abs (snowFort.gameObject.transform.position.x-transform.position.x)<=10 && snowFort.placed && snowFort.built && snowFort.faction==this.faction){
						foreach(SnowFortSlot slot in snowFort.slots){
							if(slot!=null && this.faction == slot.faction && slot.active && !slot.closed){
								if((slot.occupant == null || slot.occupant==this) && slot.previousOccupant != this){
                                    if(( this.faction == 0 && Mathf.Abs (slot.gameObject.transform.position.x - this.transform.position.x) < 0.66f) ||
                                        (this.faction == 1 && Mathf.Abs (this.transform.position.x - slot.gameObject.transform.position.x) < 0.66f))
                                    {
                                        return slot;
                                    }
								}
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Plays a random footstep. The AudioSource is fetched on first use, and the clip array must
	/// not be empty because Random.Range with ints never returns the upper bound.
	/// </summary>
	public void playSoundFootstep(){
		if(this.soldierAudio==null){
			this.soldierAudio = this.gameObject.GetComponent<AudioSource>();
		}
		this.soldierAudio.PlayOneShot(this.soundFootSteps[Random.Range(0, this.soundFootSteps.Length)]);
	}

	/// <summary>
	/// Animation-event style toggles: walking velocity in Update applies only between
	/// setWalkPosition and setNotWalkPosition.
	/// </summary>
	public void setWalkPosition(){
		this.readyToWalk = true;
	}

	public void setNotWalkPosition(){
		this.readyToWalk = false;
	}

	public void playSoundClick(int Index){
		if(this.soldierAudio==null){
			this.soldierAudio = this.gameObject.GetComponent<AudioSource>();
		}
		this.soldierAudio.PlayOneShot(this.soundClicks[Random.Range(0, this.soundClicks.Length)]);
	}

	public void playSoundShovel(){
		if(this.soldierAudio==null){
			this.soldierAudio = this.gameObject.GetComponent<AudioSource>();
		}
		this.soldierAudio.PlayOneShot(this.soundShovel[Random.Range(0, this.soundShovel.Length)]);
	}

	public void playSoundSnowImpact(){
		if(this.soldierAudio==null){
			this.soldierAudio = this.gameObject.GetComponent<AudioSource>();
		}
		this.soldierAudio.PlayOneShot(this.soundSnowImpacts[Random.Range(0, this.soundSnowImpacts.Length)]);
	}

	public void playSoundLoading(){
		if(this.soldierAudio==null){
			this.soldierAudio = this.gameObject.GetComponent<AudioSource>();
		}
		this.soldierAudio.PlayOneShot(this.soundLoading[Random.Range(0, this.soundLoading.Length)]);
	}
    /// <summary>
    /// Clears sled riding on every client; a unit that was riding is first stepped one unit back
    /// toward its own side (left for faction 0, right for faction 1).
    /// </summary>
    [ClientRpc]
    public void Rpc_Offboard()
    {
        if (this.ridingSled)
        {
            if(this.faction==0)
            {
                this.transform.position += Vector3.right * -1.0f;
            } else
            {
                this.transform.position += Vector3.right * 1.0f;
            }
        }
        this.ridingSled = false;
    }
    [ClientRpc]
    public void Rpc_Onboard()
    {
        this.ridingSled = true;
    }
    /// <summary>
    /// Moves the unit into a lane on every client. Lane 0 uses the base soldier and snowball layers
    /// on Midforeground, lane 1 the _Level2 layers, and any other value the _Tran layers, both on
    /// Midbackground.
    /// </summary>
    [ClientRpc]
    public void Rpc_SetLane(float lane)
    {
        this.currentLane = lane;

        if (this.faction == 0)
        {
            if (lane == 0)
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
            } else if (lane == 1)
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Level2");
            } else
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Tran");
            }
        } else
        {
            if (lane == 0)
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
            }
            else if (lane == 1)
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Level2");
            }
            else
            {
                this.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Tran");
            }
        }
        Transform[] children = getChildren(this.transform);
        foreach (Transform child in children)
        {
            // Hotspot and the two block probes keep their layer so clicking and barrier line casts
            // are unaffected by lane changes.
            if (child.gameObject.name != "Hotspot" && child.gameObject.name != "blockCheck1" && child.gameObject.name != "blockCheck2")
            {
                if (lane == 0)
                {
                    if (this.faction == 0)
                    {
                        child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
                    } else
                    {
                        child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
                    }
                    if (this.ammunition != null)
                    {
                        this.ammunition.lane = this.currentLane;
                        if (this.faction == 0)
                        {
                            this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs");
                        }
                        else
                        {
                            this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs");
                        }

                    }
                    SpriteRenderer sprit = child.GetComponent<SpriteRenderer>();
                    if (sprit != null)
                    {
                        sprit.sortingLayerName = "Midforeground";
                    }
                }
                else
                {
                    if (lane == 1)
                    {
                        if (this.faction == 0)
                        {
                            child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Level2");
                        }
                        else
                        {
                            child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Level2");
                        }
                        
                        if (this.ammunition != null)
                        {
                            if (this.faction == 0)
                            {
                                this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs_Level2");
                            }
                            else
                            {
                                this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs_Level2");
                            }
                        }
                    } else {
                        if (this.faction == 0)
                        {
                            child.gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Tran");
                        }
                        else
                        {
                            child.gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Tran");
                        }

                        if (this.ammunition != null)
                        {
                            if (this.faction == 0)
                            {
                                this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction0Snowballs_Tran");
                            }
                            else
                            {
                                this.ammunition.gameObject.layer = LayerMask.NameToLayer("Faction1Snowballs_Tran");
                            }
                        }
                    }
                    SpriteRenderer sprit = child.GetComponent<SpriteRenderer>();
                    if (sprit != null)
                    {
                        sprit.sortingLayerName = "Midbackground";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hook for frozen and also called directly. A value above -1 adds an ice effect to
    /// faction-coloured torso sprites, the torso itself and every sprite under Launcher; -1 zeroes
    /// and removes every such effect. The hook stores the new value itself. Each "on" call adds
    /// another set of components.
    /// </summary>
    public void onFrozenChanged(int value)
    {
        if (value > -1)
        {
            GameObject torsoGO = this.getDescendant(this.transform, "torso").gameObject;
            Transform[] trans = this.getChildren(torsoGO.transform);
            foreach (Transform child in trans)
            {
                if (child.tag == "FactionColour" || child.tag == "FactionColour2")
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_IcedFX>();
                    }
                }
            }
            torsoGO.gameObject.AddComponent<_2dxFX_IcedFX>();

            Transform launcher = this.transform.Find("Launcher");
            if (launcher != null)
            {
                GameObject launcherGO = launcher.gameObject;
                trans = this.getChildren(launcherGO.transform);
                foreach (Transform child in trans)
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_IcedFX>();
                    }
                }
            }
        } else
        {
            _2dxFX_IcedFX[] fxs = this.gameObject.GetComponentsInChildren<_2dxFX_IcedFX>();
            foreach (_2dxFX_IcedFX fx in fxs)
            {
                fx.Iced = 0f;
                GameObject.Destroy(fx);
            }
        }
        this.frozen = value;
    }

    /// <summary>
    /// Hook for flashFreeze: passes the flag to the carried snowball, stores it, then adds or
    /// removes the Ice effect on the same parts the frozen hook uses.
    /// </summary>
    public void onFlashFreezeChanged(bool value)
    {
        if (this.ammunition != null)
        {
            this.ammunition.flashFreeze = value;
        }
        this.flashFreeze = value;
        if (this.flashFreeze)
        {
            GameObject torsoGO = this.getDescendant(this.transform, "torso").gameObject;
            Transform[] trans = this.getChildren(torsoGO.transform);
            foreach (Transform child in trans)
            {
                if (child.tag == "FactionColour" || child.tag == "FactionColour2")
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_Ice>();
                    }
                }
            }
            torsoGO.gameObject.AddComponent<_2dxFX_Ice>();

            Transform launcher = this.transform.Find("Launcher");
            if (launcher != null)
            {
                GameObject launcherGO = launcher.gameObject;
                trans = this.getChildren(launcherGO.transform);
                foreach (Transform child in trans)
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_Ice>();
                    }
                }
            }
        }
        else
        {
            _2dxFX_Ice[] fxs = this.gameObject.GetComponentsInChildren<_2dxFX_Ice>();
            foreach (_2dxFX_Ice fx in fxs)
            {
                GameObject.Destroy(fx);
            }
        }
    }

    /// <summary>
    /// Adds a lightning effect to the same parts as the freeze hooks; piercingColdActive keeps
    /// repeat calls from stacking more components.
    /// </summary>
    public void showPiercingCold()
    {
        if (!this.piercingColdActive)
        {
            GameObject torsoGO = this.getDescendant(this.transform, "torso").gameObject;
            Transform[] trans = this.getChildren(torsoGO.transform);
            foreach (Transform child in trans)
            {
                if (child.tag == "FactionColour" || child.tag == "FactionColour2")
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_Lightning>();
                    }
                }
            }
            torsoGO.gameObject.AddComponent<_2dxFX_Lightning>();

            Transform launcher = this.transform.Find("Launcher");
            if (launcher != null)
            {
                GameObject launcherGO = launcher.gameObject;
                trans = this.getChildren(launcherGO.transform);
                foreach (Transform child in trans)
                {
                    if (child.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        child.gameObject.AddComponent<_2dxFX_Lightning>();
                    }
                }
            }
            this.piercingColdActive = true;
        }
    }

    /// <summary>
    /// Removes every lightning effect under the unit and allows showPiercingCold to apply it again.
    /// </summary>
    public void clearPiercingCold
        ()
    {
        _2dxFX_Lightning[] fxs = this.gameObject.GetComponentsInChildren<_2dxFX_Lightning>();
        foreach (_2dxFX_Lightning fx in fxs)
        {
            GameObject.Destroy(fx);
        }
        this.piercingColdActive = false;
    }

    public void clearFlags()
    {
        this.loadingStarted = false;
        this.loading = false;
        this.falling = false;
    }
    [ClientRpc]
    public void Rpc_ToggleDogBone()
    {
        if (this.dogbone != null)
        {
            this.dogbone.gameObject.SetActive(true);
            this.dogbone.enabled = true;
        }
    }
    /// <summary>
    /// Setters write the field through SetSyncVar with a distinct single-bit mask per field, which
    /// marks that value to be sent to clients.
    /// </summary>
    public int Networkhealth { get { return health; } set { SetSyncVar(value, ref health, 2u); } }
    public int NetworkmaxHealth { get { return maxHealth; } set { SetSyncVar(value, ref maxHealth, 4u); } }
    public int Networkexperience { get { return experience; } set { SetSyncVar(value, ref experience, 8u); } }
    public int Networklevel { get { return level; } set { SetSyncVar(value, ref level, 16u); } }
    public int Networkammo { get { return ammo; } set { SetSyncVar(value, ref ammo, 32u); } }
    public float NetworkthrowingPower { get { return throwingPower; } set { SetSyncVar(value, ref throwingPower, 128u); } }
    public float NetworkwalkForce { get { return walkForce; } set { SetSyncVar(value, ref walkForce, 512u); } }
    public bool Networkblocked { get { return blocked; } set { SetSyncVar(value, ref blocked, 8192u); } }
    /// <summary>
    /// Before storing, the frozen and flashFreeze setters run their hooks directly when a local
    /// client is active on the host; syncVarHookGuard stops the hook's own assignment from
    /// re-entering.
    /// </summary>
    public int Networkfrozen { get { return frozen; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onFrozenChanged(value); syncVarHookGuard = false; } SetSyncVar(value, ref frozen, 33554432u); } }
    public bool NetworkflashFreeze { get { return flashFreeze; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onFlashFreezeChanged(value); syncVarHookGuard = false; } SetSyncVar(value, ref flashFreeze, 134217728u); } }
    public Vector3 NetworkcurrentPosition { get { return currentPosition; } set { SetSyncVar(value, ref currentPosition, 268435456u); } }
    /// <summary>
    /// Each CallRpc_ wrapper invokes the matching Rpc_ method directly.
    /// </summary>
    public void CallRpc_ShowPromotion() { Rpc_ShowPromotion(); }
    public void CallRpc_SetFaction(int faction) { Rpc_SetFaction(faction); }
    public void CallRpc_HideInterface() { Rpc_HideInterface(); }
    public void CallRpc_StartDeath() { Rpc_StartDeath(); }
    public void CallRpc_Offboard() { Rpc_Offboard(); }
    public void CallRpc_SetLane(float lane) { Rpc_SetLane(lane); }
    public void CallRpc_ToggleDogBone() { Rpc_ToggleDogBone(); }
}
