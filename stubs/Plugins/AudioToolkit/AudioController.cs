// Stand-in for ClockStone Audio Toolkit's AudioController: the scene's audio component; plays nothing, but keeps what is playing, the music track and the category volumes.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static readonly HashSet<string> playing = new HashSet<string>();
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    private static string music;

    public static void Play(string audioID)
    {
        Play(audioID, 1f, 0f, 0f);
    }

    /// <summary>Starts the sound; it counts as playing until it is stopped.</summary>
    public static void Play(string audioID, float volume, float delay, float startTime)
    {
        if (!string.IsNullOrEmpty(audioID))
            playing.Add(audioID);
    }

    /// <summary>Starts a music track in place of the one playing.</summary>
    public static void PlayMusic(string audioID)
    {
        music = string.IsNullOrEmpty(audioID) ? null : audioID;
    }

    public static void Stop(string audioID)
    {
        playing.Remove(audioID);
        if (music == audioID)
            music = null;
    }

    public static void StopMusic()
    {
        music = null;
    }

    /// <summary>Stops the music; with nothing to hear, the fade-out ends at once.</summary>
    public static void StopMusic(float fadeOut)
    {
        music = null;
    }

    public static bool IsPlaying(string audioID)
    {
        return playing.Contains(audioID) || (music != null && music == audioID);
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    /// <summary>The volume last set for the category, 1 when none was set.</summary>
    public static float GetCategoryVolume(string name)
    {
        float volume;
        return categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
    }
}
