/*
 * A networked sled that a faction sends across the field carrying friendly soldiers. Launch places
 * it on its own faction's spawner and sets launched. From then on FixedUpdate, on the server only,
 * drives it at a fixed speed and snaps riding passengers onto it. Passengers are tracked by
 * network ID in passengerIDs and added through tryBoarding, which SledCatcher's trigger calls, or
 * through body collisions. OnCollisionEnter2D calls Rpc_Crash on enemy soldiers, blocking snow
 * blocks, other sleds, rolling snowballs or a fourth passenger; the crash stops the sled,
 * offboards its passengers and destroys it after a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class Sled : NetworkBehaviour
{
    /// <summary>
    /// Replicated faction: 0 travels right, and 1 travels left and is mirrored.
    /// </summary>
    [SyncVar]
    public int faction = 0;

    /// <summary>
    /// Set in Launch to a spawner of the same faction; its position becomes the start point.
    /// </summary>
    public Spawner mySpawner;

    public Spawner enemySpawner;

    [SyncVar]
    public bool launched = false;

    [SyncVar]
    public bool stopped = false;

    /// <summary>
    /// Written by Rpc_SetLane on each client.
    /// </summary>
    [SyncVar]
    public float currentLane;

    public Rigidbody2D body2D;

    /// <summary>
    /// Needs a spawner of this faction in the scene, since its position is read; with several, the
    /// last one found is used.
    /// </summary>
    public void Launch()
    {
        //Find closer spawner to launch from        
        Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner _spawner in spawners)
        {
            if (_spawner.faction == faction)
            {
                mySpawner = _spawner;
            }
            else
            {
                enemySpawner = _spawner;
            }
        }

        //Set gameplay faction
        gameObject.layer = LayerMask.NameToLayer("Faction" + faction + "Soldiers");

        transform.position = mySpawner.transform.position;

        //Set animations for enemy faction
        if (faction == 1)
        {
            // Negating x flips the sled so faction 1 faces left, its direction of travel.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        //Bye!
        launched = true;
    }
    /// <summary>
    /// A list of NetworkInstanceId values; it is not a SyncVar, so only the server's copy is
    /// filled.
    /// </summary>
    public System.Collections.ArrayList passengerIDs = new System.Collections.ArrayList();
    /// <summary>
    /// Runs on every client, a host included: stopped is set locally, and only the server instance
    /// tells each passenger to offboard.
    /// </summary>
    [ClientRpc]
    public void Rpc_Crash()
    {
        //Disable particles
        transform.Find("Particles").gameObject.SetActive(false);
        //Sled crashes. No more moving.
        stopped = true;


        //Remove passengers if server
        if (isServer)
        {
            foreach (NetworkInstanceId passengerID in passengerIDs)
            {
                GameObject target = ClientScene.FindLocalObject(passengerID);
                Soldier soldier = target.GetComponent<Soldier>();
                soldier.Rpc_Offboard();
            }
        }
        //Destroy object after a second of fade
        Destroy(gameObject, 1.0f);
    }


	void Start()
    {

    }

    void Update()
    {
    }


    //Physics happens in fixed update, Update is for graphics
    void FixedUpdate()
    {
        //Check components
        if (isServer)
        {
            // The Rigidbody2D is fetched lazily on the first server physics step.
            if (body2D == null)
            {
                body2D = GetComponent<Rigidbody2D>();
            }
            if (body2D != null)
            {
                // Velocity is reset each physics step to 9 units per second, positive x for
                // faction 0 and negative for faction 1, so any change from a collision is
                // overwritten on the next step.
                if (launched && !stopped)
                {
                    //Move around
                    body2D.velocity = Vector2.right * (faction == 1 ? -1 : 1) * 9;

            
                    //Move riders
                    foreach(NetworkInstanceId passengerID in passengerIDs)
                    {
                        GameObject target = ClientScene.FindLocalObject(passengerID);
                        Soldier soldier = target.GetComponent<Soldier>();
                        // Only passengers flagged ridingSled are moved; both currentPosition and
                        // the transform are set to 0.5 above the sled's centre.
                        if (soldier.ridingSled)
                        {
                            soldier.currentPosition = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
                            soldier.transform.position = soldier.currentPosition;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Through this path a soldier joins only if it has this faction, is not inSlot, is not a
    /// catapult, is not yet listed and fewer than 3 are aboard, and only this path calls
    /// Rpc_Onboard.
    /// </summary>
    public void tryBoarding(Collider2D other)
    {
        if (isServer)
        {
            // The Soldier is looked up on the collider's root object, so hits on child colliders
            // count.
            if (other.gameObject.transform.root.GetComponent<Soldier>() != null)
            { 
                //Board friendly soldier
                Debug.Log(other.gameObject.name);
                Soldier _soldier = other.gameObject.transform.root.GetComponent<Soldier>();
               
                //Only free friendly soldiers that are not catapults can board
                if (faction == _soldier.faction && !_soldier.inSlot && _soldier.gameObject.GetComponent<Catapult>() == null)
                {
                    //Passenger cap - currently 3
                    bool alreadyBoarded = false;
                    foreach (NetworkInstanceId passengerID in passengerIDs)
                    {
                        if (passengerID == _soldier.netId)
                        {
                            alreadyBoarded = true;
                        }
                    }

                    if (!alreadyBoarded && passengerIDs.Count < 3)
                    {
                        passengerIDs.Add(_soldier.netId);
                        _soldier.Rpc_Onboard();
                    }
				}
			}
		}
	}


    /// <summary>
    /// Server only; soldiers are checked first, then snow blocks, sleds and rolling snowballs, so
    /// an object matching several of these is handled by the first match.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (isServer)
        {

            if (other.gameObject.transform.root.GetComponent<Soldier>() != null)
            {
                //Crash enemy soldiers
                Debug.Log(other.gameObject.name);
                Soldier _soldier = other.gameObject.transform.root.GetComponent<Soldier>();


                // Any enemy soldier crashes the sled.
                if (faction != _soldier.faction)
                {
                    Rpc_Crash();
                }
                else
                {
                    //Cannot board catapults
                    if (_soldier.gameObject.GetComponent<Catapult>() == null)
                    {
                        //Passenger cap - currently 3
                        bool alreadyBoarded = false;
                        foreach (NetworkInstanceId passengerID in passengerIDs)
                        {
                            if (passengerID == _soldier.netId)
                            {
                                alreadyBoarded = true;
                            }
                        }

                        // Unlike tryBoarding, a collision adds a friendly soldier without the
                        // inSlot check or Rpc_Onboard, and the sled crashes once the list passes
                        // 3, as when a fourth distinct soldier touches it.
                        if (!alreadyBoarded)
                        {
                            passengerIDs.Add(_soldier.netId);
                        }

                        if (passengerIDs.Count > 3)
                        {
                            Rpc_Crash();
                        }
                    }
				}

			} else if(other.gameObject.GetComponent<SnowBlock>() != null)
			{
                //Block passage via snowblocks

                Debug.Log(other.gameObject.name);
                SnowBlock _snowblock = other.gameObject.GetComponent<SnowBlock>();
                // A snow block stops the sled only while its health is above 1 and it sits on a
                // layer that blocks this faction: for faction 0 these are
                // BlockFaction0ButNotSnowballs or Faction1Barriers, and faction 1 uses the
                // mirrored names.
                if (faction == 0)
                {
                    if (_snowblock.health > 1)
                    {
                        if (_snowblock.gameObject.layer == LayerMask.NameToLayer("BlockFaction0ButNotSnowballs")
                            || _snowblock.gameObject.layer == LayerMask.NameToLayer("Faction1Barriers")
                            || _snowblock.gameObject.layer == LayerMask.NameToLayer("Faction1Barriers"))
                        {
                            Rpc_Crash();
                        }
                    }
                }
                else
                {
                    if (_snowblock.health > 1)
                    {
                        if (_snowblock.gameObject.layer == LayerMask.NameToLayer("BlockFaction1ButNotSnowballs")
                            || _snowblock.gameObject.layer == LayerMask.NameToLayer("Faction0Barriers")
                            || _snowblock.gameObject.layer == LayerMask.NameToLayer("Faction0Barriers"))
                        {
                            Rpc_Crash();
                        }
                    }
                }

			} else if(other.gameObject.transform.root.GetComponent<Sled>() != null)
            {
                // Contact between sleds crashes this one; the other sled runs its own collision
                // handler.
                Rpc_Crash();
            } else if (other.gameObject.GetComponent<RollingSnowball>() != null)
            {
                Rpc_Crash();
            }

        }
    }

    /// <summary>
    /// Sets currentLane and the physics layer on each client: lane 0 uses the base soldier layer, 1
    /// the _Level2 layer, and any other value, such as 0.5, the _Tran layer.
    /// </summary>
    [ClientRpc]
    public void Rpc_SetLane(float lane)
    {
        currentLane = lane;
        if (faction == 0)
        {
            
            if (lane == 0)
            {
                gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers");
            }
            else if (lane == 1)
            {
                gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Level2");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Faction0Soldiers_Tran");
            }
            
        }
        else
        {
            
            if (lane == 0)
            {
                gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers");
            }
            else if (lane == 1)
            {
                gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Level2");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Faction1Soldiers_Tran");
            }
            
        }
    }
    /// <summary>
    /// The setter goes through SetSyncVar with dirty bit 1, so a change made on the server is
    /// marked for sending to clients.
    /// </summary>
    public int Networkfaction { get { return faction; } set { SetSyncVar(value, ref faction, 1u); } }
    /// <summary>
    /// Invokes the ClientRpc, which, when called on the server, is sent to the clients.
    /// </summary>
    public void CallRpc_SetLane(float lane) { Rpc_SetLane(lane); }
}
