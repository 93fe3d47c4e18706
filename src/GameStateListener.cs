using UnityEngine;

/// <summary>
/// Base class for game state listeners. This class subscribes to the game 
/// state controller events to know when the game state changes. 
/// 
/// This base class has virtual empty for all the callbacks that get called 
/// when the game state changes. Extend this class and override the ones that 
/// apply to your script.
/// </summary>
public class GameStateListener : MonoBehaviour 
{
	public enum GameState
	{
		PREGAME,
		TITLESCREEN,
		RUNNING,
		PAUSED,
		RESUMED,
		GAME_OVER,
        INGAMESHOP,
        SETTINGS
		
	}
	
	public GameControllerBase m_manager;
	public GameState m_start_state;
	
	public virtual void Awake()
	{
		if (m_manager == null)
		{
			Debug.LogError("Manager not set on '" + gameObject.name + "'");
			return;
		}
		
		m_manager.m_pregame_event += OnGameLoad;
		m_manager.m_title_screen_event += OnGameTitleScreen;
		m_manager.m_playing_event += OnGameStart;
		m_manager.m_pause_event += OnGamePause;
		m_manager.m_resume_event += OnGameResume;
		m_manager.m_postgame_event += OnGameOver;
		m_manager.m_ingameshop_event += OnInGameShop;
        m_manager.m_settings_event += OnSettings;

	}
	
	public virtual void OnGameLoad() 
	{}

	public virtual void OnGameTitleScreen()
	{}
	
	public virtual void OnGameStart() 
	{}
	
	public virtual void OnGamePause() 
	{}
	
	public virtual void OnGameResume() 
	{}
	
	public virtual void OnGameOver() 
	{}

	public virtual void OnInGameShop()
	{}

	public virtual void OnSettings()
	{}
}
