/*
 * Runs a networked unit that moves from its own spawner toward the enemy and adds health to its
 * own faction's structure blocks. Launch picks both spawners by faction, places and mirrors the
 * unit, and sets launched. FixedUpdate works only on the server once launchTime is set. It
 * destroys the unit when a barrier blocks its path, after 10 seconds, or once it passes the enemy
 * spawner. Otherwise it drives the velocity and halts the unit to shovel whenever
 * checkForBuildableBlocksInRange finds targets. repairBlocks heals on the server and triggers the
 * spray on clients, while Rpc_SetLane moves the unit between physics and sorting layers by lane.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public class MagicShovel : NetworkBehaviour
{
	/// <summary>
	/// The code branches only on 0 and 1; this value selects the spawners, direction, spray colour
	/// and which barrier layers stop the unit.
	/// </summary>
	[SyncVar] public int faction;
	public Spawner mySpawner;
	public Spawner enemySpawner;
	[SyncVar] public bool launched = false;
	[SyncVar] public bool stopped = false;
	[SyncVar] public float currentLane;
	/// <summary>
	/// FixedUpdate does nothing while this is 0, and it also times the 10-second lifetime.
	/// </summary>
	[SyncVar] public float launchTime;

	public AudioSource audio;
	public AudioClip soundShovel;
	public Rigidbody2D body2D;
	public GameObject obstacleDestroyingContact;

	/// <summary>
	/// With these defaults, repairBlockRange (5) is larger than detectBlockRange (3), so a repair
	/// pass can reach blocks slightly beyond those that halted the unit.
	/// </summary>
	public float detectBlockRange = 3;
	public float repairBlockRange = 5;
	public float buildingBonus = 10;

	public Animator anim;

	public ParticleSystem shovelSpray;

	// Use this for initialization
	void Start ()
	{

	}

	public void Launch()
	{
		launchTime = Time.time;
		// Every spawner of another faction overwrites enemySpawner, and every one of this faction
		// overwrites mySpawner, so if several match, the last one found is kept.
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

		foreach(Spawner spawner in spawners)
		{
			if(spawner.faction == faction)
			{
				mySpawner = spawner;
			}
			else
			{
				enemySpawner = spawner;
			}
		}

		// The unit starts on the UI layer, the same layer Rpc_SetLane uses for lane 0.
		gameObject.layer = LayerMask.NameToLayer("UI");
	
		ParticleSystem spray = transform.Find("Shovel/ParticleSystem").GetComponent<ParticleSystem>();

		//set particle color depending on fraction
		spray.emissionRate = 10;
		if(faction == 0)
		{
			spray.startColor = Color.red;
		}
		else
		{
			spray.startColor = Color.blue;
		}

		//spawn shovel
		transform.position = new Vector3(mySpawner.transform.position.x - 5, mySpawner.transform.position.y + 1, mySpawner.transform.position.z);
		// For faction 1 the x scale is made positive, then flipped below, so the shovel is
		// mirrored once. For example, with x = 1 it ends as -1.
		if(faction == 1)
		{
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
		}

		if(faction == 1)
		{
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			Quaternion rotation = shovelSpray.gameObject.transform.rotation;
			// The spray is turned 180 degrees about y so it faces the mirrored direction.
			shovelSpray.gameObject.transform.eulerAngles = new Vector3(shovelSpray.gameObject.transform.eulerAngles.x, shovelSpray.gameObject.transform.eulerAngles.y + 180, shovelSpray.gameObject.transform.eulerAngles.z);
		}

		// Setting launched enables the velocity step in FixedUpdate.
		launched = true;

	}

	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
		if(isServer && launchTime > 0)
		{
			// startPos is 2 units below the contact point on the unit's own x; every linecast goes
			// from there up to the contact point or to 1.5 units above it.
			Vector2 startPos = new Vector2(transform.position.x, obstacleDestroyingContact.transform.position.y - 2 );
			Vector2 endPos = new Vector2 (transform.position.x, obstacleDestroyingContact.transform.position.y - 2);

			// Each faction tests the other side's barrier layer: faction 0 tests Faction1Barriers,
			// and any other value tests Faction0Barriers.
			string layer = "Faction0Barriers";
			if (faction == 0)
			{
				layer = "Faction1Barriers";
			}

			bool blocked = false;

			if (!blocked)
			{
				// The mask has a single bit set at the named layer's index, so only that layer is
				// hit.
				blocked = Physics2D.Linecast(startPos, obstacleDestroyingContact.transform.position, 1 << LayerMask.NameToLayer(layer));
			}

			if (!blocked)
			{
				blocked = Physics2D.Linecast(startPos, obstacleDestroyingContact.transform.position, 1 << LayerMask.NameToLayer(layer));
			}

			if (!blocked)
			{
				blocked = Physics2D.Linecast(startPos, new Vector3(obstacleDestroyingContact.transform.position.x, obstacleDestroyingContact.transform.position.y + 1.5f, obstacleDestroyingContact.transform.position.z), 1 << LayerMask.NameToLayer(layer));
			}

			// The second group is the reverse: faction 0 tests BlockFaction0ButNotSnowballs, and
			// any other value tests BlockFaction1ButNotSnowballs.
			layer = "BlockFaction1ButNotSnowballs";
			if (faction == 0)
			{
				layer = "BlockFaction0ButNotSnowballs";
			}

			if (!blocked)
			{
				blocked = Physics2D.Linecast(startPos, obstacleDestroyingContact.transform.position, 1 << LayerMask.NameToLayer(layer));
			}

			if (!blocked)
			{
				blocked = Physics2D.Linecast(startPos, obstacleDestroyingContact.transform.position, 1 << LayerMask.NameToLayer(layer));
			}

			if (!blocked)
			{
				blocked = Physics2D.Linecast(startPos, new Vector3(obstacleDestroyingContact.transform.position.x, obstacleDestroyingContact.transform.position.y + 1.5f, obstacleDestroyingContact.transform.position.z), 1 << LayerMask.NameToLayer(layer));
			}

			//bricked up
			if (blocked)
			{
				Debug.Log("blocked!!!");
			}


			//destroy shovel if it is blocked or after 10 seconds
			if (blocked || Time.time - launchTime > 10)
			{
				NetworkServer.Destroy(this.gameObject);
			}
			else if((faction == 0 && transform.position.x > enemySpawner.transform.position.x)
				|| (faction == 1 && transform.position.x < enemySpawner.transform.position.x))
			{
				// Passing the enemy spawner's x also ends the unit; for example, faction 0 at x 12
				// against an enemy spawner at x 10 is destroyed.
				NetworkServer.Destroy(this.gameObject);
			}

			// If body2D was unset, this step only fetches it, and velocity is first applied on the
			// next step.
			if (body2D == null)
			{
				body2D = GetComponent<Rigidbody2D> ();
			}
			//move it
			else if(body2D != null && launched && !stopped)
			{
				// The speed is 10 to the right for faction 0 and to the left for faction 1, and it
				// is reapplied every step while the unit is not stopped.
				body2D.velocity = (Vector2.right * (faction == 1 ? -1 : 1) * 10);
			}


			// Any damaged block in detectBlockRange zeroes the velocity set just above, in the
			// same step, and starts the Shoveling animation; once none remain, stopped clears and
			// the next step moves the unit again.
			if(checkForBuildableBlocksInRange().Length > 0)
			{
				stopped = true;
				body2D.velocity = Vector3.zero;
				anim.SetBool("Shoveling", true);
			}
			else
			{
				stopped = false;
				anim.SetBool("Shoveling", false);
			}
		}
	}

	/// <summary>
	/// Runs on clients. Lane 0 puts the unit on the UI layer and the Midforeground sorting layer,
	/// and any other lane uses TranOnly and Midbackground; both factions are mapped the same way.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetLane(float lane)
	{

		currentLane = lane;
			
		if(faction == 0)
		{
			if(lane == 0)
			{
				this.gameObject.layer = LayerMask.NameToLayer("UI");
			}
			else if(lane == 1)
			{
				this.gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
			else
			{
				this.gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
		}
		else
		{
			if(lane == 0)
			{
				this.gameObject.layer = LayerMask.NameToLayer("UI");
			}
			else if(lane == 1)
			{
				this.gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
			else
			{
				this.gameObject.layer = LayerMask.NameToLayer("TranOnly");
			}
		}

		SpriteRenderer[] sprites = this.GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] meshes = this.GetComponentsInChildren<MeshRenderer> ();

		if(lane == 0)
		{
			Medvedya.SpriteDeformerTools.SpriteDeformerAnimation[] sda = this.GetComponentsInChildren<Medvedya.SpriteDeformerTools.SpriteDeformerAnimation>();
			foreach(SpriteRenderer sr in sprites)
			{
				sr.sortingLayerName = "Midforeground";
			}

			foreach (MeshRenderer mr in meshes) 
			{
				mr.sortingLayerName = "Midforeground";
			}
		}
		else
		{
			foreach(SpriteRenderer sr in sprites)
			{
				sr.sortingLayerName = "Midbackground";
			}

			foreach (MeshRenderer mr in meshes) 
			{
				mr.sortingLayerName = "Midbackground";
			}
		}
	}

	/// <summary>
	/// Collects this faction's blocks that are non-null, active, placed, below maxHealth and within
	/// detectBlockRange of the contact point. It searches fort blocks, snowman bottom, middle and
	/// top parts, and barrier bottom and top parts. It returns an empty array when nothing
	/// qualifies, and it depends on mySpawner having been set by Launch.
	/// </summary>
	public SnowBlock[] checkForBuildableBlocksInRange ()
	{


		ArrayList blocksInRange = new ArrayList ();
		Spawner spawner = mySpawner;

		if (spawner.faction == faction) {
			foreach (SnowFort fort in spawner.spawnedSnowForts) {
				

				foreach (SnowBlock block in fort.blocks) {
					if (block != null && block.active && block.placed && block.health < block.maxHealth && block.faction == faction && Vector2.Distance (block.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
						blocksInRange.Add (block);
					}
				}
			}

			foreach (Snowman snowman in spawner.spawnedSnowmen) {
				if (snowman.bottom != null && snowman.bottom.active && snowman.bottom.placed && snowman.bottom.health < snowman.bottom.maxHealth && snowman.faction == faction && Vector2.Distance (snowman.bottom.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
					blocksInRange.Add (snowman.bottom);
				}

				if (snowman.middle != null && snowman.middle.active && snowman.middle.placed && snowman.middle.health < snowman.middle.maxHealth && snowman.faction == faction && Vector2.Distance (snowman.middle.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
					blocksInRange.Add (snowman.middle);
				}

				if (snowman.top != null && snowman.top.active && snowman.top.placed && snowman.top.health < snowman.top.maxHealth && snowman.faction == faction && Vector2.Distance (snowman.top.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
					blocksInRange.Add (snowman.top);
				}
			}

			foreach (Barrier barrier in spawner.spawnedBarriers) {
				if (barrier.bottom != null && barrier.bottom.active && barrier.bottom.placed && barrier.bottom.health < barrier.bottom.maxHealth && barrier.faction == faction && Vector2.Distance (barrier.bottom.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
					blocksInRange.Add (barrier.bottom);
				}

				if (barrier.top != null && barrier.top.active && barrier.top.placed && barrier.top.health < barrier.top.maxHealth && barrier.faction == faction && Vector2.Distance (barrier.top.gameObject.transform.position, this.obstacleDestroyingContact.transform.position) < detectBlockRange) {
					blocksInRange.Add (barrier.top);
				}
			}
		}

		// Results come out in the order forts, then snowmen, then barriers.
		SnowBlock[] blocks = new SnowBlock[blocksInRange.Count];
		blocksInRange.CopyTo (blocks);
		return blocks;
	}

	/// <summary>
	/// The AudioSource is looked up only when none was assigned.
	/// </summary>
	public void playSoundShovel()
	{
		if (audio == null) 
		{
			audio = gameObject.GetComponent<AudioSource>();
		}
			
		audio.PlayOneShot(soundShovel);
	}

	/// <summary>
	/// Works only on the server. It plays the spray on all clients, then adds Random.Range(2, 4) +
	/// buildingBonus to each block in range. The int overload excludes 4, so each gain is 2 or 3
	/// plus the bonus, for example 12 or 13 with the default bonus of 10.
	/// </summary>
	public void repairBlocks()
	{
		if (isServer) 
		{
			Rpc_RefreshingSpray();

			Collider shovelDestroyerCollider = obstacleDestroyingContact.GetComponent<Collider>();
			bool repairedBlock = false;


			Spawner spawner = mySpawner;

			if(spawner.faction == faction)
			{
				foreach(SnowFort fort in spawner.spawnedSnowForts)
				{
					// Only structures within 10 units on x are considered. Unlike the detection
					// check, this does not require damage or placement; as there, null blocks and
					// parts are skipped.
					if(Mathf.Abs(fort.currentPosition.x - this.transform.position.x) < 10)
					{
						foreach(SnowBlock block in fort.blocks)
						{

							if(block != null && block.active && Vector2.Distance(block.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
							{
								block.health += Random.Range(2, 4) + buildingBonus;
								repairedBlock = true;
							}								
						}
					}

				}

				foreach(Snowman snowman in spawner.spawnedSnowmen)
				{
					if(Mathf.Abs(snowman.currentPosition.x - this.transform.position.x) < 10)
					{
						// Snowman and barrier parts, unlike fort blocks, are healed without an
						// active check.
						if(snowman.bottom != null && Vector2.Distance(snowman.bottom.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
						{
							snowman.bottom.health += Random.Range(2, 4) + buildingBonus;
							repairedBlock = true;
						}	

						if(snowman.middle != null && Vector2.Distance(snowman.middle.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
						{
							snowman.middle.health += Random.Range(2, 4) + buildingBonus;
							repairedBlock = true;
						}	

						if(snowman.top != null && Vector2.Distance(snowman.top.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
						{
							snowman.top.health += Random.Range(2, 4) + buildingBonus;
							repairedBlock = true;
						}	
					}


				}

				foreach(Barrier barrier in spawner.spawnedBarriers)
				{
					if(Mathf.Abs(barrier.currentPosition.x - this.transform.position.x) < 10)
					{
						if(barrier.bottom != null && Vector2.Distance(barrier.bottom.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
						{
							barrier.bottom.health += Random.Range(2, 4) + buildingBonus;
							repairedBlock = true;
						}	

						if(barrier.top != null && Vector2.Distance(barrier.top.transform.position, this.obstacleDestroyingContact.transform.position) < repairBlockRange)
						{
							barrier.top.health += Random.Range(2, 4) + buildingBonus;
							repairedBlock = true;
						}	
					}
				}
			}
		}
	}

	/// <summary>
	/// On each client, moves the spray to 1 unit above the contact point at z 0, emits a burst of
	/// 100, then sets startSpeed to 6, which affects only particles emitted after this burst.
	/// </summary>
	[ClientRpc]
	public void Rpc_RefreshingSpray()
	{
		Debug.Log("Emitting refreshing Spray");
		shovelSpray.gameObject.transform.position = new Vector3(obstacleDestroyingContact.transform.position.x, obstacleDestroyingContact.transform.position.y + 1.0f, 0);
		shovelSpray.Emit(100);
		shovelSpray.startSpeed = 6;
	}
	/// <summary>
	/// The setter goes through SetSyncVar with dirty bit 1, so a change made on the server is
	/// marked for syncing to clients.
	/// </summary>
	public int Networkfaction { get { return faction; } set { SetSyncVar(value, ref faction, 1u); } }
	/// <summary>
	/// Calls Rpc_SetLane directly on this instance.
	/// </summary>
	public void CallRpc_SetLane(float lane) { Rpc_SetLane(lane); }
}
