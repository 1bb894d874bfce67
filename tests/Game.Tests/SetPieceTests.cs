/*
 * Checks campaign and launch behaviour end to end: campaign 13's placed garrison settles on the
 * ground, campaign 5 opened directly plays its dialog before its build buttons, and two launches
 * fed identical commands end in different fights. The first two tests drive the shared GameTest
 * helpers, while the third runs Program.Main itself, so each of its runs is a separate launch.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 14: campaign set pieces on the ground, campaign 5's start, and each launch's own game.</summary>
    public class SetPieceTests : GameTest
    {
        [Fact]
        public void Campaign13_TheGarrisonPlacedOnTheFieldStandsOnTheGround()
        {
            PlayerPrefs.SetInt("Campaign_Level12", 1); // level 12 won
            Start();
            Click("btn_SinglePlayerCampaignLevel");
            Click("btn_Campaign13");
            Wait(10);
            // The soldiers away from the spawners (x -48.7 and beyond): the four the level places at y -0.5.
            var field = Regex.Matches(Look(), @"(?:Hurler|Defender|Builder) faction \d at \(([-\d.]+), ([-\d.]+)\)")
                .Select(m => (x: float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), y: float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)))
                .Where(p => Math.Abs(p.x) < 40).ToList();
            // Keeping |x| under 40 drops the units near either spawner, so exactly four remain,
            // and each must lie within 0.2 of y 0 rather than at the placed -0.5.
            Assert.Equal(4, field.Count);
            Assert.All(field, p => Assert.InRange(p.y, -0.2f, 0.2f));
        }

        [Fact]
        public void Campaign5_OpenedAtOnce_ShowsItsDialogThenItsBuildButtons()
        {
            Start();
            Click("btn_SinglePlayerCampaignLevel");
            Click("btn_Campaign5");
            Wait(5);
            Assert.StartsWith("These forts could be our first real foothold", TextOf("txt_CampaignDialogRed"));
            // Unlike the campaign 13 test, no earlier level is marked won; three Continue clicks,
            // three seconds apart, end the dialog before the hurler button is listed.
            for (int i = 0; i < 3; i++)
            {
                Click("btn_Continue");
                Wait(3);
            }
            Assert.Contains("[btn_Hurler]", Look());
        }

        /// <summary>
        /// Feeds the commands to Program.Main as console input and returns its output from the last
        /// "scene:" onward, which is the final look; finally restores both streams even if Main
        /// throws.
        /// </summary>
        static string Launch(string commands)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter seen = new StringWriter();
            Console.SetIn(new StringReader(commands));
            Console.SetOut(seen);
            try { Program.Main(new string[0]); }
            finally { Console.SetIn(input); Console.SetOut(output); }
            string text = seen.ToString();
            return text.Substring(text.LastIndexOf("scene:")); // what look showed
        }

        [Fact]
        public void TwoLaunches_PlayingTheSameCommands_GiveDifferentFights()
        {
            string play = "click btn_SinglePlayerOpenLevel\nclick btn_LoadSinglePlayerWideOpenSmall\nclick btn_Hurler\nwait 60\nlook\nquit\n";
            // The same commands end in different final scenes, so each launch plays its own fight.
            Assert.NotEqual(Launch(play), Launch(play));
        }
    }
}
