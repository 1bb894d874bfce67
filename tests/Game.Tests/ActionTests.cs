using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ActionTests : GameTest
    {
        readonly ITestOutputHelper o;
        public ActionTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            Start("ASFTF_SP_WideOpen_Small");
            Wait(5);
            o.WriteLine(Look());
            var sp = Object.FindObjectsOfType<Spawner>().First(s => s.isLocalPlayer);
            o.WriteLine($"faction {sp.faction} credits {sp.credits} energy {sp.currentEnergy} cam {Camera.main.transform.position}");
        }
    }
}
