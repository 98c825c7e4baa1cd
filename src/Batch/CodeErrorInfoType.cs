namespace Batch {
	/// <summary>
	/// Represents a code error info under a 'code validation failed' event.
	/// </summary>
	public enum CodeErrorInfoType {
		
		/// <summary>
		/// Offer paused error. Offer paused error occurs when the offer associated with the code is paused.
		/// </summary>
		OFFER_PAUSED				= 0,
		
		/// <summary>
		/// Offer already acquired error. Occurs when offer was already acquired by the user on the installation.
		/// </summary>
		OFFER_ALREADY_ACQUIRED		= 1,
		
		/// <summary>
		/// Code already consumed error. Occurs when code was already consumed.
		/// </summary>
		ALREADY_CONSUMED			= 2,
		
		/// <summary>
		/// Offer capped error. Occurs when the maximum amount of acquireable offer was reached.
		/// </summary>
		OFFER_CAPPED				= 3,
		
		/// <summary>
		/// Offer/combo expired error. Occurs when the campaign or the combo has expired.
		/// </summary>
		OFFER_EXPIRED				= 4,
		
		/// <summary>
		/// Code unknown error. Occurs when the code was not found in supplied combo.
		/// </summary>
		UNKNOWN_CODE				= 5,
		
		/// <summary>
		/// Conditions missing error. Occurs when some conditions (W/N/D) are missing from the request.
		/// </summary>
		MISSING_CONDITIONS			= 6,
		
		/// <summary>
		/// Offer unsupported error. Occurs when the offer is not supported by the SDK version.
		/// </summary>
		OFFER_UNSUPPORTED			= 7,
		
		/// <summary>
		/// Offer not started error. Occurs when the campaign/combo has not started yet.
		/// </summary>
		OFFER_NOT_STARTED			= 8,
		
		/// <summary>
		/// User not targeted error. Occurs when the user does not match the user targeting.
		/// </summary>
		USER_NOT_TARGETED			= 9,
		
		/// <summary>
		/// Server error.
		/// </summary>
		SERVER_ERROR				= 10,
	};
}
