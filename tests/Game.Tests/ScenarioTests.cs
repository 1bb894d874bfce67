using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scripted modes (tutorials, campaign, endless waves, crush the fort), started from the menu and played to their end.</summary>
    public class ScenarioTests : GameTest
    {
        static SinglePlayerScenario Scenario => Object.FindObjectOfType<SinglePlayerScenario>();
        static int Step => (int)Scenario.GetType().GetField("currentStep").GetValue(Scenario);
        static Spawner Side(int faction) => Object.FindObjectsOfType<Spawner>().First(s => s.faction == faction);

        /// <summary>The side's forts fall, as the other side's snowballs would bring them down.</summary>
        static void Crush(Spawner side)
        {
            foreach (SnowFort fort in side.spawnedSnowForts.Cast<SnowFort>().ToArray())
                NetworkServer.Destroy(fort.gameObject);
            Wait(1);
        }

        /// <summary>
        /// Reads the dialogs as a player does: Continue while one shows, else wait; done once the script is past its
        /// opening (step 3) and has shown no dialog for a few seconds, waiting on the player's moves.
        /// </summary>
        static void PlayDialogs()
        {
            int quiet = 0;
            for (int i = 0; i < 60 && (Step <= 3 || quiet < 3); i++)
            {
                bool red = Shown("pnl_CampaignDialogRed") && Shown("btn_Continue");
                bool blue = Shown("pnl_CampaignDialogBlue");
                if (red || blue)
                    Click(red ? "btn_Continue" : "btn_ContinueBlue");
                else
                    Wait(1);
                quiet = red || blue ? 0 : quiet + 1;
            }
            Assert.True(Step > 3, "the script stopped at step " + Step);
        }

        /// <summary>The lit stars that look shows, after the level's button in the campaign select, or at a level's end.</summary>
        static int Stars(string after = null)
        {
            string shown = Look();
            if (after != null)
            {
                shown = shown.Substring(shown.IndexOf(after) + after.Length);
                shown = shown.Substring(0, shown.IndexOf("\n["));
            }
            return shown.Split('\n').Count(l => l.StartsWith("* Star"));
        }

        static void BackToMenu()
        {
            Click("btn_LeaveGame");
            Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Tutorial_AdvancesWithContinueAndThePlayersMoves_AndItsWinIsMarkedInTheLevelSelect()
        {
            Start();
            Click("btn_SinglePlayerOpenLevel");
            Click("btn_Level2");
            Wait(5);
            Assert.StartsWith("Commander! Scouts are reporting", TextOf("txt_Tutorial"));

            Click("btn_Continue"); // the camera pans to the enemy
            Wait(3);
            Assert.StartsWith("They've already began constructing a base!", TextOf("txt_Tutorial"));
            Click("btn_Continue"); // and back to our fort
            Wait(3);
            Assert.StartsWith("First, let's upgrade our snowfort.", TextOf("txt_Tutorial"));
            Click("btn_Continue");
            Wait(1); // the soldier count blinks
            Assert.Contains("Use it to upgrade your snowfort.", TextOf("txt_Tutorial"));
            Click("btn_Upgrade");
            Wait(1);
            Assert.Contains("send a builder to make the changes.", TextOf("txt_Tutorial"));
            Click("btn_Builder");
            Wait(1);
            Assert.StartsWith("Great. Again...", TextOf("txt_Tutorial"));
            Click("btn_Continue");
            Assert.StartsWith("It's probably a good idea to build some more snowmen", TextOf("txt_Tutorial"));
            Click("btn_Continue"); // the enemy's soldier is strengthened
            Wait(1);
            Assert.StartsWith("Defend your base and capture the enemy fort to win.", TextOf("txt_Tutorial"));
            Assert.Equal(0, PlayerPrefs.GetInt("SP_Level2Completed"));
            Assert.True(Engine.ExceptionCount == 0, Engine.LastException?.ToString());

            Crush(Side(1));
            Assert.Equal(1, PlayerPrefs.GetInt("SP_Level2Completed"));

            BackToMenu();
            Click("btn_SinglePlayerOpenLevel");
            Assert.Contains("[btn_Level2]\n* Completed", Look());
            Assert.DoesNotContain("[btn_Level1]\n* Completed", Look());
        }

        [Fact]
        public void CampaignWin_SavesItsStarsAndRelic_AndTheMenuShowsThem()
        {
            PlayerPrefs.SetInt("Campaign_Level11", 1); // level 11 won with one star: level 12 is open
            Start();
            Click("btn_SinglePlayerCampaignLevel");
            Click("btn_Campaign12");
            Assert.Equal("ASFTF_Campaign_12", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Wait(5);
            Assert.StartsWith("We've been cut off", TextOf("txt_CampaignDialogRed"));
            PlayDialogs();
            Assert.Equal(0, PlayerPrefs.GetInt("SnowmanToque"));

            Crush(Side(1));
            Assert.Equal(3, PlayerPrefs.GetInt("Campaign_Level12")); // no soldier lost
            Assert.Equal(3, Stars());
            Assert.Equal(1, PlayerPrefs.GetInt("Campaign_Level11"));
            Assert.Contains(PlayerPrefs.GetInt("SnowmanToque"), new[] { 6, 600 });
            Assert.Equal(1, PlayerPrefs.GetInt("InitialSnowmanToque"));

            BackToMenu();
            Assert.Contains("Toque of sacrifice", TextOf("txt_RelicInformationTitle"));
            Click("btn_RelicInformationBack");
            Click("btn_SnowmanToque"); // equip it
            Assert.Contains("Abominable Snowman Toque", TextOf("txt_Bonuses"));
            Click("btn_SinglePlayerCampaignLevel");
            Assert.Equal(3, Stars("[btn_Campaign12]"));
            Assert.Equal(1, Stars("[btn_Campaign11]"));
            Assert.True(GameObject.Find("btn_Campaign13").GetComponent<Button>().interactable);
        }

        /// <summary>
        /// Each relic level's own save code: its relic at its own values with its popup flag, its stars under its own
        /// key. Started at the level itself, since the menu writes 3 stars for levels 1 to 10 as it wakes.
        /// </summary>
        [Theory]
        [InlineData(4, "UltimateShovel", 2, 3)]
        [InlineData(6, "UltimateShield", 3, 1)]
        [InlineData(8, "DogBone", 4, 3)]
        [InlineData(11, "WingedBoots", 5, 3)]
        public void RelicLevelWin_StoresItsOwnRelicAndStars(int level, string relic, int value, int stars)
        {
            Start("ASFTF_Campaign_" + level);
            PlayDialogs();
            Crush(Side(1));
            Assert.Contains(PlayerPrefs.GetInt(relic), new[] { value, value * 100 });
            Assert.Equal(1, PlayerPrefs.GetInt("Initial" + relic));
            Assert.Equal(stars, PlayerPrefs.GetInt("Campaign_Level" + level));
            Assert.False(PlayerPrefs.HasKey("Campaign_Level" + (level - 1)));
        }

        /// <summary>The timed levels count from the level's own start, not from the app's: minutes in the menu cost no star.</summary>
        [Theory]
        [InlineData(4)]
        [InlineData(5)]
        public void TimedLevel_AQuickWinAfterMinutesInTheMenu_ShowsThreeStars(int level)
        {
            Start();
            Wait(400);
            Click("btn_SinglePlayerCampaignLevel");
            Click("btn_Campaign" + level);
            PlayDialogs();
            Crush(Side(1));
            Assert.Equal(3, Stars());
        }

        [Fact]
        public void AStoredThreeStarsAndEpicRelic_AreNotLoweredByAWeakerWin()
        {
            PlayerPrefs.SetInt("Campaign_Level6", 3);
            PlayerPrefs.SetInt("UltimateShield", 300);
            PlayerPrefs.SetInt("InitialUltimateShield", 2); // its popup was shown
            Start("ASFTF_Campaign_6");
            PlayDialogs();
            Crush(Side(1)); // long before the 7 minutes that earn a second star
            Assert.Equal(1, Stars());
            Assert.Equal(3, PlayerPrefs.GetInt("Campaign_Level6"));
            Assert.Equal(300, PlayerPrefs.GetInt("UltimateShield"));
            Assert.Equal(2, PlayerPrefs.GetInt("InitialUltimateShield"));
        }

        /// <summary>A tutorial or campaign level forces tooltips off while it runs; leaving it gives the player's setting back.</summary>
        [Theory]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level1")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level2")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level3")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level4")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign1")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign2")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign3")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign4")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign5")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign6")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign7")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign8")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign9")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign10")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign11")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign12")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign13")]
        public void Level_LeftToTheMenu_GivesBackTheTooltipSetting(string open, string level)
        {
            PlayerPrefs.SetInt("showToolTips", 1);
            PlayerPrefs.SetInt("Campaign_Level11", 1); // levels 12 and 13 open
            PlayerPrefs.SetInt("Campaign_Level12", 1);
            Start();
            Click(open);
            Click(level);
            Wait(2);
            Assert.Equal(0, PlayerPrefs.GetInt("showToolTips"));
            BackToMenu();
            Assert.Equal(1, PlayerPrefs.GetInt("showToolTips"));
        }

        /// <summary>
        /// The survival levels rate the time held from the waves' start to the fall of the player's fort: the stars shown
        /// are the rating saved, they stay while the end screen does, and a better stored rating is kept.
        /// </summary>
        [Theory]
        [InlineData(9)]
        [InlineData(10)]
        public void SurvivalLevel_TheFortsFall_RatesTheTimeHeldOnce(int level)
        {
            PlayerPrefs.SetInt("Campaign_Level" + level, 2);
            Start("ASFTF_Campaign_" + level);
            PlayDialogs();
            var waves = Scenario.GetType().GetField("countdownStartTimer");
            Assert.True((float)waves.GetValue(Scenario) > 0, "the waves have not started");
            waves.SetValue(Scenario, Time.time - 500); // as if held for 500 s, in 420 to 600: one star
            Crush(Side(0));
            Assert.Equal(1, Stars());
            Assert.Equal(2, PlayerPrefs.GetInt("Campaign_Level" + level));
            Wait(110); // past 600 s since the waves began
            Assert.Equal(1, Stars());
        }

        /// <summary>Campaign 13's seven-minute stand ends with the stronger enemy, and the army's unit buttons, even when no soldier is left.</summary>
        [Fact]
        public void Campaign13_AfterTheCountdown_TheStrongerEnemyIsOneAIWithItsSettings_AndTheArmyArrives()
        {
            Start("ASFTF_Campaign_13");
            PlayDialogs();
            Until(() => Step == 8, 30);
            foreach (Soldier soldier in Me.spawnedSoldiers.Cast<Soldier>().ToArray())
                NetworkServer.Destroy(soldier.gameObject); // the waves took them all
            Scenario.GetType().GetField("currentStepStartTime").SetValue(Scenario, Time.time - 420); // the 7 minutes are up
            Until(() => Step > 9, 5);
            EnemySpawnerAI ai = Assert.Single(Ai.GetComponents<EnemySpawnerAI>());
            Assert.True(ai.activeAI && ai.allowCatapults);
            Assert.Equal(0.99f, ai.aggression);
            Assert.Equal(0.97f, ai.expansion);
            Wait(1);
            Assert.Contains("[btn_Hurler]", Look());
            Assert.True(Engine.ExceptionCount == 0, Engine.LastException?.ToString());
        }

        static int Seconds(string text) => int.Parse(System.Text.RegularExpressions.Regex.Match(text, @"\d+").Value);

        [Fact]
        public void EndlessWaves_CountsDown_SendsTheWaves_AndTheLossKeepsTheSurvivalTimeAsBest()
        {
            Start();
            Click("btn_SinglePlayerChallengeLevel");
            Click("btn_LoadSinglePlayerWideOpenEndlessBlue");
            Wait(1);
            Assert.StartsWith("Scouts are reporting", TextOf("txt_Warning"));
            Wait(30);
            Assert.StartsWith("15 seconds to go!", TextOf("txt_Warning"));
            Assert.Empty(Side(1).spawnedSoldiers);
            Wait(35);
            Assert.Equal("", TextOf("txt_Warning"));
            Assert.NotEmpty(Side(1).spawnedSoldiers); // the first wave
            Assert.InRange(Seconds(TextOf("txt_Timer")), 65, 67);

            Crush(Side(0));
            Assert.Equal("Blue Victory", TextOf("txt_Victory"));
            int held = Seconds(TextOf("txt_TT"));
            Assert.StartsWith("You held your ground for\n", TextOf("txt_TT"));
            Assert.InRange(held, 66, 68);
            Wait(5); // on the end screen the clock has stopped
            Assert.Equal(held, PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer"));

            BackToMenu();
            Click("btn_SinglePlayerChallengeLevel");
            Assert.Equal("Your best time: " + held + " seconds", TextOf("txt_WideOpen_EndlessWavesTimer"));
        }

        [Fact]
        public void CrushTheFort_TheWinTimeIsShownAndKeptAsBest()
        {
            Start();
            Click("btn_SinglePlayerChallengeLevel");
            Click("btn_LoadSinglePlayerWideOpenCrushTheFort");
            Wait(6);
            Assert.Equal("Crush that fort!", TextOf("txt_Warning"));
            Assert.Equal(2, Side(1).spawnedSnowForts.Count);
            Wait(4);
            Assert.Equal("", TextOf("txt_Warning"));

            Crush(Side(1));
            Assert.Equal("Red Victory!", TextOf("txt_Victory"));
            Assert.Equal(1, PlayerPrefs.GetInt("SinglePlayerGameCount")); // counted at 8 s, not again at the win
            int time = Seconds(TextOf("txt_TT"));
            Assert.StartsWith("You crushed their fort in " + time + " seconds!", TextOf("txt_TT"));
            Assert.InRange(time, 10, 12);
            Assert.InRange(PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer"), time, time + 1);
            int best = PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer");
            string clock = TextOf("txt_Timer");
            Wait(5);
            Assert.Equal(clock, TextOf("txt_Timer")); // the HUD clock stops at the win

            BackToMenu();
            Click("btn_SinglePlayerChallengeLevel");
            Assert.Equal("Your best time: " + best + " seconds", TextOf("txt_WideOpen_CrushTheFortTimer"));
        }

        [Fact]
        public void BestTimes_AreKeptOnlyWhenBetter_AndALossSavesNone()
        {
            PlayerPrefs.SetInt("WideOpen_EndlessWavesTimer", 1000); // longer is better
            Start("ASFTF_SP_WideOpen_Endless_Blue");
            Wait(5);
            Assert.Equal(1000, PlayerPrefs.GetInt("WideOpen_EndlessWavesTimer"));

            Start("ASFTF_SP_WideOpen_CrushTheFort");
            Wait(6);
            Crush(Side(0));
            Assert.Equal("Wow... You, uh. Lost.", TextOf("txt_TT"));
            Assert.False(PlayerPrefs.HasKey("WideOpen_CrushTheFortTimer"));

            PlayerPrefs.SetInt("WideOpen_CrushTheFortTimer", 3); // shorter is better
            Start("ASFTF_SP_WideOpen_CrushTheFort");
            Wait(6);
            Crush(Side(1));
            Assert.Equal(3, PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer"));

            PlayerPrefs.SetInt("WideOpen_CrushTheFortTimer", 999);
            Start("ASFTF_SP_WideOpen_CrushTheFort");
            Wait(6);
            Crush(Side(1));
            Assert.InRange(PlayerPrefs.GetInt("WideOpen_CrushTheFortTimer"), 6, 8);
        }

        /// <summary>
        /// Every scripted scene sets up and shows its opening. Campaign 1 and 4 read the soldier they spawn in the
        /// frame they spawn it, before the host's own client has it (as on the phone): one exception, then the
        /// step goes on.
        /// </summary>
        [Fact]
        public void EveryScriptedScene_SetsUpAndShowsItsOpening_WithoutRepeatedExceptions()
        {
            var scenes = Enumerable.Range(1, 4).Select(i => "ASFTF_SP_Level" + i)
                .Concat(Enumerable.Range(1, 13).Select(i => "ASFTF_Campaign_" + i))
                .Concat(new[] { "ASFTF_SP_WideOpen_Endless_Blue", "ASFTF_SP_WideOpen_CrushTheFort" });
            foreach (string scene in scenes)
            {
                Start(scene);
                Wait(6);
                int allowed = scene == "ASFTF_Campaign_1" || scene == "ASFTF_Campaign_4" ? 1 : 0;
                Assert.True(Engine.ExceptionCount <= allowed, scene + ": " + Engine.LastException);
                if (Scenario.GetType().GetField("currentStep") != null)
                    Assert.True(Step >= 2, scene + " stopped at step " + Step);
                else
                    Assert.NotEqual("", TextOf("txt_Warning"));
                Assert.True(Side(0).setupComplete && Side(1).setupComplete, scene);
            }
        }
    }
}
