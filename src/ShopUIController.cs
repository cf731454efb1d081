/*
 * Runs the in-game shop. It switches among four tab canvases (Hints, NoAds, Bundles, VIP), turns
 * buy-button clicks into delayed store requests to the purchaser, and applies purchase results to
 * the saved GameData state. A buy click plays a sound, then starts a coroutine that waits 0.2
 * seconds and asks the purchaser for a product. The public Bought_*, Expired_VIP and
 * OnRewardedVideoFinished methods apply results: they change hints, worlds, ads or VIP flags,
 * refresh the hint labels, report achievements and start unlock animations. Prices come from
 * PlayerPrefs with hard-coded fallbacks and are written into the labels by SetPriceTextProducts.
 * Most methods catch their own exceptions and report them to the error controller under a code
 * prefix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DataStoredOnDevice;

public class ShopUIController : MonoBehaviour
{
    #region VariableDefine
    public InstrumentController instrumentController = default;
    public AppodealManager appodealManager = default;
    public AnimationController animationControler = default;
    public Controller.WorldController worldController = default;
    public IAP.Purchaser purchaser = default;
    public PlayStore playStore = default;
    public Controller.SFXController sFXController = default;
    Controller.SFX sFX = default;
    /// <summary>
    /// Every catch block below reports through this reference, so it must be assigned; if it is
    /// null, the catch block itself throws a NullReferenceException.
    /// </summary>
    public Controller.ErrorController errorController = default;



    /// <summary>
    /// Root of the shop UI. OpenShop activates it only after a tab has been chosen, and
    /// On_BtnCloseShop_Clicked deactivates it together with the tab canvases.
    /// </summary>
    public GameObject CanvasMainShop = default;
    /// <summary>
    /// Each tab-switch method deactivates the other three of these canvases before activating its
    /// own, so after any switch one tab canvas is showing.
    /// </summary>
    public GameObject Canvas_Hints = default;
    public GameObject Canvas_NoAds = default;
    public GameObject Canvas_Bundles = default;
    public GameObject Canvas_VIP = default;


    /// <summary>
    /// TxtHintcountUpdate writes this in-game counter and txtHintHeaderShop together, from the same
    /// GameData.Hints value.
    /// </summary>
    public Text txtHintcountInGame = default;
    /// <summary>
    /// Filled in Start by finding a GameObject by name. Until then it is null, so an earlier
    /// TxtHintcountUpdate call fails inside its own catch, after the in-game counter has already
    /// been written.
    /// </summary>
    Localization.LocalizationManager localizationManager = null;



    public Transform HintsTab = default;

    /// <summary>
    /// Tab header images. Each StaticSettings* method paints the active tab in its own colour and
    /// the other three in InactiveButtonColor.
    /// </summary>
    public Image VIPButton = default;
    public Image NoAdsButton = default;
    public Image HintButton = default;
    public Image HotDealButton = default;

    /// <summary>
    /// Scaled to 1 for the active tab and to 0.8 for the other three, so the selected header stands
    /// out by size as well as colour.
    /// </summary>
    public RectTransform VIPButtonTransform = default;
    public RectTransform NoAdsButtonTransform = default;
    public RectTransform HintButtonTransform = default;
    public RectTransform HotDealButtonTransform = default;

    public Color VIPButtonColor = default;
    public Color NoAdsButtonColor = default;
    public Color HintButtonColor = default;
    public Color HotDealsButtonColor = default;

    public Color InactiveButtonColor = default;

    /// <summary>
    /// Only the red, green and blue parts of these colours are used. Every StaticSettings* method
    /// forces the background alpha to 0.9, whatever alpha is set here.
    /// </summary>
    public Color VIPBGColor = default;
    public Color NoAdsBGColor = default;
    public Color HintBGColor = default;
    public Color HotDealsBGColor = default;

    Color ShopBGColor = default;

    /// <summary>
    /// ShopBG sits behind the Hints, NoAds and Bundles tabs, and ShopBG2 behind the VIP tab. Each
    /// StaticSettings* method shows one of the two and hides the other.
    /// </summary>
    public Image ShopBG = default;
    public Image ShopBG2 = default;

    Vector2 startPos = default;

    /// <summary>
    /// Only the DirectlyOpen* methods set this. The tab-click path through StartAnimationTo*
    /// changes the visible tab but leaves this value as it was.
    /// </summary>
    ShopTabs currentTab = ShopTabs.Hints;

    /// <summary>
    /// OpenShop switches on this enum. An int cast to a value outside the four named tabs falls to
    /// its default case and opens NoAds.
    /// </summary>
    public enum ShopTabs
    {
        Hints,
        NoAds,
        Bundles,
        VIP
    }

    /// <summary>
    /// SetPriceTextProducts writes each VIP price to both the full-screen label and the matching
    /// shop label, using one chained assignment per tier.
    /// </summary>
    public Text txtWeeklyVIPFullScreen = default;
    public Text txtMonthlyVIPFullScreen = default;
    public Text txtYearlyVIPFullScreen = default;

    public Text txtWeeklyVIPShop = default;
    public Text txtMonthlyVIPShop = default;
    public Text txtYearlyVIPShop = default;


    /// <summary>
    /// Filled by SetPriceTextProducts from stored price strings, with a literal fallback when no
    /// string is stored.
    /// </summary>
    public Text txtUnlockNextWorldPrice = default;
    public Text txtNoAds1Price = default;
    public Text txtNoAds2Price = default;
    public Text txtNoAds3Price = default;
    public Text txtNoAds4Price = default;
    public Text txtNoAds5Price = default;
    public Text txtInfiniteHintsPrice = default;
    public Text txtHintPackage1Price = default;
    public Text txtHintPackage2Price = default;
    public Text txtHintPackage3Price = default;
    public Text txtHintPackage4Price = default;


    /// <summary>
    /// Package 4 gets a discounted price and a computed percentage. SetPriceTextProducts hides the
    /// infinite-hints discount label.
    /// </summary>
    public Text txtDiscountPercent_InfiniteHints = default;
    public Text txtInfiniteHintsPrice_Discount = default;
    public Text txtHintPackage4Price_Discount = default;
    public Text txtDiscountPercent_HintPackage4 = default;


    /// <summary>
    /// For each bundle, OldPrice shows a locally summed price of the separate items with a currency
    /// symbol in front, NewPrice shows the stored bundle price string, and Discount shows the
    /// rounded percentage gap between them.
    /// </summary>
    public Text txtBundle_InfiniteHints_OldPrice = default;
    public Text txtBundle_InfiniteHints_NewPrice = default;
    public Text txtBundle_InfiniteHints_Discount = default;

    public Text txtBundle_HintPackage4_OldPrice = default;
    public Text txtBundle_HintPackage4_NewPrice = default;
    public Text txtBundle_HintPackage4_Discount = default;

    public Text txtBundle_HintPackage3_OldPrice = default;
    public Text txtBundle_HintPackage3_NewPrice = default;
    public Text txtBundle_HintPackage3_Discount = default;


    public Text txtHintHeaderShop = default;


    /// <summary>
    /// SetPriceTextProducts always shows the package 4 badge and strike line and always hides the
    /// package 5 ones.
    /// </summary>
    public GameObject discountBadgeHint4 = default;
    public GameObject discountLineHint4 = default;
    public GameObject discountBadgeHint5 = default;
    public GameObject discountLineHint5 = default;


    /// <summary>
    /// Every buy handler returns at once while this is false: no sound plays and no coroutine
    /// starts. Restore, tab and close clicks do not check it.
    /// </summary>
    bool buttonClicksValid = true;

    /// <summary>
    /// Bought_VIP disables the button of the tier just bought. Expired_VIP makes all three buttons
    /// interactable again.
    /// </summary>
    public Button btnWeeklyVIP;
    public Button btnMonthlyVIP;
    public Button btnYearlyVIP;

    ShopTabs startingTab = ShopTabs.Hints;

    #endregion

    #region Default_Methods
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start ()
	{
        // If no object has that name, GetComponent is called on null and throws. The error is
        // reported as SUI102, and the first hint count is then never drawn here.
        try
        {
            localizationManager = GameObject.Find("LocalizationManager").GetComponent<Localization.LocalizationManager>();
            TxtHintcountUpdate();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI102" + ex.Message, false);
        }
    }
	

  	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		
	}
    #endregion

    #region Shop Button Callbacks


    //usage: shopTabs: "Hints" / "NoAds" / "Bundles"
    public void OpenShop(ShopTabs shopTabs = ShopTabs.NoAds)

    {
        // The tab canvas is chosen before the shop root is switched on, so the shop first appears
        // already on the requested tab. Called without an argument, it opens the NoAds tab.
        try
        {

            switch (shopTabs)
            {
                case ShopTabs.Hints:
                    DirectlyOpenHints();
                    break;

                case ShopTabs.NoAds:
                    DirectlyOpenNoAds();
                    break;

                case ShopTabs.Bundles:
                    DirectlyOpenBundles();
                    break;

                case ShopTabs.VIP:
                    DirectlyOpenVIP();
                    break;

                // Reached only by enum values outside the four named tabs.
                default:
                    DirectlyOpenNoAds();
                    break;
            }
            // Any exception from CanvasMainShop lands in the outer catch. The DirectlyOpen* calls
            // catch their own errors, so a failed tab setup still lets the shop open.
            CanvasMainShop.SetActive(true);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI104" + ex.Message, true);
        }
  


    }





    /// <summary>
    /// Restores are left wholly to the purchaser. Unlike the buy buttons, this ignores
    /// buttonClicksValid and calls at once, with no 0.2 second delay.
    /// </summary>
    public void OnBtnRestorePurchase()
    {
        try
        {
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            purchaser.RestorePurchases();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI118:" + ex.Message, true);
        }
    }


    //--------------------


    public void On_TabHints_Clicked()
    {
        try
        {
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            // Tab clicks go through StartAnimationTo*, which restyle the headers and swap canvases
            // like DirectlyOpen* but never change currentTab.
            StartAnimationToHint();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI210:" + ex.Message, true);
        }
    }

    public void On_TabNoAds_Clicked()
    {
        try
        {
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartAnimationToNoAds();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI211:" + ex.Message, true);
        }
    }

    public void On_TabBundles_Clicked()
    {
        try
        {
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartAnimationToBundle();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI212:" + ex.Message, true);
        }
    }

    public void On_TabVIP_Clicked()
    {
        try
        {
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartAnimationToVIP();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI212:" + ex.Message, true);
        }
    }

    public void On_BtnCloseShop_Clicked()
    {
        // There is no try block here, so an unassigned canvas reference throws to the caller
        // instead of being sent to the error controller.
        CanvasMainShop.SetActive(false);
        Canvas_Hints.SetActive(false);
        Canvas_NoAds.SetActive(false);
        Canvas_Bundles.SetActive(false);
    }



    public void On_BtnUnlockAllWorlds_Clicked()
    {
        try
        {

            // An open menu is closed first. The shop then opens on the Bundles tab, and no
            // purchase starts from this button.
            if (animationControler.isMenuOpen)
            {
                animationControler.CloseMenu();
            }

            sFXController.PlaySFX(Controller.SFX.ButtonSoft);


            OpenShop(ShopTabs.Bundles);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI213:" + ex.Message, true);
        }
    }


    public void On_BtnUnlockThisWorld_Clicked()
    {
        try
        {
            // While the menu is open, this click only closes the menu. No sound plays and no
            // purchase starts, so a second click is needed to buy.
            if (animationControler.isMenuOpen)
            {
                animationControler.CloseMenu();
            }
            else
            {

                sFXController.PlaySFX(Controller.SFX.ButtonSoft);

                // The current world's ID is read at click time and passed in. A world change
                // during the 0.2 second wait therefore does not change which product is requested.
                StartCoroutine(OnBtnUnlockThisWorldDelay(worldController.currentWorld.ID));

            }
            
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI214:" + ex.Message, true);
        }

    }



    //-----------TAB NO ADS-----------


    public void On_BtnNoAds1_Clicked()
    {
        try
        {
            // This is the shared buy-handler pattern: skip while clicks are invalid, play the
            // click sound, then start the delayed purchase coroutine. StartCoroutine cannot run on
            // an inactive GameObject.
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnNoAds1Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI215:" + ex.Message, true);
        }
    }

    public void On_BtnNoAds2_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);

            StartCoroutine(OnBtnNoAds2Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI216:" + ex.Message, true);
        }
    }


    public void On_BtnNoAds3_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);

            StartCoroutine(OnBtnNoAds3Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI217:" + ex.Message, true);
        }
    }


    public void On_BtnNoAds4_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnNoAds4Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI218:" + ex.Message, true);
        }
    }


    public void On_BtnNoAds5_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnNoAds5Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI219:" + ex.Message, true);
        }
    }
    //-----------END TAB NO ADS-----------



    //----------- TAB HINTS-----------

    public void On_BtnBuyInfiniteHint_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnBuyInfiniteHintDelay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI220:" + ex.Message, true);
        }
    }

    public void On_BtnWatchVideo_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            // This only requests the rewarded ad, with no delay. The hint itself is granted in
            // OnRewardedVideoFinished when that method is called.
            appodealManager.ShowRewardedVideo(AppodealManager.RewardedAd_Type.ShopHint_1);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI221:" + ex.Message, true);
        }
    }



    public void On_BtnBuyHintPackage_1_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnBuyHintPackage_1Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI222:" + ex.Message, true);
        }
    }

    public void On_BtnBuyHintPackage_2_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnBuyHintPackage_2Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI223:" + ex.Message, true);
        }
    }

    public void On_BtnBuyHintPackage_3_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);

            StartCoroutine(OnBtnBuyHintPackage_3Delay());


        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI224:" + ex.Message, true);
        }
    }

    public void On_BtnBuyHintPackage_4_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(OnBtnBuyHintPackage_4Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI225:" + ex.Message, true);
        }
    }

    //----------------- TAB BUNDLE-------------------

    public void On_BtnBundle_InfiniteHint_NoAds_UnlockAllWorlds_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);

            // Bundles are requested as non-consumable products, the same as the no-ads tiers and
            // world unlocks.
            StartCoroutine(On_BtnBundle_InfiniteHint_NoAds_UnlockAllWorlds_Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI226:" + ex.Message, true);
        }
    }

    public void On_BtnBundle_HintPackage3_NoAds_UnlockAllWorlds_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);

            StartCoroutine(On_BtnBundle_HintPackage3_NoAds_UnlockAllWorlds_Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI226:" + ex.Message, true);
        }
    }

    public void On_BtnBundle_HintPackage4_NoAds_UnlockAllWorlds_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(On_BtnBundle_HintPackage4_NoAds_UnlockAllWorlds_Delay());

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI227:" + ex.Message, true);
        }
    }


    //--------------TAB VIP-------------

    public void On_BtnBuy_VIP_Weekly_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            // VIP tiers go through BuySubscription, not BuyConsumable or BuyNonConsumable.
            StartCoroutine(On_BtnBuy_VIP_Weekly_Delay());
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI626:" + ex.Message, true);
        }
    }

    public void On_BtnBuy_VIP_Monthly_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(On_BtnBuy_VIP_Monthly_Delay());
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI641:" + ex.Message, true);
        }
    }

    public void On_BtnBuy_VIP_Annually_Clicked()
    {
        try
        {
            if (buttonClicksValid == false) { return; }
            sFXController.PlaySFX(Controller.SFX.ButtonSoft);
            StartCoroutine(On_BtnBuy_VIP_Annually_Delay());
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI656:" + ex.Message, true);
        }
    }


    public void On_BtnBuyBells_Clicked()
    {

    }

    public void On_BtnBuyHangDrum_Clicked()
    {
    }

    public void On_BtnBuyGuitar_Clicked()
    {
    }

    public void On_BtnBuyWhistle_Clicked()
    {
    }


    #endregion

    #region Main Methods

    public void HideShopPanel(bool isClicked)
    {
        // Passes straight to the animation controller, with no try block of its own.
        animationControler.HideShopPanel(isClicked);
    } 
    
    public void On_Clicked()
    {
    }

    public void On_Shop_btn_Down()
    {
    }


    public void Bought_Bundle_HintPackage3_NoAds_UnlockAllWorlds()
    {
        try
        {
            // The old unlocked count is saved before it is overwritten. CallUnlockAllWorldsAnim
            // then animates only the worlds this bundle newly unlocks.
            int from = GameData.UnlockedWorlds;
            GameData.IsNoAds = true;
            // The world count, 24, is the last world, both here and in the animation loop and
            // the per-world purchase switch.
            GameData.UnlockedWorlds = Common.Setting.WORLDS_COUNT; //Alle Worlds freigeschaltet
            // Adds 150 to the current count. If the player already holds the infinite value
            // 9999999, the sum stays above 10000 and still shows as ∞.
            GameData.Hints = GameData.Hints + 150;
            TxtHintcountUpdate();

            playStore.NoAdsAchiev();
            playStore.UnlockAllWorldsAchiev();
            playStore.EarnedHintsAchiev(150);

            // Must run after UnlockedWorlds has been raised, because the animation loop receives
            // the saved old count as its start point.
            CallUnlockAllWorldsAnim(from);

            // A bundle purchase always sets the world controller to WorldChanging. Unlike
            // Bought_UnlockAllWorlds, there is no restore flag here.
            worldController.state = Controller.WorldController.State.WorldChanging;
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI228:" + ex.Message, false);
        }

    }


    public void Bought_Bundle_HintPackage4_NoAds_UnlockAllWorlds()
    {
        try
        {
            int from = GameData.UnlockedWorlds;
            GameData.IsNoAds = true;
            GameData.UnlockedWorlds = Common.Setting.WORLDS_COUNT; //Alle Worlds freigeschaltet
            // Same steps as the package 3 bundle, but adds 500 hints and reports 500 earned.
            GameData.Hints = GameData.Hints + 500;
            TxtHintcountUpdate();


            playStore.NoAdsAchiev();
            playStore.UnlockAllWorldsAchiev();
            playStore.EarnedHintsAchiev(500);

            CallUnlockAllWorldsAnim(from);

            worldController.state = Controller.WorldController.State.WorldChanging;
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI229:" + ex.Message, false);
        }

    }

    public void Bought_Bundle_HintInfinite_NoAds_UnlockAllWorlds()
    {
        try
        {
            int from = GameData.UnlockedWorlds;
            GameData.IsNoAds = true;
            GameData.UnlockedWorlds = Common.Setting.WORLDS_COUNT; //Alle Worlds freigeschaltet
            // This overwrites the count rather than adding to it. Any value above 10000 is shown
            // as ∞ by TxtHintcountUpdate, so 9999999 acts as infinite.
            GameData.Hints = 9999999;
            TxtHintcountUpdate();


            playStore.NoAdsAchiev();
            playStore.UnlockAllWorldsAchiev();
            playStore.EarnedHintsAchiev(9999999);

            CallUnlockAllWorldsAnim(from);

            worldController.state = Controller.WorldController.State.WorldChanging;
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI230:" + ex.Message, false);
        }

    }


    public void Bought_HintPackage(int hintCount)
    {
        try
        {
            // hintCount is added without checks. For example, 3 plus -5 gives -2, which
            // TxtHintcountUpdate then stores back as 0.
            GameData.Hints += hintCount;
            TxtHintcountUpdate();

            // The achievement is reported with the requested count, even when the stored count was
            // later clamped.
            playStore.EarnedHintsAchiev(hintCount);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI231:" + ex.Message, false);
        }

    }

    public void Bought_InfiniteHint()
    {
        try
        {
            // Like the infinite bundle, this replaces whatever count was stored with 9999999.
            GameData.Hints = 9999999;
            TxtHintcountUpdate();

            playStore.EarnedHintsAchiev(9999999);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI232:" + ex.Message, false);
        }

    }

  

    public void Bought_UnlockAllWorlds(bool isRestored)
    {
        try
        {

            // Unlike the bundles, this plays no per-world animation and changes neither hints nor
            // ads.
            GameData.UnlockedWorlds = Common.Setting.WORLDS_COUNT; //Alle Worlds freigeschaltet


           

            // A restored purchase leaves the world controller's state alone. Only a fresh purchase
            // sets WorldChanging.
            if (!isRestored)
                worldController.state = Controller.WorldController.State.WorldChanging;




            playStore.UnlockAllWorldsAchiev();

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI233:" + ex.Message, false);
        }


    }

    public void Bought_UnlockThisWorld(int worldID, bool isRestored)
    {
         try
         {

            // UnlockedWorlds works as a threshold. With it at 5, buying world 3 or 5 returns here
            // with nothing changed, while buying world 7 raises it to 7.
            if (GameData.UnlockedWorlds >= worldID)
                return;


             GameData.UnlockedWorlds = worldID;

    

            // Any open unlock panel is hidden before the world's unlock animation starts.
            if (animationControler.unlockWorldIsOpen)
             {
                 animationControler.HideUnlockThisPanel();
             }

             // Only the purchased world's animation runs here, even if the threshold jumped over
             // other worlds.
             animationControler.newHomeController.UnlockWorldAnimPurchase(worldID);

            if (!isRestored)
             worldController.state = Controller.WorldController.State.WorldChanging;



            // Buying the last world reaches the same end state as unlocking all worlds, so that
            // achievement is reported as well.
            if (worldID == Common.Setting.WORLDS_COUNT)
            {
                //=Bought_UnlockAllWorlds well last world bought
                playStore.UnlockAllWorldsAchiev();
            }

         }
         catch (System.Exception ex)
         {
        errorController.SubmitError("SUI234:" + ex.Message, false);
    }
    }

    public void Bought_NoAds()
    {
        try
        {
            GameData.IsNoAds = true;
            playStore.NoAdsAchiev();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI235:" + ex.Message, false);
        }
    }


    public void Bought_VIP(int timeLine)
    {
        try
        {
            //Add 100 Hints gratis
            GameData.Hints += 100;
            // IsVIP is set and the hint label refreshed before the tier buttons change, so a
            // failure in the switch still leaves the hints and VIP flag applied.
            GameData.IsVIP = true;
            TxtHintcountUpdate();

            // timeLine values 1, 2 and 3 each disable only their own tier button and record the
            // tier in WhichTimeLineBoughtVIP. Any other value changes neither, though the 100
            // hints and IsVIP are still granted.
            switch (timeLine)
            {
                case 1:
                    btnWeeklyVIP.interactable = false;
                    btnMonthlyVIP.interactable = true;
                    btnYearlyVIP.interactable = true;
                    GameData.WhichTimeLineBoughtVIP = 1;
                    break;
                case 2:
                    btnWeeklyVIP.interactable = true;
                    btnMonthlyVIP.interactable = false;
                    btnYearlyVIP.interactable = true;
                    GameData.WhichTimeLineBoughtVIP = 2;
                    break;
                case 3:
                    btnWeeklyVIP.interactable = true;
                    btnMonthlyVIP.interactable = true;
                    btnYearlyVIP.interactable = false;
                    GameData.WhichTimeLineBoughtVIP = 3;
                    break;

            }


            // The instrument panel is rebuilt after IsVIP becomes true, and the VIP panel is then
            // hidden.
            instrumentController.InitializePanel();
            animationControler.HideVIPPanel(false);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI836:" + ex.Message, false);
        }

    }

    public void Expired_VIP()
    {
        try
        {
            // The flag is cleared before the instrument check below and before the panel is
            // rebuilt.
            GameData.IsVIP = false;

            // For instruments 1 to 6, a player who no longer owns the selected one is moved back
            // to instrument 0, and the music controller switches to piano. Instrument 0 and any
            // value outside the cases keep the current selection.
            switch (GameData.Instrument)
            {
                //1 = Santur
                case 1:
                    if (instrumentController.HasSantur() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;
      
                //2 = PanFlute
                case 2:
                    if (instrumentController.HasPanFlute() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;

                //3 = Bells
                case 3:
                    if (instrumentController.HasBells() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;

                //4 = Hang Drum
                case 4:
                    if (instrumentController.HasHangDrum() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;

                //5 = Whistle
                case 5:
                    if (instrumentController.HasWhistle() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;

                //6 = Guitar
                case 6:
                    if (instrumentController.HasGuitar() == false)
                    {
                        GameData.Instrument = 0;
                        instrumentController.MusicController.SwitchInstrument(Controller.Instrument.Piano);
                    }
                    break;

                //0 = Piano
                case 0:
                    break;

              
            }




            // With the subscription gone, every tier can be bought again, whatever tier was
            // recorded before.
            btnWeeklyVIP.interactable = true;
            btnMonthlyVIP.interactable = true;
            btnYearlyVIP.interactable = true;

            instrumentController.InitializePanel();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI852:" + ex.Message, false);
        }
    }

    public void OnRewardedVideoFinished()
    {
        try
        {
            // Grants one hint per finished video. At the infinite value 9999999 this gives
            // 10000000, which still shows as ∞.
            GameData.Hints++;
            TxtHintcountUpdate();

            playStore.EarnedHintsAchiev(1);
            playStore.RewardedVideosUsed();
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI236:" + ex.Message, false);
        }
    }
    #endregion

    #region Coroutines

    IEnumerator OnBtnUnlockAllWorldsDelay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.AllWorldsProductIDNonConsumable);
    }

    IEnumerator OnBtnUnlockThisWorldDelay(int WorldID)
    {
        // WaitForSeconds follows Time.timeScale, so with a time scale of 0 the wait never ends.
        // Deactivating this GameObject during the wait stops the coroutine, and no purchase is
        // requested.
        yield return new WaitForSeconds(0.2f);

        // IDs 2 to 24 each map to their own product. Any other ID, including world 1, falls
        // through the switch and nothing is bought.
        switch (WorldID)
        {
            case 2:
                //"world_2_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World2ProductIDNonConsumable);
                break;
            case 3:
                //"world_3_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World3ProductIDNonConsumable);
                break;
            case 4:
                //"world_4_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World4ProductIDNonConsumable);
                break;
            case 5:
                //"world_5_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World5ProductIDNonConsumable);
                break;
            case 6:
                //"world_6_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World6ProductIDNonConsumable);
                break;
            case 7:
                //"world_7_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World7ProductIDNonConsumable);
                break;
            case 8:
                //"world_8_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World8ProductIDNonConsumable);
                break;
            case 9:
                //"world_9_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World9ProductIDNonConsumable);
                break;
            case 10:
                //"world_10_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World10ProductIDNonConsumable);
                break;
            case 11:
                //"world_11_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World11ProductIDNonConsumable);
                break;
            case 12:
                //"world_12_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World12ProductIDNonConsumable);
                break;
            case 13:
                //"world_13_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World13ProductIDNonConsumable);
                break;
            case 14:
                //"world_14_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World14ProductIDNonConsumable);
                break;
            case 15:
                //"world_15_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World15ProductIDNonConsumable);
                break;
            case 16:
                //"world_16_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World16ProductIDNonConsumable);
                break;
            case 17:
                //"world_17_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World17ProductIDNonConsumable);
                break;
            case 18:
                //"world_18_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World18ProductIDNonConsumable);
                break;
            case 19:
                //"world_19_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World19ProductIDNonConsumable);
                break;
            case 20:
                //"world_20_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World20ProductIDNonConsumable);
                break;
            case 21:
                //"world_21_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World21ProductIDNonConsumable);
                break;
            case 22:
                //"world_22_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World22ProductIDNonConsumable);
                break;
            case 23:
                //"world_23_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World23ProductIDNonConsumable);
                break;
            case 24:
                //"world_24_nonconsumable";
                purchaser.BuyNonConsumable(IAP.Purchaser.World24ProductIDNonConsumable);
                break;

        }
    }

    IEnumerator OnBtnNoAds1Delay()
    {
        // Each of the remaining coroutines keeps the same 0.2 second wait and then makes a single
        // purchaser call for one fixed product.
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.NoAds_1_ProductIDNonConsumable);
    }

    IEnumerator OnBtnNoAds2Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.NoAds_2_ProductIDNonConsumable);
    }

    IEnumerator OnBtnNoAds3Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.NoAds_3_ProductIDNonConsumable);
    }

    IEnumerator OnBtnNoAds4Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.NoAds_4_ProductIDNonConsumable);
    }

    IEnumerator OnBtnNoAds5Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.NoAds_5_ProductIDNonConsumable);
    }

    IEnumerator OnBtnBuyInfiniteHintDelay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyConsumable(IAP.Purchaser.InfiniteHints_ProductIDNonConsumable_C);
    }

    IEnumerator OnBtnBuyHintPackage_1Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyConsumable(IAP.Purchaser.HintPackage_1_ProductIDConsumable_C);
    }

    IEnumerator OnBtnBuyHintPackage_2Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyConsumable(IAP.Purchaser.HintPackage_2_ProductIDConsumable_C);
    }

    IEnumerator OnBtnBuyHintPackage_3Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyConsumable(IAP.Purchaser.HintPackage_3_ProductIDConsumable_C);
    }

    IEnumerator OnBtnBuyHintPackage_4Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyConsumable(IAP.Purchaser.HintPackage_4_Discount_ProductIDConsumable_C);
    }

    IEnumerator On_BtnBundle_InfiniteHint_NoAds_UnlockAllWorlds_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable);
    }
    
    IEnumerator On_BtnBundle_HintPackage3_NoAds_UnlockAllWorlds_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable);
    }
    
    IEnumerator On_BtnBundle_HintPackage4_NoAds_UnlockAllWorlds_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuyNonConsumable(IAP.Purchaser.Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable);
    }

    IEnumerator On_BtnBuy_VIP_Weekly_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        // The subscription product is chosen by tier. Which tier was bought is recorded later by
        // Bought_VIP.
        purchaser.BuySubscription(IAP.Purchaser.SubscriptionProductID_Weekly);
    }


    IEnumerator On_BtnBuy_VIP_Monthly_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuySubscription(IAP.Purchaser.SubscriptionProductID_Monthly);
    }


    IEnumerator On_BtnBuy_VIP_Annually_Delay()
    {
        yield return new WaitForSeconds(0.2f);
        purchaser.BuySubscription(IAP.Purchaser.SubscriptionProductID_Annually);
    }

    #endregion

    #region helperMethods
    public void TxtHintcountUpdate()
    {
        try
        {
            // The count is read once, so every branch below works from the same value even though
            // one branch rewrites GameData.Hints.
            int hints = GameData.Hints;

            // There are three ranges. Above 10000 shows ∞. Zero or below is stored as 0 and shows
            // the ran-out text. Anything else shows the number, so 42 gives '42' in game and the
            // HINT_SHOP_HINTS text plus ' 42' in the shop header.
            if (hints > 10000)
            {
                txtHintcountInGame.text = "∞";
                txtHintHeaderShop.text = localizationManager.GetLocalizedValue("HINT_SHOP_HINTS") + " ∞";
            }
            else if (hints <= 0)
            {
                // Negative counts are corrected in storage here, not only on screen.
                GameData.Hints = 0;
                txtHintcountInGame.text = "0";
                txtHintHeaderShop.text = localizationManager.GetLocalizedValue("HINT_SHOP_RAN_OUT");
            }
            else
            {
                txtHintcountInGame.text = hints.ToString();
                txtHintHeaderShop.text = localizationManager.GetLocalizedValue("HINT_SHOP_HINTS") + " " + hints.ToString();
            }
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI237:" + ex.Message, false);
        }
    }




    /// <summary>
    /// Maps a three-letter currency code to the text placed before the summed bundle old prices.
    /// Lookup is exact and case-sensitive, and each value is used as written, including any
    /// trailing space. The public field can be changed at run time.
    /// </summary>
    public Dictionary<string, string> CurrenciesSymbols = new Dictionary<string, string>()
    {
        //Extended:
        {"AED","د.إ.\u200F"},
        {"AFN","؋ "},
        {"ALL","Lek"},
        {"AMD","դր."},
        {"ARS","$"},
        {"AUD","$"},
        {"AZN","man."},
        {"BAM","KM"},
        {"BDT","৳"},
        {"BGN","лв."},
        {"BHD","د.ب.\u200F "},

        {"BND","$"},
        {"BOB","$b"},
        {"BRL","R$"},
        {"BYR","р."},
        {"BZD","BZ$"},

        {"CAD","$"},
        {"CHF","fr."},
        {"CLP","$"},
        {"CNY","¥"},
        {"COP","$"},
        {"CRC","₡"},
        {"CSD","Din."},
        {"CZK","Kč"},

        {"DKK","kr."},
        {"DOP","RD$"},
        {"DZD","DZD"},

        {"EEK","kr"},
        {"EGP","ج.م.\u200F "},
        {"ETB","ETB"},
        {"EUR","€"},
        {"GBP","£"},
        {"GEL","Lari"},

        {"GTQ","Q"},
        {"HKD","HK$"},
        {"HNL","L."},
        {"HRK","kn"},
        {"HUF","Ft"},

        {"IDR","Rp"},
        {"ILS","₪"},
        {"INR","रु"},
        {"IQD","د.ع.\u200F "},
        {"IRR","ريال "},
        {"ISK","kr."},

        {"JMD","J$"},
        {"JOD","د.ا.\u200F "},
        {"JPY","¥"},

        {"KES","S"},
        {"KGS","сом"},
        {"KHR","៛"},
        {"KRW","₩"},
        {"KWD","د.ك.\u200F "},
        {"KZT","Т"},

        {"LAK","₭"},
        {"LBP","ل.ل.\u200F "},
        {"LKR","රු."},
        {"LTL","Lt"},
        {"LVL","Ls"},
        {"LYD","د.ل.\u200F "},

        {"MAD","د.م.\u200F "},
        {"MKD","ден."},
        {"MNT","₮"},
        {"MOP","MOP"},
        {"MVR","ރ."},
        {"MXN","$"},
        {"MYR","RM"},

        {"NIO","N"},
        {"NOK","kr"},
        {"NPR","रु"},
        {"NZD","$"},

        {"OMR","ر.ع.\u200F "},

        {"PAB","B/."},
        {"PEN","S/."},
        {"PHP","PhP"},
        {"PKR","Rs"},
        {"PLN","zł"},
        {"PYG","Gs"},

        {"QAR","ر.ق.\u200F "},

        {"RON","lei"},
        {"RSD","Din."},
        {"RUB","р."},
        {"RWF","RWF"},

        {"SAR","ر.س.\u200F "},
        {"SEK","kr"},
        {"SGD","$"},
        {"SYP","ل.س.\u200F "},

        {"THB","฿"},
        {"TJS","т.р."},
        {"TMT","m."},
        {"TND","د.ت.\u200F "},
        {"TRY","TL"},
        {"TTD","TT$"},
        {"TWD","NT$"},

        {"UAH","₴"},
        {"USD","$"},
        {"UYU","$U"},
        {"UZS","so'm"},

        {"VEF","Bs. F."},
        {"VND","₫"},

        {"XOF","XOF"},

        {"YER","ر.ي.\u200F "},

        {"ZAR","R"},
        {"ZWL","Z$"},
    };

    public void SetPriceTextProducts()
    {
        try
        {

            // Every value below comes from PlayerPrefs. The literal after each key is used
            // whenever that key is absent.
            string Bundle_InfiniteHints_NoAds_UnlockAllWorlds_OldPrice = null;
            string Bundle_HintPackage4_NoAds_UnlockAllWorlds_OldPrice = null;
            string Bundle_HintPackage3_NoAds_UnlockAllWorlds_OldPrice = null;
            string currSymbol = "";


            // Reused for each discount: the new price as a rounded percentage of the reference
            // price, taken from 100 and floored at 0.
            int p = 0;      //Temporale Variable für alle % von Preisen die vom Original abzuziehen sind (%)






            //---------------- BUNDLE OLD PRICES ------------------

            Bundle_InfiniteHints_NoAds_UnlockAllWorlds_OldPrice = (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) +
                                                                   PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) +
                                                                   PlayerPrefs.GetFloat("InfiniteHints_price_float", 19.99f)).ToString("G7");

            // Each old price is the float sum of the single no-ads, all-worlds and hint prices.
            // 'G7' keeps seven significant digits, so with the defaults 1.99 + 4.99 + 9.99 prints
            // as 16.97 rather than as float noise.
            Bundle_HintPackage4_NoAds_UnlockAllWorlds_OldPrice = (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) +
                                                                  PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) +
                                                                  PlayerPrefs.GetFloat("HintPackage4_price_float", 9.99f)).ToString("G7");

            Bundle_HintPackage3_NoAds_UnlockAllWorlds_OldPrice = (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) +
                                                                  PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) +
                                                                  PlayerPrefs.GetFloat("HintPackage3_price_float", 5.99f)).ToString("G7");

            //Replace the currency code with the symbol extracted from the dictionary
            string currencyCode = PlayerPrefs.GetString("currency_code_string", "€");
            // A code missing from the table leaves the symbol empty, so the old prices show only
            // the number. The fallback used when no code is stored is not one of the table's keys.
            if (CurrenciesSymbols.ContainsKey(currencyCode))
            {
                currSymbol = CurrenciesSymbols[currencyCode];
            }


            //------------------------------------------------------

            txtBundle_InfiniteHints_OldPrice.text = currSymbol + Bundle_InfiniteHints_NoAds_UnlockAllWorlds_OldPrice;
            txtBundle_HintPackage4_OldPrice.text = currSymbol + Bundle_HintPackage4_NoAds_UnlockAllWorlds_OldPrice;
            txtBundle_HintPackage3_OldPrice.text = currSymbol + Bundle_HintPackage3_NoAds_UnlockAllWorlds_OldPrice;


            
         
            // New prices are displayed exactly as stored, without currSymbol added.
            txtBundle_InfiniteHints_NewPrice.text = PlayerPrefs.GetString("Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_string", "16.19€");

            txtBundle_HintPackage4_NewPrice.text = PlayerPrefs.GetString("Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_string", "10.99€");

            txtBundle_HintPackage3_NewPrice.text = PlayerPrefs.GetString("Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_string", "8.45€");



            //--------------- BUNDLE %'s ------------------------

            p = (int)System.Math.Round(PlayerPrefs.GetFloat("Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_float", 16.19f) / (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) + PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) + PlayerPrefs.GetFloat("InfiniteHints_price_float", 19.99f)) * 100f);
            
            // With the defaults, 16.19 / 26.97 ≈ 0.6003; times 100 this rounds to 60, so the label
            // reads -40%. A bundle priced above the sum would make p negative, and the clamp turns
            // that into -0%.
            p = 100 - p;
            if (p < 0)
            {
                p = 0;
            }

            txtBundle_InfiniteHints_Discount.text = "-" + p.ToString() + "%";

            //-------

            p = (int)System.Math.Round(PlayerPrefs.GetFloat("Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_float", 10.99f) / (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) + PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) + PlayerPrefs.GetFloat("HintPackage4_price_float", 9.99f)) * 100f);
            // With the defaults, 10.99 / 16.97 ≈ 0.6476, which rounds to 65 and shows as -35%.
            // System.Math.Round sends exact halves to the even number, so 64.5 would give 64.
            p = 100 - p;
            if (p < 0)
            {
                p = 0;
            }
            txtBundle_HintPackage4_Discount.text = "-" + p.ToString() + "%";

            //-------

            p = (int)System.Math.Round(PlayerPrefs.GetFloat("Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_float", 8.45f) / (PlayerPrefs.GetFloat("NoAds1_price_float", 1.99f) + PlayerPrefs.GetFloat("UnlockAllworlds_price_float", 4.99f) + PlayerPrefs.GetFloat("HintPackage3_price_float", 5.99f)) * 100f);
            
            
            // With the defaults, 8.45 / 12.97 ≈ 0.6515, which rounds to 65 and also shows as -35%.
            p = 100 - p;
            if (p < 0)
            {
                p = 0;
            }

           
            txtBundle_HintPackage3_Discount.text = "-" + p.ToString() + "%";

            //-------------- TAB UNLOCK NEXT WORLD ----------------------------

            txtUnlockNextWorldPrice.text = PlayerPrefs.GetString("UnlockNextWorld_price_string", "1.09€");

            //------------- TAB NO ADS TEXTS ------------------------------

            txtNoAds1Price.text = PlayerPrefs.GetString("NoAds1_price_string", "1.99€");

            // The no-ads tiers show their store strings only; no discount is computed for them.
            txtNoAds2Price.text = PlayerPrefs.GetString("NoAds2_price_string", "3.99€");

            txtNoAds3Price.text = PlayerPrefs.GetString("NoAds3_price_string", "5.99€");

            txtNoAds4Price.text = PlayerPrefs.GetString("NoAds4_price_string", "9.99€");

            txtNoAds5Price.text = PlayerPrefs.GetString("NoAds5_price_string", "19.99€");


            //------------- TAB HINTS TEXTS -------------------------


            txtHintPackage1Price.text = PlayerPrefs.GetString("HintPackage1_price_string", "1.99€");

            txtHintPackage2Price.text = PlayerPrefs.GetString("HintPackage2_price_string", "3.99€");

            txtHintPackage3Price.text = PlayerPrefs.GetString("HintPackage3_price_string", "5.99€");

            txtHintPackage4Price.text = PlayerPrefs.GetString("HintPackage4_price_string", "9.99€");

            txtInfiniteHintsPrice.text = PlayerPrefs.GetString("InfiniteHints_price_string", "19.99€");


            // This is the discounted package 4 price. Its float counterpart below is divided by
            // the regular package 4 price.
            txtHintPackage4Price_Discount.text = PlayerPrefs.GetString("HintPackage_4_Discount_c_price_string", "6.99€");

            //-- Prozent % rechner ---

            p = (int)System.Math.Round(PlayerPrefs.GetFloat("HintPackage_4_Discount_c_price_float", 6.99f) / (PlayerPrefs.GetFloat("HintPackage4_price_float", 9.99f)) * 100f);
            // With the defaults, 6.99 / 9.99 ≈ 0.6997, which rounds to 70 and shows as -30%. The
            // divisor is one regular price, not a bundle sum.
            p = 100 - p;
            if (p < 0)
            {
                p = 0;
            }
            txtDiscountPercent_HintPackage4.text = "-" + p.ToString() + "%";


            //  --- Hint Package 4 --- Discount Badge and Line Activation

            discountBadgeHint4.SetActive(true);
            discountLineHint4.SetActive(true);

            //  --- Hint Package 5 --- Discount Badge and Line Inactivation

            discountBadgeHint5.SetActive(false);
            discountLineHint5.SetActive(false);

            //---- crossed Text anzeigen



            //Package4 von €9.99 auf €6.99
            txtHintPackage4Price_Discount.gameObject.SetActive(true);
            // Fixed font sizes and local positions set out the discounted and regular package 4
            // prices. They replace the prefab layout each time prices are refreshed.
            txtHintPackage4Price_Discount.fontSize = 45;
            txtHintPackage4Price_Discount.GetComponent<RectTransform>().localPosition = new Vector3(204f, -17f, .0f);

            txtHintPackage4Price.fontSize = 35;
            txtHintPackage4Price.GetComponent<RectTransform>().localPosition = new Vector3(-56f, 25f, .0f);


            // The infinite-hints offer shows no discount: its discount label is hidden, and the
            // regular price is enlarged and moved.
            txtInfiniteHintsPrice_Discount.gameObject.SetActive(false);
            txtInfiniteHintsPrice.fontSize = 42;
            txtInfiniteHintsPrice.GetComponent<RectTransform>().localPosition = new Vector3(-50f, 0f, .0f);


            //------- VIP: Preise updaten ----------


            txtWeeklyVIPShop.text = txtWeeklyVIPFullScreen.text = PlayerPrefs.GetString("VIP_weekly_price_string", "4.99€");

            // Each chained assignment puts the same stored string into both labels.
            txtMonthlyVIPShop.text = txtMonthlyVIPFullScreen.text = PlayerPrefs.GetString("VIP_monthly_price_string", "12.99€");

            txtYearlyVIPShop.text = txtYearlyVIPFullScreen.text = PlayerPrefs.GetString("VIP_annualy_price_string", "49.99€");

            // Only the owned tier is disabled here. The other two buttons keep whatever
            // interactable state they already had.
            if (GameData.IsVIP)
            {
                switch (GameData.WhichTimeLineBoughtVIP)
                {
                    case 1:
                        btnWeeklyVIP.interactable = false;
                        break;
                    case 2:
                        btnMonthlyVIP.interactable = false;
                        break;
                    case 3:
                        btnYearlyVIP.interactable = false;
                        break;

                }
            }
            

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI100:" + ex.Message, false);
        }
    }

    #endregion

    public void DirectlyOpenBundles()
    {
        try
        {

            // The DirectlyOpen* methods share one order: record currentTab, restyle the headers,
            // hide the other three canvases, then show this one.
            currentTab = ShopTabs.Bundles;
            StaticSettingsBundle();

            if (Canvas_Hints.activeSelf)
            {
                Canvas_Hints.SetActive(false);
            }
            if (Canvas_NoAds.activeSelf)
            {
                Canvas_NoAds.SetActive(false);
            }
            if (Canvas_VIP.activeSelf)
            {
                Canvas_VIP.SetActive(false);
            }

            Canvas_Bundles.SetActive(true);

        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI238:" + ex.Message, false);
        }
    }

    public void DirectlyOpenHints()
    {
        try
        {
            // A failure inside StaticSettingsHints is caught there, so the canvas swap below still
            // runs.
            currentTab = ShopTabs.Hints;
            StaticSettingsHints();

            if (Canvas_NoAds.activeSelf)
            {
                Canvas_NoAds.SetActive(false);
            }
            if (Canvas_Bundles.activeSelf)
            {
                Canvas_Bundles.SetActive(false);
            }
            if (Canvas_VIP.activeSelf)
            {
                Canvas_VIP.SetActive(false);
            }

            Canvas_Hints.SetActive(true);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI239:" + ex.Message, false);
        }
    }

    public void DirectlyOpenNoAds()
    {
        try
        {
            // Like the other DirectlyOpen* methods, this is called from OpenShop before the shop
            // root is activated.
            currentTab = ShopTabs.NoAds;
            StaticSettingsNoAds();
            if (Canvas_Hints.activeSelf)
            {
                Canvas_Hints.SetActive(false);
            }
            if (Canvas_Bundles.activeSelf)
            {
                Canvas_Bundles.SetActive(false);
            }
            if (Canvas_VIP.activeSelf)
            {
                Canvas_VIP.SetActive(false);
            }

            Canvas_NoAds.SetActive(true);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI240:" + ex.Message, false);
        }
    }

    public void DirectlyOpenVIP()
    {
        try
        {
            // The VIP tab's header styling also switches the background to ShopBG2.
            currentTab = ShopTabs.VIP;
            StaticSettingsVIP();
            if (Canvas_Hints.activeSelf)
            {
                Canvas_Hints.SetActive(false);
            }
            if (Canvas_Bundles.activeSelf)
            {
                Canvas_Bundles.SetActive(false);
            }
            if (Canvas_NoAds.activeSelf)
            {
                Canvas_NoAds.SetActive(false);
            }

            Canvas_VIP.SetActive(true);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI240:" + ex.Message, false);
        }
    }




    #region SHopHeadersInactive->Active
    void StaticSettingsBundle()
    {
        try
        {
            // Only the Bundles header keeps its own colour; the other three share the inactive
            // colour.
            HintButton.color = InactiveButtonColor;
            NoAdsButton.color = InactiveButtonColor;
            HotDealButton.color = HotDealsButtonColor;
            VIPButton.color = InactiveButtonColor;

            NoAdsButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            HintButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            HotDealButtonTransform.localScale = new Vector3(1f, 1f, 1f);
            VIPButtonTransform.localScale = new Vector3(.8f, .8f, .8f);

            ShopBG.gameObject.SetActive(true);
            ShopBG2.gameObject.SetActive(false);
            // A new Color is built from the red, green and blue parts of HotDealsBGColor with
            // alpha fixed at 0.9. The same is done in each StaticSettings* method.
            ShopBG.color = new Color(HotDealsBGColor.r, HotDealsBGColor.g, HotDealsBGColor.b, .9f);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI241:" + ex.Message, false);
        }
    }

    void StaticSettingsHints()
    {
        try
        {
            HintButton.color = HintButtonColor;
            NoAdsButton.color = InactiveButtonColor;
            HotDealButton.color = InactiveButtonColor;
            VIPButton.color = InactiveButtonColor;

            NoAdsButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            HintButtonTransform.localScale = new Vector3(1f, 1f, 1f);
            HotDealButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            VIPButtonTransform.localScale = new Vector3(.8f, .8f, .8f);

            ShopBG.gameObject.SetActive(true);
            ShopBG2.gameObject.SetActive(false);
            // Same background rule as the Bundles tab, using the Hints colour.
            ShopBG.color = new Color(HintBGColor.r, HintBGColor.g, HintBGColor.b, .9f);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI242:" + ex.Message, false);
        }
    }

    void StaticSettingsNoAds()
    {
        try
        {
            HintButton.color = InactiveButtonColor;
            NoAdsButton.color = NoAdsButtonColor;
            HotDealButton.color = InactiveButtonColor;
            VIPButton.color = InactiveButtonColor;

            NoAdsButtonTransform.localScale = new Vector3(1f, 1f, 1f);
            HintButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            HotDealButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
            VIPButtonTransform.localScale = new Vector3(.8f, .8f, .8f);

            ShopBG.gameObject.SetActive(true);
            ShopBG2.gameObject.SetActive(false);
            // Same background rule again, using the NoAds colour.
            ShopBG.color = new Color(NoAdsBGColor.r, NoAdsBGColor.g, NoAdsBGColor.b, .9f);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI243:" + ex.Message, false);
        }
    }

    void StaticSettingsVIP()
    {
        try
        {
            HintButton.color = InactiveButtonColor;
            NoAdsButton.color = InactiveButtonColor;
            HotDealButton.color = InactiveButtonColor;
            VIPButton.color = VIPButtonColor;

             VIPButtonTransform.localScale = new Vector3(1f, 1f, 1f);
             NoAdsButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
             HintButtonTransform.localScale = new Vector3(.8f, .8f, .8f);
             HotDealButtonTransform.localScale = new Vector3(.8f, .8f, .8f);

             // The VIP tab uses the second background image, so the first is hidden here. The
             // other three StaticSettings* methods show it again.
             ShopBG.gameObject.SetActive(false);
             ShopBG2.gameObject.SetActive(true);
             ShopBG2.color = new Color(VIPBGColor.r, VIPBGColor.g, VIPBGColor.b, .9f);
        }
        catch (System.Exception ex)
        {
            errorController.SubmitError("SUI243:" + ex.Message, false);
        }
    }




    #endregion


    void StartAnimationToBundle()
    {
        // This has no try block, so errors reach the catch of the On_Tab*_Clicked handler that
        // called it.
        StaticSettingsBundle();
        if (Canvas_Hints.activeSelf)
            Canvas_Hints.SetActive(false);
        if (Canvas_NoAds.activeSelf)
            Canvas_NoAds.SetActive(false);
        if (Canvas_VIP.activeSelf)
            Canvas_VIP.SetActive(false);
        // Activation is skipped when the canvas is already active, so clicking the current tab
        // again only restyles the headers.
        if (!Canvas_Bundles.activeSelf)
            Canvas_Bundles.SetActive(true);
    }

    void StartAnimationToHint()
    {
        StaticSettingsHints();
        if (Canvas_Bundles.activeSelf)
            Canvas_Bundles.SetActive(false);
        if (Canvas_NoAds.activeSelf)
            Canvas_NoAds.SetActive(false);
        if (Canvas_VIP.activeSelf)
            Canvas_VIP.SetActive(false);
        if (!Canvas_Hints.activeSelf)
            Canvas_Hints.SetActive(true);
    }

    void StartAnimationToNoAds()
    {
        StaticSettingsNoAds();
        if (Canvas_Hints.activeSelf)
            Canvas_Hints.SetActive(false);
        if (Canvas_Bundles.activeSelf)
            Canvas_Bundles.SetActive(false);
        if (Canvas_VIP.activeSelf)
            Canvas_VIP.SetActive(false);
        if (!Canvas_NoAds.activeSelf)
            Canvas_NoAds.SetActive(true);
    }

    void StartAnimationToVIP()
    {
        StaticSettingsVIP();
        if (Canvas_Hints.activeSelf)
            Canvas_Hints.SetActive(false);
        if (Canvas_Bundles.activeSelf)
            Canvas_Bundles.SetActive(false);
        if (Canvas_NoAds.activeSelf)
            Canvas_NoAds.SetActive(false);
        if (!Canvas_VIP.activeSelf)
            Canvas_VIP.SetActive(true);
    }

    void CallUnlockAllWorldsAnim(int from)
    {
        // Any open unlock panel is hidden before the unlock animations start.
        if (animationControler.unlockWorldIsOpen)
        {
            animationControler.HideUnlockAllPanel();
        }


        // Animates each world after from, up to WORLDS_COUNT. With from at 3, worlds 4 onward
        // animate; if from already equals WORLDS_COUNT, the loop runs zero times.
        for (int i = from + 1; i <= Common.Setting.WORLDS_COUNT; i++)
        {
            animationControler.newHomeController.UnlockWorldAnimPurchase(i);
        }
    }

    public void StartAnimationFinished()
    {
    }

}
