/*
 * A networked snowman made of three SnowBlock pieces. Before it is placed it follows the local
 * mouse across the ground and greys out where building is not allowed. Once placed, it derives its
 * built state from block health, takes sacrifice damage and tears itself down when its blocks run
 * low. On the server, the first Update with no top block calls spawnBlocks, which network-spawns
 * the blocks and then fires Rpc_SetupAccessories so each client hangs the scarf, arms and toque on
 * them; spawnLocalBlocksOnly builds unnetworked blocks instead. Hovering a built snowman of the
 * player's own faction moves the shared detonate button onto it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class Snowman : NetworkBehaviour {
	/// <summary>
	/// Faction index: 0 is red and anything else is blue, as the toque and scarf colours show. It
	/// is also compared against Spawner.faction.
	/// </summary>
	[SyncVar]
	public int faction;
	[SyncVar]
	public bool placed;
	/// <summary>
	/// The hook runs onBuilt with the incoming value, and onBuilt stores it in built itself as its
	/// last step.
	/// </summary>
	[SyncVar(hook = "onBuilt")]
	public bool built;

	public GameObject scarf;
	public SnowBlock bottom;
	public SnowBlock middle;
	public SnowBlock top;
	public GameObject arm1;
	public GameObject arm2;
	public GameObject snowblockPrefab;
	public GameObject btn_Detonate;
	public GameObject toque;
	[SyncVar]
	public bool toqueActive;
	[SyncVar]
	public bool sacrificed;
	/// <summary>
	/// Time.time of the last sacrifice damage tick. Starting at -1 means the first tick can land
	/// once Time.time exceeds 1 (t - (-1) &gt; 2).
	/// </summary>
	public float lastSacrificeTick = -1;
	[SyncVar]
	public Vector3 currentPosition;
	[SyncVar]
	public float currentLane;

	/// <summary>
	/// The built != value test works because built still holds the old value while the hook runs.
	/// Only a false-to-true change snaps the blocks onto their placeholders, but the sorting and
	/// toque steps run on every call.
	/// </summary>
	public void onBuilt(bool value) {
		if (value && built != value) {
			//update snow block positions to match visuals, we don't want to wait for animation to snap into place
			bottom.block.transform.localPosition = bottom.blockPlaceholder.transform.localPosition;
			middle.block.transform.localPosition = middle.blockPlaceholder.transform.localPosition;
			top.block.transform.localPosition = top.blockPlaceholder.transform.localPosition;
		}

		bottom.setSortingLayer(-5000);
		middle.setSortingLayer(-5000);
		top.setSortingLayer(-5000);

		// Searches the whole scene on each call, looking for the spawners of this snowman's
		// faction.
		Spawner[] spawners = (Spawner[])FindObjectsOfType(typeof(Spawner));
		foreach(Spawner spawner in spawners) {
			if(spawner.faction == faction) {
				// activeRelics is a comma-separated list matched by exact string. "3,6" sets
				// toqueActive, but "3, 6" would not, because of the space.
				string[] relics = spawner.activeRelics.Split(',');
				foreach(string relic in relics) {
					if(relic == "6") {
						toqueActive = true;
						break;
					}
					if(relic == "600") {
						toqueActive = true;
						break;
					}
				}
			} 
		}

		toque.GetComponent<SpriteRenderer>().color = faction == 0 ? Color.red : Color.blue;
		// toqueActive is never cleared here, so once a relic turns it on it stays on for this
		// snowman.
		if(toqueActive) {
			toque.GetComponent<SpriteRenderer>().enabled = true;
		}
		// Storing the value last keeps the change test above meaningful for the whole call.
		built = value;
	}

	void Start() {
		// Every snowman looks up the same scene button by name, so all of them share one detonate
		// button.
		btn_Detonate = GameObject.Find("btn_Detonate");
	}

	void Update () {
		transform.position = currentPosition;

		// The server creates the blocks lazily on its first Update; spawnBlocks repeats the top ==
		// null check.
		if(isServer && top == null) {
			spawnBlocks();
		}

		// While unplaced, each frame re-applies the faction placeholder colour and snaps to the
		// ground under the mouse. An invalid spot then overrides that colour with the grey tint.
		if(!placed) {
			Vector2 mousePos = Input.mousePosition;
			//adjust position of snowman
			setFaction(faction);
			setPosition(mousePos);

			//change colour to indicate invalid build placement
			if(!checkIfValidBuildPosition()) {
				SpriteRenderer[] children = GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer child in children) {
					child.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);
				}
			}
		} else {
			// Runs only on every tenth frame, and only once all three blocks exist.
			if(placed && top != null && middle != null && bottom != null && Time.frameCount % 10 == 0) {
				bool isBuilt = true;
				SnowBlock topSB = top.GetComponent<SnowBlock>();
				setFaction(faction);
				// Only the top block's health decides built. With maxHealth 100, health 74 makes
				// it not built and health 75 keeps it built; an inactive top block always counts
				// as built.
				if(topSB.active && topSB.health < topSB.maxHealth * 0.75f) {
					isBuilt = false;
				}
				built = isBuilt; 

				SnowBlock topBlock = top.GetComponent<SnowBlock>();
				SnowBlock middleBlock = middle.GetComponent<SnowBlock>();
				SnowBlock bottomBlock = bottom.GetComponent<SnowBlock>();

				// Both top and bottom below 25% of max (under 25 of 100) tears the snowman down
				// even when not sacrificed, once it has stood: built is already false here, so a
				// top or bottom block still counted as built (past half health, not yet at 0)
				// tells it from a snowman still being built.
				if((topBlock.built || bottomBlock.built) && topBlock.health < topBlock.maxHealth * 0.25 && bottomBlock.health < bottomBlock.maxHealth * 0.25) {
					destroy();
				}


				// Placed blocks are reset to opaque white, which undoes any grey tint left over
				// from placement.
				topBlock.block.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
				middleBlock.block.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
				bottomBlock.block.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);

				// Sacrifice removes 2 health from each block at most once every 2 seconds. Because
				// of the ten-frame gate, a block at 10 health takes at least about ten seconds to
				// reach 0.
				if(sacrificed && Time.time - lastSacrificeTick > 2.0f) {
					lastSacrificeTick = Time.time;
					this.gameObject.GetComponent<Animator>().SetBool("sacrifice", true);
					topBlock.health -= 2;
					middleBlock.health -= 2;
					bottomBlock.health -= 2;
					// Losing any single block through sacrifice removes the whole snowman.
					if(topBlock.health <= 0 || middleBlock.health <= 0 || bottomBlock.health <= 0) {
						destroy();
					}
				}
			}

		}


		arm1.SetActive(built);
		arm2.SetActive(built);
		scarf.SetActive(built);
		toque.SetActive(built && toqueActive);
	}

	[ClientRpc]
	public void Rpc_SetupAccessories() {
		scarf.SetActive(true);
		scarf.transform.parent = middle.block.transform;
		scarf.transform.localPosition = new Vector3(0f,0f,-10f);
		scarf.transform.localScale = new Vector3(1f,1f,1f);
		SpriteRenderer scarfSR = scarf.GetComponent<SpriteRenderer>();
		if(scarfSR != null) {
			if(faction == 0) {
				scarfSR.color = new Color(1,0,0,1);
			} else {
				scarfSR.color = new Color(0,0,1,1);
			}
			scarfSR.sortingOrder = -4990;
		}

		arm1.SetActive(true);
		arm1.transform.parent = middle.block.transform;
		arm1.transform.localPosition = new Vector3(0.5f,0.05f,-10f);
		arm1.transform.localScale = new Vector3(1f,1f,1f);
		SpriteRenderer arm1SR = arm1.GetComponent<SpriteRenderer>();
		arm1SR.sortingOrder = -6000;
		arm2.SetActive(true);
		arm2.transform.parent = middle.block.transform;
		arm2.transform.localPosition = new Vector3(-0.5f,0.05f,-10f);
		// A negative x scale mirrors the second arm, so the same sprite points the other way.
		arm2.transform.localScale = new Vector3(-1f,1f,1f);
		SpriteRenderer arm2SR = arm2.GetComponent<SpriteRenderer>();
		arm2SR.sortingOrder = -6000;



		toque.SetActive(true);
		toque.transform.parent = top.block.transform;
		toque.transform.localPosition = new Vector3(0f,0.5f,-10f);
		toque.transform.localScale = new Vector3(2f,2f,1f);
		SpriteRenderer toqueSR = toque.GetComponent<SpriteRenderer>();
		toqueSR.sortingOrder = -5000;

		top.block.GetComponent<SpriteRenderer>().sortingOrder = -4998;
		middle.block.GetComponent<SpriteRenderer>().sortingOrder = -4999;

	}


	/// <summary>
	/// Builds the same stack without network spawning: bottom at y 0.5 with scale 1.5, middle at y
	/// 1.4 with scale 1.3, top at y 2.25 with scale 1. Each block is parented directly to this
	/// object. It does nothing if top already exists.
	/// </summary>
	public void spawnLocalBlocksOnly() {
		if(top == null) {
			Debug.Log("spawnBlockslocalonly");
			//create top, middle, bottom
			GameObject blockBottom = Instantiate(snowblockPrefab);
			blockBottom.name = "Bottom";
			bottom = blockBottom.GetComponent<SnowBlock>();
			bottom.faction = faction;
			bottom.active = true;
			bottom.gameObject.transform.parent = gameObject.transform;
			bottom.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			bottom.gameObject.transform.localPosition = new Vector3(0.0f, 0.5f, 10f);
			bottom.currentLane = Mathf.RoundToInt(currentLane);
			bottom.setSortingLayer(-5000);

			GameObject blockMiddle = Instantiate(snowblockPrefab);
			blockMiddle.name = "Middle";
			middle = blockMiddle.GetComponent<SnowBlock>();
			middle.faction = faction;
			middle.active = true;
			middle.gameObject.transform.parent = gameObject.transform;
			middle.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			middle.gameObject.transform.localPosition = new Vector3(0.0f, 1.4f, 10f);
			middle.currentLane = Mathf.RoundToInt(currentLane);
			middle.setSortingLayer(-5000);

			GameObject blockTop = Instantiate(snowblockPrefab);
			blockTop.name = "Top";
			top = blockTop.GetComponent<SnowBlock>();
			top.faction = faction;
			top.active = true;
			top.gameObject.transform.parent = gameObject.transform;
			top.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			top.gameObject.transform.localPosition = new Vector3(0.0f, 2.25f, 10f);
			top.currentLane = Mathf.RoundToInt(currentLane);
			top.setSortingLayer(-5000);

		}
	}

	/// <summary>
	/// Server only. After spawning each block it calls Rpc_Setup with this object's netId, a name,
	/// the local offset, a stack index (0, 1, 2) and a scale. Health starts at 0, so the snowman
	/// has to be built up. The accessories RPC comes last because it needs all the blocks.
	/// </summary>
	public void spawnBlocks() {
		if(isServer && top == null) {
			Debug.Log("spawnBlocks");
			//create top, middle, bottom
			GameObject blockBottom = Instantiate(snowblockPrefab);
			NetworkServer.Spawn(blockBottom);
			bottom = blockBottom.GetComponent<SnowBlock>();
			bottom.CallRpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Bottom", new Vector3(0.0f, 0.5f, 10f), 0, 1.5f);

			bottom.active = true;
			bottom.health = 0;
			bottom.faction = faction;
			bottom.currentLane = Mathf.RoundToInt(currentLane);
			bottom.setSortingLayer(-5000);

			GameObject blockMiddle = Instantiate(snowblockPrefab);
			NetworkServer.Spawn(blockMiddle);
			middle = blockMiddle.GetComponent<SnowBlock>();
			middle.CallRpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "middle", new Vector3(0.0f, 1.4f, 10f), 1, 1.3f);
			middle.active = true;
			middle.health = 0;
			middle.faction = faction;
			middle.currentLane = Mathf.RoundToInt(currentLane);
			middle.setSortingLayer(-5000);

			GameObject blockTop = Instantiate(snowblockPrefab);
			NetworkServer.Spawn(blockTop);
			top = blockTop.GetComponent<SnowBlock>();
			top.CallRpc_Setup(gameObject.GetComponent<NetworkIdentity>().netId, "Top", new Vector3(0.0f, 2.25f, 10f), 2, 1f);
			top.active = true;
			top.health = 0;
			top.faction = faction;
			top.currentLane = Mathf.RoundToInt(currentLane);
			top.setSortingLayer(-5000);

			CallRpc_SetupAccessories();
		}
	}

	/// <summary>
	/// Takes a screen point. It casts 50 units downward and handles each hit in order. A
	/// NoConstructionZone hit moves the snowman but does not end the loop; the first Ground hit
	/// sets the lane (1 on the Ground_Level2 layer, 0 otherwise), passes it to the blocks, puts the
	/// snowman 0.1 above the hit point and stops. The rock position therefore only stands when no
	/// ground lies within range.
	/// </summary>
	public void setPosition(Vector3 pos) {
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(pos);
		RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(mousePos.x,mousePos.y), Vector2.down, 50f);
		foreach (RaycastHit2D hit in hits) {
			//can't build here floating rock
			if (hit.transform.tag == "NoConstructionZone") {
				transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, -10f);
			}
			if (hit.transform.tag == "Ground") {
				if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2")) {
					currentLane = 1;
				} else {
					currentLane = 0;
				}
				bottom.currentLane = Mathf.RoundToInt(currentLane);
				middle.currentLane = Mathf.RoundToInt(currentLane);
				top.currentLane = Mathf.RoundToInt(currentLane);
				bottom.setSortingLayer(0);
				middle.setSortingLayer(0);
				top.setSortingLayer(0);
				transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, -10f);
				break;
			}
		}
	}

	/// <summary>
	/// Takes a world point rather than a screen point. For lane 1 the ray starts at y 50 and
	/// reaches 100 units down. The lane argument only chooses where the ray starts; the actual lane
	/// still comes from the layer of the ground that is hit.
	/// </summary>
	public void setPositionAI(Vector3 pos, int lane) {
		Vector2 checkPos = new Vector2(pos.x, pos.y);
		if(lane == 1) {
			checkPos.y = 50f;
		}
		RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(checkPos.x,checkPos.y), Vector2.down, 100f);
		foreach (RaycastHit2D hit in hits) {
			//can't build here floating rock
			if (hit.transform.tag == "NoConstructionZone") {
				transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, -10f);
			}
			if (hit.transform.tag == "Ground") {
				if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2")) {
					currentLane = 1;
				} else {
					currentLane = 0;
				}
				bottom.currentLane = Mathf.RoundToInt(currentLane);
				middle.currentLane = Mathf.RoundToInt(currentLane);
				top.currentLane = Mathf.RoundToInt(currentLane);
				bottom.setSortingLayer(0);
				middle.setSortingLayer(0);
				top.setSortingLayer(0);
				transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, -10f);
				break;
			}
		}
	}
	/// <summary>
	/// Destroys only this GameObject, locally.
	/// </summary>
	public void destroy() {
		Destroy(gameObject);
	}

	//0-> red, 1-> blue
	public void setFaction(int faction) {
		this.faction = faction;
		Transform[] children = getChildren(transform);
		SnowBlock snowTop = top.GetComponent<SnowBlock>();
		SnowBlock snowMiddle = middle.GetComponent<SnowBlock>();
		SnowBlock snowBottom = bottom.GetComponent<SnowBlock>();
		snowTop.faction = this.faction;
		snowMiddle.faction = this.faction;
		snowBottom.faction = this.faction;
		snowTop.blockingFaction = (this.faction == 0) ? 1 : 0;
		snowMiddle.blockingFaction = (this.faction == 0) ? 1 : 0;
		snowBottom.blockingFaction = (this.faction == 0) ? 1 : 0;
		if(this.faction == 0) {
			snowTop.block.layer = LayerMask.NameToLayer("BlockFaction1ButNotSnowballs");
			snowMiddle.block.layer = LayerMask.NameToLayer("BlockFaction1ButNotSnowballs");
			snowBottom.block.layer = LayerMask.NameToLayer("BlockFaction1ButNotSnowballs");
		} else {
			snowTop.block.layer = LayerMask.NameToLayer("BlockFaction0ButNotSnowballs");
			snowMiddle.block.layer = LayerMask.NameToLayer("BlockFaction0ButNotSnowballs");
			snowBottom.block.layer = LayerMask.NameToLayer("BlockFaction0ButNotSnowballs");
		}
		if(!placed) {
			snowTop.blockPlaceholderRenderer.color = new Color32(255,	210, 26, 220);
			snowMiddle.blockPlaceholderRenderer.color = new Color32(255, 210, 26, 220);
			snowBottom.blockPlaceholderRenderer.color = new Color32(255, 210, 26, 220);
		} else {
			snowTop.updateFactionColors();
			snowMiddle.updateFactionColors();
			snowBottom.updateFactionColors();
		}

		SpriteRenderer scarfSR = scarf.GetComponent<SpriteRenderer>();
		if(scarfSR != null) {
			if(this.faction == 0) {;
				scarfSR.color = new Color(1,0,0,1);
			} else {
				scarfSR.color = new Color(0,0,1,1);
			}
		}
	}

	//checks for collisions or out of range of construction ability
	public bool checkIfValidBuildPosition() {

		//check if out of bounds
		CameraControl cameraC = Camera.main.GetComponent<CameraControl>();
		// Placement may go up to 5 units beyond the camera's scroll limits, but not that far or
		// further.
		if(gameObject.transform.position.x <= cameraC.minX - 5 || gameObject.transform.position.x >= cameraC.maxX + 5) {
			return false;
		}

		//check if other forts too close
		SnowFort[] forts = (SnowFort[])FindObjectsOfType(typeof(SnowFort));
		foreach (SnowFort fort in forts) {
			if (fort != null && fort.placed) {
				if (Mathf.Abs(fort.gameObject.transform.position.x - gameObject.transform.position.x) < 5.0f) {
					if(fort.currentLane == currentLane) {
						return false;
					}
				}
			}
		}


		//check if other snowmen too close
		Snowman[] snowmen = (Snowman[])FindObjectsOfType(typeof(Snowman));
		foreach (Snowman snowman in snowmen) {
			if (snowman != null && snowman.placed) {
				if (Mathf.Abs(snowman.gameObject.transform.position.x - gameObject.transform.position.x) < 3.0f) {
					if(snowman.currentLane == currentLane) {
						return false;
					}
				}
			}
		}

		//check no construction zone
		RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x,transform.position.y), Vector2.down, 50f);
		foreach (RaycastHit2D hit in hits) {
			//cant build here floating rock
			if (hit.transform.tag == "NoConstructionZone") {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Walks the hierarchy depth-first and lists each child before its descendants.
	/// </summary>
	private Transform[] getChildren(Transform t) {
		ArrayList list = new ArrayList();
		foreach(Transform child in t) {
			list.Add(child);
			list.AddRange(getChildren(child));
		}
		Transform[] childrenArray = new Transform[list.Count];
		list.CopyTo(childrenArray);
		return childrenArray;
	}

	/// <summary>
	/// Ignored while the pointer is over UI. If one of the local player's soldiers stands within
	/// 0.5 units in x, the hover counts as aimed at that soldier and the snowman shows nothing.
	/// Otherwise the detonate button is enabled only when the local player has at least 100 energy.
	/// </summary>
	public void OnMouseOver() {
		if (!EventSystem.current.IsPointerOverGameObject()) {
			bool pressedSelf = false;
			int trackedFaction = 0;
			Spawner s = null;
			Spawner[] spawners = (Spawner[])FindObjectsOfType(typeof(Spawner));
			foreach(Spawner spawner in spawners) {
				if(spawner.isLocalPlayer) {
					foreach(Soldier soldier in spawner.spawnedSoldiers) {
						if(Mathf.Abs(soldier.transform.position.x - transform.position.x) < 0.5) {
							pressedSelf = true;
							break;
						} 
					}
					if(!pressedSelf) {
						s = spawner;
						trackedFaction = spawner.faction;
						btn_Detonate.GetComponent<Button>().interactable = spawner.currentEnergy >= 100;
					}
				}
			}
			if(trackedFaction == faction && !pressedSelf) {
				showInterface();
				//check if player clicked on interface
				if (Input.GetMouseButton(0)) {
					if(s != null) {
						s.currentSelection = gameObject;
					}
					Debug.Log("snowman Mousedown");
				}
			}
		}
	}

	public void OnMouseExit() {
		hideInterface();
	}

	/// <summary>
	/// Only a built snowman claims the shared button. It records this netId as the target and
	/// places the button 4 units above the snowman.
	/// </summary>
	public void showInterface() {
		if(built) {
			float offset = 1f;
			btn_Detonate.GetComponent<DetonateButton>().currentNetID = netId;
			btn_Detonate.transform.position = new Vector3(transform.position.x, transform.position.y+4, -10);
		}
	}

	public void hideInterface() {
		// Hides the button by moving it to z -1000 rather than disabling it, so the next
		// showInterface only needs to move it back.
		btn_Detonate.transform.position = new Vector3(transform.position.x, transform.position.y + 2, -1000);
	}
	/// <summary>
	/// Each wrapper writes its SyncVar through SetSyncVar with its own dirty bit: 1, 2, 4, 16, 32
	/// and 64.
	/// </summary>
	public int Networkfaction { get { return faction; } set { SetSyncVar(value, ref faction, 1u); } }
	public bool Networkplaced { get { return placed; } set { SetSyncVar(value, ref placed, 2u); } }
	/// <summary>
	/// When a local client is running on the server, the setter calls onBuilt directly.
	/// syncVarHookGuard stops the hook from running again while that call is in progress.
	/// </summary>
	public bool Networkbuilt { get { return built; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onBuilt(value); syncVarHookGuard = false; } SetSyncVar(value, ref built, 4u); } }
	public bool Networksacrificed { get { return sacrificed; } set { SetSyncVar(value, ref sacrificed, 16u); } }
	public Vector3 NetworkcurrentPosition { get { return currentPosition; } set { SetSyncVar(value, ref currentPosition, 32u); } }
	public float NetworkcurrentLane { get { return currentLane; } set { SetSyncVar(value, ref currentLane, 64u); } }
	public void CallRpc_SetupAccessories() { Rpc_SetupAccessories(); }
}
