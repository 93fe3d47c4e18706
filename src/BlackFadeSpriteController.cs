/*
 * Fades the sprite's alpha, and the start color alpha of any attached particle system, between
 * m_alpha_min and m_alpha_max. The fade direction is a static state shared by every instance, so
 * lightsOn and lightsOff switch all faders at once. Each instance then moves its own m_fade_time
 * toward 0 or FADE_DURATION in Update and eases the result into an alpha.
 */
using UnityEngine;
using System;

public class BlackFadeSpriteController : MonoBehaviour {
	private const float FADE_DURATION = 0.5f; // seconds
	private const float LIGHTS_OUT_ALPHA = 0.3f;
	private float m_fade_time;
	private SpriteRenderer m_sprite_renderer;
	/// <summary>
	/// Static, so one call to lightsOn or lightsOff redirects every fader in the scene.
	/// </summary>
	private static FadeState m_fade_state = FadeState.LIGHTS_ON;
	public float m_alpha_min;
	public float m_alpha_max = LIGHTS_OUT_ALPHA;

	void Start(){
		m_sprite_renderer = renderer as SpriteRenderer;
		if (m_sprite_renderer != null) {
			// m_fade_time is still 0 here, so the sprite starts at m_alpha_min.
			m_sprite_renderer.color = new Color (m_sprite_renderer.color.r, m_sprite_renderer.color.g, m_sprite_renderer.color.b, m_alpha_min + (m_alpha_max - m_alpha_min)*(m_fade_time/FADE_DURATION));
		}
	}

	void Update () {
		// Only update the amount of fade if it's out of bounds
		if ((m_fade_time != 0 && m_fade_state == FadeState.LIGHTS_ON) || (m_fade_time != FADE_DURATION && m_fade_state == FadeState.LIGHTS_OFF)) {
			// The enum values -1 and 1 act as the direction: LIGHTS_ON counts time down and
			// LIGHTS_OFF counts it up.
			m_fade_time += Time.deltaTime * (int)m_fade_state;
			// The clamp returns the bound itself when the value overshoots, so the exact equality
			// test above succeeds and updates stop.
			m_fade_time = Clamp (m_fade_time, 0, FADE_DURATION);
			
			// Easing equation to smooth out the fade.
			float t = m_fade_time / FADE_DURATION;
			// Quadratic ease in and out, with both halves meeting at 0.5 when t is 0.5. Example: t
			// 0.25 gives 0.125; t 0.75 becomes -0.25, giving 1 - 0.125 = 0.875.
			float fade_amount = t <= .5f ? t * t * 2 : (1 - (t -= 1) * t * 2);
			
			// Set the fading amount. The fade function will range from 0 - FADE_DURATION, but the fade amount will range from 0.0f to 1.0f.
			// Then we will just simply lerp the sprite's alpha channel based on the fade amount.
			if (m_sprite_renderer) {
				m_sprite_renderer.color = new Color (m_sprite_renderer.color.r, m_sprite_renderer.color.g, m_sprite_renderer.color.b, m_alpha_min + (m_alpha_max - m_alpha_min) * fade_amount);
			}
			
			// Do the same for the particle system
			if (particleSystem){
				particleSystem.startColor = new Color(particleSystem.startColor.r, particleSystem.startColor.g, particleSystem.startColor.b, m_alpha_min + (m_alpha_max - m_alpha_min) * fade_amount);
			}
		}
	}

	enum FadeState {
		LIGHTS_ON = -1,
		LIGHTS_OFF = 1
	};

	public static void lightsOn(){
		m_fade_state = FadeState.LIGHTS_ON;
	}

	public static void lightsOff(){
		m_fade_state = FadeState.LIGHTS_OFF;
	}

	/// <summary>
	/// Clamp the specified T val between T min and T max. The method basically always "works," as the classes that need to be clamped need to implement icomparable.; a constraint enforced in the method definition.
	/// </summary>
	/// <returns>float val clamped between float min and max.</returns>
	/// <param name="val">float value to clamp</param>
	/// <param name="min">minimum value</param>
	/// <param name="max">maximum value.</param>
	/// <typeparam name="T">Must implement IComparable.</typeparam>
	T Clamp<T>(T val, T min, T max) where T : IComparable<T> {
		// Example: Clamp(0.6, 0, 0.5) passes the first test and returns max, 0.5.
		if (val.CompareTo(min) < 0) {
			return min;
		}
		else if(val.CompareTo(max) > 0){
			return max;
		}
		else{
			return val;
		}
	}
}
