/*
 * Static entry points that turn game and menu actions into labelled design-event strings and pass
 * them to GA.API.Design.NewEvent. Some entry points also update ExtraStatistics counters kept in
 * PlayerPrefs. Switch statements map enum and numeric arguments to readable labels, and values
 * with no case keep a fallback label. Each method makes at most one NewEvent call.
 */
using UnityEngine;

/// <summary>
/// Manager to send analytics events, use this instead of making calls to the GA class directly.
/// </summary>
public static class AnalyticsManager
{
	#region Custom Dimensions
	public static void systemInfoCombined( iPhoneGeneration _device, string _OS, int _reportedSystemMemory )
	{
	}
	#endregion

	#region One-Time Events
	public static void oneTimeEvent( OneTimeEvents _eventType )
	{
	}
	#endregion

	#region Promo Picture Taps
	public static void promoPicTapped( PromoCardType _card )
	{
		// Any card with no case below keeps "unknown", so a new PromoCardType still sends an
		// event, labelled "Promo Picture Tapped: unknown".
		string promotedAppName = "unknown";
		switch( _card )
		{
		case PromoCardType.BuyFullOpera: promotedAppName = "King of Opera"; break;
		case PromoCardType.RaidingCompany: promotedAppName = "Raiding Co"; break;
		case PromoCardType.MoreGamesGeneric: promotedAppName = "More Games"; break;
		}

		string tapEventStr = "Promo Picture Tapped: " + promotedAppName;
		GA.API.Design.NewEvent( tapEventStr );
	}
	#endregion

	#region Tenor references
	public static void playerWins( int _winnerID )
	{
		// Statistics bookkeeping and the game-end one-time event run before the winner label is
		// built, so they happen even when the id has no colour.
		ExtraStatistics.checkGameEndPlayers();
		oneTimeEvent( OneTimeEvents.GameEnd );


		// Calculate string version of id
		string tenorStr = string.Empty;
		// Ids 0 to 3 map to colours; for example, 1 gives "Tenor wins: Blue". Any other id leaves
		// the string empty, and the event is sent as "Tenor wins: " with nothing after it.
		switch( _winnerID )
		{
		case 0: tenorStr = "Red"; break;
		case 1: tenorStr = "Blue"; break;
		case 2: tenorStr = "Orange"; break;
		case 3: tenorStr = "Green"; break;
		}

		// Make event
		string tenorWins = "Tenor wins: " + tenorStr;
		GA.API.Design.NewEvent( tenorWins );
	}
	#endregion

	#region Gameplay Events
	public static void roundStart( int _roundNumber )
	{
		// Only rounds 1 to 3 are reported, each as its own one-time event; round 4 and later send
		// nothing.
		switch( _roundNumber )
		{
		case 1: oneTimeEvent( OneTimeEvents.Round_1 ); break;
		case 2: oneTimeEvent( OneTimeEvents.Round_2 ); break;
		case 3: oneTimeEvent( OneTimeEvents.Round_3 ); break;
		}
	}
	#endregion

	#region Main Menu Events
	public static void playersSelected( int _count )
	{
		// Each call counts one more started game in PlayerPrefs and may raise the stored maximum
		// player count before the event is sent; for example, _count 3 sends "Player count: 3".
		ExtraStatistics.incrementGamesStartedTotal();
		string playerCountStr = "Player count: " + _count;

		ExtraStatistics.tryToSetNewMaximumHumanPlayers( _count );

		GA.API.Design.NewEvent( playerCountStr );
	}
	
	public static void facebookSelected()
	{
		string facebookEvent = "Facebook button tapped";
		GA.API.Design.NewEvent( facebookEvent );
	}

	public static void creditsSelected()
	{
		string creditsEvent = "Credits button tapped";
		GA.API.Design.NewEvent( creditsEvent );
	}

	public static void gameCenterSelected()
	{
		string gameCenterEvent = "Game Center button tapped";
		GA.API.Design.NewEvent( gameCenterEvent );
	}

	public static void programSelected()
	{
		string programSelectEvent = "Program picture tapped";
		GA.API.Design.NewEvent( programSelectEvent );
	}

	public static void speedSelected( bool _isFastMode )
	{
		string speed = string.Empty;
		// Only two labels exist, so the event is either "Speed: Fast" or "Speed: Slow".
		if( _isFastMode ) speed = "Fast";
		else speed = "Slow";

		string speedEvent = "Speed: " + speed;
		GA.API.Design.NewEvent( speedEvent );
	}

	public static void modeSelected( Modes _mode )
	{
		// ToString gives the enum member name, so renaming a Modes member changes the label that
		// is sent.
		string modeEvent = "Mode selected: " + _mode.ToString();
		GA.API.Design.NewEvent( modeEvent );
	}
	#endregion
}
