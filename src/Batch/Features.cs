using System.Collections.Generic;

using UnityEngine;

namespace Batch {
	/// <summary>
	/// Represents a successful automatic code redeem callback.
	/// </summary>
	public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
	
	/// <summary>
	/// Represents a failed automatic code redeem callback.
	/// </summary>
	public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	
	/// <summary>
	/// Represents a successful code restore callback.
	/// </summary>
	/// <param name="features">
	/// A list of restored features.
	/// </param>
	public delegate void RestoreSuccessHandler(List<Feature> features);
	
	/// <summary>
	/// Represents a failed code restore callback.
	/// </summary>
	/// <param name="reason">
	/// The fail reason.
	/// </param>
	public delegate void RestoreFailedHandler(FailReason reason);
	
}
