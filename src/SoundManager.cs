using DarkTonic.MasterAudio;

/// <summary>
/// Plays sounds by name through MasterAudio. Effects muted means the mixer is muted, so nothing plays.
/// </summary>
public static class SoundManager
{
    public enum SoundTypes
    {
        POP
    }

    public static void PlaySound(SoundIndex.SoundIdx sound)
    {
        MasterAudio.PlaySoundAndForget(sound.ToString());
    }

    public static void PlaySound(SoundTypes sound)
    {
        MasterAudio.PlaySoundAndForget(sound.ToString());
    }

    public static void MuteMusic(bool isMute)
    {
        MasterAudio.PlaylistsMuted = isMute;
    }

    public static void MuteSound(bool isMute)
    {
        MasterAudio.MixerMuted = isMute;
    }

    /// <summary>
    /// An ad is on screen: music and effects pause until AdStop.
    /// </summary>
    public static void AdPlay()
    {
        MasterAudio.PauseMixer();
        MasterAudio.PauseAllPlaylists();
    }

    public static void AdStop()
    {
        MasterAudio.UnpauseMixer();
        MasterAudio.UnpauseAllPlaylists();
    }
}
