/*
 * Renders each race type name object through an offscreen camera into one render texture. Each
 * frame is copied into a new Texture2D and appended to m_RaceNameTextures, which cRaceTypeManager
 * indexes by race type. Start turns off the camera and hides every name, then starts generation.
 * NameRenderRoutine shows one name at a time, waits for end of frame, renders, reads back the
 * pixels and hides the name again. m_bIsBusy is true while that runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//--------------------------------------------------------------------------------------------------

public class cTextureGenerationManager : MonoBehaviour
{
/// <summary>
/// Kept disabled so it renders only when Render() is called by hand.
/// </summary>
[SerializeField]
Camera				m_RenderCamera;

[Space]
[SerializeField]
GameObject[]		m_RaceTypeNames;

//-- Dimensions for the race type names
[SerializeField]
Point2				m_RenderResolution = new Point2( 128, 32 );

/// <summary>
/// Filled in the order of m_RaceTypeNames, so entry i is the image of name object i.
/// </summary>
[HideInInspector]
public List< Texture2D >		m_RaceNameTextures = new List< Texture2D >();


public bool m_bIsBusy { get; private set; }
Coroutine m_RenderRoutine;

//-----------------------------------------------
void Start()
{
Main.TexGenManager = this;

m_RenderCamera.targetTexture = null;
m_RenderCamera.forceIntoRenderTexture = true;
m_RenderCamera.enabled = false;


m_bIsBusy = false;
m_RenderCamera.gameObject.SetActive( m_bIsBusy );

for( int i=0; i<m_RaceTypeNames.Length; i++ ) {
	m_RaceTypeNames[ i ].SetActive( false );
}

StartCoroutine( FullRenderRoutine() );
}

//--------------------------------------------------------------------------------------------------
private RenderTexture CreateRenderTexture( Point2 size )
{
	RenderTexture rt = new RenderTexture( size.x, size.y, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB );
	rt.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;
	rt.antiAliasing = 1;
	rt.useMipMap = false;
	rt.autoGenerateMips = false;
	rt.wrapMode = TextureWrapMode.Clamp;
	rt.filterMode = FilterMode.Bilinear;
	rt.anisoLevel = 1;
	return rt;
}

//--------------------------------------------------------------------------------------------------
/// <summary>
/// Create any textures/render to texture (non-sprite) items.
/// 
/// Note that this kicks off and ending coroutines to ensure no concurrency.
/// </summary>
public void GenerateNameTextures()
{
	// Only one name render runs at a time; a new request stops the earlier one before starting.
	if( m_RenderRoutine != null ) { StopCoroutine( m_RenderRoutine ); }
	m_RenderRoutine = StartCoroutine( NameRenderRoutine() );
}

//--------------------------------------------------------------------------------------------------
private Texture2D CreateTexture2DFromRenderTexture( RenderTexture rt )
{
	Texture2D tex = new Texture2D( rt.width, rt.height, TextureFormat.RGBA32, false, true );
	tex.filterMode = FilterMode.Bilinear;
	tex.wrapMode = TextureWrapMode.Clamp;
	// ReadPixels reads from RenderTexture.active, so this must be called while rt is the active
	// target.
	tex.ReadPixels( new Rect( 0f, 0f, rt.width, rt.height ), 0, 0 );
	tex.Apply();
	return tex;
}




//--------------------------------------------------------------------------------------------------
IEnumerator NameRenderRoutine()
{
m_bIsBusy = true;
m_RenderCamera.gameObject.SetActive( m_bIsBusy );

RenderTexture rt = CreateRenderTexture( m_RenderResolution );
m_RenderCamera.targetTexture = rt;

for( int i = 0; i < m_RaceTypeNames.Length; i++ ) {
	m_RaceTypeNames[ i ].SetActive( true );
	// Waits for end of frame so the newly shown name is in the scene before the manual render; one
	// name is produced per frame.
	yield return new WaitForEndOfFrame();

	// The previous active target is saved and restored afterwards so other rendering is not left
	// drawing into rt.
	RenderTexture originalRT = RenderTexture.active;
	RenderTexture.active = rt;
	// Clears colour to transparent and clears depth so the previous name does not show through.
	GL.Clear( true, true, Color.clear, 0f );
	m_RenderCamera.Render();

	Texture2D newTexture = CreateTexture2DFromRenderTexture( rt );

	m_RaceNameTextures.Add( newTexture );

	RenderTexture.active = originalRT;

	m_RaceTypeNames[ i ].SetActive( false );
}

// Detached before the release so the camera never holds a destroyed target.
m_RenderCamera.targetTexture = null;
rt.Release();
Destroy( rt );

m_bIsBusy = false;
m_RenderCamera.gameObject.SetActive( m_bIsBusy );
yield break;
}



//--------------------------------------------------------------------------------------------------
IEnumerator FullRenderRoutine()
{
	GenerateNameTextures();

	// Polls once per frame until the name render has finished.
	while( m_bIsBusy ) {
		yield return new WaitForEndOfFrame();
	}
}



}//class cTextureGenerationManager : MonoBehaviour
