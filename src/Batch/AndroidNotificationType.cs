using System;
using UnityEngine;

namespace Batch {
	/// <summary>
	/// Represents the Android notification type flags.
	/// </summary>
	public enum AndroidNotificationType {
		/// <summary>
		/// Flags when no notification type is set.
		/// </summary>
		None 	= 0,
		
		/// <summary>
		/// Flags when sound are enabled for notifications.
		/// </summary>
		Sound 	= 1,
		
		/// <summary>
		/// Flags when vibrations are enabled for notifications.
		/// </summary>
		Vibrate = 2,
		
		/// <summary>
		/// Flags when ligths are enabled for notifications.
		/// </summary>
		Lights	= 4,
		
		/// <summary>
		/// Flags when alerts are enabled for notifications.
		/// </summary>
		Alert	= 8,
	};
}
