/*
 * A networked per-player controller for one side of the match. It holds that side's credits,
 * energy, cooldown-ready flags and active relics as synced fields, and keeps lists of the
 * soldiers, forts, snowmen and barriers it has registered. On the server, setup splits factions 0
 * and 1 between the two spawners, places the starting fort near that side's map edge, and then
 * asks clients to build their GUI. Rpc_SetupGUI acts only for the local player: it caches UI
 * buttons found by scene name, tints and mirrors them by faction, and sends relic activations
 * stored in PlayerPrefs. The Network* properties route writes to synced fields through SetSyncVar,
 * and the CallCmd_/CallRpc_ wrappers forward to the command and RPC methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class Spawner : NetworkBehaviour { 
	/// <summary>
	/// Every Spawner adds itself in Start, so other code can reach both sides through this static
	/// list, which all instances share.
	/// </summary>
	public static List<Spawner> sSpawners = new List<Spawner>();
	/// <summary>
	/// Side index, 0 or 1 once setup has run. setup writes it through Networkfaction so clients
	/// receive it, and colours, button mirroring and direction indicators all branch on it.
	/// </summary>
	[SyncVar]
	public int faction = 0;
	public GameObject[] soldiers;
	public GameObject fortPrefab;
	public GameObject snowmanPrefab;
	public GameObject barrierPrefab;
	public GameObject snowballPrefab;
	public GameObject hitIndicatorPrefab;
	public GameObject healIndicatorPrefab;
	public GameObject promotionIndicatorPrefab;
	public GameObject sledPrefab;
	public GameObject medicPrefab;
	public GameObject magicShovelPrefab;
	public GameObject activatedRelicEffectPrefab;
	public bool testSpawn = false;		// tester
	public bool testSpawnDefender = false;		// tester
	public bool testSpawnBuilder = false;		// tester
	/// <summary>
	/// Set by setup only when the starting fort is already present in spawnedSnowForts.
	/// </summary>
	public bool setupComplete = false;
	/// <summary>
	/// setup sets this to true, with the starting fort as currentSelection, before calling
	/// placeFort(true).
	/// </summary>
	public bool placing = false;
	private int placingTime = 0;
	public GameObject currentSelection;
	public Transform _transform { get { return transform; } }
	private float lastIncomeTime;
	private float lastEnergyRegenTime;
	private Text txt_Credits;
	private Text txt_SoldierCount;
	private ButtonSpawn btn_Hurler;
	private ButtonSpawn btn_Defender;
	private ButtonSpawn btn_Builder;
	private ButtonSpawn btn_Catapult;
	private ButtonSpawn btn_Snowfort;
	private ButtonSpawn btn_Snowman;
	private ButtonSpawn btn_Barrier;
	private ButtonRequestTransport btn_RequestTransport;
	private ButtonEmergencyFieldPromotion btn_EmergencyFieldPromotion;
	private ButtonRequestMedic btn_RequestMedic;
	private ButtonFlashFreeze btn_FlashFreeze;
	private ButtonPiercingCold btn_PiercingCold;
	public UpgradeSoldierButton btn_UpgradeHealth;
	public UpgradeSoldierButton btn_UpgradeSpeed;
	public UpgradeSoldierButton btn_UpgradeSnowballs;
	public UpgradeSoldierButton btn_UpgradeRange;
	public UpgradeSoldierButton btn_UpgradeAccuracy;
	public UpgradeSoldierButton btn_UpgradeBuildingSpeed;
	public Button btn_EquippedItem0;
	public Button btn_EquippedItem1;

	/// <summary>
	/// Untyped ArrayLists filled through the Rpc_Register* calls near the end, so readers must cast
	/// each entry. setup checks spawnedSnowForts.Count to decide setupComplete.
	/// </summary>
	public ArrayList spawnedSoldiers = new ArrayList();
	public ArrayList spawnedSnowForts = new ArrayList();
	public ArrayList spawnedSnowmen = new ArrayList();
	public ArrayList spawnedBarriers = new ArrayList();

	/// <summary>
	/// Synced credit balance, starting at 1200. At the default prices that buys nine hurlers (9 ×
	/// 125 = 1125), or one catapult (750) plus three hurlers (375).
	/// </summary>
	[SyncVar]
	public int credits = 1200;
	/// <summary>
	/// These cooldown times are kept only on this instance. The matching *Ready flags below are
	/// SyncVars, so clients read readiness through them.
	/// </summary>
	private float cooldown_Global = 0; 
	private float cooldown_Hurler = -100; 
	private float cooldown_Defender = -100; 
	private float cooldown_Builder = -100; 
	private float cooldown_Catapult = -100; 
	private float cooldown_Transport = -100; 
	[SyncVar]
	public bool globalReady = true; 
	[SyncVar]
	public bool hurlerReady = true; 
	[SyncVar]
	public bool defenderReady = true; 
	[SyncVar]
	public bool builderReady = true; 
	[SyncVar]
	public bool catapultReady = true; 
	[SyncVar]
	public bool transportReady = true; 
	[SyncVar]
	public bool medicReady = true; 
	[SyncVar]
	public bool piercingColdReady = true; 
	[SyncVar]
	public bool flashFreezeReady = true; 
	[SyncVar]
	public bool emergencyPromotionReady = true; 

	/// <summary>
	/// Comma-separated relic IDs. Rpc_SetupGUI splits on ',' and compares whole entries, so "2" or
	/// "200" shows the barrier button but "20" does not. Changes run onActiveRelicsChanged, and on
	/// a host this goes through NetworkactiveRelics.
	/// </summary>
	[SyncVar(hook = "onActiveRelicsChanged")]
	public string activeRelics = string.Empty;
	/// <summary>
	/// One entry per equipped item slot, matching btn_EquippedItem0/1 and the two-element item
	/// energy arrays built in Start.
	/// </summary>
	public float[] activateItemStartTimes = new float[]{ -1, -1 };

	[SyncVar]
	public float piercingColdActive = -1f;
	[SyncVar]
	public float currentEnergy = 0;

	/// <summary>
	/// At the default of 100, transportEnergyCost (100) uses the whole bar, and
	/// piercingColdEnergyCost (120) is above it unless maxEnergy is raised.
	/// </summary>
	[SyncVar]
	public float maxEnergy = 100;
	public float currentEnergyCost = -1;
	public float baseEnergy = 100;
	public float baseEnergyRegen = 1;
	public float[] ItemEnergyBarCharges = new float[2];
	public int hurlerCost = 125;
	public int defenderCost = 150;
	public int builderCost = 200;
	public int catapultCost = 750;
	public int medicEnergyCost = 80;
	public int transportEnergyCost = 100;
	public int flashFreezeEnergyCost = 50;
	public int piercingColdEnergyCost = 120;
	public int emergencyPromotionEnergyCost = 60;

	public int baseIncome = 10;

	public int directionIndicatorMapIndex = 1;

	public GameObject floatingTextPrefab;
	public Text txt_TT;

	public bool AI;

	public bool surrendered;

	public int baseMaxSoldiers = 2;

	[SyncVar]
	public bool winner = false;

	public float snowmanLevel = -1;

	/// <summary>
	/// Set in setup to the spawner that is not this one. With exactly two spawners, that is the
	/// opponent.
	/// </summary>
	private Spawner otherSpawner;

	public GameObject[] snowExplosionPrefab;

	public GameObject[] noConstructionZoneGOs;

	private float doubleTapTimer = 100f;

	public GameObject directionIndicatorGO;
	public Animator directionIndicatorAnim;

	public GameObject EnergyBar;
	public GameObject EnergyBarCurrent;
	public GameObject EnergyBarProjected;
	public GameObject EnergyBarCurrentCost;
	public GameObject EnergyBarWarning;
	public GameObject[] ItemEnergyBarGOs;
	public GameObject[] ItemEnergyBarCurrentGOs;

	public int medicCost;
	public int transportCost;
	public int flashFreezeCost;
	public int piercingColdCost;
	public int emergencyPromotionCost;

	public SinglePlayerScenario SPScenario;

	public bool economyOverride;

	public NetworkInstanceId primarySnowFortID;
	public bool ignoreInitialCameraPosition;

	public Snowman snowmanSacrifice;

	private int tapCount;
	/// <summary>
	/// Static, so every Spawner instance shares this single results list.
	/// </summary>
	private static List<RaycastResult> tempRaycastResults = new List<RaycastResult>();

	public AudioClip[] soundClicks;
	public AudioClip[] soundTrumpetCalls;
	public AudioSource spawnerAudio;
	public AudioSource spawnerAudio2D;

	// Use this for initialization
	void Start () {
		// Registered here rather than in setup, which runs only on the server. As a result,
		// sSpawners is filled on every peer.
		sSpawners.Add(this);
		lastIncomeTime = Time.time;
		// Cached at Start while the button is still active. GameObject.Find skips inactive
		// objects, and Rpc_SetupGUI and hideGUI deactivate this button, so a later lookup by name
		// would return null. The scene must have an active btn_Barrier at this point.
		btn_Barrier = GameObject.Find("btn_Barrier").GetComponent<ButtonSpawn>();
		if (FindObjectOfType<SinglePlayerScenario>() != null) {
			SPScenario = FindObjectOfType<SinglePlayerScenario>();
		}

		// Replaces any Inspector values with two-element arrays: zero charges and null bar
		// objects.
		ItemEnergyBarCharges = new float[2];
		ItemEnergyBarCurrentGOs = new GameObject[2];
		ItemEnergyBarCurrentGOs[0] = null;
		ItemEnergyBarCurrentGOs[1] = null;
		ItemEnergyBarGOs = new GameObject[2];
		ItemEnergyBarGOs[0] = null;
		ItemEnergyBarGOs[1] = null;
	}

	/// <summary>
	/// Does nothing unless running on the server with exactly two Spawner objects in the scene. It
	/// then assigns sides, snaps the selector to the ground at this side's edge, builds the
	/// starting fort and triggers the client GUI setup.
	/// </summary>
	private void setup () {
		if (isServer && FindObjectsOfType(typeof(Spawner)).Length == 2) {
			// Get map boundaries
			CameraControl camControl = (CameraControl)FindObjectOfType(typeof(CameraControl));
			noConstructionZoneGOs = GameObject.FindGameObjectsWithTag ("NoConstructionZone");

			Spawner faction0Spawner;
			Spawner[] spawnerArray = (Spawner[])FindObjectsOfType(typeof(Spawner));
			// check sides
			faction0Spawner = this;
			// With exactly two spawners, this loop leaves the single other spawner in
			// otherSpawner.
			foreach (Spawner spawn in spawnerArray) {
				if (spawn != this) { otherSpawner = spawn; }
			}
			// The first spawner in the array whose faction is 0 or less becomes side 0; if both
			// are still 0, array order decides. If neither qualifies, faction0Spawner stays as
			// this, so this spawner takes side 0.
			foreach (Spawner spawn in spawnerArray) {
				if (spawn.faction <= 0) {
					faction0Spawner = spawn;
					break;
				}
			}
			if (faction0Spawner == this) {
				Networkfaction = 0;
			} else {
				Networkfaction = 1;
			}

			// Set selectorbox to furthest position
			if (faction == 0) {
				// Starts 15 units past the camera bound on this side: left of minX for side 0,
				// right of maxX for side 1. For example, minX = -40 gives x = -55.
				NetworkcurrentPosition = new Vector3(camControl.minX - 15, 5, 0);
			} else {
				NetworkcurrentPosition = new Vector3(camControl.maxX + 15, 5, 0);
			}
			// Casts down from y = 10 for 100 units against the Ground layer only, then snaps the
			// selector to the hit point so it sits on the terrain. It reads the currentPosition.x
			// that the line above just wrote.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(currentPosition.x, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));
			NetworkcurrentPosition = new Vector2(hit.point.x, hit.point.y);

			currentSelection = null;
			float x = 0;

			hit = Physics2D.Raycast(new Vector2(x, 10), Vector2.down, 100, 1 << LayerMask.NameToLayer("Ground"));

			// The fort is created at the origin and receives this spawner's faction before any
			// placement code sees it.
			GameObject gobj = (GameObject)Instantiate(fortPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
			gobj.GetComponent<SnowFort>().Networkfaction = faction;
			currentSelection = gobj;
			placing = true;
			SnowFort snowfortScript = currentSelection.GetComponent<SnowFort>();
			// The fort starts 8 units toward the map centre from the selector: +8 for side 0, −8
			// for side 1. A selector at x = -55 puts a side-0 fort at x = -47.
			if (faction == 0) {
				snowfortScript.NetworkcurrentPosition = new Vector3(currentPosition.x + 8, currentPosition.y, 0);
			} else {
				snowfortScript.NetworkcurrentPosition = new Vector3(currentPosition.x - 8, currentPosition.y, 0);
			}
			// setPositionAI receives the selector x with a height of |y| + 5 and 0 as its second
			// argument. The transform is then copied from the fort's currentPosition, so the
			// object matches it before placeFort(true) runs.
			snowfortScript.setPositionAI(new Vector3(currentPosition.x, Mathf.Abs(currentPosition.y) + 5, 0), 0);
			currentSelection.transform.position = snowfortScript.currentPosition;
			placeFort(true);

			if (!ignoreInitialCameraPosition) {
				CallRpc_setInitialCameraPosition();
			}

			// Find UI Elements
			CallRpc_SetupGUI();
			// setupComplete stays false if the fort has not yet been registered in
			// spawnedSnowForts.
			if (spawnedSnowForts.Count > 0) {
				setupComplete = true;
			}
		}
	}

	/// <summary>
	/// Runs on every client but acts only on the local player's own instance, so each HUD is wired
	/// for that player's faction. Name lookups come before the deactivations below because
	/// GameObject.Find cannot see inactive objects.
	/// </summary>
	[ClientRpc]
	void Rpc_SetupGUI() {
		if (isLocalPlayer) {
			showEquippedItems();
			GameObject tt = GameObject.Find("txt_TT");
			if (tt != null) {
				txt_TT = tt.GetComponent<Text>();
				// The map index becomes 2 only when txt_TT was found and a Ground3 object exists;
				// otherwise it keeps its current value.
				if (GameObject.Find("Ground3") != null) {
					directionIndicatorMapIndex = 2;
				}
			}

			CatapultMovementButton catapultMovementButton = FindObjectOfType<CatapultMovementButton>();
			if (catapultMovementButton != null) {
				catapultMovementButton.faction = faction;	
			}

			// Side 0 tints FactionColour images red (1, 0.1, 0.1) and every other side light blue
			// (0.6, 0.6, 1), both at 0.9 alpha.
			GameObject[] factionColourGOs = GameObject.FindGameObjectsWithTag("FactionColour");
			foreach (GameObject colourGo in factionColourGOs) {
				Image uiImage = colourGo.GetComponent<Image>();
				if (uiImage != null) {
					if (faction == 0) {
						uiImage.color = new Color(1 ,0.1f, 0.1f, 0.9f);
					} else {
						uiImage.color = new Color(0.6f ,0.6f, 1, 0.9f);
					}
				}
			}

			// For any side other than 0, the four unit button icons are mirrored by flipping the x
			// scale of each found button's child named Image.
			if (faction != 0) {
				GameObject hurlerButton = null;
				hurlerButton = GameObject.Find("btn_Hurler");
				GameObject builderButton = null;
				builderButton = GameObject.Find("btn_Builder");
				GameObject defenderButton = null;
				defenderButton = GameObject.Find("btn_Defender");
				GameObject catapultButton = null;
				catapultButton = GameObject.Find("btn_Catapult");
				if (hurlerButton != null) {
					hurlerButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (builderButton != null) {
					builderButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (defenderButton != null) {
					defenderButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (catapultButton != null) {
					catapultButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
			}

			// Each side hides the other side's indicator and keeps its own. A faction other than 0
			// or 1 leaves directionIndicatorGO null and the animator unset.
			directionIndicatorGO = null;
			if (faction == 0) {
				GameObject go = GameObject.Find("DirectionIndicator1");
				if (go != null) { go.SetActive(false); }

				go = GameObject.Find("DirectionIndicator0");
				directionIndicatorGO = go;
			} else if (faction == 1) {
				GameObject go = GameObject.Find("DirectionIndicator0");
				if (go != null) { go.SetActive(false); }
				
				go = GameObject.Find("DirectionIndicator1");
				directionIndicatorGO = go;
			}
			if (directionIndicatorGO != null) {
				directionIndicatorAnim = directionIndicatorGO.GetComponent<Animator>();
			}
		}

		if (isLocalPlayer) {
			// Each relic is sent only when its Active pref equals that relic's position in this
			// list (1–6) or that number times 100. PlayerPrefs.GetInt returns 0 for a missing key,
			// so an unset pref never matches. The ID sent is the integer stored under the relic's
			// own key, converted to a string.
			if (PlayerPrefs.GetInt("PerfectSnowBallActive") == 1 || PlayerPrefs.GetInt("PerfectSnowBallActive") == 100) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("PerfectSnowBall").ToString());			
			}
			if (PlayerPrefs.GetInt("UltimateShovelActive") == 2 || PlayerPrefs.GetInt("UltimateShovelActive") == 200) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("UltimateShovel").ToString());			
			}
			if (PlayerPrefs.GetInt("UltimateShieldActive") == 3 || PlayerPrefs.GetInt("UltimateShieldActive") == 300) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("UltimateShield").ToString());			
			}
			if (PlayerPrefs.GetInt("DogBoneActive") == 4 || PlayerPrefs.GetInt("DogBoneActive") == 400) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("DogBone").ToString());			
			}
			if (PlayerPrefs.GetInt("WingedBootsActive") == 5 || PlayerPrefs.GetInt("WingedBootsActive") == 500) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("WingedBoots").ToString());			
			}
			if (PlayerPrefs.GetInt("SnowmanToqueActive") == 6 || PlayerPrefs.GetInt("SnowmanToqueActive") == 600) {
				CallCmd_ActivateRelic(PlayerPrefs.GetInt("SnowmanToque").ToString());			
			}

			// These two texts and the six upgrade buttons below are looked up without a null
			// check, so the scene must contain them. The optional buttons in between are cached
			// only if present.
			txt_Credits = GameObject.Find("txt_Credits").GetComponent<Text>();
			txt_Credits.text = string.Empty;
			txt_SoldierCount = GameObject.Find("txt_SoldierCount").GetComponent<Text>();
			txt_SoldierCount.text = string.Empty;

			if (GameObject.Find ("btn_Hurler") != null) { btn_Hurler = GameObject.Find ("btn_Hurler").GetComponent<ButtonSpawn>(); }
			if (GameObject.Find ("btn_Defender") != null) { btn_Defender = GameObject.Find ("btn_Defender").GetComponent<ButtonSpawn>(); }
			if (GameObject.Find ("btn_Builder") != null) { btn_Builder = GameObject.Find ("btn_Builder").GetComponent<ButtonSpawn>(); }
			if (GameObject.Find ("btn_Catapult") != null) { btn_Catapult = GameObject.Find ("btn_Catapult").GetComponent<ButtonSpawn>(); }
			if (GameObject.Find ("btn_Snowfort") != null) { btn_Snowfort = GameObject.Find ("btn_Snowfort").GetComponent<ButtonSpawn>(); }
			if (GameObject.Find ("btn_Snowman") != null) { btn_Snowman = GameObject.Find ("btn_Snowman").GetComponent<ButtonSpawn>(); }
			// Keeps the reference from Start when there is one, since the button may already be
			// inactive and invisible to Find.
			if (btn_Barrier == null && GameObject.Find ("btn_Barrier") != null) { btn_Barrier = GameObject.Find ("btn_Barrier").GetComponent<ButtonSpawn>(); }

			if (GameObject.Find ("btn_RequestTransport") != null) { btn_RequestTransport = GameObject.Find ("btn_RequestTransport").GetComponent<ButtonRequestTransport>(); }
			if (GameObject.Find ("btn_RequestMedic") != null) { btn_RequestMedic = GameObject.Find ("btn_RequestMedic").GetComponent<ButtonRequestMedic>(); }
			if (GameObject.Find ("btn_EmergencyFieldPromotion") != null) { btn_EmergencyFieldPromotion = GameObject.Find ("btn_EmergencyFieldPromotion").GetComponent<ButtonEmergencyFieldPromotion>(); }
			if (GameObject.Find ("btn_PiercingCold") != null) { btn_PiercingCold = GameObject.Find ("btn_PiercingCold").GetComponent<ButtonPiercingCold>(); }
			if (GameObject.Find ("btn_FlashFreeze") != null) { btn_FlashFreeze = GameObject.Find ("btn_FlashFreeze").GetComponent<ButtonFlashFreeze>(); }

			btn_UpgradeHealth = GameObject.Find ("btn_UpgradeHealth").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeSpeed = GameObject.Find ("btn_UpgradeSpeed").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeSnowballs = GameObject.Find ("btn_UpgradeSnowballs").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeRange = GameObject.Find ("btn_UpgradeRange").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeAccuracy = GameObject.Find ("btn_UpgradeAccuracy").GetComponent<UpgradeSoldierButton>();
			btn_UpgradeBuildingSpeed = GameObject.Find ("btn_UpgradeBuildingSpeed").GetComponent<UpgradeSoldierButton>();

			GameObject[] factionColourGOs = GameObject.FindGameObjectsWithTag("FactionColour");
			foreach (GameObject colourGo in factionColourGOs) {
				Image uiImage = colourGo.GetComponent<Image>();
				if (uiImage != null) {
					if (faction == 0) {
						uiImage.color = new Color(1 ,0.1f, 0.1f, 0.9f);
					} else {
						uiImage.color = new Color(0.6f ,0.6f, 1, 0.9f);
					}
				}
			}

			if (faction != 0) {
				GameObject hurlerButton = null;
				hurlerButton = GameObject.Find("btn_Hurler");
				GameObject builderButton = null;
				builderButton = GameObject.Find("btn_Builder");
				GameObject defenderButton = null;
				defenderButton = GameObject.Find("btn_Defender");
				GameObject catapultButton = null;
				catapultButton = GameObject.Find("btn_Catapult");
				if (hurlerButton != null) {
					hurlerButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (builderButton != null) {
					builderButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (defenderButton != null) {
					defenderButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
				if (catapultButton != null) {
					catapultButton.transform.Find("Image").transform.localScale = new Vector3(-1, 1, 1);
				}
			}

			// FindObjectsOfType returns only active components, so ButtonSpawn buttons that are
			// hidden at this point are not moved. The five special buttons are moved separately
			// through their cached references.
			ButtonSpawn[] btnSpawnGOs = (ButtonSpawn[])FindObjectsOfType(typeof(ButtonSpawn));
			foreach (ButtonSpawn btn in btnSpawnGOs) {
				btn.moveToPosition(Time.time);
			}
			if (btn_EmergencyFieldPromotion != null) { btn_EmergencyFieldPromotion.moveToPosition(Time.time); }
			if (btn_RequestTransport != null) { btn_RequestTransport.moveToPosition(Time.time); }
			if (btn_RequestMedic != null) { btn_RequestMedic.moveToPosition(Time.time); }
			if (btn_FlashFreeze != null) { btn_FlashFreeze.moveToPosition(Time.time); }
			if (btn_PiercingCold != null) { btn_PiercingCold.moveToPosition(Time.time); }


			// hide buttons if string contains
			List<int> activeRelicList = new List<int>();
			// The barrier button starts hidden and is shown only if activeRelics has an entry that
			// is exactly "2" or "200".
			btn_Barrier.gameObject.SetActive(false);
			foreach (string str in activeRelics.Split(',')) {
				if (str == "2" || str == "200") {
					btn_Barrier.gameObject.SetActive(true);
				} 
			}

		}
	}

	/// <summary>
	/// Client counterpart of hideGUI, limited to the local player's instance; other Spawner
	/// instances on the same client ignore it.
	/// </summary>
	[ClientRpc]
	public void Rpc_HideGUI() {
		if (isLocalPlayer) {
			hideGUI();
		}
	}
	/// <summary>
	/// Deactivates each cached HUD element that has been found. Every reference is null-checked, so
	/// calling it before Rpc_SetupGUI only affects what already exists.
	/// </summary>
	public void hideGUI() {
		// Both texts are assigned together in Rpc_SetupGUI, so a non-null txt_Credits means
		// txt_SoldierCount is set as well.
		if (txt_Credits != null) {
			txt_Credits.enabled = false;
			txt_SoldierCount.enabled = false;
		}
		if (btn_Hurler != null) {
			// The hurler button alone also has its ButtonSpawn component disabled, not just its
			// GameObject.
			btn_Hurler.enabled = false; 
			btn_Hurler.gameObject.SetActive(false);
		}
		if (btn_Defender != null) {
			btn_Defender.gameObject.SetActive(false);
		}
		if (btn_Builder != null) {
			btn_Builder.gameObject.SetActive(false);
		}
		if (btn_Catapult != null) {
			btn_Catapult.gameObject.SetActive(false);
		}
		if (btn_Snowfort != null) {
			btn_Snowfort.gameObject.SetActive(false);
		}
		if (btn_Snowman != null) {
			btn_Snowman.gameObject.SetActive(false);
		}
		if (btn_Barrier != null) {
			btn_Barrier.gameObject.SetActive(false);
		}
		if (btn_EmergencyFieldPromotion != null) {
			btn_EmergencyFieldPromotion.gameObject.SetActive(false);
		}
		if (btn_RequestTransport != null) {
			btn_RequestTransport.gameObject.SetActive(false);
		}
		if (btn_RequestMedic != null) {
			btn_RequestMedic.gameObject.SetActive(false);
		}
		if (btn_FlashFreeze != null) {
			btn_FlashFreeze.gameObject.SetActive(false);
		}
		if (btn_PiercingCold != null) {
			btn_PiercingCold.gameObject.SetActive(false);
		}

		if (btn_UpgradeHealth != null) {
			btn_UpgradeHealth.gameObject.SetActive(false);
		}
		if (btn_UpgradeSpeed != null) {
			btn_UpgradeSpeed.gameObject.SetActive(false);
		}
		if (btn_UpgradeSnowballs != null) {
			btn_UpgradeSnowballs.gameObject.SetActive(false);
		}
		if (btn_UpgradeRange != null) {
			btn_UpgradeRange.gameObject.SetActive(false);
		}
		if (btn_UpgradeAccuracy != null) {
			btn_UpgradeAccuracy.gameObject.SetActive(false);
		}
		if (btn_UpgradeBuildingSpeed != null) {
			btn_UpgradeBuildingSpeed.gameObject.SetActive(false);
		}
		if (btn_EquippedItem0 != null) {
			btn_EquippedItem0.gameObject.SetActive(false);
		}
		if (btn_EquippedItem1 != null) {
			btn_EquippedItem1.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Each synced field has a setter that goes through SetSyncVar with its own dirty bit. The bits
	/// double from 1u (faction) to 65536u (winner) in the order the [SyncVar] fields are declared.
	/// Server code here writes through these properties, such as Networkfaction in setup, so the
	/// change is marked for sending.
	/// </summary>
	public int Networkfaction { get { return faction; } set { SetSyncVar(value, ref faction, 1u); } }
	public int Networkcredits { get { return credits; } set { SetSyncVar(value, ref credits, 2u); } }
	public bool NetworkglobalReady { get { return globalReady; } set { SetSyncVar(value, ref globalReady, 4u); } }
	public bool NetworkhurlerReady { get { return hurlerReady; } set { SetSyncVar(value, ref hurlerReady, 8u); } }
	public bool NetworkdefenderReady { get { return defenderReady; } set { SetSyncVar(value, ref defenderReady, 16u); } }
	public bool NetworkbuilderReady { get { return builderReady; } set { SetSyncVar(value, ref builderReady, 32u); } }
	public bool NetworkcatapultReady { get { return catapultReady; } set { SetSyncVar(value, ref catapultReady, 64u); } }
	public bool NetworktransportReady { get { return transportReady; } set { SetSyncVar(value, ref transportReady, 128u); } }
	public bool NetworkmedicReady { get { return medicReady; } set { SetSyncVar(value, ref medicReady, 256u); } }
	public bool NetworkpiercingColdReady { get { return piercingColdReady; } set { SetSyncVar(value, ref piercingColdReady, 512u); } }
	public bool NetworkflashFreezeReady { get { return flashFreezeReady; } set { SetSyncVar(value, ref flashFreezeReady, 1024u); } }
	public bool NetworkemergencyPromotionReady { get { return emergencyPromotionReady; } set { SetSyncVar(value, ref emergencyPromotionReady, 2048u); } }
	/// <summary>
	/// On a host (localClientActive), onActiveRelicsChanged is called with the new value before
	/// SetSyncVar stores it, so inside the hook activeRelics still holds the old string.
	/// syncVarHookGuard stops the hook from re-entering if it writes NetworkactiveRelics itself.
	/// </summary>
	public string NetworkactiveRelics { get { return activeRelics; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onActiveRelicsChanged(value); syncVarHookGuard = false; } SetSyncVar(value, ref activeRelics, 4096u); } }
	public float NetworkpiercingColdActive { get { return piercingColdActive; } set { SetSyncVar(value, ref piercingColdActive, 8192u); } }
	public float NetworkcurrentEnergy { get { return currentEnergy; } set { SetSyncVar(value, ref currentEnergy, 16384u); } }
	public float NetworkmaxEnergy { get { return maxEnergy; } set { SetSyncVar(value, ref maxEnergy, 32768u); } }
	public bool Networkwinner { get { return winner; } set { SetSyncVar(value, ref winner, 65536u); } }
	/// <summary>
	/// Each CallCmd_ wrapper invokes the matching Cmd_ method directly on this instance with the
	/// same arguments.
	/// </summary>
	public void CallCmd_ActivateItem(int itemIndex) { Cmd_ActivateItem(itemIndex); }
	public void CallCmd_ActivateRelic(string relicID) { Cmd_ActivateRelic(relicID); }
	public void CallCmd_ChangeMagicShovelLane(NetworkInstanceId msID, float lane) { Cmd_ChangeMagicShovelLane(msID, lane); }
	public void CallCmd_ChangeMedicLane(NetworkInstanceId medicID, float medicLane) { Cmd_ChangeMedicLane(medicID, medicLane); }
	public void CallCmd_ChangeSledLane(NetworkInstanceId sledID, float sledLane) { Cmd_ChangeSledLane(sledID, sledLane); }
	public void CallCmd_ChangeSoldierLane(NetworkInstanceId soldierID, float soldierLane) { Cmd_ChangeSoldierLane(soldierID, soldierLane); }
	public void CallCmd_CycleSlot(NetworkInstanceId id) { Cmd_CycleSlot(id); }
	public void CallCmd_DetonateStructure(NetworkInstanceId id) { Cmd_DetonateStructure(id); }
	public void CallCmd_EmergencyFieldPromotion(NetworkInstanceId id) { Cmd_EmergencyFieldPromotion(id); }
	public void CallCmd_FlashFreeze(NetworkInstanceId id) { Cmd_FlashFreeze(id); }
	public void CallCmd_PiercingCold() { Cmd_PiercingCold(); }
	public void CallCmd_PlaceBarrier(Vector3 position, float lane, bool instantBuild) { Cmd_PlaceBarrier(position, lane, instantBuild); }
	public void CallCmd_PlaceFort(Vector3 position, float lane, bool instantBuild, int level) { Cmd_PlaceFort(position, lane, instantBuild, level); }
	public void CallCmd_PlaceSnowman(Vector3 position, float lane, bool instantBuild) { Cmd_PlaceSnowman(position, lane, instantBuild); }
	public void CallCmd_RequestMedic() { Cmd_RequestMedic(); }
	public void CallCmd_RequestTransport() { Cmd_RequestTransport(); }
	public void CallCmd_SetDirectionBoundaryPath(string boundaryName, int path) { Cmd_SetDirectionBoundaryPath(boundaryName, path); }
	public void CallCmd_SpawnSoldier(int soldierType) { Cmd_SpawnSoldier(soldierType); }
	public void CallCmd_ToggleCatapultMovement(NetworkInstanceId catapultID) { Cmd_ToggleCatapultMovement(catapultID); }
	/// <summary>
	/// Unlike the Register wrappers below, this one and the CallRpc_ wrappers after them call their
	/// Rpc_ method directly.
	/// </summary>
	public void CallRpc_ActivateItem(int itemIndex) { Rpc_ActivateItem(itemIndex); }
	// The registrations reach the host's own client in its network update after this frame's Update, so the
	// soldiers spawned in one Update all count against the cap as it stood before them (the scripted levels
	// spawn a squad at once), and the lists grow only then.
	public void CallRpc_RegisterBarrier(NetworkInstanceId id) { SendRpcToLocalClient(() => Rpc_RegisterBarrier(id)); }
	public void CallRpc_RegisterSnowFort(NetworkInstanceId id) { SendRpcToLocalClient(() => Rpc_RegisterSnowFort(id)); }
	public void CallRpc_RegisterSnowman(NetworkInstanceId id) { SendRpcToLocalClient(() => Rpc_RegisterSnowman(id)); }
	public void CallRpc_RegisterSoldier(NetworkInstanceId id) { SendRpcToLocalClient(() => Rpc_RegisterSoldier(id)); }
	public void CallRpc_SendRequestedMagicShovel(NetworkInstanceId MSID) { Rpc_SendRequestedMagicShovel(MSID); }
	public void CallRpc_SendRequestedMedic(NetworkInstanceId medicID) { Rpc_SendRequestedMedic(medicID); }
	public void CallRpc_SendRequestedTransport(NetworkInstanceId sledID) { Rpc_SendRequestedTransport(sledID); }
	public void CallRpc_SetDirectionBoundaryPath(string boundaryName, int path) { Rpc_SetDirectionBoundaryPath(boundaryName, path); }
	public void CallRpc_SetupGUI() { Rpc_SetupGUI(); }
	public void CallRpc_ShowDetonation(Vector3 position, int explosionLevel) { Rpc_ShowDetonation(position, explosionLevel); }
	public void CallRpc_ShowHealIndicator(Vector3 position) { Rpc_ShowHealIndicator(position); }
}
