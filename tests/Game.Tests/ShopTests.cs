/*
 * Covers the shop, purchases and instruments. Each test launches a new device through the consent
 * panel, drives shop and instrument buttons, and checks printed prices, store requests and
 * GameData grants. In these runs the store declines every clicked purchase, so grants are checked
 * only after StandInStore.ApproveForTest approves a product directly. Play taps a level's missing
 * answer cells round by round and stops once no active board is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using Controller;
using Controller.InGame;
using DataStoredOnDevice;
using IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// The first launch on a new device, with saved data the test puts there first; the player
        /// accepts the consent panel, then goes on with the commands.
        /// </summary>
        static string Launch(Action saved, params string[] commands)
        {
            TestData.NewDataDir();
            saved?.Invoke();
            // The 3.5-second wait reaches the consent panel, which yes and close answer before the
            // caller's commands run.
            return TestData.Continue(new[] { "wait 3.5", "click GDPR_Harmony.onYesClick", "click GDPR_Harmony.onCloseClick" }.Concat(commands).ToArray());
        }

        static string Launch(params string[] commands)
        {
            return Launch(null, commands);
        }

        /// <summary>
        /// Plays the level on the board: each round taps every cell its step still needs filled,
        /// or, once it is solved, taps on.
        /// </summary>
        static string Play(int rounds)
        {
            string output = "";
            for (int round = 0; round < rounds; round++)
            {
                // Looked up each round, since finishing a step or the level can hide or replace
                // the board.
                Board board = UnityEngine.Object.FindObjectOfType<InGameController>().board;
                // Stops when the board is missing or inactive, such as after a tap went back to
                // the map. Unity's bool test on gameObject also fails for a destroyed object.
                if (board == null || !board.gameObject || !board.gameObject.activeInHierarchy)
                    break;
                List<Block> cells = board.BlockList.Where(b => b.IsCorrectBlock && !b.UserActionState).ToList();
                foreach (Block b in cells)
                {
                    Vector3 p = board.Transform.position + new Vector3(board.xLow + b.X * board.interval, board.yLow + b.Y * board.interval, 0);
                    output += TestData.Then(FormattableString.Invariant($"tap {p.x} {p.y}"), "wait 0.5");
                }
                // With no cells left, the step is solved and a tap at 0,-50 moves on. Otherwise
                // only the 10-second wait runs, giving the next step or the map time to appear.
                output += TestData.Then(cells.Count == 0 ? "tap 0 -50" : "wait 0", "wait 10");
            }
            return output;
        }

        static string[] Lines(string output)
        {
            // Returning lines lets Assert.Contains match a whole line, so Hints: 3 cannot match a
            // line reading Hints: 30.
            return output.Split('\n');
        }

        [Fact]
        public void Shop_OpensOnNoAds_AndEachTabShowsItsPricesFromTheStore()
        {
            // false opens the shop on the no-ads tab, as the missing hint price shows.
            string noAds = Launch("wait 5", "click MenuUIGlobalController.OnBtnShop_Clicked false", "wait 1", "show");
            string hints = TestData.Then("click ShopUIController.On_TabHints_Clicked", "show");
            string bundles = TestData.Then("click ShopUIController.On_TabBundles_Clicked", "show");
            string vip = TestData.Then("click ShopUIController.On_TabVIP_Clicked", "show");

            Assert.Contains("txtNoAds1Price: $2.99", Lines(noAds));
            Assert.DoesNotContain("txtHintPackage1Price", noAds);
            // Three hints is a new device's starting count.
            Assert.Contains("txtHintHeaderShop: Hints: 3", Lines(hints));
            Assert.Contains("txtHintPackage1Price: $1.99", Lines(hints));
            Assert.Contains("txtInfiniteHintsPrice: $2.99", Lines(hints));
            Assert.DoesNotContain("txtNoAds1Price", hints);
            // No ads 2.99 + all worlds 2.99 + package 3 1.99 before, the bundle's own 2.99 now.
            Assert.Contains("txtBundle_HintPackage3_OldPrice: $7.97", Lines(bundles));
            Assert.Contains("txtBundle_HintPackage3_NewPrice: $2.99", Lines(bundles));
            // 1 - 2.99 / 7.97 = 0.6248, shown as -62%.
            Assert.Contains("txtBundle_HintPackage3_Discount: -62%", Lines(bundles));
            Assert.Contains("txtWeeklyVIPShop: $4.99", Lines(vip));
            Assert.Contains("txtYearlyVIPShop: $4.99", Lines(vip));
        }

        [Fact]
        public void EachBuyButton_ReachesTheStore_AndTheDeclinedPurchaseGrantsNothing()
        {
            // The map stands on world 2, still locked: its tap offers the world.
            string output = Launch(() => GameData.WorldProgress = 2, "wait 5", "click WorldController.StartGameInCurrentWorld", "wait 1",
                "click ShopUIController.On_BtnUnlockThisWorld_Clicked", "wait 1",
                "click MenuUIGlobalController.OnBtnShop_Clicked false", "wait 1");
            // Every buy button, clicked in turn with a short wait so each request is printed
            // before the next.
            string[] buttons =
            {
                "On_BtnBuyHintPackage_1_Clicked", "On_BtnBuyHintPackage_2_Clicked", "On_BtnBuyHintPackage_3_Clicked", "On_BtnBuyHintPackage_4_Clicked",
                "On_BtnBuyInfiniteHint_Clicked", "On_BtnNoAds1_Clicked", "On_BtnNoAds2_Clicked", "On_BtnNoAds3_Clicked", "On_BtnNoAds4_Clicked", "On_BtnNoAds5_Clicked",
                "On_BtnBundle_InfiniteHint_NoAds_UnlockAllWorlds_Clicked", "On_BtnBundle_HintPackage3_NoAds_UnlockAllWorlds_Clicked",
                "On_BtnBundle_HintPackage4_NoAds_UnlockAllWorlds_Clicked", "On_BtnBuy_VIP_Weekly_Clicked", "On_BtnBuy_VIP_Monthly_Clicked", "On_BtnBuy_VIP_Annually_Clicked"
            };
            foreach (string button in buttons)
                output += TestData.Then("click ShopUIController." + button, "wait 0.3");
            // A locked instrument's details panel, then its buy button.
            output += TestData.Then("click ShopUIController.On_BtnCloseShop_Clicked", "click InstrumentController.On_BtnGuitar_Clicked false", "wait 1", "show",
                "click InstrumentController.On_Click_BuyInstrument", "wait 1", "show");
            // The grants themselves are the store's answer alone: the host's click refuses them.
            output += TestData.Then("click ShopUIController.Bought_HintPackage 500", "click ShopUIController.Bought_NoAds", "click ShopUIController.Bought_VIP 1",
                "click InstrumentController.Bought_Guitar false");

            // The products these clicks must reach: the world-2 unlock offer first and the guitar
            // from the instrument panel last.
            string[] products =
            {
                Purchaser.World2ProductIDNonConsumable, Purchaser.HintPackage_1_ProductIDConsumable_C, Purchaser.HintPackage_2_ProductIDConsumable_C,
                Purchaser.HintPackage_3_ProductIDConsumable_C, Purchaser.HintPackage_4_Discount_ProductIDConsumable_C, Purchaser.InfiniteHints_ProductIDNonConsumable_C,
                Purchaser.NoAds_1_ProductIDNonConsumable, Purchaser.NoAds_2_ProductIDNonConsumable, Purchaser.NoAds_3_ProductIDNonConsumable,
                Purchaser.NoAds_4_ProductIDNonConsumable, Purchaser.NoAds_5_ProductIDNonConsumable, Purchaser.Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable,
                Purchaser.Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable, Purchaser.Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable,
                Purchaser.SubscriptionProductID_Weekly, Purchaser.SubscriptionProductID_Monthly, Purchaser.SubscriptionProductID_Annually, Purchaser.Guitar_ProductIDNonConsumable
            };
            foreach (string product in products)
                Assert.Contains("[store] purchase " + product + " ", output);
            // Every request ends declined, and the count of declined lines equals the product
            // list, so no button sent an extra request.
            Assert.Equal(products.Length, output.Split('\n').Count(l => l.StartsWith("[store] purchase") && l.EndsWith(": declined")));
            Assert.Contains("instrumentUnlockConditionTextLarge: Solve 1000 levels or buy it now.", output);
            Assert.Contains("txtUnlockInstrumentLargePrice: $2.99", output);
            // Nothing was granted: hints stay at the starting 3 and the direct Bought_* clicks
            // added nothing.
            Assert.Equal(3, GameData.Hints);
            Assert.Equal(1, GameData.UnlockedWorlds);
            Assert.False(GameData.IsNoAds);
            Assert.False(GameData.IsVIP);
            Assert.False(GameData.BoughtGuitar);
            Assert.Equal(0, GameData.Instrument);
        }

        [Fact]
        public void ApprovedPurchases_GrantWhatTheShopAndTheInstrumentsGive()
        {
            // Leaves the world-2 unlock offer open before the approvals below run.
            Launch(() => GameData.WorldProgress = 2, "wait 5", "click WorldController.StartGameInCurrentWorld", "wait 1", "click ShopUIController.On_BtnUnlockThisWorld_Clicked", "wait 1");

            StandInStore.ApproveForTest(Purchaser.World2ProductIDNonConsumable);
            Assert.Equal(2, GameData.UnlockedWorlds);
            StandInStore.ApproveForTest(Purchaser.HintPackage_1_ProductIDConsumable_C);
            // Grants add up: 3 + 20 = 23. The bundle adds 150 to give 173, sets NoAds and unlocks
            // 24 worlds, and monthly VIP adds 100 to give 273.
            Assert.Equal(3 + 20, GameData.Hints);
            StandInStore.ApproveForTest(Purchaser.Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable);
            Assert.True(GameData.IsNoAds);
            Assert.Equal(24, GameData.UnlockedWorlds);
            Assert.Equal(23 + 150, GameData.Hints);
            StandInStore.ApproveForTest(Purchaser.SubscriptionProductID_Monthly);
            Assert.True(GameData.IsVIP);
            Assert.Equal(173 + 100, GameData.Hints);
            StandInStore.ApproveForTest(Purchaser.Whistle_ProductIDNonConsumable);
            Assert.True(GameData.BoughtWhistle);
            // Buying the whistle also makes it the selected instrument.
            Assert.Equal((int)Instrument.Whistle, GameData.Instrument);
            StandInStore.ApproveForTest(Purchaser.InfiniteHints_ProductIDNonConsumable_C);
            // After ten seconds the shop is reopened and the header shows ∞ for infinite hints.
            string shown = TestData.Then("wait 10", "click MenuUIGlobalController.OnBtnShop_Clicked true", "wait 1", "show");
            Assert.Contains("txtHintHeaderShop: Hints: ∞", shown);
        }

        [Fact]
        public void AWatchedVideo_GivesOneHint_AndWithNoAdTheGameSaysSo()
        {
            string watched = Launch("wait 5", "click MenuUIGlobalController.OnBtnShop_Clicked true", "wait 1",
                "click ShopUIController.On_BtnWatchVideo_Clicked", "wait 1", "show");
            // NoFill makes the ads SDK report no video. It is reset in finally so later tests get
            // videos again.
            Appodeal.NoFill = true;
            string noAd;
            try
            {
                noAd = TestData.Then("click ShopUIController.On_BtnWatchVideo_Clicked", "wait 1", "show");
            }
            finally
            {
                Appodeal.NoFill = false;
            }

            Assert.Contains("[ads] rewarded video reward_hint", watched);
            // The watched video raises hints from 3 to 4; the unfilled request keeps 4 and shows
            // the message.
            Assert.Contains("txtHintHeaderShop: Hints: 4", watched);
            Assert.Contains("txtMessageBox: No video is available right now. Please try again later.", noAd);
            Assert.Contains("txtHintHeaderShop: Hints: 4", noAd);
        }

        [Fact]
        public void RestoringPurchases_OnAnAppleDevice_RestoresNothingAndSaysSo()
        {
            // Set before Launch so the whole run is on the Apple platform, then cleared in
            // finally.
            Environment.SetEnvironmentVariable("GAME_PLATFORM", "IPhonePlayer");
            try
            {
                string output = Launch("wait 5", "click ShopUIController.OnBtnRestorePurchase", "wait 1", "show");

                Assert.Contains("[store] restore", output);
                Assert.Contains("txtMessageBox: Your purchases have been restored.", output);
                // On a new device the restore is requested and reported as done, but nothing is
                // granted.
                Assert.Equal(1, GameData.UnlockedWorlds);
                Assert.False(GameData.IsNoAds);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
            }
        }

        [Fact]
        public void TenLevels_UnlockThePanFlute_WhichShowsItsConditionUntilThen()
        {
            // With ProgressWorld1 at 10, the pan flute panel shows its condition; the panel is
            // then hidden and the level started.
            string locked = Launch(() => GameData.ProgressWorld1 = 10, "wait 5", "click InstrumentController.On_BtnPanFlute_Clicked", "wait 1", "show",
                "click AnimationController.HideInstrumentDetailsPanel false", "wait 1", "click WorldController.StartGameInCurrentWorld", "wait 3");
            // Level 10 has two steps, then a tap goes back to the map, where the bar fills.
            string unlocked = Play(3) + TestData.Then("show");

            // While locked, the instrument stays 0 (piano). After the level, the map announces the
            // unlock.
            Assert.Contains("instrumentUnlockConditionTextSmall: Solve 10 levels to unlock the pan flute.", locked);
            Assert.Equal(0, GameData.Instrument);
            Assert.Contains("unlockDescText: You unlocked the pan flute!", unlocked);
        }

        [Fact]
        public void BackOnTheMap_AnUnlockedPanFluteIsNotAnnouncedAgain_WhileTheLockedSanturBarFills()
        {
            // HintTutorialShown 1 marks the hint tutorial as already shown before the level
            // starts.
            Launch(() => { GameData.ProgressWorld1 = 12; PlayerPrefs.SetInt("HintTutorialShown", 1); }, "wait 5", "click WorldController.StartGameInCurrentWorld", "wait 3");
            InstrumentController instruments = UnityEngine.Object.FindObjectOfType<InstrumentController>();
            // The Santur bar's fill before the level, to compare after returning to the map.
            float santur = instruments.SanturProgressImage.fillAmount;
            // Play(2) finishes the level, the menu's back button returns to the map, and six
            // seconds pass before the check.
            string back = Play(2) + TestData.Then("click MenuUIGlobalController.OnToggleMenuClicked", "wait 1", "click InGameController.OnclickBackToMenu", "wait 6", "show");

            Assert.DoesNotContain("You unlocked the pan flute!", back);
            Assert.True(instruments.SanturProgressImage.fillAmount > santur);
        }

        [Fact]
        public void ChoosingAnInstrument_SavesIt_AndTheLevelPlaysItsNotes_WhilePianoStaysAtHand()
        {
            // Choosing pan flute and then piano leaves 0 (piano) saved.
            Launch(() => { GameData.ProgressWorld1 = 12; PlayerPrefs.SetInt("HintTutorialShown", 1); }, "wait 5", "click InstrumentController.On_BtnPanFlute_Clicked", "wait 1", "click InstrumentController.On_BtnPiano_Clicked", "wait 1");
            Assert.Equal(0, GameData.Instrument);

            string played = TestData.Then("click InstrumentController.On_BtnPanFlute_Clicked", "wait 1", "click WorldController.StartGameInCurrentWorld", "wait 3");
            // One round of taps is enough for the chosen instrument's notes to print.
            played += Play(1);

            Assert.Equal((int)Instrument.PanFlute, GameData.Instrument);
            Assert.Contains("play PanFlute_", played);
        }

        [Fact]
        public void WhenVIPEnds_AnInstrumentNotOwnedFallsBackToPiano()
        {
            // Weekly VIP is bought and approved, then the hang drum is chosen through VIP without
            // a purchase of its own.
            Launch("wait 5", "click ShopUIController.On_BtnBuy_VIP_Weekly_Clicked", "wait 1");
            StandInStore.ApproveForTest(Purchaser.SubscriptionProductID_Weekly);
            TestData.Then("click InstrumentController.On_BtnHangDrum_Clicked false", "wait 1");
            Assert.True(GameData.IsVIP);
            Assert.Equal((int)Instrument.HangDrum, GameData.Instrument);

            // The next launch finds no receipt for the plan.
            TestData.Continue("wait 5");

            // With no receipt, the next launch clears IsVIP and resets the unowned hang drum to 0
            // (piano).
            Assert.False(GameData.IsVIP);
            Assert.Equal(0, GameData.Instrument);
        }
    }
}
