using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the game's own classes rest on (fort slot, snowball, medic, upgrade buttons), in a
    /// running skirmish with the enemy AI switched off so that only the rule under test acts.
    /// </summary>
    public class RuleTests : GameTest
    {

        /// <summary>The small skirmish, past its setup (both bases and forts placed), AI off.</summary>
        static void Skirmish()
        {
            Start("ASFTF_SP_WideOpen_Small");
            Wait(4);
            Ai.GetComponent<EnemySpawnerAI>().enabled = false;
            Me.economyOverride = true;
        }

        /// <summary>A soldier from the side's spawner (0 Hurler, 1 Builder, 2 Defender), cooldown waived.</summary>
        static T Spawn<T>(Spawner side, int type) where T : Soldier
        {
            side.NetworkhurlerReady = side.NetworkbuilderReady = side.NetworkdefenderReady = true;
            side.CallCmd_SpawnSoldier(type);
            Wait(0.1f);
            return (T)side.spawnedSoldiers[side.spawnedSoldiers.Count - 1];
        }

        static void WaitUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.1f)
                Wait(0.1f);
            Assert.True(done(), "not reached within " + seconds + " s");
        }

        /// <summary>Throws the soldier's own ball as Hurler.attack does.</summary>
        static void Throw(Soldier thrower, Vector3 from, Vector3 direction, float power)
        {
            Snowball ball = thrower.ammunition;
            ball.startPosition = from;
            ball.direction = direction;
            ball.power = power;
            ball.faction = thrower.faction;
            ball.lane = thrower.currentLane;
            ball.CallRpc_SetInitialLaunch();
        }

        static bool Held(Snowball ball) =>
            !ball.GetComponent<SpriteRenderer>().enabled && !ball.GetComponent<CircleCollider2D>().enabled
            && ball.GetComponent<Rigidbody2D>().isKinematic;

        static void Place(Soldier s, float x)
        {
            s.transform.position = new Vector3(x, 0.1f, 0);
            s.walkForce = 0;
        }

        [Fact]
        public void Slot_ClosedOpens_TakesASoldier_ReleasesIt_ThenClosesAndIsPassedBy()
        {
            Skirmish();
            SnowFort fort = (SnowFort)Me.spawnedSnowForts[0];
            SnowFortSlot slot = fort.slots[0];
            WaitUntil(() => slot.active, 3); // once the fort is built
            Assert.True(slot.closed); // a new slot waits for the player to open it

            Me.CallCmd_CycleSlot(slot.netId);
            Assert.False(slot.closed);

            Hurler first = Spawn<Hurler>(Me, 0);
            WaitUntil(() => slot.occupant == first && first.inSlot, 20);
            float x = first.transform.position.x;
            Wait(2);
            Assert.Equal(x, first.transform.position.x, 1); // entrenched: it stays

            Me.CallCmd_CycleSlot(slot.netId); // occupied: the soldier is released, the slot stays open
            Assert.Null(slot.occupant);
            Assert.False(slot.closed);
            WaitUntil(() => !first.inSlot && first.transform.position.x > slot.transform.position.x + 2, 10);
            Assert.Null(slot.occupant); // the released soldier does not take it again

            Me.CallCmd_CycleSlot(slot.netId); // open and empty: closed
            Assert.True(slot.closed);
            Hurler second = Spawn<Hurler>(Me, 0);
            WaitUntil(() => second.transform.position.x > slot.transform.position.x + 2, 20);
            Assert.Null(slot.occupant);
            Assert.False(second.inSlot);
        }

        [Fact]
        public void Snowball_PassesItsOwnSide_HitsTheEnemy_FreezesOnlyWithFlashFreeze_AndIsHeldForTheNextThrow()
        {
            Skirmish();
            Hurler thrower = Spawn<Hurler>(Me, 0);
            Hurler friend = Spawn<Hurler>(Me, 0);
            Hurler enemy = Spawn<Hurler>(Ai, 0);
            Place(thrower, -30);
            Place(friend, -1);
            Place(enemy, 1);
            Wait(0.1f);
            int friendHealth = friend.health, enemyHealth = enemy.health;
            Snowball ball = thrower.ammunition;
            Assert.True(Held(ball));

            Throw(thrower, new Vector3(-2.5f, 1f, 0), Vector3.right, 12);
            Wait(0.1f);
            Assert.False(Held(ball)); // in flight past its own soldier
            WaitUntil(() => Held(ball), 1);
            Assert.Equal(friendHealth, friend.health);
            Assert.Equal(enemyHealth - 1, enemy.health);
            Assert.Equal(-1, enemy.frozen); // no flash freeze, no relic: no freeze

            thrower.NetworkflashFreeze = true; // as Cmd_FlashFreeze sets it; the ball takes it on
            Assert.True(ball.flashFreeze);
            Throw(thrower, new Vector3(-2.5f, 1f, 0), Vector3.right, 12);
            WaitUntil(() => Held(ball), 1);
            Assert.Equal(enemyHealth - 2, enemy.health);
            Assert.NotEqual(-1, enemy.frozen);
            Assert.False(ball.flashFreeze); // used up by the hit
            Assert.Equal(friendHealth, friend.health);

            // The enemy's ball hits this side's soldier, not its own.
            enemy.Networkfrozen = -1;
            Throw(enemy, new Vector3(0.5f, 1f, 0), Vector3.left, 12);
            WaitUntil(() => Held(enemy.ammunition), 1);
            Assert.Equal(friendHealth - 1, friend.health);
            Assert.Equal(enemyHealth - 2, enemy.health);
        }

        /// <summary>The share of hits that freeze, over many throws at an enemy standing still.</summary>
        static double FreezeRate(Soldier thrower, Soldier enemy, int throws)
        {
            int frozen = 0;
            for (int i = 0; i < throws; i++)
            {
                enemy.Networkfrozen = -1;
                enemy.Networkhealth = enemy.maxHealth;
                Throw(thrower, enemy.transform.position + new Vector3(-0.6f, 1f, 0), Vector3.right, 10);
                Wait(0.02f);
                Wait(0.02f);
                Assert.True(Held(thrower.ammunition));
                if (enemy.frozen != -1)
                    frozen++;
            }
            return frozen / (double)throws;
        }

        [Fact]
        public void Snowball_RelicFreezeChance_Is15PercentForRelic1_And20PercentForItsEpicForm100()
        {
            Skirmish();
            UnityEngine.Random.InitState(4);
            Hurler thrower = Spawn<Hurler>(Me, 0);
            Hurler enemy = Spawn<Hurler>(Ai, 0);
            Place(thrower, -30); // out of each other's reach: only the test throws
            Place(enemy, 0);
            Wait(0.1f);

            Assert.Equal(0, FreezeRate(thrower, enemy, 100));
            Me.NetworkactiveRelics = "1";
            double normal = FreezeRate(thrower, enemy, 2000);
            Assert.InRange(normal, 0.125, 0.175);
            Me.NetworkactiveRelics = "3,100"; // any place in the list
            double epic = FreezeRate(thrower, enemy, 2000);
            Assert.InRange(epic, 0.175, 0.225);
            // The enemy's relic does not help this side's balls.
            Me.NetworkactiveRelics = "";
            Ai.NetworkactiveRelics = "100";
            Assert.Equal(0, FreezeRate(thrower, enemy, 100));
        }

        /// <summary>A medic from this side's spawner, as the HUD's request sends it.</summary>
        static Medic RequestMedic()
        {
            Me.NetworkcurrentEnergy = Me.maxEnergy;
            Me.NetworkmedicReady = true;
            Me.CallCmd_RequestMedic();
            return UnityEngine.Object.FindObjectsOfType<Medic>().OrderBy(m => m.launchTime).Last();
        }

        /// <summary>Health the soldier gains while one medic passes it.</summary>
        static int HealedByOnePass(Soldier s)
        {
            s.maxHealth = 50;
            s.Networkhealth = 1;
            Medic medic = RequestMedic();
            WaitUntil(() => medic == null || medic.transform.position.x > s.transform.position.x + 6, 15);
            return s.health - 1;
        }

        [Fact]
        public void Medic_HealsAndDefrostsItsOwnSideInRange_MoreOftenWithTheDogBone()
        {
            Skirmish();
            Hurler wounded = Spawn<Hurler>(Me, 0);
            Hurler enemy = Spawn<Hurler>(Ai, 0);
            Place(wounded, -30);
            Place(enemy, -28.5f);
            enemy.invulnerable = true; // only the medic may change its health
            Hurler far = Spawn<Hurler>(Me, 0);
            Place(far, 0);
            Wait(0.1f);
            enemy.Networkhealth = 1;
            enemy.Networkfrozen = (int)Time.time;
            far.Networkhealth = 1;
            wounded.Networkhealth = 1;
            wounded.Networkfrozen = (int)Time.time;

            Medic medic = RequestMedic();
            Assert.Equal(0, medic.faction);
            WaitUntil(() => wounded.health > 1, 8);
            Assert.Equal(-1, wounded.frozen); // defrosted
            Assert.Equal(1, enemy.health); // the other side's soldier is neither healed
            Assert.NotEqual(-1, enemy.frozen); // nor defrosted
            Assert.Equal(1, far.health); // nor one out of range
            WaitUntil(() => medic.transform.position.x > wounded.transform.position.x + 6, 10);
            NetworkServer.Destroy(enemy.gameObject); // it would thaw and fight

            int plain = HealedByOnePass(wounded);
            Me.NetworkactiveRelics = "400"; // the epic dog bone: a level 3 medic
            int boned = HealedByOnePass(wounded);
            Assert.InRange(plain, 1, 3);
            Assert.True(boned >= 2 * plain, "dog bone medic healed " + boned + ", plain medic " + plain);
        }

        [Fact]
        public void Medic_IsGonePastTheEnemyBase_OrAfterItsTime()
        {
            Skirmish();
            Medic stuck = RequestMedic();
            stuck.speed = 0; // held near its own base
            Wait(stuck.lifeTime - 1);
            Assert.True(stuck != null);
            Wait(1.5f);
            Assert.True(stuck == null);

            Medic past = RequestMedic();
            Wait(1);
            past.transform.position = Ai.transform.position + new Vector3(1, 0, 0);
            Wait(0.1f);
            Assert.True(past == null);
        }

        [Fact]
        public void Upgrades_AreRefusedForWantOfCredits_AndBoughtWithThem()
        {
            Skirmish();
            Hurler soldier = Spawn<Hurler>(Me, 0);
            soldier.Networkexperience = 1000; // ready for promotion
            soldier.showUpgradeInterface();
            int ammo = soldier.maxAmmo, health = soldier.maxHealth;
            Me.Networkcredits = 99; // a level 1 soldier costs 100
            Click("btn_UpgradeHealth");
            Assert.Equal(1, soldier.level);
            Assert.Equal(health, soldier.maxHealth);
            Assert.Equal(99, Me.credits);
            Me.Networkcredits = 100;
            Click("btn_UpgradeSnowballs");
            Assert.Equal(2, soldier.level);
            Assert.Equal(ammo + 1, soldier.maxAmmo);
            Assert.Equal(0, Me.credits);

            SnowFort fort = (SnowFort)Me.spawnedSnowForts[0];
            GameObject button = GameObject.Find("btn_Upgrade");
            fort.showFortInterface();
            Assert.True(button.transform.position.z > -1000);
            Me.Networkcredits = 99; // a level 1 fort costs 100
            Click("btn_Upgrade");
            Assert.Equal(-1000, button.transform.position.z); // the menu closes either way
            Assert.Equal(1, fort.level);
            Assert.Equal(99, Me.credits);
            Me.Networkcredits = 100;
            fort.showFortInterface();
            Click("btn_Upgrade");
            Assert.Equal(2, fort.level);
            Assert.Equal(0, Me.credits);
        }

        [Fact]
        public void Catapult_HoldingPosition_ShellsAnEnemyBarrier_WhileEitherHalfStands()
        {
            Skirmish();
            Me.NetworkcatapultReady = true;
            Catapult catapult = Spawn<Catapult>(Me, 3);
            catapult.NetworkholdingPosition = true;
            Place(catapult, -20);
            PlaceBuilt(Ai, Ai.barrierPrefab, 0);
            Wait(0.5f);
            Barrier barrier = (Barrier)Ai.spawnedBarriers[0];
            barrier.top.Networkhealth = 0; // its top already knocked down
            float bottom = barrier.bottom.health;
            WaitUntil(() => barrier.bottom.health < bottom, 20); // its bottom is hit
        }

        [Fact]
        public void SnowmanAndBarrier_BeatenBelowAQuarter_AreTornDown_ButNotWhileStillToBeBuilt()
        {
            Skirmish();
            Me.Networkcredits = 2000;
            PlaceBuilt(Me, Me.snowmanPrefab, -30);
            PlaceBuilt(Me, Me.barrierPrefab, -25);
            Me.CallCmd_PlaceSnowman(new Vector3(-20, 0.1f, -10), 0, false); // for a builder to build
            Wait(0.5f);
            Snowman snowman = (Snowman)Me.spawnedSnowmen[0], unbuilt = (Snowman)Me.spawnedSnowmen[1];
            Barrier barrier = (Barrier)Me.spawnedBarriers[0];
            snowman.top.takeDamage(16); // as enemy snowballs do: 4 of 20 left
            snowman.bottom.takeDamage(16);
            barrier.top.takeDamage(8); // 2 of 10
            barrier.bottom.takeDamage(8);
            Wait(0.5f);
            Assert.True(snowman == null);
            Assert.True(barrier == null);
            Assert.True(unbuilt != null);
        }

        [Fact]
        public void Fort_TakenByTheOtherSide_HasItsSlotsMirroredForIt()
        {
            Skirmish();
            Me.Networkcredits = 2000;
            PlaceBuilt(Me, Me.fortPrefab, -10);
            Wait(0.5f);
            SnowFort fort = (SnowFort)Me.spawnedSnowForts[1];
            Hurler enemy = Spawn<Hurler>(Ai, 0);
            enemy.transform.position = new Vector3(-9, 0.1f, 0); // through its blocks, as it walks in once they are down
            WaitUntil(() => fort.faction == 1, 20);
            Wait(0.5f);
            Assert.All(fort.slots, s => Assert.True(s.transform.localScale.x < 0));
        }
    }
}
