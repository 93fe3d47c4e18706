/*
 * Contract for receiving the 2D collision of a passthrough platform.
 */
using UnityEngine;

public interface IPassthroughPlatformListener {

	void onPassthroughCollision (Collision2D other);
}
