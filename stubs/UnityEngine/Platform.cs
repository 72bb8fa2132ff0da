// Stand-in for the Unity engine: the platform, saved settings, text assets and sound, with no sound device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class PlayerPrefs
    {
        private static readonly string itsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> itsValues;

        private static Dictionary<string, int> RefValues()
        {
            return itsValues ??= File.Exists(itsPath) ? File.ReadAllLines(itsPath).Select(theLine => theLine.Split('=')).ToDictionary(theField => theField[0], theField => int.Parse(theField[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return RefValues().TryGetValue(key, out int theValue) ? theValue : defaultValue;
        }

        /// <summary>
        /// The file is written on every call; Unity keeps changes in memory until PlayerPrefs.Save
        /// or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            RefValues()[key] = value;
            File.WriteAllLines(itsPath, itsValues.Select(theEntry => theEntry.Key + "=" + theEntry.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> started = new List<AudioClip>();

        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound is made: the clip is only recorded in started, and isPlaying stays true until
        /// Stop, whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            started.Add(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            started.Add(clip);
        }
    }
}

namespace UnityEngine.Rendering
{
    internal static class Namespace
    {
    }
}
