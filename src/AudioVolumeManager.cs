/*
 * Keeps the master listener volume as a whole-number position from 0 to 1000 and maps it to
 * AudioListener.volume on a logarithmic curve, so equal slider steps sound like even changes in
 * loudness. The position is read from PlayerPrefs in Awake when itsPrefsKey is non-empty, and it
 * is written back only when SavePrefs is called.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour
{
	public string	itsPrefsKey;

	public int		itsDefaultPosition;

	private int		itsCurrentPosition;

//-------

	void Awake()
	{
		if ( 0 < itsPrefsKey.Length )
		{
			itsCurrentPosition = Mathf.Clamp( PlayerPrefs.GetInt( itsPrefsKey, itsDefaultPosition ), 0, 1000 );
		}
		else
		{
			itsCurrentPosition = Mathf.Clamp( itsDefaultPosition, 0, 1000 );
		}

		SetAudioVolume( itsCurrentPosition );
	}

//-------

	public void	SetVolumePosition( int thePosition )
	{
		itsCurrentPosition = Mathf.Clamp( thePosition, 0, 1000 );

		SetAudioVolume( itsCurrentPosition );
	}

	public int LinearToPosition( float theLinearPosition )
	{
		// This is the inverse of SetAudioVolume: a linear volume of 0.5 gives log base 101 of 51,
		// about 0.852, so position 852.
		return Mathf.RoundToInt( Mathf.Log( theLinearPosition * 100 + 1, 101 ) * 1000 );
	}

	public int RefVolumePosition()
	{
		return itsCurrentPosition;
	}

	public void	SavePrefs()
	{
		if( 0 < itsPrefsKey.Length )
		{
			PlayerPrefs.SetInt( itsPrefsKey, itsCurrentPosition );
		}
	}

//-------

	private void SetAudioVolume( int thePosition )
	{
		// Position 500 gives (101^0.5 − 1) / 100, about 0.0905. Position 0 gives exactly 0 and
		// position 1000 gives exactly 1.
		AudioListener.volume = Mathf.Clamp01( ( Mathf.Pow( 101, thePosition * 0.001f ) - 1 ) / 100 );
	}
}
