/*
 * Runs the Main scene as a player would and checks each menu job through PlayerPrefs, the MainMenu
 * component's fields, and what Look and Shown report. Prefs are set before Start to stage saved
 * state, and Restart reloads the scene so a test can show which choices outlast a launch. MusicIs
 * and SoundIs each check one setting three ways: its pref, the audio it drives and its button
 * icon, so a toggle test fails if any of the three falls out of step. Click returns an empty
 * string for a press that went through and a message naming the reason for a refused one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Main scene's jobs, run through the host as the player would: click, wait, look.</summary>
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Looked up again on every use, so after Restart it returns the new scene's MainMenu
        /// rather than the destroyed one.
        /// </summary>
        static MainMenu Menu => UnityEngine.Object.FindObjectOfType<MainMenu>();
        /// <summary>
        /// Finds a child of the button by name and reads its Image; the audio toggles show their
        /// state through these child icons.
        /// </summary>
        static Image Icon(Button button, string child) => button.transform.Find(child).GetComponent<Image>();
        /// <summary>
        /// The label is taken to be the button's first child.
        /// </summary>
        static Color LabelColor(Button button) => button.transform.GetChild(0).GetComponent<Text>().color;

        static void MusicIs(bool on)
        {
            // The pref stores on as 1 and off as 0.
            Assert.Equal(on ? 1 : 0, PlayerPrefs.GetInt("Music"));
            Assert.Equal(!on, Menu.musicAudioSource.mute);
            // Music on shows a black icon; any other colour counts as off.
            Assert.Equal(on, Icon(Menu.btn_Music, "Music").color == Color.black);
        }

        static void SoundIs(bool on)
        {
            Assert.Equal(on ? 1 : 0, PlayerPrefs.GetInt("Sound"));
            // Sound off sets the global listener volume to 0 rather than muting a source; on gives
            // exactly 1.
            Assert.Equal(on ? 1f : 0f, AudioListener.volume);
            Assert.Equal(on, Icon(Menu.btn_Sound, "SoundWaves").enabled);
        }

        [Fact]
        public void MusicToggle_FlipsPref_MuteAndIcon_AndSurvivesRestart()
        {
            Start();
            MusicIs(true);
            Click("btn_Music");
            MusicIs(false);
            // After Restart, the off state must come back from the pref alone.
            Restart();
            MusicIs(false);
            Click("btn_Music");
            MusicIs(true);
        }

        [Fact]
        public void SoundToggle_FlipsPref_ListenerVolumeAndWaves_AndSurvivesRestart()
        {
            Start();
            SoundIs(true);
            Click("btn_Sound");
            SoundIs(false);
            Restart();
            SoundIs(false);
            Click("btn_Sound");
            SoundIs(true);
        }

        [Fact]
        public void ChallengeModeToggle_FlipsPref_AndLabel_LeavesSoundAlone_AndSurvivesRestart()
        {
            Start();
            // Challenge mode starts on, shown by a black label; turning it off makes the label
            // red.
            Assert.Equal(Color.black, LabelColor(Menu.btn_ToggleChallengeMode));
            Click("btn_ToggleChallengeMode");
            // GetInt's default of 1 makes a missing key read as on, so this checks that the key
            // was actually written as 0.
            Assert.Equal(0, PlayerPrefs.GetInt("ChallengeModeOn", 1));
            Assert.Equal(Color.red, LabelColor(Menu.btn_ToggleChallengeMode));

            Restart();
            Assert.Equal(Color.red, LabelColor(Menu.btn_ToggleChallengeMode));
            SoundIs(true); // the sound setting is not the challenge setting
            Click("btn_ToggleChallengeMode");
            Assert.Equal(1, PlayerPrefs.GetInt("ChallengeModeOn", 1));
            Assert.Equal(Color.black, LabelColor(Menu.btn_ToggleChallengeMode));
        }

        [Fact]
        public void Relics_EquipUpToTwoSlots_AThirdEvictsTheFirst_AndClickingAgainUnequips()
        {
            // Owned relics are staged as nonzero prefs; once a relic is equipped, its 'Active' key
            // holds the same number, 1, 2 and 300 below.
            PlayerPrefs.SetInt("PerfectSnowBall", 1);
            PlayerPrefs.SetInt("UltimateShovel", 2);
            PlayerPrefs.SetInt("UltimateShield", 300);
            Start();
            Assert.Equal("No items equipped", TextOf("txt_Bonuses"));

            Click("btn_UltimateSnowball");
            Click("btn_UltimateShovel");
            // The two relics fill both slots in click order: the snowball in slot 1, the shovel in
            // slot 2.
            Assert.Equal(1, PlayerPrefs.GetInt("PerfectSnowBallActive"));
            Assert.Equal(2, PlayerPrefs.GetInt("UltimateShovelActive"));
            Assert.Contains("Slot 1: Ultimate Snowball", TextOf("txt_Bonuses"));
            Assert.Contains("Slot 2: The Shovel of Kione", TextOf("txt_Bonuses"));

            Click("btn_UltimateShield"); // a third relic past ItemSlots (2): the first in key order goes
            // The evicted relic's Active key drops to 0 while the shovel keeps its 2.
            Assert.Equal(0, PlayerPrefs.GetInt("PerfectSnowBallActive"));
            Assert.Equal(2, PlayerPrefs.GetInt("UltimateShovelActive"));
            Assert.Equal(300, PlayerPrefs.GetInt("UltimateShieldActive"));
            Assert.DoesNotContain("Snowball", TextOf("txt_Bonuses"));
            // After the eviction, the shield is listed in slot 2.
            Assert.Contains("Slot 2: EPIC Jotun Shield", TextOf("txt_Bonuses"));

            Restart();
            // After the reload the shovel is listed as slot 1, since the snowball's Active key is
            // 0.
            Assert.Contains("Slot 1: The Shovel of Kione", TextOf("txt_Bonuses"));
            Click("btn_UltimateShovel");
            Click("btn_UltimateShield");
            // Clicking an equipped relic again unequips it and writes 0; with both cleared, the
            // text returns to 'No items equipped'.
            Assert.Equal(0, PlayerPrefs.GetInt("UltimateShovelActive"));
            Assert.Equal(0, PlayerPrefs.GetInt("UltimateShieldActive"));
            Assert.Equal("No items equipped", TextOf("txt_Bonuses"));
        }

        [Fact]
        public void UnownedRelic_ButtonStaysHidden_AndCannotBeEquipped()
        {
            PlayerPrefs.SetInt("PerfectSnowBall", 1);
            PlayerPrefs.SetInt("UltimateShovel", 2);
            Start();
            Click("btn_UltimateSnowball");
            Click("btn_UltimateShovel");

            // With no DogBone pref the button stays inactive, and Click refuses it with 'no active
            // btn_DogBone' instead of pressing it.
            Assert.False(Menu.btn_DogBone.gameObject.activeSelf);
            Assert.Equal("no active btn_DogBone", Click("btn_DogBone"));
            Assert.Equal(0, PlayerPrefs.GetInt("DogBoneActive"));
            // The refused click leaves both equipped slots as they were.
            Assert.Equal(1, PlayerPrefs.GetInt("PerfectSnowBallActive"));
            Assert.Equal(2, PlayerPrefs.GetInt("UltimateShovelActive"));
        }

        [Fact]
        public void RelicFoundPopup_ShowsEachPendingRelicInTurn_ThenBackRestoresTheMenu()
        {
            // An Initial key of 1 marks a relic found but not yet announced; showing its popup
            // sets the key to 2.
            PlayerPrefs.SetInt("InitialPerfectSnowBall", 1);
            PlayerPrefs.SetInt("InitialUltimateShield", 1);
            Start();
            // While the popup is up, the main panel and the about button are hidden.
            Assert.False(Shown("Panel_MainMenu"));
            Assert.False(Shown("btn_AboutMe"));
            Assert.Equal("You found the Heart of a Comet!", TextOf("txt_RelicInformationTitle"));
            Assert.Equal(2, PlayerPrefs.GetInt("InitialPerfectSnowBall"));

            // Back moves on to the next pending relic rather than closing the popup.
            Click("btn_RelicInformationBack");
            Assert.Contains("Jotun Shield!", TextOf("txt_RelicInformationTitle"));
            Assert.Equal(2, PlayerPrefs.GetInt("InitialUltimateShield"));

            // The second Back finds nothing pending, closes the popup and shows the menu again.
            Click("btn_RelicInformationBack");
            Assert.False(Menu.Panel_RelicInformation.activeSelf);
            Assert.True(Shown("Panel_MainMenu"));
            Assert.True(Shown("btn_AboutMe"));
            Assert.True(Shown("btn_ASFTF2"));

            Restart(); // shown relics are not shown again
            // Keys already at 2 are skipped on load, so the popup stays closed.
            Assert.False(Menu.Panel_RelicInformation.activeSelf);
        }

        [Theory]
        [InlineData("btn_SinglePlayerOpenLevel", "Panel_SinglePlayerLevelSelect")]
        [InlineData("btn_SinglePlayerChallengeLevel", "Panel_ChallengeLevelSelect")]
        [InlineData("btn_SinglePlayerCampaignLevel", "Panel_CampaignLevelSelect")]
        public void LevelSelect_CoversTheMenu_AndBackRestoresIt(string open, string panel)
        {
            Start();
            // The panel's position is recorded so the test can check that Back puts it back in
            // exactly the same spot.
            Vector3 home = GameObject.Find("Panel_MainMenu").transform.position;
            Click(open);
            Assert.True(Shown(panel));
            Assert.False(Shown("btn_ASFTF2"));
            // Look must no longer list the button that opened the panel.
            Assert.DoesNotContain("[" + open + "]", Look()); // the main panel is moved off screen

            Click("btn_SinglePlayerBack");
            Assert.False(Shown(panel));
            Assert.True(Shown("btn_ASFTF2"));
            // Back hides the select panel and restores the main panel to its recorded position.
            Assert.Equal(home, GameObject.Find("Panel_MainMenu").transform.position);
        }

        [Fact]
        public void SinglePlayerSelect_MarksOnlyCompletedLevels()
        {
            PlayerPrefs.SetInt("SP_Level2Completed", 1);
            Start();
            Click("btn_SinglePlayerOpenLevel");
            // Look lists a '* Completed' line directly under a finished level's button; level 1
            // has no SP_Level1Completed pref and gets none.
            Assert.DoesNotContain("[btn_Level1]\n* Completed", Look());
            Assert.Contains("[btn_Level2]\n* Completed", Look());
        }

        [Fact]
        public void ChallengeSelect_ShowsBestTime_OrNoTimeYet()
        {
            PlayerPrefs.SetInt("WideOpen_EndlessWavesTimer", 95);
            Start();
            Click("btn_SinglePlayerChallengeLevel");
            // A saved value of 95 is printed in seconds; a missing key prints the no-time text
            // instead.
            Assert.Equal("Your best time: 95 seconds", TextOf("txt_WideOpen_EndlessWavesTimer"));
            Assert.Equal("You don't have a time yet.", TextOf("txt_WideOpen_CrushTheFortTimer"));
        }

        [Fact]
        public void CampaignSelect_LightsSavedStars_AndLocksTheLevelAfterAStarlessOne()
        {
            // Campaign_Level11 holds the stars earned there; a value of 2 lights two star lines
            // under its button.
            PlayerPrefs.SetInt("Campaign_Level11", 2);
            Start();
            Click("btn_SinglePlayerCampaignLevel");
            Assert.Contains("[btn_Campaign11]\n* Star1\n* Star2\n[btn_Campaign12]", Look());
            // Level 12 is open because level 11 has stars; level 13 is locked because level 12 has
            // none.
            Assert.True(GameObject.Find("btn_Campaign12").GetComponent<Button>().interactable);
            Assert.False(GameObject.Find("btn_Campaign13").GetComponent<Button>().interactable);

            // Click refuses the locked button with 'is not interactable', and the scene stays
            // Main.
            Assert.Equal("btn_Campaign13 is not interactable", Click("btn_Campaign13"));
            Assert.Equal("Main", Engine.SceneName);
        }

        [Theory]
        [InlineData(null, "btn_Lobby", "NetworkLobby")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level1", "ASFTF_SP_Level1")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level2", "ASFTF_SP_Level2")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level3", "ASFTF_SP_Level3")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_Level4", "ASFTF_SP_Level4")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_LoadSinglePlayerWideOpenSmall", "ASFTF_SP_WideOpen_Small")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_LoadSinglePlayerWideOpen", "ASFTF_SP_WideOpen")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_LoadSinglePlayerTwoHills", "ASFTF_SP_TwoHills")]
        [InlineData("btn_SinglePlayerOpenLevel", "btn_LoadSinglePlayerBigHill", "ASFTF_SP_BigHill")]
        [InlineData("btn_SinglePlayerChallengeLevel", "btn_LoadSinglePlayerWideOpenEndlessBlue", "ASFTF_SP_WideOpen_Endless_Blue")]
        [InlineData("btn_SinglePlayerChallengeLevel", "btn_LoadSinglePlayerWideOpenCrushTheFort", "ASFTF_SP_WideOpen_CrushTheFort")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign1", "ASFTF_Campaign_1")]
        [InlineData("btn_SinglePlayerCampaignLevel", "btn_Campaign11", "ASFTF_Campaign_11")]
        public void StartButton_LoadsItsScene(string open, string button, string scene)
        {
            Start();
            // A null open means the start button sits on the main panel and needs no select panel
            // opened first.
            if (open != null)
                Click(open);
            // An empty result means the press went through; the loaded scene's name is then
            // checked.
            Assert.Equal(string.Empty, Click(button));
            Assert.Equal(scene, Engine.SceneName);
        }

        [Fact]
        public void About_OpensAndBackReturnsToTheMenu()
        {
            Start();
            Click("btn_AboutMe");
            Assert.True(Shown("Panel_AboutMe"));
            Click("btn_AboutDaltaNixBack");
            Assert.False(Shown("Panel_AboutMe"));
            Assert.True(Shown("Panel_MainMenu"));
            Assert.True(Shown("btn_AboutMe"));
        }

        [Fact]
        public void SignIn_Fails_LeaderboardAndAchievementsStayDisabled()
        {
            Start();
            // The first Start already records that the sign-in invitation was made.
            Assert.Equal(1, PlayerPrefs.GetInt("InvitedToGooglePlay")); // first launch asked once
            Vector3 login = Menu.btn_GooglePlayLogin.transform.position;
            // The active pref and the name label are switched on first, so the failed sign-in can
            // be seen turning them back off.
            PlayerPrefs.SetInt("GooglePlayActive", 1);
            Menu.txt_PlayerName.enabled = true;
            Assert.Equal(string.Empty, Click("btn_GooglePlayLogin")); // the stand-in answers "not signed in"
            Assert.Equal(0, PlayerPrefs.GetInt("GooglePlayActive"));
            Assert.Equal(string.Empty, PlayerPrefs.GetString("GooglePlayName"));
            Assert.False(Menu.txt_PlayerName.enabled);
            // A failed sign-in leaves the login button where it was.
            Assert.Equal(login, Menu.btn_GooglePlayLogin.transform.position);
            // Leaderboard and achievements refuse clicks with 'is not interactable', while the
            // single-player stats text stays enabled.
            Assert.Equal("btn_Leaderboard is not interactable", Click("btn_Leaderboard"));
            Assert.Equal("btn_Achievements is not interactable", Click("btn_Achievements"));
            Assert.True(GameObject.Find("txt_Stats_SinglePlayer").GetComponent<Text>().enabled);
        }

        [Fact]
        public void MarchingSoldiers_WalkOnTheGround_AndLoopBehindTheRear()
        {
            Start();
            MainMenu menu = Menu;
            // directionModifier carries the marching direction's sign; multiplying by it lets one
            // range check either direction.
            int dir = menu.directionModifier;
            List<float> before = new List<float>();
            foreach (GameObject s in menu.soldiers)
                before.Add(s.transform.position.x);

            Wait(1f);
            for (int i = 0; i < 10; i++)
            {
                Transform t = ((GameObject)menu.soldiers[i]).transform;
                // After 1 s each of the first ten soldiers has moved 1.3 to 1.5 units forward,
                // about 1.4 per second, and stays between y -9 and -7.
                Assert.InRange((t.position.x - before[i]) * dir, 1.3f, 1.5f);
                Assert.InRange(t.position.y, -9f, -7f);
            }

            Wait(30f); // the front soldiers pass x = 15 and go round to the back
            // There are still ten soldiers. At about 1.4 units a second, 31 s carries each roughly
            // 43 units, so leaders that passed x 15 must have been moved to the rear for every x
            // times dir to stay within -70 to 15.1.
            Assert.Equal(10, menu.soldiers.Count);
            foreach (GameObject s in menu.soldiers)
                Assert.InRange(s.transform.position.x * dir, -70f, 15.1f);
        }

        [Fact]
        public void LobbyLabel_ReadsNetworkLobby_AndDoesNotBlink()
        {
            Start();
            Text label = GameObject.Find("btn_Lobby").transform.Find("Text").GetComponent<Text>();
            HashSet<Color> seen = new HashSet<Color>();
            // Ninety samples 0.02 s apart cover about 1.8 s, and the HashSet collects every colour
            // the label shows in that time.
            for (int frame = 0; frame < 90; frame++)
            {
                Wait(0.02f);
                seen.Add(label.color);
            }
            Assert.Equal("Network Lobby", label.text);
            // Yellow never appearing in any sample is what counts as the label not blinking.
            Assert.DoesNotContain(Color.yellow, seen);
        }

        [Fact]
        public void StartUp_SeedsMissingPrefs_KeepsSavedChoices_AndClearsChallengeState()
        {
            // Staged before Start: Sound 0 must survive, MainMenuViews 4 must be counted up, and
            // the leftover challenge state must be cleared.
            PlayerPrefs.SetInt("Sound", 0);
            PlayerPrefs.SetInt("MainMenuViews", 4);
            PlayerPrefs.SetInt("AcceptingAChallenge", 1);
            PlayerPrefs.SetString("LastMPResult", "Won");
            Start();

            SoundIs(false);
            MusicIs(true);
            // Each start adds one view, so 4 becomes 5.
            Assert.Equal(5, PlayerPrefs.GetInt("MainMenuViews"));
            Assert.Equal(0, PlayerPrefs.GetInt("AcceptingAChallenge"));
            Assert.Equal(string.Empty, PlayerPrefs.GetString("LastMPResult"));
            // Missing keys are seeded: two item slots, the relic and stats keys, and
            // Campaign_Level10 at 3, while Campaign_Level11 is not created.
            Assert.Equal(2, PlayerPrefs.GetInt("ItemSlots"));
            foreach (string key in new[] { "PerfectSnowBall", "UltimateShovel", "UltimateShield", "DogBone", "WingedBoots", "SnowmanToque", "StructuresBuilt", "SinglePlayerGameCount", "enemySoldiersKilled" })
                Assert.True(PlayerPrefs.HasKey(key), key);
            Assert.Equal(3, PlayerPrefs.GetInt("Campaign_Level10"));
            Assert.False(PlayerPrefs.HasKey("Campaign_Level11"));
        }

        [Fact]
        public void RouteToLobby_HidesTheMenu_AndSendsThePlayerOnOnce()
        {
            // With RouteToLobby at 1 the menu forwards straight to the lobby, and
            // AcceptingAChallenge is kept on this route, unlike a normal start, which clears it.
            PlayerPrefs.SetInt("RouteToLobby", 1);
            PlayerPrefs.SetInt("AcceptingAChallenge", 1);
            Start();
            // The flag is cleared before the jump, so the next start stays in Main.
            Assert.Equal(0, PlayerPrefs.GetInt("RouteToLobby"));
            Assert.Equal(1, PlayerPrefs.GetInt("AcceptingAChallenge")); // the challenge is being accepted
            // Canvas and camera are off while the scene change is pending, and the lobby loads
            // within 0.1 s.
            Assert.False(Shown("Canvas"));
            Assert.False(UnityEngine.Object.FindObjectOfType<Camera>().enabled);
            Wait(0.1f);
            Assert.Equal("NetworkLobby", Engine.SceneName);

            Restart();
            Wait(0.1f);
            Assert.Equal("Main", Engine.SceneName);
            Assert.True(Shown("Canvas"));
        }

        [Theory]
        [InlineData(-500f, true)]  // more than 180 s since the last ad: one is shown and the time stored
        [InlineData(1000f, false)] // stored by a longer earlier session: no ad until Time.time passes it
        public void AdTimer_ShowsAnAdOnlyAfterThreeMinutes(float lastAd, bool shown)
        {
            // Start compares the stored time with Time.time, which is near 0 at load. For -500, 0
            // − (−500) = 500 is past 180, so an ad is shown and the new time (0 to 1) is stored;
            // for 1000, 0 − 1000 is negative and 1000 is left as it was.
            PlayerPrefs.SetFloat("TimeSinceLastAdvertisement", lastAd);
            Start();
            float stored = PlayerPrefs.GetFloat("TimeSinceLastAdvertisement");
            if (shown)
                Assert.InRange(stored, 0f, 1f);
            else
                Assert.Equal(lastAd, stored);
        }

        [Fact]
        public void Achievements_NothingUnlocked_WhenSignInFails()
        {
            PlayerPrefs.SetInt("GooglePlayActive", 1);
            // Kills, structures built, high scores for levels 10 to 13 and three stars on all
            // thirteen campaign levels are staged; because sign-in fails, none of the achievement
            // keys may be written.
            PlayerPrefs.SetInt("enemySoldiersKilled", 1000);
            PlayerPrefs.SetInt("StructuresBuilt", 200);
            for (int level = 10; level <= 13; level++)
                PlayerPrefs.SetInt("SPLevel" + level + "HighestScore", 10);
            for (int level = 1; level <= 13; level++)
                PlayerPrefs.SetInt("Campaign_Level" + level, 3);
            Start();

            // The failed sign-in during Start clears GooglePlayActive.
            Assert.Equal(0, PlayerPrefs.GetInt("GooglePlayActive"));
            foreach (string a in new[] { "you_monster", "master_builder", "builder_of_builders", "master_builder_of_master_builders", "snow_general", "winter_relics_completed", "winter_relics_completed_3_stars" })
                Assert.False(PlayerPrefs.HasKey("achievement_" + a), a);
            Assert.False(Menu.btn_Leaderboard.interactable);
            Assert.False(Menu.btn_Achievements.interactable);
        }
    }
}
