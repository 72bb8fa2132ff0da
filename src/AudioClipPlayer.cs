/*
 * Plays the result and solver clips through this object's AudioSource from static calls. Awake
 * stores the instance, so an Awake must run before either static method is called, and the latest
 * Awake replaces any earlier instance.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    public AudioClip itsResultClip;
    public AudioClip itsSolverClip;

    private static AudioClipPlayer itsInstance;

    private AudioSource itsAudioSource;

    void Awake()
    {
        itsInstance = this;
        itsAudioSource = GetComponent<AudioSource>();
    }

    public static void PlayResult()
    {
        itsInstance.itsAudioSource.PlayOneShot(itsInstance.itsResultClip);
    }

    public static void PlaySolver()
    {
        itsInstance.itsAudioSource.PlayOneShot(itsInstance.itsSolverClip);
    }
}
