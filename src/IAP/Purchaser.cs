/*
 * Runs the game's in-app store on top of Unity Purchasing. Start calls InitializePurchasing, which
 * registers every product identifier with its product type and starts asynchronous initialization
 * with this object as the listener. When OnInitialized arrives, the store controller is kept in
 * static fields and prices are copied into PlayerPrefs for the shop UI. A zero-price check on a
 * hint package then switches the NBO state on or off, and subscription receipts are reconciled
 * with the saved VIP flag. Buy requests go through BuyProductID, and the store answers through
 * ProcessPurchase, which grants rewards and records spend and analytics, using the shared
 * isRestore field to tell new purchases from replays.
 */
using UnityEngine;
using UnityEngine.UI;
using IAP;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using System;
using GameAnalyticsSDK;
using Firebase.Analytics;

namespace IAP
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Receives instrument unlocks from ProcessPurchase, always with the isRestore flag. At the
        /// end of OnInitialized it is asked to refresh its panel, after prices, NBO state and VIP
        /// state have already been updated.
        /// </summary>
        public InstrumentController instrumentController;
        /// <summary>
        /// Target of most rewards: worlds, hint packages, infinite hints, no-ads, bundles and the
        /// VIP levels. It also receives the price refresh, and SetPriceTextProducts is called only
        /// after every price key has been written to PlayerPrefs. TxtHintcountUpdate is called
        /// whenever the NBO state changes.
        /// </summary>
        public ShopUIController shopUIController;
        /// <summary>
        /// Each catch block in this class reports here with its own prefix: P100 to P106 for setup
        /// and buying, P207 for purchase analytics, P277 for the NBO check. The prefix tells which
        /// method failed. Test_GetVIPSate also sends its plain state string through this reporter.
        /// </summary>
        public Controller.ErrorController errorController;
        /// <summary>
        /// Shows the not-initialized message from BuyProductID and RestorePurchases, and the
        /// restore-success message on Apple platforms. It also receives the world unlock animations
        /// and the WorldChanging state when NBO switches on.
        /// </summary>
        public Controller.WorldController WorldController;
        /// <summary>
        /// Used only for the success sound. That sound plays for fresh purchases and never for
        /// deliveries handled while isRestore is true.
        /// </summary>
        public Controller.SFXController SFXController;

        // Product identifiers for all products capable of being purchased: 
        // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
        // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
        // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

        // General product identifiers for the consumable, non-consumable, and subscription products.
        // Use these handles in the code to reference which product to purchase. Also use these values 
        // when defining the Product Identifiers on the store.

        //It is important that these variables have separate definitions at AddProduct part and in OnpurchaseProcess part

        //NonConsumable In game currency IAP (only 1 time)
        //1 - World IAPs
        public static string World2ProductIDNonConsumable = "com.bralavia.harmony.world2";
        /// <summary>
        /// Worlds 2 to 24 each have their own identifier, and ProcessPurchase maps each one to
        /// Bought_UnlockThisWorld with the matching world number. Adding a world means adding a
        /// field here, an AddProduct line in InitializePurchasing, and a branch in ProcessPurchase.
        /// The NBO code also assumes 24 as the last world.
        /// </summary>
        public static string World3ProductIDNonConsumable = "com.bralavia.harmony.world3";
        public static string World4ProductIDNonConsumable = "com.bralavia.harmony.world4";
        public static string World5ProductIDNonConsumable = "com.bralavia.harmony.world5";
        public static string World6ProductIDNonConsumable = "com.bralavia.harmony.world6";
        public static string World7ProductIDNonConsumable = "com.bralavia.harmony.world7";
        public static string World8ProductIDNonConsumable = "com.bralavia.harmony.world8";
        public static string World9ProductIDNonConsumable = "com.bralavia.harmony.world9";
        public static string World10ProductIDNonConsumable = "com.bralavia.harmony.world10";
        public static string World11ProductIDNonConsumable = "com.bralavia.harmony.world11";
        public static string World12ProductIDNonConsumable = "com.bralavia.harmony.world12";
        public static string World13ProductIDNonConsumable = "com.bralavia.harmony.world13";
        public static string World14ProductIDNonConsumable = "com.bralavia.harmony.world14";
        public static string World15ProductIDNonConsumable = "com.bralavia.harmony.world15";
        public static string World16ProductIDNonConsumable = "com.bralavia.harmony.world16";
        public static string World17ProductIDNonConsumable = "com.bralavia.harmony.world17";
        public static string World18ProductIDNonConsumable = "com.bralavia.harmony.world18";
        public static string World19ProductIDNonConsumable = "com.bralavia.harmony.world19";
        public static string World20ProductIDNonConsumable = "com.bralavia.harmony.world20";
        public static string World21ProductIDNonConsumable = "com.bralavia.harmony.world21";
        public static string World22ProductIDNonConsumable = "com.bralavia.harmony.world22";
        public static string World23ProductIDNonConsumable = "com.bralavia.harmony.world23";
        public static string World24ProductIDNonConsumable = "com.bralavia.harmony.world24";

        //2 - All Worlds IAP
        public static string AllWorldsProductIDNonConsumable = "com.bralavia.harmony.allworlds";
        //3 - Infinite Hints IAP x2 : if exists old existing one, keep it and create discounted one with new name
        public static string InfiniteHintsDiscount_ProductIDNonConsumable = "com.bralavia.harmony.infinitehints_discount"; // 1.4.0
        /// <summary>
        /// Six identifiers grant the same reward through Bought_InfiniteHint in ProcessPurchase:
        /// this one, the discount one above, the A and B discounts, and the C and D variants.
        /// Whichever is bought adds the same 19.99 to the spend total. The price refresh stores
        /// prices only for this one, the discount one, and the A and B variants.
        /// </summary>
        public static string InfiniteHintsProductIDNonConsumable = "com.bralavia.harmony.infinitehints"; //1.3.x
        //4 - Hint Packages IAP
        public static string HintPackage_1_ProductIDConsumable = "com.bralavia.harmony.hintpackage_1";
        /// <summary>
        /// Each hint package number has a base identifier plus group A, B, C and D variants.
        /// ProcessPurchase maps all five identifiers of one number to the same grant: package 1
        /// gives 20 hints, package 2 gives 50, package 3 gives 150 and package 4 gives 500. The
        /// base package 1 price is also what the NBO check reads.
        /// </summary>
        public static string HintPackage_2_ProductIDConsumable = "com.bralavia.harmony.hintpackage_2";
        public static string HintPackage_3_ProductIDConsumable = "com.bralavia.harmony.hintpackage_3";
        public static string HintPackage_4_ProductIDConsumable = "com.bralavia.harmony.hintpackage_4";
        //5 - NoAds IAP
        public static string NoAds_1_ProductIDNonConsumable = "com.bralavia.harmony.noads_1";
        /// <summary>
        /// All five no-ads identifiers call the same Bought_NoAds. They differ only in the amount
        /// added to the analytics spend total: 1.99, 3.99, 5.99, 9.99 and 19.99 for levels 1 to 5.
        /// </summary>
        public static string NoAds_2_ProductIDNonConsumable = "com.bralavia.harmony.noads_2";
        public static string NoAds_3_ProductIDNonConsumable = "com.bralavia.harmony.noads_3";
        public static string NoAds_4_ProductIDNonConsumable = "com.bralavia.harmony.noads_4";
        public static string NoAds_5_ProductIDNonConsumable = "com.bralavia.harmony.noads_5";

        //6 - Bundle IAPs
        public static string Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable = "com.bralavia.harmony.bundle_infinitehint_noads_unlockallworlds";
        /// <summary>
        /// Each of the three bundles has its own shop method in ProcessPurchase. When bought fresh,
        /// the infinite-hint bundle adds 16.19 to the spend total, this package-4 bundle adds
        /// 10.99, and the package-3 bundle below adds 8.45.
        /// </summary>
        public static string Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable = "com.bralavia.harmony.bundle_hintpackage4_noads_unlockallworlds";
        public static string Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable = "com.bralavia.harmony.bundle_hintpackage3_noads_unlockallworlds";
        // INFINITE HINTS DISCOUNTS
        //6 - Infinite Hints Discount - User Group A IAP
        public static string InfiniteHints_Discount_ProductIDNonConsumable_A = "com.bralavia.harmony.infinitehints_discount_a";
        //7 - Hint Packages  Discount - User Group A IAP
        public static string HintPackage_1_ProductIDConsumable_A = "com.bralavia.harmony.hintpackage_1_a";
        /// <summary>
        /// Group A identifiers are registered as separate store products but are rewarded exactly
        /// like the base products of the same number. Only the A infinite-hint discount has its
        /// price copied to PlayerPrefs.
        /// </summary>
        public static string HintPackage_2_ProductIDConsumable_A = "com.bralavia.harmony.hintpackage_2_a";
        public static string HintPackage_3_ProductIDConsumable_A = "com.bralavia.harmony.hintpackage_3_a";
        public static string HintPackage_4_ProductIDConsumable_A = "com.bralavia.harmony.hintpackage_4_a";
        //8 - Infinite Hints Discount - User Group B IAP
        public static string InfiniteHints_Discount_ProductIDNonConsumable_B = "com.bralavia.harmony.infinitehints_discount_b";
        //9 - Hint Packages  Discount - User Group B IAP
        public static string HintPackage_1_ProductIDConsumable_B = "com.bralavia.harmony.hintpackage_1_b";
        /// <summary>
        /// Group B works like group A: separate store products, the same rewards, and a stored
        /// price only for the infinite-hint discount.
        /// </summary>
        public static string HintPackage_2_ProductIDConsumable_B = "com.bralavia.harmony.hintpackage_2_b";
        public static string HintPackage_3_ProductIDConsumable_B = "com.bralavia.harmony.hintpackage_3_b";
        public static string HintPackage_4_ProductIDConsumable_B = "com.bralavia.harmony.hintpackage_4_b";
        //10 - Infinite Hints - onlyOnce - User Group C IAP
        public static string InfiniteHints_ProductIDNonConsumable_C = "com.bralavia.harmony.infinitehints_c";
        //11 - Hint Packages  Discount - User Group C IAP
        public static string HintPackage_1_ProductIDConsumable_C = "com.bralavia.harmony.hintpackage_1_c";
        public static string HintPackage_2_ProductIDConsumable_C = "com.bralavia.harmony.hintpackage_2_c";
        public static string HintPackage_3_ProductIDConsumable_C = "com.bralavia.harmony.hintpackage_3_c";
        /// <summary>
        /// Group C's fourth package has a different field name pattern from the other groups.
        /// ProcessPurchase, InitializePurchasing and the price refresh all refer to it by this
        /// name, so renaming it must touch all three.
        /// </summary>
        public static string HintPackage_4_Discount_ProductIDConsumable_C = "com.bralavia.harmony.hintpackage_4_discount_c";
        //12 - Infinite Hints - onlyOnce - User Group D IAP
        public static string InfiniteHints_ProductIDNonConsumable_D = "com.bralavia.harmony.infinitehints_d";
        //13 - Hint Packages  Discount - User Group D IAP
        public static string HintPackage_1_ProductIDConsumable_D = "com.bralavia.harmony.hintpackage_1_d";
        /// <summary>
        /// Group D mirrors the base hint packages, with its own identifiers and the same rewards.
        /// </summary>
        public static string HintPackage_2_ProductIDConsumable_D = "com.bralavia.harmony.hintpackage_2_d";
        public static string HintPackage_3_ProductIDConsumable_D = "com.bralavia.harmony.hintpackage_3_d";
        public static string HintPackage_4_ProductIDConsumable_D = "com.bralavia.harmony.hintpackage_4_d";
        

        //Real currency IAP - Instruments are NonConsumable

                //Instruments (NonConsumable)
        public static string Santur_ProductIDNonConsumable = "com.bralavia.harmony.santur";
        /// <summary>
        /// Bells, hang drum, whistle and guitar purchases are passed to instrumentController
        /// together with isRestore, so that controller can tell a restore from a fresh buy. The
        /// prices added to the spend total are 2.49 for bells and 3.49 for each of the other three.
        /// </summary>
        public static string Bells_ProductIDNonConsumable = "com.bralavia.harmony.bells";
        public static string HangDrum_ProductIDNonConsumable = "com.bralavia.harmony.hangdrum";
        public static string Whistle_ProductIDNonConsumable = "com.bralavia.harmony.whistle";
        public static string Guitar_ProductIDNonConsumable = "com.bralavia.harmony.guitar";

        //Subscription IAP

        // General product identifiers for the subscription:
        public static string SubscriptionProductID_Weekly = "com.bralavia.harmony.subscription_weekly";
        /// <summary>
        /// The three subscriptions map to VIP levels 1, 2 and 3 (weekly, monthly, annually).
        /// ProcessPurchase, UpdateSubscriptionState and Test_GetVIPSate all use this same mapping.
        /// </summary>
        public static string SubscriptionProductID_Monthly = "com.bralavia.harmony.subscription_monthly";
        public static string SubscriptionProductID_Annually = "com.bralavia.harmony.subscription_annually";

        /// <summary>
        /// Static, so it survives this component being destroyed and recreated. Start checks it
        /// before initializing, so a Purchaser created later finds it already set and skips
        /// InitializePurchasing. Every product lookup in this class goes through this controller's
        /// products collection.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        /// <summary>
        /// Set in the same callback as the controller, and IsInitialized requires both to be set.
        /// RestorePurchases fetches the Apple extension from it, and OnInitialized fetches the
        /// Google Play extension from it.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        //Priority Process Fields
        private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

        /// <summary>
        /// Starts true, so every delivery that reaches ProcessPurchase before any purchase is
        /// started in this session counts as a restore: no spend is added, no analytics are sent,
        /// and no success sound plays. Only BuyProductID changes it, setting it to false. From then
        /// on, every ProcessPurchase call in this session is handled as a fresh purchase.
        /// </summary>
        private bool isRestore = true;

        /// <summary>
        /// Unity calls this once on the component's first frame. Because the controller field is
        /// static, only the first Purchaser of the process starts initialization.
        /// </summary>
        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Builds the product catalog and starts initialization, then returns before the store has
        /// answered. The result comes back later through OnInitialized or OnInitializeFailed on
        /// this same object. Calling this again after success returns at the IsInitialized check.
        /// </summary>
        public void InitializePurchasing()
        {
            // Exceptions thrown while building or submitting the configuration are reported as
            // P100. Failures during the asynchronous part of initialization come back through
            // OnInitializeFailed instead, not through this catch.
            try
            {
                // If we have already connected to Purchasing ...
                if (IsInitialized())
                {
                    // ... we are done here.
                    return;
                }

                // Create a builder, first passing in a suite of Unity provided stores.
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                // Add a product to sell / restore by way of its identifier.
                //NonConsumable
                builder.AddProduct(World2ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World3ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World4ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World5ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World6ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World7ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World8ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World9ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World10ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World11ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World12ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World13ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World14ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World15ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World16ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World17ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World18ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World19ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World20ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World21ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World22ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World23ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(World24ProductIDNonConsumable, ProductType.NonConsumable);

                // WithID can later return only identifiers registered here. The price refresh, the
                // NBO check and the subscription checks all look up products from this list. An
                // identifier missing here gives a null product in those lookups.
                builder.AddProduct(AllWorldsProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(InfiniteHintsDiscount_ProductIDNonConsumable, ProductType.NonConsumable); // Buy once
                builder.AddProduct(InfiniteHintsProductIDNonConsumable, ProductType.NonConsumable);
                
                //Consumable
                builder.AddProduct(HintPackage_1_ProductIDConsumable, ProductType.Consumable);
                // The Consumable type lets the store sell these again and again. ProcessPurchase
                // grants hints every time one of them is delivered.
                builder.AddProduct(HintPackage_2_ProductIDConsumable, ProductType.Consumable);
                builder.AddProduct(HintPackage_3_ProductIDConsumable, ProductType.Consumable);
                builder.AddProduct(HintPackage_4_ProductIDConsumable, ProductType.Consumable);
                //NonConsumable
                builder.AddProduct(NoAds_1_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(NoAds_2_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(NoAds_3_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(NoAds_4_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(NoAds_5_ProductIDNonConsumable, ProductType.NonConsumable);

                builder.AddProduct(Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(InfiniteHints_Discount_ProductIDNonConsumable_A, ProductType.NonConsumable);
                builder.AddProduct(HintPackage_1_ProductIDConsumable_A, ProductType.Consumable);
                builder.AddProduct(HintPackage_2_ProductIDConsumable_A, ProductType.Consumable);
                builder.AddProduct(HintPackage_3_ProductIDConsumable_A, ProductType.Consumable);
                builder.AddProduct(HintPackage_4_ProductIDConsumable_A, ProductType.Consumable);
                builder.AddProduct(InfiniteHints_Discount_ProductIDNonConsumable_B, ProductType.NonConsumable);
                builder.AddProduct(HintPackage_1_ProductIDConsumable_B, ProductType.Consumable);
                builder.AddProduct(HintPackage_2_ProductIDConsumable_B, ProductType.Consumable);
                builder.AddProduct(HintPackage_3_ProductIDConsumable_B, ProductType.Consumable);
                builder.AddProduct(HintPackage_4_ProductIDConsumable_B, ProductType.Consumable);
                builder.AddProduct(InfiniteHints_ProductIDNonConsumable_C, ProductType.NonConsumable);
                builder.AddProduct(HintPackage_1_ProductIDConsumable_C, ProductType.Consumable);
                builder.AddProduct(HintPackage_2_ProductIDConsumable_C, ProductType.Consumable);
                builder.AddProduct(HintPackage_3_ProductIDConsumable_C, ProductType.Consumable);
                builder.AddProduct(HintPackage_4_Discount_ProductIDConsumable_C, ProductType.Consumable);
                builder.AddProduct(InfiniteHints_ProductIDNonConsumable_D, ProductType.NonConsumable);
                builder.AddProduct(HintPackage_1_ProductIDConsumable_D, ProductType.Consumable);
                builder.AddProduct(HintPackage_2_ProductIDConsumable_D, ProductType.Consumable);
                builder.AddProduct(HintPackage_3_ProductIDConsumable_D, ProductType.Consumable);
                builder.AddProduct(HintPackage_4_ProductIDConsumable_D, ProductType.Consumable);
                //Real currency IAP - Instruments are NonConsumable
                builder.AddProduct(Santur_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(Bells_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(HangDrum_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(Whistle_ProductIDNonConsumable, ProductType.NonConsumable);
                builder.AddProduct(Guitar_ProductIDNonConsumable, ProductType.NonConsumable);
                //VIP
                builder.AddProduct(SubscriptionProductID_Weekly, ProductType.Subscription);
                // The Subscription type applies to all three VIP products. UpdateSubscriptionState
                // and Test_GetVIPSate read hasReceipt on exactly these three to decide the VIP
                // state.
                builder.AddProduct(SubscriptionProductID_Monthly, ProductType.Subscription);
                builder.AddProduct(SubscriptionProductID_Annually, ProductType.Subscription);


                // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class' instance.
                UnityPurchasing.Initialize(this, builder);
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P100:" + exc.Message, false);
            }
        }
        /// <summary>
        /// Both static references are set together in OnInitialized, so this becomes true only
        /// after the store's asynchronous initialization succeeds. Until then, the buy and restore
        /// paths show the not-initialized message. The price refresh, the NBO check and the
        /// subscription update return early instead.
        /// </summary>
        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// The three public Buy methods all end in BuyProductID and differ only in their error
        /// prefix: P101 for consumables, P102 for non-consumables, P106 for subscriptions. The
        /// product type used by the store comes from the AddProduct registration, not from which
        /// wrapper was called.
        /// </summary>
        public void BuyConsumable(string productID)
        {
            try
            {
                BuyProductID(productID);
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P101:" + exc.Message, false);
            }
        }
        public void BuyNonConsumable(string productID)
        {
            try
            {
                BuyProductID(productID);
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P102:" + exc.Message, false);
            }
        }

        public void BuySubscription(string productID)
        {
            try
            {
                BuyProductID(productID);
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P106:" + exc.Message, false);
            }
        }

        /// <summary>
        /// Looks up the product by its identifier and starts the store purchase. The outcome
        /// arrives later through ProcessPurchase or OnPurchaseFailed. If the identifier is unknown
        /// or the product is not available to purchase, nothing happens and no message is shown.
        /// Only the uninitialized case shows a message box.
        /// </summary>
        void BuyProductID(string productId)
        {
            try
            {
                // If Purchasing has been initialized ...
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                    Product product = m_StoreController.products.WithID(productId);

                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        // Cleared before InitiatePurchase, so the ProcessPurchase call that
                        // answers this purchase adds spend, sends analytics and plays the sound.
                        // It is cleared only when the product passed the availability check.
                        isRestore = false;
                        //Purchasing
                        m_StoreController.InitiatePurchase(product); // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    }
                }
                else
                {
                    // Otherwise ...
                    WorldController.ShowMessageBox(Controller.WorldController.MessageBoxReason.IAP_NotInitialized);
                }
            }
            catch (Exception exc)
            {
                // P103 covers exceptions from the lookup or from InitiatePurchase itself, not
                // failures the store reports later.
                errorController.SubmitError("P103:" + exc.Message, false);
            }

        }

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.

        public void RestorePurchases()
        {
            // On platforms other than the iPhone and macOS players, this method only checks
            // initialization and starts nothing else.
            try
            {
                // If Purchasing has not yet been set up ...
                if (!IsInitialized())
                {
                    // Returns right after the message, so the Apple branch never runs before
                    // initialization.
                    WorldController.ShowMessageBox(Controller.WorldController.MessageBoxReason.IAP_NotInitialized);
                    return;
                }

                // If we are running on an Apple device ... 
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer)
                {
                    // ... begin restoring purchases
                    // Fetch the Apple store-specific subsystem.
                    var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                    // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                    // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                    apple.RestoreTransactions((result) => {
                        // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                        // no purchases are available to be restored.
                        if (result)
                        {
                            // Only a true result shows a message, and a false result shows
                            // nothing. The restored items themselves arrive separately through
                            // ProcessPurchase and are handled according to isRestore at that
                            // moment. They count as restores only if no purchase has been started
                            // in this session.
                            WorldController.ShowMessageBox(Controller.WorldController.MessageBoxReason.IAP_Restored_Successfull);
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P104:" + exc.Message, false);
            }
        }

        /// <summary>
        /// Builds a string listing which subscription products have receipts and sends it through
        /// the error reporter. For example, weekly and annual receipts give "hasWeekly|
        /// hasAnnually| ". It reads the controller without checking IsInitialized, so it can only
        /// be called after OnInitialized.
        /// </summary>
        public void Test_GetVIPSate()
        {
            //weekly,monthly,annualy || smallcaps
            Product restoredWeeklyProduct = m_StoreController.products.WithID(SubscriptionProductID_Weekly);
            Product restoredMonthlyProduct = m_StoreController.products.WithID(SubscriptionProductID_Monthly);
            Product restoredAnnualyProduct = m_StoreController.products.WithID(SubscriptionProductID_Annually);
            string state = "";
            if (restoredWeeklyProduct.hasReceipt)
            {
                state = state + "hasWeekly| ";
            }
            if (restoredMonthlyProduct.hasReceipt)
            {
                state = state + "hasMonthly| ";
            }
            if (restoredAnnualyProduct.hasReceipt)
            {
                state = state + "hasAnnually| ";
            }

            // An empty string is submitted when none of the three subscriptions has a receipt.
            errorController.SubmitError(state, false);
        }

        // --- IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
            m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();

            // The order matters. Prices go to PlayerPrefs first, then the NBO check may change
            // game data and hint text, then the VIP state is reconciled with the receipts. Only
            // after all of that is the instrument panel rebuilt, so it sees the updated state.
            UpdateGameDataProductsPriceText();
            // Also run from OnApplicationPause each time the app goes to the background.
            CheckForNBOChange_Active_Disable(); //Check NBO
            UpdateSubscriptionState();
            instrumentController.InitializePanel(); //Updates Instrument Images
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        /// <summary>
        /// Unity Purchasing calls this for each delivered transaction: fresh purchases, and
        /// transactions replayed at initialization or by a restore. Identifiers are compared
        /// ordinally, so case must match exactly. At most one branch of the else-if chain grants a
        /// reward. The method always returns Complete, which tells the store the transaction is
        /// finished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // The three subscription checks are plain ifs outside the else-if chain below. A
            // subscription identifier matches none of the later branches, adds nothing to the
            // spend total, and still reaches the milestone and analytics blocks when isRestore is
            // false.
            if (String.Equals(args.purchasedProduct.definition.id, SubscriptionProductID_Weekly, StringComparison.Ordinal))
            {
                shopUIController.Bought_VIP(1);
            }
            if (String.Equals(args.purchasedProduct.definition.id, SubscriptionProductID_Monthly, StringComparison.Ordinal))
            {
                shopUIController.Bought_VIP(2);
            }
            if (String.Equals(args.purchasedProduct.definition.id, SubscriptionProductID_Annually, StringComparison.Ordinal))
            {
                shopUIController.Bought_VIP(3);
            }            

            //World IAPs
            if (String.Equals(args.purchasedProduct.definition.id, World2ProductIDNonConsumable, StringComparison.Ordinal))
            {
                // Every world branch has the same shape. The shop receives the world number and
                // isRestore, and only a fresh purchase adds 0.99 and sends the world's own event
                // name.
                shopUIController.Bought_UnlockThisWorld(2, isRestore);
                if (!isRestore)
                {
                    // The running total is kept in PlayerPrefs under firebase_analytic_spent and
                    // reads as 0 when absent. The milestone checks after the chain read it back.
                    // For example, three world purchases give 0.99, 1.98 and 2.97, crossing 1 on
                    // the second purchase and 2 on the third.
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world2");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World3ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(3, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world3");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World4ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(4, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world4");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World5ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(5, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world5");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World6ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(6, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world6");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World7ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(7, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world7");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World8ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(8, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world8");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World9ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(9, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world9");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World10ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(10, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world10");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World11ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(11, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world11");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World12ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(12, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world12");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World13ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(13, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world13");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World14ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(14, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world14");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World15ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(15, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world15");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World16ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(16, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world16");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World17ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(17, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world17");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World18ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(18, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world18");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World19ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(19, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world19");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World20ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(20, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world20");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World21ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(21, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world21");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World22ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(22, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world22");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World23ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(23, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world23");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, World24ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_UnlockThisWorld(24, isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 0.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_world24");
                }            
            }
            //2 - All Worlds IAP
            else if (String.Equals(args.purchasedProduct.definition.id, AllWorldsProductIDNonConsumable, StringComparison.Ordinal))
            {
                // The all-worlds branch adds 4.99 instead of the 0.99 used for a single world.
                shopUIController.Bought_UnlockAllWorlds(isRestore);
                if (!isRestore)
                {                
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 4.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_all_worlds");                
                }            
            }
            //3 - Infinite Hints IAP x2 : if exists old existing one, keep it and create discounted one with new name
            else if (  String.Equals(args.purchasedProduct.definition.id, InfiniteHintsProductIDNonConsumable, StringComparison.Ordinal)
                    || String.Equals(args.purchasedProduct.definition.id, InfiniteHintsDiscount_ProductIDNonConsumable, StringComparison.Ordinal)
                    || String.Equals(args.purchasedProduct.definition.id, InfiniteHints_Discount_ProductIDNonConsumable_A, StringComparison.Ordinal)
                    || String.Equals(args.purchasedProduct.definition.id, InfiniteHints_Discount_ProductIDNonConsumable_B, StringComparison.Ordinal)
                    || String.Equals(args.purchasedProduct.definition.id, InfiniteHints_ProductIDNonConsumable_C, StringComparison.Ordinal)
                    || String.Equals(args.purchasedProduct.definition.id, InfiniteHints_ProductIDNonConsumable_D, StringComparison.Ordinal))
            {
                // Bought_InfiniteHint takes no restore flag, so a restored infinite-hint purchase
                // is granted exactly like a new one. Only the spend and the event depend on
                // isRestore.
                shopUIController.Bought_InfiniteHint();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 19.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_infinite_hints");                
                }
            }
            //4 - Hint Packages IAP

                //Package 1
                else if (String.Equals(args.purchasedProduct.definition.id, HintPackage_1_ProductIDConsumable, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_1_ProductIDConsumable_A, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_1_ProductIDConsumable_B, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_1_ProductIDConsumable_C, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_1_ProductIDConsumable_D, StringComparison.Ordinal))
            {
                // Any of the five package-1 identifiers lands here and grants 20 hints. A fresh
                // purchase adds 1.99 to the spend total.
                shopUIController.Bought_HintPackage(20);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 1.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_hint_package1");
                }            
            }
                //Package 2
                else if (String.Equals(args.purchasedProduct.definition.id, HintPackage_2_ProductIDConsumable, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_2_ProductIDConsumable_A, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_2_ProductIDConsumable_B, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_2_ProductIDConsumable_C, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_2_ProductIDConsumable_D, StringComparison.Ordinal))
            {
                // Package 2 grants 50 hints and adds 3.99 when fresh.
                shopUIController.Bought_HintPackage(50);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 3.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_hint_package2");
                }            
            }
                //Package 3
                else if (String.Equals(args.purchasedProduct.definition.id, HintPackage_3_ProductIDConsumable, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_3_ProductIDConsumable_A, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_3_ProductIDConsumable_B, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_3_ProductIDConsumable_C, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_3_ProductIDConsumable_D, StringComparison.Ordinal))
            {
                // Package 3 grants 150 hints and adds 5.99 when fresh.
                shopUIController.Bought_HintPackage(150);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 5.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_hint_package3");
                }            
            }
                //Package 4
                else if (String.Equals(args.purchasedProduct.definition.id, HintPackage_4_ProductIDConsumable, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_4_ProductIDConsumable_A, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_4_ProductIDConsumable_B, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_4_Discount_ProductIDConsumable_C, StringComparison.Ordinal)
                || String.Equals(args.purchasedProduct.definition.id, HintPackage_4_ProductIDConsumable_D, StringComparison.Ordinal))
            {
                // Package 4 grants 500 hints and adds 6.99 when fresh. Group C reaches this branch
                // through its discount-named identifier.
                shopUIController.Bought_HintPackage(500);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 6.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_hint_package4");
                }            
            }
            //5 - NoAds IAP
            else if (String.Equals(args.purchasedProduct.definition.id, NoAds_1_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                // Bought_NoAds takes no restore flag and is the same call for all five levels.
                // Only the spend amount and the event name differ between the branches.
                shopUIController.Bought_NoAds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 1.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_noads1");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, NoAds_2_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_NoAds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 3.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_noads2");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, NoAds_3_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_NoAds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 5.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_noads3");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, NoAds_4_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_NoAds();
                if (!isRestore)
                {                
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 9.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_noads4");
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, NoAds_5_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_NoAds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 19.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_noads5");
                }
            }
            
            //6 - Bundle IAPs
            else if (String.Equals(args.purchasedProduct.definition.id, Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                // The bundle methods take no restore flag, so restored bundles are granted again
                // the same way as new ones.
                shopUIController.Bought_Bundle_HintInfinite_NoAds_UnlockAllWorlds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 16.19f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_bundle_infinitehint");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_Bundle_HintPackage3_NoAds_UnlockAllWorlds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 8.45f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_bundle_hintpackage3");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                shopUIController.Bought_Bundle_HintPackage4_NoAds_UnlockAllWorlds();
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 10.99f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_bundle_hintpackage4");
                }
            }

            //Instrument IAP 
            else if (String.Equals(args.purchasedProduct.definition.id, Bells_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                // The instrument branches pass isRestore, like the world branches, so the
                // instrument controller decides what a restore means for it.
                instrumentController.Bought_Bells(isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 2.49f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_bells");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, HangDrum_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                instrumentController.Bought_HangDrum(isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 3.49f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_HangDrum");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Whistle_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                instrumentController.Bought_Whistle(isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 3.49f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_Whistle");
                }            
            }
            else if (String.Equals(args.purchasedProduct.definition.id, Guitar_ProductIDNonConsumable, StringComparison.Ordinal))
            {
                instrumentController.Bought_Guitar(isRestore);
                if (!isRestore)
                {
                    PlayerPrefs.SetFloat("firebase_analytic_spent", PlayerPrefs.GetFloat("firebase_analytic_spent", 0) + 3.49f);
                    FirebaseAnalyticsController.SendEvent_Custom("in_app_purchase_Guitar");
                }            
            }

            //Firebase IAP Transaction          
            if (!isRestore)
            {
                // inapp_orders fires once per install. The key is set at the first fresh purchase
                // and never cleared here, so later purchases skip it.
                if (!PlayerPrefs.HasKey("firebase_analytic_inapp_orders"))
                {
                    PlayerPrefs.SetInt("firebase_analytic_inapp_orders", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("inapp_orders");
                }
                
                // The milestones are checked in ascending order against the cumulative spend, and
                // each has its own PlayerPrefs flag so it fires only once. One purchase can cross
                // several milestones. For example, from 0, buying a 19.99 item fires spent_1
                // through spent_10 and spent_15 in one pass, but not spent_20.
                var toDate = PlayerPrefs.GetFloat("firebase_analytic_spent", 0);
                
                if ( (toDate >= 1) && !PlayerPrefs.HasKey("firebase_analytic_spent_1")) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_1", 1); 
                    FirebaseAnalyticsController.SendEvent_Custom("spent_1");
                }
                
                if ( (toDate >= 2) && !PlayerPrefs.HasKey("firebase_analytic_spent_2") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_2", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_2");
                }
                
                if ( (toDate >= 3) && !PlayerPrefs.HasKey("firebase_analytic_spent_3") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_3", 1) ;
                    FirebaseAnalyticsController.SendEvent_Custom("spent_3") ;
                }
                
                if ( (toDate >= 4) && !PlayerPrefs.HasKey("firebase_analytic_spent_4") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_4", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_4");
                }
                
                if ( (toDate >= 5) && !PlayerPrefs.HasKey("firebase_analytic_spent_5") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_5", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_5");
                }
                
                if ( (toDate >= 6) && !PlayerPrefs.HasKey("firebase_analytic_spent_6") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_6", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_6");
                }
                
                if ( (toDate >= 7) && !PlayerPrefs.HasKey("firebase_analytic_spent_7") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_7", 1) ; 
                    FirebaseAnalyticsController.SendEvent_Custom("spent_7");
                }
                
                if ( (toDate >= 8) && !PlayerPrefs.HasKey("firebase_analytic_spent_8") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_8", 1) ; 
                    FirebaseAnalyticsController.SendEvent_Custom("spent_8");
                }

                if ( (toDate >= 9) && !PlayerPrefs.HasKey("firebase_analytic_spent_9") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_9", 1) ; 
                    FirebaseAnalyticsController.SendEvent_Custom("spent_9");
                }

                // Above 10 the steps are 15, 20, 25, 30 and 50. A total between 30 and 50
                // therefore fires nothing new.
                if ( (toDate >= 10) && !PlayerPrefs.HasKey("firebase_analytic_spent_10") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_10", 1) ;
                    FirebaseAnalyticsController.SendEvent_Custom("spent_10") ;
                }
                    
                if ( (toDate >= 15) && !PlayerPrefs.HasKey("firebase_analytic_spent_15") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_15", 1); 
                    FirebaseAnalyticsController.SendEvent_Custom("spent_15");
                }
            
                if ( (toDate >= 20) && !PlayerPrefs.HasKey("firebase_analytic_spent_20") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_20", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_20");
                }
            
                if ( (toDate >= 25) && !PlayerPrefs.HasKey("firebase_analytic_spent_25") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_25", 1) ;
                    FirebaseAnalyticsController.SendEvent_Custom("spent_25") ;
                }
            
                if ( (toDate >= 30) && !PlayerPrefs.HasKey("firebase_analytic_spent_30") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_30", 1) ;
                    FirebaseAnalyticsController.SendEvent_Custom("spent_30") ;
                }
            
                // No milestone exists beyond 50, so higher totals send no further event.
                if ( (toDate >= 50) && !PlayerPrefs.HasKey("firebase_analytic_spent_50") ) 
                {
                    PlayerPrefs.SetInt("firebase_analytic_spent_50", 1);
                    FirebaseAnalyticsController.SendEvent_Custom("spent_50") ;
                }

                //END Making IAP analytics
            }

            //Analytics
            if (!isRestore)
            {
                // The success sound plays before the receipt parsing, so it still plays if the
                // analytics below throw.
                SFXController.PlaySFX(Controller.SFX.SuccessPanel, 1);
                // Any exception in the receipt parsing or analytics is reported as P207 and
                // swallowed. The method still returns Complete, and the reward granted above
                // stands.
                try
                {
                    // The product is fetched again from the controller by identifier. A null
                    // product or an empty receipt skips the business event and the transaction
                    // report, but not the two design events below.
                    Product _product = m_StoreController.products.WithID(args.purchasedProduct.definition.id);
                    if (_product != null && !string.IsNullOrEmpty(_product.receipt))
                    {
                        string Json_ = _product.receipt;
                        string CurrencyCode = _product.metadata.isoCurrencyCode;
                        // The price is converted to minor units: a localized price of 4.99 becomes
                        // 499. decimal.ToInt32 truncates anything past the second decimal place,
                        // and a value out of int range throws into the P207 handler.
                        int IntPrice = decimal.ToInt32(_product.metadata.localizedPrice * 100);

                        // The receipt is parsed in two stages. The outer JSON gives Payload, and
                        // Payload is parsed again as JSON to get the json and signature fields.
                        // Both the Google Play business event and CompletedAndroidPurchase receive
                        // those two fields.
                        Receipt rec = JsonUtility.FromJson<Receipt>(Json_);
                        if (rec != null)
                        {	//Debuging
                            // Any failure to read the payload as this type is caught as P207. That
                            // also skips CompletedAndroidPurchase and the two design events below.
                            PayloadAndroid PAndroid = JsonUtility.FromJson<PayloadAndroid>(rec.Payload);

                            GameAnalytics.NewBusinessEventGooglePlay(CurrencyCode, IntPrice, //currency and amount
                            "my_item_type", args.purchasedProduct.definition.id, //length 2-32
                            "my_cart_type", PAndroid.json, PAndroid.signature); //Debuging

                            // Reports a quantity of 1 and the unit price converted from decimal to
                            // double, with the same json and signature used in the business event.
                            CompletedAndroidPurchase(args.purchasedProduct.definition.id, _product.metadata.isoCurrencyCode, 1, decimal.ToDouble(_product.metadata.localizedPrice), PAndroid.json, PAndroid.signature);
                        }
                    }
                    // Sends two design events. The first carries the product identifier and the
                    // total levels played. The second carries the last world and level from
                    // PlayerPrefs, each defaulting to 1 when unset.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("purchased:{0}:{1}", args.purchasedProduct.definition.id, DataStoredOnDevice.GameData.TotalLevelPlayed));
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("purchased_type_2:{0}:World{1}:Level{2}", args.purchasedProduct.definition.id, PlayerPrefs.GetInt("lastWorldPlayed", 1), PlayerPrefs.GetInt("lastLevelPlayed", 1)));
                }
                catch (Exception exc)
                {
                    errorController.SubmitError("P207:" + exc.Message, false);
                }
            }

            // Returned on every path, including restores and identifiers that matched no branch,
            // so no delivery stays pending.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // these reasons with customers to guide them in resolving the failure and successfully purchasing.
        }

        // --- IAP Prices

        private void UpdateGameDataProductsPriceText()
        {
            // Every product lookup runs before any PlayerPrefs write. If any product is missing,
            // WithID returns null and reading its metadata throws, so nothing is written,
            // SetPriceTextProducts is not called, and P105 is reported.
            try
            {
                string currencyCodeString;
                string UnlockNextWorld_price;
                string UnlockAllworlds_price;
                float UnlockAllworlds_price_float;
                string NoAds1_price;
                float NoAds1_price_float;
                string NoAds2_price;
                string NoAds3_price;
                string NoAds4_price;
                string NoAds5_price;
                string HintPackage1_price;
                string HintPackage2_price;
                string HintPackage3_price;
                float HintPackage3_price_float;
                string HintPackage4_price;
                float HintPackage4_price_float;
                string InfiniteHints_price;
                float InfiniteHints_price_float;

                string InfiniteHints_Discount_price;
                float InfiniteHints_Discount_price_float;
                string Bundle_HintPackage3_NoAds_UnlockAllWorlds_price;
                float Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_float;
                string Bundle_HintPackage4_NoAds_UnlockAllWorlds_price;
                float Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_float;
                string Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price;
                float Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_float;
                //DiscountedIAPs
                string InfiniteHints_Discount_a_price;
                float InfiniteHints_Discount_a_price_float;
                string InfiniteHints_Discount_b_price;
                float InfiniteHints_Discount_b_price_float;

                string HintPackage_4_Discount_c_price;
                float HintPackage_4_Discount_c_price_float;



                string Santur_price;
                string Bells_price;
                string HangDrum_price;
                string Whistle_price;
                string Guitar_price;
                string VIP_weekly_price;
                string VIP_monthly_price;
                string VIP_annualy_price;

                // Normally true here, because OnInitialized calls this method only after both
                // references are set.
                if (IsInitialized())
                {
                    //Find Product By ID
                    currencyCodeString = m_StoreController.products.WithID(World2ProductIDNonConsumable).metadata.isoCurrencyCode;
                    // The currency code is taken from the world 2 product and stored once for all
                    // products. The string values are the store's formatted localized prices. The
                    // float copies convert the decimal price with Convert.ToSingle for code that
                    // needs a number.
                    UnlockNextWorld_price = m_StoreController.products.WithID(World2ProductIDNonConsumable).metadata.localizedPriceString;
                    UnlockAllworlds_price = m_StoreController.products.WithID(AllWorldsProductIDNonConsumable).metadata.localizedPriceString;
                    UnlockAllworlds_price_float = Convert.ToSingle(m_StoreController.products.WithID(AllWorldsProductIDNonConsumable).metadata.localizedPrice);
                    NoAds1_price = m_StoreController.products.WithID(NoAds_1_ProductIDNonConsumable).metadata.localizedPriceString;
                    NoAds1_price_float = Convert.ToSingle(m_StoreController.products.WithID(NoAds_1_ProductIDNonConsumable).metadata.localizedPrice);
                    NoAds2_price = m_StoreController.products.WithID(NoAds_2_ProductIDNonConsumable).metadata.localizedPriceString;
                    NoAds3_price = m_StoreController.products.WithID(NoAds_3_ProductIDNonConsumable).metadata.localizedPriceString;
                    NoAds4_price = m_StoreController.products.WithID(NoAds_4_ProductIDNonConsumable).metadata.localizedPriceString;
                    NoAds5_price = m_StoreController.products.WithID(NoAds_5_ProductIDNonConsumable).metadata.localizedPriceString;
                    HintPackage1_price = m_StoreController.products.WithID(HintPackage_1_ProductIDConsumable).metadata.localizedPriceString;
                    HintPackage2_price = m_StoreController.products.WithID(HintPackage_2_ProductIDConsumable).metadata.localizedPriceString;
                    HintPackage3_price = m_StoreController.products.WithID(HintPackage_3_ProductIDConsumable).metadata.localizedPriceString;
                    HintPackage3_price_float = Convert.ToSingle(m_StoreController.products.WithID(HintPackage_3_ProductIDConsumable).metadata.localizedPrice);
                    HintPackage4_price = m_StoreController.products.WithID(HintPackage_4_ProductIDConsumable).metadata.localizedPriceString;
                    HintPackage4_price_float = Convert.ToSingle(m_StoreController.products.WithID(HintPackage_4_ProductIDConsumable).metadata.localizedPrice);
                    InfiniteHints_price = m_StoreController.products.WithID(InfiniteHintsProductIDNonConsumable).metadata.localizedPriceString;
                    InfiniteHints_price_float = Convert.ToSingle(m_StoreController.products.WithID(InfiniteHintsProductIDNonConsumable).metadata.localizedPrice);
                    InfiniteHints_Discount_price = m_StoreController.products.WithID(InfiniteHintsDiscount_ProductIDNonConsumable).metadata.localizedPriceString;
                    InfiniteHints_Discount_price_float = Convert.ToSingle(m_StoreController.products.WithID(InfiniteHintsDiscount_ProductIDNonConsumable).metadata.localizedPrice);
                    Bundle_HintPackage3_NoAds_UnlockAllWorlds_price = m_StoreController.products.WithID(Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPriceString;
                    Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_float = Convert.ToSingle(m_StoreController.products.WithID(Bundle_HintPackage3_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPrice);
                    Bundle_HintPackage4_NoAds_UnlockAllWorlds_price = m_StoreController.products.WithID(Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPriceString;
                    Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_float = Convert.ToSingle(m_StoreController.products.WithID(Bundle_HintPackage4_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPrice);
                    Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price = m_StoreController.products.WithID(Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPriceString;
                    Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_float = Convert.ToSingle(m_StoreController.products.WithID(Bundle_InfiniteHint_NoAds_UnlockAllWorlds_ProductIDNonConsumable).metadata.localizedPrice);
                    InfiniteHints_Discount_a_price = m_StoreController.products.WithID(InfiniteHints_Discount_ProductIDNonConsumable_A).metadata.localizedPriceString; 
                    InfiniteHints_Discount_a_price_float = Convert.ToSingle(m_StoreController.products.WithID(InfiniteHints_Discount_ProductIDNonConsumable_A).metadata.localizedPrice);
                    InfiniteHints_Discount_b_price = m_StoreController.products.WithID(InfiniteHints_Discount_ProductIDNonConsumable_B).metadata.localizedPriceString; 
                    InfiniteHints_Discount_b_price_float = Convert.ToSingle(m_StoreController.products.WithID(InfiniteHints_Discount_ProductIDNonConsumable_B).metadata.localizedPrice);
                    // Group C's discounted fourth package is the only group C price stored.
                    HintPackage_4_Discount_c_price = m_StoreController.products.WithID(HintPackage_4_Discount_ProductIDConsumable_C).metadata.localizedPriceString; 
                    HintPackage_4_Discount_c_price_float = Convert.ToSingle(m_StoreController.products.WithID(HintPackage_4_Discount_ProductIDConsumable_C).metadata.localizedPrice);



                    // Instruments and subscriptions get display strings only, with no float
                    // values.
                    Santur_price = m_StoreController.products.WithID(Santur_ProductIDNonConsumable).metadata.localizedPriceString;
                    Bells_price = m_StoreController.products.WithID(Bells_ProductIDNonConsumable).metadata.localizedPriceString;
                    HangDrum_price = m_StoreController.products.WithID(HangDrum_ProductIDNonConsumable).metadata.localizedPriceString;
                    Whistle_price = m_StoreController.products.WithID(Whistle_ProductIDNonConsumable).metadata.localizedPriceString;
                    Guitar_price = m_StoreController.products.WithID(Guitar_ProductIDNonConsumable).metadata.localizedPriceString;
                    VIP_weekly_price = m_StoreController.products.WithID(SubscriptionProductID_Weekly).metadata.localizedPriceString;
                    VIP_monthly_price = m_StoreController.products.WithID(SubscriptionProductID_Monthly).metadata.localizedPriceString;
                    VIP_annualy_price = m_StoreController.products.WithID(SubscriptionProductID_Annually).metadata.localizedPriceString;
                    //Register Final Attributes
                    PlayerPrefs.SetString("currency_code_string", currencyCodeString);
                    // String keys end in _price_string and numeric keys end in _price_float.
                    // Readers elsewhere depend on these exact key names.
                    PlayerPrefs.SetString("UnlockNextWorld_price_string", UnlockNextWorld_price);
                    PlayerPrefs.SetString("UnlockAllworlds_price_string", UnlockAllworlds_price);
                    PlayerPrefs.SetFloat("UnlockAllworlds_price_float", UnlockAllworlds_price_float);
                    PlayerPrefs.SetString("NoAds1_price_string", NoAds1_price);
                    PlayerPrefs.SetFloat("NoAds1_price_float", NoAds1_price_float);
                    PlayerPrefs.SetString("NoAds2_price_string", NoAds2_price);
                    PlayerPrefs.SetString("NoAds3_price_string", NoAds3_price);
                    PlayerPrefs.SetString("NoAds4_price_string", NoAds4_price);
                    PlayerPrefs.SetString("NoAds5_price_string", NoAds5_price);
                    PlayerPrefs.SetString("HintPackage1_price_string", HintPackage1_price);
                    PlayerPrefs.SetString("HintPackage2_price_string", HintPackage2_price);
                    PlayerPrefs.SetString("HintPackage3_price_string", HintPackage3_price);
                    PlayerPrefs.SetFloat("HintPackage3_price_float", HintPackage3_price_float);
                    PlayerPrefs.SetString("HintPackage4_price_string", HintPackage4_price);
                    PlayerPrefs.SetFloat("HintPackage4_price_float", HintPackage4_price_float);
                    PlayerPrefs.SetString("InfiniteHints_price_string", InfiniteHints_price);
                    PlayerPrefs.SetFloat("InfiniteHints_price_float", InfiniteHints_price_float);
                    PlayerPrefs.SetString("InfiniteHints_Discount_price_string", InfiniteHints_Discount_price);
                    PlayerPrefs.SetFloat("InfiniteHints_Discount_price_float", InfiniteHints_Discount_price_float);
                    PlayerPrefs.SetString("Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_string", Bundle_HintPackage3_NoAds_UnlockAllWorlds_price);
                    PlayerPrefs.SetFloat("Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_float", Bundle_HintPackage3_NoAds_UnlockAllWorlds_price_float);
                    PlayerPrefs.SetString("Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_string", Bundle_HintPackage4_NoAds_UnlockAllWorlds_price);
                    PlayerPrefs.SetFloat("Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_float", Bundle_HintPackage4_NoAds_UnlockAllWorlds_price_float);
                    PlayerPrefs.SetString("Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_string", Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price);
                    PlayerPrefs.SetFloat("Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_float", Bundle_InfiniteHints_NoAds_UnlockAllWorlds_price_float);
                    
                    PlayerPrefs.SetString("InfiniteHints_Discount_a_price_string", InfiniteHints_Discount_a_price);
                    PlayerPrefs.SetFloat("InfiniteHints_Discount_a_price_float", InfiniteHints_Discount_a_price_float);
                    PlayerPrefs.SetString("InfiniteHints_Discount_b_price_string", InfiniteHints_Discount_b_price);
                    PlayerPrefs.SetFloat("InfiniteHints_Discount_b_price_float", InfiniteHints_Discount_b_price_float);
                    PlayerPrefs.SetString("HintPackage_4_Discount_c_price_string", HintPackage_4_Discount_c_price);
                    PlayerPrefs.SetFloat("HintPackage_4_Discount_c_price_float", HintPackage_4_Discount_c_price_float);



                    // Santur's price is a display string stored under the key santur_price_float,
                    // so readers must fetch it from that key with GetString.
                    PlayerPrefs.SetString("santur_price_float", Santur_price);
                    PlayerPrefs.SetString("Bells_price_string", Bells_price);
                    PlayerPrefs.SetString("HangDrum_price_string", HangDrum_price);
                    PlayerPrefs.SetString("Whistle_price_string", Whistle_price);
                    PlayerPrefs.SetString("Guitar_price_string", Guitar_price);
                    PlayerPrefs.SetString("VIP_weekly_price_string", VIP_weekly_price);
                    PlayerPrefs.SetString("VIP_monthly_price_string", VIP_monthly_price);
                    PlayerPrefs.SetString("VIP_annualy_price_string", VIP_annualy_price);
                    // Called only after every key has been written, so the UI reads a complete set
                    // of prices.
                    shopUIController.SetPriceTextProducts();
                }                            
            }
            catch (Exception exc)
            {
                errorController.SubmitError("P105:" + exc.Message, false);
            }
        }
        /// <summary>
        /// Reconciles the saved IsVIP flag with the subscription receipts the store reports. It
        /// runs after initialization and on every pause, and returns quietly before initialization.
        /// </summary>
        private void UpdateSubscriptionState()
        {
            if (!IsInitialized())
            {
                return;
            }

            //weekly,monthly,annualy || smallcaps
            Product restoredWeeklyProduct = m_StoreController.products.WithID(SubscriptionProductID_Weekly);
            Product restoredMonthlyProduct = m_StoreController.products.WithID(SubscriptionProductID_Monthly);
            Product restoredAnnualyProduct = m_StoreController.products.WithID(SubscriptionProductID_Annually);

            // For example, with IsVIP saved as false and only a monthly receipt, this calls
            // Bought_VIP(2). With several receipts, the calls run in the order weekly, monthly,
            // annual.
            if (restoredWeeklyProduct.hasReceipt || restoredMonthlyProduct.hasReceipt || restoredAnnualyProduct.hasReceipt)
            {
                // When the player is already VIP, nothing is called even if a different plan has a
                // receipt.
                if (!DataStoredOnDevice.GameData.IsVIP)
                {
                    if (restoredWeeklyProduct.hasReceipt)
                    {
                        shopUIController.Bought_VIP(1);
                    }
                    if (restoredMonthlyProduct.hasReceipt)
                    {
                        shopUIController.Bought_VIP(2);
                    }
                    if (restoredAnnualyProduct.hasReceipt)
                    {
                        shopUIController.Bought_VIP(3);
                    }
                }
            }
            else
            {
                // If none of the three has a receipt while the player is saved as VIP, Expired_VIP
                // is called. When the player is not VIP and has no receipts, nothing changes.
                if (DataStoredOnDevice.GameData.IsVIP)
                {
                    shopUIController.Expired_VIP();
                }
            }
        }
        private void UpdateNonconsumableState()
        {
        }
        /// <summary>
        /// Reads a localized price of exactly zero on the base hint package 1 as NBO on, and any
        /// nonzero price as NBO off. Only transitions act: when the saved IsNBO already matches,
        /// nothing is written or reported. It runs after initialization and on every pause.
        /// </summary>
        public void CheckForNBOChange_Active_Disable()
        {
            if (!IsInitialized())        
            {
                return;
            }
            try
            {
                // Only the base identifier is checked, not the group variants.
                Product needToCheckProduct = m_StoreController.products.WithID(HintPackage_1_ProductIDConsumable);
                // A missing product returns quietly, without reporting an error.
                if (needToCheckProduct == null)
                {
                    return;
                }
                if ((needToCheckProduct.metadata.localizedPrice) == 0.0M)
                {//NBO IS ON
                    if (!DataStoredOnDevice.GameData.IsNBO) //if nbo is off - activate nbo
                    {
                        DataStoredOnDevice.GameData.IsNBO = true;
                        // Sets the unlocked world count straight to 24, no matter which worlds
                        // were bought.
                        DataStoredOnDevice.GameData.UnlockedWorlds = 24;

                        shopUIController.TxtHintcountUpdate();
                        // The animations and the state change run only while the world controller
                        // component is enabled. Otherwise only the saved data changes.
                        if (WorldController.enabled == true)
                        {
                            if (DataStoredOnDevice.GameData.WorldProgress != 24)
                            {
                                // For example, a WorldProgress of 20 plays the second-part unlock
                                // animation for worlds 21, 22, 23 and 24, then puts the controller
                                // into WorldChanging.
                                for (int i = DataStoredOnDevice.GameData.WorldProgress + 1; i <= 24; i++)
                                {
                                    WorldController.newWorlds.ShowUnlockAnimSecondPart(i, true);
                                }
                            }
                            WorldController.state = Controller.WorldController.State.WorldChanging;
                        }
                        
                        GameAnalytics.NewDesignEvent("NBO:activate_nbo_count");
                        GameAnalytics.SetCustomDimension02("nbo_activated");                       
                        FirebaseAnalyticsController.SendEvent_Custom("activate_nbo_count");
                        // The user property is set only when the analytics wrapper reports that it
                        // is initialized, while the custom event above is sent either way.
                        if (FirebaseAnalyticsController.IsInitialized)
                        {
                            FirebaseAnalytics.SetUserProperty("nbo", "nbo_activated");
                        }
                    }
                }
                else if (DataStoredOnDevice.GameData.IsNBO) //NBO IS OFF but on
                {
                    // Revoking clears IsNBO and resets Instrument to 0. UnlockedWorlds is left as
                    // it is.
                    DataStoredOnDevice.GameData.IsNBO = false;
                    DataStoredOnDevice.GameData.Instrument = 0;
                    shopUIController.TxtHintcountUpdate();
                   
                    GameAnalytics.NewDesignEvent("NBO:revoked_nbo_count");
                    GameAnalytics.SetCustomDimension02("nbo_revoked");                    
                    FirebaseAnalyticsController.SendEvent_Custom("revoked_nbo_count");
                    if (FirebaseAnalyticsController.IsInitialized)
                    {
                        FirebaseAnalytics.SetUserProperty("nbo", "nbo_revoked");
                    }
                }
            }
            catch (Exception exc)
            {
                // P277 covers exceptions from either direction of the NBO switch, including those
                // raised by the world controller's animations.
                errorController.SubmitError("P277:" + exc.Message, false);
            }

        }
        /// <summary>
        /// Both checks run only when the app goes to the background (isPaused is true), not on
        /// resume. Both return early until the store is initialized.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                //NBO Practice
                CheckForNBOChange_Active_Disable();
                UpdateSubscriptionState();
            }
        }
        /// <summary>
        /// Reports a completed purchase to the attribution SDK. The receipt and signature come from
        /// the parsed payload in ProcessPurchase, and the fifth argument is passed as null. The
        /// instance is fetched by key on every call.
        /// </summary>
        private void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
        {
            Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            instance.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
        }
              
    }
}
