/*
 * When a non-trigger collider tagged Player enters this trigger, the player is killed with the
 * configured death source and the vector from the player to this object.
 */
using UnityEngine;

public class PlayerKiller : MonoBehaviour {
	public PlayerController.DeathSource m_deathsource = PlayerController.DeathSource.OFFSCREEN;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player" && !other.isTrigger)
		{
			other.GetComponent<PlayerController>().die(m_deathsource, transform.position - other.gameObject.transform.position);
		}
	}
}
