/*
 * Shows the share sheet through the shared ShareSheetManager instance on release.
 */
using UnityEngine;

public class ShareButton : MenuButton
{
    protected override void onClick()
    {
        ShareSheetManager.m_instance.showShareSheet();
    }
}
