// Stand-in for Unity's uGUI (UnityEngine.UI and UnityEngine.Events) and CanvasGroup: controls
// keep their values; Toggle fires onValueChanged when isOn changes, as Unity does. Clicks are
// delivered by the host program.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's CanvasGroup also has blocksRaycasts and ignoreParentGroups, which are absent here.
	/// </summary>
	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.Events
{
	/// <summary>
	/// Unity's UnityEvent also has RemoveListener and RemoveAllListeners; here a listener, once
	/// added, stays.
	/// </summary>
	public class UnityEvent
	{
		List<Action> m_listeners = new List<Action>();
		public void AddListener(Action call) { m_listeners.Add(call); }
		public void Invoke() { foreach (Action a in m_listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		List<Action<T>> m_listeners = new List<Action<T>>();
		public void AddListener(Action<T> call) { m_listeners.Add(call); }
		public void Invoke(T value) { foreach (Action<T> a in m_listeners.ToArray()) a(value); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_is_on;
		public bool isOn
		{
			get { return m_is_on; }
			set
			{
				if (m_is_on == value) return;
				m_is_on = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
