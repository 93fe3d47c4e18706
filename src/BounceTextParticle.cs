/*
 * Shows a floating text pop-up whose timing comes from BounceParticle. Each frame it drifts
 * upward, scales in over m_scale_time and fades its alpha out over the last m_fade_time seconds of
 * m_life_time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BounceTextParticle : BounceParticle {

	public float m_scale_time = 0.1f;
	public float m_fade_time = 0.5f;

	public Text m_text_object;
	public Text m_combo_text;

	private float m_living_time;

	public string text {
		get { return m_text_object.text; }
		set { m_text_object.text = value; }
	}

	public override void setup()
	{
		base.setup();
		// The age is reset and the colour made opaque again because pooled objects are reused.
		m_living_time = 0;
		m_text_object.color = Color.white;
	}

	public void Update()
	{
		// The text rises at 0.55 world units per second.
		transform.position += Vector3.up * 0.55f * Time.deltaTime;

		m_living_time += Time.deltaTime;
		if (m_living_time <= m_scale_time)
		{
			// With m_scale_time 0.1, at age 0.05 the scale is halfway from zero to one, so 0.5.
			transform.localScale = Vector3.Lerp(Vector2.zero, Vector3.one, m_living_time / m_scale_time);
		}
		else
		{
			transform.localScale = Vector3.one;
		}

		// With m_life_time 1 and m_fade_time 0.5, the fade starts at age 0.5; at age 0.75 alpha is
		// 0.25/0.5 = 0.5. Mathf.Lerp clamps, so alpha stays at 0 after the lifetime ends.
		if (m_living_time > m_life_time - m_fade_time)
		{
			m_text_object.color = new Color(m_text_object.color.r, m_text_object.color.g, m_text_object.color.b, Mathf.Lerp(0, 1, (m_life_time - m_living_time) / m_fade_time));
		}
	}
}
