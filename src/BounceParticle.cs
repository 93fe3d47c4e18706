/*
 * Plays the pooled particle's lifetime: each setup resets its transform and starts a timer, and
 * when the timer ends it may play a sound and then removes the whole pooled parent object.
 */
using UnityEngine;
using System.Collections;

public class BounceParticle : BouncePoolableChild {

	public AudioClip m_clip_on_animation_end;

	public float m_life_time = 1;

	private IEnumerator KillOnAnimationEnd()
	{
		// The delay restarts on every setup, so a reused particle gets a full m_life_time again.
		yield return new WaitForSeconds(m_life_time);
		// The clip is optional; the second PlayOneShot argument is picked at random between 0.4
		// and 0.75.
		if(m_clip_on_animation_end) {
			// Play through SFX player
			SFXPlayerSingleton.Instance.PlayOneShot(m_clip_on_animation_end, Random.Range(0.4f, 0.75f));
		}
		// Removing the parent BouncePoolableObject deactivates the whole pooled object, and with
		// it this particle.
		gameObject.GetComponentInParent<BouncePoolableObject>().remove();
	}

	public override void setup()
	{
		// Rotation and scale are reset because a reused object keeps whatever its last use left
		// behind.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		transform.localScale = new Vector3(1, 1, 1);
		StartCoroutine(KillOnAnimationEnd());
	}
}
