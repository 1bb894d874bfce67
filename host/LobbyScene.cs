using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The NetworkLobby scene (build index 1): the lobby manager (kept between scenes, made only when
    /// none exists) with its info and countdown panels, the address field, the host/join buttons that
    /// NetworkManager_Custom wires, and a way back to the menu.
    /// </summary>
    public static class LobbyScene
    {
        /// <summary>The lobby's player entry (asset, rebuilt on each Boot).</summary>
        public static GameObject LobbyPlayerPrefab;

        public const string PlayScene = "ASFTF_MP_WideOpen";

        public static void Register()
        {
            LobbyPlayerPrefab = Engine.Prefab("LobbyPlayer");
            LobbyPlayerPrefab.AddComponent<NetworkIdentity>();
            LobbyPlayerPrefab.AddComponent<LobbyPlayer>();
            Engine.RegisterScene("NetworkLobby", 1, BuildScene);
        }

        static void BuildScene()
        {
            GameObject cam = Build.Obj("Main Camera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 10;

            // Makes the EventSystem when the scene has none.
            Build.Obj("EventSystemChecker").AddComponent<EventSystemChecker>();

            // Made before NetworkManager_Custom, so it wakes first and is NetworkManager.singleton.
            if (Object.FindObjectOfType<LobbyManager>() == null)
                LobbyManagerObject();

            GameObject canvasGO = Build.Obj("Canvas");
            canvasGO.AddComponent<RectTransform>();
            canvasGO.AddComponent<Canvas>();
            Transform canvas = canvasGO.transform;

            // The address field: what is typed shows in its "Text" child.
            Build.Image("txt_IPAddress", canvas);
            Build.Text("Text", GameObject.Find("txt_IPAddress") != null ? null : null);
            EOF_PLACEHOLDER
        }
    }
}
