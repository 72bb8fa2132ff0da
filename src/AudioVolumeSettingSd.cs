/*
 * Drives a UI slider for the master volume. Each slider change sets a target position, and a
 * coroutine eases the real volume toward that target at 4000 position units per second while a
 * looping test sound plays. Once the mouse is released and the volume has caught up, the coroutine
 * waits briefly, saves the setting and fades the test sound out. It needs an AudioVolumeManager
 * and a LoopAudio on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioVolumeSettingSd : MonoBehaviour
{
	public Slider		itsAudioVolumeSlider;
	public Text			itsAudioVolumeDisplay;

	public bool			isSelfAvail;

	private AudioVolumeManager	itsAudioVolumeManager;
	private LoopAudio			itsLoopAudio;

	private float		itsTargetPosition;
	private float		itsCurrentPosition;

	private	bool		isOperationAvail;
	private	bool		isAudioTestOn;

//-------

	void Awake()
	{
		itsAudioVolumeManager = GetComponent<AudioVolumeManager>();
		itsLoopAudio = GetComponent<LoopAudio>();
	}

	void Start()
	{
		itsTargetPosition = itsAudioVolumeManager.RefVolumePosition();

		// Both positions start equal, so the coroutine has nothing to ease at first. The display
		// shows position / 10, which runs from 0 to 100.
		itsAudioVolumeSlider.SetValueWithoutNotify( itsCurrentPosition = itsTargetPosition );

		if ( itsAudioVolumeDisplay )
		{
			itsAudioVolumeDisplay.text = ( itsCurrentPosition / 10 ).ToString( "N0" );
		}

		SetOperationAvail( isSelfAvail );
	}

	public void SetOperationAvail( bool theValue )
	{
		isOperationAvail = theValue;

		itsAudioVolumeSlider.interactable = theValue;
	}

	public void ChangeAudioVolume( float theValue )
	{
		if ( isOperationAvail )
		{
			// isAudioTestOn keeps only one AudioTestSequence running at a time. Later slider moves
			// just update the target that the running coroutine reads.
			if ( !isAudioTestOn )
			{
				itsLoopAudio.PlayAudio( 0.25f );
				isAudioTestOn = true;
				StartCoroutine( "AudioTestSequence" );
			}

			itsTargetPosition = theValue;

			if ( itsAudioVolumeDisplay )
			{
				itsAudioVolumeDisplay.text = Mathf.RoundToInt( theValue / 10 ).ToString();
			}
		}
	}

	IEnumerator AudioTestSequence()
	{
		// The loop runs while the left button is held or the volume still lags the target. At 4000
		// units per second, a full 0 to 1000 sweep takes 0.25 s, which matches the test sound's
		// fade-in.
		while ( Input.GetMouseButton( 0 ) || itsTargetPosition != itsCurrentPosition )
		{
			if ( itsTargetPosition != itsCurrentPosition )
			{
				if ( itsTargetPosition < itsCurrentPosition )	//今以下
				{
					itsCurrentPosition -= 4000 * Time.deltaTime;

					// Clamping keeps each step from overshooting, so the positions become exactly
					// equal and the loop can end.
					if( itsCurrentPosition < itsTargetPosition )
					{
						itsCurrentPosition = itsTargetPosition;
					}
				}
				else	//今以上
				{
					itsCurrentPosition += 4000 * Time.deltaTime;

					if( itsTargetPosition < itsCurrentPosition )
					{
						itsCurrentPosition = itsTargetPosition;
					}
				}

				itsAudioVolumeManager.SetVolumePosition( Mathf.RoundToInt( itsCurrentPosition ) );
			}

			yield return null;
		}

		yield return new WaitForSeconds( 0.1f );

		itsAudioVolumeManager.SavePrefs();

		isAudioTestOn = false;
		itsLoopAudio.StopAudio( 0.5f );
	}
}
