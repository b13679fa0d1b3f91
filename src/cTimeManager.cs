/*
 * Keeps a list of registered components and calls ResumeGame on each one when the game starts and
 * whenever the application comes back from pause. The component is disabled until StartGame, and
 * that flag gates the pause handling.
 */
using UnityEngine;
using System.Collections.Generic;
//--------------------------------------------------------------------------------------------------



//--------------------------------------------------------------------------------------------------
public class cTimeManager : MonoBehaviour
{
	public float		m_fTimeMultiplier = 1.0f;
	
	private List< IResumeGame > m_ResumeGameData = new List< IResumeGame >();

//-----------------------------------------------
void Awake()
{
Main.TimeManager = this;
Main.ClassInitialised( this );

// Starts disabled so the enabled check in OnApplicationPause ignores pauses before StartGame.
enabled = false;
}

//--------------------------------------------------------------------------------------------------
public void StartGame()
{
    ResumeGame();
	enabled = true;
}


//--------------------------------------------------------------------------------------------------
public void RegisterResumeComponent( IResumeGame componentToResume )
{
    // There is no duplicate check, so a component registered twice is resumed twice.
    m_ResumeGameData.Add( componentToResume );
}
//-----------------------------------------------
void OnApplicationPause( bool pauseStatus )
{
if( enabled == false ) {
	return;
}

// Only the return from pause triggers a resume; going into pause does nothing.
if( pauseStatus == false ) {
    ResumeGame();	
}
}


//--------------------------------------------------------------------------------------------------
private void ResumeGame()
{
int count = m_ResumeGameData.Count;
for( int i = 0; i < count; i++ ) {
	m_ResumeGameData[ i ].ResumeGame();
}
}




}//class cTimeManager : MonoBehaviour
