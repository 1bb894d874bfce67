/*
 * Shows a faction's path arrow and lets it cycle one boundary marker's direction over the network.
 * Start lifts the button 1000 units; Update then waits for the local spawner, and either
 * deactivates the button or lowers it back. cycleCurrentBoundary steps the path index, sends it by
 * the marker's object name and rotates the arrow.
 */
using UnityEngine;

public class PathControlButton : MonoBehaviour {


	public int faction = 0;

	public int currentPath = 0;

	public PathControlBoundaryMarker currentBoundary;

	bool setupComplete = false;
	// Use this for initialization
	void Start () {
		transform.position = new Vector3 (transform.position.x, transform.position.y+1000f, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		if(!setupComplete){
			Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
			// Setup is retried every frame until exactly two spawners exist and the local one
			// reports ready, so setupComplete stays false until then.
			if(spawners.Length == 2){
				
				foreach (Spawner spawner in spawners){
					
					if(spawner.isLocalPlayer && spawner.setupComplete){
					
						//Set up to only appear for the associated faction...
						if(spawner.faction != faction){
							this.gameObject.SetActive(false);
						}else{
							transform.position = new Vector3 (transform.position.x, transform.position.y-1000f, transform.position.z);
						}
						setupComplete = true;
					}
				}
			}

			PathControlBoundaryMarker[] markers = FindObjectsOfType(typeof(PathControlBoundaryMarker)) as PathControlBoundaryMarker[];

			// This runs every frame before setup completes, so a scene without boundary markers
			// deactivates the button for both factions.
			if(markers.Length == 0){
				this.gameObject.SetActive(false);
			}
		}
	}
	
	public void showToolTip(string tt){
	}
	
	public void hideToolTip(){
	}

	public void cycleCurrentBoundary(){
		currentPath++;
		// The index wraps at numberOfDirections, so with two directions it goes 0, 1, 0.
		if(currentPath >= currentBoundary.numberOfDirections){
			currentPath = 0;
		}
		//CHANGE THE PATH WITH A COMMAND CALL

		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		
		foreach (Spawner spawner in spawners){
			
			if(spawner.isLocalPlayer){
			
				spawner.CallCmd_SetDirectionBoundaryPath(currentBoundary.gameObject.name,currentPath);
			}
		}
		//FLIP THE ARROW

		if(currentPath == 0){
			if(faction == 0){
				transform.Rotate(Vector3.forward * -35);
			}else{
				transform.Rotate(Vector3.forward * 35);
			}
		}else{
			if(faction == 0){
				transform.Rotate(Vector3.forward * 35);
			}else{
				transform.Rotate(Vector3.forward * -35);
			}
		}
	}
}
