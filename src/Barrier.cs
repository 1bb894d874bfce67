/*
 * Manages a networked snow wall made of a bottom and a top SnowBlock. The server spawns the pair
 * over the network, while spawnLocalBlocksOnly builds an unsynced pair. Until placed, Update keeps
 * it as a preview that snaps to ground under the mouse and greys out on invalid spots. Once
 * placed, the top block's health decides built, and the barrier is destroyed when both blocks fall
 * low. Faction, placement, built state, lane and position are SyncVars, and the onBuilt hook snaps
 * the blocks into their placeholders.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class Barrier : NetworkBehaviour
{
    /// <summary>
    /// setFaction treats 0 as one side and every other value as the other side, for layers and
    /// blockingFaction.
    /// </summary>
    [SyncVar]
    public int faction;
    [SyncVar]
    public bool placed;
    /// <summary>
    /// On clients onBuilt runs when this value syncs. On the host it runs only through
    /// Networkbuilt.
    /// </summary>
    [SyncVar(hook = "onBuilt")]
    public bool built;
    public SnowBlock bottom;
    public SnowBlock top;
    public GameObject snowblockPrefab;
    /// <summary>
    /// The value is 0 on ordinary ground and 1 on the Ground_Level2 layer, and it is rounded when
    /// copied to the blocks.
    /// </summary>
    [SyncVar]
    public float currentLane;
    [SyncVar]
    public Vector3 currentPosition;


    /// <summary>
    /// A true value moves each visible block to its placeholder's local position and passes -5000
    /// to setSortingLayer. A false value only stores the flag.
    /// </summary>
    public void onBuilt(bool value)
    {
        if (value)
        {
            bottom.block.transform.localPosition = bottom.blockPlaceholder.transform.localPosition;
            top.block.transform.localPosition = top.blockPlaceholder.transform.localPosition;

            bottom.setSortingLayer(-5000);
            top.setSortingLayer(-5000);
        }
        built = value;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // The synced position is applied first. While not placed, setPosition below can override
        // it in the same frame.
        transform.position = currentPosition;


        // Only the server spawns, and only while the top block is missing. spawnBlocks checks this
        // again, so one pair is made.
        if (isServer)
        {
            if (top == null)
            {
                spawnBlocks();
            }


        }


        // setFaction runs every frame so the placeholders keep the amber preview color while the
        // barrier follows the cursor.
        if (!placed) {
            Vector2 mousePos = Input.mousePosition;
            setFaction(faction);
            setPosition(mousePos);

            // Every child sprite gets a half grey, translucent tint.
            if (!checkIfValidBuildPosition())
            {
                SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer>();

                foreach (SpriteRenderer s in sr)
                {
                    s.color = new Color(0.5f, 0.5f, 0.5f, 0.7f);


                }
            }

        }
        else
        {

            if (placed && top != null && bottom != null)
            {
                bool isBuilt = true;
                SnowBlock topScript1 = top.GetComponent<SnowBlock>();

                setFaction(faction);


                // Built unless the top block is active and under 75% health. With max 10, health 7
                // gives false and 7.5 gives true. Blocks spawned by spawnBlocks start at 0 health.
                if (topScript1.active && topScript1.health < (topScript1.maxHealth * 0.75f))
                {
                    isBuilt = false;
                }

                // This assigns the field directly, not through Networkbuilt, so the onBuilt hook
                // is not called here on the host.
                built = isBuilt;

                SnowBlock topScript = top.GetComponent<SnowBlock>();
                SnowBlock bottomScript = bottom.GetComponent<SnowBlock>();
                // The barrier is removed once it has stood (a block still counted as built, as
                // built itself is already false here) and with both blocks under a quarter of
                // their max health, e.g. below 2.5 of 10.
                if ((topScript.built || bottomScript.built) && topScript.health < topScript.maxHealth * 0.25 && bottomScript.health < bottomScript.maxHealth * 0.25)
                {
                    destroy();

                }

                // Placed blocks are drawn opaque white, which replaces the preview tint.
                topScript.block.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                bottomScript.block.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

            }


        }
    }

    /// <summary>
    /// Builds the same pair as spawnBlocks as plain children, with no network spawn or RPC. The
    /// bottom uses scale 1.2 at local y 0.5 and the top uses scale 1 at y 1.2, both at z 10.
    /// </summary>
    public void spawnLocalBlocksOnly()
    {

        if (top == null)
        {
            Debug.Log("spawnBlockslocalonly");

            GameObject bottomBlock = Instantiate(snowblockPrefab);

           
            bottomBlock.name = "Bottom";
            bottom = bottomBlock.GetComponent<SnowBlock>();
            bottom.faction = faction;
            bottom.active = true;
            bottom.gameObject.transform.parent = gameObject.transform;


            bottom.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            bottom.gameObject.transform.localPosition = new Vector3(0f, 0.5f, 10f);
            bottom.currentLane = Mathf.RoundToInt(currentLane);
            bottom.setSortingLayer(-5000);


            GameObject topBlock = Instantiate(snowblockPrefab);


            topBlock.name = "Top";
            top = topBlock.GetComponent<SnowBlock>();
            top.faction = faction;
            top.active = true;
            top.gameObject.transform.parent = gameObject.transform;


            top.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            top.gameObject.transform.localPosition = new Vector3(0f, 1.2f, 10f);
            top.currentLane = Mathf.RoundToInt(currentLane);
            top.setSortingLayer(-5000);
        }
    }
    /// <summary>
    /// Each block is spawned on the network first, then set up through an RPC with this barrier's
    /// netId, its name, local offset, an index (0 bottom, 1 top) and its scale. Health starts at 0
    /// of 10.
    /// </summary>
    public void spawnBlocks() {

        if (isServer)
        {
            if (top == null)
            {
                Debug.Log("spawnBlocks");
                GameObject bottomBlock = Instantiate(snowblockPrefab);
                NetworkServer.Spawn(bottomBlock);

                bottom = bottomBlock.GetComponent<SnowBlock>();
                bottom.Rpc_Setup(netId, "Bottom", new Vector3(0f, 0.5f, 10f), 0, 1.2f);
                bottom.active = true;
                bottom.health = 0f;
                bottom.maxHealth = 10f;
                bottom.faction = faction;
                bottom.currentLane = Mathf.RoundToInt(currentLane);
                bottom.setSortingLayer(-5000);

                GameObject topBlock = Instantiate(snowblockPrefab);
                NetworkServer.Spawn(topBlock);


                top = topBlock.GetComponent<SnowBlock>();
                top.Rpc_Setup(netId, "Top", new Vector3(0f, 1.2f, 10f), 1, 1f);
                top.active = true;
                top.health = 0f;
                top.maxHealth = 10f;
                top.faction = faction;
                top.currentLane = Mathf.RoundToInt(currentLane);
                top.setSortingLayer(-5000);
            }
        }
    }
    /// <summary>
    /// The screen point becomes a world point, and all hits up to 50 units straight down are
    /// collected.
    /// </summary>
    public void setPosition(Vector3 pos) {

        Vector2 mousepos = Camera.main.ScreenToWorldPoint(pos);
        RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(mousepos.x, mousepos.y), Vector2.down, 50f);

        foreach (RaycastHit2D h in hit)
        {

            // A no-construction hit moves the barrier but does not stop the loop, so a later
            // Ground hit replaces that position.
            if (h.transform.tag == "NoConstructionZone")
            {
                transform.position = new Vector3(h.point.x, h.point.y + 0.1f, -10f);

            }

            if (h.transform.tag == "Ground")
            {
                // The ground's layer picks the lane, which both blocks receive.
                if (h.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2"))
                {
                    currentLane = 1;

                }
                else
                {
                    currentLane = 0;

                }

                bottom.currentLane = Mathf.RoundToInt(currentLane);
                top.currentLane = Mathf.RoundToInt(currentLane);

                // Sorting layer 0 is used while positioning; onBuilt later passes -5000.
                bottom.setSortingLayer(0);
                top.setSortingLayer(0);



                // The barrier sits 0.1 above the hit point at z -10. The first Ground hit ends the
                // search.
                transform.position = new Vector3(h.point.x, h.point.y + 0.1f, -10f);
                break;
            }
        }
    }

    /// <summary>
    /// Works like setPosition but takes a world point and a lane. For lane 1 the 100-unit ray
    /// starts at y 50, so pos (12, 3) casts from (12, 50) down to y -50. For lane 0 it starts at
    /// pos.y.
    /// </summary>
    public void setPositionAI(Vector3 pos, int lane)
    {

        Vector2 checkPos = new Vector2(pos.x, pos.y);
        if (lane == 1)
        {
            checkPos.y = 50f;
        }
        RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(checkPos.x, checkPos.y), Vector2.down, 100f);

        foreach (RaycastHit2D h in hit)
        {

            if (h.transform.tag == "NoConstructionZone")
            {

                transform.position = new Vector3(h.point.x, h.point.y + 0.1f, -10f);

            }

            if (h.transform.tag == "Ground")
            {
                if (h.transform.gameObject.layer == LayerMask.NameToLayer("Ground_Level2"))
                {
                    currentLane = 1;

                }
                else
                {
                    currentLane = 0;

                }

                bottom.currentLane = Mathf.RoundToInt(currentLane);
                top.currentLane = Mathf.RoundToInt(currentLane);

                bottom.setSortingLayer(0);
                top.setSortingLayer(0);



                transform.position = new Vector3(h.point.x, h.point.y + 0.1f, -10f);
                break;
            }
        }

    }
    
    public void destroy()
    {
        Destroy(gameObject);

    }

    /// <summary>
    /// Both blocks must exist, since their components are read without null checks. blockingFaction
    /// is set to the other side: 0 gives 1, and any other value gives 0.
    /// </summary>
    public void setFaction(int faction) {

        this.faction = faction;


        Transform[] children = getChildren(transform);

        SnowBlock topScript = top.GetComponent<SnowBlock>();
        SnowBlock bottomScript = bottom.GetComponent<SnowBlock>();
        topScript.faction = this.faction;
        bottomScript.faction = this.faction;
        topScript.blockingFaction = this.faction == 0 ? 1 : 0;
        bottomScript.blockingFaction = this.faction == 0 ? 1 : 0;

        if (this.faction == 0)
        {
            topScript.block.layer = LayerMask.NameToLayer("Faction0Barriers");
            bottomScript.block.layer = LayerMask.NameToLayer("Faction0Barriers");
        }
        else
        {
            topScript.block.layer = LayerMask.NameToLayer("Faction1Barriers");
            bottomScript.block.layer = LayerMask.NameToLayer("Faction1Barriers");
        }
        // Before placement the placeholders are amber (255, 210, 26, alpha 220). After placement
        // each block applies its own faction colors.
        if (!placed)
        {
            topScript.blockPlaceholderRenderer.color = (new Color32(255, 210, 26, 220));
            bottomScript.blockPlaceholderRenderer.color = (new Color32(255, 210, 26, 220));
        }
        else
        {
            topScript.updateFactionColors();
            bottomScript.updateFactionColors();
        }


    }

    /// <summary>
    /// The x range is the camera bounds widened by 5 on each side. For minX 0 and maxX 100, x must
    /// be strictly between -5 and 105. No NoConstructionZone may lie within 50 units below.
    /// </summary>
    public bool checkIfValidBuildPosition() {
        CameraControl cc = Camera.main.GetComponent<CameraControl>();
        if (gameObject.transform.position.x > cc.minX - 5 &&
            gameObject.transform.position.x < cc.maxX + 5)
        {
            RaycastHit2D[] hit = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), Vector2.down, 50f);


            foreach (RaycastHit2D h in hit)
            {
                if (h.transform.tag == "NoConstructionZone")
                {
                    return false;
                }

            }

            return true;
            
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Collects depth-first, with each child followed by its descendants and t itself left out. For
    /// A with children B (which holds C) and D, the result is [B, C, D].
    /// </summary>
    Transform[] getChildren(Transform t)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();

        foreach( Transform child in t)
        {
            list.Add(child);
            list.AddRange(getChildren(child));
        }

        Transform[] value = new Transform[list.Count];
        list.CopyTo(value);
        return value;


    }
    public void OnMouseOver()
    {
    }

    public void OnMouseExit()
    {
        hideInterface();
    }

    public void showInterface()
    {



        if (built)
        {

            

        }

    }
    public void hideInterface()
    {
        
    }
    /// <summary>
    /// Setting a value through these properties marks its dirty bit (1, 2, 4, 8 or 16) so the
    /// change is sent to clients.
    /// </summary>
    public int Networkfaction { get { return faction; } set { SetSyncVar(value, ref faction, 1u); } }
    public bool Networkplaced { get { return placed; } set { SetSyncVar(value, ref placed, 2u); } }
    /// <summary>
    /// On a host this runs onBuilt locally before storing the value. The guard stops re-entry while
    /// onBuilt assigns built.
    /// </summary>
    public bool Networkbuilt { get { return built; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onBuilt(value); syncVarHookGuard = false; } SetSyncVar(value, ref built, 4u); } }
    public float NetworkcurrentLane { get { return currentLane; } set { SetSyncVar(value, ref currentLane, 8u); } }
    public Vector3 NetworkcurrentPosition { get { return currentPosition; } set { SetSyncVar(value, ref currentPosition, 16u); } }
}
