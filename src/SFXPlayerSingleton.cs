/*
 * Exposes the first awakened AudioSource globally; later instances leave it unchanged.
 */
using UnityEngine;

public class SFXPlayerSingleton : MonoBehaviour {

	public static AudioSource Instance { get; internal set; }
	
	private void Awake() {
		if(Instance == null) {
			Instance = GetComponent<AudioSource>();
		}
	}
}
