/*
 * Contract for objects notified of each camera movement and camera reset.
 */
using UnityEngine;

public interface IParallaxCameraListener {

	void onCameraMove (Vector3 movement);
	void onCameraReset ();
}
