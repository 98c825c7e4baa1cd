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

	public static void checkAndUpdateAchievements()
	{
	}
	
	public static bool isAuthenticated()
	{
		return false;
	}

	public static void authenticate()
	{
	}

	public static void openAchievementsView()
	{
	}

	public static void authenticationCallback( bool _authenticationWasSuccessful )
	{
	}
	
	public static void updateAchievementTrackersAtGamePlayRoundStart()
	{
	}
	
	public static void updateAchievementTrackersAtGameEnd( System.Collections.ArrayList _orderedResults )
	{
	}

	private static void reloadAchievementsAndReportAllPossible()
	{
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
