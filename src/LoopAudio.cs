/*
 * Plays the AudioSource on the same object as a loop with a fade-in and a fade-out. A phase
 * machine (OFF, START fading in, ON, STOP fading out) is switched by PlayAudio and StopAudio and
 * advanced each frame by a single PlaySequence coroutine. Volume is a 0 to 1 rate multiplied by
 * the source volume read in Start. Calling PlayAudio during a fade-out reverses the fade without
 * restarting playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopAudio : MonoBehaviour
{
	private AudioSource	itsAudioSource;
	private float		itsBaseVolume;
	private float		itsVolumeRate;
	private float		itsVolumeSpeed;
	private enumLoopAudioPhase	itsPhase;
	private bool		isActive;

	private enum enumLoopAudioPhase
	{
		OFF,
		START,
		ON,
		STOP,
	}

	void Start()
	{
		itsAudioSource = GetComponent<AudioSource>();

		itsBaseVolume = itsAudioSource.volume;
	}

	public void	PlayAudio( float theDelay )
	{
		switch ( itsPhase )
		{
			case enumLoopAudioPhase.OFF:
				itsPhase = enumLoopAudioPhase.START;

				if ( 0 < theDelay )
				{
					itsVolumeRate = 0;
					// A delay of 0.25 gives a speed of 4, so the rate climbs from 0 to 1 in 0.25
					// s. A delay of zero or less starts at full volume instead.
					itsVolumeSpeed = 1 / theDelay;
				}
				else
				{
					itsVolumeRate = 1;
					itsVolumeSpeed = 1;
				}

				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;

				StartCoroutine( "PlaySequence" );
				break;

			// Only OFF and STOP are handled, so calling PlayAudio in START or ON does nothing.
			case enumLoopAudioPhase.STOP:
				itsPhase = enumLoopAudioPhase.START;

				if ( 0 < theDelay )
				{
					// The rate is kept, so the fade-in resumes from wherever the fade-out had
					// reached. The coroutine is still running, so no new one is started.
					itsVolumeSpeed = 1 / theDelay;
				}
				else
				{
					itsVolumeRate = 1;
					itsVolumeSpeed = 1;
				}

				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
		}
	}

	public void	StopAudio( float theDelay )
	{
		switch ( itsPhase )
		{
			case enumLoopAudioPhase.START:
			case enumLoopAudioPhase.ON:
				itsPhase = enumLoopAudioPhase.STOP;

				if ( 0 < theDelay )
				{
					itsVolumeSpeed = 1 / theDelay;
				}
				else
				{
					// A zero delay drops the rate to 0, so the coroutine stops the source on its
					// next step.
					itsVolumeRate = 0;
					itsVolumeSpeed = 1;
				}
				break;
		}
	}

	IEnumerator PlaySequence()
	{
		itsAudioSource.Play();

		isActive = true;

		while ( isActive )
		{
			switch ( itsPhase )
			{
				case enumLoopAudioPhase.START:
					itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
					if ( 1 < itsVolumeRate )
					{
						itsVolumeRate = 1;
						itsPhase = enumLoopAudioPhase.ON;
					}
					itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
					break;

				case enumLoopAudioPhase.STOP:
					itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
					if ( itsVolumeRate < 0 )
					{
						itsVolumeRate = 0;
						isActive = false;
					}
					itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
					break;
			}

			// Once the rate hits zero, the loop exits in the same frame. The source is then
			// stopped and the phase reset to OFF, which lets a later PlayAudio start a fresh
			// coroutine.
			if ( isActive )
			{
				yield return null;
			}
		}

		itsAudioSource.Stop();
		itsPhase = enumLoopAudioPhase.OFF;
	}
}
