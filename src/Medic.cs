using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A medic sent along a lane by Spawner.Cmd_RequestMedic. On the server it moves toward the enemy
/// while not stopped and, at an interval that shortens with medicLevel (the dog bone relic),
/// asks its own spawner to heal and defrost the soldiers in range; the spawner stops it beside a
/// soldier carrying a dog bone. It is removed once past the enemy spawner or after its time, as
/// the magic shovel is.
/// </summary>
public class Medic : NetworkBehaviour
{
	[SyncVar]
	public int faction = 0;
	[SyncVar]
	public bool stopped = false;
	[SyncVar]
	public float currentLane;
	[SyncVar]
	public int medicLevel = 1;

	public Spawner mySpawner;
	public Spawner enemySpawner;
	public bool launched = false;
	public float launchTime = -1;
	private float lastHealTime;

	public float speed = 3f;
	public float healRange = 5f;
	public float healInterval = 2f;
	public float lifeTime = 30f;

	public Rigidbody2D body2D;

	public int Networkfaction
	{
		get { return faction; }
		set { SetSyncVar(value, ref faction, 1u); }
	}

	public bool Networkstopped
	{
		get { return stopped; }
		set { SetSyncVar(value, ref stopped, 2u); }
	}

	public float NetworkcurrentLane
	{
		get { return currentLane; }
		set { SetSyncVar(value, ref currentLane, 4u); }
	}

	public int NetworkmedicLevel
	{
		get { return medicLevel; }
		set { SetSyncVar(value, ref medicLevel, 8u); }
	}

	public void Launch()
	{
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach (Spawner spawner in spawners)
		{
			if (spawner.faction == faction)
			{
				mySpawner = spawner;
			}
			else
			{
				enemySpawner = spawner;
			}
		}

		gameObject.layer = LayerMask.NameToLayer("Faction" + faction + "Soldiers");

		transform.position = mySpawner.transform.position;

		// Faction 1 travels left, so it is mirrored on x.
		if (faction == 1)
		{
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

		launchTime = Time.time;
		lastHealTime = Time.time;
		launched = true;
	}

	void FixedUpdate()
	{
		if (isServer && launched)
		{
			if (Time.time - launchTime > lifeTime || (faction == 0 && transform.position.x > enemySpawner.transform.position.x) || (faction == 1 && transform.position.x < enemySpawner.transform.position.x))
			{
				NetworkServer.Destroy(gameObject);
				return;
			}

			if (body2D == null)
			{
				body2D = GetComponent<Rigidbody2D>();
			}
			if (stopped)
			{
				body2D.velocity = new Vector2(0, body2D.velocity.y);
			}
			else
			{
				body2D.velocity = new Vector2((faction == 1 ? -1 : 1) * speed, body2D.velocity.y);
			}

			// Level 1 heals every 2 s, level 2 every 1 s, level 3 every 0.67 s.
			if (Time.time - lastHealTime > healInterval / medicLevel)
			{
				lastHealTime = Time.time;
				mySpawner.CallCmd_HealSoldiersInRange(netId, transform.position, healRange, currentLane);
			}
		}
	}

	/// <summary>
	/// Lane 0 and lane 1 each have their own layer; every other lane uses the _Tran layer.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetLane(float lane)
	{
		currentLane = lane;
		if (lane == 0)
		{
			gameObject.layer = LayerMask.NameToLayer("Faction" + faction + "Soldiers");
		}
		else if (lane == 1)
		{
			gameObject.layer = LayerMask.NameToLayer("Faction" + faction + "Soldiers_Level2");
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer("Faction" + faction + "Soldiers_Tran");
		}
	}

	public void CallRpc_SetLane(float lane)
	{
		Rpc_SetLane(lane);
	}
}
