// Stand-in for the game's native Android bridge plug-in: the native rate dialog is printed as
// "[dialog] ..." with its buttons numbered as the native side answers them (by
// RateDialogButtonPress("N") to the RateManager object, sent by the host), and the share sheet is
// printed as "[share] <text> <image>".
using System;

public static class AndroidBridge
{
	public static void AddNotification(string title, string body, string cancel, string confirm, string later)
	{
		Console.WriteLine("[dialog] " + title + ": " + body + " [0] " + cancel + " [1] " + confirm + " [2] " + later);
	}

	public static void ShareTextAndImage(string text, string imagePath)
	{
		Console.WriteLine("[share] " + text + " " + imagePath);
	}
}
