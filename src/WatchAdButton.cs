/*
 * Calls the game manager's watchAdResumeGame when the button is released.
 */
using UnityEngine;

public class WatchAdButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.watchAdResumeGame();
    }
}
