/*
 * Each click moves the player's ability to the next step in the order none, dash, smash, dash and
 * smash, then back to none. The label then shows the name of the new ability.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAbilityButton : MenuButton
{
    public PlayerController m_player;
    public Text m_text_display;

    protected override void onClick()
    {
        // A value outside these four cases leaves both the player's ability and the label
        // unchanged.
        switch (m_player.m_ability)
        {
            case PlayerController.AbilityEnum.NONE:
                m_player.m_ability = PlayerController.AbilityEnum.DASH;
                m_text_display.text = "Dash";
                break;
            case PlayerController.AbilityEnum.DASH:
                m_player.m_ability = PlayerController.AbilityEnum.SMASH;
                m_text_display.text = "Smash";
                break;
            case PlayerController.AbilityEnum.SMASH:
                m_player.m_ability = PlayerController.AbilityEnum.DASH_AND_SMASH;
                m_text_display.text = "Dash and Smash";
                break;
            case PlayerController.AbilityEnum.DASH_AND_SMASH:
                m_player.m_ability = PlayerController.AbilityEnum.NONE;
                m_text_display.text = "None";
                break;
        }
    }
}
