using UnityEngine;

public class PreviousShopItemButton : MenuButton
{
    protected override void onClick()
    {

    }
}
