// Stand-in for the ClockStone Audio Toolkit's AudioController: plays nothing, keeps what it is told is playing
// (sounds until stopped, and the music with its volume). A MonoBehaviour as in the toolkit (src asks whether one
// exists); its calls are static.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static readonly HashSet<string> playing = new HashSet<string>();
    private static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static string CurrentMusic { get; private set; }
    public static float MusicVolume { get; private set; }

    public static void Play(string audioID) => playing.Add(audioID);

    public static void Play(string audioID, Transform parentObj) => playing.Add(audioID);

    public static void Stop(string audioID) => playing.Remove(audioID);

    public static bool IsPlaying(string audioID) => playing.Contains(audioID) || audioID == CurrentMusic;

    public static void PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        CurrentMusic = audioID;
        MusicVolume = volume;
    }

    public static void StopMusic(float fadeOut) => CurrentMusic = null;

    public static void SetCategoryVolume(string name, float volume) => categoryVolumes[name] = volume;

    public static float GetCategoryVolume(string name) => categoryVolumes.TryGetValue(name, out float volume) ? volume : 1f;
}
