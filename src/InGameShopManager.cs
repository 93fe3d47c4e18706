/*
 * Hat shop. A fixed list of ShopItem entries, each with a name, cost, purchased flag and hat, is
 * built in Awake. Wrapping next and previous calls browse the list, and each one redraws the store
 * front and previews the hat on the player. Start restores purchased flags and the selected index
 * from encrypted storage. Buying spends GameManager gems for ordinary hats, or starts an in-app
 * purchase for the last list entry, whose completion callback unlocks it; when gems run short the
 * gem shop is opened instead. The last list entry is treated as the cash-bought hat throughout, so
 * it must stay last.
 */
using UnityEngine;
using System.Collections.Generic;
using NordeVex.Encryption;
using UnityEngine.UI;

public class ShopItem
{
    /// <summary>
    /// Cost and purchased flag are held as ProtectedInt, with the purchased flag stored as 1 or 0.
    /// </summary>
    public ShopItem(string itemName, int itemCost, bool itemIsUnlocked, PlayerController.HatEnum hat)
    {
        m_item_name = itemName;
        m_item_cost = new ProtectedInt(itemCost, itemCost);
        m_item_purchased = new ProtectedInt(itemIsUnlocked ? 1 : 0, itemIsUnlocked ? 1 : 0);
        Hat = hat;
    }

    public string Name
    {
        get { return m_item_name; }
    }

    public int Cost
    {
        get { return (int)m_item_cost; }
    }

    public PlayerController.HatEnum Hat
    {
        get; internal set;
    }

    public bool IsUnlocked
    {
        // Any nonzero stored value counts as unlocked.
        get { return m_item_purchased != 0; }
        set { m_item_purchased = (ProtectedInt)(value ? 1 : 0); }
    }

    public void unlockItem()
    {
        m_item_purchased = (ProtectedInt)1;
    }

    string m_item_name;
    ProtectedInt m_item_cost;
    ProtectedInt m_item_purchased;
}

public class InGameShopManager : MonoBehaviour
{
	public PlayerController m_player;

	// inspector references
	[Header("UI Element References")]
	// shop rotating top text
	public Text m_gem_cost_text;
	public Text m_item_name_text;
	// shop buttons
	public Button m_back_button;
	public Button m_buy_button;
    public Button m_buy_with_cash_button;
	public Text m_fez_price_text;

    public static string FezPrice = null;

	public BounceAchievementManager m_achievements;
	public Text m_2x_message_text;
	
	/// <summary>
	/// Indices into this list are what is saved as the shop index, so reordering entries changes
	/// which hat a saved index refers to.
	/// </summary>
	private List<ShopItem> m_shop_items = new List<ShopItem>();
    private int m_current_index = 0;
    /// <summary>
    /// Index of the hat the player last owned while browsing; setPlayerHatToLastOwned falls back to
    /// it.
    /// </summary>
    private int m_last_owned_hat_index = 0;

    public static InGameShopManager Instance
    {
        get; internal set;
    }

    /// <summary>
    /// Read once in Awake when the fez item is built, so setting it later does not change that
    /// item's unlock state.
    /// </summary>
    public static bool FezIzUnlocked
    {
        get;
        set;
    }

    public int CurrentIndex
    {
        get { return m_current_index; }
        // Negative values are folded in with Abs before the modulo, e.g. -3 with 17 items becomes
        // 3, and 20 also becomes 3.
        internal set { m_current_index = System.Math.Abs(value) % m_shop_items.Count; }
    }

    public int LastOwnedHatIndex
    {
        get { return m_last_owned_hat_index; }
    }

    public ShopItem CurrentShopItem
    {
        get { return m_shop_items[CurrentIndex]; }
    }

