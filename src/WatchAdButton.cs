using UnityEngine;

public class WatchAdButton : MenuButton
{
    protected override void onClick()
    {
        
    }
}
