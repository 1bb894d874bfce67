/*
 * Drives a networked snowball-throwing soldier on top of Soldier. It reads its own team's relic
 * list from the matching Spawner to set throwing power, walk force, ammo and a relic tier. On the
 * server, performBehaviours turns ground, slot, enemy and ammo checks into one set of state flags
 * and feeds them to the Animator. checkForEnemyInRange and attack use throwingPower, inSlot and
 * relicTier to decide range and to launch the held Snowball, which Rpc_SetSnowball assigns.
 * damageBarrier hurts nearby enemy fort blocks, snowmen and barriers from the boot contact, and
 * upgrade raises one stat per level. The shared spawners array is filled lazily by Start or
 * setFaction and read by the enemy check and the upgrade interface.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


// Represents the defender in the game.
public class Defender : Soldier
{

    public GameObject snowballPrefab;
    /// <summary>
    /// Spawned on clients by Rpc_DamageBarrierSnowImpact at the boot contact's position and
    /// rotation.
    /// </summary>
    public GameObject snowImpactPrefab;
    /// <summary>
    /// Bound in setFaction to the child named bootContact. damageBarrier measures every reach from
    /// it, and the impact effect appears there.
    /// </summary>
    public GameObject obstacleDestroyingContact;

    /// <summary>
    /// 0 without a matching relic, 1 with relic "1", 2 with relic "100". It widens throw range and
    /// top launch speed only while inSlot.
    /// </summary>
    private int relicTier;

    private void Start()
    {
        // Defaults before relics: power between 9 and 11, walk force 0.9. Relic IDs of the own
        // faction may raise these here and in setFaction.
        throwingPower = Random.Range(9f, 11f);
        walkForce = 0.9f;

        if (spawners == null)
        {
            // Cached on the first call so later lookups reuse one array of every Spawner in the
            // scene.
            spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        }


        foreach (Spawner spawner in spawners)
        {
            if (spawner.faction == faction)
            {
                List<int> activeRelics = new List<int>();
                // activeRelics is a comma-separated string of IDs; "1,4" splits into "1" and "4".
                // Because of the break, the first walk relic found wins, so "4,400" gives 1.05 and
                // "400,4" gives 1.15.
                foreach (string stringRelic in spawner.activeRelics.Split(new char[] { ',' }))
                {
                    if (stringRelic == "4")
                    {
                        walkForce = 1.05f;
                        break;
                    }
                    if (stringRelic == "400")
                    {
                        walkForce = 1.15f;
                        break;
                    }
                }
            }
        }

        // When a SinglePlayerGame object exists, animation is not synchronised through the
        // NetworkAnimator.
        if (GameObject.Find("SinglePlayerGame") != null)
        {
            this.GetComponent<NetworkAnimator>().enabled = false;
        }

    }

    /// <summary>
    /// Client-side entry point that applies the faction through setFaction.
    /// </summary>
    [ClientRpc]
    public override void Rpc_SetFaction(int faction)
    {
        setFaction(faction);
    }

    [ClientRpc]
    public void Rpc_SetSnowball(NetworkInstanceId snowballID)
    {
        // Resolves the already spawned snowball by its network id and makes it the held
        // ammunition. It stays kinematic, colliderless and invisible until attack launches it.
        GameObject snowballObject = ClientScene.FindLocalObject(snowballID);
        this.ammunition = snowballObject.GetComponent<Snowball>();
        this.ammunition.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        this.ammunition.gameObject.GetComponent<CircleCollider2D>().enabled = false;
        this.ammunition.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        this.ammunition.faction = this.faction;
    }

    public void setFaction(int faction)
    {
        // The base class sets this.faction first, which the relic loop and the breath flip below
        // read.
        base.setFaction(faction);

        if (spawners == null)
        {
            spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        }

        foreach (Spawner spawner in spawners)
        {
            if (spawner.faction == this.faction)
            {
                List<int> activeRelics = new List<int>();
                // Unlike Start, there is no break, so every ID is checked and the later of "1" and
                // "100" decides. For example, "1,100" ends at tier 2 with walk force 1.1 and
                // maxAmmo 2. Both overwrite the walkForce chosen in Start.
                foreach (string stringRelic in spawner.activeRelics.Split(new char[] { ',' }))
                {
                    if (stringRelic == "1")
                    {
                        throwingPower = Random.Range(10f, 12f);
                        walkForce = 1f;
                        relicTier = 1;
                    }
                    else
                    if (stringRelic == "100")
                    {
                        throwingPower = Random.Range(10f, 12f);
                        walkForce = 1.1f;
                        maxAmmo = 2;
                        relicTier = 2;
                    }
                }
            }
        }

        // Scans the children once to bind the boot contact. For faction 1 it also turns the breath
        // object by 180° about Y so it faces the other direction.
        Transform[] children = getChildren(transform);

        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].gameObject.name == "bootContact")
            {
                this.obstacleDestroyingContact = children[i].gameObject;
            }
            if ((this.faction == 1) && (children[i].gameObject.name.ToLower() == "breath"))
            {
                Quaternion transformRot = children[i].gameObject.transform.rotation;
                children[i].gameObject.transform.eulerAngles = new Vector3(children[i].gameObject.transform.eulerAngles.x, children[i].gameObject.transform.eulerAngles.y + 180, children[i].gameObject.transform.eulerAngles.z);
            }

        }
    }

    /// <summary>
    /// Server-only state machine that derives falling, slot, loading, attacking, walking, idling
    /// and pushing from physics and range checks, then mirrors them into Animator booleans.
    /// </summary>
    public override void performBehaviours()
    {
        if (isServer)
        {

            // While sledding, the ground and combat logic is skipped and only the Animator flags
            // below are refreshed.
            if (this.ridingSled)
            {
                this.anim.SetBool("ridingSled", this.ridingSled);
            }
            else
            {

                string barrierstag;

                if (faction == 0)
                    barrierstag = "Faction0Barriers";
                else
                    barrierstag = "Faction1Barriers";

                currentStatus = 0;

                // State is recomputed only on even frames. On odd frames the Animator just
                // receives the flags from the last even frame.
                if (Time.frameCount % 2 == 0)
                {

                    // Lane 0 tests the Ground layer under the front and back checks with radius
                    // 0.4. Higher lanes test the back check against Ground_Level2 and Ground_Tran
                    // with radius 0.5. falling ends true only if no test touches ground, and a
                    // negative lane keeps the previous value.
                    if (this.currentLane == 0)
                    {
                        // 1 << layer index builds a mask that contains that single layer.
                        this.falling = !Physics2D.OverlapCircle(groundCheck_fg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));

                        if (this.falling)
                        {
                            this.falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.4f, 1 << LayerMask.NameToLayer("Ground"));
                        }
                    }
                    else if (this.currentLane > 0)
                    {
                        this.falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Level2"));

                        if (this.falling)
                        {
                            this.falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Level2"));
                        }

                        if (this.falling)
                        {
                            this.falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Tran"));
                        }

                        if (this.falling)
                        {
                            this.falling = !Physics2D.OverlapCircle(groundCheck_bg.position, 0.5f, 1 << LayerMask.NameToLayer("Ground_Tran"));
                        }
                    }

                    // A dying soldier is never treated as falling, so its velocity is zeroed
                    // further down.
                    if (this.dieing)
                    {
                        this.falling = false;
                    }

                    // Both range checks run before the health test, so the rolling snowball lookup
                    // also happens on the frame death starts.
                    bool enemyInRange = checkForEnemyInRange();
                    SnowFortSlot slotInRange = checkForSlotWithinRange();

                    // Zero or lower health starts death on clients and skips the rest of this
                    // update.
                    if (this.health <= 0)
                    {
                        this.CallRpc_StartDeath();
                    }
                    else
                    {

                        // Falling clears every activity. Otherwise a slot in range is confirmed
                        // when we already occupy it, or is claimed through its occupant RPC;
                        // inSlot is set only on a later frame once the occupant reads back as this
                        // soldier.
                        if (this.falling)
                        {
                            this.walking = false;
                            this.loading = false;
                            this.attacking = false;
                            this.inSlot = false;
                            this.loadingStarted = false;
                        }
                        else if (slotInRange != null)
                        {
                            if (slotInRange.occupant == this)
                            {
                                this.inSlot = true;
                            }
                            else
                            {
                                slotInRange.CallRpc_SetOccupant(this.netId);
                            }
                        }
                        else
                        {
                            this.inSlot = false;
                        }

                        if (this.blocked)
                        {
                            this.walking = false;
                            this.loadingStarted = false;
                        }

                        // loaded is cleared once ammo runs out so the enemy branch can start a new
                        // load.
                        if (this.ammo <= 0)
                        {
                            this.loaded = false;
                        }

                        // With an enemy in range, loading begins when there is room below maxAmmo
                        // and nothing is loaded. Then attacking is set whenever ammo remains and
                        // no load has started, whatever readyToFire is.
                        if (enemyInRange)
                        {

                            if ((this.ammo < this.maxAmmo) && (this.loaded == false))
                            {
                                this.loading = true;
                                this.attacking = false;
                            }

                            if (this.readyToFire && (this.ammo > 0) && (this.loadingStarted == false))
                            {
                                this.attacking = true;
                            }
                            else if (this.readyToFire == false && (this.ammo > 0) && (this.loadingStarted == false))
                            {
                                this.attacking = true;
                            }
                            else
                            {
                                this.attacking = false;
                            }

                        }
                        else
                        {
                            this.attacking = false;
                        }

                        // An unfinished load overrides an attack chosen just above. After the load
                        // finishes, an attack clears loading instead, so the two are never both
                        // true past this point.
                        if (this.loading && !this.loadingFinished)
                        {
                            this.walking = false;
                            this.falling = false;
                            this.blocked = false;
                            this.attacking = false;
                        }

                        if (this.attacking)
                        {
                            this.walking = false;
                            this.falling = false;
                            this.blocked = false;
                            this.loading = false;
                        }

                        // Walking is the fallback when no other state holds the soldier and it is
                        // not sitting in a slot.
                        if (!this.blocked && !this.falling && !this.loading && !this.attacking && !this.loadingStarted && !this.inSlot)
                        {
                            this.walking = true;
                        }
                        else
                        {
                            this.walking = false;
                        }

                        this.idling = !(attacking || walking || falling || loading || loadingStarted);


                        // A detected destroyable barrier keeps idling off so the destroying
                        // animation is not masked by idle.
                        if (this.destroyableBarrierDetected)
                        {
                            this.idling = false;
                        }

                        // A soldier that is not walking has its velocity zeroed when it stands on
                        // ground or is dying. A falling soldier keeps its velocity so gravity
                        // continues to act.
                        if (this.walking)
                        {
                            this.falling = false;
                        }
                        else if (this.falling == false || this.dieing)
                        {
                            this.body2D.velocity = Vector2.right * 0f;
                        }

                        this.pushing = false;

                        // Pushing shows when standing, not attacking, alive and within 5.3 units
                        // of the rolling snowball in full 3D distance. For example, 5 units away
                        // counts and 6 does not.
                        if (!this.falling && !this.attacking && this.rollingSnowball != null && this.health > 0)
                        {
                            if ((this.rollingSnowball.gameObject.transform.position - this.transform.position).magnitude < 5.3)
                            {
                                this.pushing = true;
                            }
                        }
                    }
                }
            }
            // Flags are pushed on every server call, including odd frames and sled rides.
            anim.SetBool("ridingSled", (this.ridingSled));
            anim.SetBool("falling", (this.falling));
            anim.SetBool("walking", (this.walking));
            anim.SetBool("loading", this.loading);
            anim.SetBool("attacking", this.attacking);
            anim.SetBool("idling", this.idling);
            anim.SetBool("destroying", (this.destroyableBarrierDetected));
            anim.SetBool("pushing", (this.pushing));


        }
    }

    /// <summary>
    /// Returns true at the first living enemy soldier from another faction's spawner that is in the
    /// same lane, in front and within throw range, and that is not screened by the rolling
    /// snowball.
    /// </summary>
    public override bool checkForEnemyInRange()
    {
        if (!this.rollingSnowballChecked)
        {
            this.rollingSnowball = FindObjectOfType<RollingSnowball>();
        }

        int enemyFaction = 0;

        if (faction == 0)
            enemyFaction = 1;

        ArrayList enemies = new ArrayList();

        foreach (Spawner spawner in spawners)
        {
            if (spawner.faction != faction)
            {
                foreach (Soldier soldier in spawner.spawnedSoldiers)
                {
                    // dead == -1 marks a living soldier here. A lane difference under 1 is treated
                    // as the same lane.
                    if (soldier != null && !soldier.dieing && soldier.dead == -1 && soldier.health > 0 && soldier != this && soldier.faction != faction && Mathf.Abs(soldier.currentLane - this.currentLane) < 1)
                    {
                        Vector3 distanceToEnemy = (soldier.gameObject.transform.position - this.transform.position);
                        distanceToEnemy.y = 0;
                        // Horizontal distance minus how much higher this soldier stands, so a
                        // lower enemy reads as closer. For example, 10 apart on x with this
                        // soldier 2 higher gives 8.
                        float distanceToEnemyMag = distanceToEnemy.magnitude - (this.transform.position.y - soldier.transform.position.y);

                        // Only the sign of x is used. Dividing by the adjusted distance keeps that
                        // sign because the range test requires the distance to be positive.
                        Vector3 enemyDir = distanceToEnemy / distanceToEnemyMag;

                        // Range is 1.2 × throwingPower, or in a slot 1.25×, 1.3× at tier 1 and
                        // 1.5× at tier 2. For example, power 10 in a slot at tier 2 reaches 15.
                        float throwingFactor = (this.throwingPower * 1.2f);

                        if (inSlot)
                        {
                            throwingFactor = (this.throwingPower * 1.25f);
                            if (relicTier == 1)
                            {
                                throwingFactor = (this.throwingPower * 1.3f);
                            }
                            if (relicTier == 2)
                            {
                                throwingFactor = (this.throwingPower * 1.5f);
                            }
                        }

                        if (distanceToEnemyMag > 0 && distanceToEnemyMag < throwingFactor)
                        {
                            // Faction 0 only targets enemies to its right, and faction 1 only
                            // targets enemies to its left.
                            if ((this.faction == 0 && enemyDir.x > 0) || (this.faction == 1 && enemyDir.x < 0))
                            {

                                // The enemy is skipped, and the loop moves on, when the rolling
                                // snowball lies between this soldier and the enemy on x and within
                                // 5 units of this soldier's height.
                                if (this.rollingSnowball != null)
                                {
                                    if (this.rollingSnowball != null && faction == 0 && (this.rollingSnowball.transform.position.x > this.transform.position.x) && (this.rollingSnowball.transform.position.x < soldier.gameObject.transform.position.x) && (Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 5))
                                    {
                                        continue;
                                    }
                                    else if (faction == 1)
                                    {

                                        if ((this.rollingSnowball.transform.position.x < this.transform.position.x))
                                        {

                                            if ((this.rollingSnowball.transform.position.x > soldier.gameObject.transform.position.x))
                                            {
                                                if ((Mathf.Abs(this.rollingSnowball.transform.position.y - this.transform.position.y) < 5))
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }

                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    // Performs the attack of the defender when attacking the enemy defender.
    public void attack()
    {
        // Server only. A throw needs ammo, a target from getNearestEnemy and a held ammunition
        // object assigned through Rpc_SetSnowball.
        if (isServer)
        {

            // Clears this soldier's flashFreeze when the held snowball does not carry it.
            if (flashFreeze == true && this.ammunition != null && this.ammunition.flashFreeze == false)
            {
                this.flashFreeze = false;
            }

            if (ammo > 0)
            {
                // Experience rises by 4 for every call with ammo, even when no enemy is found and
                // nothing is thrown.
                this.experience = (this.experience + 4);

                // When this is null, nothing is launched and ammo is kept.
                GameObject enemyDefenderToHit = getNearestEnemy();

                if (enemyDefenderToHit != null)
                {
                    Vector3 srcPos = this.transform.position;
                    Vector3 targetPos = new Vector3((enemyDefenderToHit.transform.position.x), (enemyDefenderToHit.transform.position.y), (enemyDefenderToHit.transform.position.z));

                    float distance = Vector3.Distance(targetPos, srcPos); // distance between 2 points, used to adjust the angle
                    Vector3 normal = Vector3.Cross(targetPos - srcPos, Vector3.up);
                    // Aim ratio = distance / (throwPower − height drop). With power 10, throwPower is
                    // 11.5. A target 9 away at equal height gives 9 / 11.5 ≈ 0.78, which adds 2 to
                    // 5 units of lift to the aim point.
                    float throwPower = (throwingPower * 1.15f);

                    // A slot throw multiplies throwPower by 1.33; for example, power 10 gives 11.5
                    // and then about 15.3.
                    if (inSlot)
                    {
                        throwPower *= 1.33f;
                    }

                    // The ratio picks a band of random lift for the aim point: above 0.9 adds 3–7,
                    // above 0.75 adds 2–5, above 0.5 adds 2.5–3.5, above 0.33 adds 2–3, and
                    // otherwise 1–2. Standing higher than the target shrinks the denominator and
                    // raises the ratio.
                    if ((distance / (throwPower - (srcPos.y - targetPos.y))) > 0.9)
                    {
                        targetPos += Vector3.up * Random.Range(3f, 7f);
                    }
                    else if ((distance / (throwPower - (srcPos.y - targetPos.y))) > 0.75)
                    {
                        targetPos += Vector3.up * Random.Range(2f, 5f);
                    }
                    else if ((distance / (throwPower - (srcPos.y - targetPos.y))) > 0.5)
                    {
                        targetPos += Vector3.up * Random.Range(2.5f, 3.5f);
                    }
                    else if ((distance / (throwPower - (srcPos.y - targetPos.y))) > 0.33)
                    {
                        targetPos += Vector3.up * Random.Range(2f, 3f);
                    }
                    else
                    {
                        targetPos += Vector3.up * Random.Range(1f, 2f);
                    }

                    float heightGain = (throwPower - (srcPos.y - targetPos.y) * 0.5f); // to make the ball reach higher if target is lower than defender

                    float v0Min = (throwPower * 0.9f);
                    float v0Max = (throwPower * 1.1f);

                    if (inSlot)
                    {
                        if (relicTier == 1)
                        {
                            v0Max = (throwPower * 1.2f);
                        }
                        if (relicTier == 2)
                        {
                            v0Max = (throwPower * 1.35f);
                        }
                    }


                    heightGain = Random.Range(v0Min, v0Max);

                    Vector3 dir = (targetPos - srcPos).normalized; // direction of the snowball normalized
                    // Direction is measured from the front glove, which is also the launch start.
                    // The snowball therefore heads from where it appears toward the lifted aim
                    // point.
                    dir = (targetPos - getDescendant(transform, "gloveF").transform.position).normalized; // direction of the snowball normalized

                    // Start position, direction, power and faction are filled in before the launch
                    // RPC is called. The lane is set afterwards.
                    this.ammunition.startPosition = getDescendant(transform, "gloveF").transform.position;
                    this.ammunition.direction = dir;
                    this.ammunition.power = throwPower;
                    this.ammunition.faction = this.faction;
                    this.ammunition.CallRpc_SetInitialLaunch();
                    this.ammunition.lane = this.currentLane;
                    // One ammo is spent per launched snowball; loading in performBehaviours
                    // refills up to maxAmmo.
                    this.ammo = (this.ammo - 1);

                    Debug.Log(this.faction + ": \tthis.ammunition.angle:" + this.ammunition.angle + ", this.ammunition.power:" + this.ammunition.power);

                }

            }
        }
    }

    // Damages a destructible barrier.
    public override void damageBarrier()
    {
        // Server only. Each part in reach loses Random.Range(0, 2), which is 0 or 1 because the
        // int overload excludes the maximum. Fort blocks and snowmen lose wingedBoots on top of
        // that, so wingedBoots 2 takes 2 or 3 health, while barriers get no bonus.
        if (isServer)
        {
            Collider contactCollider = obstacleDestroyingContact.GetComponent<Collider>();
            bool damagedOpponent = false;

            // Fetches spawners fresh into a local that hides the cached field.
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

            foreach (Spawner spawner in spawners)
            {
                if (spawner.faction != faction)
                {


                    foreach (SnowFort snowfort in spawner.spawnedSnowForts)
                    {
                        // Forts count within 10 units on x, then each block within 2.25 of the
                        // boot contact. Snowmen and barriers use 4 units on x and 3 units per
                        // part.
                        if (Mathf.Abs(snowfort.currentPosition.x - currentPosition.x) < 10)
                        {
                            foreach (SnowBlock block in snowfort.blocks)
                            {
                                if (Vector2.Distance(block.transform.position, obstacleDestroyingContact.transform.position) < 2.25f)
                                {
                                    block.health = block.health - (Random.Range(0, 2) + wingedBoots);
                                    damagedOpponent = true;
                                }
                            }
                        }
                    }

                    foreach (Snowman snowman in spawner.spawnedSnowmen)
                    {
                        if (snowman != null)
                        {

                            if (Mathf.Abs(snowman.currentPosition.x - currentPosition.x) < 4)
                            {
                                if (Vector2.Distance(snowman.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3f)
                                {
                                    snowman.top.health = snowman.top.health - (Random.Range(0, 2) + wingedBoots);
                                    damagedOpponent = true;
                                }
                                if (Vector2.Distance(snowman.middle.block.transform.position, obstacleDestroyingContact.transform.position) < 3f)
                                {
                                    snowman.middle.health = snowman.middle.health - (Random.Range(0, 2) + wingedBoots);
                                    damagedOpponent = true;
                                }
                                if (Vector2.Distance(snowman.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 3f)
                                {
                                    snowman.bottom.health = snowman.bottom.health - (Random.Range(0, 2) + wingedBoots);
                                    damagedOpponent = true;
                                }
                            }
                        }
                    }

                    foreach (Barrier barrier in spawner.spawnedBarriers)
                    {
                        if (barrier != null)
                        {

                            if (Mathf.Abs(barrier.currentPosition.x - currentPosition.x) < 4)
                            {
                                if (Vector2.Distance(barrier.top.block.transform.position, obstacleDestroyingContact.transform.position) < 3f)
                                {
                                    barrier.top.health = barrier.top.health - (Random.Range(0, 2));
                                    damagedOpponent = true;
                                }
                                if (Vector2.Distance(barrier.bottom.block.transform.position, obstacleDestroyingContact.transform.position) < 3f)
                                {
                                    barrier.bottom.health = barrier.bottom.health - (Random.Range(0, 2));
                                    damagedOpponent = true;
                                }
                            }
                        }
                    }
                }
            }

            // Grants 5 experience once per call if any part was in reach, even when every roll was
            // 0.
            if (damagedOpponent)
            {
                this.experience = (this.experience + 5);
            }

            // The impact effect is requested whether or not anything was hit.
            CallRpc_DamageBarrierSnowImpact();
        }
    }

    [ClientRpc]
    public void Rpc_DamageBarrierSnowImpact()
    {
        GameObject snowImpact = ((GameObject)Instantiate(snowImpactPrefab, obstacleDestroyingContact.transform.position, obstacleDestroyingContact.transform.rotation));
    }

    [ClientRpc]
    public void Rpc_StartDeath()
    {
        // Picks the death animation only once. RoundToInt over 1 to 2.4 gives 1 below 1.5 and 2
        // otherwise.
        if (!this.dieing)
        {
            anim.SetInteger("dieing", Mathf.RoundToInt(Random.Range(1f,2.4f)));
        }
        // All activity flags are cleared and the body is stopped and made kinematic so physics no
        // longer moves it.
        this.dieing = true;
        this.walking = false;
        this.falling = false;
        this.blocked = false;
        this.loading = false;
        this.attacking = false;
        this.idling = false;
        this.body2D.velocity = Vector2.right * 0;
        this.body2D.isKinematic = true;

        // Every collider in this object and its children is disabled so the body no longer
        // collides.
        Collider2D[] cols = gameObject.GetComponentsInChildren<Collider2D>(transform);

        foreach (Collider2D col in cols)
        {
            col.enabled = false;
        }
        // An open upgrade interface is hidden when death starts.
        if (interfaceActive)
        {
            this.hideInterface(true);
        }
    }

    /// <summary>
    /// Only the local player's spawner of this faction is updated. The three upgrade buttons are
    /// enabled when credits reach level × 100, for example 200 at level 2. The range, building
    /// speed and accuracy buttons are parked at z -1000, and health, speed and snowballs are laid
    /// out in an arc above the soldier at z -14 for levels 1 to 3. At other levels those three keep
    /// their previous positions.
    /// </summary>
    public override void showUpgradeInterface()
    {
        base.showUpgradeInterface();
        foreach (Spawner spawner in spawners)
        {
            if (spawner.isLocalPlayer && spawner.faction == this.faction)
            {
                spawner.btn_UpgradeHealth.GetComponent<Button>().interactable = (spawner.credits >= (this.level * 100));
                spawner.btn_UpgradeSpeed.GetComponent<Button>().interactable = (spawner.credits >= (this.level * 100));
                spawner.btn_UpgradeSnowballs.GetComponent<Button>().interactable = (spawner.credits >= (this.level * 100));


                spawner.btn_UpgradeRange.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000);
                spawner.btn_UpgradeBuildingSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000);
                spawner.btn_UpgradeAccuracy.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 2, -1000);

                if (this.level == 1)
                {
                    spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x - 2, this.transform.position.y + 4.5f, -14);
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 5.5f, -14);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 4.5f, -14);
                }

                if (this.level == 2)
                {
                    spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x - 2, this.transform.position.y + 4.5f, -14);
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 5.5f, -14);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 4.5f, -14);
                }

                if (this.level == 3)
                {
                    spawner.btn_UpgradeHealth.transform.position = new Vector3(this.transform.position.x - 2, this.transform.position.y + 4.5f, -14);
                    spawner.btn_UpgradeSpeed.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 5.5f, -14);
                    spawner.btn_UpgradeSnowballs.transform.position = new Vector3(this.transform.position.x + 2, this.transform.position.y + 4.5f, -14);
                }
            }
        }
    }

    /// <summary>
    /// Applies one stat change only when readyForPromotion passes: index 0 gives maxHealth +2, 1
    /// and 5 multiply throwingPower by 1.25, 2 gives maxAmmo +1, 3 multiplies walkForce by 1.4, and
    /// 4 gives buildingBonus +5. Any other index changes no stat but still levels up.
    /// </summary>
    public override void upgrade(int upgradeIndex)
    {
        if (readyForPromotion())
        {


            if (upgradeIndex == 0)
            {
                this.maxHealth = (this.maxHealth + 2);
            }
            else if (upgradeIndex == 1)
            {
                this.throwingPower = (this.throwingPower * 1.25f);
            }
            else if (upgradeIndex == 2)
            {
                this.maxAmmo = (this.maxAmmo + 1);
            }
            else if (upgradeIndex == 3)
            {
                this.walkForce = (this.walkForce * 1.4f);
            }
            else if (upgradeIndex == 4)
            {
                this.buildingBonus = (this.buildingBonus + 5);
            }
            else if (upgradeIndex == 5)
            {
                this.throwingPower = (this.throwingPower * 1.25f);
            }
            

            // Each promotion raises the level by one, resets experience to 0 and refills health to
            // the possibly raised maxHealth.
            this.level = (this.level + 1);
            this.experience = (0);
            this.health = (this.maxHealth);

            // The upgrade interface is closed after a successful promotion.
            CallRpc_HideInterface();
        }
    }
    /// <summary>
    /// These wrappers forward directly to the RPC methods of the same name.
    /// </summary>
    public void CallRpc_SetSnowball(NetworkInstanceId snowballID) { Rpc_SetSnowball(snowballID); }
    public void CallRpc_DamageBarrierSnowImpact() { Rpc_DamageBarrierSnowImpact(); }
    public void CallRpc_StartDeath() { Rpc_StartDeath(); }
}
