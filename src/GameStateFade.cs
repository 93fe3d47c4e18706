/*
 * Animates the alpha of sprite renderers, GUIText and TextMesh on this object and its direct
 * children toward a target value for each state. Awake snaps to the value for m_start_state, or 0
 * for states it doesn't list. Each state event calls setNewTarget, which moves the old target into
 * m_prev_fade and sets m_time, and Update then lerps between them over m_fade_time.
 */
using UnityEngine;

/// <summary>
/// Fades the alpha of a game object and its children whenever the game 
/// state changes.
/// </summary>
public class GameStateFade : GameStateListener 
{
	public float m_start_fade = 1f;
	public float m_running_fade;
	public float m_end_fade = 1f;
	public float m_fade_time;
	public float m_target_fade = 1f;
	public float m_prev_fade = 1f;
	private float m_time;
	
	public override void Awake()
	{
		base.Awake();
		
		fadeToStart();
	}

	public void fadeToStart()
	{
		float fade = 0f;
		switch (m_start_state)
		{
		case GameStateListener.GameState.PREGAME:
			fade = m_start_fade;
			break;
		case GameStateListener.GameState.RUNNING:
			fade = m_running_fade;
			break;
		case GameStateListener.GameState.GAME_OVER:
			fade = m_end_fade;
			break;
		}

		m_target_fade = fade;
		m_prev_fade = fade;
		setColor(fade);
	}
	
	void Update()
	{
		// Work stops once the two ends match or the elapsed time passes m_fade_time; Mathf.Lerp
		// clamps the ratio, so the final frame lands exactly on the target.
		if (m_target_fade == m_prev_fade || m_time > m_fade_time)
			return;

		m_time += Time.deltaTime;

		float fade = Mathf.Lerp(m_prev_fade,m_target_fade,m_time/m_fade_time);
		setColor(fade);
	}

	private void setColor(float fade)
	{
		// iterate through and fade all renderers
		setColor(transform, fade);
		// Enumerating a Transform visits only its immediate children, so grandchildren keep their
		// alpha.
		foreach (Transform t in transform)
		{
			setColor(t, fade);
		}
	}
	
	private void setColor(Transform t, float fade)
	{
		changeColor(t.renderer, fade);
		changeColor(t.guiText, fade);
		changeColor(t.GetComponent<TextMesh>(), fade);
	}
	
	private void changeColor(Renderer rend, float fade)
	{
		if (rend == null)
			return;
		
		// Only SpriteRenderer is handled: the cast yields null for any other renderer, and the
		// next overload ignores null.
		changeColor(rend as SpriteRenderer, fade);
	}
	
	private void changeColor(SpriteRenderer rend, float fade)
	{
		if (rend == null)
			return;
		
		rend.color = changeColor(rend.color, fade);
	}

	private void changeColor(GUIText text, float fade)
	{
		if (text == null)
			return;
		
		text.color = changeColor(text.color, fade);
	}
	
	private void changeColor(TextMesh text, float fade)
	{
		if (text == null)
			return;
		
		text.color = changeColor(text.color, fade);
	}
	
	private Color changeColor(Color c, float fade)
	{
		c.a = fade;
		return c;
	}

	private void setNewTarget(float target)
	{
		m_prev_fade = m_target_fade;
		m_target_fade = target;
		recalculateFadeTime();
	}

	private void recalculateFadeTime()
	{
		// Starts part way into the fade by the ratio of the smaller end to the larger: going from
		// 0.5 to 1 gives 0.5, so m_time starts at half of m_fade_time, while going from 1 to 0
		// gives 0, a full-length fade.
		float fadeDiff = m_target_fade >= m_prev_fade ? (m_prev_fade/m_target_fade) : (m_target_fade/m_prev_fade);
		m_time = m_fade_time * fadeDiff;
	}
	
	public override void OnGameLoad()
	{
		setNewTarget(m_start_fade);
	}
	
	public override void OnGameStart()
	{
		setNewTarget(m_running_fade);
	}
	
	public override void OnGameOver()
	{
		setNewTarget(m_end_fade);
	}
}
