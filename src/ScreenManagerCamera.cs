/*
 * Fits a camera's viewport rect into the centred area that has the design aspect, letterboxing or
 * pillarboxing according to ScreenManager's aspect scale. Each instance registers itself in a
 * static array in Awake, so ChangeAllAspect can rescale all of them. A base rect, taken from the
 * camera at Awake or set later by ChangeRect, is mapped inside that area.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ScreenManagerCamera : MonoBehaviour
{
	private static ScreenManagerCamera[]	itsInstances = new ScreenManagerCamera[10];
	private static int						itsInstanceCount = 0;

	private Camera						itsCamera;
	private Rect						itsCameraRect;
	private Rect						itsBaseRect;
	private float						itsAspectScale;

//------

	void Awake()
	{
		itsInstances[itsInstanceCount] = this;
		itsInstanceCount++;

		itsCamera = GetComponent<Camera>();

		itsCameraRect = itsCamera.rect;
		itsBaseRect = itsCameraRect;
	}

	void Start()
	{
		itsAspectScale = ScreenManager.GetAspectScale();
		ChangeAspect( itsAspectScale );
	}

	public void ChangeRect( Rect theValue )
	{
		itsBaseRect = theValue;

		ChangeAspect( itsAspectScale );
	}

	public static void ChangeAllAspect( float theScale )
	{
		if ( 0 < itsInstanceCount )
		{
			for ( int i = 0; i < itsInstanceCount; i++ )
			{
				itsInstances[i].ChangeAspect( theScale );
			}
		}
	}

	private void ChangeAspect( float theScale )
	{
		itsAspectScale = theScale;

		if ( itsAspectScale == 1 )
		{
			itsCameraRect = itsBaseRect;
		}
		else
		{
			if( 1 < itsAspectScale ) //Staff縦長
			{
				itsCameraRect.y = 0;
				itsCameraRect.height = 1;
				// For a window wider than the design, a scale of 1.25 gives width 0.8, centred at
				// x = 0.1.
				itsCameraRect.width = 1 / itsAspectScale;
				itsCameraRect.x = ( 1 - itsCameraRect.width ) / 2;
			}
			else	//Staff横長
			{
				itsCameraRect.x = 0;
				itsCameraRect.width = 1;
				// For a narrower window, a scale of 0.8 gives height 0.8, centred at y = 0.1.
				itsCameraRect.height = itsAspectScale;
				itsCameraRect.y = ( 1 - itsCameraRect.height ) / 2;
			}

			// A partial base rect is placed relative to the fitted area. For example, base x 0.5
			// and width 0.5 inside an area from 0.1 to 0.9 becomes x 0.5 and width 0.4.
			if( itsBaseRect != new Rect( 0, 0, 1, 1 ) )
			{
				itsCameraRect.x = itsCameraRect.x + itsBaseRect.x * itsCameraRect.width;
				itsCameraRect.y = itsCameraRect.y + itsBaseRect.y * itsCameraRect.height;
				itsCameraRect.width = itsCameraRect.width * itsBaseRect.width;
				itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;
			}
		}

		itsCamera.rect = itsCameraRect;
	}
}
