/*
 * Resumes the game through the game manager when released.
 */
using UnityEngine;

public class ResumeButton : MenuButton
{
    protected override void onClick()
    {
        m_manager.resumeGame();
    }
}
