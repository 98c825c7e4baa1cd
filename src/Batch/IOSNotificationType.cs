using System;
using UnityEngine;

namespace Batch {
	/// <summary>
	/// Represents the IOS notification type flags.
	/// </summary>
	public enum IOSNotificationType {
		
		/// <summary>
		/// Flags when no notification type is set.
		/// </summary>
		None 	= 0,
		
		/// <summary>
		/// Flags when badges are enabled for notifications.
		/// </summary>
		Badge 	= 1,
		
		/// <summary>
		/// Flags when sound is enabled for notifications.
		/// </summary>
		Sound 	= 2,
		
		/// <summary>
		/// Flags when alert is enabled for notifications.
		/// </summary>
		Alert	= 4,
	};
}
