/*
 * On pause, tints the resume cost and locks or unlocks the resume button. It checks whether gems
 * alone, or gems plus one video reward, cover the respawn cost.
 */
using UnityEngine;

public class ResumeController : GameStateListener
{
	public MenuButton m_resume_button;
	public TextNumber m_cost_display;

	public Color m_okay_color;
	public Color m_video_color;
	public Color m_poor_color;

	private void Start() {
		m_cost_display.setValue (GameManager.Instance.m_respawn_cost);
	}

	public override void OnGamePause() {
		base.OnGamePause ();

		// The comparisons match GameManager.resumeGame: exactly the cost in gems is enough to pay.
		if (GameManager.Instance.getGemCount () >= GameManager.Instance.m_respawn_cost) {
			m_cost_display.setColor(m_okay_color);
			m_resume_button.setLocked(false);
		} else if(GameManager.Instance.getGemCount () + GameManager.Instance.m_video_value >= GameManager.Instance.m_respawn_cost) {
			m_cost_display.setColor(m_video_color);
			m_resume_button.setLocked(false);
		} else {
			m_cost_display.setColor(m_poor_color);
			m_resume_button.setLocked(true);
		}
	}
}
