/*
 * Builds every runtime prefab in code once and stores each in a public static field that scenes
 * and the Player's Spawner read. Build must run before anything uses those fields, and it works in
 * dependency order. Effects and indicators come first, then the snowball and snow block, then the
 * structures that reference the block, then the soldiers that reference the snowball and impacts.
 * The Player comes last, because its Spawner receives references to all of the others. Private
 * helpers add the shared parts: a NetworkIdentity on networked objects, box colliders anchored at
 * the pivot's bottom, named child sprites the game scripts look up by path, and animator events
 * that call script methods at set times.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using B = GameHost.Build;

namespace GameHost
{
    /// <summary>
    /// The prefabs the editor would hold, built once per Boot as asset objects: the player's Spawner
    /// with its prefab fields, the soldiers, structures, snowball, helpers, indicators and effects.
    /// Art is a blank placeholder; animation clips are reduced to the events they send.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// All fields stay null until Build runs; calling Build again replaces each one with a
        /// newly built object.
        /// </summary>
        public static GameObject Player, Hurler, Builder, Defender, Catapult, Snowball, SnowFort, SnowBlock,
            SnowFortSlot, Snowman, Barrier, Sled, Medic, MagicShovel, HitIndicator, HealIndicator,
            PromotionIndicator, ActivatedRelicEffect, SnowImpact, SnowExplosion;

        public static void Build()
        {
            // Both effects are bare particle systems; SnowImpact and SnowExplosion are reused
            // below by the soldiers and by the Spawner's explosion array.
            SnowImpact = Effect("SnowImpact");
            SnowExplosion = Effect("SnowExplosion");
            HitIndicator = Indicator("HitIndicator");
            HealIndicator = Indicator("HealIndicator");

            // Built directly rather than through Indicator, so it gets a sprite, an audio source
            // and an animator instead of a Text with FloatingText.
            PromotionIndicator = Engine.Prefab("PromotionIndicator");
            PromotionIndicator.AddComponent<AudioSource>();
            PromotionIndicator.AddComponent<PromotionIndicator>();
            Sprite(PromotionIndicator.transform, "Chevron");
            // The clip hides the badge and clears it (the object goes 3 s later).
            PromotionIndicator.AddComponent<Animator>().AddEvent(null, null, 2f, "clear");

            ActivatedRelicEffect = Engine.Prefab("ActivatedRelicEffect");
            ActivatedRelicEffect.AddComponent<ActivatedRelicEffect>();
            // Only ActionStreaks starts visible. The icon renderers stay off until
            // Spawner.Rpc_ActivateItem finds one by these exact child names and enables it, so
            // renaming a child breaks that lookup.
            foreach (string n in new[] { "ActionStreaks", "SnowBall", "Shovel", "Shield", "DogBone", "SnowBoots", "Toque" })
                Sprite(ActivatedRelicEffect.transform, n).enabled = n == "ActionStreaks";
            // The DestroyMe event fires 2 s into the clip.
            ActivatedRelicEffect.AddComponent<Animator>().AddEvent(null, null, 2f, "DestroyMe");

            Snowball = Engine.Prefab("Snowball");
            Snowball.AddComponent<NetworkIdentity>();
            Snowball.AddComponent<SpriteRenderer>();
            // A light ball: at a soldier's throwing power it reaches the range the throwers search
            // (about 1.1 x power, aimed 1.5 to 4 units above the target).
            Snowball.AddComponent<Rigidbody2D>().gravityScale = 0.5f;
            // A small trigger circle: the ball reports overlaps through trigger events instead of
            // bouncing off what it touches.
            CircleCollider2D ball = Snowball.AddComponent<CircleCollider2D>();
            ball.radius = 0.15f;
            ball.isTrigger = true;
            // global:: is needed because the static field named Snowball hides the Snowball type
            // inside this class; the same applies to SnowBlock, SnowFort and the others below.
            Snowball.AddComponent<global::Snowball>();

            SnowBlock = Engine.Prefab("SnowBlock");
            SnowBlock.AddComponent<NetworkIdentity>();
            global::SnowBlock sb = SnowBlock.AddComponent<global::SnowBlock>();
            // The visible block and its placeholder are separate children, each with its own
            // renderer. Only the block gets a collider and a body, with rotation frozen so stacked
            // blocks stay level.
            sb.block = B.Obj("Snowblock", SnowBlock.transform);
            sb.blockRenderer = sb.block.AddComponent<SpriteRenderer>();
            sb.blockCollider = sb.block.AddComponent<BoxCollider2D>();
            // A block is 0.9 wide and 0.5 tall, centred on its own pivot because no offset is set.
            sb.blockCollider.size = new Vector2(0.9f, 0.5f);
            sb.block.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            sb.blockPlaceholder = B.Obj("Snowblock_Placeholder", SnowBlock.transform);
            sb.blockPlaceholderRenderer = sb.blockPlaceholder.AddComponent<SpriteRenderer>();
            // The placeholder has no collider or body, so it never takes part in physics.
            sb.blockPlaceholder.AddComponent<SnowBlockPlaceholder>();
            // Set in the prefab: no script marks the blocks of a structure placed without instant
            // build, yet builders and the magic shovel only build placed blocks.
            sb.placed = true;

            SnowFortSlot = Engine.Prefab("SnowFortSlot");
            SnowFortSlot.AddComponent<NetworkIdentity>();
            SnowFortSlot.AddComponent<SpriteRenderer>();
            // Slots are triggers, so soldiers and blocks pass through them while overlaps are
            // still reported.
            SnowFortSlot.AddComponent<BoxCollider2D>().isTrigger = true;
            SnowFortSlot.AddComponent<global::SnowFortSlot>();

            // Structure gives a 4 by 2 trigger box offset by half its height, spanning y = 0 to 2
            // above the fort's pivot.
            SnowFort = Structure("SnowFort", 4f, 2f);
            // The empty Blocks child is the parent under which the fort's blocks go.
            B.Obj("Blocks", SnowFort.transform);
            // The flag sits at y = 2.5, half a unit above the top of the fort's box.
            Sprite(SnowFort.transform, "flag", 0, 2.5f).gameObject.AddComponent<Animator>();
            global::SnowFort fort = SnowFort.AddComponent<global::SnowFort>();
            fort.SnowblockPrefab = SnowBlock;
            // A new fort is level 1 (two slots; SnowFort's layouts are for levels 1 to 3).
            fort.level = 1;
            fort.SnowFortSlotPrefab = SnowFortSlot;
            // Find works only because Sprite named the child "flag" two lines earlier, so that
            // line must come first.
            fort.flag = SnowFort.transform.Find("flag").gameObject;
            // The array lengths cap how many blocks (18) and slots (4) the fort can hold
            // references to; the entries start null.
            fort.blocks = new global::SnowBlock[18];
            fort.slots = new global::SnowFortSlot[4];

            // The snowman's trigger box is 1.5 wide and 3 tall, spanning y = 0 to 3.
            Snowman = Structure("Snowman", 1.5f, 3f);
            Snowman.AddComponent<Animator>();
            global::Snowman man = Snowman.AddComponent<global::Snowman>();
            man.snowblockPrefab = SnowBlock;
            man.scarf = Sprite(Snowman.transform, "scarf").gameObject;
            man.arm1 = Sprite(Snowman.transform, "arm1").gameObject;
            man.arm2 = Sprite(Snowman.transform, "arm2").gameObject;
            // The toque sits at y = 2.8, inside the top of the 3-unit box, with its renderer off
            // until something enables it.
            man.toque = Sprite(Snowman.transform, "toque", 0, 2.8f).gameObject;
            man.toque.GetComponent<SpriteRenderer>().enabled = false;

            Barrier = Structure("Barrier", 1.2f, 2f);
            // The barrier keeps only its block prefab; like the snowman, its blocks are not
            // gathered under a Blocks child.
            Barrier.AddComponent<global::Barrier>().snowblockPrefab = SnowBlock;

            Sled = Engine.Prefab("Sled");
            Sled.AddComponent<NetworkIdentity>();
            Sled.AddComponent<SpriteRenderer>();
            Sled.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            // A solid 2.5 by 0.6 box is the sled's body collider.
            Box(Sled, 2.5f, 0.6f, false);
            global::Sled sled = Sled.AddComponent<global::Sled>();
            B.Obj("Particles", Sled.transform).AddComponent<ParticleSystem>();
            GameObject catcher = B.Obj("Catcher", Sled.transform);
            // The catcher is a separate 2.5 by 2 trigger child, spanning y = 0 to 2 above the
            // sled's pivot, so it reports overlaps without blocking anything.
            Box(catcher, 2.5f, 2f, true);
            // The parent link gives SledCatcher a direct reference to the sled script instead of a
            // lookup up the hierarchy.
            catcher.AddComponent<SledCatcher>().parent = sled;

            Medic = Engine.Prefab("Medic");
            Medic.AddComponent<NetworkIdentity>();
            Medic.AddComponent<SpriteRenderer>();
            Medic.AddComponent<AudioSource>();
            Medic.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            // A solid 1.5 by 1.5 box from the medic's pivot upward.
            Box(Medic, 1.5f, 1.5f, false);
            B.Obj("Particles", Medic.transform).AddComponent<ParticleSystem>();
            Medic.AddComponent<global::Medic>();

            MagicShovel = Engine.Prefab("MagicShovel");
            MagicShovel.AddComponent<NetworkIdentity>();
            MagicShovel.AddComponent<AudioSource>();
            MagicShovel.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            Box(MagicShovel, 1f, 1.5f, false);
            global::MagicShovel shovel = MagicShovel.AddComponent<global::MagicShovel>();
            GameObject blade = Sprite(MagicShovel.transform, "Shovel").gameObject;
            // The spray is parented under the blade sprite, so it moves with the blade.
            shovel.shovelSpray = B.Obj("ParticleSystem", blade.transform).AddComponent<ParticleSystem>();
            // The contact point sits 0.8 ahead of and 0.2 above the shovel's pivot.
            shovel.obstacleDestroyingContact = B.Obj("shovelContact", MagicShovel.transform, 0.8f, 0.2f);
            // The same AudioSource added at the top is handed over, so the shovel does not fetch
            // its own.
            shovel.audio = MagicShovel.GetComponent<AudioSource>();
            shovel.anim = MagicShovel.AddComponent<Animator>();
            // While the Shoveling parameter holds, repairBlocks is called every 0.5 s.
            shovel.anim.AddEvent("Shoveling", true, 0.5f, "repairBlocks");

            // The second argument adds the arm chain; only Hurler and Defender get it.
            Hurler = Soldier<global::Hurler>("Hurler", true);
            Defender = Soldier<global::Defender>("Defender", true);
            Builder = Soldier<global::Builder>("Builder", false);
            Catapult = Soldier<global::Catapult>("Catapult", false);

            Player = Engine.Prefab("Player");
            Player.AddComponent<NetworkIdentity>();
            Player.AddComponent<AudioSource>();
            Spawner sp = Player.AddComponent<Spawner>();
            // Spawner.SpawnAndBuild.cs: 0 Hurler, 1 Builder, 2 Defender, 3 Catapult.
            sp.soldiers = new[] { Hurler, Builder, Defender, Catapult };
            // Spawner takes the other prefabs from the fields built above, which is why the Player
            // is built last.
            sp.fortPrefab = SnowFort;
            sp.snowmanPrefab = Snowman;
            sp.barrierPrefab = Barrier;
            sp.snowballPrefab = Snowball;
            sp.hitIndicatorPrefab = HitIndicator;
            sp.healIndicatorPrefab = HealIndicator;
            // floatingTextPrefab is the same object as hitIndicatorPrefab.
            sp.floatingTextPrefab = HitIndicator;
            sp.promotionIndicatorPrefab = PromotionIndicator;
            sp.sledPrefab = Sled;
            sp.medicPrefab = Medic;
            sp.magicShovelPrefab = MagicShovel;
            sp.activatedRelicEffectPrefab = ActivatedRelicEffect;
            // Index 0 holds the small impact; indices 1 and 2 both hold the large explosion.
            sp.snowExplosionPrefab = new[] { SnowImpact, SnowExplosion, SnowExplosion };
            // Three click slots and five trumpet slots; the trumpet indices used in Spawner's
            // shown code are 1, 3 and 4, all below 5.
            sp.soundClicks = Clips(3);
            sp.soundTrumpetCalls = Clips(5);
            // The same AudioSource added to the Player earlier.
            sp.spawnerAudio = Player.GetComponent<AudioSource>();
            // A serialized array is never null in the editor.
            sp.noConstructionZoneGOs = new GameObject[0];
        }

        /// <summary>
        /// A soldier: body, collider, the named parts Soldier and its kind look up, and the clip
        /// events. Loading sends setLoadingStarted, loadAmmo, setLoadingFinished in that order before
        /// it ends; each entry repeats while its parameter holds, so the periods keep that order.
        /// </summary>
        static GameObject Soldier<T>(string name, bool thrower) where T : global::Soldier
        {
            // Every soldier shares this build. Only the type argument and the thrower flag change
            // which children, fields and clip events are added.
            GameObject go = Engine.Prefab(name);
            go.AddComponent<NetworkIdentity>();
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.constraints = RigidbodyConstraints2D.FreezeRotation;
            BoxCollider2D col = go.AddComponent<BoxCollider2D>();
            // A 0.8 by 1.8 box centred 0.95 up spans y = 0.05 to 1.85, leaving the 0.05 below it
            // to the ground checks at the feet.
            col.size = new Vector2(0.8f, 1.8f);
            col.offset = new Vector2(0, 0.95f);
            AudioSource audio = go.AddComponent<AudioSource>();
            go.AddComponent<NetworkAnimator>();
            Transform t = go.transform;
            bool catapult = typeof(T) == typeof(global::Catapult);

            // Two ground checks sit at the feet, 0.2 in front of and behind the pivot.
            B.Obj("groundCheck_fg", t, 0.2f, 0);
            B.Obj("groundCheck_bg", t, -0.2f, 0);
            Sprite(t, "Hotspot", 0, 0.33f).enabled = false;
            // The catapult looks for blocks further ahead (2 and 2.5) than the others (0.8 and
            // 1.2), at the same height of 0.5.
            B.Obj("blockCheck1", t, catapult ? 2f : 0.8f, 0.5f);
            B.Obj("blockCheck2", t, catapult ? 2.5f : 1.2f, 0.5f);
            SpriteRenderer rank = Sprite(t, "Rank", 0, 2.4f);
            rank.enabled = false;
            GameObject health = B.Obj("Health", t, 0, 2.1f);
            // The five health pips run from x = 0 to x = 1.0 in steps of 0.25, all starting
            // hidden.
            for (int i = 0; i < 5; i++)
                Sprite(health.transform, "pip" + i, i * 0.25f, 0).enabled = false;
            // The catapult's visible body hangs under an Operator child at x = -1. This gives it
            // the path Operator/torso that Spawner.Rpc_ActivateItem looks up; every other
            // soldier's torso sits directly under the root.
            Transform body0 = catapult ? B.Obj("Operator", t, -1f, 0).transform : t;
            Transform torso = Sprite(body0, "torso", 0, 1.2f).transform;
            // Unity throws when assigning a tag that the project does not define, so the
            // FactionColour tag must exist.
            Sprite(torso, "scarf").gameObject.tag = "FactionColour";
            // torso/ChargedParticles is the emitter that the shield and boots relics recolour.
            B.Obj("ChargedParticles", torso).AddComponent<ParticleSystem>();
            if (thrower)
            {
                // This builds the path torso/upperArmF/forearmF/gloveF/ChargedParticles that the
                // snowball relic uses for Hurler and Defender.
                Transform arm = B.Obj("upperArmF", torso, 0.3f, 0.2f).transform;
                Transform fore = B.Obj("forearmF", arm, 0.2f, 0.2f).transform;
                Transform glove = B.Obj("gloveF", fore, 0.1f, 0.3f).transform;
                B.Obj("ChargedParticles", glove).AddComponent<ParticleSystem>();
            }
            // Only the catapult gets an Ammo child, placed behind and above the pivot at (-0.5,
            // 2).
            if (catapult)
                B.Obj("Ammo", t, -0.5f, 2f);
            // The contact point is named shovelContact for builders and bootContact for everyone
            // else, always at (0.7, 0.3).
            GameObject contact = B.Obj(typeof(T) == typeof(global::Builder) ? "shovelContact" : "bootContact", t, 0.7f, 0.3f);
            Sprite(t, "Wings", 0, 1.3f).enabled = false;
            SpriteRenderer bone = Sprite(t, "DogBone", 0, 2.7f);
            bone.enabled = false;
            bone.gameObject.AddComponent<Animator>();

            // The script is added after every child exists, so child lookups made when it is added
            // already find them.
            T s = go.AddComponent<T>();
            s.rankGO = rank.gameObject;
            s.healthGO = health;
            s.dogbone = bone;
            s.soldierAudio = audio;
            // Each clip array holds a single slot.
            s.soundFootSteps = Clips(1);
            s.soundClicks = Clips(1);
            s.soundLoading = Clips(1);
            s.soundShovel = Clips(1);
            s.soundSnowImpacts = Clips(1);
            // Pattern matching sets the type-specific fields; only the Builder also gets the large
            // impact and a ShovelSpray under its contact point.
            if (s is global::Hurler h) { h.snowballPrefab = Snowball; h.snowImpactPrefab = SnowImpact; h.obstacleDestroyingContact = contact; }
            if (s is global::Defender d) { d.snowballPrefab = Snowball; d.snowImpactPrefab = SnowImpact; d.obstacleDestroyingContact = contact; }
            if (s is global::Catapult c) { c.snowballPrefab = Snowball; c.snowImpactPrefab = SnowImpact; c.obstacleDestroyingContact = contact; }
            if (s is global::Builder b)
            {
                b.snowballPrefab = Snowball;
                b.snowImpactPrefab = SnowImpact;
                b.snowImpactLargePrefab = SnowExplosion;
                b.obstacleDestroyingContact = contact;
                b.shovelSpray = B.Obj("ShovelSpray", contact.transform).AddComponent<ParticleSystem>();
            }

            Animator anim = go.AddComponent<Animator>();
            if (catapult)
            {
                // Each attack relaunches the one ball, so a shot (up to about 4.5 s in the air at
                // the catapult's reach) must land before the next.
                anim.AddEvent("Firing", true, 5f, "attack");
                // The catapult's death state is named Dieing, capitalised, unlike the other
                // soldiers' dieing.
                anim.AddEvent("Dieing", true, 2.5f, "finalizeDeath");
                // The early return keeps the loading, attacking and destroying events off the
                // catapult.
                return go;
            }
            // While loading holds, the three calls repeat every 0.45, 0.5 and 1 s.
            anim.AddEvent("loading", true, 0.45f, "setLoadingStarted");
            anim.AddEvent("loading", true, 0.5f, "loadAmmo");
            anim.AddEvent("loading", true, 1f, "setLoadingFinished");
            anim.AddEvent("attacking", true, 0.4f, "attack");
            // destroySnowBlocks repeats every 0.75 s while destroying holds.
            anim.AddEvent("destroying", true, 0.75f, "destroySnowBlocks");
            if (typeof(T) == typeof(global::Builder))
                anim.AddEvent("building", true, 0.75f, "buildSnowBlock");
            // finalizeDeath marks the time and the soldier goes 2 s later; a second call would only
            // hide it, so the period is longer than that.
            anim.AddEvent("dieing", 1, 2.5f, "finalizeDeath");
            // Both dieing values, 1 and 2, get the same 2.5 s finalizeDeath event.
            anim.AddEvent("dieing", 2, 2.5f, "finalizeDeath");
            return go;
        }

        /// <summary>A networked structure with a trigger collider for the pointer. Only the fort holds its
        /// blocks under "Blocks": SnowBlock.Rpc_Setup reads a snowman or barrier from the block's parent.</summary>
        static GameObject Structure(string name, float w, float h)
        {
            // Structures get no body or renderer here, only their identity and trigger box.
            GameObject go = Engine.Prefab(name);
            go.AddComponent<NetworkIdentity>();
            Box(go, w, h, true);
            return go;
        }

        /// <summary>
        /// An effect is a bare GameObject with a ParticleSystem.
        /// </summary>
        static GameObject Effect(string name)
        {
            GameObject go = Engine.Prefab(name);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        /// <summary>
        /// Hit and heal indicators are UI text objects driven by FloatingText.
        /// </summary>
        static GameObject Indicator(string name)
        {
            GameObject go = Engine.Prefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<Text>();
            go.AddComponent<FloatingText>();
            return go;
        }

        static void Box(GameObject go, float w, float h, bool trigger)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            // Offsetting by half the height puts the box's bottom edge at the pivot. For example,
            // h = 2 gives an offset of 1 and a span from y = 0 to 2.
            box.offset = new Vector2(0, h / 2);
            box.isTrigger = trigger;
        }

        /// <summary>
        /// Returns the renderer rather than the object, so callers can toggle enabled or reach
        /// gameObject in one expression.
        /// </summary>
        static SpriteRenderer Sprite(Transform parent, string name, float x = 0, float y = 0)
        {
            return B.Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        }

        /// <summary>Blank sound clips (no sound art): the scripts index their clip arrays.</summary>
        internal static AudioClip[] Clips(int n)
        {
            // The array's length is what matters: any index below n stays in range.
            return new AudioClip[n];
        }
    }
}
