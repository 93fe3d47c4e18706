/*
 * Moves the camera sideways after the player's touchdown position while a game runs, easing with
 * SmoothDamp. Each frame's movement is passed to registered parallax listeners. Game start turns
 * following on; game over turns it off and snaps back to the starting position; reset also snaps
 * back and tells listeners to reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : GameStateListener {
	public PlayerController m_player;
	private float offset;
	public float m_damp_time = 0.25f;
	private LinkedList<IParallaxCameraListener> m_listeners = new LinkedList<IParallaxCameraListener>();
	private Vector3 m_velocity = Vector3.zero;
	private Vector3 m_start_position = Vector3.zero;
	private bool m_running = false;

	// Use this for initialization
	void Start () {
		m_start_position = transform.position;

		// The negated world x of viewport x 0.17, added to the player's x to place the camera
		// target.
		offset = -Camera.main.ViewportToWorldPoint(new Vector2(0.17f,0)).x;

		m_running = false;
	}

	public void addListener(IParallaxCameraListener listener) {
		// AddFirst means listeners are notified in reverse order of registration.
		m_listeners.AddFirst(listener);
	}
	
	// Update is called once per frame
	void Update () {
		if (m_running) {
			Vector3 targetPosition = m_player.touchdown_pos;

			targetPosition.x +=offset;
			// Keeps the current y and z so that only x follows the player.
			targetPosition.y = this.transform.position.y;
			targetPosition.z = transform.position.z;

			Vector3 oldPosition = transform.position;

			// m_velocity carries SmoothDamp's state between frames, so it must persist as a field.
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref m_velocity, m_damp_time);

			foreach (IParallaxCameraListener listener in m_listeners) {
				// Listeners get this frame's displacement, not the absolute position.
				listener.onCameraMove(transform.position - oldPosition);
			}
		}
	}

	public override void OnGameStart() {
		base.OnGameStart ();

		m_running = true;
	}

	public override void OnGameOver(){
		base.OnGameOver ();

		m_running = false;
		transform.position = m_start_position;
	}

	public void reset(){
		Vector3 targetPosition = m_player.touchdown_pos;
		targetPosition.x +=offset;
		targetPosition.y = transform.position.y;
		targetPosition.z = transform.position.z;
		transform.position = targetPosition;

		transform.position = m_start_position;
		foreach (IParallaxCameraListener listener in m_listeners) {
			// Listeners reset after the camera is back at its start position.
			listener.onCameraReset();
		}
	}
}
