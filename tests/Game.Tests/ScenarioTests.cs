using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ScenarioTests : GameTest
    {
        readonly ITestOutputHelper output;
        public ScenarioTests(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Probe()
        {
            var scenes = new System.Collections.Generic.List<string>();
            for (int i = 1; i <= 4; i++) scenes.Add("ASFTF_SP_Level" + i);
            for (int i = 1; i <= 13; i++) scenes.Add("ASFTF_Campaign_" + i);
            scenes.Add("ASFTF_SP_WideOpen_Endless_Blue");
            scenes.Add("ASFTF_SP_WideOpen_CrushTheFort");
            foreach (string s in scenes)
            {
                var sw = new StringWriter();
                var old = Console.Out;
                Console.SetOut(sw);
                try { Start(s); Wait(10); for (int k = 0; k < 5; k++) { Click("btn_Continue"); Wait(2); } }
                catch (Exception e) { sw.WriteLine("THROW " + e); }
                Console.SetOut(old);
                output.WriteLine("== " + s + " exceptions " + Engine.ExceptionCount);
                string log = sw.ToString();
                output.WriteLine(log.Length > 3000 ? log.Substring(0, 3000) : log);
            }
        }
    }
}
