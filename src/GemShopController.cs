/*
 * Drives the gem shop panel and its purchases. Awake claims the static Instance if it is free,
 * fills the price and quantity labels from the static GemPrices and GemQuantities arrays, and
 * applies IsOnscreen so the panel starts hidden. purchaseGems maps a tier to a store product ID
 * and hands IAPStoreFront a callback that credits the gems on success.
 */
using UnityEngine;
using NordeVex.Encryption;
using UnityEngine.UI;
using System;

public class GemShopController : MonoBehaviour
{
    public Text[] TierPricesText;
    public Text[] TierGemQuantities;

    /// <summary>
    /// IAPStoreFront fills this when product data arrives, but the labels read it only in Awake, so
    /// prices loaded later are not shown by an instance that has already woken.
    /// </summary>
    public static string[] GemPrices = new string[4];
    public static int[] GemQuantities = new int[] { 1500, 4000, 12000, 20000 };

    public static GemShopController Instance
    {
        get;
        internal set;
    }

    private bool m_is_on_screen = false;

    /// <summary>
    /// Setting this also activates or deactivates the GameObject, and GameStateUXFader reads it
    /// every frame to hide itself.
    /// </summary>
    public bool IsOnscreen
    {
        set
        {
            m_is_on_screen = value;
            this.gameObject.SetActive(value);
        }
        get
        {
            return m_is_on_screen;
        }
    }

    void Awake()
    {
        if (GemShopController.Instance == null)
        {
            GemShopController.Instance = this;
        }

        for (int i = 0; i < TierPricesText.Length; ++i)
        {
            TierPricesText[i].text = GemPrices[i];
            TierGemQuantities[i].text = GemQuantities[i].ToString();
        }

        IsOnscreen = m_is_on_screen; //forces the gamecontroller to disable/enable the game object
    }

    public void purchaseGems(int tier)
    {
        System.Action<bool, string> purchase_callback = (bool success, string message) =>
        {
            if(success)
            {
                // The tier indexes GemQuantities, so tier 2 credits 12000 gems; the new total is
                // then passed as text to Encryption.WriteEncrypted under BOUNCE_GEMS.
                int amount_received = GemQuantities[tier];
                GameManager.Instance.increaseGems(amount_received);
                Encryption.WriteEncrypted("BOUNCE_GEMS", GameManager.Instance.getGemCount().ToString());

                GameManager.Instance.m_google_analytics.LogEvent("IAP", "Purchase", "Gems", amount_received);
            }
            else
            {
                Debug.Log("error buying tier " + tier + "gems: " + message);
            }
        };

        // Out-of-range tiers throw before any store call, so the default case below is never
        // reached.
        if (tier > 3 || tier < 0)
        {
            throw new IndexOutOfRangeException("Attempted to purchase gems from a tier (" + tier + ") that doesn't exist. Please use tiers between 0 and 3.");
        }

        switch (tier)
        {
            case 0:
                IAPStoreFront.Instance.purchaseConsumable("tier_one", purchase_callback);
                break;
            case 1:
                IAPStoreFront.Instance.purchaseConsumable("tier_two", purchase_callback);
                break;
            case 2:
                IAPStoreFront.Instance.purchaseConsumable("tier_three", purchase_callback);
                break;
            case 3:
                IAPStoreFront.Instance.purchaseConsumable("tier_four", purchase_callback);
                break;
            default:
                break;
        }
    }
}
