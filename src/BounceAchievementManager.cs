/*
 * Records which achievements the player has earned and reports each one to the platform's social
 * service at 100 percent progress. Awake loads the saved flags and the death counter through
 * Encryption so that earned achievements are not reported again. The report methods change only
 * the in-memory state, and saveData writes all of it back on game over and on application quit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using NordeVex.Encryption;

public class BounceAchievementManager : GameStateListener {
	// Tutorial complete
	public const string ACHIEVEMENT_TUTORIAL_ID = "YOUR_TUTORIAL_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_TUTORIAL_COMPLETE = "ACHIEVEMENT_TUTORIAL_COMPLETE";
	private bool m_tutorial_complete;

	// Died with zero points
	public const string ACHIEVEMENT_ZERO_SCORE_ID = "YOUR_ZERO_SCORE_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_ZERO_SCORE_COMPLETE = "ACHIEVEMENT_ZERO_SCORE";
	private bool m_zero_score_complete;

	// Reached a high score
	public const string ACHIEVEMENT_HIGH_SCORE_ID = "YOUR_HIGH_SCORE_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_HIGH_SCORE_COMPLETE = "ACHIEVEMENT_HIGH_SCORE";
	private bool m_high_score_complete;
	/// <summary>
	/// The score must be strictly greater: with 100, a score of 100 does not unlock the achievement
	/// and 101 does.
	/// </summary>
	public int m_high_score_requirement = 100;

	// Achieved a high combo
	public const string ACHIEVEMENT_HIGH_COMBO_ID = "YOUR_HIGH_COMBO_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_HIGH_COMBO_COMPLETE = "ACHIEVEMENT_HIGH_COMBO";
	private bool m_high_combo_complete;
	/// <summary>
	/// Strictly greater as well, so with 6 the first combo that counts is 7.
	/// </summary>
	public int m_high_combo_requirement = 6;

	// Spawned a hat
	public const string ACHIEVEMENT_HAT_ID = "YOUR_HAT_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_HAT_COMPLETE = "ACHIEVEMENT_HAT_COMPLETE";
	private bool m_hat_complete;

	// Died a high number of times
	public const string ACHIEVEMENT_HIGH_DEATHS_ID = "YOUR_HIGH_DEATHS_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_HIGH_DEATHS_COMPLETE = "ACHIEVEMENT_HIGH_DEATHS";
	private const string PREFS_ACHIEVEMENT_HIGH_DEATHS_VALUE = "ACHIEVEMENT_HIGH_DEATHS_VALUE";
	private bool m_high_deaths_complete;
	/// <summary>
	/// Compared with &gt;=, so with 50 the achievement unlocks on the 50th counted death.
	/// </summary>
	public int m_high_deaths_requirement = 50;
	/// <summary>
	/// Counts deaths across sessions and stops growing once the deaths achievement is complete.
	/// </summary>
	private ProtectedInt m_high_deaths_value = 0;

	// Set ball on fire
	public const string ACHIEVEMENT_BURNED_ID = "YOUR_BURNED_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_BURNED_COMPLETE = "ACHIEVEMENT_BURNED_COMPLETE";
	private bool m_burned_complete;

	// Go to the roof
	public const string ACHIEVEMENT_ROOF_ID = "YOUR_ROOF_ACHIEVEMENT_ID";
	private const string PREFS_ACHIEVEMENT_ROOF_COMPLETE = "ACHIEVEMENT_ROOF_COMPLETE";
	private bool m_roof_complete;

	Dictionary<string, IAchievement> m_achievements = new Dictionary<string, IAchievement>();

	public override void Awake()
	{
		// Lets the base class do its own Awake work before the saved state is loaded.
		base.Awake ();

		// Check if the achievements have been completed before
		m_tutorial_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_TUTORIAL_COMPLETE, false);
		m_zero_score_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_ZERO_SCORE_COMPLETE, false);
		m_high_score_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_HIGH_SCORE_COMPLETE, false);
		m_high_combo_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_HIGH_COMBO_COMPLETE, false);
		m_hat_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_HAT_COMPLETE, false);

		m_high_deaths_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_HIGH_DEATHS_COMPLETE, false);
		// The int from storage is assigned straight to the ProtectedInt field, so this relies on a
		// conversion from int.
		m_high_deaths_value = Encryption.ReadEncrypted<int>(PREFS_ACHIEVEMENT_HIGH_DEATHS_VALUE, 0);

		m_burned_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_BURNED_COMPLETE, false);
		m_roof_complete = Encryption.ReadEncrypted<bool>(PREFS_ACHIEVEMENT_ROOF_COMPLETE, false);
	}

	// Use this for initialization
	public void initialize () {
	}

	public void reportTutorialComplete() {
		if (!m_tutorial_complete) {
			// The flag is set only once the report succeeded, so a failed one is made again later.
			Social.ReportProgress(ACHIEVEMENT_TUTORIAL_ID, 100.0f, (bool success) => {
				m_tutorial_complete = m_tutorial_complete || success;
			});
		}
	}

	public void reportZeroScoreComplete() {
		if (!m_zero_score_complete) {
			Social.ReportProgress(ACHIEVEMENT_ZERO_SCORE_ID, 100.0f, (bool success) => {
				m_zero_score_complete = m_zero_score_complete || success;
			});
		}
	}

	public void reportHighScore(int score) {
		// Needs both a not-yet-earned flag and a score past the requirement, so low scores leave
		// the flag untouched.
		if (!m_high_score_complete && score > m_high_score_requirement) {
			Social.ReportProgress(ACHIEVEMENT_HIGH_SCORE_ID, 100.0f, (bool success) => {
				m_high_score_complete = m_high_score_complete || success;
			});
		}
	}

	public void reportHighCombo(int combo) {
		if (!m_high_combo_complete && combo > m_high_combo_requirement) {
			Social.ReportProgress(ACHIEVEMENT_HIGH_COMBO_ID, 100.0f, (bool success) => {
				m_high_combo_complete = m_high_combo_complete || success;
			});
		}
	}

	public void reportHatComplete() {
		if (!m_hat_complete) {
			Social.ReportProgress(ACHIEVEMENT_HAT_ID, 100.0f, (bool success) => {
				m_hat_complete = m_hat_complete || success;
			});
		}
	}

	public void incrementDeaths() {
		// After completion the counter is frozen at the value that met the requirement.
		if (!m_high_deaths_complete) {
			m_high_deaths_value++;
			// Example: stored value 49 and requirement 50; this call raises it to 50 and reports,
			// and the flag is set once a report succeeds.
			if (m_high_deaths_value >= m_high_deaths_requirement){
				Social.ReportProgress(ACHIEVEMENT_HIGH_DEATHS_ID, 100.0f, (bool success) => {
					m_high_deaths_complete = m_high_deaths_complete || success;
				});
			}
		}
	}

	public void reportBurnedComplete() {
		if (!m_burned_complete) {
			Social.ReportProgress(ACHIEVEMENT_BURNED_ID, 100.0f, (bool success) => {
				m_burned_complete = m_burned_complete || success;
			});
		}
	}

	public void reportRoofComplete() {
		if (!m_roof_complete) {
			Social.ReportProgress(ACHIEVEMENT_ROOF_ID, 100.0f, (bool success) => {
				m_roof_complete = m_roof_complete || success;
			});
		}
	}

	/// <summary>
	/// The flags are written as the text of bool.ToString, and the counter as the text of its int
	/// value.
	/// </summary>
	private void saveData() {
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_TUTORIAL_COMPLETE, m_tutorial_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_ZERO_SCORE_COMPLETE, m_zero_score_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_HIGH_SCORE_COMPLETE, m_high_score_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_HIGH_COMBO_COMPLETE, m_high_combo_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_HAT_COMPLETE, m_hat_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_HIGH_DEATHS_COMPLETE, m_high_deaths_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_HIGH_DEATHS_VALUE, m_high_deaths_value.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_BURNED_COMPLETE, m_burned_complete.ToString());
		Encryption.WriteEncrypted(PREFS_ACHIEVEMENT_ROOF_COMPLETE, m_roof_complete.ToString());
	}

	public override void OnGameOver(){
		base.OnGameOver ();
		// Persists after the base handling, so in-memory progress reaches storage at the end of
		// each game.
		saveData ();
	}

	/// <summary>
	/// Unity calls this on quit, which covers progress made since the last game over.
	/// </summary>
	public void OnApplicationQuit(){
		saveData ();
	}
}
