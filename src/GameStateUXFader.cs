/*
 * Fades this object's CanvasGroup in on the game states listed in AppearOnStates and out on every
 * other state. State events only set m_ux_fading_state through updateFadeState; Update moves
 * m_ux_fading_position toward 1 or 0 and copies it to the group's alpha. While the gem shop is on
 * screen, the group fades out and stops being interactable whatever the state. Once the shop
 * closes it fades back in if its state is visible.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fades a canvas group in or out based on the game state.
/// </summary>
public class GameStateUXFader : GameStateListener
{
	const float FADE_DURATION_TIME = 0.25f;

	/// <summary>
	/// Alpha runs from 0 to 1, and a full fade takes FADE_DURATION_TIME: at 0.05 seconds per frame
	/// it moves 0.2 each frame and finishes in five frames.
	/// </summary>
	float m_ux_fading_position = 0.0f;

	CanvasGroup m_canvas_group_reference = null;

	public GameState[] AppearOnStates = null;
	private enum FadeState
	{
		PRESENTING,
		FADING_OUT,
		FADING_IN,
		HIDDEN
	}

	FadeState m_ux_fading_state = FadeState.HIDDEN;

	List<GameState> m_fade_state_information = new List<GameState>();

	public override void Awake()
	{
		base.Awake();

		foreach(var state in AppearOnStates)
		{
			m_fade_state_information.Add(state);
		}

		m_canvas_group_reference = this.GetComponent<CanvasGroup>();
	}

	public void Update()
	{
		if(GemShopController.Instance.IsOnscreen == true)
		{
			// NOTE: Shop displaying - hide the UXFader.
			m_ux_fading_position -= Time.deltaTime / FADE_DURATION_TIME;
			if (m_ux_fading_position < 0.0f)
			{
				m_ux_fading_position = 0.0f;
			}
			m_canvas_group_reference.interactable = false;
		}
		else
		{
			switch (m_ux_fading_state)
			{
			case FadeState.HIDDEN:
				// Starting HIDDEN, the first Update with no visible state disables the object,
				// which stops Update. updateFadeState turns the object back on, since the handlers
				// stay subscribed while it is inactive.
				gameObject.SetActive(false);
				m_ux_fading_position = 0.0f;
				break;
			case FadeState.PRESENTING:
			case FadeState.FADING_IN:
				m_canvas_group_reference.interactable = true;
				m_ux_fading_position += Time.deltaTime / FADE_DURATION_TIME;
				if (m_ux_fading_position > 1.0f)
				{
					m_ux_fading_position = 1.0f;
					// PRESENTING is reached only when the alpha clamps at 1.
					m_ux_fading_state = FadeState.PRESENTING;
				}
				break;
			case FadeState.FADING_OUT:
				m_ux_fading_position -= Time.deltaTime / FADE_DURATION_TIME;
				if (m_ux_fading_position < 0.0f)
				{
					m_ux_fading_position = 0.0f;
					m_ux_fading_state = FadeState.HIDDEN;
				}
				break;
			}
		}

		m_canvas_group_reference.alpha = m_ux_fading_position;
	}

	private void updateFadeState(GameState state)
	{
		bool visible_state = m_fade_state_information.Contains(state);
		if (visible_state == true)
		{
			// A visible state reverses a fade-out from its current alpha rather than restarting at
			// 0.
			if (m_ux_fading_state != FadeState.PRESENTING)
			{
				if(m_ux_fading_state == FadeState.HIDDEN)
				{
					gameObject.SetActive(true);
				}
				m_ux_fading_state = FadeState.FADING_IN;
			}
			m_canvas_group_reference.interactable = true;
		}
		else if(m_ux_fading_state != FadeState.HIDDEN)
		{
			m_ux_fading_state = FadeState.FADING_OUT;
			// NOTE: When fading OUT the canvas stops being interactable.
			m_canvas_group_reference.interactable = false;
		}
	}

	public override void OnGameLoad()
	{
		updateFadeState(GameState.PREGAME);
	}

	public override void OnGameTitleScreen()
	{
		updateFadeState(GameState.TITLESCREEN);
	}

	public override void OnGameStart()
	{
		updateFadeState(GameState.RUNNING);
	}

	public override void OnGamePause ()
	{
		updateFadeState(GameState.PAUSED);
	}

	public override void OnGameResume ()
	{
		updateFadeState(GameState.RESUMED);
	}

	public override void OnGameOver ()
	{
		updateFadeState(GameState.GAME_OVER);
	}

	public override void OnInGameShop()
	{
		updateFadeState(GameState.INGAMESHOP);
	}

	public override void OnSettings()
	{
		updateFadeState(GameState.SETTINGS);
	}
}
