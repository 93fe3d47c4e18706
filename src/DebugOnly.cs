/*
 * Destroys its GameObject at Awake in any non-development build, so whatever it carries exists
 * only in debug builds.
 */
using UnityEngine;

public class DebugOnly : MonoBehaviour {

	void Awake () {
		if(!Debug.isDebugBuild) { // Destroy it in Mobile or Web-Game
			Destroy(gameObject);
		}
	}
}
