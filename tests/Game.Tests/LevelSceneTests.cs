/*
 * Drives level and campaign scenes through the test host and checks what their scripts leave on
 * the field, reading positions from the '(x, y)' part of Look's lines. ReadUntil builds on Dialog
 * to press through a conversation until a given prompt shows. Every campaign test that needs a
 * later prompt calls ReadUntil first and only then clicks the unit or path buttons that prompt
 * waits for. A test fails at the first assertion whose wait runs out.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the levels' scripts stand on: a ground wide enough for them, the upper row and its path, campaign 10's snowball.</summary>
    public class LevelSceneTests : GameTest
    {

        /// <summary>The units and structures that look shows at or above height y.</summary>
        static string[] Above(float y) => Look().Split('\n').Where(l => l.Contains(" at (")
            && float.Parse(l.Split(", ")[1].Split(')')[0], CultureInfo.InvariantCulture) >= y).ToArray();

        /// <summary>The dialog or tutorial text on screen, if any.</summary>
        static string Dialog() => new[] { "txt_CampaignDialogRed", "txt_CampaignDialogBlue", "txt_Tutorial" }.Where(Shown).Select(TextOf).FirstOrDefault() ?? "";

        /// <summary>Reads the dialogs, pressing Continue once for each (again if one stays 6 s), until the one starting with text shows.</summary>
        static void ReadUntil(string text)
        {
            // read holds the last dialog text that was answered, so a text still on screen after
            // its press is not pressed again at once; it starts null, so the first dialog always
            // counts as new.
            string read = null;
            // At most 90 rounds of 1 s. shown counts rounds since the last press; a press resets
            // it to 0 and the loop's own increment then steps it to 1.
            for (int i = 0, shown = 0; i < 90 && !Dialog().StartsWith(text); i++, shown++)
            {
                // A press happens on a new text, or on the same text once more than 6 rounds
                // (seven 1 s waits) have passed since the last press, for a dialog that did not
                // close on the first press. An empty Dialog is never pressed.
                if (Dialog() != "" && (Dialog() != read || shown > 6))
                {
                    read = Dialog();
                    shown = 0;
                    // The blue dialog has its own Continue button; the red dialog and the tutorial
                    // both use btn_Continue.
                    Click(Shown("txt_CampaignDialogBlue") ? "btn_ContinueBlue" : "btn_Continue");
                }
                Wait(1);
            }
            // If 90 rounds pass without the text, this fails and shows the dialog left on screen.
            Assert.StartsWith(text, Dialog());
        }

        [Fact]
        public void Campaign2_PlaysOnPastSecuringTheRelic_AsTheEnemyBuildsOnInTheField()
        {
            Start();
            Click("btn_SinglePlayerCampaignLevel");
            Click("btn_Campaign2");
            // Each ReadUntil stops at a prompt that waits for a unit or fort button, so the click
            // after it answers that prompt.
            ReadUntil("Quickly! Send a defender");
            Click("btn_Defender");
            ReadUntil("While you keep an eye on that defender.");
            Click("btn_Snowfort");
            Wait(0.7f);
            Tap(-8, 1);
            Wait(1);
            Click("btn_Builder");
            // Up to 30 rounds of about 3 s each, sending a hurler and a defender every round,
            // until the relic dialog appears.
            for (int i = 0; i < 30 && !Dialog().StartsWith("Securing relic..."); i++)
            {
                Wait(1);
                Click("btn_Hurler"); // the builder's cover
                Click("btn_Defender");
                Wait(2);
            }
            Assert.StartsWith("Securing relic...", Dialog());

            // The enemy builds on from its first fort, 50 past its spawner, leftwards into the field.
            Until(() => Ai.spawnedSnowForts.Count + Ai.spawnedSnowmen.Count > 1, 120);
            // Skip(1) leaves out the enemy's first fort; only the snowmen and the forts built
            // after it must lie between x 0 and 45.
            Assert.All(Ai.spawnedSnowmen.Cast<Component>().Concat(Ai.spawnedSnowForts.Cast<Component>().Skip(1)),
                c => Assert.InRange(c.transform.position.x, 0, 45));
        }

        [Fact]
        public void Tutorial3_IsWonByTurningThePathUpTheHill()
        {
            Start();
            Click("btn_SinglePlayerOpenLevel");
            Click("btn_Level3");
            Wait(4);
            // Presses Continue at most 12 times, one second apart, until Interactable reports the
            // path control as usable.
            for (int i = 0; i < 12 && !Interactable("btn_PathControl0"); i++)
            {
                Click("btn_Continue");
                Wait(1);
            }
            Assert.Equal("Click the control point so that the arrow points up the hill.", TextOf("txt_Tutorial"));
            Click("btn_PathControl0");
            Until(() => Shown("txt_Tutorial"), 20);
            Assert.StartsWith("Looks like that builder will make it.", TextOf("txt_Tutorial"));
            Click("btn_Continue");

            // Up to 30 s for the completion pref to be written; after that no enemy fort (faction
            // 1) may remain in Look's list.
            Until(() => PlayerPrefs.GetInt("SP_Level3Completed") == 1, 30);
            Assert.DoesNotContain(Look().Split('\n'), l => l.StartsWith("SnowFort faction 1"));
        }

        [Fact]
        public void Campaign5_TheUpperFortAndTheSoldiersBesideIt_StayOnTheUpperRow()
        {
            Start("ASFTF_Campaign_5");
            Wait(10);
            // Above keeps the Look lines containing ' at (' whose y, the text between the first ',
            // ' and the next ')', is at least 5.9; InvariantCulture keeps '.' the decimal mark on
            // any machine. The fort's line '(-6.0, 6.1)' yields 6.1 and passes.
            string[] upper = Above(5.9f);
            // Exactly four pieces on the upper row: the fort and the two catapults are matched
            // below, the fourth is only counted.
            Assert.Equal(4, upper.Length);
            Assert.Contains(upper, l => l.StartsWith("SnowFort faction 1 at (-6.0, 6.1)"));
            Assert.Equal(2, upper.Count(l => l.StartsWith("Catapult faction 1")));
        }

        [Fact]
        public void Campaign10_SoldiersSentUpThePathRollTheSnowballDownIntoTheEnemyForts()
        {
            Start("ASFTF_Campaign_10");
            ReadUntil("Take this base");
            Click("btn_Continue");
            // uphill turns true only when a path press goes through, and once true the control is
            // not pressed again, so the path is turned once.
            bool uphill = false;
            // Up to 80 rounds of 3 s; the loop ends early once Look shows the enemy fort at (45.0,
            // -0.5) with health 0.
            for (int i = 0; i < 80 && !Look().Contains("SnowFort faction 1 at (45.0, -0.5) health 0"); i++)
            {
                Click("btn_Hurler");
                Click("btn_Defender");
                if (!uphill && Look().Contains("SnowFort faction 0 at (-38.0")) // the outpost is ours: up the hill
                    uphill = Click("btn_PathControl0") == string.Empty;
                Wait(3);
            }
            Assert.True(uphill);
            Assert.Contains("SnowFort faction 1 at (45.0, -0.5) health 0", Look());
            Assert.True(GameObject.Find("RollingSnowball").transform.position.x > 40, "the snowball rolled down into their base");
        }

        [Fact]
        public void Campaign10_TheRollingSnowball_FlattensASoldierItRollsInto()
        {
            Start("ASFTF_Campaign_10");
            Wait(1);
            Ai.NetworkhurlerReady = true;
            Ai.spawnSoldier(0);
            Wait(0.1f);
            // Last() takes the newest entry of spawnedSoldiers, the one spawnSoldier(0) added
            // before the 0.1 s wait ended.
            Soldier enemy = Ai.spawnedSoldiers.Cast<Soldier>().Last();
            enemy.CallRpc_SetLane(1); // up on the hill, in the snowball's way
            enemy.transform.position = new Vector3(15, 6.1f, 0);
            // Gives the snowball a leftward velocity of 6 units per second; the test then allows 3
            // s for the soldier's health to reach 0.
            GameObject.Find("RollingSnowball").GetComponent<Rigidbody2D>().velocity = new Vector2(-6, 0); // as a push sends it
            Until(() => enemy.health == 0, 3);
        }
    }
}
