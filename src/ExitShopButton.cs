/*
 * Asks the game manager to leave the in-game shop on release.
 */
using UnityEngine;

public class ExitShopButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.exitInGameShop();
    }
}
