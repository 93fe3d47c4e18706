/*
 * Moves the shop to the previous item through the manager's InGameShopManager component.
 */
using UnityEngine;

public class PreviousShopItemButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.GetComponent<InGameShopManager>().previousItem();
    }
}
