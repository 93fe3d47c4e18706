/*
 * Shakes the camera while a countdown runs, using random local offsets within plus or minus the
 * intensity and an oscillating roll. When the countdown reaches zero, it resets rotation and
 * position once. Overlapping shake calls keep the larger time and intensity.
 */
using UnityEngine;

public class ShakeyCam : MonoBehaviour {

	private float m_shake_time = 0f;
	private bool m_shaking = false;
	private static ShakeyCam m_instance = null;

	private float m_shake_intensity = 0.15f;

	public static ShakeyCam Instance {
		get {
			return m_instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Instance stays null until this Start runs.
		m_instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_shake_time > 0) {
			m_shake_time -= Time.deltaTime;

			transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.AngleAxis(m_shake_time % (m_shake_intensity / 5f) * 50 / m_shake_intensity - 5, Vector3.forward), m_shake_time % 0.30f);
			transform.localPosition = new Vector3 (Random.value * 2 * m_shake_intensity - m_shake_intensity, Random.value * 2 * m_shake_intensity - m_shake_intensity, transform.localPosition.z);
		
		} else if (m_shaking) {
			m_shaking = false;
			transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
			transform.localPosition = Vector2.zero;
		}
	}

	public void shake(float time, float intensity) {
		if (time > m_shake_time) {
			m_shake_time = time;
		}

		// A new shake takes its own intensity; one that overlaps a running shake only raises it.
		if (intensity > m_shake_intensity || !m_shaking) {
			m_shake_intensity = intensity;
		}

		m_shaking = true;
	}
}
