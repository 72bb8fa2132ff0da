/*
 * Sets the hardware cursor from textures indexed by cursor type. It uses the W set on the Windows
 * player and the M set everywhere else, with the hotspot at the same index in itsHotspot.
 */
using UnityEngine;

public class MouseCursorManager : MonoBehaviour
{
	public Texture2D[]	itsCursorM;
	public Texture2D[]	itsCursorW;
	public Vector2[]	itsHotspot;

	private Texture2D[]	itsCursor;
	private int			itsCursorCount = 0;
	private readonly CursorMode	itsCursorMode = CursorMode.Auto;
	private	int			itsCurrentCursor = -1;

//-------

	public void SetCursor( int theCursorIndex )
	{
		//初回実行
		if ( itsCursorCount == 0 )
		{
			// The set is built lazily on the first call and sized by itsCursorM, so itsCursorW and
			// itsHotspot must hold at least that many entries.
			itsCursorCount = itsCursorM.Length;
			itsCursor = new Texture2D[itsCursorCount];
			for ( int i = 0; i < itsCursorCount; i++ )
			{
				if ( Application.platform == RuntimePlatform.WindowsPlayer )
				{
					itsCursor[i] = itsCursorW[i];
				}
				else
				{
					itsCursor[i] = itsCursorM[i];
				}
			}
		}

		// Repeats of the current index are skipped, so the cursor is set only when the type
		// actually changes.
		if( theCursorIndex != itsCurrentCursor )
		{
			itsCurrentCursor = theCursorIndex;

			Cursor.SetCursor( itsCursor[itsCurrentCursor], itsHotspot[itsCurrentCursor], itsCursorMode );
		}
	}
}
