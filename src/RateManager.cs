/*
 * Decides when to ask the player to rate the game and shows the prompt through AndroidBridge. The
 * rate choice and the last prompt time are stored in PlayerPrefs. Button ids that come back
 * through RateDialogButtonPress update the choice, log an analytics event and can open the store
 * listing.
 */
using UnityEngine;
using System;

public class RateManager : MonoBehaviour
{
    
    #region Inspector Variables

	public RateInterval m_interval = RateInterval.DAILY;

	// Alert Contents
	public string m_title = "Rate Us!";
	public string m_body = "Thank you for playing! Please take the time to rate us in the store.";
	public string m_cancel = "Never";
	public string m_confirm = "Rate";
	public string m_later = "Later";

	// Platform Specific
	public string m_bundle_id;
	public string m_apple_id;

	#endregion Inspector Variables


	#region Private Variables

	/// <summary>
	/// Both values are in DateTime ticks. In CUSTOM mode the inspector value of m_rate_interval is
	/// kept.
	/// </summary>
	public long m_rate_interval;
	public long m_last_prompt;

	/// <summary>
	/// A value of 0 means no choice has been made yet; the other values are NEVER_RATE and
	/// PRESSED_RATE.
	/// </summary>
	int m_rate_value;
	private static readonly String RATE = "RateSelection";
	private static readonly String LAST_PROMPT = "LastRatePrompt";

	private static readonly long HOUR = 60L * 60L * TimeSpan.TicksPerSecond;
	private static readonly long DAY = 24L * HOUR;
	private static readonly long WEEK = 7L * DAY;

	public enum RateInterval
	{
		CUSTOM,
		HOURLY,
		DAILY,
		WEEKLY
	}

	private static readonly int NEVER_RATE = -1;
	private static readonly int PRESSED_RATE = 1;
	private static readonly int DISMISSED;

	#endregion Private Variables


    #region Mono Functions

    // Use this for initialization
    void Awake ()
	{
		// On the first run the default of 0 is saved.
		if (PlayerPrefs.HasKey(RATE))
		{
			m_rate_value = PlayerPrefs.GetInt(RATE);
		}
		else
		{
			PlayerPrefs.SetInt(RATE, m_rate_value);
		}

		loadLastRate();

		if (m_interval == RateInterval.CUSTOM)
		{
			return;
		}
		else if (m_interval == RateInterval.HOURLY)
		{
			m_rate_interval = HOUR;
		}
		else if (m_interval == RateInterval.DAILY)
		{
            m_rate_interval = DAY;
		}
		else if (m_interval == RateInterval.WEEKLY)
		{
            m_rate_interval = WEEK;
		}
	}

	#endregion Mono Functions


	#region Ratings Functions

	protected void loadLastRate()
	{
		// The first run stores the current time, so the first prompt waits one full interval.
		string last_prompt_string = PlayerPrefs.GetString(LAST_PROMPT, "" + DateTime.Now.Ticks);
		m_last_prompt = long.Parse(last_prompt_string);
		PlayerPrefs.SetString(LAST_PROMPT, "" + m_last_prompt);
	}

	public bool isRatePromptTime()
	{
		// After "Never", this can still return true, but showRatePopup only shows the prompt when
		// forced.
		return m_rate_value != PRESSED_RATE && DateTime.Now.Ticks - m_last_prompt > m_rate_interval;
	}

	private void recordPromptTime()
	{
		m_last_prompt = DateTime.Now.Ticks;
		PlayerPrefs.SetString(LAST_PROMPT, "" + m_last_prompt);
	}
	
	public void showRatePopup()
	{
		showRatePopup(false);
	}

	public void showRatePopup(bool forced)
	{
		if(!forced && m_rate_value == NEVER_RATE)
		{
			return;
		}

		AndroidBridge.AddNotification(m_title, m_body, m_cancel, m_confirm, m_later);
		// The time is recorded whenever the prompt is shown, forced or not.
		recordPromptTime();
	}

	public void RateDialogButtonPress(string id) {
		int button_id;
		// Input that is not a number is ignored. Id 1 means Rate, 2 means Later and 0 means Never;
		// Later changes nothing apart from the log entry.
		if (Int32.TryParse(id, out button_id))
		{
			if (button_id == 1)
			{
				m_rate_value = PRESSED_RATE;
				PlayerPrefs.SetInt(RATE, m_rate_value);
				GameManager.Instance.m_google_analytics.LogEvent("Metagame", "Rate Dialog Button Press", "Pressed \"Rate\"", 0L);
				showStoreListing();
			}
			else if (button_id == 2)
			{
				GameManager.Instance.m_google_analytics.LogEvent("Metagame", "Rate Dialog Button Press", "Pressed \"Later\"", 0L);
			}
			else if (button_id == 0)
			{
				m_rate_value = NEVER_RATE;
				PlayerPrefs.SetInt(RATE, m_rate_value);
				GameManager.Instance.m_google_analytics.LogEvent("Metagame", "Rate Dialog Button Press", "Pressed \"Never\"", 0L);
			}
		}
	}

	public void showStoreListing()
	{
		// Builds the store listing address from m_bundle_id.
		Application.OpenURL("market://details?id=" + m_bundle_id);
	}

    #endregion Ratings Functions
}
