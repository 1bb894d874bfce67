using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class RuleTests : GameTest
    {
        readonly ITestOutputHelper output;
        public RuleTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Scratch()
        {
            Start("ASFTF_SP_WideOpen_Small");
            Wait(1);
            output.WriteLine(Look());
            foreach (Spawner s in Object.FindObjectsOfType<Spawner>())
                output.WriteLine($"spawner f{s.faction} local={s.isLocalPlayer} ai={s.AI} pos={s.transform.position} cur={s.currentPosition} credits={s.credits}");
            Spawner me = Object.FindObjectsOfType<Spawner>().First(s => s.isLocalPlayer);
            me.CallCmd_PlaceFort(new Vector3(-15, 0.33f, 0), 0, true, 1);
            Wait(2);
            SnowFort fort = (SnowFort)me.spawnedSnowForts[0];
            output.WriteLine($"fort built={fort.built} slots={string.Join(",", fort.slots.Select(s => s == null ? "null" : s.name + " a" + s.active + " c" + s.closed + " f" + s.faction + " " + s.transform.position))}");
            output.WriteLine(Look());
        }
    }
}
