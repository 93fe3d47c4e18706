/*
 * Thrown by IInterstitialAd.enforceValidity when an ad's IsValid is false; it offers the standard
 * three exception constructors.
 */
using System;

namespace NordeVex.Ads.Util {
	public class AdNotValidException : System.Exception {

		public AdNotValidException() {}

		public AdNotValidException(string message) : base(message) {}

		public AdNotValidException(string message, System.Exception inner) : base(message, inner) {}
	}
}
