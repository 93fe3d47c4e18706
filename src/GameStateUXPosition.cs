/*
 * Slides this UI object between screen positions chosen by game state. Awake converts every
 * StatePositions entry and m_default_position from viewport units to screen pixels once. Start
 * snaps to the position for m_start_state, state events replace m_destination, and Update eases
 * the RectTransform there with SmoothDamp.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Changes the screen position based on the game state.
/// </summary>
public class GameStateUXPosition : GameStateListener 
{
	[System.Serializable]
	public struct UXPositionPair
	{
		public GameState state;
		public Vector2 position;
	}
	
	public Vector2 m_default_position = Vector2.zero;
	public float m_smooth_time;
	
	public UXPositionPair[] StatePositions = null;
	
	public Dictionary<GameState, Vector3> m_state_positions = new Dictionary<GameState, Vector3>();
	private Vector3 m_destination = Vector3.zero;
	private Vector3 m_velocity = Vector3.zero;
	
	public override void Awake()
	{
		base.Awake();
		
		// Converts NORMALIZED positions of all possible state positions
		// to their Screen-space counterparts only once when the script
		// is awake-d.
		foreach(var pair in StatePositions)
		{
			// Add throws if two entries share a state. The conversion uses the screen size at
			// Awake, so on a 1920 by 1080 screen, 0.5, 0.5 becomes 960, 540 and stays that way.
			m_state_positions.Add(pair.state, Camera.main.ViewportToScreenPoint(pair.position));
		}
		
		// The result is written back into the same field, so from here on it holds pixels, not
		// viewport units.
		m_default_position = Camera.main.ViewportToScreenPoint(m_default_position);
	}
	
	private void Start()
	{
		moveToStart();
	}
	
	private void Update()
	{
		setPosition(Vector3.SmoothDamp(GetComponent<RectTransform>().position, m_destination, ref m_velocity, m_smooth_time));
	}
	
	private void moveToStart()
	{
		Vector3 pos = getStatePosition(m_start_state);
		
		transform.position = pos;
		
		m_destination = pos;
	}
	
	private void setPosition(Vector3 pos)
	{
		transform.position = pos;
	}
	
	private Vector3 getStatePosition(GameState state)
	{
		if (m_state_positions.ContainsKey(state))
		{
			return m_state_positions[state];
		}
		// if the state doesn't exist use the default position.
		return m_default_position;
	}
	
	public override void OnGameLoad()
	{
		m_destination = getStatePosition(GameState.PREGAME);
	}
	
	public override void OnGameTitleScreen()
	{
		m_destination = getStatePosition(GameState.TITLESCREEN);
	}
	
	public override void OnGameStart()
	{
		m_destination = getStatePosition(GameState.RUNNING);
	}
	
	public override void OnGamePause()
	{
		m_destination = getStatePosition(GameState.PAUSED);
	}
	
	public override void OnGameResume()
	{
		m_destination = getStatePosition(GameState.RESUMED);
	}
	
	public override void OnGameOver()
	{
		m_destination = getStatePosition(GameState.GAME_OVER);
	}

	public override void OnInGameShop()
	{
		m_destination = getStatePosition(GameState.INGAMESHOP);
	}

	public override void OnSettings()
	{
		m_destination = getStatePosition(GameState.SETTINGS);
	}
}
