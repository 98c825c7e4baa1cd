/*
 * Applies the grow effect to one player and undoes it exactly once. startEffectOnPlayer must run
 * first, since cleanup reads player; it sets the size state and chant volumes and starts a
 * globally pauseable 10-second timer. Ending by timer, by destroying the component, by cleanupSelf
 * or by the static destroyAllActiveEffects event all lead to doCleanup, which restores state and
 * audio.
 */
using System;
using UnityEngine;

/// <summary>
/// Grows a player for 10 seconds and swaps their chant to the low channel while highlighted.
/// </summary>
public class BigGuyEffect : MonoBehaviour 
{
	public static AudioClip soundGrow;

	public static event Action destroyAllActiveEffectsEvent;

	private CharacterLogic player;
	
	private Timer effectReturnTimer;

	public static void destroyAllActiveEffects()
	{
		if ( destroyAllActiveEffectsEvent != null ) destroyAllActiveEffectsEvent();
	}

	/// <summary>
	/// Set to null once cleanup has run, so any later path skips it.
	/// </summary>
	private Action<BigGuyEffect> cleanupMethod = doCleanup;

	private static void doCleanup(BigGuyEffect _instance)
	{
		_instance.player.sizeChangeEffect();

		if ( _instance.effectReturnTimer != null )
		{
			_instance.effectReturnTimer.destroy();
			_instance.effectReturnTimer = null;
		}

		
		_instance.player.sizeItemState = PowerItemState.Neutral;
		
		int playa = _instance.player.getPlayerId();
		AudioManager.setVolume(AudioManager.chantChannelsHigh[playa], 0);
		AudioManager.setVolume(AudioManager.chantChannelsLow[playa], 0);
		// Only the highlighted player's normal chant channel is turned back up; all other players'
		// chant stays silent.
		if ( playa == BattleScene.m_highlightedPlayer )
		{
			AudioManager.setVolume(AudioManager.chantChannels[playa], 1);	
		}
		
		// Cleared before Destroy so the following OnDestroy does not run cleanup a second time.
		_instance.cleanupMethod = null;
		
		Destroy(_instance);
	}

	void Awake()
	{
		// A grow cancels an active shrink on the same object, so the two effects never stack.
		SmallGuyEffect isSmallified = gameObject.GetComponent<SmallGuyEffect>();
		if ( isSmallified != null )
		{
			isSmallified.cleanupSelf();
		}
		destroyAllActiveEffectsEvent += cleanupSelf;
	}

	void OnDestroy()
	{
		destroyAllActiveEffectsEvent -= cleanupSelf;
		if ( cleanupMethod != null ) cleanupMethod(this);
	}

	public void startEffectOnPlayer( CharacterLogic _player )
	{
		player = _player;
		player.sizeChangeEffect();
		player.sizeItemState = PowerItemState.Positive;

		AudioManager.playEffect(soundGrow , 1);
		int playa = player.getPlayerId();
		AudioManager.setVolume(AudioManager.chantChannels[playa], 0);
		AudioManager.setVolume(AudioManager.chantChannelsHigh[playa], 0);
		if ( playa == BattleScene.m_highlightedPlayer )
		{
			AudioManager.setVolume(AudioManager.chantChannelsLow[playa], 1);
		}
		
		Action _action = () => 
		{
			player.sizeItemState = PowerItemState.Neutral;
			// Cleared first, so the cleanup triggered by Destroy does not destroy the timer
			// running this action.
			effectReturnTimer = null;
			Destroy(this);
		};

		effectReturnTimer = Timer.doThisAndSelfDestruct( 10f, _action);
		effectReturnTimer.globallyPauseable = true;
	}

	public void cleanupSelf()
	{
		if ( cleanupMethod != null ) cleanupMethod(this);
	}
}
