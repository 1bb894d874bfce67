using UnityEngine;

namespace GameHost
{
    /// <summary>What Unity does when the game starts: the build's scenes are known, the prefabs exist, the first scene loads.</summary>
    public static class Boot
    {
        public static void Start(string scene = "Main")
        {
            Engine.Reset();
            Prefabs.Build();
            MainScene.Register();
            LobbyScene.Register();
            GameScenes.Register();
            Engine.LoadSceneNow(scene);
        }
    }
}
