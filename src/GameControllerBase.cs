/*
 * Broadcasts game state changes: a subclass calls one of the protected methods, which records the
 * matching GameStateListener.GameState in m_game_state and then raises the matching event
 * synchronously. GameStateListener subscribes its virtual handlers to these events in Awake, so
 * every listener that points at this controller reacts before the method returns. Because the
 * state is stored before the event fires, subclass code reached from a handler already sees the
 * new value.
 */
using UnityEngine;

public class GameControllerBase : MonoBehaviour 
{
	public delegate void PreGameScreenEvent();
	public delegate void TitleScreenEvent();
	public delegate void PlayingGameScreenEvent();
	public delegate void PauseGameScreenEvent();
	public delegate void ResumeGameScreenEvent();
	public delegate void PostGameScreenEvent();
	public delegate void InGameShopScreenEvent();
	public delegate void GemShopEvent();
	public delegate void SettingsEvent();

	public event PreGameScreenEvent m_pregame_event;
	public event TitleScreenEvent m_title_screen_event;
	public event PlayingGameScreenEvent m_playing_event;
	public event PauseGameScreenEvent m_pause_event;
	public event ResumeGameScreenEvent m_resume_event;
	public event PostGameScreenEvent m_postgame_event;
	public event InGameShopScreenEvent m_ingameshop_event;
	public event SettingsEvent m_settings_event;
	protected GameStateListener.GameState m_game_state;

	protected void preGameEvent()
	{
		m_game_state = GameStateListener.GameState.PREGAME;
		// The null check is needed because an event with no subscribers is null, and invoking it
		// would throw; the same guard repeats in every method below.
		if (m_pregame_event != null)
			m_pregame_event();
	}

	protected void titleScreenEvent()
	{
		m_game_state = GameStateListener.GameState.TITLESCREEN;
		if (m_title_screen_event != null)
			m_title_screen_event();
	}

	protected void playingEvent()
	{
		m_game_state = GameStateListener.GameState.RUNNING;
		if (m_playing_event != null)
			m_playing_event();
	}

	protected void pausedEvent()
	{
		m_game_state = GameStateListener.GameState.PAUSED;
		if (m_pause_event != null)
			m_pause_event();
	}

	protected void resumedEvent()
	{
		m_game_state = GameStateListener.GameState.RESUMED;
		if (m_resume_event != null)
			m_resume_event();
	}
	
	protected void postgameEvent()
	{
		m_game_state = GameStateListener.GameState.GAME_OVER;
		if (m_postgame_event != null)
			m_postgame_event();
	}

	protected void ingameshopEvent()
	{
		m_game_state = GameStateListener.GameState.INGAMESHOP;
		if (m_ingameshop_event != null)
			m_ingameshop_event();
	}

	protected void settingsEvent()
	{
		m_game_state = GameStateListener.GameState.SETTINGS;
		if (m_settings_event != null)
			m_settings_event();
	}
}
