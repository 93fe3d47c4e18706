// Stand-in for the native side of the ad plug-ins delivering their callbacks on a later frame (as
// their manager objects do on a device): callbacks posted here run at the next Update of a hidden
// object kept across level loads. Used only where src/ subscribes after the call that starts the work.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbackQueue : MonoBehaviour
{
	static PluginCallbackQueue s_instance;
	static readonly List<Action> s_pending = new List<Action>();

	public static void Post(Action callback)
	{
		s_pending.Add(callback);
		if (s_instance == null) {
			GameObject holder = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(holder);
			s_instance = holder.AddComponent<PluginCallbackQueue>();
		}
	}

	void Update()
	{
		if (s_pending.Count == 0) {
			return;
		}
		Action[] due = s_pending.ToArray();
		s_pending.Clear();
		foreach (Action callback in due) {
			callback();
		}
	}

	void OnDestroy()
	{
		if (s_instance == this) {
			s_instance = null;
		}
	}
}
