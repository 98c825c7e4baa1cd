using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Keeps the achievement instances that are not yet reported. A second copy destroys its own
/// GameObject.
/// </summary>
public class LocalAchievements : MonoSingleton<LocalAchievements>
{
	public List<Achievement> activeAchievements;
	
	public void Awake()
	{
		if ( m_instance == null )
			m_instance = this;
		else
		{
			Destroy( this.gameObject );
			return;
		}
	}

	private static bool achievementsLoaded = false;

	/// <summary>
	/// Loads the achievements on first use; afterwards reports the ones completed locally.
	/// </summary>
	public static void checkAndUpdateAchievements()
	{
		if ( ! achievementsLoaded )
		{
			Instance.loadAchievements();
			return;
		}

		foreach( Achievement achievement in Instance.activeAchievements )
		{
			if ( achievement.localState == AchievementState.CompletedLocal )
			{
				achievement.reportProgress( 100.0 );
			}
		}
	}
	
	public static bool isAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>
	/// Runs on every menu entry. The achievements are tracked locally even when the sign-in fails.
	/// </summary>
	public static void authenticate()
	{
		checkAndUpdateAchievements();

		if ( ! isAuthenticated() )
		{
			Social.localUser.Authenticate( authenticationCallback );
		}
	}

	public static void openAchievementsView()
	{
		if ( isAuthenticated() )
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			authenticate();
		}
	}

	public static void authenticationCallback( bool _authenticationWasSuccessful )
	{
		if ( _authenticationWasSuccessful )
		{
			reloadAchievementsAndReportAllPossible();
		}
	}
	
	/// <summary>
	/// The first round of a game also clears what the trackers kept from the game before.
	/// </summary>
	public static void updateAchievementTrackersAtGamePlayRoundStart()
	{
		if ( BattleScene.m_roundNumber == 1 )
		{
			EventManager.dispatchEvent( TLEventType.Achievement, "NewGameSetup" );
		}

		EventManager.dispatchEvent( TLEventType.Achievement, "GamePlayStarted" );
	}
	
	/// <summary>
	/// The results hold the player ids from the winner down.
	/// </summary>
	public static void updateAchievementTrackersAtGameEnd( System.Collections.ArrayList _orderedResults )
	{
		if ( _orderedResults.Count > 1 )
		{
			int secondPlaceScore = BattleScene.m_players[(int) _orderedResults[1]].getPoints();
			EventManager.dispatchEvent( TLEventType.Achievement, "SecondPlaceScore", secondPlaceScore );
		}

		EventManager.dispatchEvent( TLEventType.Achievement, "GameEnded", (int) _orderedResults[0] );

		checkAndUpdateAchievements();
	}

	/// <summary>
	/// After a sign-in the achievements are loaded again, so the ones completed locally get reported
	/// and the reported ones are left out.
	/// </summary>
	private static void reloadAchievementsAndReportAllPossible()
	{
		Instance.destroyChildren();
		Instance.loadAchievements();
	}

	private void destroyChildren()
	{
		Transform t = transform;
		int childCount = t.childCount;
		// Works on the count taken before the loop. Destroy is deferred until the end of the
		// frame, so the child indexes stay valid.
		for (int i = 0; i < childCount; i++)
		{
			Destroy( t.GetChild(i).gameObject );
		}
	}

	private void loadAchievements()
	{
		activeAchievements = new List<Achievement>();

		// Loads every prefab under Resources/Achievements. If none are found, the list stays empty
		// and achievementsLoaded stays false.
		UnityEngine.Object[] achGOs = Resources.LoadAll("Achievements", typeof(GameObject));
		if ( achGOs == null || achGOs.Length < 1 )
			return;

		foreach( GameObject achGO in achGOs )
		{
			if ( achGO == null ) continue;
			// The clone keeps the prefab's name, without Unity's "(Clone)" suffix, and is placed
			// under this object.
			GameObject instanciatedGO = (GameObject) Instantiate( achGO );
			instanciatedGO.name = achGO.name;
			instanciatedGO.transform.parent = gameObject.transform;

			Achievement achievement = instanciatedGO.GetComponent<Achievement>();
			if ( achievement == null )
			{
				Destroy( instanciatedGO );
				continue;
			}

			achievement.loadLocalState();
			if ( achievement.localState == AchievementState.CompletedLocal )
			{
				achievement.reportProgress( 100.0 );
			}
						
			// Reported and locked achievements are removed, so they take no more events.
			if ( achievement.localState == AchievementState.CompletedRemoteReported ||
			     achievement.localState == AchievementState.Locked )
			{
				Destroy( achievement.gameObject );
				continue;
			}
			
			activeAchievements.Add( achievement );
		}

		achievementsLoaded = true;
	}
}
