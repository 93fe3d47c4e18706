/*
 * Opens the in-game shop through the game manager when released.
 */
using UnityEngine;

public class ShopButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.showInGameShop();
    }
}
