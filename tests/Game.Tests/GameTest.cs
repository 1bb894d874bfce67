using System;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test gets its own prefs file and boots the host's scenes as the program does.</summary>
    public abstract class GameTest : IDisposable
    {
        readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
            PlayerPrefs.Reload();
        }

        public void Dispose()
        {
            File.Delete(prefsFile);
        }

        /// <summary>Boots the host into a scene and draws its first frame.</summary>
        protected static void Start(string scene = "Main")
        {
            Boot.Start(scene);
            Engine.Step();
        }

        protected static string Click(string name) => Commands.Click(name);

        protected static void Wait(float seconds) => Commands.Wait(seconds);

        protected static void Tap(float x, float y) => Commands.Tap(x, y);

        protected static string Look() => Commands.Look();

        protected static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

        protected static bool Shown(string name) => GameObject.Find(name) != null;

        protected static bool Interactable(string button) => GameObject.Find(button).GetComponent<Button>().interactable;

        /// <summary>The player's spawner and the other side's, in a game scene.</summary>
        protected static Spawner Me => UnityEngine.Object.FindObjectsOfType<Spawner>().Single(s => s.isLocalPlayer);

        protected static Spawner Ai => UnityEngine.Object.FindObjectsOfType<Spawner>().Single(s => !s.isLocalPlayer);

        /// <summary>Places a fort, snowman or barrier built at once, as the scripted levels do.</summary>
        protected static void PlaceBuilt(Spawner side, GameObject prefab, float x)
        {
            side.currentSelection = UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0.1f, -10), Quaternion.identity);
            side.placing = true;
            if (prefab == side.fortPrefab)
                side.placeFort(true);
            else if (prefab == side.snowmanPrefab)
                side.placeSnowman(true);
            else
                side.placeBarrier(true);
        }

        /// <summary>Runs the game until done holds, failing past the given game time.</summary>
        protected static void Until(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.1f)
                Wait(0.1f);
            Assert.True(done(), "not within " + seconds + " s");
        }

        /// <summary>Restarts the program on the same prefs file, as closing and opening the app does.</summary>
        protected static void Restart(string scene = "Main")
        {
            PlayerPrefs.Reload();
            Start(scene);
        }
    }
}
