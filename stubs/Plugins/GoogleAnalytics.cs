// Stand-in for the Google Analytics V3 Unity plug-in (GoogleAnalyticsV3 behaviour, EventHitBuilder):
// session start/stop, screens and events are printed as "[analytics] ...", nothing is sent.
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession()
	{
		Console.WriteLine("[analytics] session started");
	}

	public void StopSession()
	{
		Console.WriteLine("[analytics] session stopped");
	}

	public void LogScreen(string title)
	{
		Console.WriteLine("[analytics] screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine("[analytics] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	/// <summary>
	/// Formats the builder's fields into one printed line, where the plug-in would send them as an
	/// event hit. A value with no label leaves an empty label field.
	/// </summary>
	public void LogEvent(EventHitBuilder builder)
	{
		string line = "[analytics] event " + builder.category + " / " + builder.action;
		if (builder.label != null || builder.value != null) {
			line += " / " + builder.label;
		}
		if (builder.value != null) {
			line += " / " + builder.value;
		}
		Console.WriteLine(line);
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal string label;
	internal long? value;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		label = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		value = eventValue;
		return this;
	}
}
