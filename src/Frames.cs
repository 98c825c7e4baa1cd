/*
 * Holds a shared 100-slot table that maps integer frame ids to FFrame values, along with named id
 * constants and a five-entry note list. setFrame writes a slot and getFrame reads one, with no
 * checks, so ids must stay between 0 and 99. An id that was never set reads as the array's default
 * value.
 */
using UnityEngine;
 
public static class Frames
{
	//Id Access
	public const int ControllerLobby = 0;
	public const int ControllerLobbyLit = 1;
	public const int ControllerGame = 2;
	public const int ControllerGameLit = 3;
	public const int ControllerLobbyButton = 4;
	public const int ControllerLobbyButtonLit = 5;
	public const int ControllerGameButton = 6;
	public const int ControllerGameButtonLit = 7;
	public const int ButtonRing = 8;

	public const int ControllerArrow = 10;
	public const int ControllerTriangle = 11;
	public const int ControllerGear = 12;
	public const int ControllerCrown = 13;
	public const int ControllerHelmet = 14;
	public const int ControllerAttractButton = 15;//used for the round start screen

	public const int UIHomeButton = 16;
	public const int UIBackButton = 17;
	/// <summary>
	/// Ids need not be contiguous; gaps such as 18 to 27 are valid slots with no named constant.
	/// </summary>
	public const int UIInfoButton = 28;

	public const int CharacterShadow = 31;

	//notes
	public const int Note1 = 32;
	public const int Note2 = 33;
	public const int Note3 = 34;
	public const int Note4 = 35;
	public const int Note5 = 36;

	//splash icons
	public const int ButtonBackgroundGradientSphere = 40;
	public const int ButtonBackgroundBlueAudience = 41;
	public const int ButtonImageYellowTenorInSpotlight = 42;
	public const int ButtonEdgeYellowNotes = 43;
	public const int ButtonImageSmileyTenor = 44;
	public const int ButtonBackgroundTrippyInstrumentsPink = 45;
	public const int ButtonImageMaestroWithEdge = 46;
	public const int ButtonEdgeBlackNotes = 47;
	public const int ButtonEdgeRoses = 48;
	public const int ButtonBackgroundStarsAndMoon = 49;
	public const int ButtonImageBullTenor = 50;
	public const int ButtonEdgeStars = 51;

	//info
	public const int InfoMovement = 60;

	//Buttons 3.6
	public const int ButtonBackgroundInvisibleEmptyFrame = 61;
	public const int ButtonImagePhantom = 62;
	public const int ButtonEdgePhantom = 63;
	public const int ButtonImageFatLady = 66;
	public const int ButtonEdgeFatLady = 67;
	public const int ButtonReplay = 68;
	public const int ButtonImageRoyalRumble = 69;
	public const int ButtonImageLastManStanding = 70;
	public const int ButtonBackgroundStarsOnCyan = 71;

	/// <summary>
	/// Filled in order Note1 to Note5 during game setup, so index 0 holds 32.
	/// </summary>
	public static int[] m_notes = new int[5];

	/// <summary>
	/// Fixed at 100 slots, so 99 is the highest usable id; 71 is the largest named one.
	/// </summary>
	private static FFrame[] m_frames=new FFrame[ 100 ];

	public static void setFrame(int _id, FFrame _frame)
	{
		// An id outside 0 to 99 throws IndexOutOfRangeException; setting an id again replaces its
		// earlier frame.
		m_frames[ _id ] = _frame;
	}
	
	public static FFrame getFrame(int _frame)
	{
		return m_frames[ _frame ];
	}

}
