/*
 * Wraps the in-app purchase plugin, and initialisation runs as a chain of callbacks. init or
 * initStore signs the user in through Social, then loadPurchases calls IAP.init. Google's
 * billing-supported event triggers requestProductData, and loadAndroidPurchases records owned
 * items and prices before raising init_completed. A failed sign-in and the billing-not-supported
 * event also raise init_completed, so subscribers hear of completion in each of these three
 * outcomes. Purchase and restore calls go straight to IAP when the user is signed in; otherwise
 * they only restart initialisation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NordeVex.Encryption;

public class IAPStoreFront : MonoBehaviour
{ 
    [SerializeField]
    string m_android_public_key;
    [SerializeField]
    string[] m_ios_product_ids;
    [SerializeField]
    string[] m_android_product_ids;

    /// <summary>
    /// Awake always overwrites this, so the last instance to wake wins, and DontDestroyOnLoad keeps
    /// it across scene loads.
    /// </summary>
    public static IAPStoreFront Instance { get; protected set; }

    /// <summary>
    /// Returns false without doing anything when no instance has woken yet; true only means
    /// initialisation started, not that it finished.
    /// </summary>
    public static bool init()
    {
        if (Instance == null)
            return false;

        Instance.initStore();
        return true;
    }

    public static bool AdsRemoved {get; protected set;}


    public delegate void InitCompletedEvent();

    /// <summary>
    /// Static, so subscriptions outlive any single instance. Subscribe before calling init to hear
    /// of completion, which fires again each time initialisation runs.
    /// </summary>
    public static event InitCompletedEvent init_completed = null;

    protected void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        hookupCallbacks();
    }

    private void hookupCallbacks()
    {
        GoogleIABManager.billingSupportedEvent += androidBillingSupportedReturn;
        GoogleIABManager.billingNotSupportedEvent += androidBillingNotSupportedReturn;
    }

    public void purchaseNonConsumable(string product, Action<bool, string> callback)
    {
        // A null callback is only logged: the purchase still goes ahead, and the plugin receives
        // null.
        if(callback == null)
        {
            Debug.LogError(string.Format("Non consumable purchase of '{0}' was not provided a callback.", product));
        }

        // When the user is not signed in, the purchase is dropped and the callback is not called;
        // initStore only starts sign-in, so a second call is needed to buy.
        if(!Social.localUser.authenticated)
        {
            initStore();
            return;
        }
        IAP.purchaseNonconsumableProduct(product, callback);
    }

    public void purchaseConsumable(string product, Action<bool, string> callback)
    {
        if (callback == null)
        {
            Debug.LogError(string.Format("Consumable purchase of '{0}' was not provided a callback.", product));
        }

        if(!Social.localUser.authenticated)
        {
            initStore();
            return ;
        }
        IAP.purchaseConsumableProduct(product, callback);
    }

    public void restoreCompletedTransactions(Action<string> callback)
    {
        if(!Social.localUser.authenticated)
        {
            initStore();
            return ;
        }
        IAP.restoreCompletedTransactions(callback);
    }

    public void initStore()
    {
        login(loadPurchases);
    }

    void login(Action<bool> callback)
    {
        if (callback == null)
        {
            // A do-nothing delegate replaces null so that both branches below can call it without
            // a check.
            callback = (success) => { };
        }

        if (!Social.localUser.authenticated)
        {
            // Authenticate reports success or failure later through the callback, which here is
            // loadPurchases(bool).
            Social.Active.Authenticate(Social.localUser, callback);
        }
        else
        {
            callback(true);
        }
    }

    void loadPurchases(bool authed)
    {
        if(authed)
        {
            loadPurchases();
        }
        else
        {
            //if we complete the initialization process and the user ends up not being athenticated (BY MISTAKE), we still have to report ourselves as completed
            if (init_completed != null)
            {
                init_completed();
            }
            
            if (Debug.isDebugBuild)
                Debug.Log("Could not get purchases since user is not authenticated.");
        }
    }

    #region Google IAB/Billing Events

    // Event triggered if billing is supported. This is helpful because you wont be able to get purchase information or buy items if this is false.
    void androidBillingSupportedReturn()
    {
        if (Debug.isDebugBuild)
            Debug.Log("Android billing supported.");

        requestProductData();
    }


    // Event triggered if billing is not supported with an error description provided by Google in the message parameter
    void androidBillingNotSupportedReturn(string message)
    {
        if (Debug.isDebugBuild)
            Debug.Log("Android billing not supported error:" + message);

        //we still report our completion if we were told that billing is not supported.
        if (init_completed != null)
        {
            init_completed();
        }
    }

    #endregion

    #region Plugin Methods

    void loadPurchases()
    {
        // Product data is not requested here but from androidBillingSupportedReturn.
        IAP.init(m_android_public_key);
    }

    void requestProductData()
    {
        IAP.requestProductData(m_ios_product_ids, m_android_product_ids, requestProductDataReturn);
    }

    void requestProductDataReturn(List<IAPProduct> products)
    {
        if(products == null)
        {
            // A null result is treated as an empty list, so owned items are still applied and
            // init_completed still fires.
            products = new List<IAPProduct>();
        }
        //ios has been removed from this cause it is nonfunctional. 

        loadAndroidPurchases(products);
    }

    #endregion

    void loadAndroidPurchases(List<IAPProduct> products)
    {
        List<GooglePurchase> androidPurchases = IAP.androidPurchasedItems;

        // Owned items are applied again on every initialisation; fez_hat also writes Super Fez as
        // true through Encryption.WriteEncrypted.
        foreach (GooglePurchase purchase in androidPurchases)
        {
            if (purchase.productId == "remove_ads")
            {
                GameManager.AdsRemoved = true;
            }
            if (purchase.productId == "fez_hat")
            {
                InGameShopManager.FezIzUnlocked = true;
                Encryption.WriteEncrypted("Super Fez", "true");
            }
        }

        // Store prices are copied as given into static fields; tier_one to tier_four fill
        // GemPrices slots 0 to 3 in order.
        foreach (IAPProduct product in products)
        {
            if (product.productId == "fez_hat")
            {
                InGameShopManager.FezPrice = product.price;
            }
            if (product.productId == "tier_one")
            {
                GemShopController.GemPrices[0] = product.price;
            }
            if (product.productId == "tier_two")
            {
                GemShopController.GemPrices[1] = product.price;
            }
            if (product.productId == "tier_three")
            {
                GemShopController.GemPrices[2] = product.price;
            }
            if (product.productId == "tier_four")
            {
                GemShopController.GemPrices[3] = product.price;
            }
        }

        if (init_completed != null)
        {
            init_completed();
        }
    }

    void loadIOSPurchases(List<IAPProduct> products)
    {
        foreach (IAPProduct product in products)
        {
            if (product.productId == "FezHat")
            {
                // This path puts the currency code in front, so a product with code USD and price
                // 0.99 is stored as USD 0.99.
                InGameShopManager.FezPrice = product.currencyCode + " " + product.price;
            }
            if (product.productId == "TierOne")
            {
                GemShopController.GemPrices[0] = product.currencyCode + " " + product.price;
            }
            if (product.productId == "tiertwo")
            {
                GemShopController.GemPrices[1] = product.currencyCode + " " + product.price;
            }
            if (product.productId == "tierthree")
            {
                GemShopController.GemPrices[2] = product.currencyCode + " " + product.price;
            }
            if (product.productId == "tierfour")
            {
                GemShopController.GemPrices[3] = product.currencyCode + " " + product.price;
            }
        }

        if (init_completed != null)
        {
            init_completed();
        }
    }

}
