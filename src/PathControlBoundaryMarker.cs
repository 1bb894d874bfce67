using UnityEngine;

/// <summary>
/// Trigger placed on a path boundary. A start marker sends units of its own faction toward its
/// current direction; an end marker puts them back on toLane.
/// </summary>
public class PathControlBoundaryMarker : MonoBehaviour {
	
	public int faction = 0;
	public int currentDirection = 0;
	public bool startMarker=true;
	public int numberOfDirections =2;
	public int fromLane = 0;
	public int toLane = 1;
	public static class Direction { public const int UP = 1; }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter2D(Collider2D other){

		if(other.gameObject.GetComponent<Soldier>()!=null){
			Soldier mySoldier = other.gameObject.GetComponent<Soldier>();
			if(mySoldier.faction == faction){
				if(startMarker){
					float chosenLane = mySoldier.currentLane;

					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
				
					// Only units not already heading in the current direction are rerouted, so
					// re-entering the trigger sends no repeat command.
					if(chosenLane != currentDirection){

						// A whole-number lane becomes the halfway value between it and the chosen
						// direction, e.g. lane 0 with direction 1 gives 0.5 and lane 2 with
						// direction 1 gives 1.5. A lane that is already fractional is sent
						// unchanged.
						if(chosenLane%1==0.0f){
							chosenLane = (currentDirection+chosenLane)/2.0f;
						}

						foreach (Spawner spawner in spawners){
				
							// Only the local player's Spawner may issue the command, so each
							// client asks once for the unit it saw cross.
							if(spawner.isLocalPlayer){
					
								spawner.CallCmd_ChangeSoldierLane(mySoldier.netId,chosenLane);
							}
						}
					}
				}else{
					//END OF PATH, reset to default lane

					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					float chosenLane = mySoldier.currentLane;
					// The unit's current lane is ignored here; every unit leaving the path goes to
					// toLane.
					chosenLane = toLane;
				
					foreach (Spawner spawner in spawners){
				
						if(spawner.isLocalPlayer){
					
							spawner.CallCmd_ChangeSoldierLane(mySoldier.netId,chosenLane);
						}
					}
				}
			}
		}else if(other.gameObject.GetComponent<Sled>()!=null){
			Sled mySled = other.gameObject.GetComponent<Sled>();
			if(mySled.faction == faction){
				if(startMarker){
					float chosenLane = mySled.currentLane;
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
					if(chosenLane != currentDirection){
						
						if(chosenLane%1==0.0f){
							chosenLane = (currentDirection+chosenLane)/2.0f;
						}
						
						foreach (Spawner spawner in spawners){
							
							if(spawner.isLocalPlayer){
								
								spawner.CallCmd_ChangeSledLane(mySled.netId,chosenLane);
							}
						}
					}
				}else{
					//END OF PATH, reset to default lane
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					float chosenLane = mySled.currentLane;
					chosenLane = toLane;
					
					foreach (Spawner spawner in spawners){
						
						if(spawner.isLocalPlayer){
							
							spawner.CallCmd_ChangeSledLane(mySled.netId,chosenLane);
						}
					}
				}
			}
		}else if(other.gameObject.GetComponent<Medic>()!=null){
			Medic myMedic = other.gameObject.GetComponent<Medic>();
			if(myMedic.faction == faction){
				if(startMarker){
					float chosenLane = myMedic.currentLane;
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
					if(chosenLane != currentDirection){
						
						if(chosenLane%1==0.0f){
							chosenLane = (currentDirection+chosenLane)/2.0f;
						}
						
						foreach (Spawner spawner in spawners){
							
							if(spawner.isLocalPlayer){
								
								spawner.CallCmd_ChangeMedicLane(myMedic.netId,chosenLane);
							}
						}
					}
				}else{
					//END OF PATH, reset to default lane
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					float chosenLane = myMedic.currentLane;
					chosenLane = toLane;
					
					foreach (Spawner spawner in spawners){
						
						if(spawner.isLocalPlayer){
							
							spawner.CallCmd_ChangeMedicLane(myMedic.netId,chosenLane);
						}
					}
				}
			}

		}else if(other.gameObject.GetComponentInParent<MagicShovel>()!=null){
			// The shovel's collider can sit on a child object, so the component is looked up on
			// the parents.
			MagicShovel myShovel = other.gameObject.GetComponentInParent<MagicShovel>();
			if(myShovel.faction == faction){
				if(startMarker){
					float chosenLane = myShovel.currentLane;
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					
					if(chosenLane != currentDirection){
						
						if(chosenLane%1==0.0f){
							chosenLane = (currentDirection+chosenLane)/2.0f;
						}
						
						foreach (Spawner spawner in spawners){
							
							if(spawner.isLocalPlayer){
								
								spawner.CallCmd_ChangeMagicShovelLane(myShovel.netId,chosenLane);
							}
						}
					}
				}else{
					//END OF PATH, reset to default lane
					
					Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
					float chosenLane = myShovel.currentLane;
					chosenLane = toLane;
					
					foreach (Spawner spawner in spawners){
						
						if(spawner.isLocalPlayer){
							
							spawner.CallCmd_ChangeMagicShovelLane(myShovel.netId,chosenLane);
						}
					}
				}
			}
		}else if(other.gameObject.GetComponentInParent<RollingSnowball>()!=null){
			//rolling snowballs need to know if they're passing from one pathing lane to another...

			if(toLane == 1 && fromLane ==0){
				//going from the ground path to the high ground

				CircleCollider2D[] cc = other.gameObject.GetComponents<CircleCollider2D>();
				// Only the first trigger collider gets the 1 radius; any solid collider keeps its
				// size.
				foreach(CircleCollider2D col in cc){
					if(col.isTrigger){
						col.radius = 1f;
						break;
					}
				}
				
				// Crossing from lane 0 to lane 1 gives the tag LowGroundRollingSnowball; every
				// other crossing, including a lane 1 to lane 0 marker, gives
				// HighGroundRollingSnowball.
				other.gameObject.tag = "LowGroundRollingSnowball";

			}else{
				//going from the high ground to the ground path or somewhere else
				other.gameObject.tag = "HighGroundRollingSnowball";
			}
			
		}
	}
}