	void Awake()
	{
        // A second instance throws here, so only one shop may exist at a time.
        if (Instance == null)
            Instance = this;
        else
            throw new System.Exception("InGameShopManager has been instantiated twice.");
        
        m_shop_items.Add (new ShopItem (itemName: "Amphibiana Jones", itemCost: 0, itemIsUnlocked: true, hat: PlayerController.HatEnum.BASIC));
        m_shop_items.Add (new ShopItem (itemName: "Fancy Pants", itemCost: 50, itemIsUnlocked: false, hat: PlayerController.HatEnum.TOPHAT));
        m_shop_items.Add (new ShopItem (itemName: "Court Jester", itemCost: 100, itemIsUnlocked: false, hat: PlayerController.HatEnum.JESTER));
        m_shop_items.Add (new ShopItem (itemName: "Not A Cat", itemCost: 200, itemIsUnlocked: false, hat: PlayerController.HatEnum.STRIPED));
        m_shop_items.Add (new ShopItem (itemName: "Aye Captain", itemCost: 300, itemIsUnlocked: false, hat: PlayerController.HatEnum.PIRATE));
        m_shop_items.Add (new ShopItem (itemName: "Streamer Pal", itemCost: 400, itemIsUnlocked: false, hat: PlayerController.HatEnum.SSUNDEE));
        m_shop_items.Add (new ShopItem (itemName: "Level 30 Wizard", itemCost: 600, itemIsUnlocked: false, hat: PlayerController.HatEnum.WIZARD));
        m_shop_items.Add (new ShopItem (itemName: "Royal Crown", itemCost: 800, itemIsUnlocked: false, hat: PlayerController.HatEnum.CROWN));
        m_shop_items.Add (new ShopItem (itemName: "Crafty", itemCost: 1000, itemIsUnlocked: false, hat: PlayerController.HatEnum.STEVE));
        m_shop_items.Add (new ShopItem ("Viking Raider", 1000, false, PlayerController.HatEnum.VIKING));
        m_shop_items.Add (new ShopItem (itemName:"Dunce", itemCost: 1000, itemIsUnlocked: false, hat: PlayerController.HatEnum.DUNCE));
        m_shop_items.Add (new ShopItem (itemName: "Derp Streamer Pal", itemCost: 1500, itemIsUnlocked: false, hat: PlayerController.HatEnum.DERP_SSUNDEE));
        m_shop_items.Add (new ShopItem (itemName: "Royal Guard", itemCost: 2000, itemIsUnlocked: false, hat: PlayerController.HatEnum.BEARSKIN));
        m_shop_items.Add (new ShopItem (itemName: "Fire Fighter", itemCost: 2500, itemIsUnlocked: false, hat: PlayerController.HatEnum.FIREMAN));
        m_shop_items.Add (new ShopItem (itemName: "Safety First", itemCost: 3000, itemIsUnlocked: false, hat: PlayerController.HatEnum.HARDHAT));
        m_shop_items.Add (new ShopItem (itemName: "Party Time", itemCost: 4000, itemIsUnlocked: false, hat: PlayerController.HatEnum.PARTY));
        // Added last, since every fez check compares against the final list entry.
        m_shop_items.Add (new ShopItem (itemName: "Super Fez", itemCost: 500, itemIsUnlocked: FezIzUnlocked, hat: PlayerController.HatEnum.FEZ));
	}

	void Start()
	{
        // check if items have been purchases before
        foreach (ShopItem item in m_shop_items)
        {
            // Items are keyed by their display name, so renaming an item loses its saved purchase.
            if (Encryption.ReadEncrypted(item.Name, "false") == "true")
            {
                item.unlockItem();
            }
            else
            {
                // Missing entries are written as "false", so every item has a stored value after
                // the first run.
                Encryption.WriteEncrypted(item.Name, "false");
            }
        }

        CurrentIndex = Encryption.ReadEncrypted("shopIndex", 0);
        // The restored selection also becomes the fallback hat for setPlayerHatToLastOwned.
        m_last_owned_hat_index = CurrentIndex;
        updateStoreFrontView();
	}

    public void updateStoreFrontView()
    {
        // Gem-priced items show their cost or UNLOCKED, with a buy button only while locked. The
        // final item hides the gem button, shows the 2x message and its store price, and offers
        // the cash button only while locked.
        if (CurrentShopItem != m_shop_items[m_shop_items.Count - 1])
        {
            m_gem_cost_text.text = CurrentShopItem.IsUnlocked
                ? "UNLOCKED"
                : CurrentShopItem.Cost.ToString();
            m_item_name_text.text = CurrentShopItem.Name;

            m_2x_message_text.gameObject.SetActive(false);
            m_buy_button.interactable = true;
            m_buy_with_cash_button.gameObject.SetActive(false);

            m_buy_button.gameObject.SetActive(!CurrentShopItem.IsUnlocked);

            m_player.setHat(CurrentShopItem.Hat);
        }
        else
        {
            m_item_name_text.text = CurrentShopItem.Name;

            m_2x_message_text.gameObject.SetActive(true);
            m_buy_button.interactable = true;
            m_buy_with_cash_button.gameObject.SetActive(!CurrentShopItem.IsUnlocked);

            m_buy_button.gameObject.SetActive(false);
            m_fez_price_text.text = InGameShopManager.FezPrice;

            m_player.setHat(CurrentShopItem.Hat);
        }
    }

