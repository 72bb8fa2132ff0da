/*
 * Tracks the window size against a standard design size and keeps a static aspect scale, which
 * ScreenManagerCamera instances use to letterbox or pillarbox. Awake reduces the standard size to
 * its smallest whole-number ratio, and a Start coroutine polls Screen.width and Screen.height. On
 * any change it recomputes the scale and updates every camera. Static methods expose this state
 * and resize or fullscreen the window in whole multiples of the ratio, reading the statics that
 * Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	public Vector2Int	itsStandardSize;

	private static float	itsAspectScale;
	private static int		itsBaseWidth;
	private static int		itsBaseHeight;
	private static int		itsUnitWidth;
	private static int		itsUnitHeight;
	private static int		itsCurrentWidth;
	private static int		itsCurrentHeight;
	private static int		itsCheckCount;

	private Camera		itsCamera;
	private float		itsCurrentAspect;
	private float		itsBaseAspect;


//-------

	void Awake()
	{
		itsCamera = GetComponent<Camera>();

		itsBaseWidth = itsStandardSize.x;
		itsBaseHeight = itsStandardSize.y;
		// Aspect is stored as 90 × width / height, so 1920×1080 gives 160. The factor of 90
		// cancels out in itsAspectScale.
		itsBaseAspect = 90f * itsBaseWidth / itsBaseHeight;
		// For 1920×1080 the greatest common divisor is 120, which gives a unit of 16×9.
		int	theGCM = GCM( itsBaseHeight, itsBaseWidth );
		itsUnitWidth = itsBaseWidth / theGCM;
		itsUnitHeight = itsBaseHeight / theGCM;

		itsCurrentWidth = itsStandardSize.x;
		itsCurrentHeight = itsStandardSize.y;

		SetupAspect();
	}

	IEnumerator Start()
	{
		float	theCheckInterval = 0.1f;
		float	theCheckTime = float.PositiveInfinity;

		//非機能的部分保険
		if( Screen.width < ( itsBaseWidth / 2 ) || Screen.height < ( itsBaseHeight / 2 ) )
		{
			// A window smaller than half the standard width or height is put back to the standard
			// size.
			ResetWindow();
		}

		while ( true )
		{
			//サイズチェック
			if ( itsCurrentWidth != Screen.width || itsCurrentHeight != Screen.height )
			{
				itsCurrentWidth = Screen.width;
				itsCurrentHeight = Screen.height;
				SetupAspect();

				ScreenManagerCamera.ChangeAllAspect( itsAspectScale );

				// After a change, polling tightens to every 0.05 s, and a settle deadline is set
				// 0.5 s ahead. Each further change pushes that deadline back.
				theCheckInterval = 0.05f;
				theCheckTime = Time.time + 0.5f;
			}
			else if( theCheckTime < Time.time )
			{
				// Once the size has held past the deadline, the count rises exactly once and
				// polling returns to 0.1 s. ScreenSizeSelectorDd watches this count to refresh
				// after a resize settles.
				itsCheckCount++;
				theCheckInterval = 0.1f;
				theCheckTime = float.PositiveInfinity;
			}

			yield return new WaitForSeconds( theCheckInterval );
		}
	}

	private void SetupAspect()
	{
		itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;
		itsAspectScale = itsCurrentAspect / itsBaseAspect;

		// This object's camera is disabled at exactly the design aspect and enabled otherwise.
		if ( itsAspectScale == 1 )
		{
			if ( itsCamera )
			{
				itsCamera.enabled = false;
			}
		}
		else
		{
			if ( itsCamera )
			{
				itsCamera.enabled = true;
			}
		}
	}

//-------

	public static int RefCheckCount()
	{
		return itsCheckCount;
	}

	public static float	GetAspectScale()
	{
		return itsAspectScale;
	}

	public static Vector2Int GetCurrentSize()
	{
		return new Vector2Int( itsCurrentWidth, itsCurrentHeight );
	}

	public static bool RefFullScreen()
	{
		return Screen.fullScreen;
	}

	public static void FullScreenWindow( int theFitScale = 0 )
	{
		switch ( theFitScale )
		{
			// -1 uses the monitor's native resolution and 0 uses the standard size. Any other
			// value gives the largest whole-unit size whose multiplier is a multiple of
			// theFitScale.
			case -1:	//特別仕様
				Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
				break;

			case 0:
				Screen.SetResolution( itsBaseWidth, itsBaseHeight, true );
				break;

			default:
			{
				int	theFullWidth = Screen.currentResolution.width;
				int	theFullHeight = Screen.currentResolution.height;
				float	theFSAspect = 1.0f * theFullWidth / theFullHeight / ( 1.0f * itsBaseWidth / itsBaseHeight );
				int	theScale;
				if ( 1 < theFSAspect )
				{
					// The wider display is limited by height. For example, 2560×1440 with a 16×9
					// unit and theFitScale 3 gives 1440 / 9 = 160, rounded down to 159, so
					// 2544×1431.
					theScale = theFullHeight / itsUnitHeight / theFitScale * theFitScale;
				}
				else
				{
					theScale = theFullWidth / itsUnitWidth / theFitScale * theFitScale;
				}

				Screen.SetResolution( itsUnitWidth * theScale, itsUnitHeight * theScale, true );
				break;
			}
		}
	}

	public static void ResizeWindow( Vector2Int theValue )
	{
		Screen.SetResolution( theValue.x, theValue.y, false );
	}

	public static void	ResetWindow()
	{
		Screen.SetResolution( itsBaseWidth, itsBaseHeight, false );
	}

	public static void	FitWindow( int theFitScale = 1 )
	{
		// Nothing is done only when the aspect already matches and no multiple larger than 1 is
		// required.
		if ( itsAspectScale == 1 && theFitScale <= 1 )	//比率合
		{}
		else
		{
			int	theScale;
			if ( 1 < itsAspectScale )
			{
				theScale = itsCurrentHeight / itsUnitHeight;
			}
			else
			{
				theScale = itsCurrentWidth / itsUnitWidth;
			}

			// The multiplier is rounded down to a multiple of theFitScale. For example, a 1000×700
			// window with a 16×9 unit has scale below 1, so 1000 / 16 = 62 and the window becomes
			// 992×558.
			theScale = ( theScale / theFitScale ) * theFitScale;
			Screen.SetResolution( itsUnitWidth * theScale, itsUnitHeight * theScale, Screen.fullScreen );
		}
	}

	public static bool GetFitState( int theFitScale )
	{
		bool	theResult = true;
		if ( itsAspectScale != 1 )
		{
			theResult = false;
		}
		else if( 1 < theFitScale )
		{
			// Counts as fitted only at the exact design aspect and, when theFitScale is above 1,
			// with both dimensions divisible by theFitScale.
			if ( 0 < itsCurrentWidth % theFitScale || 0 < itsCurrentHeight % theFitScale )
			{
				theResult = false;
			}
		}

		return theResult;
	}

	/// <summary>
	/// Euclid's algorithm, recursing on the remainder. For 1080 and 1920 the remainders run 840,
	/// 240, 120, and the result is 120.
	/// </summary>
	private static int GCM( int theValue1, int theValue2 )
	{
		int	theResult = 0;

		if ( theValue2 < theValue1 )
		{
			int	theSwap = theValue1;
			theValue1 = theValue2;
			theValue2 = theSwap;
		}

		int	theRemainder = theValue2 % theValue1;
		if ( 0 < theRemainder )
		{
			theResult = GCM( theRemainder, theValue1 );
		}
		else
		{
			theResult = theValue1;
		}

		return theResult;
	}



}
