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
		/// <summary>
		/// Play and PlayOneShot are empty here, so nothing sounds; in Unity they play the clip
		/// through this source.
		/// </summary>
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Animator : Behaviour
	{
		System.Collections.Generic.Dictionary<string, object> m_values = new System.Collections.Generic.Dictionary<string, object>();
		public void SetBool(string name, bool value) { m_values[name] = value; }
		public void SetInteger(string name, int value) { m_values[name] = value; }
		public void SetFloat(string name, float value) { m_values[name] = value; }
	}

	public class Animation : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public void Play() { }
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
