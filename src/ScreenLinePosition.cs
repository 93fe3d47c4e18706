/*
 * On setup, waits briefly and then moves the object vertically to a viewport line's world height
 * plus an offset, keeping x and z.
 */
using UnityEngine;
using System.Collections;

public class ScreenLinePosition : BouncePoolableChild
{
	public Vector3 m_screen_line = Vector3.zero;
	public Vector3 m_spawn_offset = Vector3.zero;

	public IEnumerator delayedSnap() {
		yield return new WaitForSeconds (0.001f);

		transform.position = new Vector3 (transform.position.x, Camera.main.ViewportToWorldPoint(m_screen_line).y + m_spawn_offset.y, transform.position.z);
	}

	public override void setup() {
		StartCoroutine (delayedSnap ());
	}
}
