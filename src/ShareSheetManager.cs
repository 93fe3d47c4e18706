/*
 * Hands the last score and a screenshot to the device's share sheet. The score is set by the
 * GameManager when a round starts or pauses; the screenshot is taken just before sharing.
 */
using UnityEngine;

public class ShareSheetManager : MonoBehaviour
{
	public static ShareSheetManager m_instance;

	const string SCREENSHOT_NAME = "screenshot.png";

	string m_value = "0";

	void Awake()
	{
		m_instance = this;
	}

	public void setValue(string value)
	{
		m_value = value;
	}

	public static void TakeScreenShot()
	{
		Application.CaptureScreenshot(SCREENSHOT_NAME);
	}

	public void showShareSheet()
	{
		AndroidBridge.ShareTextAndImage("I scored " + m_value + " in Bounce! Can you beat it?", System.IO.Path.Combine(Application.persistentDataPath, SCREENSHOT_NAME));
	}
}
