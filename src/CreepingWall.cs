using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreepingWall : GameStateListener
{
	public SpriteRenderer m_base_renderer;
	public Vector3 m_base_line = new Vector3(0, 0.25f, 10.0f);
	public GameObject m_wall_prefab;
	public AudioSource m_danger_music_source;
	public float m_danger_min_volume;
	public float m_danger_max_volume = 1;
	public float m_danger_time_range = 10;
	public float m_danger_volume_speed = 0.01f;

	private Vector3 m_screen_size;
	private Vector3 m_start_position;

	//for resetting 
	private Vector3 m_resetting_start;
	private Vector3 m_resetting_target;

	public float m_velocity_min = 0.3f;
	public float m_velocity_max = 1.0f;
	public float m_velocity_lerp_time = 20.0f;
	public float m_off_camera_multiplier = 2.0f;

	public bool Halted
	{
		get { return !m_running; }
		set { m_running = !value; m_locked = value; }
	}

	private bool m_running = false;
	private bool m_locked = false;
	private bool m_resetting = false;
	private bool m_mouse_down = false;

	private float m_time = 0.0f;
	private float m_reset_time = 0.0f;
	private float m_danger_target_volume = 0.0f;
	private float m_danger_volume = 0.0f;

	public override void Awake ()
	{
		base.Awake ();

		m_screen_size = (Camera.main.ViewportToWorldPoint (Vector3.one)
		                 - Camera.main.ViewportToWorldPoint (Vector3.zero));
		m_start_position = new Vector3 (Camera.main.ViewportToWorldPoint(m_base_line).x, Camera.main.ViewportToWorldPoint(m_base_line).y, m_base_line.z);
		transform.position = m_start_position;
		Vector3 position = m_start_position;

		while (position.y < m_screen_size.y) {
			GameObject wallObject = (GameObject)Instantiate (m_wall_prefab, position, Quaternion.identity);
			wallObject.transform.parent = gameObject.transform;
			position += Vector3.up * m_wall_prefab.renderer.bounds.size.y;
		}

		m_danger_target_volume = 0;
		m_danger_volume = 0;
	}

	public override void OnGameLoad ()
	{
		base.OnGameLoad ();

		transform.position = m_start_position;
		m_running = false;
		m_locked = true;
		m_resetting = false;
		m_time = 0;
	}

	public override void OnGameStart ()
	{
		base.OnGameStart ();
		
		m_resetting = false;
		m_locked = false;
		m_running = false;
		m_mouse_down = true;
	}

	public override void OnGamePause ()
	{
		base.OnGamePause ();

		m_running = false;
		m_locked = true;
	}

	//Hack: we need to know when the first touch sensor has started moving due to the "You're off Camera glitch"
	//this assumes that the start position for the wall will correctly handle the reset time
	IEnumerator delayWallResume(float delay)
	{
		yield return new WaitForSeconds (delay);
		m_resetting = false;
		m_locked = false;
	}

	public override void OnGameResume ()
	{
		base.OnGameResume ();

		m_resetting = true;
		m_reset_time = 0;
		m_resetting_start = transform.position;
		m_resetting_target = new Vector3 (Camera.main.ViewportToWorldPoint(m_base_line).x, m_start_position.y, m_start_position.z);
		
		//if we're within the camera target early, then snap to it before resuming
		if (m_resetting_start.x < m_resetting_target.x) {
			m_resetting_target = m_resetting_start;
			StartCoroutine(delayWallResume(1.0f));
		} else {
			StartCoroutine(delayWallResume(2.0f));
		}

		m_mouse_down = true;
	}

	public override void OnGameOver ()
	{
		base.OnGameOver ();
		StopAllCoroutines ();
		transform.position = m_start_position;
		m_running = false;
		m_locked = true;
		m_resetting = false;
		m_time = 0;
		m_danger_target_volume = 0;
	}

	public void Update ()
	{

		if (Input.GetMouseButton (0)) {
			if (!m_locked && !m_running && !m_mouse_down) {
				m_running = true;
			}

			m_mouse_down = true;
		} else if (!m_locked) {
			m_mouse_down = false;
		}

		if (m_running) {

			float current_velocity = m_velocity_max;

			if (m_time < m_velocity_lerp_time) {
				current_velocity = (m_velocity_min) + (m_velocity_max - m_velocity_min) * (m_time / m_velocity_lerp_time);
				m_time += Time.deltaTime;
			}

			if (Camera.main.ViewportToWorldPoint(Vector3.zero).x > transform.position.x + current_velocity * Time.deltaTime * 2) {
				transform.position += Vector3.right * (current_velocity * m_off_camera_multiplier) * Time.deltaTime;
			} else {
				transform.position += Vector3.right * current_velocity * Time.deltaTime;
			}

			//smoothly decrease the volume of the danger music based upon the distance from the wall.
			m_danger_target_volume = m_danger_min_volume + (Mathf.Clamp01 (((transform.position.x - Camera.main.ViewportToWorldPoint (Vector3.zero).x) / (m_danger_time_range * m_velocity_max)) + 1)) * (m_danger_max_volume - m_danger_min_volume);
		} else if (m_resetting) {
			m_reset_time += Time.deltaTime;

			//due to the "Missed Screen bug" we're recalculation the target. This way it will adapt to the camera if it isn't correctly 
			//positioned.
			m_resetting_target = new Vector3 (Camera.main.ViewportToWorldPoint(m_base_line).x, m_start_position.y, m_start_position.z);
			
			//if we're within the camera target early, then snap to it before resuming
			if (m_resetting_start.x < m_resetting_target.x) {
				m_resetting_target = m_resetting_start;
			}
			
			transform.position = Vector3.Lerp (m_resetting_start, m_resetting_target, m_reset_time / 1.0f);
		}

		//smoothly adjust the volume for the danger music.
		if (m_danger_volume < m_danger_target_volume) {
			if (m_danger_target_volume - m_danger_volume < m_danger_volume_speed) {
				m_danger_volume = m_danger_target_volume;
			} else {
				m_danger_volume += m_danger_volume_speed;
			}
		} else {
			if (m_danger_volume - m_danger_target_volume < m_danger_volume_speed) {
				m_danger_volume = m_danger_target_volume;
			} else {
				m_danger_volume -= m_danger_volume_speed;
			}
		}

		m_danger_music_source.volume = m_running ? m_danger_volume : 0;
	}
}
