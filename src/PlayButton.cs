/*
 * Starts a game through the game manager when released.
 */
using UnityEngine;

public class PlayButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.startGame();
    }
}
