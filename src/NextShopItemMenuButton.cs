/*
 * Moves the shop to the next item through the manager's InGameShopManager component.
 */
using UnityEngine;

public class NextShopItemMenuButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.GetComponent<InGameShopManager>().nextItem();
    }
}
