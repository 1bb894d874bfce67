/*
 * Drives one networked snow fort through its life: following the mouse while unplaced, spawning
 * its snow blocks and unit slots, waiting for the blocks to be built, then showing upgrade,
 * detonate and slot buttons to its own faction. The server spawns 18 SnowBlock objects and four
 * SnowFortSlot objects under the fort and keeps them in the blocks and slots arrays, and most
 * other methods read those arrays. FixedUpdate is the main loop: on every other physics step it
 * runs the placement, build check and block-pinning stages. Level changes go through
 * updateFortToLevel, which enables blocks by tag and moves the slots. Faction changes go through
 * setFaction, which recolours the fort and mirrors its slots. The SyncVar fields carry the shared
 * state between server and clients, and their hooks repeat that work on each peer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SnowFort : NetworkBehaviour
{
    /// <summary>
    /// Fort tier, read as 1 to 3. It sets which tagged blocks and slots are active, where slots
    /// sit, button spacing, and the upgrade and detonate costs (level * 100 credits, level * 40
    /// energy).
    /// </summary>
    [SyncVar]
    public int level;
    public Transform _transform { get { return transform; } }

    /// <summary>
    /// False while the fort still follows the mouse. While it is false, FixedUpdate repositions and
    /// tints the fort on every other step, and checkIfValidBuildPosition counts only forts where it
    /// is true.
    /// </summary>
    [SyncVar]
    public bool placed;

    /// <summary>
    /// Becomes true once every active block reports built. Its hook onBuilt runs setBuilt on
    /// receiving peers, and showFortInterface does nothing until it is true.
    /// </summary>
    [SyncVar(hook = "onBuilt")]
    public bool built;

    [SyncVar]
    public bool tmpQuickBuild;

    [SyncVar]
    public bool tmpUpdateToLevel;

    public GameObject SnowblockPrefab;
    public GameObject SnowFortSlotPrefab;

    /// <summary>
    /// Blocks owned by this fort. spawnBlocks fills it with 18 entries, spawnLocalBlocksOnly with
    /// 10, and later loops skip null entries.
    /// </summary>
    public SnowBlock[] blocks = new SnowBlock[0];

    public bool currentFocus = false;

    public GameObject btn_Detonate;
    public GameObject btn_Upgrade;

    public GameObject btn_Slot1;

    public GameObject btn_Slot2;

    public GameObject btn_Slot3;

    public GameObject btn_Slot4;

    /// <summary>
    /// Flag object, hidden while the fort is being placed and shown by setBuilt. Its Animator is
    /// looked up lazily in FixedUpdate.
    /// </summary>
    public GameObject flag;

    private Animator flagAnimator;

    /// <summary>
    /// Exactly four unit slots. Most code acts on them only when all four are non-null, because
    /// they are spawned together in spawnBlocks.
    /// </summary>
    public SnowFortSlot[] slots = new SnowFortSlot[4];

    /// <summary>
    /// Faction id, with -1 meaning none yet. Code treats 0 as one side and any other value as the
    /// opposite side, both for colours and for blockingFaction (0 gives 1, anything else gives 0).
    /// </summary>
    [SyncVar(hook = "setFaction")]
    public int faction = -1;

    /// <summary>
    /// Authoritative position. FixedUpdate copies it onto the transform every other physics step,
    /// overriding local moves except the mouse-follow that runs right after.
    /// </summary>
    [SyncVar]
    public Vector3 currentPosition;

    /// <summary>
    /// Ground lane: 1 when the ground hit below the fort is on layer Ground_Level2, otherwise 0.
    /// Blocks get it rounded to int, and forts and snowmen only conflict with others in the same
    /// lane.
    /// </summary>
    [SyncVar]
    public float currentLane;

    /// <summary>
    /// SyncVar hook for built. The hook is called with the new value instead of the field being
    /// written, so it assigns built itself before showing the flag and enabling slots.
    /// </summary>
    public void onBuilt(bool value)
    {
        built = value;
        if(built)
        {
            setBuilt();
        }
    }

	// Use this for initialization
	void Start()
    {
        // GameObject.Find only returns active scene objects, so any button that is missing or
        // inactive stays null here. hideInterface then skips all its work.
        btn_Detonate = GameObject.Find("btn_Detonate");
        btn_Upgrade = GameObject.Find("btn_Upgrade");
        btn_Slot1 = GameObject.Find("btn_Slot1");
        btn_Slot2 = GameObject.Find("btn_Slot2");
        btn_Slot3 = GameObject.Find("btn_Slot3");
        btn_Slot4 = GameObject.Find("btn_Slot4");
        // Applies the synced level once at startup so blocks, slots and the interface match level
        // on a newly joined peer.
        updateFortToLevel();
    }

    /// <summary>
    /// Scheduled by spawnBlocks one second after the blocks spawn. It swaps each block's Y-freeze
    /// for a rotation freeze, so blocks may settle vertically, then lifts the child named Blocks to
    /// local y 0.5.
    /// </summary>
    public void RepositionBlockHolder()
    {
        Transform[] list = getChildren(gameObject.transform);
        foreach (SnowBlock block in blocks)
        {
            // Assigning constraints replaces the earlier FreezePositionY rather than adding to it,
            // so after this only rotation stays locked.
            block.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        }
        foreach (Transform child in list)
        {
            if (child.name == "Blocks")
            {
                child.localPosition = new Vector3(child.localPosition.x, 0.5f, child.localPosition.z);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the fort's 10 base blocks as plain local objects, without network spawning or
    /// tagging, under the child named Blocks. It runs only when blocks[0] is empty, so repeated
    /// calls do nothing once blocks exist.
    /// </summary>
    public void spawnLocalBlocksOnly()
    {
        if (blocks[0] == null)
        {
            Debug.Log("spawnBlocks");
            // Stays null if no child is named Blocks. In that case the blocks are parented to the
            // scene root, and their local positions become world positions.
            Transform blockHolder = null;
            Transform[] children = getChildren(gameObject.transform);
            foreach (Transform child in children)
            {
                if (child.name == "Blocks")
                {
                    blockHolder = child;
                    break;
                }
            }
            // 4 * 5 - 10 = 10 entries, one for each of the ten base blocks placed below.
            blocks = new SnowBlock[4 * 5 - 10];
            GameObject block = Instantiate(SnowblockPrefab);
            blocks[0] = block.GetComponent<SnowBlock>();
            blocks[0].transform.parent = blockHolder;
            blocks[0].transform.localPosition = new Vector3(0f, 0.25f, -1.17f);
            blocks[0].active = true;
            blocks[0].faction = faction;
            blocks[0].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block2 = Instantiate(SnowblockPrefab);
            blocks[1] = block2.GetComponent<SnowBlock>();
            blocks[1].transform.parent = blockHolder;
            blocks[1].transform.localPosition = new Vector3(0f, 0.77f, -1f);
            blocks[1].active = true;
            blocks[1].faction = faction;
            blocks[1].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block3 = Instantiate(SnowblockPrefab);
            blocks[2] = block3.GetComponent<SnowBlock>();
            blocks[2].transform.parent = blockHolder;
            blocks[2].transform.localPosition = new Vector3(-0.9f, 0.25f, -1.07f);
            blocks[2].active = true;
            blocks[2].faction = faction;
            blocks[2].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block4 = Instantiate(SnowblockPrefab);
            blocks[3] = block4.GetComponent<SnowBlock>();
            blocks[3].transform.parent = blockHolder;
            blocks[3].transform.localPosition = new Vector3(-0.776f, 0.77f, -0.9f);
            blocks[3].active = true;
            blocks[3].faction = faction;
            blocks[3].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block5 = Instantiate(SnowblockPrefab);
            blocks[4] = block5.GetComponent<SnowBlock>();
            blocks[4].transform.parent = blockHolder;
            blocks[4].transform.localPosition = new Vector3(0.9f, 0.25f, -1.07f);
            blocks[4].active = true;
            blocks[4].faction = faction;
            blocks[4].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block6 = Instantiate(SnowblockPrefab);
            blocks[5] = block6.GetComponent<SnowBlock>();
            blocks[5].transform.parent = blockHolder;
            blocks[5].transform.localPosition = new Vector3(0.776f, 0.77f, -0.9f);
            blocks[5].active = true;
            blocks[5].faction = faction;
            blocks[5].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block7 = Instantiate(SnowblockPrefab);
            blocks[6] = block7.GetComponent<SnowBlock>();
            blocks[6].transform.parent = blockHolder;
            blocks[6].transform.localPosition = new Vector3(-1.75f, 0.25f, -0.97f);
            blocks[6].active = true;
            blocks[6].faction = faction;
            blocks[6].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block8 = Instantiate(SnowblockPrefab);
            blocks[7] = block8.GetComponent<SnowBlock>();
            blocks[7].transform.parent = blockHolder;
            blocks[7].transform.localPosition = new Vector3(-1.56f, 0.77f, -0.8f);
            blocks[7].active = true;
            blocks[7].faction = faction;
            blocks[7].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block9 = Instantiate(SnowblockPrefab);
            blocks[8] = block9.GetComponent<SnowBlock>();
            blocks[8].transform.parent = blockHolder;
            blocks[8].transform.localPosition = new Vector3(1.75f, 0.25f, -0.97f);
            blocks[8].active = true;
            blocks[8].faction = faction;
            blocks[8].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block10 = Instantiate(SnowblockPrefab);
            blocks[9] = block10.GetComponent<SnowBlock>();
            blocks[9].transform.parent = blockHolder;
            blocks[9].transform.localPosition = new Vector3(1.56f, 0.77f, -0.8f);
            blocks[9].active = true;
            blocks[9].faction = faction;
            blocks[9].currentLane = Mathf.RoundToInt(currentLane);
            // New blocks start at zero health and are locked vertically until something else
            // raises health or changes the constraints.
            foreach (SnowBlock snowBlock in blocks)
            {
                snowBlock.health = 0f;
                snowBlock.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
            }
        }
    }

    /// <summary>
    /// Server-only spawn of the full fort. It creates 18 networked blocks (10 active base blocks, 4
    /// inactive blocks tagged FortLevel2, 4 inactive blocks tagged FortLevel3) and 4 slots, each
    /// attached to this fort through Rpc_Setup with this netId. The blocks[0] check makes repeat
    /// calls from FixedUpdate do nothing.
    /// </summary>
    public void spawnBlocks()
    {
        if (isServer && blocks[0] == null)
        {
            GameObject block = Instantiate(SnowblockPrefab);
            // Spawned before Rpc_Setup is sent, so the block exists on clients when the RPC that
            // names its parent, name, local position and index arrives.
            NetworkServer.Spawn(block);
            blocks[0] = block.GetComponent<SnowBlock>();
            blocks[0].Rpc_Setup(netId, "BlockCBB", new Vector3(0f, 0.25f, -1.17f), 0, 1.1f);
            blocks[0].active = true;
            blocks[0].faction = faction;
            blocks[0].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block2 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block2);
            blocks[1] = block2.GetComponent<SnowBlock>();
            blocks[1].Rpc_Setup(netId, "BlockCBT", new Vector3(0f, 0.77f, -1f), 1, 1.1f);
            blocks[1].active = true;
            blocks[1].faction = faction;
            blocks[1].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block3 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block3);
            blocks[2] = block3.GetComponent<SnowBlock>();
            blocks[2].Rpc_Setup(netId, "BlockLB1", new Vector3(-0.9f, 0.25f, -1.07f), 2, 1.1f);
            blocks[2].active = true;
            blocks[2].faction = faction;
            blocks[2].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block4 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block4);
            blocks[3] = block4.GetComponent<SnowBlock>();
            blocks[3].Rpc_Setup(netId, "BlockLT1", new Vector3(-0.776f, 0.77f, -0.9f), 3, 1.1f);
            blocks[3].active = true;
            blocks[3].faction = faction;
            blocks[3].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block5 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block5);
            blocks[4] = block5.GetComponent<SnowBlock>();
            blocks[4].Rpc_Setup(netId, "BlockRB1", new Vector3(0.9f, 0.25f, -1.07f), 4, 1.1f);
            blocks[4].active = true;
            blocks[4].faction = faction;
            blocks[4].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block6 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block6);
            blocks[5] = block6.GetComponent<SnowBlock>();
            blocks[5].Rpc_Setup(netId, "BlockRT1", new Vector3(0.776f, 0.77f, -0.9f), 5, 1.1f);
            blocks[5].active = true;
            blocks[5].faction = faction;
            blocks[5].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block7 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block7);
            blocks[6] = block7.GetComponent<SnowBlock>();
            blocks[6].Rpc_Setup(netId, "BlockLB2", new Vector3(-1.75f, 0.25f, -0.97f), 6, 1.1f);
            blocks[6].active = true;
            blocks[6].faction = faction;
            // From this block onward blockingFaction is set to the opposite side. For example
            // faction 0 gives 1, and faction 1 or -1 gives 0. The first six blocks leave
            // blockingFaction at its prefab value, which setFaction respects when that value is
            // -1.
            blocks[6].blockingFaction = faction == 0 ? 1 : 0;
            blocks[6].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block8 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block8);
            blocks[7] = block8.GetComponent<SnowBlock>();
            blocks[7].Rpc_Setup(netId, "BlockLT2", new Vector3(-1.56f, 0.77f, -0.8f), 7, 1.1f);
            blocks[7].active = true;
            blocks[7].faction = faction;
            blocks[7].blockingFaction = faction == 0 ? 1 : 0;
            blocks[7].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block9 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block9);
            blocks[8] = block9.GetComponent<SnowBlock>();
            blocks[8].Rpc_Setup(netId, "BlockRB2", new Vector3(1.75f, 0.25f, -0.97f), 8, 1.1f);
            blocks[8].active = true;
            blocks[8].faction = faction;
            blocks[8].blockingFaction = faction == 0 ? 1 : 0;
            blocks[8].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block10 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block10);
            blocks[9] = block10.GetComponent<SnowBlock>();
            blocks[9].Rpc_Setup(netId, "BlockRT2", new Vector3(1.56f, 0.77f, -0.8f), 9, 1.1f);
            blocks[9].active = true;
            blocks[9].faction = faction;
            blocks[9].blockingFaction = faction == 0 ? 1 : 0;
            blocks[9].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block11 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block11);
            blocks[10] = block11.GetComponent<SnowBlock>();
            blocks[10].Rpc_Setup(netId, "BlockLB3", new Vector3(-2.6f, 0.25f, -0.9f), 10, 1.1f);
            // Higher-tier blocks start inactive. updateFortToLevel finds them by the tag set just
            // below and turns them on at level 2 or 3.
            blocks[10].active = false;
            blocks[10].faction = faction;
            blocks[10].blockingFaction = faction == 0 ? 1 : 0;
            blocks[10].gameObject.tag = "FortLevel2";
            blocks[10].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block12 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block12);
            blocks[11] = block12.GetComponent<SnowBlock>();
            blocks[11].Rpc_Setup(netId, "BlockLT3", new Vector3(-2.34f, 0.77f, -0.6f), 11, 1.1f);
            blocks[11].active = false;
            blocks[11].faction = faction;
            blocks[11].blockingFaction = faction == 0 ? 1 : 0;
            blocks[11].gameObject.tag = "FortLevel2";
            blocks[11].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block13 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block13);
            blocks[12] = block13.GetComponent<SnowBlock>();
            blocks[12].Rpc_Setup(netId, "BlockRB3", new Vector3(2.6f, 0.25f, -0.77f), 12, 1.1f);
            blocks[12].active = false;
            blocks[12].faction = faction;
            blocks[12].blockingFaction = faction == 0 ? 1 : 0;
            blocks[12].gameObject.tag = "FortLevel2";
            blocks[12].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block14 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block14);
            blocks[13] = block14.GetComponent<SnowBlock>();
            blocks[13].Rpc_Setup(netId, "BlockRT3", new Vector3(2.34f, 0.77f, -0.6f), 13, 1.1f);
            blocks[13].active = false;
            blocks[13].faction = faction;
            blocks[13].blockingFaction = faction == 0 ? 1 : 0;
            blocks[13].gameObject.tag = "FortLevel2";
            blocks[13].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block15 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block15);
            blocks[14] = block15.GetComponent<SnowBlock>();
            blocks[14].Rpc_Setup(netId, "BlockLB4", new Vector3(-3.38f, 0.25f, -0.57f), 14, 1.1f);
            blocks[14].active = false;
            blocks[14].faction = faction;
            blocks[14].blockingFaction = faction == 0 ? 1 : 0;
            blocks[14].gameObject.tag = "FortLevel3";
            blocks[14].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block16 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block16);
            blocks[15] = block16.GetComponent<SnowBlock>();
            blocks[15].Rpc_Setup(netId, "BlockLT4", new Vector3(-3.13f, 0.77f, -0.4f), 15, 1.1f);
            blocks[15].active = false;
            blocks[15].faction = faction;
            blocks[15].blockingFaction = faction == 0 ? 1 : 0;
            blocks[15].gameObject.tag = "FortLevel3";
            blocks[15].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block17 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block17);
            blocks[16] = block17.GetComponent<SnowBlock>();
            blocks[16].Rpc_Setup(netId, "BlockRB4", new Vector3(3.38f, 0.25f, -0.57f), 16, 1.1f);
            blocks[16].active = false;
            blocks[16].faction = faction;
            blocks[16].blockingFaction = faction == 0 ? 1 : 0;
            blocks[16].gameObject.tag = "FortLevel3";
            blocks[16].currentLane = Mathf.RoundToInt(currentLane);
            GameObject block18 = Instantiate(SnowblockPrefab);
            NetworkServer.Spawn(block18);
            blocks[17] = block18.GetComponent<SnowBlock>();
            blocks[17].Rpc_Setup(netId, "BlockRT4", new Vector3(3.13f, 0.77f, -0.4f), 17, 1.1f);
            blocks[17].active = false;
            blocks[17].faction = faction;
            blocks[17].blockingFaction = faction == 0 ? 1 : 0;
            blocks[17].gameObject.tag = "FortLevel3";
            blocks[17].currentLane = Mathf.RoundToInt(currentLane);
            // Every block starts at zero health, locked vertically. RepositionBlockHolder loosens
            // the lock one second later.
            foreach (SnowBlock snowBlock in blocks)
            {
                snowBlock.health = 0f;
                snowBlock.GetComponentInChildren<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
            }
            Invoke("RepositionBlockHolder", 1f);
            // A new array each time, so slot references from any earlier call are dropped. The
            // index passed last to each Rpc_Setup matches the array position.
            slots = new SnowFortSlot[4];
            GameObject SFSlot1 = Instantiate(SnowFortSlotPrefab);
            NetworkServer.Spawn(SFSlot1);
            slots[0] = SFSlot1.GetComponent<SnowFortSlot>();
            slots[0].Rpc_Setup(netId, "Slot1", new Vector3(-0.8f, -0.87f, -10f), false, faction, 0); //Left
            GameObject SFSlot2 = Instantiate(SnowFortSlotPrefab);
            NetworkServer.Spawn(SFSlot2);
            slots[1] = SFSlot2.GetComponent<SnowFortSlot>();
            slots[1].Rpc_Setup(netId, "Slot2", new Vector3(0.8f, -0.87f, -10f), false, faction, 1); //Right
            GameObject SFSlot3 = Instantiate(SnowFortSlotPrefab);
            NetworkServer.Spawn(SFSlot3);
            slots[2] = SFSlot3.GetComponent<SnowFortSlot>();
            slots[2].Rpc_Setup(netId, "Slot3", new Vector3(-2.5f, -0.87f, -10f), false, faction, 2);
            GameObject SFSlot4 = Instantiate(SnowFortSlotPrefab);
            NetworkServer.Spawn(SFSlot4);
            slots[3] = SFSlot4.GetComponent<SnowFortSlot>();
            slots[3].Rpc_Setup(netId, "Slot4", new Vector3(2.5f, -0.87f, -10f), false, faction, 3);
        }
    }

    /// <summary>
    /// Main loop, run on every second physics step because only even frame counts pass. It runs
    /// three stages in order: mouse-driven placement while unplaced, the build check while placed
    /// but not built, and pinning blocks and slots to their layout while the level loaded early.
    /// </summary>
    void FixedUpdate()
    {
        if (Time.frameCount % 2 == 0)
        {
            // Resets to the synced position first. In the unplaced branch setPosition then moves
            // the fort again, and the validity check below uses that new position.
            transform.position = currentPosition;
            // The first pass only fetches the Animator. The faction parameter is written on later
            // passes and by setBuilt.
            if(flagAnimator == null)
            {
                flagAnimator = flag.GetComponentInChildren<Animator>();
            }
            else
            {
                flagAnimator.SetInteger("faction", faction);
            }
            if (isServer && blocks[0] == null)
            {
                spawnBlocks();
            }
            if (!placed)
            {
                flag.SetActive(false);
                Vector2 mousePos = Input.mousePosition;
                // Reapplies the current faction on every pass while unplaced, so blocks and slots
                // spawned after the last faction change get coloured too.
                setFaction(faction);
                setPosition(mousePos);
                if (!checkIfValidBuildPosition())
                {
                    foreach (SnowBlock block in blocks)
                    {
                        if (block != null)
                        {
                            // Half-transparent grey marks an invalid spot. The yellow tint in the
                            // else branch marks a valid one.
                            block.blockPlaceholder.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        }
                    }
                }
                else
                {
                    foreach (SnowBlock block in blocks)
                    {
                        if (block != null)
                        {
                            block.blockPlaceholder.GetComponent<SpriteRenderer>().color = new Color32(255, 210, 26, 220);
                        }
                    }
                }
            }
            else if (!built)
            {
                // Starts true and is cleared by any block that is active but not yet built.
                // Inactive and null blocks never block completion, so only the current tier's
                // blocks count.
                bool allBuilt = true;
                // Slots stay disabled until the build finishes. setBuilt turns them back on
                // according to level.
                if (slots[0] != null)
                    slots[0].GetComponent<SnowFortSlot>().active = false;
                if (slots[1] != null)
                    slots[1].GetComponent<SnowFortSlot>().active = false;
                if (slots[2] != null)
                    slots[2].GetComponent<SnowFortSlot>().active = false;
                if (slots[3] != null)
                    slots[3].GetComponent<SnowFortSlot>().active = false;
                foreach (SnowBlock block in blocks)
                {
                    if (block != null)
                    {
                        if (block.active && !block.built)
                        {
                            allBuilt = false;
                        }
                    }
                }
                if (allBuilt)
                {
                    setBuilt();
                }
                // Written after setBuilt so the flag and slots are set up on this peer before
                // built becomes true. The hook then does the same on receiving peers.
                built = allBuilt;
            }
            // Time.time minus timeSinceLevelLoad is the moment the current scene was loaded, so
            // this pinning runs only when that load happened less than 10 seconds after startup.
            // For example, a load at 4 s gives 4 < 10, so blocks and slots are forced back to
            // their layout on each pass.
            if (Time.time - Time.timeSinceLevelLoad < 10f)
            {
                blocks[0].transform.localPosition = new Vector3(0f, 0.25f, -1.17f);
                blocks[1].transform.localPosition = new Vector3(0f, 0.77f, -1f);
                blocks[2].transform.localPosition = new Vector3(-0.9f, 0.25f, -1.07f);
                blocks[3].transform.localPosition = new Vector3(-0.776f, 0.77f, -0.9f);
                blocks[4].transform.localPosition = new Vector3(0.9f, 0.25f, -1.07f);
                blocks[5].transform.localPosition = new Vector3(0.776f, 0.77f, -0.9f);
                blocks[6].transform.localPosition = new Vector3(-1.75f, 0.25f, -0.97f);
                blocks[7].transform.localPosition = new Vector3(-1.56f, 0.77f, -0.8f);
                blocks[8].transform.localPosition = new Vector3(1.75f, 0.25f, -0.97f);
                blocks[9].transform.localPosition = new Vector3(1.56f, 0.77f, -0.8f);
                // The length checks let a 10-entry array from spawnLocalBlocksOnly pass through.
                // Only 18-entry arrays from spawnBlocks reach the tier 2 and tier 3 positions.
                if (blocks.Length > 10)
                {
                    blocks[10].transform.localPosition = new Vector3(-2.6f, 0.25f, -0.9f);
                    blocks[11].transform.localPosition = new Vector3(-2.34f, 0.77f, -0.6f);
                    if (blocks.Length > 12)
                    {
                        blocks[12].transform.localPosition = new Vector3(2.6f, 0.25f, -0.77f);
                        blocks[13].transform.localPosition = new Vector3(2.34f, 0.77f, -0.6f);
                        blocks[14].transform.localPosition = new Vector3(-3.38f, 0.25f, -0.57f);
                        blocks[15].transform.localPosition = new Vector3(-3.13f, 0.77f, -0.4f);
                        blocks[16].transform.localPosition = new Vector3(3.38f, 0.25f, -0.57f);
                        blocks[17].transform.localPosition = new Vector3(3.13f, 0.77f, -0.4f);
                    }
                }
                if (slots[0] != null)
                {
                    slots[0].transform.localPosition = new Vector3(-0.8f, -0.87f, -10f);
                    slots[1].transform.localPosition = new Vector3(0.8f, -0.87f, -10f);
                    slots[2].transform.localPosition = new Vector3(-2.5f, -0.87f, -10f);
                    slots[3].transform.localPosition = new Vector3(2.5f, -0.87f, -10f);
                }
            }
        }
    }

    /// <summary>
    /// Shows the finished fort. It reveals the flag and draws it on the sorting layer for the
    /// fort's lane, then enables the slots the current level allows: slots 0 and 1 from level 1,
    /// slot 2 from level 2, slot 3 from level 3.
    /// </summary>
    void setBuilt()
    {
        flag.SetActive(true);
        if (flagAnimator != null)
        {
            flagAnimator.SetInteger("faction", faction);
        }
        // Lane 0 draws on Midforeground and lane 1 on Midbackground. The flag and each of its
        // child sprites get the same layer so they stay together.
        if (currentLane == 0)
        {
            flag.GetComponent<SpriteRenderer>().sortingLayerName = "Midforeground";
        }
        else
        {
            flag.GetComponent<SpriteRenderer>().sortingLayerName = "Midbackground";
        }
        SpriteRenderer[] list = flag.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sprite in list)
        {
            if (currentLane == 0)
            {
                sprite.sortingLayerName = "Midforeground";
            }
            else
            {
                sprite.sortingLayerName = "Midbackground";
            }
        }
        if (level >= 1)
        {
            if (slots[0] != null && slots[1] != null)
            {
                slots[0].GetComponent<SnowFortSlot>().active = true;
                slots[1].GetComponent<SnowFortSlot>().active = true;
            }
        }
        if (level >= 2)
        {
            if (slots[2] != null)
            {
                slots[2].GetComponent<SnowFortSlot>().active = true;
            }
        }
        if (level >= 3)
        {
            if (slots[3] != null)
            {
                slots[3].GetComponent<SnowFortSlot>().active = true;
            }
        }
    }

    [ClientRpc]
    public void Rpc_SetPosition(Vector3 pos)
    {
        setPosition(pos);
    }

    [ClientRpc]
    public void Rpc_UpdateFortToLevel(int level)
    {
        this.level = level;
        updateFortToLevel();
    }

    /// <summary>
    /// Places the fort on the ground under a screen position. It converts the position to world
    /// space, casts 50 units straight down, and sets currentLane from the ground it hits.
    /// </summary>
    public void setPosition(Vector3 pos)
    {
        Vector2 worldPos = Camera.main.ScreenToWorldPoint(pos);
        RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(worldPos.x,worldPos.y), Vector2.down, 50f);
        foreach(RaycastHit2D tempHit in hit)
        {
            // A NoConstructionZone hit moves the fort onto that zone but does not end the loop. A
            // later Ground hit still overrides the position, and the zone is reported as invalid
            // by checkIfValidBuildPosition.
            if(tempHit.transform.tag == "NoConstructionZone")
            {
                transform.position = new Vector3(tempHit.point.x, tempHit.point.y + 0.1f, -10f);
            }
            if(tempHit.transform.tag == "Ground")
            {
                if(tempHit.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2"))
                {
                    currentLane = 1;
                }
                else
                {
                    currentLane = 0;
                }
                transform.position = new Vector3(tempHit.point.x, tempHit.point.y + 0.1f, -10f);
                // Only the first Ground hit counts. Any hits after it are ignored.
                break;
            }
        }
    }

    /// <summary>
    /// World-space version of setPosition for AI placement. The lane argument picks the starting
    /// height instead of a screen point, and the ray is 100 units long.
    /// </summary>
    public void setPositionAI(Vector3 pos, int lane)
    {
        Vector2 checkPos = new Vector2(pos.x, pos.y);
        if (lane == 1)
        {
            // For lane 1 the ray starts at y = 50, so it begins above both ground levels and hits
            // from the top.
            checkPos.y = 50f;
        }
        RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(checkPos.x, checkPos.y), Vector2.down, 100f);
        foreach (RaycastHit2D tempHit in hit)
        {
            if (tempHit.transform.tag == "NoConstructionZone")
            {
                transform.position = new Vector3(tempHit.point.x, tempHit.point.y + 0.1f, -10f);
            }
            if (tempHit.transform.tag == "Ground")
            {
                if (tempHit.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2"))
                {
                    currentLane = 1;
                }
                else
                {
                    currentLane = 0;
                }
                float offset = 0.1f;
                // Ground below y = 0 gets the fort set 0.1 below the hit point instead of 0.1
                // above. For example, a hit at y = -2 gives y = -2.1.
                if(tempHit.point.y < 0)
                {
                    offset = -0.1f;
                }
                transform.position = new Vector3(tempHit.point.x, tempHit.point.y + offset, -10f);
                break;
            }
        }
    }

    /// <summary>
    /// Hover handler. It reads the local player's Spawner to set whether the upgrade and detonate
    /// buttons can be pressed, and for a fort of that player's own faction it points the four slot
    /// buttons at this fort's slots and shows the interface.
    /// </summary>
    public void OnMouseOver()
    {
        // Stays 0 if no local player Spawner is found, so in that case the interface only appears
        // on faction 0 forts.
        int faction = 0;
        foreach (Spawner spawner in FindObjectsOfType(typeof(Spawner)) as Spawner[])
        {
            if (spawner.isLocalPlayer)
            {
                faction = spawner.faction;
                // At level 2, for example, upgrade needs at least 200 credits and detonate needs
                // at least 80 energy.
                btn_Upgrade.GetComponent<Button>().interactable = spawner.credits >= level * 100;
                btn_Detonate.GetComponent<Button>().interactable = spawner.currentEnergy >= level * 40;
            }
        }
        if(faction == this.faction)
        {
            if (slots[0] != null)
                btn_Slot1.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[0].gameObject.GetComponent<SnowFortSlot>();
            if (slots[1] != null)
                btn_Slot2.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[1].gameObject.GetComponent<SnowFortSlot>();
            if (slots[2] != null)
                btn_Slot3.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[2].gameObject.GetComponent<SnowFortSlot>();
            if (slots[3] != null)
                btn_Slot4.gameObject.GetComponent<SnowFortSlotButton>().currentSlot = slots[3].gameObject.GetComponent<SnowFortSlot>();
            showFortInterface();

            if (Input.GetMouseButton(0))
            {
                Debug.Log("Snowfort Mousedown");
            }
        }
    }

    public void OnMouseExit()
    {
        hideInterface();
    }

    /// <summary>
    /// Moves the shared buttons next to this fort. It needs built and all four slots. Buttons sit 3
    /// units to each side at level 1 and 4 units at levels 2 and 3, and slot buttons appear only
    /// for the slots the level allows.
    /// </summary>
    public void showFortInterface()
    {
        if (built)
        {
            if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
            {
                float buttonOffset = 3f;
                if (level == 2)
                {
                    buttonOffset = 4f;
                }
                if (level == 3)
                {
                    buttonOffset = 4f;
                }
                btn_Upgrade.GetComponent<UpgradeButton>().currentFortNetID = netId;
                if (level == 3)
                {
                    // At level 3 the upgrade button is pushed 7000 units to the side instead of
                    // being placed beside the fort.
                    btn_Upgrade.transform.position = new Vector3(transform.position.x + 7000f, transform.position.y + 1.5f, -10f);
                }
                else
                {
                    btn_Upgrade.transform.position = new Vector3(transform.position.x + buttonOffset, transform.position.y + 1.5f, -10f);
                }
                // A fort that is the first entry in any spawner's spawnedSnowForts list cannot be
                // detonated. In that case the detonate button is neither wired to this fort nor
                // moved, so it stays where it was.
                bool canDetonate = true;
                foreach (Spawner spawner in FindObjectsOfType(typeof(Spawner)) as Spawner[])
                {
                    if (spawner.spawnedSnowForts.Count > 0 && spawner.spawnedSnowForts[0] == this)
                    {
                        canDetonate = false;
                    }
                }
                if (canDetonate)
                {
                    btn_Detonate.GetComponent<DetonateButton>().currentNetID = netId;
                    btn_Detonate.transform.position = new Vector3(transform.position.x - buttonOffset, transform.position.y + 2f, -10f);
                }
                btn_Slot1.transform.position = new Vector3(slots[0].gameObject.transform.position.x, slots[0].gameObject.transform.position.y, -10f);
                btn_Slot2.transform.position = new Vector3(slots[1].gameObject.transform.position.x, slots[0].gameObject.transform.position.y, -10f);
                if (level >= 2)
                    btn_Slot3.transform.position = new Vector3(slots[2].gameObject.transform.position.x, slots[0].gameObject.transform.position.y, -10f);
                if (level >= 3)
                    btn_Slot4.transform.position = new Vector3(slots[3].gameObject.transform.position.x, slots[0].gameObject.transform.position.y, -10f);
            }
        }
    }

    [ClientRpc]
    public void Rpc_HideInterface()
    {
        hideInterface();
    }

    /// <summary>
    /// Hides the shared buttons by pushing them to z = -1000 above the fort instead of disabling
    /// them, so their references and Button components stay intact.
    /// </summary>
    public void hideInterface()
    {
        if (btn_Upgrade != null && btn_Slot1 != null && btn_Slot2 != null && btn_Slot3 != null && btn_Slot4 != null)
        {
            btn_Upgrade.transform.position = new Vector3(transform.position.x, transform.position.y + 1.5f, -1000f);
            btn_Detonate.transform.position = new Vector3(transform.position.x, transform.position.y + 1.5f, -1000f);
            btn_Slot1.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000f);
            btn_Slot2.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000f);
            btn_Slot3.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000f);
            btn_Slot4.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, -1000f);
        }
    }

    /// <summary>
    /// Marks every active descendant SnowBlock as built and refreshes its colours, then sets built.
    /// Inactive higher-tier blocks are left unbuilt.
    /// </summary>
    public void quickBuild()
    {
        Transform[] list = getChildren(gameObject.transform);
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].GetComponent<SnowBlock>() != null)
            {
                SnowBlock block = list[i].GetComponent<SnowBlock>();
                if (block.active)
                {
                    block.built = true;
                    block.updateFactionColors();
                }
            }
        }
        built = true;
    }

    /// <summary>
    /// Rebuilds the fort for its current level. It clears built so FixedUpdate re-runs the build
    /// check, then on the server enables the blocks and slots for that level, and on every peer
    /// moves the slots to the level's layout and hides the interface.
    /// </summary>
    public void updateFortToLevel()
    {
        built = false;
        if (isServer)
        {
            Transform[] list = getChildren(gameObject.transform);
            if (level == 1)
            {
                if (isServer)
                {
                    // GetComponentsInChildren includes inactive children by default only when
                    // asked, so this collects SnowBlocks on active child objects. The block's own
                    // active field is separate from GameObject activity.
                    SnowBlock[] listOfBlocks = gameObject.GetComponentsInChildren<SnowBlock>();
                    foreach (SnowBlock block in listOfBlocks)
                    {
                        if (block.gameObject.tag == "FortLevel1")
                        {
                            block.active = true;
                            block.built = false;
                        }
                        // Not an else-if of the FortLevel1 check, but the tags are exclusive, so
                        // each block matches at most one branch.
                        if (block.gameObject.tag == "FortLevel2")
                        {
                            block.active = false;
                            block.built = false;
                        }
                        else if (block.gameObject.tag == "FortLevel3")
                        {
                            block.active = false;
                            block.built = false;
                        }
                        // Every block, whatever its tag, gets the opposite side as
                        // blockingFaction. Here that includes the base blocks that spawnBlocks
                        // left unset.
                        block.blockingFaction = faction == 0 ? 1 : 0;
                        block.faction = faction;
                    }

                    if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
                    {
                        slots[0].GetComponent<SnowFortSlot>().active = true;
                        slots[1].GetComponent<SnowFortSlot>().active = true;
                        slots[2].GetComponent<SnowFortSlot>().active = false;
                        slots[3].GetComponent<SnowFortSlot>().active = false;
                    }
                }
            }
            if (level == 2)
            {
                if (isServer)
                {
                    // At level 2 only tier 2 and tier 3 blocks are reset. Base blocks keep their
                    // active and built state, so only the new ring has to be built.
                    SnowBlock[] listOfBlocks = gameObject.GetComponentsInChildren<SnowBlock>();
                    foreach (SnowBlock block in listOfBlocks)
                    {
                        if (block.gameObject.tag == "FortLevel2")
                        {
                            block.active = true;
                            block.built = false;
                        }
                        else if (block.gameObject.tag == "FortLevel3")
                        {
                            block.active = false;
                            block.built = false;
                        }
                        block.blockingFaction = faction == 0 ? 1 : 0;
                        block.faction = faction;
                    }

                    if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
                    {
                        slots[0].GetComponent<SnowFortSlot>().active = true;
                        slots[1].GetComponent<SnowFortSlot>().active = true;
                        slots[2].GetComponent<SnowFortSlot>().active = true;
                        slots[3].GetComponent<SnowFortSlot>().active = false;
                    }
                }
            }
            if (level == 3)
            {
                if (isServer)
                {
                    // At level 3 only tier 3 blocks are reactivated. Lower tiers keep their
                    // current state.
                    SnowBlock[] listOfBlocks = gameObject.GetComponentsInChildren<SnowBlock>();
                    foreach (SnowBlock block in listOfBlocks)
                    {
                        if (block.gameObject.tag == "FortLevel3")
                        {
                            block.active = true;
                            block.built = false;
                        }
                        block.blockingFaction = faction == 0 ? 1 : 0;
                        block.faction = faction;
                    }
                    if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
                    {
                        slots[0].GetComponent<SnowFortSlot>().active = true;
                        slots[1].GetComponent<SnowFortSlot>().active = true;
                        slots[2].GetComponent<SnowFortSlot>().active = true;
                        slots[3].GetComponent<SnowFortSlot>().active = true;
                    }
                }
            }
        }
        // Slot positions are in world space relative to the fort and 0.9 below it. Level 1 uses x
        // offsets of -0.8 and +0.8; level 2 uses -1.75, 0 and +1.75; level 3 uses -2.5, -0.8, +0.8
        // and +2.5.
        if (level == 1)
        {
            if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
            {
                slots[0].transform.position = new Vector3(transform.position.x - 0.8f, transform.position.y - 0.9f, -10f);
                slots[1].transform.position = new Vector3(transform.position.x + 0.8f, transform.position.y - 0.9f, -10f);
            }
        }
        else if (level == 2)
        {
            if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
            {
                slots[0].transform.position = new Vector3(transform.position.x - 1.75f, transform.position.y - 0.9f, -10f);
                slots[1].transform.position = new Vector3(transform.position.x, transform.position.y - 0.9f, -10f);
                slots[2].transform.position = new Vector3(transform.position.x + 1.75f, transform.position.y - 0.9f, -10f);
            }
        }
        else if (level == 3)
        {
            if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
            {
                slots[0].transform.position = new Vector3(transform.position.x - 2.5f, transform.position.y - 0.9f, -10f);
                slots[1].transform.position = new Vector3(transform.position.x - 0.8f, transform.position.y - 0.9f, -10f);
                slots[2].transform.position = new Vector3(transform.position.x + 0.8f, transform.position.y - 0.9f, -10f);
                slots[3].transform.position = new Vector3(transform.position.x + 2.5f, transform.position.y - 0.9f, -10f);
            }
        }
        hideInterface();
    }

    /// <summary>
    /// Hook for faction and also called directly. It stores the faction, updates faction data on
    /// descendant blocks (server only), colours faction sprites and the flag, and updates the
    /// slots. A real change to a different faction also closes every slot.
    /// </summary>
    public void setFaction(int faction)
    {
        bool factionChanged = false;
        if (this.faction != faction)
        {
            factionChanged = true;
        }
        this.faction = faction;
        Transform[] list = getChildren(gameObject.transform);
        for (int i = 0; i < list.Length; i++)
        {
            if (isServer && list[i].GetComponent<SnowBlock>() != null)
            {
                SnowBlock block = list[i].GetComponent<SnowBlock>();
                block.faction = faction;
                // Blocks with blockingFaction -1 keep it. Others are flipped to the side opposite
                // the new faction.
                if (block.blockingFaction != -1)
                {
                    if (faction == 0)
                    {
                        block.blockingFaction = 1;
                    }
                    else
                    {
                        block.blockingFaction = 0;
                    }
                }
                block.updateFactionColors();
            }
            // Only descendants tagged FactionColour on the UI layer, or named Flag, are
            // recoloured: red for faction 0 and pale blue for any other.
            if ((list[i].gameObject.tag == "FactionColour" && list[i].gameObject.layer == LayerMask.NameToLayer("UI")) || list[i].name == "Flag")
            {
                SpriteRenderer tempSR = list[i].gameObject.GetComponent<SpriteRenderer>();
                if (tempSR != null)
                {
                    if (this.faction == 0)
                    {
                        tempSR.color = new Color(1f, 0.1f, 0.1f, 1f);
                    }
                    else
                    {
                        tempSR.color = new Color(0.6f, 0.6f, 1f, 1f);
                    }
                    if (list[i].name == "Flag")
                    {
                        // Forces the flag fully opaque whatever the faction colour's alpha.
                        Color tempColor = tempSR.color;
                        tempColor.a = 1f;
                        tempSR.color = tempColor;
                    }
                }
            }
        }
        foreach (SnowFortSlot slot in slots)
        {
            if (slot != null)
            {
                slot.faction = this.faction;
                if (factionChanged)
                {
                    slot.closed = true;
                }
                // Faction 0 keeps a positive x scale and any other faction gets a negative one.
                // Mathf.Abs makes repeated calls give the same result instead of flipping back and
                // forth.
                if (this.faction == 0)
                {
                    slot.gameObject.transform.localScale = new Vector3(Mathf.Abs(slot.gameObject.transform.localScale.x), slot.gameObject.transform.localScale.y, slot.gameObject.transform.localScale.z);
                }
                else
                {
                    slot.gameObject.transform.localScale = new Vector3(-Mathf.Abs(slot.gameObject.transform.localScale.x), slot.gameObject.transform.localScale.y, slot.gameObject.transform.localScale.z);
                }
            }
        }
    }

    /// <summary>
    /// Only the server may destroy the networked fort. NetworkServer.Destroy removes it on all
    /// clients, and calls on a client do nothing.
    /// </summary>
    public void destroy()
    {
        if (isServer)
        {
            NetworkServer.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Returns every descendant of t, depth first, each parent before its own children, and not t
    /// itself. For example, fort with Blocks holding two blocks yields [Blocks, block A, block B].
    /// </summary>
    public Transform[] getChildren(Transform t)
    {
        ArrayList list = new ArrayList();
        foreach (Transform child in t)
        {
            list.Add(child);
            list.AddRange(getChildren(child));
        }
        Transform[] result = new Transform[list.Count];
        list.CopyTo(result);
        return result;
    }

    /// <summary>
    /// Empties all four slots only when all four exist. If any slot is null, none are cleared.
    /// </summary>
    public void clearSlots()
    {
        if (slots[0] != null && slots[1] != null && slots[2] != null && slots[3] != null)
        {
            slots[0].GetComponent<SnowFortSlot>().occupant = null;
            slots[1].GetComponent<SnowFortSlot>().occupant = null;
            slots[2].GetComponent<SnowFortSlot>().occupant = null;
            slots[3].GetComponent<SnowFortSlot>().occupant = null;
        }
    }

    /// <summary>
    /// Validity test for the current position. It fails when the fort is more than 5 units past the
    /// camera's x limits, when a placed fort in the same lane is within 10 units in x, when a
    /// placed snowman in the same lane is within 6 units in x, or when a NoConstructionZone lies up
    /// to 50 units below.
    /// </summary>
    public bool checkIfValidBuildPosition()
    {
        CameraControl cameraController = Camera.main.GetComponent<CameraControl>();
        // The limits themselves are invalid. For example, with minX = 0 an x of -5 fails and -4.9
        // passes.
        if(gameObject.transform.position.x <= cameraController.minX - 5 || gameObject.transform.position.x >= cameraController.maxX + 5) {
            return false;
        }
        SnowFort[] forts = FindObjectsOfType(typeof(SnowFort)) as SnowFort[];
        foreach (SnowFort fort in forts)
        {
            // Only placed forts count. A fort being placed is unplaced, so it never blocks itself.
            if (fort != null && fort.placed)
            {
                if (Mathf.Abs(fort.gameObject.transform.position.x - gameObject.transform.position.x) < 10f && fort.currentLane == currentLane)
                {
                    return false;
                }
            }
        }
        Snowman[] snowmen = FindObjectsOfType(typeof(Snowman)) as Snowman[];
        foreach (Snowman snowman in snowmen)
        {
            if (snowman != null && snowman.placed)
            {
                if (Mathf.Abs(snowman.gameObject.transform.position.x - gameObject.transform.position.x) < 6f && snowman.currentLane == currentLane)
                {
                    return false;
                }
            }
        }
        RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), Vector2.down, 50f);
        foreach (RaycastHit2D tempHit in hit)
        {
            if (tempHit.transform.tag == "NoConstructionZone")
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Setter for level: SetSyncVar stores the value and marks dirty bit 1 so it is sent to
    /// clients.
    /// </summary>
    public int Networklevel { get { return level; } set { SetSyncVar(value, ref level, 1u); } }
    public bool Networkplaced { get { return placed; } set { SetSyncVar(value, ref placed, 2u); } }
    /// <summary>
    /// Setter for built. On a host with a local client, it calls onBuilt first, guarded by
    /// syncVarHookGuard so the hook's own write to built does not call it again, then stores the
    /// value with dirty bit 4.
    /// </summary>
    public bool Networkbuilt { get { return built; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onBuilt(value); syncVarHookGuard = false; } SetSyncVar(value, ref built, 4u); } }
    /// <summary>
    /// Setter for faction. It runs the same guarded hook pattern through setFaction, then marks
    /// dirty bit 32.
    /// </summary>
    public int Networkfaction { get { return faction; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; setFaction(value); syncVarHookGuard = false; } SetSyncVar(value, ref faction, 32u); } }
    public Vector3 NetworkcurrentPosition { get { return currentPosition; } set { SetSyncVar(value, ref currentPosition, 64u); } }
    public float NetworkcurrentLane { get { return currentLane; } set { SetSyncVar(value, ref currentLane, 128u); } }
    /// <summary>
    /// Calls the RPC that sets level on clients and runs updateFortToLevel there.
    /// </summary>
    public void CallRpc_UpdateFortToLevel(int level) { Rpc_UpdateFortToLevel(level); }
    public void CallRpc_HideInterface() { Rpc_HideInterface(); }
}
