/*
 * Values that convert like IConvertible and can report and clear a compromised flag.
 */
using System;

namespace NordeVex.Encryption {

	// Value which can keep track if it has been tampered with, and act as a trigger
	public interface ProtectedValue : IConvertible {
		bool isCompromised ();
		void resetCompromised ();
	}
}
