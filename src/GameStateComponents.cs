/*
 * Switches groups of components on or off as game state events arrive. Awake applies the group for
 * m_start_state, and OnGameLoad, OnGameStart and OnGameOver apply the start, running and end
 * groups with their flags.
 */
using UnityEngine;

/// <summary>
/// Enables or disables sets of components whenever the game state changes.
/// </summary>
public class GameStateComponents : GameStateListener 
{
	public Component[] m_start_components;
	public bool m_start_enabled;
	public Component[] m_running_components;
	public bool m_running_enabled;
	public Component[] m_end_components;
	public bool m_end_enabled;
	
	public override void Awake()
	{
		base.Awake();
		
		setStartComponents();
	}

	private void setStartComponents()
	{
		// Only PREGAME, RUNNING and GAME_OVER pick a group; any other start state leaves every
		// component as it was.
		switch (m_start_state)
		{
		case GameStateListener.GameState.PREGAME:
			setComponentsActive(m_start_components,m_start_enabled);
			break;
		case GameStateListener.GameState.RUNNING:
			setComponentsActive(m_running_components,m_running_enabled);
			break;
		case GameStateListener.GameState.GAME_OVER:
			setComponentsActive(m_end_components,m_end_enabled);
			break;
		}
	}

	private void setComponentsActive(Component[] components, bool active)
	{
		foreach (Component c in components)
		{
			if (c == null)
				continue;

			// These shortcut properties look up the component's GameObject, so one entry also
			// toggles the renderer, emitter, 2D collider and animation sitting beside it on that
			// object.
			if (c.renderer)
				c.renderer.enabled = active;
			
			if (c.particleSystem)
				c.particleSystem.enableEmission = active;
			
			if (c.collider2D)
				c.collider2D.enabled  = active;
			
			if (c as Behaviour)
				(c as Behaviour).enabled = active;
			
			if (c.animation)
				c.animation.enabled = active;
		}
	}

	public override void OnGameLoad()
	{
		setComponentsActive(m_start_components,m_start_enabled);
	}
	
	public override void OnGameStart()
	{
		setComponentsActive(m_running_components,m_running_enabled);
	}
	
	public override void OnGameOver()
	{
		setComponentsActive(m_end_components,m_end_enabled);
	}
}
