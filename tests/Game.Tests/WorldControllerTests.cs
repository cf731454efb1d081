/*
 * With consent already answered, world progress at 2 and the ad SDK forced to have no fill, the
 * test presses Preview on the map. It checks that the unavailable message appears, that no
 * rewarded video is logged and that the map returns to idle.
 */
using AppodealAds.Unity.Api;
using Controller;
using DataStoredOnDevice;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldControllerTests
    {
        [Fact]
        public void PreviewButtonOfALockedWorld_WithNoVideoToShow_ShowsTheAdNotAvailableMessage()
        {
            TestData.NewReturningDevice();
            GameData.WorldProgress = 2;
            Appodeal.NoFill = true;
            try
            {
                TestData.Continue("wait 5");
                string shown = TestData.Then("press Preview", "wait 1", "show");

                Assert.Contains("No video is available right now. Please try again later.", shown);
                Assert.DoesNotContain("[ads] rewarded video", shown);
                Assert.Equal(WorldController.State.WorldIdle, Object.FindObjectOfType<WorldController>().state);
            }
            finally
            {
                // NoFill is static, so it is reset even when an assertion throws, or later tests
                // in the process would get no ads.
                Appodeal.NoFill = false;
            }
        }
    }
}
