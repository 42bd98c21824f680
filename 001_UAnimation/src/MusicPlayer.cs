/*
 * Thin component layer that forwards music and sound calls to the SoundPlayer singleton.
 */
using UnityEngine;
using CynoVik;

public class MusicPlayer : MonoBehaviour
{
    SoundPlayer player { get { return SoundPlayer.Instance; } }

    public void PlayMusic(string clipName)
    {
        player.PlayMusicNow(clipName, false, 0, false);
    }
    public void PlayCurrentMusicByCount(int loopCnt)
    {
        if (player.source.clip == null)
        {
            Debug.LogError("No Clip Playing");
            return;
        }
        // Replaces the top task with the current track, set to replay loopCnt more times. Because
        // the clip is unchanged, a track that is already playing is not restarted.
        player.PlayMusicNow(player.currentMusic, true, loopCnt, false);
    }
    public void PlayMusicOnce(string clipName)
    {
        player.PlayMusicOnce(clipName);
    }
    public void MusicBack()
    {
        player.MusicBack();
    }
    public void PlaySound(string soundName)
    {
        player.PlaySoundByName(soundName);
    }

}
