using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Every game scene: one shared builder (camera, ground, HUD, in-game menu, network manager)
    /// and per scene the scenario component, the map's width and the objects its script names.
    /// </summary>
    public static class GameScenes
    {
        /// <summary>Scene, build index, scenario class (null: the lobby spawns the players), half width of the field.</summary>
        static readonly (string Name, int Index, string Scenario, int Half)[] Scenes =
        {
            ("ASFTF_SP_Level1", 2, "SinglePlayer_Level1", 30), ("ASFTF_SP_Level2", 3, "SinglePlayer_Level2", 30),
            ("ASFTF_SP_Level3", 4, "SinglePlayer_Level3", 30), ("ASFTF_SP_Level4", 5, "SinglePlayer_Level4", 30),
            ("ASFTF_SP_WideOpen_Endless_Blue", 6, "SinglePlayerEndlessWavesScenario", 50),
            ("ASFTF_SP_WideOpen_CrushTheFort", 7, "SinglePlayerCrushTheFortScenario", 50),
            ("ASFTF_MP_WideOpen", 8, null, 50),
            ("ASFTF_SP_WideOpen_Small", 10, "SinglePlayerScenario", 30), ("ASFTF_SP_WideOpen", 11, "SinglePlayerScenario", 50),
            ("ASFTF_SP_TwoHills", 12, "SinglePlayerScenario", 45), ("ASFTF_SP_BigHill", 13, "SinglePlayerScenario", 40),
        };

        /// <summary>HUD buttons: name, component, its onClick handler, and an index field value where it has one.</summary>
        static readonly (string Name, Type Comp, string Click, int Index)[] Buttons =
        {
            ("btn_Hurler", typeof(ButtonSpawn), "spawnSoldier", 0), ("btn_Builder", typeof(ButtonSpawn), "spawnSoldier", 1),
            ("btn_Defender", typeof(ButtonSpawn), "spawnSoldier", 2), ("btn_Catapult", typeof(ButtonSpawn), "spawnSoldier", 3),
            ("btn_Snowfort", typeof(ButtonSpawn), "spawnFort", -1), ("btn_Snowman", typeof(ButtonSpawn), "spawnSnowman", -1),
            ("btn_Barrier", typeof(ButtonSpawn), "spawnBarrier", -1),
            ("btn_RequestMedic", typeof(ButtonRequestMedic), "requestMedic", -1),
            ("btn_RequestTransport", typeof(ButtonRequestTransport), "requestTransport", -1),
            ("btn_FlashFreeze", typeof(ButtonFlashFreeze), "flashFreeze", -1),
            ("btn_PiercingCold", typeof(ButtonPiercingCold), "piercingCold", -1),
            ("btn_EmergencyFieldPromotion", typeof(ButtonEmergencyFieldPromotion), "emergencyPromotion", -1),
            // Index order of Soldier.upgrade: health, range (power), snowballs, speed, building, accuracy.
            ("btn_UpgradeHealth", typeof(UpgradeSoldierButton), null, 0), ("btn_UpgradeRange", typeof(UpgradeSoldierButton), null, 1),
            ("btn_UpgradeSnowballs", typeof(UpgradeSoldierButton), null, 2), ("btn_UpgradeSpeed", typeof(UpgradeSoldierButton), null, 3),
            ("btn_UpgradeBuildingSpeed", typeof(UpgradeSoldierButton), null, 4), ("btn_UpgradeAccuracy", typeof(UpgradeSoldierButton), null, 5),
            ("btn_Upgrade", typeof(UpgradeButton), null, -1), ("btn_Detonate", typeof(DetonateButton), "detonate", -1),
            ("btn_Slot1", typeof(SnowFortSlotButton), "cycleSlot", -1), ("btn_Slot2", typeof(SnowFortSlotButton), "cycleSlot", -1),
            ("btn_Slot3", typeof(SnowFortSlotButton), "cycleSlot", -1), ("btn_Slot4", typeof(SnowFortSlotButton), "cycleSlot", -1),
            ("btn_CatapultMovement", typeof(CatapultMovementButton), "toggleCatapultMovement", -1),
            ("btn_EquippedItem0", typeof(ButtonActivateItem), "activateItem", 0), ("btn_EquippedItem1", typeof(ButtonActivateItem), "activateItem", 1),
            ("btn_LeaveGame", null, null, -1),
        };

        /// <summary>Buttons shown over the field by the scripts, which park them at z -1000 while hidden.</summary>
        static readonly Type[] FieldButtons =
        {
            typeof(UpgradeSoldierButton), typeof(UpgradeButton), typeof(DetonateButton), typeof(SnowFortSlotButton), typeof(CatapultMovementButton),
        };

        static Dictionary<string, GameObject> named;
        static Type scenarioType;

        public static void Register()
        {
            foreach (var s in Scenes)
            {
                var scene = s;
                Engine.RegisterScene(scene.Name, scene.Index, () => BuildScene(scene.Scenario, scene.Half));
            }
            for (int i = 1; i <= 13; i++)
            {
                string level = "Campaign_Level" + i;
                // Campaign 10's camera pans out to x 60 and its builder comes on left of x -70.
                int half = i == 10 ? 60 : 40;
                Engine.RegisterScene("ASFTF_Campaign_" + i, 13 + i, () => BuildScene(level, half));
            }
        }

        static void BuildScene(string scenario, int half)
        {
            named = new Dictionary<string, GameObject>();
            scenarioType = scenario == null ? null : typeof(SinglePlayerScenario).Assembly.GetType(scenario);
            if (scenario != null)
                O("SinglePlayerGame", null);

            // The camera: CameraControl keeps it within minX..maxX; the scenarios call it camera_Main. It stands
            // behind what the scripts show (structures at z -10, buttons over the field at -12 to -20, HUD
            // buttons brought back at -100) and in front of what they park (z -1000 and -10000).
            GameObject cam = O("camera_Main", null, 0, 5);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 5, -200);
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 9;
            cam.AddComponent<AudioListener>();
            CameraControl control = cam.AddComponent<CameraControl>();
            control.minX = -half;
            control.maxX = half;
            control.currentMinX = -half;
            control.currentMaxX = half;

            O("EventSystem", null).AddComponent<EventSystem>();

            // The ground: its top at y = 0, reaching past both spawners (at minX - 15 and maxX + 15) and every
            // point the levels move things to (forts 50 past a spawner, or 100 further out).
            GameObject ground = O("Ground", null, 0, -5);
            ground.tag = "Ground";
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.AddComponent<SpriteRenderer>();
            ground.AddComponent<BoxCollider2D>().size = new Vector2(2 * half + 300, 10);
            // No building next to the spawners.
            for (int side = -1; side <= 1; side += 2)
            {
                GameObject zone = O("NoConstructionZone", null, side * (half + 12), 0);
                zone.tag = "NoConstructionZone";
                zone.AddComponent<SpriteRenderer>();
                BoxCollider2D z = zone.AddComponent<BoxCollider2D>();
                z.size = new Vector2(12, 1);
                z.offset = new Vector2(0, 0.5f);
                z.isTrigger = true;
            }

            Hud();

            // The upper row, where the level's script puts the builder's detour, forts and soldiers or the
            // giant snowball.
            if (scenario == "SinglePlayer_Level3")
                PathControl(-27, -20.5f, -3);
            if (scenario == "Campaign_Level3" || scenario == "Campaign_Level5" || scenario == "Campaign_Level6")
                PathControl(-21, -14.5f, 16);
            if (scenario == "Campaign_Level10")
            {
                PathControl(-7, 0, 25);
                Rolling(22);
            }
            if (scenario == "Campaign_Level11")
                Sprite("WingedBoots", null, 0, 0.5f);

            if (scenario == null)
                return;
            // The scenario, with its inspector fields, then the network manager, which starts the host
            // as it wakes; so it is activated last, once the scene holds everything.
            GameObject game = O("Scenario", null);
            game.SetActive(false);
            game.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            SinglePlayerScenario sc = (SinglePlayerScenario)game.AddComponent(scenarioType);
            WireByName(sc);
            GameObject leave = named["btn_LeaveGame"];
            leave.GetComponent<Button>().onClick.AddListener(() => Call(sc, "MainMenu"));
            foreach (string b in new[] { "btn_Continue", "btn_ContinueBlue" })
                if (named.ContainsKey(b))
                    named[b].GetComponent<Button>().onClick.AddListener(() => Call(sc, "continueTutorial", "continueCampaign"));

            GameObject netGO = O("NetworkManager", null);
            netGO.SetActive(false);
            NetworkManager_SinglePlayer net = netGO.AddComponent<NetworkManager_SinglePlayer>();
            net.playerPrefab = Prefabs.Player;
            sc.currentNetworkManager = net;
            game.SetActive(true);
            netGO.SetActive(true);
            LobbyScene.ChallengePrompt(named["Canvas"].transform);
        }

        /// <summary>The HUD the Spawner, the buttons and the scenarios look up by name.</summary>
        static void Hud()
        {
            Transform canvas = O("Canvas", null).transform;
            canvas.gameObject.AddComponent<RectTransform>();
            canvas.gameObject.AddComponent<Canvas>();
            foreach (string t in new[] { "txt_Credits", "txt_SoldierCount", "txt_TT", "txt_Victory", "txt_Timer", "txt_Warning" })
                named[t] = Build.Text(t, canvas).gameObject;
            named["txt_Victory"].AddComponent<Outline>();
            // The tutorials blink these two by their Outline.
            named["txt_Credits"].AddComponent<Outline>();
            named["txt_SoldierCount"].AddComponent<Outline>();
            named["txt_Victory"].GetComponent<Text>().enabled = false;
            O("AudioSource_2D", canvas).AddComponent<AudioSource>();

            // Energy bar: the Spawner sizes these by their RectTransforms.
            Transform bar = Img("HUDEnergyBar", canvas, 640, 690).transform;
            Img("CurrentEnergy", bar);
            Img("ProjectedEnergy", bar);
            Img("EnergyCost", bar);
            named["NotEnoughEnergyWarning"] = Build.Text("NotEnoughEnergyWarning", bar, "Not enough energy").gameObject;

            // Scroll triggers: CameraControl fills their EventTrigger entries.
            foreach (string side in new[] { "Left", "Right" })
                Img(side, canvas, side == "Left" ? 20 : 1260, 360).gameObject.AddComponent<EventTrigger>();

            int i = 0;
            foreach (var b in Buttons)
            {
                Button button = Btn(b.Name, canvas, 60 + 85 * (i % 14), 40 + 60 * (i++ / 14));
                GameObject go = button.gameObject;
                Img("Image", go.transform);
                if (Array.IndexOf(FieldButtons, b.Comp) >= 0)
                    go.transform.position = new Vector3(0, 0, -1000);
                if (b.Comp == null)
                    continue;
                go.AddComponent<AudioSource>();
                Component c = go.AddComponent(b.Comp);
                Set(c, "soundClicks", Prefabs.Clips(2));
                if (b.Index >= 0)
                    foreach (string f in new[] { "spawnPrefabIndex", "itemIndex", "upgradeIndex" })
                        Set(c, f, b.Index);
                string click = b.Click ?? Method(b.Comp);
                if (click != null)
                    button.onClick.AddListener(() => Call(c, click));
            }
            // Slot buttons show who holds the slot.
            for (int s = 1; s <= 4; s++)
            {
                SnowFortSlotButton slot = named["btn_Slot" + s].GetComponent<SnowFortSlotButton>();
                slot.closedIconGO = Img("closedIcon", slot.transform).gameObject;
                slot.hurlerIconGO = Img("hurlerIcon", slot.transform).gameObject;
                slot.builderIconGO = Img("builderIcon", slot.transform).gameObject;
                slot.defenderIconGO = Img("defenderIcon", slot.transform).gameObject;
                // Shown over its slot in the field, where a tap reaches it (its OnMouseDown).
                slot.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            }
            // Equipped relic items: a bevel, a charge bar and one icon per relic, shown by the Spawner.
            for (int e = 0; e <= 1; e++)
            {
                Transform item = named["btn_EquippedItem" + e].transform;
                Img("Bevel", item).enabled = false;
                Image energy = Img("EquippedItem" + e + "EnergyBar", item);
                energy.rectTransform.sizeDelta = new Vector2(100, 10);
                Img("Item" + e + "CurrentEnergy", energy.transform);
                foreach (string icon in new[] { "snowball", "shovel", "shield", "bone", "snowboot", "toque" })
                    Img(icon, item).enabled = false;
                item.GetComponent<Image>().enabled = false;
            }

            // The in-game menu.
            GameObject menuGO = O("InGameMenu", canvas);
            menuGO.AddComponent<RectTransform>();
            InGameMenu menu = menuGO.AddComponent<InGameMenu>();
            menu.background = Img("Background", menuGO.transform);
            menu.background.enabled = false;
            menu.menuIndicator = Img("MenuIndicator", menuGO.transform);
            Btn("btn_Menu", menuGO.transform, 1240, 690).onClick.AddListener(menu.ToggleMenu);
            GameObject sub = O("SubMenu", menuGO.transform, 4000, 0);
            menu.SubMenu = sub.AddComponent<RectTransform>();
            menu.btn_Surrender = Btn("btn_Surrender", sub.transform, 640, 500);
            menu.btn_Surrender.onClick.AddListener(menu.networkSurrender);
            menu.btn_Music = Btn("btn_Music", sub.transform, 640, 440);
            menu.btn_Music.onClick.AddListener(menu.toggleMusic);
            Img("Music", menu.btn_Music.transform);
            menu.btn_Sound = Btn("btn_Sound", sub.transform, 640, 380);
            menu.btn_Sound.onClick.AddListener(menu.toggleSound);
            Img("SoundWaves", menu.btn_Sound.transform);
            menu.btn_ToggleTooltips = Btn("btn_ToggleTooltips", sub.transform, 640, 320);
            menu.btn_ToggleTooltips.onClick.AddListener(menu.toggleToolTips);
            menu.btn_ToggleTooltipsIcon = Img("TooltipsIcon", menu.btn_ToggleTooltips.transform);
            Btn("btn_MainMenu", sub.transform, 640, 260).onClick.AddListener(menu.networkMainMenu);
            menu.btn_SurrenderText = menu.btn_Surrender.GetComponentInChildren<Text>();
            menu.btn_MusicText = menu.btn_Music.GetComponentInChildren<Text>();
            menu.btn_SoundText = menu.btn_Sound.GetComponentInChildren<Text>();
            menu.btn_ToggleTooltipsText = menu.btn_ToggleTooltips.GetComponentInChildren<Text>();

            // Tutorial and campaign panels, each only where the level's script has a field for it. A campaign's
            // continue buttons come and go with the panels they answer (the blue one with the blue dialog, the other
            // with the red dialog or the tutorial panel); a tutorial moves its continue button itself.
            GameObject tutorial = null;
            if (Uses("pnl_Tutorial"))
            {
                tutorial = Img("pnl_Tutorial", canvas, 640, 560).gameObject;
                named["txt_Tutorial"] = Build.Text("txt_Tutorial", tutorial.transform).gameObject;
                tutorial.SetActive(false); // each level shows it when it has something to say
            }
            foreach (string colour in new[] { "Red", "Blue" })
            {
                if (!Uses("pnl_CampaignDialog" + colour))
                    continue;
                GameObject dialog = Img("pnl_CampaignDialog" + colour, canvas, 640, 560).gameObject;
                named["txt_CampaignDialog" + colour] = Build.Text("txt_CampaignDialog" + colour, dialog.transform).gameObject;
                dialog.SetActive(false);
                if (colour == "Blue")
                {
                    Btn("btn_ContinueBlue", dialog.transform, 0, -3);
                    continue;
                }
                ShownWith holder = canvas.gameObject.AddComponent<ShownWith>();
                holder.shown = O("ContinueHolder", canvas);
                holder.panels = tutorial != null ? new[] { dialog, tutorial } : new[] { dialog };
                Btn("btn_Continue", holder.shown.transform, 900, 500);
            }
            if (Uses("btn_Continue") && !named.ContainsKey("btn_Continue"))
                Btn("btn_Continue", canvas, 900, 500);
            // Three stars, each with an Image child that the level fills in.
            if (Uses("stars"))
            {
                GameObject stars = O("stars", canvas);
                for (int s = 0; s < 3; s++)
                {
                    GameObject star = Img("star" + s, stars.transform, 560 + 80 * s, 400).gameObject;
                    Img("Star" + (s + 1), star.transform).enabled = false;
                    star.SetActive(false);
                }
            }
            // World markers the levels move about.
            if (Uses("exclamationMark"))
                Sprite("exclamationMark", null, 0, 3).gameObject.SetActive(false);
            if (Uses("godRays"))
                Sprite("godRays", null, 0, 0).gameObject.SetActive(false);
            foreach (string relic in new[] { "perfectSnowball", "perfectShovel" })
                if (Uses(relic))
                    Sprite(relic, null, 0, 0.5f);
        }

        /// <summary>Whether the scene's level script has a field of this name (the objects it shows and hides).</summary>
        static bool Uses(string field)
        {
            return scenarioType != null && scenarioType.GetField(field) != null;
        }

        /// <summary>
        /// The upper row (lane 1): its ground on Ground_Level2, tagged Ground so that what is placed on it is on
        /// lane 1, from x = from to x = to with its top at y 6, where the levels put things; steps up to it on
        /// Ground_Tran (lane 0 walks through them) from the path control point at x = start, which the button turns;
        /// at the top a marker putting the climbers on lane 1, past the far edge one putting them back on lane 0.
        /// </summary>
        static void PathControl(float start, float from, float to)
        {
            const float top = 6, rise = 0.25f;
            GameObject upper = O("Ground2", null, (from + to) / 2, top - 0.25f);
            upper.tag = "Ground";
            upper.layer = LayerMask.NameToLayer("Ground_Level2");
            upper.AddComponent<BoxCollider2D>().size = new Vector2(to - from, 0.5f);
            int steps = (int)(top / rise);
            float run = (from - start + 1) / steps;
            for (int i = 1; i <= steps; i++)
            {
                GameObject step = Build.Obj("Ground_Tran", null, start - 1 + (i - 0.5f) * run, (i - 0.5f) * rise);
                step.layer = LayerMask.NameToLayer("Ground_Tran");
                step.AddComponent<BoxCollider2D>().size = new Vector2(run, rise);
            }
            PathControlBoundaryMarker up = Marker("pathControlStartMarker0-0", start, 0, 0.5f, 4);
            Marker("pathControlEndMarker0-0", from, top, 0.5f, 4).startMarker = false;
            PathControlBoundaryMarker down = Marker("pathControlEndMarker0-1", to + 1.5f, top / 2, 2, top + 4);
            down.startMarker = false;
            down.toLane = 0;
            Button button = Btn("btn_PathControl0", named["Canvas"].transform, 640, 200);
            PathControlButton path = button.gameObject.AddComponent<PathControlButton>();
            path.currentBoundary = up;
            button.onClick.AddListener(path.cycleCurrentBoundary);
        }

        /// <summary>A path marker for faction 0: a trigger box, a start marker unless the caller makes it an end marker.</summary>
        static PathControlBoundaryMarker Marker(string name, float x, float y, float width, float height)
        {
            GameObject marker = O(name, null, x, y);
            marker.tag = "PathControlMarker";
            BoxCollider2D box = marker.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = true;
            return marker.AddComponent<PathControlBoundaryMarker>();
        }

        /// <summary>Campaign 10's giant snowball on the top of the hill: a solid circle and the trigger circle it crushes with.</summary>
        static void Rolling(float x)
        {
            GameObject ball = Sprite("RollingSnowball", null, x, 7).gameObject;
            ball.tag = "LowGroundRollingSnowball";
            // On the layer of the way between the lanes: soldiers on the ground and their snowballs pass through it,
            // those on the hill push it.
            ball.layer = LayerMask.NameToLayer("Ground_Tran");
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<CircleCollider2D>().radius = 1;
            // Wider than the ball until it rolls fast, when the script narrows it to the ball's radius of 1.
            CircleCollider2D trigger = ball.AddComponent<CircleCollider2D>();
            trigger.radius = 1.5f;
            trigger.isTrigger = true;
            ball.AddComponent<RollingSnowball>();
        }

        /// <summary>The inspector: each unset public field gets the scene object of its name (arrays: that object's children).</summary>
        static void WireByName(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null || !named.TryGetValue(f.Name, out GameObject go))
                    continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, go);
                else if (f.FieldType == typeof(GameObject[]))
                {
                    GameObject[] all = new GameObject[go.transform.childCount];
                    for (int i = 0; i < all.Length; i++)
                        all[i] = go.transform.GetChild(i).gameObject;
                    f.SetValue(c, all);
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, go.GetComponent(f.FieldType));
            }
        }

        /// <summary>The public handler without parameters an unnamed button wires to (a class written later may choose its name).</summary>
        static string Method(Type t)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void) && !m.IsSpecialName
                    && !m.Name.StartsWith("show") && !m.Name.StartsWith("hide") && !m.Name.StartsWith("Start") && !m.Name.StartsWith("Update"))
                    return m.Name;
            return null;
        }

        /// <summary>Calls the first of these parameterless methods the component has.</summary>
        static void Call(object o, params string[] methods)
        {
            foreach (string m in methods)
            {
                MethodInfo mi = o.GetType().GetMethod(m, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (mi != null)
                {
                    mi.Invoke(o, null);
                    return;
                }
            }
        }

        static void Set(object o, string field, object value)
        {
            FieldInfo f = o.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
            if (f != null && f.FieldType.IsInstanceOfType(value))
                f.SetValue(o, value);
        }

        static GameObject O(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = Build.Obj(name, parent, x, y);
            named[name] = go;
            return go;
        }

        static Image Img(string name, Transform parent, float x = 0, float y = 0)
        {
            Image image = Build.Image(name, parent);
            image.transform.localPosition = new Vector3(x, y, 0);
            named[name] = image.gameObject;
            return image;
        }

        static Button Btn(string name, Transform parent, float x, float y)
        {
            Button b = Build.Button(name, parent);
            b.transform.localPosition = new Vector3(x, y, 0);
            named[name] = b.gameObject;
            return b;
        }

        static SpriteRenderer Sprite(string name, Transform parent, float x, float y)
        {
            return O(name, parent, x, y).AddComponent<SpriteRenderer>();
        }
    }
}
