/*
 * Plays a single-player skirmish and checks each stage through game objects, HUD text and
 * PlayerPrefs. Most tests call Skirmish to load the map and wait past setup, optionally silencing
 * the AI so that only the test's own actions change the field. They then write credits or energy
 * through the Network-prefixed setters, click HUD buttons, or call the CallCmd methods directly to
 * check the server's own refusals apart from the buttons'. Timing checks allow small margins
 * around the game's periods, for example 5.2 s for the five-second income.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// A single-player skirmish (SinglePlayerScenario against EnemySpawnerAI) from its start to its end:
    /// setup, economy, spawning and its refusals, combat, the win and the loss, the in-game menu.
    /// On ASFTF_SP_WideOpen_Small the player is faction 0 on the left (fort at x -37), the AI faction 1.
    /// </summary>
    public class SkirmishTests : GameTest
    {
        static SinglePlayerScenario Scenario => Object.FindObjectOfType<SinglePlayerScenario>();
        static Text Victory => GameObject.Find("txt_Victory").GetComponent<Text>();
        /// <summary>
        /// Sums block health over the side's first fort only; a test compares two readings of the
        /// same spawner to measure damage.
        /// </summary>
        static float FortHealth(Spawner side) => ((SnowFort)side.spawnedSnowForts[0]).blocks.Sum(b => b.health);

        /// <summary>The map, past its setup (at 3 s); with quiet, the AI is switched off as the game does at its end.</summary>
        static void Skirmish(bool quiet = true, string map = "ASFTF_SP_WideOpen_Small")
        {
            Start(map);
            Wait(4);
            // With quiet true this writes false, so the AI stays idle while the test acts.
            Object.FindObjectOfType<EnemySpawnerAI>().activeAI = !quiet;
        }

        /// <summary>
        /// Returns the credit count after its next change, allowing 5.2 s, just over one
        /// five-second income period.
        /// </summary>
        static int NextIncome()
        {
            int before = Me.credits;
            Until(() => Me.credits != before, 5.2f);
            return Me.credits;
        }

        [Fact]
        public void FromTheMenu_BothSidesMeetInSetup_EachGetsItsFort_CameraOverThePlayersBase_HudShowsCreditsAndSoldiers()
        {
            Start();
            Click("btn_SinglePlayerOpenLevel");
            Click("btn_LoadSinglePlayerWideOpenSmall");
            Assert.Equal("ASFTF_SP_WideOpen_Small", Engine.SceneName);
            Assert.Equal(10, Application.loadedLevel);
            // Before the four-second wait no fort exists; after it, both sides are set up and each
            // owns one built fort on its own half, with faction 0 at negative x.
            Assert.Empty(Object.FindObjectsOfType<SnowFort>());

            Wait(4);
            Assert.True(Me.setupComplete && Ai.setupComplete);
            Assert.Equal((0, false), (Me.faction, Me.AI));
            Assert.Equal((1, true), (Ai.faction, Ai.AI));
            Assert.NotNull(Ai.GetComponent<EnemySpawnerAI>());
            foreach (Spawner side in new[] { Me, Ai })
            {
                SnowFort fort = (SnowFort)Assert.Single(side.spawnedSnowForts);
                Assert.Equal(side.faction, fort.faction);
                Assert.True(fort.built);
                Assert.Equal(side.faction == 0, fort.transform.position.x < 0);
            }
            // The camera starts at its leftmost bound, over faction 0's fort.
            Assert.Equal(Object.FindObjectOfType<CameraControl>().minX, Camera.main.transform.position.x);
            Assert.Equal(Me.credits + " credits", TextOf("txt_Credits"));
            Assert.True(Me.calculateMaxSoldiers() > Me.baseMaxSoldiers); // the fort adds room
            Assert.Equal("0 / " + Me.calculateMaxSoldiers() + " soldiers", TextOf("txt_SoldierCount"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void Economy_PaysIncomeEveryFiveSeconds_FromZeroWhenInDebt_AndRegeneratesEnergyUpToTheMax()
        {
            Skirmish();
            int income = Me.calculateIncome();
            Assert.True(income > Me.baseIncome); // the built fort adds to it
            // The first payment serves as a baseline: 4.8 s later nothing more has arrived, and
            // the next change adds exactly one income, so payments come five seconds apart.
            int paid = NextIncome();
            Wait(4.8f);
            Assert.Equal(paid, Me.credits);
            Assert.Equal(paid + income, NextIncome());
            Wait(0.2f);
            Assert.Equal(Me.credits + " credits", TextOf("txt_Credits"));

            // With credits at -40, the next payment leaves exactly the income (0 + income, not -40
            // + income), so the debt is dropped before paying.
            Me.Networkcredits = -40;
            Assert.Equal(income, NextIncome());

            // Ten seconds add about 10 energy (±0.6), roughly one point per second.
            float energy = Me.currentEnergy;
            Wait(10);
            Assert.InRange(Me.currentEnergy, energy + 9.4f, energy + 10.6f);
            // Both bars are two units wide per energy point; the current bar may trail the value
            // by up to 1.1.
            Assert.Equal(Me.maxEnergy * 2, GameObject.Find("HUDEnergyBar").GetComponent<RectTransform>().sizeDelta.x);
            Assert.InRange(GameObject.Find("CurrentEnergy").GetComponent<RectTransform>().sizeDelta.x, Me.currentEnergy * 2 - 1.1f, Me.currentEnergy * 2);
            // Starting 0.2 below the max, 1.5 s of regeneration would pass it by about 1.3, so
            // equality with maxEnergy shows the value is capped.
            Me.NetworkcurrentEnergy = Me.maxEnergy - 0.2f;
            Wait(1.5f);
            Assert.Equal(Me.maxEnergy, Me.currentEnergy);
        }

        [Fact]
        public void EachUnitButton_SpawnsItsUnit_ArmedForItsCost()
        {
            Skirmish();
            Me.economyOverride = true;
            Me.Networkcredits = 2000;
            // The four costs sum to 1225, so 2000 credits pays for all of them.
            var units = new (string Button, Type Kind, int Cost)[]
            {
                ("btn_Hurler", typeof(Hurler), 125), ("btn_Builder", typeof(Builder), 200),
                ("btn_Defender", typeof(Defender), 150), ("btn_Catapult", typeof(Catapult), 750),
            };
            foreach (var u in units)
            {
                Until(() => Interactable(u.Button), 1.5f);
                int credits = Me.credits;
                // An empty string from Click means the click went through; the newest soldier must
                // be the matching type, belong to faction 0, and have cost exactly its price.
                Assert.Equal(string.Empty, Click(u.Button));
                Soldier s = (Soldier)Me.spawnedSoldiers[Me.spawnedSoldiers.Count - 1];
                Assert.IsType(u.Kind, s);
                Assert.Equal(0, s.faction);
                Assert.Equal(credits - u.Cost, Me.credits);
                // Every unit except the builder carries ammunition.
                Assert.Equal(u.Kind != typeof(Builder), s.ammunition != null);
            }
            Wait(0.2f);
            Assert.Equal("4 / 4 soldiers", TextOf("txt_SoldierCount"));
        }

        [Fact]
        public void Spawning_IsRefused_OnCooldown_WithoutCredits_AndAtTheSoldierCap_AsTheButtonsShow()
        {
            Skirmish();
            Me.economyOverride = true;
            Me.Networkcredits = 5000;
            // After one spawn every unit button is disabled for a while, and Click returns the
            // refusal as text instead of acting.
            Click("btn_Hurler");
            Wait(0.2f);
            Assert.All(new[] { "btn_Hurler", "btn_Builder", "btn_Defender", "btn_Catapult" }, b => Assert.False(Interactable(b)));
            Assert.Equal("btn_Defender is not interactable", Click("btn_Defender"));
            Me.CallCmd_SpawnSoldier(0); // the server checks each unit's own cooldown too
            Assert.Single(Me.spawnedSoldiers);
            Wait(1.1f); // past the global second, the hurler's own 5 s still run
            Assert.True(Interactable("btn_Defender"));
            Assert.False(Interactable("btn_Hurler"));

            // With 140 credits, once the hurler's own cooldown has run out, only units costing 140
            // or less are offered.
            Me.Networkcredits = 140;
            Wait(5);
            Assert.True(Interactable("btn_Hurler")); // 125
            Assert.False(Interactable("btn_Defender")); // 150
            // A direct spawn command for index 2 with too few credits changes neither the soldier
            // list nor the credits.
            Me.CallCmd_SpawnSoldier(2);
            Assert.Single(Me.spawnedSoldiers);
            Assert.Equal(140, Me.credits);

            Me.Networkcredits = 5000;
            // Three more spawns, each waiting out the cooldown before it, bring the count to four.
            foreach (string b in new[] { "btn_Defender", "btn_Builder", "btn_Hurler" })
            {
                Until(() => Interactable(b), 1.5f);
                Click(b);
            }
            Wait(20); // every cooldown is over
            Assert.Equal("4 / 4 soldiers", TextOf("txt_SoldierCount"));
            // At the cap every button stays disabled with no cooldown left, and a direct spawn
            // command adds nothing.
            Assert.All(new[] { "btn_Hurler", "btn_Builder", "btn_Defender", "btn_Catapult" }, b => Assert.False(Interactable(b)));
            Me.CallCmd_SpawnSoldier(0);
            Assert.Equal(4, Me.spawnedSoldiers.Count);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void PlaceCommands_AsAClientSendsThem_BuildNothingAtOnce_AndAFortStartsAtLevel1()
        {
            Skirmish();
            Me.Networkcredits = 1000;
            // Both placement commands are sent with 1000 credits; half a second later the new fort
            // at x -25 is level 1, and neither it nor the snowman is built, so placing only starts
            // construction.
            Me.CallCmd_PlaceFort(new Vector3(-25, 0.33f, 0), 0, true, 3);
            Me.CallCmd_PlaceSnowman(new Vector3(-28, 0.5f, 0), 0, true);
            Wait(0.5f);
            SnowFort fort = Object.FindObjectsOfType<SnowFort>().Single(f => f.transform.position.x == -25);
            Assert.Equal((1, false), (fort.level, fort.built));
            Assert.False(Object.FindObjectsOfType<Snowman>().Single().built);
        }

        [Fact]
        public void Soldiers_WalkTheirLane_ThrowSnowballsThatHitAndDamage_AndTheDeadGoAsKills()
        {
            Skirmish();
            Click("btn_Hurler");
            Ai.spawnSoldier(0); // as the AI does
            Wait(0.02f); // the registrations reach the lists in the next network update
            Soldier mine = (Soldier)Me.spawnedSoldiers[0], theirs = (Soldier)Ai.spawnedSoldiers[0];
            // With health 2, one snowball leaves the opposing soldier at 1 and a second one
            // removes it, so the test sees a hit before the death.
            theirs.Networkhealth = 2;
            Wait(10);
            Assert.True(mine.transform.position.x > -40 && theirs.transform.position.x < 40, "both walk toward the other side");
            Assert.Equal(mine.currentLane, theirs.currentLane);

            // At health 1 the soldier is still listed; once its object is gone, a tenth of a
            // second later faction 1's list is empty, the scenario counts one enemy kill and no
            // own losses, and faction 0's soldier survives.
            Until(() => theirs.health == 1, 60);
            Assert.Single(Ai.spawnedSoldiers);
            Until(() => theirs == null, 30);
            Wait(0.1f);
            Assert.Empty(Ai.spawnedSoldiers);
            Assert.Equal((1, 0), (Scenario.enemySoldiersKilled, Scenario.soldiersKilled));
            Assert.Single(Me.spawnedSoldiers);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void Builder_RepairsItsFortsDamagedBlocks()
        {
            Skirmish();
            SnowBlock block = ((SnowFort)Me.spawnedSnowForts[0]).blocks[0];
            // The damage goes to the first block of faction 0's fort; the builder must raise that
            // block's health above 5 within 30 s.
            block.takeDamage(15);
            Click("btn_Builder");
            Until(() => block.health > 5, 30);
        }

        [Fact]
        public void Catapult_HoldingItsPosition_LobsAtTheEnemyFort_AndHitsIt()
        {
            Skirmish();
            Me.Networkcredits = 2000;
            Click("btn_Catapult");
            Catapult catapult = Object.FindObjectOfType<Catapult>();
            // x above 4 puts the catapult within 33 of the fort at 37.
            Until(() => catapult.transform.position.x > 4, 80); // within its reach of the fort at 37
            Vector3 p = catapult.transform.position;
            // Tapping one unit above the catapult selects it and brings up the movement button;
            // clicking that button sets holdingPosition.
            Tap(p.x, p.y + 1);
            Assert.Contains("[btn_CatapultMovement]", Look()); // over the selected catapult
            Click("btn_CatapultMovement");
            Assert.True(catapult.holdingPosition);

            float health = FortHealth(Ai);
            // The projectile's Rigidbody2D turns non-kinematic while it flies and kinematic again
            // when it lands, each within 6 s, and it must land within 7 of the fort at 37.
            Until(() => !catapult.ammunition.GetComponent<Rigidbody2D>().isKinematic, 6); // in the air
            Until(() => catapult.ammunition.GetComponent<Rigidbody2D>().isKinematic, 6); // down again
            Assert.InRange(catapult.ammunition.transform.position.x, 30f, 44f);
            Wait(20);
            // Over 20 s the fort's summed block health must drop by at least 6.
            Assert.True(FortHealth(Ai) <= health - 6, "hits the fort");
            Assert.InRange(catapult.transform.position.x, p.x - 0.5f, p.x + 0.5f); // it stops where it was told to hold
        }

        [Fact]
        public void DestroyingTheAiFort_WinsTheGame_AndSavesWinsKillsAndTheMapsBestScore()
        {
            // Stored totals are seeded so that updates show up as sums: wins 2 becomes 3, and
            // kills 10 plus the 3 set on the scenario becomes 13.
            PlayerPrefs.SetInt("SinglePlayerGameWins", 2);
            PlayerPrefs.SetInt("enemySoldiersKilled", 10);
            PlayerPrefs.SetInt("SPLevel10HighestScore", 1000);
            Skirmish(quiet: false);
            Scenario.enemySoldiersKilled = 3;
            NetworkServer.Destroy(((SnowFort)Ai.spawnedSnowForts[0]).gameObject);
            Wait(2); // the win check runs from 5 s on

            // The victory text ends with the new score, which must beat the stored 1000 and is
            // saved under the key for build index 10.
            Assert.True(Victory.enabled);
            Assert.StartsWith("Red Victory", Victory.text);
            int score = PlayerPrefs.GetInt("SPLevel10HighestScore");
            Assert.True(score > 1000);
            Assert.EndsWith("Score: " + score, Victory.text);
            Assert.Equal(3, PlayerPrefs.GetInt("SinglePlayerGameWins"));
            Assert.Equal(13, PlayerPrefs.GetInt("enemySoldiersKilled"));
            Assert.True(Me.winner && !Ai.winner);
            // At the end the AI is switched off, the credit text is hidden and the unit buttons
            // are removed.
            Assert.False(Object.FindObjectOfType<EnemySpawnerAI>().activeAI);
            Assert.False(GameObject.Find("txt_Credits").GetComponent<Text>().enabled);
            Assert.Null(GameObject.Find("btn_Hurler"));
            Wait(5); // the check keeps running: logged once
            Assert.Equal(3, PlayerPrefs.GetInt("SinglePlayerGameWins"));

            // A better score on another map stays; its own key is the map's build index.
            PlayerPrefs.SetInt("SPLevel13HighestScore", 9999999);
            // On the second map the stored 9999999 stays because it is higher than the new score,
            // the first map's score is untouched, and wins rise to 4.
            Restart("ASFTF_SP_BigHill");
            Wait(4);
            NetworkServer.Destroy(((SnowFort)Ai.spawnedSnowForts[0]).gameObject);
            Wait(2); // the win check runs from 5 s on
            Assert.Equal(9999999, PlayerPrefs.GetInt("SPLevel13HighestScore"));
            Assert.Equal(score, PlayerPrefs.GetInt("SPLevel10HighestScore"));
            Assert.Equal(4, PlayerPrefs.GetInt("SinglePlayerGameWins"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void CapturingTheAiFort_WinsTheGame()
        {
            Skirmish();
            SnowFort fort = (SnowFort)Ai.spawnedSnowForts[0];
            // Every block takes 100 damage so that one hurler can take the fort; capture flips it
            // to faction 0 and moves it between the two fort lists, and the win follows within a
            // second.
            foreach (SnowBlock b in fort.blocks)
                b.takeDamage(100); // the walls are down
            Click("btn_Hurler");
            Until(() => fort.faction == 0, 90);
            Assert.Empty(Ai.spawnedSnowForts);
            Assert.Contains(fort, Me.spawnedSnowForts.Cast<SnowFort>());
            Wait(1);
            Assert.StartsWith("Red Victory", Victory.text);
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameWins"));
        }

        [Fact]
        public void LosingTheFort_LosesTheGame_CountsTheGameAndKills_ButNoWinOrScore()
        {
            // Kills are saved even on a loss (10 stored plus 2 gives 12); the game is counted
            // once, wins stay at 0 and no score key is written.
            PlayerPrefs.SetInt("enemySoldiersKilled", 10);
            Skirmish(quiet: false);
            Scenario.enemySoldiersKilled = 2;
            NetworkServer.Destroy(((SnowFort)Me.spawnedSnowForts[0]).gameObject);
            Wait(2);

            Assert.True(Victory.enabled);
            Assert.Equal("Blue Victory", Victory.text);
            Assert.True(Ai.winner && !Me.winner);
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
            Assert.Equal(12, PlayerPrefs.GetInt("enemySoldiersKilled"));
            Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerGameWins"));
            Assert.False(PlayerPrefs.HasKey("SPLevel10HighestScore"));
            Assert.False(Object.FindObjectOfType<EnemySpawnerAI>().activeAI);
            Wait(5);
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void ALossAfterTheFirstMinute_CountsTheGameOnce()
        {
            Skirmish(quiet: false);
            Wait(61);
            // By 61 s the game has already been counted, and losing afterwards must not count it a
            // second time.
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
            NetworkServer.Destroy(((SnowFort)Me.spawnedSnowForts[0]).gameObject);
            Wait(2);
            Assert.Equal("Blue Victory", Victory.text);
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
        }

        [Fact]
        public void InGameMenu_PausesTime_TogglesMusicSoundAndTooltips_AndSurrenderLoses()
        {
            PlayerPrefs.SetInt("Music", 1); // as the main menu leaves them
            PlayerPrefs.SetInt("Sound", 1);
            Skirmish(quiet: false);
            Click("btn_Menu");
            // Opening the menu sets timeScale to 0 and reuses the victory text to show paused; six
            // seconds of waiting change neither Time.time nor the credits.
            Assert.Equal(0, Time.timeScale);
            Assert.True(Victory.enabled);
            Assert.Equal("paused", Victory.text);
            float time = Time.time;
            int credits = Me.credits;
            Wait(6);
            Assert.Equal((time, credits), (Time.time, Me.credits));

            Click("btn_Music");
            // Each toggle writes 0 to its PlayerPrefs key; turning sound off also sets
            // AudioListener.volume to 0 and hides the wave icon.
            Assert.Equal(0, PlayerPrefs.GetInt("Music"));
            Assert.Equal(new Color(255, 0, 0, 1f), GameObject.Find("btn_Music").transform.Find("Music").GetComponent<Image>().color);
            Click("btn_Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(GameObject.Find("btn_Sound").transform.Find("SoundWaves").GetComponent<Image>().enabled);
            ButtonSpawn hurler = GameObject.Find("btn_Hurler").GetComponent<ButtonSpawn>();
            Click("btn_ToggleTooltips");
            // After the first toggle stores showToolTips 1, the escaped \n becomes a real line
            // break; after the second toggle only the text before it is shown.
            Assert.Equal(1, PlayerPrefs.GetInt("showToolTips"));
            hurler.showTT("Hurler\\nThrows snowballs");
            Assert.Equal("Hurler\nThrows snowballs", TextOf("txt_TT"));
            Click("btn_ToggleTooltips");
            hurler.showTT("Hurler\\nThrows snowballs");
            Assert.Equal("Hurler", TextOf("txt_TT"));

            Click("btn_Menu");
            // Closing the menu restores timeScale 1, hides the text, and lets time move again.
            Assert.Equal(1, Time.timeScale);
            Assert.False(Victory.enabled);
            Wait(1);
            Assert.True(Time.time > time);

            Click("btn_Menu");
            // Surrendering from the menu also restores time and ends as a loss that counts the
            // game but no win.
            Click("btn_Surrender");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("Blue Victory", Victory.text);
            Assert.True(Ai.winner && !Me.winner);
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount"));
            Assert.Equal(0, PlayerPrefs.GetInt("SinglePlayerGameWins"));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void BackToTheMainMenu_FromThePausedMenuOrLeaveGame_StopsTheGame_AndAnotherStarts()
        {
            Start();
            Click("btn_SinglePlayerOpenLevel");
            Click("btn_LoadSinglePlayerWideOpenSmall");
            Wait(4);
            Click("btn_Menu");
            Click("btn_MainMenu");
            // Leaving through the paused menu returns to Main with time running, the server
            // stopped and no spawners left, so the next map starts fresh.
            Assert.Equal("Main", Engine.SceneName);
            Assert.Equal(1, Time.timeScale);
            Assert.False(NetworkServer.active);
            Assert.Empty(Object.FindObjectsOfType<Spawner>());

            Click("btn_SinglePlayerOpenLevel");
            Click("btn_LoadSinglePlayerTwoHills");
            Wait(4);
            // The second map, build index 12, sets up both sides with one fort each and a working
            // credit display.
            Assert.Equal(12, Application.loadedLevel);
            Assert.True(Me.setupComplete && Ai.setupComplete);
            Assert.Single(Me.spawnedSnowForts);
            Assert.Single(Ai.spawnedSnowForts);
            Assert.Equal(Me.credits + " credits", TextOf("txt_Credits"));

            // The in-game leave button stops the game in the same way.
            Click("btn_LeaveGame");
            Assert.Equal("Main", Engine.SceneName);
            Assert.False(NetworkServer.active);
            Assert.Empty(Object.FindObjectsOfType<Spawner>());
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
