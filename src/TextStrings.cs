/// <summary>
/// Fixed English display text for the menus and battle screens: credits headings and names, the
/// movement help, the briefing slides, button captions and act titles. Newline characters inside
/// the strings split the text into display lines.
/// </summary>
public static class TextStrings
{
	public const string creditsHeading = "Credits";
	public const string creditsTitleConcept = "Game Concept";
	public const string creditsTitleDesign = "Graphic Design";
	public const string creditsTitleMusic = "Music and Sound Effects";
	public const string creditsTitleProgramming = "Programming";
	public const string creditsTitleProducer = "Producer";
    /// <summary>
    /// Each credits names string holds one name per display line, separated by newline characters.
    /// </summary>
    public const string creditsNamesConcept = "Blake Ashford";
    public const string creditsNamesDesign = "Casey Maple\nDana Birch\nEmery Cedar\nFinley Aspen\nGale Rowan\nHarper Willow\nIndigo Alder\nJordan Hazel";
    public const string creditsNamesMusic = "Kai Linden\nLane Spruce";
    public const string creditsNamesProgramming = "Morgan Elm\nNoel Poplar\nOakley Fir\nParker Larch\nQuinn Holly\nReese Juniper\nSkyler Yew\nTaylor Cypress";
    public const string creditsNamesProducer = "Avery Oakridge";
	public const string smallPrint = "Developed in cooperation with Example Partner Studio.";
	/// <summary>
	/// The title and the three movement hints are separate fields, and each hint is split over two
	/// display lines.
	/// </summary>
	public const string infoMovementTitle = "Controlling a tenor";
	public const string infoMovementText1 = "Tenor spins\nautomatically";
	public const string infoMovementText2 = "Hold button\nto run";
	public const string infoMovementText3 = "Release button\nto change direction";
	/// <summary>
	/// An array cannot be const, so the slides are static readonly; each element is one slide, and
	/// readonly fixes only the reference, not the elements.
	/// </summary>
	public static readonly string[] briefingSlides = { "I'm Mr Giuseppe Veirdo,\nyour host here at the opera.\n\nI'm trying to make opera popular\namong the masses again.\n\nI came up with King of Opera -\nfight for fame battle for tenors!\n\nYour job is to control a tenor;\nSLOW: practice, FAST: showtime!",
													   "A New Play Style:\n\nBounce Bowl!\n\nGear up for football\nand use training dummies\nto save you from falling!"};
	public const string BUTTON_AGAIN_MORE_FEELING = "AGAIN - WITH MORE FEELING";
	public const string BUTTON_CONTINUE_ACT_TWO = "CONTINUE TO ACT TWO";
	public const string BUTTON_CONTINUE_FINAL_ACT = "CONTINUE TO FINAL ACT";
	public const string BUTTON_LAST_NOT_LEAST = "LAST BUT NOT LEAST";
	public const string BUTTON_PLAY_AGAIN = "PLAY AGAIN";
	public const string BUTTON_RESUME = "RESUME";
	public const string BUTTON_START_ACT_ONE = "START ACT ONE";
	public const string BUTTON_STEAL_SPOTLIGHT = "STEAL THE SPOTLIGHT";
	public const string BUTTON_STEAL_SPOTLIGHT_FATLADY = "STEAL BACK THE SPOTLIGHT";
	public const string BUTTON_CATCH_SPOTLIGHT = "CATCH THE SPOTLIGHT";
	public const string BUTTON_INFO_DEATHMATCH = "KNOCK OTHERS OFF TO SCORE";
	public const string BUTTON_START_FINAL_ACT = "START FINAL ACT";
	public const string GAME_ACT_ONE = "Act I";
	public const string GAME_ACT_TWO = "Act II";
	public const string GAME_FINAL_ACT = "Final Act";
	/// <summary>
	/// Joining an int into a string is not a constant expression in C#, so this value must be
	/// static readonly rather than const; it reads "9 LIVES - STAY ON STAGE".
	/// </summary>
	public static readonly string BUTTON_INFO_LASTMANSTANDING = "" + 9 + " LIVES - STAY ON STAGE";
}
