// Stand-in for the Unity engine's audio, animation, particle and text-mesh components: they keep
// the values set on them; nothing is heard or drawn.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Animator : Behaviour
	{
		System.Collections.Generic.Dictionary<string, object> m_values = new System.Collections.Generic.Dictionary<string, object>();
		public void SetBool(string name, bool value) { m_values[name] = value; }
		public void SetInteger(string name, int value) { m_values[name] = value; }
		public void SetFloat(string name, float value) { m_values[name] = value; }
		public void SetTrigger(string name) { m_values[name] = true; }
		public bool GetBool(string name) { object v; return m_values.TryGetValue(name, out v) && v is bool && (bool)v; }
	}

	public class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