    public void setPlayerHatToLastOwned()
    {
        // Browsing onto an unlocked hat makes it the new fallback; a locked preview is replaced by
        // the last owned hat.
        if (m_shop_items[m_current_index].IsUnlocked)
        {
            m_last_owned_hat_index = m_current_index;
        }
        
        m_player.setHat(m_shop_items[m_last_owned_hat_index].Hat);
    }

    public void nextItem()
    {
        m_current_index = (m_current_index + 1) % m_shop_items.Count;
        updateStoreFrontView();
    }

    public void previousItem()
    {
		// Adding the count before the modulo keeps the result non-negative, so from index 0 this
		// wraps to the last item.
		m_current_index = ((m_current_index - 1 + m_shop_items.Count) % m_shop_items.Count);
        updateStoreFrontView();
    }
    
    public void unlockTheFez()
    {
        // Unlocks only in memory; unlike the purchase callback, it does not write the stored flag.
        m_shop_items[m_shop_items.Count - 1].unlockItem();
    }
    
    public void buyCurrentShopItem()
    {
        // The callback reads CurrentShopItem and m_current_index when it runs, so it acts on
        // whatever item is selected when the purchase completes.
        System.Action<bool, string> onFezPurchaseComplete = (success, message) =>
        {
            if (success)
            {
                CurrentShopItem.unlockItem();
                m_last_owned_hat_index = m_current_index;
                Encryption.WriteEncrypted(CurrentShopItem.Name, "true");

                GameManager.Instance.m_google_analytics.LogEvent("Metagame", "Hat Purchase", CurrentShopItem.Hat.ToString(), CurrentShopItem.Cost);
                GameManager.Instance.m_google_analytics.LogEvent("IAP", "Hat Purchase", CurrentShopItem.Hat.ToString(), 0);
                GameManager.Instance.exitInGameShop();
            }
            else
            {
                Debug.Log("error buying fez: " + message);
            }
        };

        // cash unlock
        if (CurrentShopItem == m_shop_items[m_shop_items.Count - 1])
        {
            IAPStoreFront.Instance.purchaseNonConsumable("fez_hat", onFezPurchaseComplete);
        }
        // gem unlock
        else if ((GetComponent<GameManager>().m_gems >= CurrentShopItem.Cost && !CurrentShopItem.IsUnlocked))
        {
            CurrentShopItem.unlockItem();
            m_last_owned_hat_index = m_current_index;
            GetComponent<GameManager>().m_gems -= CurrentShopItem.Cost;
            // Passing 0 adds nothing, because the subtraction above has already changed the count.
            GameManager.Instance.increaseGems(0);

            Encryption.WriteEncrypted(CurrentShopItem.Name, "true");
            // The new gem total is saved alongside the unlock flag, so both persist together.
            Encryption.WriteEncrypted("BOUNCE_GEMS", ((int)GetComponent<GameManager>().m_gems).ToString());
            
            m_achievements.reportHatComplete();
            GameManager.Instance.m_google_analytics.LogEvent("Metagame", "Hat Purchase", CurrentShopItem.Hat.ToString(), CurrentShopItem.Cost);
        }
        // unlocking would go past your total gem count
        else
        {
			GemShopController.Instance.IsOnscreen = true;
        }

        // Redraws after every branch, including a pending in-app purchase, so the buttons match
        // the current state.
        updateStoreFrontView();
    }

    public void clearPurchases()
    {
        // Only in debug builds: relocks every item except zero-cost ones, clears their stored
        // flags and resets the saved index.
        if (Debug.isDebugBuild)
        {
            foreach (ShopItem item in m_shop_items)
            {
                item.IsUnlocked = (item.Cost == 0);
                Encryption.WriteEncrypted(item.Name, "false");
            }
            Encryption.WriteEncrypted("shopIndex", "0");
            PlayerPrefs.Save();
        }
    }
}
