namespace Batch {
	/// <summary>
	/// Represents a redeem failed reason.
	/// </summary>
	public enum FailReason {
	
		/// <summary>
		/// A network error occurs during the request.
		/// </summary>
		NETWORK_ERROR 				= 0,
	
		/// <summary>
		/// The supplied api key is invalid.
		/// </summary>
		INVALID_API_KEY				= 1,
	
		/// <summary>
		/// The supplied api key is deactivated.
		/// </summary>
		DEACTIVATED_API_KEY			= 2,
		
		/// <summary>
		/// The code is invalid.
		/// </summary>
		INVALID_CODE 				= 3,
		
		/// <summary>
		/// An unexpected error occured.
		/// </summary>
		UNEXPECTED_ERROR			= 4,
		
		/// <summary>
		/// Mismatch conditions error. Occurs when there is a mismatch in some conditions you are using in the request.
		/// </summary>
		MISMATCH_CONDITIONS			= 5,
	};

	/// <summary>
	/// Callback called when a code has been detected from an external URL.
	/// </summary>
	public delegate void RedeemURLCodeFoundHandler(string code);

	/// <summary>
	/// Callback called when a code has been redeemed as a result of an external URL.
	/// </summary>
	/// <param name="code">
	/// The code that has been successfully redeemed.
	/// </param>
	/// <param name="offer">
	/// The reward associated to the code.
	/// </param>
	public delegate void RedeemURLSuccessHandler(string code, Offer offer);
	
	/// <summary>
	/// Callback called when a code failed to be redeemed as a result of an external URL.
	/// </summary>
	/// <param name="code">
	/// The code that failed to be redeemed.
	/// </param>
	/// <param name="reason">
	/// The reason of the redemption fail.
	/// </param>
	/// <param name="infos">
	/// More details about the error.
	/// </param>
	public delegate void RedeemURLFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
	
	/// <summary>
	/// Callback called when an automatic code redemption has successfully been performed.
	/// </summary>
	/// <param name="offer">
	/// The obtained offer for the automatically redeemed code.
	/// </param>
	public delegate void RedeemAutomaticOfferHandler(Offer offer);
}
