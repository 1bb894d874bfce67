/*
 * Runs one networked snow block whose server-synced state (faction, health, placed, built, active,
 * lane) drives what clients see and collide with. Start finds the child objects named "Snowblock"
 * and "Snowblock_Placeholder" through the recursive getChildren and hides the real block. Update
 * clamps health and flips built. FixedUpdate then shows the block or its placeholder and picks the
 * collision layer. Rpc_Setup attaches the block under a fort, snowman or barrier and registers it
 * there, while takeRepairs and takeDamage move health between 0 and maxHealth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Networking;

public class SnowBlock : NetworkBehaviour {
    [SyncVar]
    public int faction = -1;
    [SyncVar]
    public int blockingFaction = -1;
    public float zIndex;
    [SyncVar(hook = "onHealth")]
    public float health;
    [SyncVar]
    public float maxHealth = 20f;

    public SpriteRenderer blockPlaceholderRenderer;
    public SpriteRenderer blockRenderer;
    public BoxCollider2D blockCollider;

    [SyncVar]
    public bool placed;
    [SyncVar]
    public bool built;
    [SyncVar]
    public bool active;

    private Rigidbody2D blockRigidBody;

    [SyncVar(hook = "onCurrentLane")]
    public int currentLane; //0 is foreground, 1 is background

    public GameObject block;
    public GameObject blockPlaceholder;

    /// <summary>
    /// The hook gets the new value while health still holds the old one, so the test catches an
    /// upward crossing of 80%. For example, with maxHealth 20 the threshold is 16, and going from
    /// 14 to 18 moves the block back onto the placeholder's position.
    /// </summary>
    private void onHealth(float value) {
        if (value >= maxHealth*0.8f && health < maxHealth * 0.8f) {
            block.transform.localPosition = new Vector2(blockPlaceholder.transform.localPosition.x,blockPlaceholder.transform.localPosition.y);
            Debug.LogWarning(block.transform.localPosition + " updated");
        }
        // In UNet a hooked SyncVar is not assigned for you, so the hook must store the value
        // itself.
        health = value;
    }

    private void onCurrentLane(int value) {
        // Stores the lane first because setSortingLayer reads currentLane.
        currentLane = value;
        setSortingLayer();
    }

    void Start() {
        Transform[] children = getChildren(transform);
        for (int i = 0; i < children.Length; i++) {
            if (children[i].gameObject.name == "Snowblock") {
                block = children[i].gameObject;
                blockRenderer = block.transform.GetComponent<SpriteRenderer>();
                blockCollider = block.transform.GetComponent<BoxCollider2D>();
                // The block starts hidden and without collision until FixedUpdate finds it active,
                // built, placed and with health left.
                blockRenderer.enabled = false;
                blockCollider.enabled = false;
            }
            if (children[i].gameObject.name == "Snowblock_Placeholder") {
                blockPlaceholder = children[i].gameObject; 
                blockPlaceholderRenderer = blockPlaceholder.transform.GetComponent<SpriteRenderer>();
            }

        }

        Vector3 temp = transform.localPosition;
        temp.Set(transform.localPosition.x, transform.localPosition.y, zIndex);
        // Tints the placeholder once, after the search above has found its renderer.
        updateFactionColors();
    }

    private void Update() {
        // Runs on every second frame only.
        if (Time.frameCount % 2 == 0) {
            if (health < 0) {
                health = 0;
            }
            if (health > maxHealth) {
                health = maxHealth;
            }
            // A placed block counts as built once health passes half of maxHealth, that is above
            // 10 when maxHealth is 20.
            if (placed && !built && health > (maxHealth * 0.5f)) {
                built = true;
            }
            if (health <= 0 && built == true) {
                built = false;
            }
        }
    }

    /// <summary>
    /// Applies to every descendant SpriteRenderer, not only direct children; any lane other than 0
    /// or 1 leaves sorting untouched.
    /// </summary>
    public void setSortingLayer(int sortingOrder = 0) {
        if (currentLane == 0) {
            Transform[] children = getChildren(this.transform);
            foreach (Transform childTransform in children) {
                SpriteRenderer tempSr = childTransform.GetComponent<SpriteRenderer>();
                if (tempSr != null) {
                    tempSr.sortingLayerName = "Midforeground";
                    tempSr.sortingOrder = sortingOrder;
                }
            }
        }
        else if (currentLane == 1) {
            Transform[] children = getChildren(this.transform);
            foreach (Transform childTransform in children) {
                SpriteRenderer tempSr = childTransform.GetComponent<SpriteRenderer>();
                if (tempSr != null) {
                    tempSr.sortingLayerName = "Midbackground";
                    tempSr.sortingOrder = sortingOrder;
                }
            }
        }
    }

    [ClientRpc]
    public void Rpc_Setup(NetworkInstanceId parentID, string name, Vector3 position, int parentBlockIndex, float defaultScale) {
		Vector3 defaultBlockScale = new Vector3(defaultScale, defaultScale, defaultScale);
        // The block is first parented to the object found by parentID, then moved into that
        // object's first descendant named "Blocks". If there is none, it stays on the object
        // itself.
        this.gameObject.transform.parent = ClientScene.FindLocalObject(parentID).transform;
        if (gameObject.transform.parent.GetComponent<SnowFort>() != null) {
            Transform[] children = getChildren(gameObject.transform.parent.transform);
            foreach (Transform child in children) {
                if (child.name == "Blocks") {
                    gameObject.transform.parent = child;
                    break;
                }
            }
            // The fort is reached as parent.parent, so this expects "Blocks" to be a direct child
            // of the fort; parentBlockIndex must be a valid index into its blocks.
            gameObject.transform.parent.parent.GetComponent<SnowFort>().blocks[parentBlockIndex] = this;
        }
        else if (gameObject.transform.parent.GetComponent<Snowman>() != null) {
            Transform[] children = getChildren(gameObject.transform.parent.transform);
            foreach (Transform child in children) {
                if (child.name == "Blocks") {
                    gameObject.transform.parent = child;
                    break;
                }
            }
            // For a snowman, index 0 is the bottom, 1 the middle and 2 the top. Any other index
            // registers the block nowhere. The snowman is looked up from the parent upward, as the
            // parent may now be "Blocks".
            if (parentBlockIndex == 0)
                gameObject.transform.parent.GetComponentInParent<Snowman>().bottom = this;
            else if (parentBlockIndex == 1)
                gameObject.transform.parent.GetComponentInParent<Snowman>().middle = this;
            else if (parentBlockIndex == 2)
                gameObject.transform.parent.GetComponentInParent<Snowman>().top = this;
        }
        else {
            // Any parent that is neither a SnowFort nor a Snowman is treated as a Barrier: index 0
            // fills bottom, 1 fills top, and other indexes register nothing.
            Transform[] children = getChildren(gameObject.transform.parent.transform);
            foreach (Transform child in children) {
                if (child.name == "Blocks") {
                    gameObject.transform.parent = child;
                    break;
                }
            }
            if (parentBlockIndex == 0)
                gameObject.transform.parent.GetComponentInParent<Barrier>().bottom = this;
            else if (parentBlockIndex == 1)
                gameObject.transform.parent.GetComponentInParent<Barrier>().top = this;
        }

        gameObject.name = name;
        // Position is local, so it is relative to the new "Blocks" parent.
        gameObject.transform.localPosition = position;
        gameObject.transform.localScale = defaultBlockScale;
    }

    void FixedUpdate() {
        if (block != null) {
            // Runs on every physics step during the first 3 seconds of a level, then only when
            // frameCount is a multiple of 10.
            if (Time.timeSinceLevelLoad < 3f || Time.frameCount % 10 == 0) {
                if (blockRigidBody == null) {
                    blockRigidBody = block.transform.GetComponent<Rigidbody2D>();
                }
                // Zeroing x velocity lets the block move only vertically, for example falling
                // under gravity.
                Vector2 tempRigidBodyVelocity = blockRigidBody.velocity;
                tempRigidBodyVelocity.x = 0;
                blockRigidBody.velocity = tempRigidBodyVelocity;
                // Blocks on either "ButNotSnowballs" layer keep their layer. Otherwise
                // blockingFaction -1 gives "Forts", 0 gives "Faction1Barriers" and 1 gives
                // "Faction0Barriers".
                if (block.layer == LayerMask.NameToLayer("BlockFaction0ButNotSnowballs") || block.layer == LayerMask.NameToLayer("BlockFaction1ButNotSnowballs")) {
                }
                else if (blockingFaction == -1) {
                    blockCollider.enabled = true;
                    block.layer = LayerMask.NameToLayer("Forts");
                }
                else if (blockingFaction == 0) {
                    blockCollider.enabled = true;
                    block.layer = LayerMask.NameToLayer("Faction1Barriers");
                }
                else if (blockingFaction == 1) {
                    blockCollider.enabled = true;
                    block.layer = LayerMask.NameToLayer("Faction0Barriers");
                }
                // These two lines decide the final renderer and collider state and override the
                // enable above: the block needs active, built and placed all true and health above
                // 0.
                blockRenderer.enabled = active && (built && placed && health > 0f);
                blockCollider.enabled = active && (built && placed && health > 0f);
                
                // Kinematic state is changed only at exactly full health.
                if (health == maxHealth) {
                    blockRigidBody.isKinematic = !blockCollider.enabled;
                }
                // The placeholder shows until the block is built, and never while inactive.
                blockPlaceholderRenderer.enabled = !built;
                if (!active) {
                    blockPlaceholderRenderer.enabled = false;
                }

                blockRigidBody.bodyType = RigidbodyType2D.Dynamic;
            }
        }
    }

    /// <summary>
    /// Repair always marks the block built. For example, health 17 plus 5 gives 22, which is capped
    /// to 20, and full health snaps the block back onto the placeholder's position.
    /// </summary>
    public void takeRepairs(int repairAmount) {
        built = true;
        if (health < maxHealth) {
            health += repairAmount;
            if (health >= maxHealth) {
                health = maxHealth;
            }
        }
        // Catches a negative repairAmount pushing health below 0.
        if (health < 0) {
            health = 0;
        }
        if (health == maxHealth) {
            block.transform.localPosition = new Vector2(blockPlaceholder.transform.localPosition.x, blockPlaceholder.transform.localPosition.y);
            Debug.Log("takeRepairs");
        }
    }

    /// <summary>
    /// Damage is taken only while health is positive and is floored at 0. For example, 3 minus 5
    /// gives -2, which becomes 0.
    /// </summary>
    public void takeDamage(int damage) {
        if (health > 0) {
            health -= damage;
            if (health < 0) {
                health = 0;
            }
        }
        else if(health < 0) {
            health = 0;
        }
    }

    /// <summary>
    /// Faction 0 gets red and any other value, including -1, gets blue, both at 60% alpha. Nothing
    /// is tinted before Start has found the renderer.
    /// </summary>
    public void updateFactionColors() {
        if (blockPlaceholderRenderer != null) {
            if (faction == 0) {
                blockPlaceholderRenderer.color = new Color(1f, 0f, 0f, 0.6f);
            }
            else {
                blockPlaceholderRenderer.color = new Color(0f, 0f, 1f, 0.6f);
            } 
        }
    }

    /// <summary>
    /// Returns all descendants of t in depth-first order, without t itself. For example, A with
    /// children B (holding C) and D yields [B, C, D].
    /// </summary>
    public Transform[] getChildren(Transform t) {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (Transform child in t) {
            list.Add(child);
            list.AddRange(getChildren(child));
        }
        Transform[] result = new Transform[list.Count];
        list.CopyTo(result);
        return result;
    }
    /// <summary>
    /// Setters mark the field dirty through SetSyncVar with its bit (health 4, placed 16, built 32,
    /// active 64, lane 128) so it is sent to clients. On a host, the health and lane setters run
    /// their hook first, and syncVarHookGuard stops re-entry.
    /// </summary>
    public float Networkhealth { get { return health; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onHealth(value); syncVarHookGuard = false; } SetSyncVar(value, ref health, 4u); } }
    public bool Networkplaced { get { return placed; } set { SetSyncVar(value, ref placed, 16u); } }
    public bool Networkbuilt { get { return built; } set { SetSyncVar(value, ref built, 32u); } }
    public bool Networkactive { get { return active; } set { SetSyncVar(value, ref active, 64u); } }
    public int NetworkcurrentLane { get { return currentLane; } set { if (NetworkServer.localClientActive && !syncVarHookGuard) { syncVarHookGuard = true; onCurrentLane(value); syncVarHookGuard = false; } SetSyncVar(value, ref currentLane, 128u); } }
    public void CallRpc_Setup(NetworkInstanceId parentID, string name, Vector3 position, int parentBlockIndex, float defaultScale) { Rpc_Setup(parentID, name, position, parentBlockIndex, defaultScale); }
}
