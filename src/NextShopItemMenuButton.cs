using UnityEngine;

public class NextShopItemMenuButton : MenuButton
{
    protected override void onClick()
    {
        
    }
}
