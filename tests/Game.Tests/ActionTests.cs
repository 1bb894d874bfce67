/*
 * Checks each in-game action by driving a running skirmish through the HUD: placing structures,
 * fort upgrades and slots, detonation, soldier upgrades, energy-paid requests and relic items.
 * Each test sets up its match through Game, WithRelics or Charged. It then alternates Click, Tap,
 * Wait and Until calls from GameTest with assertions on the player Me, the opponent Ai and the
 * text Look reports. The tests expect Click to return an empty string when the button took the
 * click, and a message such as "btn_X is not interactable" when it did not, so refused actions are
 * asserted through that text. Many waits let the HUD refresh button state before the next step
 * reads it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The in-game actions the HUD offers in a running skirmish (ASFTF_SP_WideOpen_Small: the player
    /// is faction 0 on the left, its first fort at x -37, the camera over it), done as the player
    /// does them: click a button, tap the field, wait, look.
    /// </summary>
    public class ActionTests : GameTest
    {
        /// <summary>
        /// Single throws when there are zero or several components of the type, so a stray
        /// duplicate fails the test.
        /// </summary>
        static T Only<T>() where T : Component => Object.FindObjectsOfType<T>().Single();
        /// <summary>
        /// Matches on x alone, within 0.5, and ignores y. It gives null when nothing is that close
        /// and throws when two are. For example, At&lt;SnowFort&gt;(-25) finds a fort at -25.3 but
        /// not one at -24.4.
        /// </summary>
        static T At<T>(float x) where T : Component =>
            Object.FindObjectsOfType<T>().SingleOrDefault(c => Mathf.Abs(c.transform.position.x - x) < 0.5f);

        /// <summary>The skirmish, set up (forts, HUD); income paused so the credits only change by what is bought.</summary>
        static void Game(int credits = 2000, float energy = 0)
        {
            Start("ASFTF_SP_WideOpen_Small");
            Wait(4);
            // The override goes on before credits and energy are written, so those values only
            // drop by purchases. The exact checks such as 2000 - 250 = 1750 rely on that.
            Me.economyOverride = true;
            Me.Networkcredits = credits;
            Me.NetworkcurrentEnergy = energy;
            Wait(0.25f); // the HUD refreshes the buttons' state
        }

        /// <summary>The button, then, past the half second the game ignores, one tap on the spot.</summary>
        static GameObject Place(string button, float x)
        {
            // An empty result means the button took the click. The current selection is then the
            // ghost being placed, captured before the tap so that callers can check it is gone
            // afterwards.
            Assert.Equal(string.Empty, Click(button));
            GameObject ghost = Me.currentSelection;
            Assert.True(Me.placing);
            // 0.7 s clears the half second of ignored taps with some margin. The tap then lands
            // one unit above the ground at x.
            Wait(0.7f);
            Tap(x, 1);
            return ghost;
        }

        /// <summary>A tap that lands on the HUD (a button over the field), not on the field under it.</summary>
        static void TapOnHud(float x, float y)
        {
            // Both values are set so the tap reads as over the UI and over a particular HUD
            // button. The finally clears them even if Tap throws, so that later taps in the same
            // test reach the field again.
            EventSystem.PointerOverUI = true;
            EventSystem.PointerOverObject = GameObject.Find("btn_Hurler");
            try { Tap(x, y); }
            finally { EventSystem.PointerOverUI = false; EventSystem.PointerOverObject = null; }
        }

        /// <summary>Spawns a soldier from its button and waits until it has walked out to x.</summary>
        static Soldier Summon(string button, float x = -36)
        {
            Assert.Equal(string.Empty, Click(button));
            // The last entry of spawnedSoldiers is taken as the soldier this click produced.
            Soldier s = Me.spawnedSoldiers.Cast<Soldier>().Last();
            // Waits up to 30 s for it to walk rightward to x. With the first fort at -37, the
            // default of -36 means just past it.
            Until(() => s.transform.position.x >= x, 30);
            return s;
        }

        static void Select(Component unit)
        {
            Vector3 p = unit.transform.position;
            // Taps one unit above the unit's origin. The assertion makes a missed tap fail here
            // rather than in the caller.
            Tap(p.x, p.y + 1);
            Assert.Equal(unit.gameObject, Me.currentSelection);
        }

        [Fact]
        public void Fort_TappedOntoTheField_CostsCredits_IsBuiltByABuilder_StandsOnTheField_AndCounts()
        {
            Game();
            // The stored count is read first, so the check below is relative to whatever count was
            // already there.
            int counted = PlayerPrefs.GetInt("StructuresBuilt");
            GameObject ghost = Place("btn_Snowfort", -25);

            Assert.False(Me.placing);
            // Comparing with == rather than Assert.Null uses Unity's overloaded equality, which
            // treats a destroyed object as null.
            Assert.True(ghost == null);
            SnowFort fort = At<SnowFort>(-25);
            Assert.True(fort.placed);
            Assert.False(fort.built);
            // The fort costs 250, so 2000 - 250 = 1750. Health 0 in Look marks it as placed but
            // not yet built.
            Assert.Equal(1750, Me.credits);
            Assert.Equal(counted + 1, PlayerPrefs.GetInt("StructuresBuilt"));
            Assert.Contains("SnowFort faction 0 at (-25.0, 0.1) health 0", Look());

            Wait(0.25f); // the HUD gives the other buttons back
            Assert.Equal(string.Empty, Click("btn_Builder"));
            Until(() => fort.built, 60);
            Assert.Equal("1 / 6 soldiers", TextOf("txt_SoldierCount")); // each built level-1 fort feeds two
            // A line only counts when it starts with this fort's position and ends with all ten
            // blocks, so neither a partly built fort nor the first fort at -37 can match.
            Func<bool> standing = () => Look().Split('\n').Any(l => l.StartsWith("SnowFort faction 0 at (-25.0, 0.1)") && l.EndsWith("blocks 10/10"));
            Until(standing, 10);
            // Thirty idle seconds give any later removal of blocks time to happen before the check
            // is run again.
            Wait(30);
            Assert.True(standing()); // its blocks stay on the field
        }

        [Fact]
        public void FortBlock_KnockedDown_IsHidden_AndStandsAgainOnceABuilderRepairsIt()
        {
            Game();
            SnowFort fort = At<SnowFort>(-37);
            fort.blocks[3].takeDamage(20); // as enemy snowballs do
            Wait(1);
            // One 20-point hit knocks down one block: health drops from 200 to 180 and the count
            // from 10 to 9.
            Assert.Contains("SnowFort faction 0 at (-37.0, 0.0) health 180 blocks 9/10", Look());

            Assert.Equal(string.Empty, Click("btn_Builder"));
            // Both the health and the block count must be back to full within 20 s.
            Until(() => Look().Contains("SnowFort faction 0 at (-37.0, 0.0) health 200 blocks 10/10"), 20);
        }

        [Fact]
        public void SnowmanAndBarrier_AreTappedOntoTheField_TheBarrierOnlyWithTheShovelRelic()
        {
            Game();
            // Without the relic the barrier button is inactive, which Click reports as "no active
            // btn_Barrier".
            Assert.Equal("no active btn_Barrier", Click("btn_Barrier"));
            Place("btn_Snowman", -28);
            Assert.True(At<Snowman>(-28).placed);
            // The snowman also costs 250: 2000 - 250 = 1750.
            Assert.Equal(1750, Me.credits);

            PlayerPrefs.SetInt("UltimateShovel", 2);
            PlayerPrefs.SetInt("UltimateShovelActive", 2); // equipped in the menu
            // The restart makes the new match read the relic settings. Credits and the structure
            // count are then read afresh because the earlier values no longer apply.
            Restart("ASFTF_SP_WideOpen_Small");
            Wait(4);
            Me.economyOverride = true;
            int credits = Me.credits, counted = PlayerPrefs.GetInt("StructuresBuilt");
            Place("btn_Barrier", -28);
            Assert.True(At<Barrier>(-28).placed);
            // The barrier takes 150 from whatever the restarted match began with.
            Assert.Equal(credits - 150, Me.credits);
            Assert.Equal(counted + 1, PlayerPrefs.GetInt("StructuresBuilt"));
        }

        [Fact]
        public void Placing_IsCancelledByATooCloseSpot_ANoBuildZone_OrATapOnTheHud_AndNeedsTheCredits()
        {
            Game();
            foreach (float x in new[] { -31f, -42f }) // 6 from the first fort; the zone by the spawner
            {
                // Place still asserts that the button took the click and that placing began, so
                // each spot cancels a real placement.
                Place("btn_Snowfort", x);
                Assert.False(Me.placing);
                Assert.Null(At<SnowFort>(x));
            }
            Click("btn_Snowman");
            Wait(0.7f);
            // A tap over a HUD button ends placing without building under it and without charging:
            // credits stay at 2000.
            TapOnHud(-25, 1);
            Assert.False(Me.placing);
            Assert.Null(At<Snowman>(-25));
            Assert.Equal(2000, Me.credits);
            Wait(0.25f); // the HUD gives the buttons back
            Assert.True(Interactable("btn_Snowfort"));

            // 240 is just under the 250 a fort or a snowman costs, so after the refresh both
            // buttons are greyed out.
            Me.Networkcredits = 240;
            Wait(0.25f);
            Assert.Equal("btn_Snowfort is not interactable", Click("btn_Snowfort"));
            Assert.Equal("btn_Snowman is not interactable", Click("btn_Snowman"));
            Assert.False(Me.placing);
        }

        [Fact]
        public void FortUpgrade_RaisesTheLevel_AddsBlocksAndASlot_WhenTheCreditsAllow()
        {
            // The upgrade to level 2 costs 100, leaving 250. Later 150 is set, which is short of
            // the 200 for level 3.
            Game(credits: 350);
            SnowFort fort = At<SnowFort>(-37);
            Tap(-37, 1); // the fort's menu
            Assert.True(Interactable("btn_Upgrade"));
            Click("btn_Upgrade");
            Assert.Equal(2, fort.level);
            Assert.Equal(250, Me.credits);
            // The upgrade turns on four blocks tagged FortLevel2.
            Assert.Equal(4, fort.blocks.Count(b => b.active && b.gameObject.tag == "FortLevel2"));
            Wait(0.1f); // the fort checks its blocks on even frames
            Assert.False(fort.built); // until a builder builds the new blocks
            // The third slot stays shut until the new blocks are built.
            Assert.False(fort.slots[2].active);

            Assert.Equal(string.Empty, Click("btn_Builder"));
            Until(() => fort.built, 60);
            Assert.True(fort.slots[2].active); // a third slot
            // The fourth slot stays closed at level 2.
            Assert.False(fort.slots[3].active);
            Me.Networkcredits = 150;
            Tap(-38.5f, 1.5f); // the builder works at the right-hand side
            Assert.False(Interactable("btn_Upgrade")); // 200 for level 3
            // Clicking anyway must change nothing: the level stays 2 and the credits stay 150.
            Click("btn_Upgrade");
            Assert.Equal(2, fort.level);
            Assert.Equal(150, Me.credits);
        }

        [Fact]
        public void FortSlot_ButtonAndTap_CycleIt_OpenTakeReleaseClose()
        {
            Game();
            SnowFortSlot slot = At<SnowFort>(-37).slots[0];
            Assert.True(slot.closed);
            Tap(-38.5f, 1.5f); // the fort's menu puts the slot buttons over the slots
            Assert.Equal(slot, GameObject.Find("btn_Slot1").GetComponent<SnowFortSlotButton>().currentSlot);
            // The same button opens the slot here and closes it again at the end of the test, so
            // it toggles the slot.
            Click("btn_Slot1");
            Assert.False(slot.closed);

            Soldier hurler = Summon("btn_Hurler", -45);
            // The open slot takes in the passing hurler within 20 s.
            Until(() => slot.occupant == hurler, 20);
            Wait(1);
            float held = hurler.transform.position.x;
            // Held means its x matches the slot's x once both are rounded to whole numbers.
            Assert.Equal(slot.transform.position.x, held, 0);

            Tap(-38.5f, 1.5f);
            // The menu is reopened first. This second tap, on the slot itself, releases the
            // occupant.
            Tap(slot.transform.position.x, slot.transform.position.y); // a tap on the slot itself
            Assert.Null(slot.occupant);
            Wait(2);
            Assert.True(hurler.transform.position.x > held + 1); // walks on

            Tap(-38.5f, 1.5f);
            Click("btn_Slot1");
            Assert.True(slot.closed);
        }

        [Fact]
        public void Detonate_AFortOrASnowman_TakesOutNearbyEnemies_WhenTheEnergyAllows()
        {
            // 30 energy is short of the 40 a level-1 fort detonation needs.
            Game(energy: 30);
            Tap(-38.5f, 1.5f); // the first fort has no detonate button
            Assert.NotEqual(At<SnowFort>(-37).netId, GameObject.Find("btn_Detonate").GetComponent<DetonateButton>().currentNetID);
            // PlaceBuilt puts a finished fort at -25, which skips the builder step the first test
            // goes through.
            PlaceBuilt(Me, Me.fortPrefab, -25); // a second fort, built
            Wait(0.5f);
            SnowFort fort = At<SnowFort>(-25);
            Assert.True(fort.built);
            Tap(-26.5f, 1.5f); // its menu
            Assert.Equal(fort.netId, GameObject.Find("btn_Detonate").GetComponent<DetonateButton>().currentNetID);
            Assert.Equal("btn_Detonate is not interactable", Click("btn_Detonate")); // 40 energy at level 1
            Assert.True(fort != null);

            Ai.spawnSoldier(0);
            Wait(0.02f); // the registration reaches the list in the next network update
            Soldier enemy = Ai.spawnedSoldiers.Cast<Soldier>().Last();
            // The enemy is put at -22, three units right of the fort.
            enemy.transform.position = new Vector3(-22, 0.5f, 0);
            Me.NetworkcurrentEnergy = 50;
            Tap(-26.5f, 1.5f);
            Click("btn_Detonate");
            // The fort is destroyed by its own blast, and 50 - 40 leaves 10. The range allows up
            // to one point regained.
            Assert.True(fort == null);
            Assert.Equal(0, enemy.health);
            Assert.InRange(Me.currentEnergy, 10, 11);

            PlaceBuilt(Me, Me.snowmanPrefab, -30);
            Wait(0.5f);
            Snowman snowman = At<Snowman>(-30);
            Assert.True(snowman.built);
            Tap(-30, 1.5f);
            Assert.Equal("btn_Detonate is not interactable", Click("btn_Detonate")); // 100 energy
            Me.NetworkcurrentEnergy = 100;
            Tap(-30, 1.5f);
            Click("btn_Detonate");
            Wait(0.1f);
            Assert.True(snowman == null);
            // 100 - 100 leaves 0, again allowing up to one point more.
            Assert.InRange(Me.currentEnergy, 0, 1);
        }

        [Fact]
        public void SoldierUpgrades_ShowOnASelectedVeteran_AndUpgradeTheirStat_WhenTheCreditsAllow()
        {
            Game();
            // The cast holds because btn_Hurler spawns a Hurler.
            Hurler hurler = (Hurler)Summon("btn_Hurler", -40);
            Transform health = GameObject.Find("btn_UpgradeHealth").transform;
            Select(hurler);
            Assert.Equal(-1000, health.position.z); // a recruit has none
            // Experience 21 and 150 credits make the upgrade buttons show and be payable once the
            // HUD refreshes.
            hurler.Networkexperience = 21;
            Me.Networkcredits = 150;
            Wait(0.1f);
            Assert.Equal(-14, health.position.z); // over the soldier
            // The button sits two units left of the soldier, to one decimal place.
            Assert.Equal(hurler.transform.position.x - 2, health.position.x, 1);
            Assert.Equal(-14, GameObject.Find("btn_UpgradeRange").transform.position.z);
            // At this stage health and range are offered but speed is not, and Look lists the same
            // buttons.
            Assert.Equal(-1000, GameObject.Find("btn_UpgradeSpeed").transform.position.z);
            Assert.Contains("[btn_UpgradeHealth]", Look());
            Assert.DoesNotContain("[btn_UpgradeSpeed]", Look());

            Click("btn_UpgradeHealth");
            Assert.Equal(2, hurler.level);
            Assert.Equal(4, hurler.maxHealth);
            // Health costs 100 at level 1: 150 - 100 = 50. The hurler reaches level 2 with a
            // maximum health of 4.
            Assert.Equal(50, Me.credits);

            hurler.Networkexperience = 41;
            Wait(0.1f);
            Click("btn_UpgradeSpeed"); // 200 at level 2: the server refuses
            Assert.Equal(2, hurler.level);
            Assert.Equal(50, Me.credits);
            Me.Networkcredits = 200;
            Wait(0.1f);
            float walk = hurler.walkForce;
            Click("btn_UpgradeSpeed");
            Assert.Equal(3, hurler.level);
            // The speed upgrade multiplies walkForce by 1.25, checked to three decimals, and uses
            // up all 200 credits.
            Assert.Equal(walk * 1.25f, hurler.walkForce, 3);
            Assert.Equal(0, Me.credits);
        }

        [Fact]
        public void Medic_HealsAndDefrostsTheSoldiersItPasses_ForItsEnergy()
        {
            Game(energy: 70);
            Soldier hurler = Summon("btn_Hurler", -40);
            // Health 1 and a freeze starting now give the medic both a wound to heal and a freeze
            // to clear.
            hurler.Networkhealth = 1;
            hurler.Networkfrozen = (int)Time.time;
            Wait(0.25f);
            Assert.Equal("btn_RequestMedic is not interactable", Click("btn_RequestMedic")); // 80 energy
            Me.NetworkcurrentEnergy = 90;
            Wait(0.25f);
            Click("btn_RequestMedic");
            Assert.Contains("Medic faction 0 at (", Look());
            // 90 - 80 leaves 10, with up to one point more allowed.
            Assert.InRange(Me.currentEnergy, 10, 11);
            Until(() => hurler.health > 1, 5);
            // A value of -1 marks the soldier as no longer frozen.
            Assert.Equal(-1, hurler.frozen);
            Assert.NotNull(Object.FindObjectOfType<FloatingText>()); // the heal shows as floating text
            Assert.Equal(Color.white, GameObject.Find("txt_SoldierCount").GetComponent<Text>().material.color); // which tints no other text
        }

        [Fact]
        public void Transport_SledPicksUpSoldiers_AndCarriesThem_ForItsEnergy()
        {
            Game(energy: 90);
            Soldier hurler = Summon("btn_Hurler", -40);
            Assert.Equal("btn_RequestTransport is not interactable", Click("btn_RequestTransport")); // 100 energy
            Me.NetworkcurrentEnergy = 100;
            Wait(0.25f);
            Click("btn_RequestTransport");
            Sled sled = Only<Sled>();
            Assert.Contains("Sled faction 0 at (", Look());
            Assert.InRange(Me.currentEnergy, 0, 1);
            // The hurler must board within 3 s, after which its id must be among the sled's
            // passengers.
            Until(() => hurler.ridingSled, 3);
            Assert.Contains(hurler.netId, sled.passengerIDs.Cast<UnityEngine.Networking.NetworkInstanceId>());
            float x = hurler.transform.position.x;
            Wait(1);
            Assert.True(hurler.transform.position.x > x + 5); // at the sled's speed, not a walk
        }

        [Fact]
        public void FlashFreeze_PiercingCold_AndPromotion_WorkOnTheSelectedSoldier_ForTheirEnergy()
        {
            Game(energy: 100);
            Soldier hurler = Summon("btn_Hurler", -40);
            Assert.False(Interactable("btn_FlashFreeze")); // nobody selected
            Select(hurler);
            // The wait lets the HUD enable the button for the newly selected soldier.
            Wait(0.25f);
            Click("btn_FlashFreeze");
            Assert.True(hurler.flashFreeze);
            Assert.True(hurler.ammunition.flashFreeze);
            // Flash freeze costs 50: 100 - 50 leaves 50.
            Assert.InRange(Me.currentEnergy, 50, 51);

            Wait(1.1f); // past the global cooldown
            Assert.Equal("btn_EmergencyFieldPromotion is not interactable", Click("btn_EmergencyFieldPromotion")); // 60 at level 1
            Me.NetworkcurrentEnergy = 70;
            Wait(0.25f);
            Click("btn_EmergencyFieldPromotion");
            // 70 - 60 leaves 10. Being ready for promotion brings the upgrade button over the
            // soldier, at z -14.
            Assert.True(hurler.readyForPromotion());
            Assert.InRange(Me.currentEnergy, 10, 11);
            Assert.Equal(-14, GameObject.Find("btn_UpgradeHealth").transform.position.z);

            Me.baseEnergy = 150; // room for piercing cold's 120
            Me.NetworkcurrentEnergy = 110;
            Wait(0.25f);
            // 110 is under the 120 cost, so the click is refused; 130 then pays with 10 left over.
            Assert.Equal("btn_PiercingCold is not interactable", Click("btn_PiercingCold"));
            Me.NetworkcurrentEnergy = 130;
            Wait(0.25f);
            Click("btn_PiercingCold");
            Assert.True(Me.piercingColdActive > 0);
            Assert.True(hurler.ammunition.piercingCold);
            // 14 s in, the effect still holds. By 15.5 s it has ended and piercingColdActive reads
            // -1.
            Wait(14);
            Assert.True(hurler.ammunition.piercingCold);
            Wait(1.5f);
            Assert.Equal(-1, Me.piercingColdActive);
            Assert.False(hurler.ammunition.piercingCold);
        }

        [Fact]
        public void PathControl_TurnedUpTheHill_SendsTheSoldiersCrossingItOntoTheOtherLane()
        {
            Start("ASFTF_SP_Level3"); // the tutorial that brings in the path control point
            Wait(4);
            // Presses Continue at most 20 times, one second apart, until the path control button
            // becomes usable. The tutorial text asserted next shows the loop stopped at the right
            // step.
            for (int i = 0; i < 20 && !Interactable("btn_PathControl0"); i++)
            {
                Click("btn_Continue");
                Wait(1);
            }
            Assert.Equal("Click the control point so that the arrow points up the hill.", TextOf("txt_Tutorial"));
            PathControlBoundaryMarker start = GameObject.Find("pathControlStartMarker0-0").GetComponent<PathControlBoundaryMarker>();
            // Single asserts that the player has exactly one soldier at this point.
            Soldier builder = Me.spawnedSoldiers.Cast<Soldier>().Single();
            // Each click moves the marker to its next direction. The third click lands on UP.
            Click("btn_PathControl0");
            Click("btn_PathControl0");
            Assert.Equal(0, start.currentDirection); // two directions: round again
            Click("btn_PathControl0");
            Assert.Equal(PathControlBoundaryMarker.Direction.UP, start.currentDirection);

            Assert.Equal(0, builder.currentLane);
            Until(() => builder.transform.position.x > start.transform.position.x + 1, 20);
            Assert.Equal(0.5f, builder.currentLane); // on the way between the lanes
            // Waits for the tutorial text object to exist again before reading it.
            Until(() => GameObject.Find("txt_Tutorial") != null, 10);
            Assert.StartsWith("Looks like that builder will make it.", TextOf("txt_Tutorial"));
        }

        [Fact]
        public void CatapultButton_OverTheSelectedCatapult_TogglesHoldAndAdvance()
        {
            Game();
            Catapult catapult = (Catapult)Summon("btn_Catapult", -42);
            Transform button = GameObject.Find("btn_CatapultMovement").transform;
            Assert.Equal(1000, button.position.y); // parked while no catapult is selected
            Select(catapult);
            Wait(0.1f);
            // Once the catapult is selected, the button sits at its x, to one decimal place.
            Assert.Equal(catapult.transform.position.x, button.position.x, 1);
            Assert.False(catapult.holdingPosition);

            Click("btn_CatapultMovement");
            Assert.True(catapult.holdingPosition);
            Wait(0.5f); // its last push dies out
            float x = catapult.transform.position.x;
            Wait(3);
            // While holding, x stays the same to one decimal place over 3 s.
            Assert.Equal(x, catapult.transform.position.x, 1);

            Click("btn_CatapultMovement");
            Assert.False(catapult.holdingPosition);
            Wait(3);
            // Once released, the catapult advances more than half a unit in 3 s.
            Assert.True(catapult.transform.position.x > x + 0.5f);
        }

        [Fact]
        public void ScrollTriggers_MoveTheCamera_WithinTheMapsBounds()
        {
            Game();
            CameraControl control = Camera.main.GetComponent<CameraControl>();
            Transform cam = Camera.main.transform;
            Assert.Equal(control.minX, cam.position.x, 2); // over the player's side
            Click("Left");
            // A step left at the left bound leaves the camera where it is, because the position is
            // clamped at minX.
            Assert.Equal(control.minX, cam.position.x, 2);
            Click("Right");
            Assert.True(cam.position.x > control.minX);
            // Look prints x with one decimal and a dot whatever the machine's culture, hence the
            // invariant culture here.
            Assert.Contains("view x: " + cam.position.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), Look());
            for (int i = 0; i < 100; i++)
                Click("Right");
            // A hundred steps right reach the right bound, where the camera must stop at maxX.
            Assert.Equal(control.maxX, cam.position.x, 2);
            Click("Left");
            Assert.True(cam.position.x < control.maxX);
        }

        /// <summary>Equips two relics in the menu (they must be owned) and starts the skirmish.</summary>
        static void WithRelics(params string[] buttons)
        {
            // Start is called with no scene name, unlike Game; the relic buttons clicked next are
            // expected to be in that scene.
            Start();
            foreach (string b in buttons)
                Assert.Equal(string.Empty, Click(b));
            Restart("ASFTF_SP_WideOpen_Small");
            Wait(4);
        }

        /// <summary>
        /// transform.Find gives null for a missing child, so a misspelled icon name throws instead
        /// of returning false.
        /// </summary>
        static bool Icon(int item, string icon) =>
            GameObject.Find("btn_EquippedItem" + item).transform.Find(icon).GetComponent<Image>().enabled;

        [Fact]
        public void RelicItems_EquippedInTheMenu_ChargeUp_ThenGiveAmmoAndInvulnerabilityFor15s()
        {
            // Ownership is stored as the relic's id, 1 for the snowball and 3 for the shield,
            // which activeRelics lists as "1,3".
            PlayerPrefs.SetInt("PerfectSnowBall", 1);
            PlayerPrefs.SetInt("UltimateShield", 3);
            WithRelics("btn_UltimateSnowball", "btn_UltimateShield");
            Assert.Equal("1,3", Me.activeRelics);
            Assert.True(Icon(0, "snowball"));
            Assert.True(Icon(1, "shield"));
            Assert.False(Icon(0, "shield"));
            // A fresh relic is not charged, so its button is refused.
            Assert.Equal("btn_EquippedItem0 is not interactable", Click("btn_EquippedItem0"));

            Wait(20);
            Assert.InRange(GameObject.Find("Item0CurrentEnergy").GetComponent<RectTransform>().sizeDelta.x, 15, 25); // a fifth charged
            // At about a fifth per 20 s, a full charge comes near 100 s in, which fits within the
            // further 90 s allowed here.
            Until(() => Interactable("btn_EquippedItem0") && Interactable("btn_EquippedItem1"), 90);
            Soldier hurler = Summon("btn_Hurler", -44);

            Click("btn_EquippedItem0");
            // The snowball relic sets ammo to 100.
            Assert.Equal(100, hurler.ammo);
            Wait(2);
            Click("btn_EquippedItem1");
            Assert.True(hurler.invulnerable);
            Wait(0.6f);
            Assert.False(Interactable("btn_EquippedItem0")); // charging again
            // The snowball now has about 16.1 s behind it (2 + 0.6 + 13.5), so its 15 s are over.
            // The shield, used 2 s later, is at 14.1 s and still on, and 2 s more ends it too.
            Wait(13.5f);
            Assert.InRange(hurler.ammo, 0, hurler.maxAmmo); // the 15 s of ammo are over
            Assert.True(hurler.invulnerable);
            Wait(2);
            Assert.False(hurler.invulnerable);
        }

        /// <summary>Equipped relics with their charge full.</summary>
        static void Charged(params (string Relic, int Id)[] relics)
        {
            foreach (var (relic, id) in relics)
            {
                // Each relic is marked both owned and active with the same id before the scene
                // starts.
                PlayerPrefs.SetInt(relic, id);
                PlayerPrefs.SetInt(relic + "Active", id);
            }
            Start("ASFTF_SP_WideOpen_Small");
            Wait(4);
            // Both charge bars are set full directly. The wait lets the HUD pick that up before
            // any item button is clicked.
            Me.ItemEnergyBarCharges[0] = Me.ItemEnergyBarCharges[1] = 100;
            Wait(0.7f);
        }

        [Fact]
        public void RelicItems_UsedTogether_BothWearOffAfter15s()
        {
            Charged(("PerfectSnowBall", 1), ("UltimateShield", 3));
            Soldier hurler = Summon("btn_Hurler", -44);
            Click("btn_EquippedItem0");
            Click("btn_EquippedItem1");
            Assert.True(hurler.ammo == 100 && hurler.invulnerable);
            // 16.5 s passes the 15 s of both effects, which were started together.
            Wait(16.5f);
            Assert.InRange(hurler.ammo, 0, hurler.maxAmmo);
            Assert.False(hurler.invulnerable);
        }

        [Fact]
        public void RelicItems_DogBoneGoesToTheSelectedSoldier_WingedBootsSpeedEveryoneUp()
        {
            Charged(("DogBone", 4), ("WingedBoots", 5));
            Assert.False(Interactable("btn_EquippedItem0")); // the dog bone needs a soldier selected
            Assert.True(Interactable("btn_EquippedItem1"));
            Soldier hurler = Summon("btn_Hurler", -44);
            Select(hurler);
            Wait(0.7f);
            Click("btn_EquippedItem0");
            Assert.True(hurler.dogbone.enabled);

            float walk = hurler.walkForce;
            Click("btn_EquippedItem1");
            // Winged boots double walkForce.
            Assert.Equal(walk * 2, hurler.walkForce, 3);
            Assert.True(hurler.speedBurst);
            Wait(29);
            Assert.True(hurler.speedBurst); // 15 s, and 15 more before it may be used again
            Wait(2);
            Assert.False(hurler.speedBurst);
            // About 31 s in, the burst is over and walkForce is back below double.
            Assert.True(hurler.walkForce < walk * 2);
        }

        [Fact]
        public void RelicItems_ShovelSendsAMagicShovel_ToqueSacrificesTheSelectedSnowman()
        {
            Charged(("UltimateShovel", 2), ("SnowmanToque", 6));
            Click("btn_EquippedItem0");
            Click("btn_EquippedItem0"); // a second tap before the button greys out sends no second shovel
            Assert.Equal(0, Only<MagicShovel>().faction);
            Assert.True(Only<MagicShovel>().launched);
            Ai.NetworkactiveRelics = "2"; // the other side's player sends one too: a mirror of ours
            Ai.ItemEnergyBarCharges[0] = 100;
            // The Ai's item command is called directly, after its relic and a full charge were set
            // on the two lines above.
            Ai.CallCmd_ActivateItem(0);
            MagicShovel[] shovels = Object.FindObjectsOfType<MagicShovel>().OrderBy(m => m.faction).ToArray();
            // Sorted by faction, the two shovels face opposite ways: one's x scale is the negative
            // of the other's.
            Assert.Equal(-shovels[0].transform.localScale.x, shovels[1].transform.localScale.x);

            Assert.False(Interactable("btn_EquippedItem1")); // the toque needs a snowman selected
            PlaceBuilt(Me, Me.snowmanPrefab, -30);
            Wait(0.5f);
            Snowman snowman = At<Snowman>(-30);
            Tap(-30, 1.5f);
            Assert.Equal(snowman.gameObject, Me.currentSelection);
            // Maximum energy is read before the sacrifice; afterwards it must be 10% higher.
            float max = Me.calculateMaxEnergy();
            Wait(0.7f);
            Click("btn_EquippedItem1");
            Assert.True(snowman.sacrificed);
            Assert.Equal(snowman, Me.snowmanSacrifice);
            Assert.Equal(max * 1.1f, Me.calculateMaxEnergy(), 2);
        }
    }
}
