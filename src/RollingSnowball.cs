using UnityEngine;

/// <summary>
/// Snowball that flattens barriers, fort blocks, catapults and soldiers it rolls into.
/// </summary>
public class RollingSnowball : MonoBehaviour {

	public CircleCollider2D[] colliders;

	Spawner[] spawners;

	// Use this for initialization
	void Start () {
		colliders = gameObject.GetComponents<CircleCollider2D>();
	}
	
	// Update is called once per frame
	void Update () {
		Spawner[] sp = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		// Only a full set of two Spawners is cached; until then hits are ignored.
		if(sp.Length==2){
			spawners = sp;
		}


		// Trigger colliders are set to radius 1 once the horizontal speed is over 2 in either
		// direction.
		if(GetComponent<Rigidbody2D>().velocity.x > 2 || GetComponent<Rigidbody2D>().velocity.x < -2){
			foreach(CircleCollider2D col in colliders){
				if(col.isTrigger){
					col.radius = 1f;
				}
			}
		}
	}

	/// <summary>
	/// Hits change Networkhealth values directly; the GUI tag keeps interface colliders from
	/// counting.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collision){
		//if the colliding object is in the GUI, don't count it. other wise proceed...
		if(collision.gameObject.tag != "GUI"){
			//it just hit an object of some kind...

			if(spawners!=null){

			//object hit is a barrier
			if(collision.gameObject.layer == LayerMask.NameToLayer("Faction0Barriers") ||
				   collision.gameObject.layer == LayerMask.NameToLayer("Faction1Barriers") ||
				   collision.gameObject.layer == LayerMask.NameToLayer("Forts") ||
				   collision.gameObject.layer == LayerMask.NameToLayer("BlockFaction0ButNotSnowballs") ||
				   collision.gameObject.layer ==LayerMask.NameToLayer("BlockFaction1ButNotSnowballs")){
				//objects that all soldiers should stop at
				//does it have a snowblock on it
				if(collision.gameObject.transform.parent!=null && collision.gameObject.transform.parent.GetComponent<SnowBlock>()!=null){
					// Hitting one block zeroes it, and if its root is a SnowFort spawned by either
					// player, every Forts-layer block of that fort is zeroed too.
					collision.gameObject.transform.parent.GetComponent<SnowBlock>().Networkhealth = 0;
					//because the hit was a snowblock, check for the fort it belongs to
					if(collision.gameObject.transform.root.gameObject.GetComponent<SnowFort>()!=null){
						foreach(Spawner spawner in spawners){
							foreach(SnowFort fort in spawner.spawnedSnowForts){
								if(fort.gameObject == collision.gameObject.transform.root.gameObject){
									foreach(SnowBlock block in fort.blocks){
										if(block.block.layer ==LayerMask.NameToLayer("Forts")){
											block.Networkhealth = 0;
										}
									}
								}
							}
						}
					}
				}else{
					//check for forts
					if(collision.gameObject.transform.root.gameObject.GetComponent<SnowFort>()!=null){
						foreach(Spawner spawner in spawners){
							foreach(SnowFort fort in spawner.spawnedSnowForts){
								// The fort is matched only when the hit collider is the fort's
								// root object itself.
								if(fort.gameObject == collision.gameObject){
									foreach(SnowBlock block in fort.blocks){
										if(block.block.gameObject == collision.gameObject){
											block.Networkhealth = 0;
										}
									}
								}
							}
						}
					}else{
						if(collision.gameObject.GetComponent<Catapult>()!=null){
							collision.gameObject.GetComponent<Catapult>().Networkhealth=0;
						}
					}
				}
			}

			// The soldier check runs after the barrier handling, whatever the layer hit (soldiers
			// are on their own layers), on a root found from the collider that was hit.
			if(collision.gameObject.transform.root.GetComponent<Soldier>()!=null){
				//the object is a soldier.

				//if the snowball is rolling toward the soldier, hit it...
				Debug.Log((gameObject.tag == "LowGroundRollingSnowball") + "A, "+ (collision.gameObject.transform.root.GetComponent<Soldier>()!=null)+"B,"+(transform.position.y - collision.gameObject.transform.position.y > 2f || (GetComponent<Rigidbody2D>().velocity.x > 2f && collision.gameObject.transform.position.x > transform.position.x) || (GetComponent<Rigidbody2D>().velocity.x < -2f && collision.gameObject.transform.position.x < transform.position.x))+"C, "+(GetComponent<Rigidbody2D>().velocity.x > 2)+" && "+(collision.gameObject.transform.position.x > transform.position.x));
				// A soldier is flattened only when the ball moves faster than 2 toward it,
				// e.g. velocity.x 3 with the soldier to the right.
				if((GetComponent<Rigidbody2D>().velocity.x > 2 && collision.gameObject.transform.position.x > transform.position.x) || (GetComponent<Rigidbody2D>().velocity.x < -2 && collision.gameObject.transform.position.x < transform.position.x)){
					collision.gameObject.transform.root.GetComponent<Soldier>().Networkhealth=0;
				}
			}
			}
		}
	}
}
