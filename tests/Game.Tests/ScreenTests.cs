/*
 * Checks that Look lists, and Click presses, only what the screen shows, in a skirmish, a tutorial
 * and a campaign. Click's refusals are told apart by their text: 'is not on the screen' for a
 * parked button, 'no active' for one that is switched off.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 12: look lists and click presses what the phone's screen shows: no parked button, no panel a scene does not use.</summary>
    public class ScreenTests : GameTest
    {
        [Fact]
        public void ParkedButtons_AreNeitherListedNorPressable_UntilTheScriptBringsThemOn()
        {
            Start("ASFTF_SP_WideOpen_Small");
            Wait(4);
            string shown = Look();
            // These start parked in the small skirmish; each must be missing from Look and refused
            // by Click.
            foreach (string parked in new[] { "btn_Surrender", "btn_Slot3", "btn_Detonate", "btn_UpgradeHealth", "btn_CatapultMovement" })
            {
                Assert.DoesNotContain("[" + parked + "]", shown);
                Assert.Equal(parked + " is not on the screen", Click(parked));
            }
            Assert.Equal("no active btn_Continue", Click("btn_Continue")); // a skirmish has no tutorial
            // The refused clicks must not raise any exception in the engine.
            Assert.Equal(0, UnityEngine.Engine.ExceptionCount);

            Click("btn_Menu");
            // Opening the menu brings the surrender button on, so it is listed again.
            Assert.Contains("[btn_Surrender]", Look());
        }

        [Fact]
        public void TutorialContinue_IsParkedWhileTheTutorialWaitsForTheSlotsToBeOpened()
        {
            Start("ASFTF_SP_Level1");
            Wait(8);
            // Up to six presses, 2 s apart, until the tutorial asks for the slots to be opened.
            for (int i = 0; i < 6 && !TextOf("txt_Tutorial").Contains("Open them by clicking on them"); i++)
            {
                Click("btn_Continue");
                Wait(2);
            }
            Assert.Equal("btn_Continue is not on the screen", Click("btn_Continue"));
            Tap(-37.8f, -0.9f); // the two closed slots
            Tap(-36.2f, -0.9f);
            // After the two taps and 0.5 s, the tutorial moves on and Continue is listed again.
            Wait(0.5f);
            Assert.StartsWith("Excellent.", TextOf("txt_Tutorial"));
            Assert.Contains("[btn_Continue]", Look());
        }

        [Fact]
        public void CampaignContinue_ComesAndGoesWithItsDialog()
        {
            Start("ASFTF_Campaign_13");
            Assert.DoesNotContain("[btn_Continue]", Look());
            Until(() => Look().Contains("txt_CampaignDialogRed: "), 10);
            // Each round checks that Continue is listed while the red dialog shows, then presses
            // it; there are at most ten presses.
            for (int i = 0; i < 10 && Look().Contains("txt_CampaignDialogRed: "); i++)
            {
                Assert.Contains("[btn_Continue]", Look());
                Click("btn_Continue");
            }
            Assert.DoesNotContain("txt_CampaignDialogRed: ", Look());
            // Once the dialog is gone, Continue is switched off rather than parked.
            Assert.Equal("no active btn_Continue", Click("btn_Continue"));
        }
    }
}
