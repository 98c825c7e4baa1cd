/*
 * Handles the half-second shockwave that tosses players and slows the game. centerShockwave blasts
 * from the origin and tosses every player. tenorShockwave blasts from the main spotlight, pulls
 * the spotlight halfway to the given player, and tosses everyone else. Both set a shared end time,
 * and update ends the effect once game time passes it, but only while the round is on. The static
 * helpers reach the state through Instance, so a Shockwave must be constructed first.
 */
using UnityEngine;

public class Shockwave : BasicLogic
{

	/// <summary>
	/// Set by the most recent constructor. The static methods require it to be non-null.
	/// </summary>
	public static Shockwave Instance;
	/// <summary>
	/// Holds the origin for a center blast, or the spotlight position before it moved for a tenor
	/// blast.
	/// </summary>
	public static Vector3 shockwaveBlastPoint{ get; private set; }

	private bool isShockwaving = false;
	private float endTime;

	private const float shockwaveRange = 5;
	private const float durationMax = .5f;


	public Shockwave( IScene _scene ) : base(_scene)
	{
		m_entityId = BattleScene.m_gameEE.addEntity(EntityType.LevelEntity, Vector3.zero, false);
		BattleScene.m_gameEE.initEntityLogic(m_entityId, this);
		Instance = this;
	}

	public override void update()
	{
		// The end check is skipped while the round is off, so a shockwave can last past its 0.5
		// only until the round resumes.
		if ( !isShockwaving || !BattleScene.isRoundOn() ) return;

		if ( BattleScene.m_gameTime >= endTime )
		{
			endShockwave();
		}
	}


	private void endShockwave()
	{
		isShockwaving = false;
		if ( BattleScene.isPhantomMode() )
		{
			EventManager.dispatchEvent(TLEventType.Spotlight, "shockwave over");
		}
		// The effect always resets the tossed state and the game speed. The spotlight is told only
		// in phantom mode.
		EventManager.dispatchEvent(TLEventType.Entity, "reset TossedState");
		BattleScene.normalizeGameSpeed();
	}

	public static void centerShockwave()
	{
		Instance.isShockwaving = true;
		if ( !BattleParams.LOW_END )
		{
			new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_superEffectPrefab, new Vector3(0, 1.25f, 0), 1);
		}
		BattleScene.flashAudience();
		BattleScene.slowDownGame();
		BattleScene.m_cameraLogic.shake(.7f);
		shockwaveBlastPoint = Vector3.zero;
		// The effect lasts 0.5 of game time. For example, a blast at 12.0 ends on the first update
		// at or after 12.5.
		Instance.endTime = BattleScene.m_gameTime + durationMax;
		for ( int i = 0; i < BattleScene.m_players.Length; i++ )
		{
			ICharacter player = BattleScene.m_players[i];
			player.setState(CharacterStates.TOSSED);
		}
	}

	public static void tenorShockwave( int _shockwavingTenorID )
	{
		ICharacter shockwavingTenor = BattleScene.m_players[_shockwavingTenorID];
		Instance.isShockwaving = true;
		if ( !BattleParams.LOW_END )
		{
			new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_superEffectPrefab, shockwavingTenor.getPosition() + Vector3.up * 1.25f, .9f);
		}
		BattleScene.flashAudience();
		BattleScene.slowDownGame();
		shockwaveBlastPoint = BattleScene.m_mainSpotlight.getPosition(); 
		Instance.endTime = BattleScene.m_gameTime + durationMax;
		// The spotlight moves to the midpoint. A spotlight at (0,0,0) and a tenor at (2,0,4) give
		// (1,0,2).
		BattleScene.m_mainSpotlight.setPosition(Vector3.Lerp(BattleScene.m_mainSpotlight.getPosition(), shockwavingTenor.getPosition(), .5f));
		for ( int i = 0; i < BattleScene.m_players.Length; i++ )
		{
			if ( i == _shockwavingTenorID ) continue;
			ICharacter player = BattleScene.m_players[i];
			player.setState(CharacterStates.TOSSED);
		}
	}

	/// <summary>
	/// Stops the effect at once without sending the end events that endShockwave sends.
	/// </summary>
	public static void resetShockwave()
	{
		Instance.isShockwaving = false;
		BattleScene.normalizeGameSpeed();
	}
}
