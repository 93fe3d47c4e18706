/*
 * Calls the game manager's endGame when the button is released.
 */
using UnityEngine;

public class RestartButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.endGame();
    }
}
