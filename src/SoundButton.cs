/*
 * Toggles sound effects through the game manager when released.
 */
using UnityEngine;

public class SoundButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.toggleSFX();
    }
}
