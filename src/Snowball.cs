using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The snowball a Hurler, Defender or Catapult carries. One is spawned per throwing soldier and
/// reused for every throw: launched from the thrower, it hits the first enemy soldier or block it
/// reaches (piercing cold lets it fly on through soldiers), and is then held hidden, kinematic and
/// without collision until the next throw.
/// </summary>
public class Snowball : NetworkBehaviour
{
	public int faction = -1;
	public float lane = 0;
	public Vector3 startPosition;
	public Vector3 direction;
	public float power;
	public float angle;
	public int damage = 1;
	public int size = 1;
	public bool flashFreeze = false;
	[SyncVar]
	public bool piercingCold = false;

	private bool launched = false;
	// Soldiers already hit by this throw, so one soldier's several colliders count once.
	private ArrayList hitSoldiers = new ArrayList();

	public bool NetworkpiercingCold
	{
		get { return piercingCold; }
		set { SetSyncVar(value, ref piercingCold, 1u); }
	}

	/// <summary>
	/// Shows the ball and throws it from startPosition with direction * power.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetInitialLaunch()
	{
		launch(direction * power, startPosition);
	}

	public void CallRpc_SetInitialLaunch()
	{
		Rpc_SetInitialLaunch();
	}

	/// <summary>
	/// The catapult's throw, with the velocity it worked out for its target under full gravity
	/// (Physics.gravity), so this ball flies at gravity scale 1.
	/// </summary>
	[ClientRpc]
	public void Rpc_PrecisionLaunch(Vector3 initialVelocity, Vector3 startPosition)
	{
		this.startPosition = startPosition;
		GetComponent<Rigidbody2D>().gravityScale = 1;
		launch(initialVelocity, startPosition);
	}

	private void launch(Vector3 velocity, Vector3 position)
	{
		// The same snowball layers Soldier.Rpc_SetLane uses: lane 0, lane 1 (_Level2), any other
		// lane (_Tran).
		string layerName = "Faction" + faction + "Snowballs";
		if (lane == 1)
		{
			layerName += "_Level2";
		}
		else if (lane != 0)
		{
			layerName += "_Tran";
		}
		gameObject.layer = LayerMask.NameToLayer(layerName);

		transform.position = position;
		hitSoldiers.Clear();
		launched = true;

		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<CircleCollider2D>().enabled = true;
		Rigidbody2D body2D = GetComponent<Rigidbody2D>();
		body2D.isKinematic = false;
		body2D.velocity = velocity;
	}

	void Update()
	{
		// A ball that has left the map is held like a spent one.
		if (launched && transform.position.y < -20)
		{
			hold();
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!launched)
		{
			return;
		}

		Soldier soldier = other.transform.root.GetComponent<Soldier>();
		SnowBlock block = other.GetComponentInParent<SnowBlock>();

		if (soldier != null)
		{
			if (soldier.faction != faction && soldier.health > 0 && !soldier.dieing && !hitSoldiers.Contains(soldier))
			{
				hitSoldiers.Add(soldier);
				if (isServer)
				{
					hitSoldier(soldier);
				}
				if (!piercingCold)
				{
					hold();
				}
			}
		}
		else if (block != null)
		{
			if (block.faction != faction && block.health > 0)
			{
				if (isServer)
				{
					block.takeDamage(damage);
				}
				hold();
			}
		}
		else if (other.gameObject.layer == LayerMask.NameToLayer("Ground") || other.gameObject.layer == LayerMask.NameToLayer("Ground_Level2") || other.gameObject.layer == LayerMask.NameToLayer("Ground_Tran"))
		{
			hold();
		}
	}

	/// <summary>
	/// Deals the damage, then freezes the soldier when this ball carries a flash freeze (used up
	/// by the hit) or, failing that, at the chance the owner's comet relic gives.
	/// </summary>
	private void hitSoldier(Soldier soldier)
	{
		soldier.takeDamage(damage);
		if (flashFreeze)
		{
			flashFreeze = false;
			soldier.Networkfrozen = (int)Time.time;
		}
		else if (Random.Range(0f, 1f) < freezeChance())
		{
			soldier.Networkfrozen = (int)Time.time;
		}
	}

	/// <summary>
	/// Relic "1" (Ultimate Snowball) gives a 15% chance to freeze, its epic form "100" 20%.
	/// </summary>
	private float freezeChance()
	{
		foreach (Spawner spawner in FindObjectsOfType(typeof(Spawner)) as Spawner[])
		{
			if (spawner.faction == faction)
			{
				foreach (string relic in spawner.activeRelics.Split(','))
				{
					if (relic == "1")
					{
						return 0.15f;
					}
					if (relic == "100")
					{
						return 0.2f;
					}
				}
			}
		}
		return 0f;
	}

	/// <summary>
	/// Holds the ball hidden, still and without collision until the next throw, as the soldiers'
	/// Rpc_SetSnowball first set it.
	/// </summary>
	private void hold()
	{
		launched = false;
		Rigidbody2D body2D = GetComponent<Rigidbody2D>();
		body2D.velocity = Vector2.zero;
		body2D.isKinematic = true;
		GetComponent<CircleCollider2D>().enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;
	}
}
