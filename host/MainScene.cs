/*
 * Builds the main menu scene in code and hands its builder to Engine under the name "Main" and
 * index 0. BuildScene creates an orthographic camera, a wide ground collider, a music source, an
 * event system and a canvas. The canvas holds the main panel, the side buttons and six sub-panels,
 * each object named so it can be found by name; every sub-panel is deactivated once its children
 * exist. Button handlers are lambdas over the local menu variable, which stays null until the
 * MainMenu component is added at the very end. That component's fields are then filled from the
 * objects built earlier, so its Start sees them all.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The Main scene (build index 0): the menu canvas with every object MainMenu holds or finds by
    /// name, its camera, the ground the marching soldiers walk on, and the MainMenu component.
    /// </summary>
    public static class MainScene
    {
        public static void Register()
        {
            // BuildScene is only passed along here, not called, so nothing is created until Engine
            // invokes it.
            Engine.RegisterScene("Main", 0, BuildScene);
        }

        static void BuildScene()
        {
            // Handlers call the MainMenu made at the end, as the scene's persistent listeners would.
            MainMenu menu = null;

            GameObject cam = Build.Obj("Main Camera", null, 0, 0);
            // A z of -10 puts the camera in front of everything Build.Obj places at z = 0.
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 10 shows 10 units above and below the centre: a view 20
            // units tall, from y = -10 to y = 10.
            camera.orthographicSize = 10;

            // The ground the marching soldiers stand on (its top at y = -9.5).
            GameObject ground = Build.Obj("Ground", null, 0, -10.5f);
            // The Ground layer is what ground checks can filter on; NameToLayer looks the layer up
            // by its name in the project settings.
            ground.layer = LayerMask.NameToLayer("Ground");
            // Centred at y = -10.5 with height 2, the box spans y = -11.5 to -9.5. Its top
            // therefore sits half a unit above the view's bottom edge, and its width of 200
            // reaches 100 units either side of x = 0.
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 2f);

            GameObject music = Build.Obj("MenuMusic");
            // The same AudioSource is handed to menu.musicAudioSource at the end, so the music
            // toggle acts on this object.
            AudioSource musicSource = music.AddComponent<AudioSource>();

            GameObject events = Build.Obj("EventSystem");
            // UI buttons get pointer and click events only through an EventSystem, and
            // StandaloneInputModule feeds it mouse, touch and keyboard input.
            events.AddComponent<EventSystem>();
            events.AddComponent<StandaloneInputModule>();

            GameObject canvasGO = Build.Obj("Canvas");
            canvasGO.AddComponent<RectTransform>();
            canvasGO.AddComponent<Canvas>();
            Transform canvas = canvasGO.transform;

            // The main panel: modes, lobby, relics, settings, sign-in and stats.
            Transform main = Build.Image("Panel_MainMenu", canvas).transform;
            // Each lambda reads menu when it is clicked, not now; by then the assignment at the
            // end of this method has run. A click during the build would find menu still null.
            Build.Button("btn_SinglePlayerOpenLevel", main, () => menu.btn_SinglePlayerOpenLevelClick());
            Build.Button("btn_SinglePlayerCampaignLevel", main, () => menu.btn_SinglePlayerCampaignLevelClick());
            Build.Button("btn_SinglePlayerChallengeLevel", main, () => menu.btn_SinglePlayerChallengeLevelClick());
            Button lobby = Build.Button("btn_Lobby", main, () => menu.LoadNetworkLobby(), "Network Lobby");

            Build.Text("txt_Bonuses", main);
            // activateRelic takes indices 0 to 5 in this order: snowball, shovel, shield, dog
            // bone, winged boots, toque.
            Button snowball = Build.Button("btn_UltimateSnowball", main, () => menu.activateRelic(0));
            Button shovel = Build.Button("btn_UltimateShovel", main, () => menu.activateRelic(1));
            Button shield = Build.Button("btn_UltimateShield", main, () => menu.activateRelic(2));
            Button dogBone = Build.Button("btn_DogBone", main, () => menu.activateRelic(3));
            Button boots = Build.Button("btn_WingedBoots", main, () => menu.activateRelic(4));
            Button toque = Build.Button("btn_SnowmanToque", main, () => menu.activateRelic(5));

            Button musicButton = Build.Button("btn_Music", main, () => menu.toggleMusic());
            // A separate child Image named Music sits under the music button, tinted black; the
            // sound button gets a SoundWaves child the same way.
            Build.Image("Music", musicButton.transform).color = Color.black;
            Button sound = Build.Button("btn_Sound", main, () => menu.toggleSound());
            Build.Image("SoundWaves", sound.transform);
            Button challengeMode = Build.Button("btn_ToggleChallengeMode", main, () => menu.toggleChallengeMode());

            Button login = Build.Button("btn_GooglePlayLogin", main, () => menu.googlePlayAuthenticate());
            Button leaderboard = Build.Button("btn_Leaderboard", main, () => menu.showLeaderBoard());
            Button achievements = Build.Button("btn_Achievements", main, () => menu.showAchievements());
            // Only the player-name text is kept in a variable for a menu field; the four stats
            // texts below are reachable by name alone.
            Text playerName = Build.Text("txt_PlayerName", main);
            Build.Text("txt_Stats_SinglePlayer", main);
            Build.Text("txt_Stats_SinglePlayerWon", main);
            Build.Text("txt_Stats_MultiPlayer", main);
            Build.Text("txt_Stats_MultiPlayerWon", main);

            // Side buttons outside the main panel (the relic popup hides them separately).
            Button store = Build.Button("btn_Store", canvas, () => menu.btn_StoreClick());
            // The side buttons are children of the canvas, not of Panel_MainMenu, so deactivating
            // the main panel leaves them visible.
            Button aboutMe = Build.Button("btn_AboutMe", canvas, () => menu.btn_AboutMeClick());
            Button asftf2 = Build.Button("btn_ASFTF2", canvas, () => menu.ASFTF2Click());

            GameObject storePanel = Build.Image("Panel_Store", canvas).gameObject;
            Build.Button("btn_StoreBack", storePanel.transform, () => menu.btn_StoreBackClick());
            // Deactivated only after its back button exists, so the whole panel starts hidden and
            // one SetActive(true) on Panel_Store reveals it.
            storePanel.SetActive(false);

            GameObject aboutPanel = Build.Image("Panel_AboutMe", canvas).gameObject;
            Build.Button("btn_PrivacyPolicy", aboutPanel.transform, () => menu.PrivacyPolicyClick());
            Build.Button("btn_AboutDaltaNixBack", aboutPanel.transform, () => menu.btn_AboutDaltaNixBackClick());
            aboutPanel.SetActive(false);

            // The relic-found popup: one icon per relic, a title, a description and its back button.
            GameObject relicPanel = Build.Image("Panel_RelicInformation", canvas).gameObject;
            // These are plain Images, not Buttons. The last two names, btn_Snowboots and
            // btn_Toque, differ from the main panel's btn_WingedBoots and btn_SnowmanToque.
            foreach (string icon in new[] { "btn_UltimateSnowball", "btn_UltimateShovel", "btn_UltimateShield", "btn_DogBone", "btn_Snowboots", "btn_Toque" })
                Build.Image(icon, relicPanel.transform);
            Build.Text("txt_RelicInformationTitle", relicPanel.transform);
            Build.Text("txt_RelicInformationDescription", relicPanel.transform);
            Build.Button("btn_RelicInformationBack", relicPanel.transform, () => menu.btn_RelicInformationBackClick());
            relicPanel.SetActive(false);

            // Single player: the four tutorial levels (with their completed marks) and the four skirmish maps.
            GameObject spPanel = Build.Image("Panel_SinglePlayerLevelSelect", canvas).gameObject;
            // LevelButton adds the hidden Image/Completed mark under each tutorial level button;
            // the four skirmish buttons below have no such mark.
            LevelButton("btn_Level1", spPanel.transform, () => menu.LoadSinglePlayerLevel1());
            LevelButton("btn_Level2", spPanel.transform, () => menu.LoadSinglePlayerLevel2());
            LevelButton("btn_Level3", spPanel.transform, () => menu.LoadSinglePlayerLevel3());
            LevelButton("btn_Level4", spPanel.transform, () => menu.LoadSinglePlayerLevel4());
            Build.Button("btn_LoadSinglePlayerWideOpenSmall", spPanel.transform, () => menu.LoadSinglePlayerWideOpenSmall());
            Build.Button("btn_LoadSinglePlayerWideOpen", spPanel.transform, () => menu.LoadSinglePlayerWideOpen());
            Build.Button("btn_LoadSinglePlayerTwoHills", spPanel.transform, () => menu.LoadSinglePlayerTwoHills());
            Build.Button("btn_LoadSinglePlayerBigHill", spPanel.transform, () => menu.LoadSinglePlayerBigHill());
            // The same btn_SinglePlayerBack name and handler appear on all three level-select
            // panels.
            Build.Button("btn_SinglePlayerBack", spPanel.transform, () => menu.btn_SinglePlayerBackClick());
            spPanel.SetActive(false);

            // Campaign: thirteen levels, three stars each.
            GameObject campaignPanel = Build.Image("Panel_CampaignLevelSelect", canvas).gameObject;
            for (int i = 1; i <= 13; i++)
            {
                // The loop variable is copied on each pass so every lambda captures its own level.
                // Capturing i directly would share one variable, and every button would load level
                // 14, the value i holds after the loop.
                int level = i;
                Button b = Build.Button("btn_Campaign" + level, campaignPanel.transform, () => menu.LoadSinglePlayerCampaign(level));
                for (int star = 1; star <= 3; star++)
                    Build.Image("Star" + star, b.transform).color = new Color(0f, 0f, 0f, 0.5f);
            }
            Build.Button("btn_SinglePlayerBack", campaignPanel.transform, () => menu.btn_SinglePlayerBackClick());
            campaignPanel.SetActive(false);

            // Challenges: endless waves and crush the fort, each with its best time.
            GameObject challengePanel = Build.Image("Panel_ChallengeLevelSelect", canvas).gameObject;
            Build.Button("btn_LoadSinglePlayerWideOpenEndlessBlue", challengePanel.transform, () => menu.LoadSinglePlayerWideOpenEndlessBlue());
            // Each challenge button is followed by the text that shows its best time.
            Build.Text("txt_WideOpen_EndlessWavesTimer", challengePanel.transform);
            Build.Button("btn_LoadSinglePlayerWideOpenCrushTheFort", challengePanel.transform, () => menu.LoadSinglePlayerWideOpenCrushTheFort());
            Build.Text("txt_WideOpen_CrushTheFortTimer", challengePanel.transform);
            Build.Button("btn_SinglePlayerBack", challengePanel.transform, () => menu.btn_SinglePlayerBackClick());
            challengePanel.SetActive(false);

            // The menu itself, with its inspector fields.
            GameObject menuGO = Build.Obj("MainMenu");
            // AddComponent runs the component's Awake at once, before the field assignments below;
            // Start runs later, when every field is already set.
            menu = menuGO.AddComponent<MainMenu>();
            // Prefabs.Build must have run before this scene is built, or these prefab fields are
            // null.
            menu.hurlerPrefab = Prefabs.Hurler;
            menu.builderPrefab = Prefabs.Builder;
            menu.defenderPrefab = Prefabs.Defender;
            menu.musicAudioSource = musicSource;
            menu.btn_Music = musicButton;
            menu.btn_Sound = sound;
            menu.btn_Store = store;
            menu.btn_GooglePlayLogin = login;
            menu.btn_Leaderboard = leaderboard;
            menu.btn_Achievements = achievements;
            menu.btn_ToggleChallengeMode = challengeMode;
            menu.btn_UltimateSnowball = snowball;
            menu.btn_UltimateShovel = shovel;
            menu.btn_UltimateShield = shield;
            menu.btn_DogBone = dogBone;
            menu.btn_WingedBoots = boots;
            menu.btn_SnowmanToque = toque;
            menu.btn_AboutMe = aboutMe;
            menu.txt_PlayerName = playerName;
            menu.btn_Lobby = lobby;
            menu.Panel_Store = storePanel;
            menu.Panel_SinglePlayerLevelSelect = spPanel;
            menu.Panel_CampaignLevelSelect = campaignPanel;
            menu.Panel_ChallengeLevelSelect = challengePanel;
            menu.Panel_AboutMe = aboutPanel;
            menu.Panel_RelicInformation = relicPanel;
            // This field takes the button's GameObject, not its Button component, unlike the other
            // button fields.
            menu.btn_ASFTF2 = asftf2.gameObject;
        }

        /// <summary>A level button with its "Image/Completed" mark, hidden until the level is completed.</summary>
        static void LevelButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
        {
            // The handler is wired through Build.Button exactly as for a plain button.
            Button b = Build.Button(name, parent, onClick);
            // The mark is a grandchild: an Image under the button, and Completed under that Image,
            // so its path from the button is Image/Completed.
            Image completed = Build.Image("Completed", Build.Image("Image", b.transform).transform);
            // Only the Image component is disabled; the object stays active, so it can still be
            // found and shown later by re-enabling the component.
            completed.enabled = false;
        }
    }
}
