/// <summary>
/// Named integer ids index a static 100-slot FFrame table. setFrame stores a frame at an id and
/// getFrame returns it, while the scaled helpers multiply its width or height by
/// BattleParams.SCREENSIZE_MULTIPLIER. A frame must be set before anything reads it, and
/// MenuUILayout reads BackgroundCurtain while its own static fields initialize.
/// </summary>
public static class MenuUIFrames
{
	public const int BackgroundCurtain = 2;

	public const int TapToPlay = 3;

	public const int OriginalPlayCard = 26;

	public const int PhantomPlayCard = 27;

	public const int FatLadyPlayCard = 28;

	public const int RCPromo = 42;

	public const int AnnouncerBoss = 44;

	public const int BriefingIcon = 45;

	public const int TipJarPromo = 46;

	public const int ForegroundCurtainTopAndShadow = 47;

	public const int FacebookButton = 54;

	public const int CreditsButton = 55;

	public const int Logo = 56;

	public const int BanderollTitleWelcome = 57;

	public const int BanderollTitleNewPerformance = 58;

	public const int BanderollTitleTipJar = 59;

	public const int DirectorAtlasBackButton = 60;

	public const int ToggleControlContainer = 63;

	public const int SpeedToggleIcon = 64;

	public const int RobotToggleIcon = 65;

	public const int ToggleActiveBackground = 66;

	public const int GreyButtonCircle = 67;

	public const int GameCenterButton = 68;

	public const int MoreGamesPromoCard = 69;

	public const int EveryPlayMenuTopButton = 70;

	public const int BattlePlayCard = 71;

	public const int LastManStandingCard = 72;

	public const int PowerupsCard = 73;

	public const int PlayFreeCard = 74;

	public const int BuyPowerupsCard = 75;

	public const int BuyAdRemovalCard = 76;

	public const int RestorePurchasesButton = 77;

	public const int BuyFullVersionCard = 78;

	public const int LevelLockedBanderoll = 79;

	public const int LevelCardOnTrialStamp = 80;

	public const int MutatorCardNormal = 81;

	public const int MutatorCardSanta = 82;

	public const int MutatorCardPenguin = 83;

	public const int MutatorCardSumo = 84;

	public const int MutatorCardBounce = 85;

	public const int BullToggleIcon = 86;
	
	public const int PlayStyleCardOnTrialStamp = 87;
	
	public const int RedeemKeyCodeButton = 88;

	/// <summary>
	/// An id outside 0 to 99 throws IndexOutOfRangeException in every accessor. Setting the same id
	/// twice replaces the earlier frame.
	/// </summary>
	private static FFrame[] m_frames = new FFrame[100];

	public static void setFrame(int _id, FFrame _frame)
	{
		m_frames[_id] = _frame;
	}

	public static FFrame getFrame(int _frame)
	{
		return m_frames[_frame];
	}

	/// <summary>
	/// For example, a frame 200 wide with a multiplier of 2 reports 400.
	/// </summary>
	public static float getFrameWidthScaled(int _frame)
	{
		return getFrame(_frame).width * BattleParams.SCREENSIZE_MULTIPLIER;
	}

	public static float getFrameHeightScaled(int _frame)
	{
		return getFrame(_frame).height * BattleParams.SCREENSIZE_MULTIPLIER;
	}
}
