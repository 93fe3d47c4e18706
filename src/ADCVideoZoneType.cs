/*
 * Kinds of AdColony video zone: none, plain interstitial, or V4VC.
 */
using UnityEngine;

public enum ADCVideoZoneType {

	None = 0,
	Interstitial,
	V4VC

}
