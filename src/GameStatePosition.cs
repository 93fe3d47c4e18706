/*
 * Moves this object toward a position chosen by game state. Awake falls back to the main camera,
 * then places the object at the position for m_start_state. After that, state events only replace
 * m_destination, and Update eases the transform there with Vector3.SmoothDamp. Destinations are
 * kept unconverted and pass through convertPosition every frame, so viewport or screen targets
 * follow the camera as it moves.
 */
using UnityEngine;

/// <summary>
/// Changes the local position based on the game state.
/// </summary>
public class GameStatePosition : GameStateListener 
{
	public Camera m_camera;

	public enum PositionSpace
	{
		VIEWPORT,
		SCREEN,
		WORLD,
	}

	public PositionSpace m_position_space;
	public float m_smooth_time;

	public Space m_space = Space.Self;
	public Vector3 m_start_pos = Vector3.zero;
	public Vector3 m_running_pos = Vector3.zero;
	public Vector3 m_paused_pos = Vector3.zero;
	public Vector3 m_resumed_pos = Vector3.zero;
	public Vector3 m_end_pos = Vector3.zero;
	public Vector3 m_ingameshop_pos = Vector3.zero;
	private Vector3 m_destination = Vector3.zero;
	private Vector3 m_velocity = Vector3.zero;

	public override void Awake()
	{
		base.Awake();

		if (m_camera == null)
		{
			m_camera = Camera.main;
		}

		moveToStart();
	}

	public void moveToStart()
	{
		Vector3 pos = Vector3.zero;
		// TITLESCREEN and SETTINGS have no field, so those start states place the object at the
		// converted Vector3.zero.
		if (m_start_state == GameState.PREGAME)
		{
			pos = m_start_pos;
		}
		else if (m_start_state == GameState.RUNNING)
		{
			pos = m_running_pos;
		}
		else if (m_start_state == GameState.PAUSED)
		{
			pos = m_paused_pos;
		}
		else if (m_start_state == GameState.RESUMED)
		{
			pos = m_resumed_pos;
		}
		else if (m_start_state == GameState.GAME_OVER)
		{
			pos = m_end_pos;
		}
		else if (m_start_state == GameState.INGAMESHOP)
		{
			pos = m_ingameshop_pos;
		}

		setPosition(convertPosition(pos),m_space);
		
		m_destination = pos;
	}

	public void setPosition(Vector3 pos, Space space)
	{
		if (space == Space.Self)
		{
			transform.localPosition = pos;			
		}
		else if (space == Space.World)
		{
			transform.position = pos;
		}
	}
	
	public Vector3 convertPosition(Vector3 pos)
	{
		switch (m_position_space)
		{
		case PositionSpace.VIEWPORT:
			// For viewport and screen conversion the z component is the distance in front of the
			// camera, so a z of 0 lands on the camera's own plane.
			return m_camera.ViewportToWorldPoint(pos);
		case PositionSpace.SCREEN:
			return m_camera.ScreenToWorldPoint(pos);
		case PositionSpace.WORLD:
			return pos;
		}

		Debug.LogError("GameStateListener could not match position_space for conversion");
		return Vector3.zero;
	}

	void Update()
	{
		// m_velocity carries SmoothDamp's state from frame to frame; m_smooth_time is roughly how
		// long reaching the target takes.
		setPosition(Vector3.SmoothDamp(m_space == Space.Self ? transform.localPosition : transform.position,convertPosition(m_destination),ref m_velocity,m_smooth_time),m_space);
	}
	
	public override void OnGameLoad()
	{
		m_destination = m_start_pos;
	}
	
	public override void OnGameStart()
	{
		m_destination = m_running_pos;
	}
	
	public override void OnGamePause()
	{
		m_destination = m_paused_pos;
	}

	public override void OnGameResume()
	{
		m_destination = m_resumed_pos;
	}
	
	public override void OnGameOver()
	{
		m_destination = m_end_pos;
	}

	public override void OnInGameShop()
	{
		m_destination = m_ingameshop_pos;
	}
}
