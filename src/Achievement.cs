/*
 * Base for achievement components. Each one keeps a local state saved under its id and reports
 * progress to the social platform when a user is signed in outside debug builds. A report moves
 * the state to reported only if it succeeds and the achievement is still completed locally.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public abstract class Achievement : MonoBehaviour
{
	public string id = string.Empty;
	public AchievementState localState { get; protected set; }

	public void reportProgress( double _percentage )
	{
		localState = AchievementState.Available;
		
		if ( _percentage >= 100.0 )
		{
			localState = AchievementState.CompletedLocal;
		}
	
		if ( Social.localUser.authenticated && ! Debug.isDebugBuild )
		{
			Social.ReportProgress( id, _percentage, reportCallBack );
		}
	
		saveLocalState();
	}
	
	private void reportCallBack( bool _reportingWasSuccessful )
	{
		if ( _reportingWasSuccessful && localState == AchievementState.CompletedLocal )
		{
			localState = AchievementState.CompletedRemoteReported;
		}
	}

	public void saveLocalState()
	{
		// Once the saved value for this id is 2, later states are not written.
		if ( PmSaveInterface.loadValueInt( id ) == 2 )
			return;

		PmSaveInterface.saveValue( id, (int) localState );
	}

	public virtual void loadLocalState()
	{
		localState = (AchievementState) PmSaveInterface.loadValueInt( id );
	}
	
	public abstract double getCurrentPercentage();

	protected void markAsLocalComplete()
	{
		localState = AchievementState.CompletedLocal;
		saveLocalState();
	}
}
